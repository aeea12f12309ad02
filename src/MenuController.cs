/*
 * Singleton menu switcher that shows one panel at a time by index and keeps the gold labels
 * current. It toggles the earn buttons by polling whether a rewarded ad is available and credits
 * 40 gold when one completes. It also swaps between the main and flying cameras. It starts the
 * game scene by storing the target name in PlayerData and opening the loading scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public static MenuController instance;

    public GameObject[] menus;
    public UpgradesMenu upgradesMenu;
    public GUIAchievementsMenu achievementMenu;
    public GameObject[] earnButtonGOs;
    public Text[] moneyTexts;
    public GameObject rewardSpinGO;

    WaitForSeconds checkDelay = new WaitForSeconds(.5f);
    Coroutine checkCoroutine;

    public GameObject mainCam;
    public GameObject flyingCam;
    void Awake()
    {
        // Set in Awake so other components can use instance from their Start methods.
        instance = this;
    }
    void Start()
    {
        AudioManager.instance.PlayMenuBackgroundSound();
        // Removed again in OnDestroy so the static event stops calling this controller once it is
        // destroyed.
        MIBEVO_Show.IncentivizedComplited += GetEarnedMoney;

        checkCoroutine = StartCoroutine(CheckIncentivized());

        achievementMenu.Init();
        UpdateMoneyTexts();
    }
    void GetEarnedMoney()
    {
        // While the reward spin object is active, no 40 gold is added here, but the labels are
        // still refreshed.
        if (!rewardSpinGO.activeInHierarchy)
        {
            PlayerData.instance.AddMoney(40);
        }
        UpdateMoneyTexts();
    }
    private void OnDestroy()
    {
        MIBEVO_Show.IncentivizedComplited -= GetEarnedMoney;
    }

    IEnumerator CheckIncentivized()
    {
        // Checks availability every half second; the loop ends at the first check after the
        // component is disabled.
        while (enabled)
        {
            SetActiveEarnButtonGO(MIBEVO_Show.IncentivizedAvailable);
            yield return checkDelay;
        }
    }

    void SetActiveEarnButtonGO(bool value)
    {
        for (int i = 0; i < earnButtonGOs.Length; i++)
        {
            earnButtonGOs[i].SetActive(value);
        }
    }

    /// <summary>
    /// Hides every panel and then shows menus[id], so only that panel stays on; each Show method
    /// below fixes its panel's index.
    /// </summary>
    void ShowMenu(int id)
    {
        for (int i = 0; i < menus.Length; i++)
        {
            menus[i].SetActive(false);
        }
        menus[id].SetActive(true);
    }

    public void ShowChooseSideMenu()
    {
        ShowMenu(0);
    }

    public void ShowChooseEnemyORUpgradeMenu()
    {
        ShowMenu(1);
    }

    public void ShowBattleMapMenu()
    {
        ShowMenu(2);
    }

    public void ShowUpgradesMenu()
    {
        ShowMenu(3);
    }
    public void ShowSelectLevelMenu()
    {
        ShowMenu(4);
    }
    public void ShowMainMenu()
    {
        ShowMenu(5);
    }

    public void ShowAchievementsMenu()
    {
        ShowMenu(6);
    }

    public void ShowProfileMenu()
    {
        ShowMenu(7);
    }

    public void SwichCam(bool fly)
    {
        if (fly)
        {
            mainCam.SetActive(false);
            flyingCam.SetActive(true);
        }
        else
        {
            mainCam.SetActive(true);
            flyingCam.SetActive(false);
        }
    }

    public void UpdateMoneyTexts()
    {
        for (int i = 0; i < moneyTexts.Length; i++)
        {
            moneyTexts[i].text = PlayerData.instance.gold.ToString();
        }
        // The upgrades panel is refreshed only while its component is enabled, so its buy buttons
        // follow the new gold amount.
        if (upgradesMenu.enabled)
        {
            upgradesMenu.UpdateInfo();
        }
    }

    void LoadScene(string name)
    {
        // Restores normal time scale before leaving; the loading scene then reads loadSceneName
        // from PlayerData.
        Time.timeScale = 1;
        PlayerData.instance.loadSceneName = name;
        SceneManager.LoadScene("loading");
    }
    public void LoadGameScene()
    {
        // Game type is stored before the scene change so the next scene can read it from
        // PlayerData.
        SetGameType(GameType.Deafult);
        LoadScene("game");
    }

    public void OnEarnButtonClick()
    {
        MIBEVO_Show.Instance.ShowIncentivized();
    }
    public void LoadSandBox()
    {
        SetGameType(GameType.Sandbox);
        LoadScene("game");
    }
    public void SetGameType(GameType type)
    {
        PlayerData.instance.gameType = type;
    }
}
