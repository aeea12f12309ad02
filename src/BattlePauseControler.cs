/*
 * Pauses and resumes a battle by switching Time.timeScale between 0 and 1 and telling the bot
 * controller. While paused, a click on a bot opens its menu. A realtime coroutine started in
 * OnEnable raycasts each click, sets curretBot and calls botMeny.SetUP. The menu's buttons then
 * call MoveBot, StopBot or SetSelfControlBot here. On resume, the marked bot gets player driving
 * through StartSelfControll, which swaps the main camera and joystick for the car camera and car
 * joystick. Pausing calls OffSelfControll to reverse that swap.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BattlePauseControler : MonoBehaviour
{
    public bool battlePause = false;
    public BotMeny botMeny;
    public Bot curretBot;
    public Bot botToSelfControll;
    public GameObject mainCamJoi;
    public GameObject carControlJoi;
    public RCCCameraOrbit rccCarCamera;
    public Button FireButton;
    public GameObject RCCCamGO;
    public Camera rccCam;
    public GameObject mainCam;
    public void PauseButton()
    {
        if (!battlePause)
        {
            battlePause = true;
            // With timeScale at 0, scaled waits stall, so RayTouch and BotMeny use realtime waits
            // to keep working during the pause.
            Time.timeScale = 0;
            GameController.instance.botController.StartBattlePause();
            // OffSelfControll clears botToSelfControll, so on the next resume a bot drives again
            // only if one was marked during this pause.
            if (botToSelfControll)
            {
                this.OffSelfControll();
            }
        }
        else
        {
            battlePause = false;
            Time.timeScale = 1;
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

    public void MoveBot(Vector3 target)
    {
        // Moving or stopping the bot that is marked for self control cancels that mark first.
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

        // Only one bot can be marked at a time, so the previous one is unprepared before the new
        // one is marked.
        botToSelfControll = curretBot;
        botToSelfControll.PrepareToControl();
    }

    public void StartSelfControll()
    {
        // A bot whose component is disabled is not given control, and the cameras stay as they
        // are.
        if (botToSelfControll && botToSelfControll.enabled)
        {
            botToSelfControll.StartControl();
            mainCam.SetActive(false);
            mainCamJoi.SetActive(false);
            carControlJoi.SetActive(true);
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
        // This needs a bot under self control; botToSelfControll must not be null here.
        botToSelfControll.weapon.PlayerFire();
    }

    
    
    
    IEnumerator RayTouch()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(0.001f);
            if (battlePause)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    Debug.Log("MouseDown");
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit, 500))
                    {
                        // Only colliders tagged BotTrigger select a bot. Artillery gets the menu
                        // without the drive and stay buttons, and a tank gets them. Other bot
                        // types still set curretBot but open no menu.
                        if (hit.collider.tag == "BotTrigger")
                        {
                            curretBot = hit.collider.GetComponentInParent<Bot>();
                            if (curretBot.botType == BotType.Artillery)
                            {
                                // Turning the menu off before SetUP turns it on again, which
                                // reruns its OnEnable and restarts its follow coroutine.
                                botMeny.gameObject.SetActive(false);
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
