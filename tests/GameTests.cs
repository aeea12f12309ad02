// The game scene's jobs 13-24, played as the player plays them: through the menu to a mission or the
// sandbox, taps on the battlefield, clicks on shown buttons, then reading the screen and saved progress.
using System;
using System.IO;
using System.Linq;
using Host;
using TalroDor.VSRATE;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Each test starts the game through Start with key and value pairs of saved progress. It moves
    /// through the UI with Driver (clicks by button name, taps at screen points, waits and
    /// gestures), then asserts on GameController.instance, on visible Text labels and on the prefs
    /// file that Saved reads.
    /// </summary>
    public class GameTests : Launch
    {
        /// <summary>
        /// Saved values for a returning player. tutorialShow 1 keeps the first-battle helper away,
        /// which is why the two helper tests call Start with no pairs. Mission and Sandbox append
        /// their extra pairs after these, so Job14's upgrades0 of 2 comes after the 5 given here
        /// for the same key.
        /// </summary>
        static readonly (string, int)[] veteran = { ("money", 500), ("tutorialShow", 1), ("playerLevel", 1), ("countrys0possibleVehicles0upgrades0", 5) };
        /// <summary>Seeds whose mission-1 enemy has no planes (shells aimed at a circling plane miss, so such battles end on the timer).</summary>
        const int tanksAndGuns = 172, manyTanks = 148;
        /// <summary>
        /// Three spots 8 apart across x at the start point. Three card-1 units cost 300 points,
        /// enough for Start Battle to show, as Rule_StartShowsOnceAUnitStandsAnd300PointsAreSpent
        /// requires.
        /// </summary>
        static readonly (float, float)[] row = { (-8, 0), (0, 0), (8, 0) };

        static GameController Game => GameController.instance;
        /// <summary>
        /// Looked up again on every use, so after Restart, Next Level or a sandbox start it follows
        /// whichever location is selected at that moment.
        /// </summary>
        static BattleField Field => Game.locationController.locations[Game.locationController.selectedLocationId].battleFields[0];
        static TeamInfo Team(int i) => Game.botController.teamsInfos[i];
        /// <summary>
        /// Team i's tanks, then planes, then guns. The order matters to Job15, where Take(4) on
        /// team 0 followed by team 1 picks exactly team 0's four placed units. Destroyed units are
        /// expected to drop out of these lists, which Job15 checks for a wreck.
        /// </summary>
        static Bot[] Units(int i) => Team(i).botsTanks.Concat(Team(i).botsPlanes).Concat(Team(i).botsArts).ToArray();
        /// <summary>
        /// Null when no Text object has that name, which the tests read as the label not being on
        /// screen. When several match, the first one found wins.
        /// </summary>
        static string Text(string name) => Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == name)?.text;
        static bool Shown(string button) => Driver.FindButton(button) != null;
        /// <summary>
        /// Counts the particles the muzzle effect has emitted, searching inactive children too. One
        /// shot adds 3, as Job20 shows: the first Fire gives 3, a Fire during reload leaves 3, and
        /// a Fire after reload gives 6.
        /// </summary>
        static int Shots(Bot b) => b.weapon.weaponEndTransform.GetComponentInChildren<ParticleSystem>(true).emitted;
        static Vector3 OnScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);
        /// <summary>
        /// Smallest difference between two headings in degrees, from 0 to 180, wrapping past 360.
        /// For example, from 350 to 10: (10 - 350) % 360 is -340, plus 540 gives 200, % 360 keeps
        /// 200, and minus 180 gives 20.
        /// </summary>
        static float Turn(float from, float to) => Math.Abs(((to - from) % 360 + 540) % 360 - 180);
        /// <summary>
        /// Whole text of the prefs file, checked with Contains for key=value entries, so it shows
        /// what has been written out rather than in-memory values.
        /// </summary>
        string Saved => File.ReadAllText(prefsPath);

        static void Tap(Vector3 world)
        {
            // The screen point comes from Camera.main at the moment of the call. After the camera
            // moves or switches, as with Job20's drive camera, the same world point taps a
            // different screen spot.
            Vector3 p = OnScreen(world);
            Driver.Tap(p.x, p.y);
        }

        /// <summary>Selects a card and taps the ground at offsets from the current side's start point.</summary>
        static void Place(int card, params (float x, float z)[] at)
        {
            // The card is selected once, and each following tap places another unit of it while
            // points allow.
            Driver.Click("Vehicle " + card);
            foreach ((float x, float z) in at)
            {
                // The start point is read on every tap from Game.curSandboxPoint, so in the
                // sandbox the same offsets land around the second side's start after NextSide.
                Tap(Field.startPoints[Game.curSandboxPoint].position + new Vector3(x, 0, z));
            }
        }

        public GameTests()
        {
            // A fixed seed before Start, so menu and scene set-up draw the same random numbers on
            // every run. ToMission reseeds once the mission is opened.
            UnityEngine.Random.generator = new System.Random(1);
        }

        /// <summary>Opens mission 1 for side 0 from the main menu; with a seed, the enemy army it draws is fixed.</summary>
        static void ToMission(int seed = 1)
        {
            foreach (string b in new[] { "Play", "Side 0", "Battle Map", "Location 1", "Mission 1" })
            {
                // Each click must report clicked. A hidden or non-interactable button returns
                // another message, such as refused in Job14, and the test fails at the step that
                // broke.
                Assert.Equal("clicked " + b, Driver.Click(b));
            }
            // Reseeding after the clicks makes the enemy army depend only on seed, not on how many
            // random numbers the menu screens used. The tanksAndGuns and manyTanks seeds rely on
            // this.
            UnityEngine.Random.generator = new System.Random(seed);
        }

        static void ArmyMenu()
        {
            // Card 1 appears only once the army menu is up, and Job13 shows it is not there right
            // after the mission is chosen, so the tests wait on it rather than for a fixed time.
            Assert.True(Driver.WaitUntil(() => Shown("Vehicle 1"), 15));
            Driver.Wait(0.1f);
        }

        void Mission(int seed = 1, params (string, int)[] saved)
        {
            Start(veteran.Concat(saved).ToArray());
            ToMission(seed);
            ArmyMenu();
        }

        void Battle(int seed = 1, params (string, int)[] saved)
        {
            Mission(seed, saved);
            // Three card-1 units at 100 points each spend 300, the least that lets Start Battle
            // show.
            Place(1, row);
            Assert.Equal("clicked Start Battle", Driver.Click("Start Battle"));
        }

        void Sandbox(params (string, int)[] saved)
        {
            Start(veteran.Concat(saved).ToArray());
            Assert.Equal("clicked Sandbox", Driver.Click("Sandbox"));
            // The sandbox is ready once the country picker's Next Country button shows.
            Assert.True(Driver.WaitUntil(() => Shown("Next Country"), 5));
            Driver.Wait(0.1f);
        }

        void NextSide()
        {
            // In the sandbox, the first Start Battle hands placing to the second side, whose
            // country picker then shows again. Job21 checks that points reset to 1000 for that
            // side.
            Assert.Equal("clicked Start Battle", Driver.Click("Start Battle"));
            Assert.True(Driver.WaitUntil(() => Shown("Next Country"), 10));
            Driver.Wait(0.1f);
        }

        [Fact]
        public void Job13_MissionSetsUpItsBattlefieldEnemyFlagsAndCamera()
        {
            Start(veteran);
            ToMission();
            Assert.True(Driver.WaitUntil(() => Game != null, 5));
            // Right after the menu clicks the army menu is not up yet; the next line waits for it.
            Assert.False(Shown("Vehicle 1"));
            Assert.True(Driver.WaitUntil(() => Shown("Vehicle 1"), 15));
            Driver.Wait(0.2f);
            // Only the location chosen by the Location 1 button, the second of five, is active.
            Assert.Equal(new[] { false, true, false, false, false }, Game.locationController.locations.Select(l => l.gameObject.activeSelf));
            // The camera starts aimed at side 0's start point 2 units up, which projects to the
            // screen centre 640, 360 within a pixel.
            Assert.True(Vector3.Distance(new Vector3(640, 360), (Vector2)OnScreen(Field.startPoints[0].position + Vector3.up * 2)) < 1);
            // The player's side has no units before placing, while the enemy army already stands
            // on the field.
            Assert.Empty(Units(0));
            Country enemy = PlayerData.instance.countrys[1];
            Bot[] army = Units(1);
            // The enemy army costs at least the player's 1000 points and less than 1150.
            Assert.InRange(army.Sum(b => enemy.possibleVehicles[b.idInCountry].pointsCost), 1000, 1149);
            // Each enemy unit's armor is its vehicle's first start parameter minus 20, to three
            // decimals.
            Assert.All(army, b => Assert.Equal(enemy.possibleVehicles[b.idInCountry].startParams[0] - 20, b.maxArmor, 3));
            Assert.All(army, b => Assert.InRange(Vector3.Distance(b.transform.position, Field.startPoints[1].position), 0, 60));
            Assert.Equal(new[] { PlayerData.instance.countrys[0].flagSprite, enemy.flagSprite }, Game.falgsImage.Select(i => i.sprite));
            Assert.Null(Text("Flag Text 0"));
            Assert.Equal("1000 PTS", Text("Points"));
            Assert.Equal("USA", Text("Vehicle 1 Name").Split(' ')[0]);
            // Opening the mission counts one battle for country 0; Job17's Restart raises it to 2.
            Assert.Equal(1, PlayerData.instance.countrys[0].battlesCount);
            Vector3 zone = OnScreen(Field.spawnZoneGO.transform.position);
            // The arrow's x on screen matches the spawn zone's projected x within a pixel.
            Assert.Equal(zone.x, Object.FindObjectsOfType<ArrowToMap>().Single().rectTransform.position.x, 1);
        }

        [Fact]
        public void Job14_PlacedUnitsStandWithTheSideUpgradesAndCostPoints()
        {
            // Upgrade level 2 instead of the veteran's 5 for card 1 gives the tank armor of 120
            // checked below.
            Mission(1, ("countrys0possibleVehicles0upgrades0", 2));
            Place(1, (0, 0));
            Bot tank = Units(0).Single();
            // The unit stands at the tapped ground point, which is the side's start point itself.
            Assert.True(Vector3.Distance(Field.startPoints[0].position, tank.transform.position) < 0.01f);
            Assert.Equal(120, tank.maxArmor, 3);
            Assert.Equal("900 PTS", Text("Points"));

            // Eight more card-1 units make 9 in all; at 100 points each they leave 100 of 1000.
            Place(1, (-12, -6), (-6, -6), (6, -6), (12, -6), (-12, 6), (-6, 6), (6, 6), (12, 6));
            Assert.Equal(9, Units(0).Length);
            Assert.Equal("100 PTS", Text("Points"));
            // Card 2 costs more than the 100 points left, so its button is refused and its panel
            // greyed.
            Assert.Equal("refused: Vehicle 2 is not interactable", Driver.Click("Vehicle 2"));
            Assert.Equal(Color.grey, Game.gameMenu.chooseArmyMenu.elements[2].elementPanelImage.color);
            // A tenth card-1 unit spends the last 100 points, after which card 1 is refused too.
            Place(1, (-12, 0));
            Assert.Equal("0 PTS", Text("Points"));
            Assert.Equal("refused: Vehicle 1 is not interactable", Driver.Click("Vehicle 1"));
            // Every placed unit stands at height 0, to three decimals.
            Assert.All(Units(0), b => Assert.Equal(0, b.transform.position.y, 3));
        }

        [Fact]
        public void Rule_ATapOnATakenPlaceShowsDontPlaceHere()
        {
            Mission();
            // The second tap hits the unit already standing there, so no unit is added and only
            // 100 points are spent.
            Place(1, (0, 0), (0, 0));
            Assert.Single(Units(0));
            Assert.Equal("900 PTS", Text("Points"));
            Assert.Equal("YOU CAN'T PLACE HERE", Text("Dont Place Here"));
            // The warning is drawn where the pointer was for the refused tap.
            Assert.Equal(Input.mousePosition, Game.gameMenu.DontPlaseHereText.transform.position);
            // The warning stays about three seconds; waiting 3.1 leaves a margin.
            Driver.Wait(3.1f);
            Assert.Null(Text("Dont Place Here"));
        }

        [Fact]
        public void Rule_StartShowsOnceAUnitStandsAnd300PointsAreSpent()
        {
            Mission();
            Assert.False(Shown("Start Battle"));
            // Two card-1 units spend 200 points, below the 300 needed.
            Place(1, (-8, 0), (8, 0));
            Assert.False(Shown("Start Battle"));
            // Card 3 brings the spend to 300 or more, so Start Battle shows.
            Place(3, (0, 0));
            Assert.True(Shown("Start Battle"));
        }

        [Fact]
        public void Rule_RemoveAllRefundsEveryUnit()
        {
            Mission();
            Place(1, (-8, 0));
            Place(2, (0, 0));
            Place(3, (8, 0));
            // Card 1 costs 100, so cards 2 and 3 together cost 270.
            Assert.Equal("630 PTS", Text("Points"));
            Bot[] placed = Units(0);
            Assert.Equal("clicked Remove All", Driver.Click("Remove All"));
            Assert.Equal("1000 PTS", Text("Points"));
            Assert.Empty(Units(0));
            // Removed units are destroyed, and b == null uses the engine's overloaded comparison,
            // which is true for destroyed objects.
            Assert.All(placed, b => Assert.True(b == null));
            Assert.False(Shown("Start Battle"));
            // The refund makes every card affordable again.
            Assert.All(Game.gameMenu.chooseArmyMenu.elements, e => Assert.True(e.selectButton.interactable));
        }

        [Fact]
        public void Job15_UnitsTakeTargetsDriveShootAndLeaveWrecks()
        {
            // This seed's enemy has no planes, so the battle can end by destruction; see the note
            // on tanksAndGuns.
            Mission(tanksAndGuns);
            Place(1, (-8, 0), (8, 0));
            Place(2, (0, 6));
            Place(3, (-12, -8));
            Bot tank = Team(0).botsTanks[0], plane = Team(0).botsPlanes[0], gun = Team(0).botsArts[0];
            // Team 0 comes first, so Take(4) below means the four units placed here.
            Bot[] all = Units(0).Concat(Units(1)).ToArray();
            float health = Game.gameMenu.allHealthSlider.value;
            Driver.Click("Start Battle");
            // Targets are assigned as soon as Start Battle is clicked, before any time passes.
            Assert.All(all, b => Assert.NotNull(b.target));
            float from = Vector3.Distance(tank.transform.position, tank.target.position);
            // The gun's first target starts outside its detect radius, so its later shot shows it
            // reached a target.
            Assert.True(Vector3.Distance(gun.transform.position, gun.target.position) > gun.detectRadius);
            Driver.Wait(1.1f);
            // The clock starts at four minutes, so after 1.1 seconds it reads 3:59.
            Assert.Equal("3:59", Text("Timer"));
            Driver.Wait(1);
            // Within 2.1 seconds the tank has closed more than 3 units on its target.
            Assert.True(Vector3.Distance(tank.transform.position, tank.target.position) < from - 3);

            Assert.True(Driver.WaitUntil(() => all.Take(4).Any(b => Shots(b) > 0), 20));
            // When the first of the four fires, no enemy is hurt yet, so damage arrives after the
            // shot rather than with it.
            Assert.All(Units(1), b => Assert.Equal(b.maxArmor, b.curArmor));
            Assert.True(Driver.WaitUntil(() => Units(1).Any(b => b.curArmor < b.maxArmor), 10));
            Bot hit = Units(1).First(b => b.curArmor < b.maxArmor);
            // Armor lost by the first enemy hit; defence scales raw damage by 1 - defence.
            float loss = hit.maxArmor - hit.curArmor;
            // One shell (tank 35, gun 45) or one bomb (25), which hits both boxes of a tank (50).
            Assert.Contains(new[] { 35f, 25f, 50f, 45f }, d => Math.Abs(d * (1 - hit.defence) - loss) < 0.01f);

            Assert.True(Driver.WaitUntil(() => Shots(tank) > 0, 20));
            // A tank fires within its detect radius plus a 15-unit margin of its target.
            Assert.InRange(Vector3.Distance(tank.transform.position, tank.target.position), 0, tank.detectRadius + 15);
            Vector3 aim = tank.target.position - tank.weapon.turretTransform.position;
            // The turret faces the target to within 30 degrees when shooting.
            Assert.InRange(Vector3.Angle(tank.weapon.turretTransform.forward, aim), 0, 30);
            Assert.True(Driver.WaitUntil(() => Shots(gun) > 0, 10));
            // The plane must have a target and have fired before its circling is measured.
            Assert.True(Driver.WaitUntil(() => plane.GetComponent<Plane>().isGetTarget && Shots(plane) > 0, 20));
            float heading = plane.transform.eulerAngles.y, height = plane.transform.position.y;
            Driver.Wait(1);
            // A circling plane turns its heading by 10 to 40 degrees in a second while keeping its
            // height.
            Assert.InRange(Turn(heading, plane.transform.eulerAngles.y), 10, 40);
            Assert.Equal(height, plane.transform.position.y, 3);

            Assert.True(Driver.WaitUntil(() => all.Any(b => !b.enabled), 60));
            Bot wreck = all.First(b => !b.enabled);
            // A wreck leaves its team's lists, so Units no longer returns it.
            Assert.DoesNotContain(wreck, Units(wreck.teamId));
            // Every collider of the wreck moves to the DestroyedBot layer.
            Assert.All(wreck.GetComponentsInChildren<Collider>(), c => Assert.Equal(LayerMask.NameToLayer("DestroyedBot"), c.gameObject.layer));
            Assert.Equal("wreck", wreck.transform.Find("Hull").GetComponent<MeshRenderer>().sharedMaterial.name);
            Assert.True(wreck.GetComponentInChildren<Explosions>().fire.activeSelf);
            Assert.True(Driver.WaitUntil(() => Game.gameMenu.allHealthSlider.value != health, 30));
        }

        [Fact]
        public void Rule_AShellHitsOnlyTheNearestEnemyAndAWreckIsDestroyedOnce()
        {
            Mission(tanksAndGuns);
            Place(1, (0, 0));
            Bot far = Team(1).botsTanks[0], near = Team(1).botsTanks[1];
            // The two enemy tanks are moved onto one line along z, with far behind near.
            far.transform.position = new Vector3(100, 0, -80);
            near.transform.position = new Vector3(100, 0, -90);
            Bullet shell = Units(0)[0].GetComponent<GunWithObjectPooling>().instances[0].GetComponent<Bullet>();
            // The shell starts at z -100 facing +z with identity rotation, so it meets near at z
            // -90 before far at -80. Far staying unhurt shows the shell stops at its first hit.
            shell.transform.position = new Vector3(100, 0.7f, -100);
            shell.transform.rotation = Quaternion.identity;
            shell.gameObject.SetActive(true);
            Driver.Wait(0.5f);
            Assert.Equal(far.maxArmor, far.curArmor);
            // The damage taken is shell.damage times 1 - defence.
            Assert.Equal(near.maxArmor - shell.damage * (1 - near.defence), near.curArmor, 3);

            float mass = near.GetComponent<Rigidbody>().mass;
            // Two lethal hits in a row must destroy the tank once: its mass is multiplied by 100
            // once, not twice, and only one wreck explosion exists.
            near.AddArmor(-1000, 0.1f);
            near.AddArmor(-1000, 0.2f);
            Driver.Wait(0.5f);
            Assert.False(near.enabled);
            Assert.Equal(mass * 100, near.GetComponent<Rigidbody>().mass);
            Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Wreck Explosion(Clone)");
        }

        [Fact]
        public void Job16_AWinPaysCountsSavesAndUnlocksTheNextMission()
        {
            // countWins 6 becomes 7 after this win, and the two upgrade pairs set card 1 to level
            // 5 in upgrades 0 and 2.
            Mission(tanksAndGuns, ("countWins", 6), ("countrys0possibleVehicles0upgrades0", 5), ("countrys0possibleVehicles0upgrades2", 5));
            // Ten card-1 units spend all 1000 points.
            Place(1, (-12, -6), (-6, -6), (0, -6), (6, -6), (12, -6), (-12, 6), (-6, 6), (0, 6), (6, 6), (12, 6));
            Driver.Click("Start Battle");
            Assert.True(Driver.WaitUntil(() => Shown("Next Level"), 120));
            Assert.Empty(Units(1));
            // The reward label counts up: it is not yet 100 at the win and reads 100 after 1.1
            // seconds.
            Assert.NotEqual("100", Text("Win Menu Reward"));
            Driver.Wait(1.1f);
            Assert.Equal("100", Text("Win Menu Reward"));
            Assert.Equal("VICTORY!", Text("Win Menu Title"));
            // Gold is 500 plus the 100 reward.
            Assert.Equal(600, PlayerData.instance.gold);
            Assert.Equal(50, PlayerData.instance.GetExp());
            // The win is written out to prefs as well as kept in PlayerData.
            Assert.Contains("countWins=7", Saved);
            Assert.Contains("countrys0complitedMissions1=1", Saved);
            Assert.Contains("playerExp=50", Saved);
            Assert.True(RateUsManager.RateUsIsVisible());
            Assert.True(Shown("Star 5"));

            Assert.Equal("clicked Next Level", Driver.Click("Next Level"));
            ArmyMenu();
            // Next Level opens the next battle, index 1, with a new enemy army.
            Assert.Equal(1, PlayerData.instance.selectedBattleId);
            Assert.NotEmpty(Units(1));
        }

        [Fact]
        public void Job28_WinAndLoseCommandsTakeTheFirstResultAndTheLastMissionRaisesAllBattlesWon()
        {
            // 59 completed missions are saved in advance, with Mission 15 of Location 4 opened
            // below.
            Start(veteran.Append(("countrys0complitedMissions1", 59)).ToArray());
            foreach (string b in new[] { "Play", "Side 0", "Battle Map", "Location 4", "Mission 15" })
            {
                Assert.Equal("clicked " + b, Driver.Click(b));
            }
            ArmyMenu();
            Assert.Equal(4, Game.locationController.selectedLocationId);
            // Win and Lose are called back to back, and only the first result takes effect, so the
            // lose menu never shows and countLose stays 0.
            Game.Win();
            Game.Lose();
            Assert.True(Driver.WaitUntil(() => Text("Win Menu Title") != null, 3));
            Assert.Null(Text("Lose Menu Title"));
            // Mission 15 of Location 4 offers no Next Level.
            Assert.False(Shown("Next Level"));
            Assert.Equal(0, PlayerData.instance.countLose);
            // The count of completed missions stays 59 after this win.
            Assert.Equal(59, PlayerData.instance.countrys[0].complitedMissions[1]);
            // Winning this mission completes achievement 6 and shows its popup.
            Assert.True(GameData.achievements.achievements[6].info.Completed);
            Assert.Equal("NEW ACHIEVEMENT UNLOCKED!", Text("Poppup Text"));
        }

        [Fact]
        public void Job17_AfterALossX2PaysAgainAndRestartReplaysTheMission()
        {
            // This seed's many enemy tanks beat three card-3 units.
            Mission(manyTanks);
            Place(3, row);
            Driver.Click("Start Battle");
            Assert.True(Driver.WaitUntil(() => Shown("X2"), 120));
            Assert.Empty(Units(0));
            Driver.Wait(1.1f);
            // The loss reward is 30 after the count-up, so gold is 500 + 30 = 530.
            Assert.Equal("30", Text("Lose Menu Reward"));
            Assert.Equal(530, PlayerData.instance.gold);
            Assert.Contains("countLose=1", Saved);

            // X2 pays the 30 again, making 560, and hides its button; the label then counts up to
            // 60.
            Assert.Equal("clicked X2", Driver.Click("X2"));
            Assert.Equal(560, PlayerData.instance.gold);
            Assert.False(Shown("X2"));
            Driver.Wait(1.1f);
            Assert.Equal("60", Text("Lose Menu Reward"));

            // Restart returns time to normal and reopens the army menu for the first battle with
            // the points refunded.
            Assert.Equal("clicked Restart", Driver.Click("Restart"));
            Assert.Equal(1, Time.timeScale);
            ArmyMenu();
            Assert.Equal(0, PlayerData.instance.selectedBattleId);
            Assert.Equal("1000 PTS", Text("Points"));
            // Reopening the mission counts a second battle.
            Assert.Equal(2, PlayerData.instance.countrys[0].battlesCount);
        }

        [Fact]
        public void Job18_PauseStopsTimeAndResumeRunsIt()
        {
            Battle();
            Driver.Wait(1.5f);
            // Pause stops time and hides the tactical pause button.
            Assert.Equal("clicked Pause", Driver.Click("Pause"));
            Assert.Equal(0, Time.timeScale);
            Assert.False(Shown("Tactical Pause"));
            Bot tank = Units(0)[0];
            Vector3 at = tank.transform.position;
            string timer = Text("Timer");
            // With time stopped, nothing moves and the timer does not change over two seconds.
            Driver.Wait(2);
            Assert.Equal(at, tank.transform.position);
            Assert.Equal(timer, Text("Timer"));

            // Resume restarts time and shows the tactical pause button again.
            Assert.Equal("clicked Resume", Driver.Click("Resume"));
            Assert.Equal(1, Time.timeScale);
            Assert.True(Shown("Tactical Pause"));
            Driver.Wait(2);
            Assert.NotEqual(at, tank.transform.position);
            Assert.NotEqual(timer, Text("Timer"));

            Driver.Click("Pause");
            // Leaving to the menu from pause also restores timeScale to 1.
            Assert.Equal("clicked Menu", Driver.Click("Menu"));
            Assert.True(Driver.WaitUntil(() => Shown("Play"), 5));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void Job19_TacticalPauseOrdersMoveOneTankAndHoldAnother()
        {
            Battle();
            Driver.Wait(0.5f);
            // Tactical pause stops time and shows green zones only under the player's units.
            Assert.Equal("clicked Tactical Pause", Driver.Click("Tactical Pause"));
            Assert.Equal(0, Time.timeScale);
            Assert.All(Units(0), b => Assert.True(b.pauseController.GreenZone.activeSelf));
            Assert.All(Units(1), b => Assert.False(b.pauseController.GreenZone.activeSelf));

            Bot mover = Team(0).botsTanks[0], holder = Team(0).botsTanks[2];
            // Tapping just above a unit opens the unit menu with Move, Stay and Drive.
            Tap(mover.transform.position + Vector3.up);
            Assert.True(Shown("Move") && Shown("Stay") && Shown("Drive"));
            Driver.Wait(0.1f);
            Vector3 menuAt = OnScreen(mover.transform.position);
            // The menu is placed at the unit's screen x.
            Assert.Equal(menuAt.x, Game.battlePauseControler.botMeny.rectTransform.position.x, 1);
            Driver.Click("Move");
            var ground = new Vector3(-25, 0, -30);
            // After Move, a ground tap sets the destination marker there.
            Tap(ground);
            GreenZoneHolder route = mover.greenZoneHolder;
            Assert.True(route.greenZone.activeSelf);
            Assert.True(Vector3.Distance(ground, route.greenZone.transform.position) < 0.1f);
            // The route shows way markers 1 and 2 but not 3, with the first 12 units from the
            // tank.
            Assert.True(route.greenWayZone[1].activeSelf && route.greenWayZone[2].activeSelf && !route.greenWayZone[3].activeSelf);
            Assert.Equal(12, Vector3.Distance(route.greenWayZone[1].transform.position, mover.transform.position), 3);
            Assert.True(Game.battlePauseControler.botMeny.targetToMove.activeSelf);

            Tap(holder.transform.position + Vector3.up);
            Driver.Click("Stay");
            // Stay sets the hold flag on the other tank.
            Assert.True(holder.haveOrderStay);
            // Leaving tactical pause hides the menu, destination and zones and restarts time.
            Assert.Equal("clicked Tactical Pause", Driver.Click("Tactical Pause"));
            Assert.Equal(1, Time.timeScale);
            Assert.False(Shown("Move"));
            Assert.False(route.greenZone.activeSelf);
            Assert.All(Units(0), b => Assert.False(b.pauseController.GreenZone.activeSelf));
            // The holder's position is recorded after 1.5 seconds and must not change while the
            // mover drives to within 4.5 of its destination, within 15 seconds.
            Driver.Wait(1.5f);
            Vector3 held = holder.transform.position;
            Assert.True(Driver.WaitUntil(() => Vector3.Distance(mover.transform.position, ground) < 4.5f, 15));
            Assert.Equal(held, holder.transform.position);

            Driver.Click("Tactical Pause");
            Tap(holder.transform.position + Vector3.up);
            // A Move order given to the holding tank overrides its Stay, and the tank drives to
            // the new point.
            Driver.Click("Move");
            var aside = new Vector3(25, 0, -30);
            Tap(aside);
            Driver.Click("Tactical Pause");
            Assert.True(Driver.WaitUntil(() => Vector3.Distance(holder.transform.position, aside) < 4.5f, 15));
        }

        [Fact]
        public void Job20_DrivingATankHandsItToThePlayerUntilTheNextPause()
        {
            Battle();
            Driver.Wait(0.5f);
            Driver.Click("Tactical Pause");
            Bot tank = Team(0).botsTanks[1];
            Tap(tank.transform.position + Vector3.up);
            // Drive marks the tank with the drive icon; the handover happens when tactical pause
            // ends.
            Assert.Equal("clicked Drive", Driver.Click("Drive"));
            Assert.True(tank.nameRotate.DriveSprite.activeSelf);
            // On a rise, so the drive camera's start pose looks slightly up.
            tank.transform.position += Vector3.up * 3;
            Driver.Click("Tactical Pause");

            // Under player control the tank leaves its navmesh agent for physics and the car
            // controller.
            Assert.True(tank.controlByPlayer);
            Assert.False(tank.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
            Assert.False(tank.GetComponent<Rigidbody>().isKinematic);
            Assert.True(tank.GetComponent<RCCCarControllerV2>().enabled);
            Assert.True(Shown("Fire"));
            // Its flag hides and its label text is emptied while it is driven.
            Assert.False(tank.nameRotate.flag.gameObject.activeSelf);
            Assert.Equal("", tank.nameRotate.mechText.text);
            // The main camera is now the drive camera, 9 to 15 units from the tank after 0.2
            // seconds.
            Assert.Equal("Drive Camera", Camera.main.name);
            Driver.Wait(0.2f);
            Assert.InRange(Vector3.Distance(Camera.main.transform.position, tank.transform.position), 9, 15);
            GunWithObjectPooling gun = tank.GetComponent<GunWithObjectPooling>();
            Assert.True(gun.trMech.enabled);
            // The aim point gun.tr projects near the screen centre, within 40 pixels.
            Assert.True(Vector3.Distance(new Vector3(640, 360), (Vector2)OnScreen(gun.tr.position)) < 40);

            Assert.Equal("clicked Fire", Driver.Click("Fire"));
            // One Fire emits 3 particles; a second Fire before reload adds none.
            Assert.Equal(3, Shots(tank));
            ProjectileWithObjectPooling shell = gun.instances.Single(s => s.gameObject.activeSelf);
            // The shell heads from the muzzle toward the aim point to within a degree.
            Assert.InRange(Vector3.Angle(shell.transform.forward, gun.tr.position - tank.weapon.weaponEndTransform.position), 0, 1);
            Driver.Click("Fire");
            Assert.Equal(3, Shots(tank));
            // After reload plus 0.1 seconds Fire works again, making 6 in all.
            Driver.Wait(tank.reload + 0.1f);
            Driver.Click("Fire");
            Assert.Equal(6, Shots(tank));
            Driver.Wait(3);
            Assert.Equal("dragged", Driver.Command("drag 0 0.2 0.3"));
            // The drive camera's pitch stays within 10 degrees of level after the drag.
            Assert.InRange(Turn(0, Camera.main.transform.eulerAngles.x), 0, 10);

            // The next tactical pause hands the tank back: it is kinematic again, the controller
            // is off, and the main camera and flag return.
            Driver.Click("Tactical Pause");
            Assert.False(tank.controlByPlayer);
            Assert.False(tank.GetComponent<RCCCarControllerV2>().enabled);
            Assert.True(tank.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal("Main Camera", Camera.main.name);
            Assert.False(Shown("Fire"));
            Assert.True(tank.nameRotate.flag.gameObject.activeSelf);
        }

        [Fact]
        public void Job21_SandboxSidesPlaceInTurnWithTheirCountries()
        {
            Sandbox(("countrys1possibleVehicles0upgrades0", 5), ("countrys1possibleVehicles0upgrades2", 5));
            // The sandbox picks one of the battle locations with ids 1 to 4.
            Assert.InRange(Game.locationController.selectedLocationId, 1, 4);
            // Side 1 places first, and its picker starts on USA; Next Country moves it to GERMANY.
            Assert.Equal("SIDE 1", Text("Left Side"));
            Assert.Equal("USA", Text("Country Name"));
            Driver.Click("Next Country");
            Assert.Equal("GERMANY", Text("Country Name"));
            Place(1, row);
            // Side 1's units are labelled S1, and side 2's are labelled S2.
            Assert.All(Units(0), b => Assert.Equal("S1", b.nameRotate.mechText.text));
            NextSide();
            // Side 2 gets its own 1000 points.
            Assert.Equal("1000 PTS", Text("Points"));
            Driver.Click("Next Country");
            Assert.Equal("USSR", Text("Country Name"));
            Place(1, row);
            Assert.Equal(3, Units(1).Length);
            Assert.All(Units(1), b => Assert.Equal("S2", b.nameRotate.mechText.text));
            Assert.Equal("clicked Start Battle", Driver.Click("Start Battle"));
            // Sandbox battle counts are saved when the battle starts, before it ends.
            Assert.Contains("countrys1SandBoxBattleCount2=1", Saved);
            Assert.Contains("countrys2SandBoxBattleCount1=1", Saved);

            Assert.True(Driver.WaitUntil(() => Shown("Next Level"), 120));
            // A sandbox win shows the winning side instead of the mission win title, and Next
            // Level reads NEW BATTLE; gold is 500 + 100.
            Assert.Equal("SIDE 1 WIN!", Text("Win Side Text"));
            Assert.Null(Text("Win Menu Title"));
            Assert.Equal("NEW BATTLE", Text("Next Level Label"));
            Assert.Equal(600, PlayerData.instance.gold);
        }

        [Fact]
        public void Rule_WhenTheTimerEndsTheSideWithMoreHealthWins()
        {
            Sandbox(("countrys0possibleVehicles1upgrades0", 3));
            Driver.Click("Next Country");
            // Each side places two card-2 units; side 1 uses Next Country and side 2 uses Previous
            // Country.
            Place(2, (-8, 0), (8, 0));
            NextSide();
            Driver.Click("Previous Country");
            Place(2, (-8, 0), (8, 0));
            Driver.Click("Start Battle");
            // No side is wiped out: nothing ends within 240 seconds, then the timer ends the
            // battle within 15 more, with all four units still standing.
            Assert.False(Driver.WaitUntil(() => Shown("Next Level"), 240));
            Assert.True(Driver.WaitUntil(() => Shown("Next Level"), 15));
            // Side 2 wins on health at time-out.
            Assert.Equal("SIDE 2 WIN!", Text("Win Side Text"));
            Assert.Equal(4, Units(0).Length + Units(1).Length);
        }

        [Fact]
        public void Job22_TheFirstBattleEverShowsTheHelperAndFreezesTime()
        {
            // With no saved pairs, tutorialShow is unset and this battle counts as the first ever.
            Start();
            ToMission();
            ArmyMenu();
            Place(1, row);
            Driver.Click("Start Battle");
            Assert.StartsWith("Using the tactical pause", Text("Helper Text"));
            Assert.NotNull(GameObject.Find("Helper(Clone)"));
            Assert.True(Game.camTutor.activeSelf);
            // The helper freezes time, so the first placed unit does not move over two seconds.
            Assert.Equal(0, Time.timeScale);
            // The helper sets tutorialShow to 1 as soon as it shows.
            Assert.Equal(1, PlayerPrefs.GetInt("tutorialShow"));
            Vector3 at = Units(0)[0].transform.position;
            Driver.Wait(2);
            Assert.Equal(at, Units(0)[0].transform.position);
        }

        [Fact]
        public void Rule_TheHelperShowsOnlyOnce()
        {
            Start();
            ToMission();
            ArmyMenu();
            Place(1, row);
            Driver.Click("Start Battle");
            // After Pause and Restart, the helper has been shown once, so the second battle starts
            // without it at normal time.
            Driver.Click("Pause");
            Driver.Click("Restart");
            ArmyMenu();
            Place(1, row);
            Driver.Click("Start Battle");
            Assert.Null(GameObject.Find("Helper(Clone)"));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void Job23_TheBattleCameraOrbitsZoomsPansInItsBoxAndGlidesToTheObserveView()
        {
            Mission();
            Place(1, row);
            CameraOrbit orbit = Game.cameraController.cameraOrbit;
            // pivot is the point the battle camera orbits.
            Transform pivot = Game.cameraController.cameraMove.target, cam = Camera.main.transform;
            float yaw = cam.eulerAngles.y;
            Assert.Equal("dragged", Driver.Command("drag 1 0 0.5"));
            Assert.InRange(Turn(yaw, cam.eulerAngles.y), 10, 90);
            // Twenty scroll-outs reach the distance cap of 50, measured to the pivot 2 units up.
            for (int i = 0; i < 20; i++)
            {
                Driver.Command("scroll -1");
            }
            Assert.Equal(50, orbit.distance);
            Assert.Equal(50, Vector3.Distance(cam.position, pivot.position + Vector3.up * 2), 2);
            // The drag pans the pivot until it stops at the edge of its box, 10 short of the start
            // camera position's z.
            Driver.Command("drag 0 1 4");
            Assert.Equal(Field.startCameraPositionTransform.position.z - 10, pivot.position.z, 2);
            // A pinch of 200 zooms in to between 10 and 45, and pinching back zooms out again.
            Assert.Equal("pinched", Driver.Command("pinch 200"));
            float pinched = orbit.distance;
            Assert.InRange(pinched, 10, 45);
            Driver.Command("pinch -200");
            Assert.True(orbit.distance > pinched);
            // Camera gestures place nothing: three card-1 units still leave 700 points.
            Assert.Equal("700 PTS", Text("Points"));
            // Twenty scroll-ins reach the minimum distance of 10.
            for (int i = 0; i < 20; i++)
            {
                Driver.Command("scroll 1");
            }
            Assert.Equal(10, orbit.distance);

            Assert.Equal("clicked Start Battle", Driver.Click("Start Battle"));
            // Observe hides the camera joystick while the camera glides for about 3.2 seconds to a
            // distance of 40, around a pivot within 4 of the world origin in x and z.
            Assert.Equal("clicked Observe", Driver.Click("Observe"));
            Assert.False(Game.gameMenu.cameraControlJoystickGO.activeSelf);
            Driver.Wait(3.2f);
            Assert.True(Game.gameMenu.cameraControlJoystickGO.activeSelf);
            Assert.Equal(40, orbit.distance, 1);
            Assert.InRange(new Vector2(pivot.position.x, pivot.position.z).magnitude, 0, 4);
        }

        [Fact]
        public void Job24_ATankDrivingThroughAFenceBreaksItWithAPooledEffect()
        {
            Battle();
            // The fence is a sibling of the battlefield under the same parent.
            Transform fence = Field.transform.parent.Find("Fence 0");
            Vector3 at = fence.position;
            // A destroyed fence compares equal to null under the engine's comparison; a tank
            // driving through it breaks it within 20 seconds.
            Assert.True(Driver.WaitUntil(() => fence == null, 20));
            // The pooled effect is the one placed 1 unit above where the fence stood; it emits 20
            // particles and is switched off after about a second.
            ParticleSystem effect = Game.locationController.destroyParticlesPool.GetComponentsInChildren<ParticleSystem>().First(p => p.transform.position == at + Vector3.up);
            Assert.Equal(20, effect.emitted);
            Driver.Wait(1.1f);
            Assert.False(effect.gameObject.activeSelf);
        }
    }
}
