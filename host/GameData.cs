// The game data as the inspector holds it: three sides with their vehicles, 60 missions over four
// locations, the upgrade parameters and the achievement assets, made once a run.
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the in-memory data that PlayerData and the scenes read: five upgrade parameters, one
    /// Country per side name with three vehicles, 60 missions and four battle maps, and eight
    /// achievement assets. upgradeParams is built before countries because each vehicle sizes its
    /// upgrades array from it. Achievement and MenuScene write fields by name through Field, which
    /// walks up the base types until the name is found. Build must run before the menu scene is
    /// built.
    /// </summary>
    public static class GameData
    {
        public static readonly string[] sideNames = { "USA", "GERMANY", "USSR" };
        public static readonly BotType[] kinds = { BotType.Tank, BotType.Plane, BotType.Artillery };
        public const int locationsCount = 4;

        public static Country[] countries;
        public static UpgradeParam[] upgradeParams;
        public static AchievementsData achievements;

        public static void Build()
        {
            // Each parameter gets five steps and a first-step cost; RELOAD is the only one with a
            // negative increment.
            upgradeParams = new[]
            {
                Param("ARMOR", 10, 120), Param("DEFENCE", 0.01f, 100), Param("DAMAGE", 5, 150),
                Param("RELOAD", -0.1f, 130), Param("RADIUS", 5, 80)
            };
            // Countries follow sideNames, so index 0 is USA, the side that the achievements below
            // name with countryId 0.
            countries = Enumerable.Range(0, sideNames.Length).Select(Side).ToArray();
            achievements = ScriptableObject.CreateInstance<AchievementsData>();
            // Each entry gives the achievement type, its name key, the required action count, the
            // gold reward and the field values to write.
            achievements.achievements = new Achievement[]
            {
                Achievement<AllLevelUpgradeAchievement>("ALL PARAMS TO LEVEL 1", 1, 50, ("targetLevel", 1)),
                Achievement<MaxLevelUpgradeAchievement>("ARMOR TO THE LAST LEVEL", 1, 200, ("paramId", 0)),
                Achievement<CountOfEarnedMoneyAchievement>("EARN 100 GOLD", 1, 50, ("moneyCount", 100f)),
                Achievement<CountOfSpendedMoneyAchievement>("SPEND 100 GOLD", 1, 50, ("moneyCount", 100)),
                Achievement<PlayerLevelAchievement>("REACH RANK 2", 1, 100, ("targetLevel", 2)),
                Achievement<WinCountAtCountryAchievement>("WIN 2 BATTLES FOR THE USA", 2, 100, ("countryId", 0), ("winsCount", 1)),
                Achievement<AllWinAtCountryAchievement>("WIN ALL BATTLES FOR THE USA", 1, 1000, ("countryId", 0)),
                Achievement<SandboxBattleCountCbyCAchievement>("SANDBOX: USA AGAINST GERMANY", 1, 100, ("country0", 0), ("country1", 1), ("battleCount", 1)),
            };
        }

        static UpgradeParam Param(string name, float increment, int startCost) =>
            new UpgradeParam { name = name, increment = increment, stepsCount = 5, startCost = startCost };

        /// <summary>
        /// Mission i goes to location 1 + i / 15 by integer division: 0–14 to 1, 15–29 to 2, and so
        /// on up to 45–59 at 4, so no mission names location 0. Battle map i pays 100 + 50·i for a
        /// win and 30 + 10·i for a loss; the fourth map pays 250 and 60.
        /// </summary>
        static Country Side(int side) => new Country
        {
            name = sideNames[side],
            flagSprite = Ui.Art<Sprite>("flag " + side),
            avatarSprite = Ui.Art<Sprite>("avatar " + side),
            complitedMissions = new int[sideNames.Length],
            possibleVehicles = kinds.Select(kind => Vehicle(side, kind)).ToArray(),
            levelsInfos = Enumerable.Range(0, 60).Select(i => new LevelInfo
            {
                name = "BATTLE " + (i + 1), selectedLocationId = 1 + i / 15, selectedBattleFieldId = 0
            }).ToArray(),
            battleMapInfos = Enumerable.Range(0, locationsCount).Select(i => new BattleMapInfo
            {
                avatar = Ui.Art<Sprite>("location " + i), name = "LOCATION " + (i + 1), winReward = 100 + 50 * i, loseReward = 30 + 10 * i
            }).ToArray(),
        };

        /// <summary>startParams in Bot.SetStartParams' order: armor, defence, damage, reload, detect radius.</summary>
        static VehicleInfo Vehicle(int side, BotType kind)
        {
            // Tank, Plane and any other kind each get their own row; a tank starts with 100 armor,
            // 0.06 defence, 35 damage, 2.1 reload and a radius of 40.
            float[] start = kind == BotType.Tank ? new[] { 100f, 0.06f, 35f, 2.1f, 40f }
                : kind == BotType.Plane ? new[] { 60f, 0.03f, 25f, 3f, 100f }
                : new[] { 50f, 0.02f, 45f, 4f, 80f };
            return new VehicleInfo
            {
                name = sideNames[side] + " " + kind.ToString().ToUpper(),
                avatarSprite = Ui.Art<Sprite>("vehicle " + side + " " + kind),
                prefab = Prefabs.Vehicle(side, kind),
                startParams = start,
                upgrades = new int[upgradeParams.Length],
                pointsCost = kind == BotType.Tank ? 100 : kind == BotType.Plane ? 150 : 120,
                usedDetectedRadius = kind != BotType.Plane,
            };
        }

        /// <summary>
        /// Makes a ScriptableObject instance with fresh save data. requireActionCount is appended
        /// to the given pairs, so every achievement gets it from require, and each pair is written
        /// by name through Field.
        /// </summary>
        static Achievement Achievement<T>(string name, int require, int reward, params (string field, object value)[] fields) where T : Achievement, new()
        {
            T a = ScriptableObject.CreateInstance<T>();
            a.localizationKeyName = name;
            a.rewardMoney = reward;
            a.info = new Achievement.AchievementSaveData();
            fields.Append(("requireActionCount", require)).ToList()
                .ForEach(f => Field(typeof(T), f.field).SetValue(a, f.value));
            return a;
        }

        /// <summary>A field as the inspector sets it, private or inherited.</summary>
        public static FieldInfo Field(System.Type type, string name) =>
            type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);
    }
}
