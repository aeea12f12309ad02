/*
 * Lets the player place a bot by clicking. A press and release less than 25 pixels apart counts as
 * a click. A click on the left two thirds of the screen casts a ray that must hit the SpawnZone
 * layer and then, continuing past it, terrain. If the continued ray hits something else, up to
 * twelve offset rays look for terrain nearby. A spot with no obstacle or bot is spawned on if the
 * army menu reports enough money; an occupied spot shows a "don't place here" message instead.
 * TryDestroy removes a bot, refunds its point cost and lowers the vehicle count.
 */
using UnityEngine;

public class SpawnSelectedBot : MonoBehaviour {

    public bool isMouseDown = false;
    Vector3 downPos;
    Vector3 upPos;
    public bool isMouseUp = true;


    public void OnMouseDown() {
        isMouseDown = true;
        isMouseUp = false;
        downPos = Input.mousePosition;
    }

    public void OnMouseUp() {
        isMouseUp = true;
        upPos = Input.mousePosition;
        if (isMouseDown) {
            isMouseDown = false;
            // For example, a press at (100,100) and release at (110,120) are about 22.4 pixels
            // apart, so it spawns; a release at (120,120) is about 28.3 pixels away, so it does
            // not.
            if ((downPos - upPos).magnitude < 25) {
                TrySpawn();
            }
        }

    }

    void TrySpawn() {
        // On a 1200-pixel-wide screen, only x up to 800 qualifies; the right third of the screen
        // is excluded.
        if (Input.mousePosition.x<= Screen.width - Screen.width/3f) {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction*100, Color.yellow, 3);
            RaycastHit hit;
            bool haveSpawnZone = false;
            bool haveTerrain = false;
            bool haveBot = false;
            Vector3 botPos = Vector3.zero;

            if (Physics.Raycast(ray.origin, ray.direction, out hit, 100)) {
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("SpawnZone")) {
                    haveSpawnZone = true;
                    // Starts 0.01 units past the spawn-zone hit so the second ray does not report
                    // the same surface again.
                    if (Physics.Raycast(hit.point + ray.direction *0.01f, ray.direction, out hit, 100)) {
                        Debug.Log(hit.collider.gameObject.name);
                        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Terrain")) {
                            if (!haveBot) {
                                haveTerrain = true;
                                botPos = hit.point;
                            }
                        } else if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Water")) {
                            if (!haveTerrain) {
                                haveBot = true; 
                            }
                        } else {
                            bool hitTraren = false;
                            Vector3 offset = new Vector3();
                            // Offsets cycle through +x, +z, -x and -z, at a distance of 0.1, 1.85
                            // or 3.6 for i/4 = 0, 1, 2. For example, i = 6 gives (-1.85, 0, 0).
                            // The loop stops at the first offset whose second hit is terrain.
                            for (int i = 0; !hitTraren && i < 12; i ++) {
                                switch (i % 4) {
                                    case 0:
                                        offset = new Vector3((i / 4) * 1.75f + 0.1f, 0, 0);
                                        break;
                                    case 1:
                                        offset = new Vector3( 0, 0, (i / 4) * 1.75f + 0.1f);
                                        break;
                                    case 2:
                                        offset = new Vector3( -(i / 4) * 1.75f - 0.1f, 0, 0);
                                        break;
                                    case 3:
                                        offset = new Vector3( 0, 0, -(i / 4) * 1.75f - 0.1f);
                                        break;
                                    default:
                                        break;
                                }

                                RaycastHit hitOther;
                                bool rayhasHit = Physics.Raycast(ray.origin + offset, ray.direction, out hitOther, 100);
                                if (rayhasHit && Physics.Raycast(hitOther.point + ray.direction * 0.01f, ray.direction, out hitOther, 100) && hitOther.collider.gameObject.layer == LayerMask.NameToLayer("Terrain")) {
                                    hitTraren = true;
                                    haveTerrain = true;
                                    // The stored position is the central ray's second hit point;
                                    // the offset ray only confirms that terrain lies nearby.
                                    botPos = hit.point; 
                                }
                            }
                        }
                    }
                } 


                if (haveSpawnZone && haveTerrain && !haveBot) {
                    // Each layer index becomes one bit of the mask. The 0.01 radius tests only the
                    // exact spawn point for obstacles or bots.
                    if (!Physics.CheckSphere(botPos, 0.01f, 1 << LayerMask.NameToLayer("Obstacle") | 1 << LayerMask.NameToLayer("Bot"))) {

                        if (GameController.instance.gameMenu.chooseArmyMenu.CheckIsHaveMoneyToSeletItem()) {
                            GameController.instance.botController.SpawnBotInZone(botPos);
                            Debug.Log("spawn");
                        }
                    } else {
                        Debug.Log("place is busy");
                        GameController.instance.gameMenu.InitDontPlaseHereText();
                    }

                }
            }
            
        }
    }

    /// <summary>
    /// The collider must have a Bot on itself or a parent. The bot's name must have a digit at
    /// index 7, which is used as the vehicle index for the count. The refund comes from the
    /// selected country's vehicle list.
    /// </summary>
    public void TryDestroy(Collider col) {
        Bot bot = col.GetComponentInParent<Bot>();
        GameController.instance.botController.RemoveBot(bot, bot.teamId);
        GameController.instance.gameMenu.chooseArmyMenu.pointsCount+= PlayerData.instance.countrys[PlayerData.instance.selectedCountry].possibleVehicles[bot.idInCountry].pointsCost;
        GameController.instance.gameMenu.chooseArmyMenu.UpdateInfo();
        GameController.instance.countVehicles[GameController.instance.curSandboxPoint, int.Parse(bot.name[7].ToString())]--;
        Destroy(bot.gameObject);
    }
}
