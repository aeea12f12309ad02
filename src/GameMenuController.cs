/*
 * Runs the in-game menus and HUD. Showing a panel also sets Time.timeScale: 1 while playing, 0
 * when paused and 0.5 on win or lose. Every scene change goes through the loading scene, with the
 * target name stored in PlayerData. Win and lose screens start a poll that shows the double-reward
 * buttons while GMHZ_Show reports IncentivizedAvailable. Clicking one stops the poll, and the
 * IncentivizedComplited event, subscribed in Awake and removed in OnDestroy, triggers AddX2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;
using System.Collections;

public class GameMenuController : MonoBehaviour {

    public GameObject cameraControlJoystickGO;
    public GameObject chooseArmyMenuGO;
    public ChooseArmyMenu chooseArmyMenu;
    public GameObject battleUIGO;
    public GameObject[] menus;
    public Slider allHealthSlider;
    public Action OnAllBattlesWin;
    public GameObject NextLevelButtonGO;

    public Text[] rewardTexts;
    public GameObject[] x2ButtonGOs;
    public GameObject winText;
    public Text winSideText;
    public Text leftSideText;
    public Text rightSideText;

    Coroutine checkCoroutine;
    /// <summary>
    /// Shown reward value, animated by SetRewardText and read back by AddX2.
    /// </summary>
    int reward;

    public GameObject DontPlaseHereText;

    WaitForSeconds checkDelay = new WaitForSeconds(0.5f);
    void Awake()
    {
        SetActiveCameraControlJoystick(false);
        DeactivatedChooseArmyMenu();
        SetActiveBattleUI(false);
        GMHZ_Show.IncentivizedComplited += AddX2;
    }

    private void OnDestroy()
    {
        GMHZ_Show.IncentivizedComplited -= AddX2;
    }

    private void Start()
    {
        if(PlayerData.instance.gameType == GameType.Sandbox)
        {
            leftSideText.text = "SIDE 1";
            rightSideText.text = "SIDE 2";
        }
    }


    /// <summary>
    /// Polls every 0.5 s of scaled time; under the 0.5 time scale of the win and lose menus that is
    /// about one real second.
    /// </summary>
    IEnumerator CheckIncentivized()
    {
        while(enabled)
        {
            SetActiveX2ButtonGOs(GMHZ_Show.IncentivizedAvailable);
            yield return checkDelay;
        }
    }

    public void ActivatedChooseArmyMenu()
    {
        SetActiveChooseArmyMenu(true);
    }

    public void DeactivatedChooseArmyMenu()
    {
        SetActiveChooseArmyMenu(false);
    }

    public void ActivateBattleUI()
    {
        SetActiveBattleUI(true);
    }

    void SetActiveBattleUI(bool value)
    {
        battleUIGO.SetActive(value);
    }

    void SetActiveChooseArmyMenu(bool value)
    {
        // Opening the army menu also shows the camera joystick, but closing it leaves the joystick
        // as it was.
        if (value)
        {
            SetActiveCameraControlJoystick(value);
        }
        chooseArmyMenuGO.SetActive(value);
    }

    public void SetActiveCameraControlJoystick(bool value)
    {
        cameraControlJoystickGO.SetActive(value);
    }

    public void OnStartBattleClick()
    {
        switch (PlayerData.instance.gameType)
        {
            case GameType.Deafult:
                GameController.instance.StartBattle();
                break;
            case GameType.Sandbox:
                GameController.instance.GoToNextSandboxPoint();
                break;
        }
    }

    void ShowMenu(int id)
    {
        // Hides every panel, then shows menus[id]; the calls below use 0 for game, 1 for pause, 3
        // for win and 4 for lose.
        for (int i = 0; i < menus.Length; i++)
        {
            menus[i].SetActive(false);
        }
        menus[id].SetActive(true);
    }

    public void ShowGameMenu()
    {
        Time.timeScale = 1f;
        ShowMenu(0);
    }

    public void HideGameMenu()
    {
        menus[0].SetActive(false);
    }

    public void ShowPauseMenuMenu()
    {
        Time.timeScale = 0;
        ShowMenu(1);
    }

    public void ShowWinMenu()
    {
        checkCoroutine = StartCoroutine(CheckIncentivized());
        Time.timeScale = 0.5f;
        ShowMenu(3);
        // On the last battle in Default mode, it raises OnAllBattlesWin and hides the next-level
        // button. Otherwise progress moves only when the won battle is the next unfinished one:
        // with 2 missions completed against this enemy, winning battle 2 makes it 3 and saves,
        // while replaying battle 1 changes nothing.
        if (PlayerData.instance.selectedBattleId >= PlayerData.instance.allBattlesCount - 1 && PlayerData.instance.gameType == GameType.Deafult)
        {
            if (OnAllBattlesWin != null)
                OnAllBattlesWin();

            NextLevelButtonGO.SetActive(false);
        }
        else if (PlayerData.instance.selectedBattleId == PlayerData.instance.countrys[PlayerData.instance.selectedCountry].complitedMissions[PlayerData.instance.enemyCountry])
        {
            PlayerData.instance.countrys[PlayerData.instance.selectedCountry].complitedMissions[PlayerData.instance.enemyCountry]++;
            PlayerData.instance.SaveData();
        }
        if (PlayerData.instance.gameType == GameType.Sandbox)
        {
            NextLevelButtonGO.GetComponentInChildren<Text>().text = "NEW BATTLE";
            winText.SetActive(false);
        }
    }

    public void ShowLoseMenu()
    {
        checkCoroutine = StartCoroutine(CheckIncentivized());
        Time.timeScale = 0.5f;
        ShowMenu(4);
    }

    void LoadScene(string name)
    {
        AudioManager.instance.ClearVehicleAudios();
        // Time.timeScale is global, so the pause (0) or end-menu (0.5) scale would otherwise carry
        // into the next scene. The loading scene reads loadSceneName to know what to load.
        Time.timeScale = 1f;
        PlayerData.instance.loadSceneName = name;
        SceneManager.LoadScene("loading");
    }

    public void OnResumeButtonClick()
    {
        ShowGameMenu();
    }

    public void OnRestartButtonClick()
    {
        LoadScene("game");
    }

    public void OnMenuButtonClick()
    {
        LoadScene("menu");
    }

    public void SetHealthSliderValue(float healthTeam0, float healthTeam1)
    {
        // Zero or negative health is replaced by a tiny positive value so the division below keeps
        // a denominator.
        if (healthTeam0 <= 0)
            healthTeam0 = 0.00001f;
        if (healthTeam1 <= 0)
            healthTeam1 = 0.00001f;

        // Example: team health of 30 and 70 gives 0.3, and both at zero become equal tiny values,
        // giving 0.5.
        allHealthSlider.value = healthTeam0 / (healthTeam0 + healthTeam1);
    }

    public void OnNextLevelButtonClick()
    {
        PlayerData.instance.selectedBattleId++;
        LoadScene("game");
    }
    
    public void SetRewardText(int value)
    {
        // Tweens the reward field from its current value to the new one over 0.5 s and rewrites
        // every reward label on each step, so reward ends equal to value.
        DOTween.To(() => reward, x => reward = x, value, 0.5f).OnUpdate(() => {
            for (int i = 0; i < rewardTexts.Length; i++)
            {
                rewardTexts[i].text = reward.ToString();
            }
        });
    }

    public void OnX2ButtonClick()
    {
        if (GMHZ_Show.IncentivizedAvailable)
        {
            // Polling stops so it cannot show the buttons again meanwhile; AddX2 hides them once
            // the completion event arrives.
            StopCoroutine(checkCoroutine);
            GMHZ_Show.Instance.ShowIncentivized();
        }
    }

    void AddX2()
    {
        Debug.Log("-----------------------------x2--------------------");
        // Pays the reward once more, then shows twice that amount: a reward of 100 adds another
        // 100 and animates the label to 200.
        PlayerData.instance.AddMoney(reward);
        PlayerData.instance.SaveData();
        SetRewardText(reward * 2);
        SetActiveX2ButtonGOs(false);
    }

    void SetActiveX2ButtonGOs(bool value)
    {
        for (int i = 0; i < x2ButtonGOs.Length; i++)
        {
            x2ButtonGOs[i].SetActive(value);
        }
    }

    public void SetWinSideText(string text, bool enable = true)
    {
        winSideText.text = text;
        winSideText.gameObject.SetActive(enable);
    }

    public void ShowGMHZ()
    {
        GMHZ_Show.Instance.ShowNow();
    }

    public void InitDontPlaseHereText()
    {
        DontPlaseHereText.SetActive(true);
        DontPlaseHereText.GetComponent<RectTransform>().position = Input.mousePosition;
    }

    public void RemoveAllBots()
    {
        GameController.instance.botController.RemoveAllBots();
    }
}
