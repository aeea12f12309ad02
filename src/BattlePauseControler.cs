/// <summary>
/// Pauses by setting timeScale to 0. While paused, taps on bots open BotMeny for that bot.
/// </summary>
public class BattlePauseControler : UnityEngine.MonoBehaviour
{
    public bool battlePause = false;
    public BotMeny botMeny;
    public Bot curretBot;
    public Bot botToSelfControll;
    public UnityEngine.GameObject mainCamJoi;
    public UnityEngine.GameObject carControlJoi;
    public RCCCameraOrbit rccCarCamera;
    public UnityEngine.UI.Button FireButton;
    public UnityEngine.GameObject RCCCamGO;
    public UnityEngine.Camera rccCam;
    public UnityEngine.GameObject mainCam;
    public void PauseButton()
    {
        if (!battlePause)
        {
            battlePause = true;
            UnityEngine.Time.timeScale = 0;
            GameController.instance.botController.StartBattlePause();
            // OffSelfControll clears botToSelfControll, so direct driving resumes only if a bot is
            // chosen again during this pause.
            if (botToSelfControll)
            {
                this.OffSelfControll();
            }
        }
        else
        {
            battlePause = false;
            UnityEngine.Time.timeScale = 1;
            botMeny.gameObject.SetActive(false);
            GameController.instance.botController.EndBattlePause();
            if (botToSelfControll)
            {
                StartSelfControll();
            }
        }
    }

    private void OnEnable()
    {
        StartCoroutine(RayTouch());
    }


    void Update()
    {
    }

    public void MoveBot(UnityEngine.Vector3 target)
    {
        // A bot given a move or stay order stops being the one queued for direct driving.
        if (curretBot == botToSelfControll)
        {
            botToSelfControll.OffPrepareToControl();
            botToSelfControll = null;
        }

        curretBot.StartMove(target);
    }

    public void StopBot()
    {
        if (curretBot == botToSelfControll)
        {
            botToSelfControll.OffPrepareToControl();
            botToSelfControll = null;
        }

        curretBot.Stay();
    }

    public void SetSelfControlBot()
    {
        if (botToSelfControll)
        {
            botToSelfControll.OffPrepareToControl();
        }

        // Only one bot can be queued at a time, so the previous one is released first.
        botToSelfControll = curretBot;
        botToSelfControll.PrepareToControl();
    }

    public void StartSelfControll()
    {
        // Does nothing unless a bot is queued and its component is enabled.
        if (botToSelfControll && botToSelfControll.enabled)
        {
            botToSelfControll.StartControl();
            mainCam.SetActive(false);
            mainCamJoi.SetActive(false);
            carControlJoi.SetActive(true);
            // Both camera components are pointed at the same bot transform.
            rccCarCamera.transform.GetComponent<RCCCarCamera>().playerCar = botToSelfControll.transform;
            rccCarCamera.target = botToSelfControll.transform;
            rccCarCamera.Init();
            RCCCamGO.SetActive(true);
        }
    }

    private void OffRccCam()
    {
        rccCarCamera.transform.GetComponent<RCCCarCamera>().enabled = false;
    }

    public void OffSelfControll()
    {
        botToSelfControll.StopControl();
        botToSelfControll = null;
        mainCam.SetActive(true);
        RCCCamGO.SetActive(false);
        mainCamJoi.SetActive(true);
        carControlJoi.SetActive(false);
        GameController.instance.battlePauseControler.botToSelfControll = null;
    }

    public void PlayerFire()
    {
        botToSelfControll.weapon.PlayerFire();
    }

    
    
    
    System.Collections.IEnumerator RayTouch()
    {
        while (true)
        {
            // A realtime wait keeps polling running while timeScale is 0. In practice this resumes
            // about once per frame.
            yield return new UnityEngine.WaitForSecondsRealtime(0.001f);
            if (battlePause)
            {
                if (UnityEngine.Input.GetMouseButtonDown(0))
                {
                    UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
                    UnityEngine.Debug.Log("MouseDown");
                    UnityEngine.RaycastHit hit;

                    // Taps reach at most 500 units, and only colliders tagged BotTrigger select a
                    // bot.
                    if (UnityEngine.Physics.Raycast(ray, out hit, 500))
                    {
                        if (hit.collider.tag == "BotTrigger")
                        {
                            curretBot = hit.collider.GetComponentInParent<Bot>();
                            if (curretBot.botType == BotType.Artillery)
                            {
                                // Hiding the menu before SetUP shows it again makes its OnEnable
                                // run and restarts its tracking coroutine.
                                botMeny.gameObject.SetActive(false);
                                // Artillery gets no drive or stay buttons.
                                botMeny.SetUP(hit.collider.transform, false);
                            }
                            else if(curretBot.botType == BotType.Tank)
                            {
                                botMeny.gameObject.SetActive(false);
                                botMeny.SetUP(hit.collider.transform, true);
                            }
                            
                        }
                    }
                }
            }
        }
    }
}
