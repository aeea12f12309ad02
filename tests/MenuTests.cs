// The menu scene's jobs (1-12) and the loading scene (25), played through the host as a player does.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Tests drive the menu only by button and label names through Driver, then check live values
    /// on PlayerData and the prefs file on disk. This lets a test tell a change held in memory from
    /// one that was saved.
    /// </summary>
    public class MenuTests : Launch
    {
        /// <summary>
        /// These are expression-bodied, so each read fetches the current instance again. After a
        /// second Driver.Launch, Data and Achievements therefore see the new host's objects rather
        /// than the first launch's.
        /// </summary>
        static PlayerData Data => PlayerData.instance;
        static Achievement[] Achievements => GameData.achievements.achievements;
        static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// Returns null when no Text carries that name. Tests use this to assert that a label has
        /// been hidden or removed, as with the Exp label at the top rank.
        /// </summary>
        static Text Text(string name) => Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == name);

        static Color Colour(string button) => Driver.FindButton(button).GetComponent<Image>().color;

        /// <summary>
        /// Driver.Click replies with a string. Requiring exactly "clicked " plus the name makes a
        /// missing or refused button fail at the step that named it. Tests that expect a refusal
        /// call Driver.Click directly and check for the "refused" prefix instead.
        /// </summary>
        static void Clicks(params string[] names)
        {
            foreach (string n in names)
            {
                Assert.Equal("clicked " + n, Driver.Click(n));
            }
        }

        /// <summary>
        /// Parses the prefs file as key=value lines and returns the first value stored under the
        /// key, or -1 when the key is absent. For example, a line "money=140" gives 140 for
        /// "money". It sees only what the host has already written, so some checks run after
        /// EngineLoop.Quit.
        /// </summary>
        int Saved(string key) =>
            File.ReadAllLines(prefsPath).Select(l => l.Split('=')).Where(kv => kv[0] == key).Select(kv => int.Parse(kv[1])).DefaultIfEmpty(-1).First();

        /// <summary>
        /// Builds the prefs key for one field of an achievement. For example, Achievement(2,
        /// "Completed", 1) gives ("achievementsData.achievements2Completed", 1), the same key read
        /// back in Job08.
        /// </summary>
        static (string, int) Achievement(int i, string field, int value) => ("achievementsData.achievements" + i + field, value);

        [Fact]
        public void Job01_FirstRunStartsFromDefaultsAndTheNextLaunchReadsTheSavedGold()
        {
            // No saved values are passed, so no file exists before launch; money is nonetheless 0
            // on disk straight after start.
            Start();
            Assert.Equal(0, Saved("money"));
            Assert.Equal(1, Data.GetPlayerLevel());
            // Relaunching on the same file without quitting must still leave the player at level
            // 1.
            Driver.Launch(prefsPath);
            Assert.Equal(1, Data.GetPlayerLevel());
            AudioSource music = AudioManager.instance.backgroundAudioSource;
            Assert.True(music.isPlaying);
            Assert.Equal("menuMusic", music.clip.name);
            Clicks("Earn");
            // The 40 earned from the ad reaches the file under earnedGoldForAchievement once the
            // loop quits.
            EngineLoop.Quit();
            Assert.Equal(40, Saved("earnedGoldForAchievement"));
            Assert.Equal(1, Saved("playerLevel"));

            // A fresh launch must load gold and the achievement counter from the file and show the
            // gold on the menu label.
            Driver.Launch(prefsPath);
            Assert.Equal(40, Data.gold);
            Assert.Equal(40, Data.earnedGoldForAchievement);
            Assert.Equal(1, Data.GetPlayerLevel());
            Assert.NotNull(Driver.FindButton("Play"));
            Assert.Equal("40", Text("Gold")?.text);
        }

        [Fact]
        public void Job02_ChoosingASideSetsItsEnemyArmyNameAndAvatar()
        {
            Start();
            Clicks("Play");
            // The side labels, read in order 0 to 2, must match GameData.sideNames.
            Assert.Equal(GameData.sideNames, Enumerable.Range(0, 3).Select(i => Text("Side Name " + i).text));
            // Each tuple is a side, the enemy it should get and the army title shown. Sides 0 and
            // 2 both face side 1, while side 1 faces side 2.
            foreach (var (side, enemy, army) in new[] { (0, 1, "US ARMY"), (1, 2, "GERMAN ARMY"), (2, 1, "SOVIET RED ARMY") })
            {
                Clicks("Side " + side);
                Assert.Equal(side, Data.selectedCountry);
                Assert.Equal(enemy, Data.enemyCountry);
                Assert.Equal(army, Text("Army Name").text);
                Assert.Same(GameData.countries[side].avatarSprite, Driver.FindButton("Upgrades").GetComponent<Image>().sprite);
                // Returns to the side list so that the next iteration can click another side.
                Clicks("Back To Sides");
            }
        }

        [Fact]
        public void Job03_BuyingAnUpgradePaysTheShownCostRaisesLevelAndNextCostAndSaves()
        {
            Start(("money", 1000));
            Clicks("Play", "Side 1", "Upgrades");
            Assert.Equal("1000", Text("Upgrades Gold").text);
            Assert.Equal("100", Text("Value 0 0").text);
            // The cost is read from its label rather than fixed here. The later checks then
            // compare against whatever cost was shown: the gold drops by it and the next cost is
            // that cost plus upgradeStepCost.
            int cost = int.Parse(Text("Cost 0 0").text);
            Clicks("Buy 0 0");
            Assert.Equal((1000 - cost).ToString(), Text("Upgrades Gold").text);
            // The value label goes from 100 to 110 after one purchase.
            Assert.Equal("110", Text("Value 0 0").text);
            Assert.Equal((cost + Data.upgradeStepCost).ToString(), Text("Cost 0 0").text);
            Assert.Equal(cost, Data.spendedGoldForAchievement);
            Assert.Equal(1000 - cost, Saved("money"));
            // The purchase is saved at once: the upgrade level becomes 1 and the side's spent
            // total equals the price paid.
            Assert.Equal(1, Saved("countrys1possibleVehicles0upgrades0"));
            Assert.Equal(cost, Saved("countrys1spendedMoneyForUpgrades"));
            // For this side, no buy button or increment label exists under the name 1 4.
            Assert.Null(Driver.FindButton("Buy 1 4"));
            Assert.Null(Text("Increment 1 4"));
        }

        [Fact]
        public void UpgradeYouCannotAffordIsNotInteractableAndItsClickIsRefused()
        {
            // 110 gold is too little for upgrade 0 0, so its button is not interactable and a
            // forced click changes neither the gold nor the level.
            Start(("money", 110));
            Clicks("Play", "Side 0", "Upgrades");
            Assert.False(Driver.FindButton("Buy 0 0").interactable);
            Assert.StartsWith("refused", Driver.Click("Buy 0 0"));
            Assert.Equal(110, Data.gold);
            Assert.Equal(0, Data.countrys[0].possibleVehicles[0].upgrades[0]);
            // Upgrade 0 4 is affordable and leaves 30 gold, so it cost 80 (110 − 30). At 30 gold
            // it is then no longer interactable.
            Clicks("Buy 0 4");
            Assert.Equal("30", Text("Upgrades Gold").text);
            Assert.False(Driver.FindButton("Buy 0 4").interactable);
        }

        [Fact]
        public void LastUpgradeStepHidesTheBuyButtonAndRaisesTheMaxAndMinLevelEvents()
        {
            // Upgrade 0 of vehicle 0 starts at level 4 and upgrades 1 to 4 at level 1. The shown
            // cost is 160, and buying leaves 840 (1000 − 160).
            Start(new[] { ("money", 1000), ("countrys0possibleVehicles0upgrades0", 4) }
                .Concat(Enumerable.Range(1, 4).Select(p => ("countrys0possibleVehicles0upgrades" + p, 1))).ToArray());
            Clicks("Play", "Side 0", "Upgrades");
            Assert.Equal("160", Text("Cost 0 0").text);
            Assert.False(Achievements[0].info.Completed);
            Clicks("Buy 0 0");
            Assert.Equal(840, Data.gold);
            // After this purchase both the buy button and the increment label are gone, and
            // achievements 0 and 1 flip from not completed to completed.
            Assert.Null(Driver.FindButton("Buy 0 0"));
            Assert.Null(Text("Increment 0 0"));
            Assert.True(Achievements[0].info.Completed);
            Assert.True(Achievements[1].info.Completed);
        }

        [Fact]
        public void Job04_LocationsOpenByCompletedMissionsAndAnOpenOneListsItsMissions()
        {
            // With 15 stored for side 0, locations 1 and 2 open while 3 and 4 stay locked, and a
            // click on a locked one is refused.
            Start(("money", 0), ("countrys0complitedMissions1", 15));
            Clicks("Play", "Side 0", "Battle Map");
            Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(1, 4).Select(i => Driver.FindButton("Location " + i).interactable));
            Assert.StartsWith("refused", Driver.Click("Location 3"));
            Clicks("Location 2");
            // Location 2 maps to id 1. Its first mission is labelled 16, following the 15 stored,
            // and is the only open one.
            Assert.Equal(1, Data.selectedLocationBattleId);
            Assert.Equal("LOCATION 2", Text("Location Name").text);
            Assert.Equal("MISSION 16", Text("Mission 1 Label").text);
            Assert.True(Driver.FindButton("Mission 1").interactable);
            Assert.False(Driver.FindButton("Mission 2").interactable);
        }

        [Fact]
        public void Job05_MissionsShowTheirStateAndAnOpenOneLoadsTheGameThroughLoading()
        {
            Start(("money", 0), ("countrys2complitedMissions1", 2));
            Clicks("Play", "Side 2", "Battle Map", "Location 1");
            SelectLevelMenu menu = Object.FindObjectsOfType<SelectLevelMenu>().Single();
            // Colours are compared on red, green and blue only, so the images' alpha plays no
            // part.
            Func<Color, Color, bool> same = (a, b) => a.r == b.r && a.g == b.g && a.b == b.b;
            // With 2 stored for side 2, missions 2, 3 and 4 of location 1 take the menu's orange,
            // green and grey. Mission 4 also carries a lock image and refuses clicks, staying in
            // the menu.
            Assert.True(same(menu.orange, Colour("Mission 2")));
            Assert.True(same(menu.green, Colour("Mission 3")));
            Assert.True(same(menu.grey, Colour("Mission 4")));
            Assert.NotNull(Object.FindObjectsOfType<Image>().FirstOrDefault(i => i.name == "Lock 4"));
            Assert.StartsWith("refused", Driver.Click("Mission 4"));
            Assert.Equal("menu", Scene);
            // Opening mission 3 goes first to the loading scene, with "game" queued as the scene
            // to load, battle id 2 and the default game type.
            Clicks("Mission 3");
            Assert.Equal("loading", Scene);
            Assert.Equal("game", Data.loadSceneName);
            Assert.Equal(2, Data.selectedBattleId);
            Assert.Equal(GameType.Deafult, Data.gameType);
        }

        [Fact]
        public void Job06_SandboxLoadsTheGameInSandboxModeThroughLoading()
        {
            Start();
            Clicks("Sandbox");
            Assert.Equal("loading", Scene);
            Assert.Equal("game", Data.loadSceneName);
            Assert.Equal(GameType.Sandbox, Data.gameType);
        }

        [Fact]
        public void Job07_AchievementsAreSortedAndClaimingPaysOnce()
        {
            // Achievement 2 is saved as completed with GiveRewardToPlayer 1, achievement 4 as
            // completed without it, and achievement 5 with a value of 1 out of 2.
            Start(("money", 100), Achievement(2, "Completed", 1), Achievement(2, "Value", 1), Achievement(2, "GiveRewardToPlayer", 1),
                Achievement(4, "Completed", 1), Achievement(4, "Value", 1), Achievement(5, "Value", 1));
            Clicks("Achievements");
            Transform list = Object.FindObjectsOfType<GUIAchievementsMenu>().Single().achievementsContainer;
            Func<string, string[]> column = n => list.Cast<Transform>().Select(r => r.Find(n).GetComponent<Text>().text).ToArray();
            Func<bool[]> claimable = () => list.Cast<Transform>().Select(r => r.Find("Claim").GetComponent<Button>().interactable).ToArray();
            // Completed rows come first (2, then 4), and the rest follow in index order. Only the
            // completed row with a pending reward can be claimed.
            Assert.Equal(new[] { 2, 4, 0, 1, 3, 5, 6, 7 }.Select(i => Achievements[i].localizationKeyName), column("Achievement Name"));
            Assert.Equal(new[] { "1/1", "1/1", "0/1", "0/1", "0/1", "1/2", "0/1", "0/1" }, column("Achievement Count"));
            Assert.Equal(new[] { true, false, false, false, false, false, false, false }, claimable());
            Clicks("Claim");
            // Claiming pays 50 (100 → 150) and saves it at once. Afterwards no row is claimable
            // and another click is refused without paying again.
            Assert.Equal(150, Data.gold);
            Assert.Equal(150, Saved("money"));
            Assert.DoesNotContain(true, claimable());
            Assert.StartsWith("refused", Driver.Click("Claim"));
            Assert.Equal(150, Data.gold);
        }

        [Fact]
        public void Job08_AnAchievementCountsItsOwnEventCompletesWithAPopupAndIsSaved()
        {
            // The counter starts at 40. One Earn brings it to 80 and does not complete achievement
            // 2. A second Earn brings it to 120 and completes it.
            Start(("money", 0), ("earnedGoldForAchievement", 40));
            Achievement earned = Achievements[2], spent = Achievements[3];
            GameObject poppup = PoppupController.instance.poppup.poppupGO;
            Clicks("Earn");
            Assert.Equal(0, earned.info.Value);
            Assert.False(poppup.activeSelf);
            Clicks("Earn");
            Assert.True(earned.info.Completed);
            // Earning does not move the spent-gold achievement (index 3).
            Assert.Equal(0, spent.info.Value);
            Assert.True(poppup.activeSelf);
            Assert.Equal("NEW ACHIEVEMENT UNLOCKED!", Text("Poppup Text").text);
            // After quitting, the completed achievement is saved with its reward flag set, and the
            // untouched one is saved as not completed.
            EngineLoop.Quit();
            Assert.Equal(1, Saved("achievementsData.achievements2Completed"));
            Assert.Equal(1, Saved("achievementsData.achievements2GiveRewardToPlayer"));
            Assert.Equal(0, Saved("achievementsData.achievements3Completed"));
        }

        [Fact]
        public void Job09_ProfileShowsRankCountsGoldFavouriteSideAndExp()
        {
            // Level 2 shows SERGEANT and 100 of 500 exp, so the slider reads 100 / 500 = 0.2
            // (checked to 3 decimals). Side 1, with 5 battles, beats side 2 with 4 and becomes the
            // favourite side's flag.
            Start(("money", 0), ("countWins", 3), ("countLose", 2), ("earnedGoldForAchievement", 500), ("spendedGoldForAchievement", 300),
                ("playerLevel", 2), ("playerExp", 100), ("countrys1battlesCount", 5), ("countrys2battlesCount", 4));
            Clicks("Profile");
            Assert.Equal(new[] { "SERGEANT", "3", "2", "500", "300", "100/500" },
                new[] { "Rank", "Wins", "Losses", "Earned Gold", "Spent Gold", "Exp" }.Select(n => Text(n).text));
            Assert.Same(GameData.countries[1].flagSprite, Object.FindObjectsOfType<Image>().Single(i => i.name == "Favourite Side").sprite);
            Assert.Equal(0.2f, Object.FindObjectsOfType<Slider>().Single().value, 3);
        }

        [Fact]
        public void ProfileHidesTheExpBarAtTheTopRank()
        {
            // At level 15 the rank reads MARSHALL, and both the exp slider and the Exp label are
            // absent.
            Start(("money", 0), ("playerLevel", 15));
            Clicks("Profile");
            Assert.Equal("MARSHALL", Text("Rank").text);
            Assert.Empty(Object.FindObjectsOfType<Slider>());
            Assert.Null(Text("Exp"));
        }

        [Fact]
        public void Job10_ARewardedAdGivesFortyGoldAndTheButtonHidesWithoutAds()
        {
            Start(("money", 100));
            // One rewarded ad adds 40 (100 → 140), saved and shown at once.
            Clicks("Earn");
            Assert.Equal(140, Saved("money"));
            Assert.Equal("140", Text("Gold").text);
            try
            {
                // The flag is static and shared by every test. The finally block restores it so
                // that later tests still see ads available, and the button disappears only once
                // time has passed.
                MIBEVO_Show.IncentivizedAvailable = false;
                Driver.Wait(0.6f);
                Assert.Null(Driver.FindButton("Earn"));
            }
            finally
            {
                MIBEVO_Show.IncentivizedAvailable = true;
            }
        }

        [Fact]
        public void Job11_RateUsMoreGamesAndTheRatingWindowWithStars()
        {
            // Opened URLs are checked by capturing what the host prints to the console. The
            // finally block puts back the console writer and the application identifier.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            string identifier = Application.identifier;
            try
            {
                Application.identifier = "com.zalteza.battle";
                // The identifier is set before Start, and the store URL is expected to end with
                // it.
                Start();
                string store = "open url: market://details?id=com.zalteza.battle";
                Clicks("Rate Us", "More Games");
                Assert.Contains(store, output.ToString());
                Assert.Contains("open url: market://search?q=pub:Publisher+Charlie", output.ToString());
                Assert.Equal("Show Rating Windows", Text("Rating Window Label").text);
                // The rating window toggles the label between Show and Hide.
                Clicks("Rating Window");
                Assert.Equal("Hide Rating Windows", Text("Rating Window Label").text);
                Image[] stars = Enumerable.Range(1, 5).Select(i => Driver.FindButton("Star " + i).GetComponent<Image>()).ToArray();
                Assert.All(stars, s => Assert.Equal(0, s.color.a));
                // Choosing star 3 makes stars 1 to 3 opaque and leaves 4 and 5 clear. The window
                // then closes: the stars vanish and the label returns to Show.
                Clicks("Star 3");
                Assert.Equal(new float[] { 1, 1, 1, 0, 0 }, stars.Select(s => s.color.a));
                Assert.Null(Driver.FindButton("Star 1"));
                Assert.Equal("Show Rating Windows", Text("Rating Window Label").text);
                // Splitting on the store URL gives one more piece than it has occurrences. Two
                // occurrences here mean rating opened the store once more after Rate Us.
                Assert.Equal(2, output.ToString().Split(store).Length - 1);
            }
            finally
            {
                Console.SetOut(console);
                Application.identifier = identifier;
            }
        }

        [Fact]
        public void Job12_TheCameraSwitchKeepsExactlyOneMenuCameraActive()
        {
            Start();
            // Exactly one camera exists at each point. Flying swaps in a different one as
            // Camera.main, and stopping brings back the very same ground camera instance.
            Camera ground = Object.FindObjectsOfType<Camera>().Single();
            Clicks("Fly Camera");
            Camera flying = Object.FindObjectsOfType<Camera>().Single();
            Assert.NotSame(ground, flying);
            Assert.Same(flying, Camera.main);
            Clicks("Stop Flying");
            Assert.Same(ground, Object.FindObjectsOfType<Camera>().Single());
            Assert.Same(ground, Camera.main);
        }

        [Fact]
        public void Job25_TheLoadingSliderRisesAndTheNamedSceneLoads()
        {
            Start();
            Clicks("Sandbox");
            Slider slider = Object.FindObjectsOfType<Slider>().Single();
            // After 0.2 s the slider is part-way, between 0.1 and 0.8. The game scene must then
            // arrive within a 1 s wait, with PlayerData still present after the switch.
            Driver.Wait(0.2f);
            Assert.InRange(slider.value, 0.1f, 0.8f);
            Assert.True(Driver.WaitUntil(() => Scene == "game", 1));
            Assert.NotNull(Data);
        }
    }
}
