/*
 * Keeps the player's progress in one object that survives scene loads. The first instance loads
 * saved values in Awake, later copies destroy themselves, and SaveData runs again on quit. Values
 * live in PlayerPrefs under keys built from field names and array indices, and LoadData,
 * LoadDefault and SaveData must walk them in the same shape. Gold is the exception: its property
 * reads and writes the "money" key directly, and whether that key exists decides if LoadData loads
 * or resets. Experience grows through AddExp, which raises the level once the threshold from
 * GetExpToNextLevel is passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class UpgradeParam
{
    public string name;
    public float increment;
    public int stepsCount;
    public int startCost;
}

public enum BotType
{
    None,
    Tank,
    Plane,
    Artillery
}

public enum GameType
{
    Deafult,
    Sandbox
}


public class PlayerData : MonoBehaviour
{
    public static PlayerData instance;
    public string loadSceneName = "game";
    public int earnedGoldForAchievement;
    public int spendedGoldForAchievement;
    private int _gold;

    /// <summary>
    /// Each read goes back to PlayerPrefs, so _gold only caches the last value. Each write saves at
    /// once, so gold persists even if SaveData never runs, and SaveData does not write it.
    /// </summary>
    public int gold
    {
        get { _gold = PlayerPrefs.GetInt("money"); return _gold; }

        private set
        {
            _gold = value;
            PlayerPrefs.SetInt("money", _gold);
            PlayerPrefs.Save();
        }
    }

    public bool tutorialShow = false;


    [Header("Country")]
    public Country[] countrys;
    public int selectedCountry = 0;
    public int enemyCountry = 0;


    [Header("Upgrades")]
    public int upgradeStepCost = 10;
    public UpgradeParam[] upgradeParams;


    [Header("Battle")]
    public int battleInOneLocation = 15;
    public int allBattlesCount = 60;
    public int selectedLocationBattleId;
    public int selectedBattleId;
    public int countWins = 0;
    public int countLose = 0;
    public GameType gameType = GameType.Deafult;

    [Header("Other")]
    public int pointsToBots = 1000;
    public int sandboxReward = 100;
    [Header("PlayerLevel")]
    [SerializeField]
    private int playerLevel = 1;
    [SerializeField]
    private int playerExp = 0;
    public int playerStartLevelExpCount = 350;
    public int playerStepLevelExpCount = 150;
    public int playerMaxLevel = 15;
    public string[] ranks = new string[] {"Private", "Sergeant", "Staff Sergeant", "Lieutenant", "First Lieutenant",
                                "Captain", "Senior Captain", "Major", "Lieutenant Colonel", "Colonel",
                               "Brigadier General", "Lieutenant General","Colonel General", "Army General", "Marshall" };

    [Header("Achievements")]
    public AchievementsData achievementsData;
    public int winAtSandBoxExp = 25;
    public int winAtMissionExp = 50;
    public int loseAtMissionExp = 15;


    public System.Action OnAddLevel;
    public System.Action OnAddMoney;

    /// <summary>
    /// Screen sleep is turned off on every Awake, including a duplicate that is about to be
    /// destroyed.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            LoadData();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void Initialize()
    {
        tutorialShow = false;
    }

      
    /// <summary>
    /// Reads each value back under the key SaveData writes, for example
    /// countrys1possibleVehicles2upgrades0 for upgrade 0 of vehicle 2 of country 1. The loop bounds
    /// come from the arrays as set in the inspector, and a key that was never written reads as 0.
    /// </summary>
    public void LoadData()
    {
        Debug.Log("Load data");

        //если нет сохраннных значений - загружаем данные по умолчанию
        if (!PlayerPrefs.HasKey("money")) { LoadDefault(); return; }

        for (int i = 0; i < countrys.Length; i++)
        {
            for (int w = 0; w < countrys[i].possibleVehicles.Length; w++) 
            {
                for (int k = 0; k < countrys[i].possibleVehicles[w].upgrades.Length; k++)
                {
                    countrys[i].possibleVehicles[w].upgrades[k] = PlayerPrefs.GetInt("countrys" + i.ToString() + "possibleVehicles" + w.ToString() + "upgrades" + k.ToString());
                }
            }

            for (int k = 0; k < countrys[i].complitedMissions.Length; k++)
            {
                countrys[i].complitedMissions[k] = PlayerPrefs.GetInt("countrys" + i.ToString() + "complitedMissions" + k.ToString());
            }             

            for (int k = 0; k < countrys[i].SandBoxBattleCount.Length; k++)
            {
                countrys[i].SandBoxBattleCount[k] = PlayerPrefs.GetInt("countrys" + i.ToString() + "SandBoxBattleCount" + k.ToString());
            }

            countrys[i].spendedMoneyForUpgrades = PlayerPrefs.GetInt("countrys" + i.ToString() + "spendedMoneyForUpgrades");
            countrys[i].winCount = PlayerPrefs.GetInt("countrys" + i.ToString() + "winCount");
            countrys[i].battlesCount = PlayerPrefs.GetInt("countrys" + i.ToString() + "battlesCount");
        }

        countWins = PlayerPrefs.GetInt("countWins");
        countLose = PlayerPrefs.GetInt("countLose");

        // Booleans are stored as 1 or 0, and any other stored value reads as false.
        tutorialShow = PlayerPrefs.GetInt("tutorialShow") == 1;
        playerExp = PlayerPrefs.GetInt("playerExp");
        // A first run that saved only the money key has no level yet: it is level 1, as LoadDefault sets.
        playerLevel = PlayerPrefs.GetInt("playerLevel", 1);

        earnedGoldForAchievement = PlayerPrefs.GetInt("earnedGoldForAchievement");
        spendedGoldForAchievement = PlayerPrefs.GetInt("spendedGoldForAchievement");

        // Each achievement keeps three keys by its index, so reordering the array in the inspector
        // attaches saved progress to different achievements.
        for (int i = 0; i < achievementsData.achievements.Length; i++)
        {
            achievementsData.achievements[i].info.Completed = PlayerPrefs.GetInt("achievementsData.achievements" + i.ToString() + "Completed") == 1;
            achievementsData.achievements[i].info.Value = PlayerPrefs.GetInt    ("achievementsData.achievements" + i.ToString() + "Value");  
            achievementsData.achievements[i].info.GiveRewardToPlayer = PlayerPrefs.GetInt("achievementsData.achievements" + i.ToString() + "GiveRewardToPlayer") == 1;     
        }
    }

    /// <summary>
    /// Resets progress in memory for a first run. Setting gold writes and saves the money key, so
    /// the next LoadData takes the load branch even before SaveData has stored the other keys,
    /// which then read as 0.
    /// </summary>
    void LoadDefault()
    {
        Debug.Log("load default");

        gold = 0;
        countWins = 0;
        countLose = 0;
        playerExp = 0;
        playerLevel = 1;

        // Development builds start with 100000 gold, overwriting the 0 set above.
        if (Debug.isDebugBuild)
        {
            gold = 100000;
        }

        for (int i = 0; i < countrys.Length; i++)
        {
            for (int w = 0; w < countrys[i].possibleVehicles.Length; w++)
            {
                for (int k = 0; k < countrys[i].possibleVehicles[w].upgrades.Length; k++)
                {
                    countrys[i].possibleVehicles[w].upgrades[k] = 0;
                }
            }

            for (int k = 0; k < countrys[i].complitedMissions.Length; k++)
            {
                countrys[i].complitedMissions[k] = 0;
            }
            
            for (int k = 0; k < countrys[i].SandBoxBattleCount.Length; k++)
            {
                countrys[i].SandBoxBattleCount[k] = 0;
            }

            countrys[i].spendedMoneyForUpgrades = 0;
            countrys[i].winCount = 0;
            countrys[i].battlesCount = 0;
        }

        earnedGoldForAchievement = 0;
        spendedGoldForAchievement = 0;


        for (int i = 0; i < achievementsData.achievements.Length; i++)
        {
            achievementsData.achievements[i].info.Completed = false;
            achievementsData.achievements[i].info.Value = 0;
            achievementsData.achievements[i].info.GiveRewardToPlayer = false;
        }

        Initialize();
    }
    
    /// <summary>
    /// Writes the same keys LoadData reads, so a key name or loop changed in one must change in the
    /// other. Gold is left out because its setter has already saved it, and PlayerPrefs.Save at the
    /// end flushes everything to storage.
    /// </summary>
    public void SaveData()
    {
        for (int i = 0; i < countrys.Length; i++)
        {
            for (int w = 0; w < countrys[i].possibleVehicles.Length; w++)
            {
                for (int k = 0; k < countrys[i].possibleVehicles[w].upgrades.Length; k++)
                {
                    PlayerPrefs.SetInt("countrys" + i.ToString() + "possibleVehicles" + w.ToString() + "upgrades" + k.ToString(), countrys[i].possibleVehicles[w].upgrades[k]);
                }
            }

            for (int k = 0; k < countrys[i].complitedMissions.Length; k++)
            {
                PlayerPrefs.SetInt("countrys" + i.ToString() + "complitedMissions" + k.ToString(), countrys[i].complitedMissions[k]);
            }
            
            for (int k = 0; k < countrys[i].SandBoxBattleCount.Length; k++)
            {
                PlayerPrefs.SetInt("countrys" + i.ToString() + "SandBoxBattleCount" + k.ToString(), countrys[i].SandBoxBattleCount[k]);
            }

            PlayerPrefs.SetInt("countrys" + i.ToString() + "spendedMoneyForUpgrades", countrys[i].spendedMoneyForUpgrades);
            PlayerPrefs.SetInt("countrys" + i.ToString() + "winCount", countrys[i].winCount);
            PlayerPrefs.SetInt("countrys" + i.ToString() + "battlesCount", countrys[i].battlesCount);
        }

        PlayerPrefs.SetInt("countWins", countWins);
        PlayerPrefs.SetInt("countLose", countLose);

        PlayerPrefs.SetInt("tutorialShow", tutorialShow ? 1 : 0);
        PlayerPrefs.SetInt("playerLevel", playerLevel);
        PlayerPrefs.SetInt("playerExp", playerExp);

        PlayerPrefs.SetInt("earnedGoldForAchievement", earnedGoldForAchievement);
        PlayerPrefs.SetInt("spendedGoldForAchievement", spendedGoldForAchievement);

        for (int i = 0; i < achievementsData.achievements.Length; i++)
        {
            PlayerPrefs.SetInt("achievementsData.achievements" + i.ToString() + "Completed", achievementsData.achievements[i].info.Completed ? 1 : 0);
            PlayerPrefs.SetInt("achievementsData.achievements" + i.ToString() + "Value", achievementsData.achievements[i].info.Value);
            PlayerPrefs.SetInt("achievementsData.achievements" + i.ToString() + "GiveRewardToPlayer", achievementsData.achievements[i].info.GiveRewardToPlayer ? 1 : 0);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saving on quit stores any changes made since the last explicit SaveData.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveData();
    }

    /// <summary>
    /// Sets the key but does not call PlayerPrefs.Save, so the value reaches storage on the next
    /// Save, such as SaveData on quit.
    /// </summary>
    public void SetTutorialShownAndSave()
    {
        tutorialShow = true;
        PlayerPrefs.SetInt("tutorialShow", tutorialShow ? 1 : 0);
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, money included, but leaves the fields in memory as they are
    /// apart from tutorialShow. Gold reads 0 at once, and the next LoadData falls through to
    /// LoadDefault.
    /// </summary>
    [ContextMenu("Clear")]
    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
        Initialize();
    }



    public int GetPlayerLevel()
    {
        return playerLevel;
    }

    /// <summary>
    /// Does nothing once the level reaches playerMaxLevel. Only exp strictly above the threshold
    /// raises the level, and only by one per call. At level 1 with 300 exp, adding 100 gives 400
    /// &gt; 350, so exp becomes 50 and the level 2; reaching exactly 350 stays at level 1. A large
    /// gain can leave exp above the next threshold until the next call.
    /// </summary>
    public void AddExp(int value)
    {
        if (playerLevel >= playerMaxLevel) return;

        playerExp += value;
        if (playerExp > GetExpToNextLevel())
        {
            playerExp -= GetExpToNextLevel();

            AddOneLevel();
        }
    }

    public int GetExp()
    {
        return playerExp;
    }

    /// <summary>
    /// The threshold grows linearly with level: with the defaults it is 350 + (level - 1) × 150, so
    /// 350 at level 1 and 650 at level 3.
    /// </summary>
    public int GetExpToNextLevel()
    {
        return playerStartLevelExpCount + (playerLevel - 1) * playerStepLevelExpCount;
    }

    /// <summary>
    /// The level is raised before OnAddLevel fires, so listeners read the new level; with no
    /// listeners the event is skipped.
    /// </summary>
    private void AddOneLevel()
    {
        playerLevel += 1;
        OnAddLevel?.Invoke();
    }

    /// <summary>
    /// A positive value adds to earnedGoldForAchievement, and a negative one adds its magnitude to
    /// spendedGoldForAchievement, so -50 raises spent gold by 50; zero changes neither. The gold
    /// line reads the saved amount, adds to it, then writes and saves it before OnAddMoney fires.
    /// </summary>
    public void AddMoney(int value)
    {
        
        if (value > 0)
        {
            earnedGoldForAchievement += value;
        }
        else if (value < 0)
        {
            spendedGoldForAchievement -= value;
        }

        gold += value;

        OnAddMoney?.Invoke();
    }
}
