/*
 * Sets up and runs one battle scene as a singleton reached through GameController.instance. Awake
 * picks the location and battle field, assigns team start points and begins the camera flow, which
 * differs between Deafult (campaign) and Sandbox. Start allocates the vehicle count table and
 * starts a once-per-second battle timer. In Sandbox the player places armies at two points in turn
 * through GoToNextSandboxPoint, which ends by recording the country pairing and calling
 * StartBattle. Win and Lose each schedule a single end step that updates PlayerData, shows the
 * result menu and pays the reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake right after the audio clear, so calls made from the setup that follows can
    /// already use it.
    /// </summary>
    public static GameController instance;
    public BotController botController;
    public LocationController locationController;
    public CameraController cameraController;
    public GameMenuController gameMenu;
    public BattlePauseControler battlePauseControler;
    public ManipulatorScrollbar craneScollbar;
    public bool pause;
    public Transform bulletsParent;
    /// <summary>
    /// Index of the sandbox start point being placed: 0, then 1. Reaching countSandboxPoints starts
    /// the battle.
    /// </summary>
    [HideInInspector] public int curSandboxPoint;
    /// <summary>
    /// Rows are teams and columns are countries. It is allocated in Start, and this class only
    /// reads its entries.
    /// </summary>
    public int[,] countVehicles;
    /// <summary>
    /// Raised with both teams' country indexes and the updated pairing count once a sandbox battle
    /// qualifies.
    /// </summary>
    public System.Action<int, int, int> OnSanboxBattleStart;
    public bool isStartBattle;
    public GameObject camTutor;

    private void Awake()
    {
        if (AudioManager.instance)
            AudioManager.instance.ClearVehicleAudios();
        instance = this;
        switch (PlayerData.instance.gameType)
        {
            case GameType.Deafult:
                // In campaign mode, the selected country's level info decides the location and
                // battle field.
                LevelInfo li = PlayerData.instance.countrys[PlayerData.instance.selectedCountry].levelsInfos[PlayerData.instance.selectedBattleId];
                locationController.SetLocationById(li.selectedLocationId, li.selectedBattleFieldId);
                // Team i starts at start point i, so the battle field needs at least as many start
                // points as there are teams.
                for (int i = 0; i < botController.teamsInfos.Length; i++)
                {
                    botController.teamsInfos[i].startPlace = locationController.locations[locationController.selectedLocationId]
                        .battleFields[locationController.selectedBattleFieldId].startPoints[i];
                }

                botController.SpawnBotsAtStart();
                cameraController.SetCameraStartPosition(
                    locationController.locations[locationController.selectedLocationId].battleFields[locationController.selectedBattleFieldId]
                        .startCameraPositionTransform);
                cameraController.SetCameraTargetObject(
                    locationController.locations[locationController.selectedLocationId].battleFields[locationController.selectedBattleFieldId]
                        .objectToLookCameraTransform,
                    locationController.locations[locationController.selectedLocationId]
                        .battleFields[locationController.selectedBattleFieldId].startCameraPositionTransform.position);
                // After the delay, the flight ends at team 0's start point, and only then does the
                // army menu open.
                cameraController.MoveCameraToStartPosition(locationController.locations[locationController.selectedLocationId].battleFields[
                    locationController.selectedBattleFieldId].startPoints[0].position, true);
                locationController.locations[locationController.selectedLocationId].battleFields[
                        locationController.selectedBattleFieldId]
                    .spawnZoneGO.SetActive(true);

                break;
            // In Sandbox the location is random. The look target is placed at the current start
            // point at once, and the army menu opens with no intro flight.
            case GameType.Sandbox:
                locationController.SetRandomLocation();
                for (int i = 0; i < botController.teamsInfos.Length; i++)
                {
                    botController.teamsInfos[i].startPlace = locationController.locations[locationController.selectedLocationId]
                        .battleFields[locationController.selectedBattleFieldId].startPoints[i];
                }

                // Only the zone for curSandboxPoint, initially 0, is shown. GoToNextSandboxPoint
                // hides it and shows the next one.
                locationController.locations[locationController.selectedLocationId].battleFields[
                        locationController.selectedBattleFieldId]
                    .sandboxSpawnZoneGOs[curSandboxPoint].SetActive(true);
                cameraController.SetCameraStartPosition(
                    locationController.locations[locationController.selectedLocationId].battleFields[locationController.selectedBattleFieldId]
                        .startCameraPositionTransform);
                cameraController.SetCameraTargetObject_v2(
                    locationController.locations[locationController.selectedLocationId].battleFields[locationController.selectedBattleFieldId]
                        .objectToLookCameraTransform,
                    locationController.locations[locationController.selectedLocationId]
                        .battleFields[locationController.selectedBattleFieldId].startPoints[curSandboxPoint].position);
                gameMenu.ActivatedChooseArmyMenu();
                cameraController.cameraMove.isCanMove = true;
                break;
        }
        
        SetUpFlags();
    }

    /// <summary>
    /// GreenSpavnZone's sandbox branch returns start point 0 on its first call and start point 1 on
    /// every later call.
    /// </summary>
    private bool first = true;

    /// <summary>
    /// Returns the transform where the player places units. In campaign mode this is the battle
    /// field's spawn zone. In Sandbox it is a start point, which is also written back as that
    /// team's startPlace.
    /// </summary>
    public Transform GreenSpavnZone()
    {
        switch (PlayerData.instance.gameType)
        {
            case GameType.Deafult:
                return locationController.locations[locationController.selectedLocationId].battleFields[locationController.selectedBattleFieldId].spawnZoneGO.transform;
            case GameType.Sandbox:
                if (first)
                {
                    first = false;
                    return botController.teamsInfos[0].startPlace = locationController.locations[locationController.selectedLocationId].battleFields[locationController.selectedBattleFieldId].startPoints[0];
                }
                else
                {
                    return botController.teamsInfos[1].startPlace = locationController.locations[locationController.selectedLocationId].battleFields[locationController.selectedBattleFieldId].startPoints[1];
                }
        }
        // Reached only for a game type that neither case handles.
        return null;
    }
    /// <summary>
    /// Number of placement rounds in Sandbox, one per start point used.
    /// </summary>
    private int countSandboxPoints = 2;

    public void GoToNextSandboxPoint()
    {
        // The menu is closed, panning locked and the current zone hidden before advancing, so
        // nothing can be placed while the camera moves.
        instance.gameMenu.DeactivatedChooseArmyMenu();
        cameraController.cameraMove.isCanMove = false;
        locationController.locations[locationController.selectedLocationId]
            .battleFields[locationController.selectedBattleFieldId].sandboxSpawnZoneGOs[curSandboxPoint].SetActive(false);
        curSandboxPoint++;

        // With 2 points, starting from 0 the camera flies without delay to start point 1 and its
        // zone opens. Starting from 1 the index reaches 2 and the battle starts.
        if (curSandboxPoint < countSandboxPoints)
        {
            cameraController.MoveCameraToStartPosition(locationController.locations[locationController.selectedLocationId].battleFields[
                locationController.selectedBattleFieldId].startPoints[curSandboxPoint].position, false);
            locationController.locations[locationController.selectedLocationId].battleFields[
                    locationController.selectedBattleFieldId].sandboxSpawnZoneGOs[curSandboxPoint].SetActive(true);
            
        }
        else
        {
            cameraController.cameraMove.isCanMove = true;
            CheckIsTargetBattleForAchievement();
            StartBattle();
        }
    }

    /// <summary>
    /// A sandbox pairing counts only when each of the first two teams has vehicles from exactly one
    /// country and those countries differ. For example, team 0 with only country 2 and team 1 with
    /// only country 0 gives indexs {2, 0}.
    /// </summary>
    private void CheckIsTargetBattleForAchievement()
    {
        int[] indexs = new int[] {-1, -1};
        for (int t = 0; t < indexs.Length; t++)
        {
            bool hasCountryVehicle = false;
            int tempIndex = -1;
            for (int country = 0; country < PlayerData.instance.countrys.Length; country++)
            {
                if (countVehicles[t, country] > 0)
                {
                    // A second country for the same team clears the flag, so that team keeps index
                    // −1. The outer loop then stops, and the −1 check below rejects the battle.
                    if (hasCountryVehicle)
                    {
                        hasCountryVehicle = false;
                        break;
                    }

                    hasCountryVehicle = true;
                    tempIndex = country;
                }
            }

            if (hasCountryVehicle)
            {
                indexs[t] = tempIndex;
            }
            else
            {
                break;
            }
        }

        bool flag = true;
        for (int i = 0; i < indexs.Length; i++)
        {
            if (indexs[i] == -1)
            {
                flag = false;
            }
        }

        // Two teams from the same country do not count.
        if (indexs[0] == indexs[1])
        {
            flag = false;
        }

        if (!flag)
        {
            return;
        }

        // Both countries' cells are raised, keeping the table symmetric, and the data is saved
        // before the event fires.
        PlayerData.instance.countrys[indexs[0]].SandBoxBattleCount[indexs[1]]++;
        PlayerData.instance.countrys[indexs[1]].SandBoxBattleCount[indexs[0]]++;
        PlayerData.instance.SaveData();
        if (OnSanboxBattleStart != null)
        {
            OnSanboxBattleStart(indexs[0], indexs[1], PlayerData.instance.countrys[indexs[1]].SandBoxBattleCount[indexs[0]]);
        }
    }

    private void Start()
    {
        // Sized teams × countries, matching the indexes used by CheckIsTargetBattleForAchievement.
        countVehicles = new int[instance.botController.teamsInfos.Length,PlayerData.instance.countrys.Length];
        switch (PlayerData.instance.gameType)
        {
            case GameType.Deafult:
                // Only campaign battles add to the selected country's battlesCount.
                PlayerData.instance.countrys[PlayerData.instance.selectedCountry].battlesCount++;
                break;
            case GameType.Sandbox:
                break;
        }
        AudioManager.instance.PlayIngameBackgroundSound();
        MIBEVO_Show.Instance.ShowNow();
        StartCoroutine(TimerOneSec());
    }
    public Text battelTimer;
    bool battelLose = false;
    /// <summary>
    /// Ticks once per scaled second, so a Time.timeScale of 0 also stops it. It counts only after
    /// StartBattle has set isStartBattle.
    /// </summary>
    IEnumerator TimerOneSec()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (!isStartBattle)
                continue;
            timer--;
            // Minutes and seconds are shown without zero padding, e.g. 125 shows as 2:5.
            battelTimer.text = (timer / 60) + ":" + (timer % 60);
            // This fires once, when timer first drops below zero. With the 240 default, that is
            // the 241st counted tick.
            if (timer < 0 && !battelLose)
            {
                battelLose = true;
                botController.TimerBattelStop();
            }
                
        }
    }

    /// <summary>
    /// Lets the timer count, hands out targets, swaps the army menu for the battle UI and hides the
    /// campaign spawn zone.
    /// </summary>
    public void StartBattle()
    {
        isStartBattle = true;
        botController.SetTargetsAtStart();
        gameMenu.DeactivatedChooseArmyMenu();
        gameMenu.ActivateBattleUI();
        
        locationController.locations[locationController.selectedLocationId].battleFields[
                locationController.selectedBattleFieldId].spawnZoneGO.SetActive(false);
        
        // On the first battle only, the shown flag is saved before scaled time is set to 0. This
        // freezes the game and the battle timer while the helper prefab and camTutor are
        // displayed.
        if (!PlayerData.instance.tutorialShow)
        {
            PlayerData.instance.SetTutorialShownAndSave();
            Time.timeScale = 0;
            
            GameObject go = Instantiate(Resources.Load("Prefabs/Helper")) as GameObject;

            go.GetComponentInChildren<Text>().text = 
                "Using the tactical pause you give orders to your troops: Defend will make a unit stop and old its position. Move  will make a unit relocate to a certail position Observe will let you look a the fight through this unit's perspective";
            camTutor.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shared by Win and Lose, so only the first of the two calls takes effect.
    /// </summary>
    private bool isGameEnd;

    [ContextMenu("Lose")]
    public void Lose()
    {
        if (!isGameEnd)
        {
            isGameEnd = true;
            // InvokedLose runs by name after delayBeforeFinish seconds of scaled time.
            Invoke("InvokedLose", delayBeforeFinish);
        }
    }

    private void InvokedLose()
    {
        PlayerData.instance.countLose++;
        PlayerData.instance.SaveData();

        gameMenu.ShowLoseMenu();
        GetReward(false);
    }

    [ContextMenu("Win")]
    public void Win()
    {
        if (!isGameEnd)
        {
            isGameEnd = true;
            Invoke("InvokedWin", delayBeforeFinish);
        }
    }

    public float delayBeforeFinish = 1;

    private void InvokedWin()
    {
        switch (PlayerData.instance.gameType)
        {
            case GameType.Deafult:
                PlayerData.instance.countWins++;
                PlayerData.instance.countrys[PlayerData.instance.selectedCountry].winCount++;
                PlayerData.instance.SaveData();
                // A rating prompt appears on odd win totals above 6: 7, 9, 11 and so on.
                if (PlayerData.instance.countWins > 6)
                {
                    if (PlayerData.instance.countWins % 2 == 1)
                    {
                        TalroDor.VSRATE.RateUsManager.ShowRateUsMessage();
                    }
                }
                break;
            case GameType.Sandbox:
                break;
        }

        gameMenu.ShowWinMenu();
        GetReward(true);
    }

    private int reward;

    /// <summary>
    /// mapInfo is looked up in both modes, so selectedLocationBattleId must index battleMapInfos
    /// even in Sandbox, which pays the flat sandboxReward instead.
    /// </summary>
    private void GetReward(bool isWin)
    {
        AudioManager.instance.PlayFinalSound(isWin);
        var mapInfo =
            PlayerData.instance.countrys[PlayerData.instance.selectedCountry].battleMapInfos[PlayerData.instance.selectedLocationBattleId];
        switch (PlayerData.instance.gameType)
        {
            case GameType.Deafult:
                reward = isWin ? mapInfo.winReward : mapInfo.loseReward;
                break;
            case GameType.Sandbox:
                reward = PlayerData.instance.sandboxReward;
                break;
        }

        // The money is added and saved before the amount is shown in the menu.
        PlayerData.instance.AddMoney(reward);
        PlayerData.instance.SaveData();
        gameMenu.SetRewardText(reward);
    }

    void WaitMIBEVO()
    {
        MIBEVO_Show.Instance.ShowNow();
    }
    
    #region SetUpFlags

    
    /// <summary>
    /// Battle length in seconds, counted down by TimerOneSec.
    /// </summary>
    private int timer = 240;
    public Sprite[] nationflags;

    public Image[] falgsImage;
    public Text[] flagText;

    /// <summary>
    /// In Sandbox both flag images are turned off and the two text labels shown. Otherwise the
    /// images show nationflags entries indexed by the player's and the enemy's country.
    /// </summary>
    private void SetUpFlags()
    {
        if (PlayerData.instance.gameType == GameType.Sandbox)
        {
            falgsImage[0].enabled =  false;
            falgsImage[1].enabled = false;
            flagText[0].gameObject.SetActive(true);
            flagText[1].gameObject.SetActive(true);
            
        }
        else
        {
            flagText[0].gameObject.SetActive(false);
            flagText[1].gameObject.SetActive(false);
            falgsImage[0].gameObject.SetActive(true);
            falgsImage[1].gameObject.SetActive(true);


            falgsImage[0].sprite = nationflags[PlayerData.instance.selectedCountry];
            falgsImage[1].sprite = nationflags[PlayerData.instance.enemyCountry];
        }
    }
    

    #endregion
}
