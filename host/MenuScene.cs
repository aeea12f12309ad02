// The "menu" scene: kept roots, MenuController with its eight panels, cameras and rate-us window, wired as the editor would.
using System.Linq;
using TalroDor.VSRATE;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the menu scene in code. First come a PlayerData holding GameData's arrays, an audio
    /// manager and a popup. Then a MenuController and a canvas with eight menu panels, each filled
    /// with rows, buttons and texts and wired to MenuController methods. The order of menuNames
    /// fixes the indexes of MenuController.menus, and only Main Menu is created active. Two menu
    /// cameras, an achievement controller and a rate-us window follow. The achievement row prefab
    /// and FlyingOnGraph's settings are written by field name through GameData.Field.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// The order matters: mc.menus takes the panels in this order, so index 5 is Main Menu, the
        /// only panel made active.
        /// </summary>
        static readonly string[] menuNames =
        {
            "Side Menu", "Army Menu", "Battle Map Menu", "Upgrades Menu", "Missions Menu", "Main Menu", "Achievements Menu", "Profile Menu"
        };

        public static void Build()
        {
            // PlayerData receives GameData's own arrays, so GameData.Build must have run first, as
            // Launch does before loading this scene.
            PlayerData data = new GameObject("PlayerData").AddComponent<PlayerData>();
            data.countrys = GameData.countries;
            data.upgradeParams = GameData.upgradeParams;
            data.achievementsData = GameData.achievements;
            BuildAudio();
            BuildPoppup();

            MenuController mc = new GameObject("MenuController").AddComponent<MenuController>();
            Transform canvas = Ui.Panel("Canvas", null).transform;
            // This single URLButton serves Rate Us and More Games and, at the end, becomes the
            // rate-us manager's store button.
            URLButton url = canvas.gameObject.AddComponent<URLButton>();
            GameObject[] menus = menuNames.Select((n, i) => Ui.Panel(n, canvas, i == 5)).ToArray();
            Transform side = menus[0].transform, army = menus[1].transform, map = menus[2].transform, upgrades = menus[3].transform,
                missions = menus[4].transform, main = menus[5].transform, achievements = menus[6].transform, profile = menus[7].transform;

            // The background gets a new Image as its only target and three menu background sprites
            // to pick from.
            var background = Ui.Add<SetRandomImages>("Background", main);
            background.targetImages = new[] { background.gameObject.AddComponent<Image>() };
            background.possibleSprites = Enumerable.Range(0, 3).Select(i => Ui.Art<Sprite>("menu background " + i)).ToArray();
            Text gold = Ui.Text("Gold", main);
            Btn("Play", main, mc.ShowChooseSideMenu);
            Btn("Sandbox", main, mc.LoadSandBox);
            Btn("Achievements", main, mc.ShowAchievementsMenu);
            Btn("Profile", main, mc.ShowProfileMenu);
            // The Earn button shows "+40 GOLD" and is the only entry in mc.earnButtonGOs.
            Button earn = Btn("Earn", main, mc.OnEarnButtonClick, "+40 GOLD");
            Btn("Rate Us", main, url.RateUs);
            Btn("More Games", main, url.FreeGamesBtn);
            // Rating Window is made with no action, so that ButtonShowRatingWindows can be added
            // first, given the button's label, and then registered as the listener.
            Button rating = Btn("Rating Window", main, null);
            var ratingText = rating.gameObject.AddComponent<ButtonShowRatingWindows>();
            ratingText.text = Label(rating);
            rating.onClick.AddListener(ratingText.OnClicked);
            // Fly Camera and Stop Flying call SwichCam with true and with false.
            Btn("Fly Camera", main, () => mc.SwichCam(true));
            Btn("Stop Flying", main, () => mc.SwichCam(false));
            // The reward spin panel is made with false and handed to mc.rewardSpinGO.
            GameObject spin = Ui.Panel("Reward Spin", main, false);

            // A single Army Name text on the army panel is shared as NextScreenName by all three
            // side rows.
            Text armyName = Ui.Text("Army Name", army);
            // One row per side name, 0 to 2, each with a flag, a name and a SELECT button with no
            // action set here.
            side.gameObject.AddComponent<ChooseSideMenu>().elements = Enumerable.Range(0, GameData.sideNames.Length).Select(i =>
            {
                var e = Ui.Add<ChooseSideUIElement>("Side Row " + i, side);
                e.avatarImage = Ui.Image("Side Flag " + i, e.transform);
                e.nameText = Ui.Text("Side Name " + i, e.transform);
                e.selectButton = Ui.Button("Side " + i, e.transform, null, "SELECT");
                e.NextScreenName = armyName;
                return e;
            }).ToArray();
            Btn("Back To Main", side, mc.ShowMainMenu);

            // The upgrades and battle map images are taken from the buttons themselves.
            var choose = army.gameObject.AddComponent<ChooseEnemyOrUpgradesMenu>();
            choose.worldAtWarSprite = Ui.Art<Sprite>("world at war");
            choose.upgradesButtonImage = Btn("Upgrades", army, mc.ShowUpgradesMenu).GetComponent<Image>();
            choose.battleMapButtonImage = Btn("Battle Map", army, mc.ShowBattleMapMenu).GetComponent<Image>();
            Btn("Back To Sides", army, mc.ShowChooseSideMenu);

            // The battle map buttons run from 1 to 4, one per location count.
            map.gameObject.AddComponent<BattleMapMenu>().elements = Enumerable.Range(1, GameData.locationsCount).Select(i =>
            {
                Button b = Ui.Button("Location " + i, map);
                b.gameObject.AddComponent<AutoScaleButton>();
                var e = b.gameObject.AddComponent<BattleMapUIElement>();
                e.selectButton = b;
                return e;
            }).ToArray();
            Btn("Back To Army", map, mc.ShowChooseEnemyORUpgradeMenu);

            // Three vehicle rows of five parameter rows each. Objects are named "v p", so "Buy 2
            // 4" is the buy button of vehicle row 2, parameter row 4.
            UpgradesMenu upgradesMenu = upgrades.gameObject.AddComponent<UpgradesMenu>();
            Text upgradesGold = Ui.Text("Upgrades Gold", upgrades);
            upgradesMenu.elements = Enumerable.Range(0, GameData.kinds.Length).Select(v =>
            {
                var row = Ui.Add<UpgradesUIElement>("Vehicle " + v, upgrades);
                row.nameText = Ui.Text("Vehicle Name " + v, row.transform);
                row.avatarImage = Ui.Image("Vehicle Avatar " + v, row.transform);
                row.upgradeParamElements = Enumerable.Range(0, GameData.upgradeParams.Length).Select(p =>
                {
                    string n = v + " " + p;
                    var e = Ui.Add<UpgradesParamUIElement>("Param " + n, row.transform);
                    e.paramNameText = Ui.Text("Param Name " + n, e.transform);
                    e.curValueParamText = Ui.Text("Value " + n, e.transform);
                    e.incrementValueParamText = Ui.Text("Increment " + n, e.transform);
                    e.upgradeCostText = Ui.Text("Cost " + n, e.transform);
                    e.buyUpgradeButton = Ui.Button("Buy " + n, e.transform, null, "BUY");
                    return e;
                }).ToArray();
                return row;
            }).ToArray();
            Btn("Back From Upgrades", upgrades, mc.ShowChooseEnemyORUpgradeMenu);

            // The number of mission buttons is whatever data.battleInOneLocation holds when Build
            // reaches this line.
            var levels = missions.gameObject.AddComponent<SelectLevelMenu>();
            levels.BattleMapImage = Ui.Image("Location Image", missions);
            levels.BattleMapText = Ui.Text("Location Name", missions);
            levels.orange = new Color(1, 0.55f, 0);
            levels.green = new Color(0.2f, 0.8f, 0.2f);
            levels.grey = new Color(0.5f, 0.5f, 0.5f);
            levels.elements = Enumerable.Range(1, data.battleInOneLocation).Select(i =>
            {
                Button b = Ui.Button("Mission " + i, missions);
                b.gameObject.AddComponent<AutoScaleButton>();
                var e = b.gameObject.AddComponent<SelectLevelUIElement>();
                e.selectButton = b;
                e.lockGO = Ui.Image("Lock " + i, b.transform).gameObject;
                // Label reads the button's first child, so idText depends on Ui.Button's label
                // being child 0; the lock image is added as another child.
                e.idText = Label(b);
                e.idTextGO = e.idText.gameObject;
                e.nameText = Ui.Text("Mission Name " + i, b.transform);
                e.nameTextGO = e.nameText.gameObject;
                return e;
            }).ToArray();
            Btn("Back To Map", missions, mc.ShowBattleMapMenu);

            var achievementsMenu = achievements.gameObject.AddComponent<GUIAchievementsMenu>();
            achievementsMenu.achievementsContainer = Ui.Panel("Achievements List", achievements).transform;
            achievementsMenu.achievementEntryPrefab = AchievementEntry();
            Btn("Back From Achievements", achievements, mc.ShowMainMenu);

            var profileMenu = profile.gameObject.AddComponent<ProfileMenu>();
            profileMenu.rankText = Ui.Text("Rank", profile);
            profileMenu.winCountText = Ui.Text("Wins", profile);
            profileMenu.loseCountText = Ui.Text("Losses", profile);
            profileMenu.earnMoneyText = Ui.Text("Earned Gold", profile);
            profileMenu.spendMoneyText = Ui.Text("Spent Gold", profile);
            profileMenu.favoriteCountryImage = Ui.Image("Favourite Side", profile);
            profileMenu.toNextRankText = Ui.Text("To Next Rank", profile, "TO NEXT RANK");
            profileMenu.expText = Ui.Text("Exp", profile);
            profileMenu.expSlider = Ui.Add<Slider>("Exp Bar", profile);
            Btn("Back From Profile", profile, mc.ShowMainMenu);

            // mc.menus keeps the menuNames order; the two gold texts sit on the main and upgrades
            // panels.
            mc.menus = menus;
            mc.upgradesMenu = upgradesMenu;
            mc.achievementMenu = achievementsMenu;
            mc.earnButtonGOs = new[] { earn.gameObject };
            mc.moneyTexts = new[] { gold, upgradesGold };
            mc.rewardSpinGO = spin;
            // MenuCamera with true gives the plain, active main camera; with false it gives the
            // inactive flying camera.
            mc.mainCam = MenuCamera("Menu Camera", true);
            mc.flyingCam = MenuCamera("Flying Camera", false);

            new GameObject("AchievementController").AddComponent<AchievementController>();
            // The rate-us window is made with false; its five star buttons show "*" and pass
            // indexes 0 to 4.
            GameObject window = Ui.Panel("Rate Us Window", canvas, false);
            var stars = window.AddComponent<StarsManager>();
            stars.stars = Enumerable.Range(0, 5).Select(i => Ui.Button("Star " + (i + 1), window.transform, () => stars.OnClicked(i), "*").gameObject).ToArray();
            var rateUs = new GameObject("Rate Us").AddComponent<RateUsManager>();
            rateUs.rateUsWindow = window;
            rateUs.storeButton = url;
        }

        /// <summary>
        /// Every button made through Btn gets a TapSound; the buttons made directly with Ui.Button
        /// get none from here.
        /// </summary>
        static Button Btn(string name, Transform parent, UnityAction onClick, string label = null)
        {
            Button b = Ui.Button(name, parent, onClick, label);
            b.gameObject.AddComponent<TapSound>();
            return b;
        }

        /// <summary>
        /// Returns the Text on the first child, or null when that child has none; a button with no
        /// children throws in GetChild.
        /// </summary>
        static Text Label(Button b) => b.transform.GetChild(0).GetComponent<Text>();

        /// <summary>
        /// The three distance sources get volume 1 - d/400: 0.925 at 30, 0.8 at 80 and 0.5 at 200.
        /// </summary>
        static void BuildAudio()
        {
            var go = new GameObject("AudioManager");
            AudioManager audio = go.AddComponent<AudioManager>();
            audio.backgroundAudioSource = go.AddComponent<AudioSource>();
            audio.otherAudioSource = go.AddComponent<AudioSource>();
            audio.backgroundClips = new[] { "menuMusic", "ingame" }.Select(Ui.Art<AudioClip>).ToArray();
            audio.clips = new[] { "tap", "shot", "explosion_at_tank", "explosion_in_air", "win", "lose" }.Select(Ui.Art<AudioClip>).ToArray();
            audio.distancedAudios = new[] { 30f, 80f, 200f }.Select(d => new DistancedAudioSource
            {
                audioSource = Source("Sounds Within " + d, go.transform), distance = d, volume = 1 - d / 400
            }).ToArray();
            // There are two engine sources, one for tanks and one for planes, each with a maximum
            // volume of 0.6 and a maximum distance of 100.
            audio.vehicleAuidoSources = new[] { "Tank Engines", "Plane Engines" }.Select(n => new VehicleEngineAudioSource
            {
                audioSource = Source(n, go.transform), maxVolume = 0.6f, maxDistance = 100
            }).ToArray();
        }

        /// <summary>
        /// Each source is a child of the AudioManager object, attached with worldPositionStays
        /// false.
        /// </summary>
        static AudioSource Source(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<AudioSource>();
        }

        static void BuildPoppup()
        {
            // The root is built with a RectTransform; the popup panel under it is made with false
            // and holds the message text.
            var go = new GameObject("PoppupController", typeof(RectTransform));
            Poppup poppup = go.AddComponent<Poppup>();
            go.AddComponent<PoppupController>().poppup = poppup;
            poppup.poppupGO = Ui.Panel("Poppup", go.transform, false);
            poppup.messageText = Ui.Text("Poppup Text", poppup.poppupGO.transform);
        }

        /// <summary>
        /// Both cameras sit at (0, 6, -12), face the origin and carry the MainCamera tag; only the
        /// inactive one gets a flying path.
        /// </summary>
        static GameObject MenuCamera(string name, bool active)
        {
            var go = new GameObject(name, typeof(Camera)) { tag = "MainCamera" };
            go.transform.position = new Vector3(0, 6, -12);
            go.transform.LookAt(Vector3.zero);
            if (!active)
            {
                // Four points at height 15, each 20 from the centre, in the order -x, +z, +x, -z,
                // under a path object that is not parented to the camera.
                var path = new GameObject("Flying Path").transform;
                foreach (Vector3 p in new[] { new Vector3(-20, 15, 0), new Vector3(0, 15, 20), new Vector3(20, 15, 0), new Vector3(0, 15, -20) })
                {
                    new GameObject("Point").transform.SetParent(path, false);
                    // GetChild(childCount - 1) is the Point parented just before, so each position
                    // lands on its own point.
                    path.GetChild(path.childCount - 1).localPosition = p;
                }
                var fly = go.AddComponent<FlyingOnGraph>();
                // FlyingOnGraph's settings are written by name through GameData.Field; a name
                // found neither on the type nor on any base type throws.
                foreach (var f in new (string, object)[] { ("path", path), ("moveSpeed", 8f), ("rotationSpeed", 1f), ("moveCut", 1f), ("rotationCut", 6f) })
                {
                    GameData.Field(typeof(FlyingOnGraph), f.Item1).SetValue(fly, f.Item2);
                }
                // The camera is deactivated only after its fields have been set.
                go.SetActive(false);
            }
            return go;
        }

        /// <summary>The achievement row prefab, an asset the menu copies per achievement.</summary>
        static GameObject AchievementEntry()
        {
            // The return leaves the using block, so the prefab and all its children are made
            // inside the scope.
            using (EngineLoop.BuildingAssets())
            {
                GameObject go = Ui.Panel("Achievement Entry", null);
                var entry = go.AddComponent<GUIAchievementEntry>();
                Image back = go.AddComponent<Image>(), panel = Ui.Image("Reward Panel", go.transform);
                // The entry's texts, images, panel, claim button and four state colours are
                // written by field name; SetValue throws if a value's type does not fit its field.
                var fields = new (string, object)[]
                {
                    ("achievementText", Ui.Text("Achievement Name", go.transform)), ("achievementCountText", Ui.Text("Achievement Count", go.transform)),
                    ("goldText", Ui.Text("Reward", panel.transform)), ("goldImage", Ui.Image("Reward Icon", panel.transform)), ("goldPanel", panel),
                    ("backImage", back), ("achievementButton", Ui.Button("Claim", go.transform, null, "CLAIM")),
                    ("colorTextCompletedAchievement", new Color(1, 0.85f, 0.2f)), ("colorOpenedAchievement", new Color(0.2f, 0.6f, 0.2f)),
                    ("colorCompletedAchievement", new Color(0.4f, 0.4f, 0.4f)), ("colorClosedAchievement", new Color(0.15f, 0.15f, 0.15f)),
                };
                foreach (var f in fields)
                {
                    GameData.Field(typeof(GUIAchievementEntry), f.Item1).SetValue(entry, f.Item2);
                }
                return go;
            }
        }
    }
}
