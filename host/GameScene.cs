// The "game" scene as the editor holds it: cameras, the game menu and battle UI, the controllers
// and five locations with their battlefields. GameMenu is made before GameController so its Awake
// runs first, and the cameras before both (CameraController and Bot read them in Awake).
using System.Linq;
using TalroDor.VSRATE;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the game scene in code and wires references by assignment. First come a main camera
    /// with orbit, move and touch controls and an inactive drive camera. Then the game menu with
    /// its battle UI, result menus, army picker and tactical-pause bot menu. Last come the
    /// GameController with its bot and location controllers, five locations, a debris pool and a
    /// rate-us window. A helper prefab and a debris prefab are made inside
    /// EngineLoop.BuildingAssets scopes. The helper is stored in Resources.assets and built only
    /// when Resources.Load gives nothing for its path. Menu, ArmyMenu, Card, Location, Point and
    /// SpawnZone are the helpers Build calls while filling those fields.
    /// </summary>
    public static class GameScene
    {
        public static void Build()
        {
            // This block runs only when Resources.Load gives nothing for the path. The helper
            // built here is then stored under that path in Resources.assets, which Launch clears
            // at the start of a run.
            if (!Resources.Load("Prefabs/Helper"))
            {
                using (EngineLoop.BuildingAssets())
                {
                    GameObject helper = Ui.Panel("Helper", null);
                    Ui.Text("Helper Text", helper.transform);
                    Resources.assets["Prefabs/Helper"] = helper;
                }
            }

            // One Camera is shared by TouchCamera and CameraOrbit, and one orbit is shared by
            // CameraMove and CameraController, so all four components act on the same view.
            var camGO = new GameObject("Main Camera") { tag = "MainCamera" };
            Camera cam = camGO.AddComponent<Camera>();
            CameraController cameraController = camGO.AddComponent<CameraController>();
            CameraOrbit orbit = camGO.AddComponent<CameraOrbit>();
            CameraMove move = camGO.AddComponent<CameraMove>();
            camGO.AddComponent<TouchCamera>().camera = orbit.camera = cam;
            move.cameraOrbit = cameraController.cameraOrbit = orbit;
            // The pan box is held hard and reaches both sides' start points (the sandbox pans to side 2).
            move.lerpSpeed = 5;
            move.maxHRMove = 40;
            move.maxVUMove = 110;
            cameraController.cameraMove = move;

            // The drive camera also carries the MainCamera tag but starts inactive. The pause
            // controller receives its orbit, Camera and object further down.
            var driveGO = new GameObject("Drive Camera") { tag = "MainCamera" };
            Camera driveCam = driveGO.AddComponent<Camera>();
            RCCCameraOrbit driveOrbit = driveGO.AddComponent<RCCCameraOrbit>();
            // RCCCameraOrbit reads its pitch back from the camera's own rotation: the scene gives it one.
            driveOrbit.heightKoef = 4;
            driveGO.transform.eulerAngles = new Vector3(25, 0, 0);
            driveGO.AddComponent<RCCCarCamera>();
            driveGO.SetActive(false);

            GameObject menuGO = Ui.Panel("GameMenu", null);
            GameMenuController menu = menuGO.AddComponent<GameMenuController>();
            Transform m = menuGO.transform;
            GameObject top = Ui.Panel("Top Bar", m);
            // There are two flag images and two flag texts, one for each side slot, and both pairs
            // go to GameController further down.
            Image[] flags = { Ui.Image("Flag 0", top.transform), Ui.Image("Flag 1", top.transform) };
            Text[] flagTexts = { Ui.Text("Flag Text 0", top.transform, "S1"), Ui.Text("Flag Text 1", top.transform, "S2") };
            menu.leftSideText = Ui.Text("Left Side", top.transform, "YOU");
            menu.rightSideText = Ui.Text("Right Side", top.transform, "ENEMY");

            GameObject battleUI = menu.battleUIGO = Ui.Panel("Battle UI", m);
            menu.allHealthSlider = Ui.Add<Slider>("Health Slider", battleUI.transform);
            // The health slider starts at the middle, 0.5.
            menu.allHealthSlider.value = 0.5f;
            Text timer = Ui.Text("Timer", battleUI.transform, "4:0");
            GameObject inGame = Ui.Panel("In-Game Menu", battleUI.transform);
            Ui.Button("Pause", inGame.transform, menu.ShowPauseMenuMenu);
            GameObject pauseMenu = Menu("Pause Menu", m, "PAUSE", menu);
            // Both arrays must exist before the win and lose menus are made: Menu writes the
            // reward text and the X2 button at index result, 0 for win and 1 for lose.
            menu.x2ButtonGOs = new GameObject[2];
            menu.rewardTexts = new Text[2];
            GameObject win = Menu("Win Menu", m, "VICTORY!", menu, 0);
            // Menu names its title object name + " Title", which is the name this Find looks up.
            menu.winText = win.transform.Find("Win Menu Title").gameObject;
            menu.NextLevelButtonGO = Ui.Button("Next Level", win.transform, menu.OnNextLevelButtonClick).gameObject;
            GameObject lose = Menu("Lose Menu", m, "DEFEAT", menu, 1);
            // The inactive placeholder fills index 2, so the in-game panel sits at 0, pause at 1,
            // win at 3 and lose at 4.
            menu.menus = new[] { inGame, pauseMenu, Ui.Panel("Unused Menu", m, false), win, lose };

            // The same joystick panel is held by the menu and, further down, by the pause
            // controller as mainCamJoi.
            GameObject joystick = menu.cameraControlJoystickGO = Ui.Panel("Camera Joystick", m);
            joystick.AddComponent<Image>();
            menu.chooseArmyMenu = ArmyMenu(m, menu);
            menu.chooseArmyMenuGO = menu.chooseArmyMenu.gameObject;
            // The "can't place here" warning starts hidden, and so does the win-side text after
            // it.
            GameObject dont = menu.DontPlaseHereText = Ui.Text("Dont Place Here", m, "YOU CAN'T PLACE HERE").gameObject;
            dont.AddComponent<YouCanPlace>();
            dont.SetActive(false);
            menu.winSideText = Ui.Text("Win Side Text", m);
            menu.winSideText.gameObject.SetActive(false);
            // The tutorial panel is made with false, like the pause, win and lose menus, and goes
            // to GameController as camTutor.
            GameObject tutor = Ui.Panel("Camera Tutorial", m, false);
            tutor.AddComponent<Tutor>();
            Ui.Text("Camera Tutorial Text", tutor.transform, "DRAG TO TURN THE CAMERA, PINCH TO ZOOM");

            BattlePauseControler pause = Ui.Add<BattlePauseControler>("Battle Pause", m);
            GameObject botMenu = Ui.Panel("Bot Menu", pause.transform, false);
            // The bot menu is a child of the pause controller. Its buttons run Move, Stay, Drive,
            // but activeNowImages are built in the order Stay, Move, Drive.
            BotMeny meny = pause.botMeny = botMenu.AddComponent<BotMeny>();
            meny.rectTransform = (RectTransform)botMenu.transform;
            Ui.Button("Move", botMenu.transform, meny.MoveButton);
            meny.stayButton = Ui.Button("Stay", botMenu.transform, meny.StayButton).gameObject;
            meny.drivebutton = Ui.Button("Drive", botMenu.transform, meny.SelfDrive).gameObject;
            meny.activeNowImages = new[] { "Stay", "Move", "Drive" }.Select(s => Ui.Image(s + " Order", botMenu.transform).gameObject).ToArray();
            // The move target is a bare object with a green MeshRenderer, hidden when built.
            meny.targetToMove = new GameObject("Move Target");
            meny.targetToMove.AddComponent<MeshRenderer>().sharedMaterial = Ui.Art<Material>("green");
            meny.targetToMove.SetActive(false);
            pause.mainCamJoi = joystick;
            // The car controls hold the Fire button and the crane scrollbar; GameController later
            // adds ManipulatorScrollbar to that same scrollbar object.
            GameObject car = pause.carControlJoi = Ui.Panel("Car Controls", pause.transform, false);
            pause.FireButton = Ui.Button("Fire", car.transform, pause.PlayerFire);
            Scrollbar crane = Ui.Add<Scrollbar>("Crane", car.transform);
            // The pause controller gets the drive camera's orbit, Camera and object, and the main
            // camera's object.
            pause.rccCarCamera = driveOrbit;
            pause.RCCCamGO = driveGO;
            pause.rccCam = driveCam;
            pause.mainCam = camGO;
            // These two buttons join the in-game panel after Pause; Observe calls the camera
            // controller directly.
            Ui.Button("Tactical Pause", inGame.transform, pause.PauseButton);
            Ui.Button("Observe", inGame.transform, cameraController.MoveCameraToFirstObsevPosition);

            var gcGO = new GameObject("GameController");
            // BotController and LocationController are added to the same object as GameController.
            GameController gc = gcGO.AddComponent<GameController>();
            BotController bots = gc.botController = gcGO.AddComponent<BotController>();
            // Two TeamInfo entries, one for each fighting side.
            bots.teamsInfos = new[] { new TeamInfo(), new TeamInfo() };
            LocationController places = gc.locationController = gcGO.AddComponent<LocationController>();
            gc.cameraController = cameraController;
            gc.gameMenu = menu;
            gc.battlePauseControler = pause;
            gc.craneScollbar = crane.gameObject.AddComponent<ManipulatorScrollbar>();
            gc.bulletsParent = new GameObject("Bullets").transform;
            gc.camTutor = tutor;
            gc.battelTimer = timer;
            // nationflags follows the countries' order, so index 0 holds the USA flag sprite.
            gc.nationflags = GameData.countries.Select(c => c.flagSprite).ToArray();
            gc.falgsImage = flags;
            gc.flagText = flagTexts;

            // Location indexes run from 0 to 4; GameData's missions name only 1 to 4, so location
            // 0 is built but no mission's selectedLocationId points to it.
            places.locations = Enumerable.Range(0, GameData.locationsCount + 1).Select(Location).ToArray();
            var sun = new GameObject("Directional Light");
            places.directionalLight = sun.AddComponent<Light>();
            places.directionslLightTransform = sun.transform;
            // There are two day states: one setting only lightRotation 50, and an evening state
            // with lightRotation 20, intensity 0.7, a warm light colour, grey ambient light and
            // its own skybox.
            places.dayTimeStates = new[]
            {
                new DayTimeState { lightRotation = 50 },
                new DayTimeState { lightRotation = 20, intensity = 0.7f, lightColor = new Color(1, 0.8f, 0.6f), ambientColor = Color.grey, skybox = Ui.Art<Material>("evening sky") },
            };
            GameObject debris;
            // The debris prefab is made inactive inside the asset-building scope and gets a
            // particle system and DestroyParticles.
            using (EngineLoop.BuildingAssets())
            {
                debris = new GameObject("Debris");
                debris.SetActive(false);
                debris.AddComponent<ParticleSystem>();
                debris.AddComponent<DestroyParticles>();
            }
            // The pool is a non-bullet GunWithObjectPooling capped at four instances. Its prefab
            // is a ProjectileWithObjectPooling added to the debris object after the scope has
            // closed.
            places.destroyParticlesPool = new GameObject("Debris Pool").AddComponent<GunWithObjectPooling>();
            places.destroyParticlesPool.isBullet = false;
            places.destroyParticlesPool.maximumInstanceCount = 4;
            places.destroyParticlesPool.prefab = debris.AddComponent<ProjectileWithObjectPooling>();

            new GameObject("Achievements").AddComponent<AchievementController>();
            // The rate-us manager sits under the game menu and gets its own URLButton as the store
            // button.
            RateUsManager rate = Ui.Add<RateUsManager>("Rate Us", m);
            rate.storeButton = rate.gameObject.AddComponent<URLButton>();
            GameObject window = rate.rateUsWindow = Ui.Panel("Rating Window", rate.transform);
            Ui.Text("Rating Text", window.transform, "DO YOU LIKE THE GAME? RATE US!");
            StarsManager stars = window.AddComponent<StarsManager>();
            // Star names count from 1, but OnClicked gets the Select index, so Star 1 passes 0 and
            // Star 5 passes 4. Each lambda captures its own i.
            stars.stars = Enumerable.Range(0, 5).Select(i => Ui.Button("Star " + (i + 1), window.transform, () => stars.OnClicked(i)).gameObject).ToArray();
            // Later calls the static ShowRateUs with false.
            Ui.Button("Later", window.transform, () => RateUsManager.ShowRateUs(false));
        }

        /// <summary>Pause, win (result 0) or lose (result 1) menu: a title, reward and x2 on the result menus, Restart and Menu.</summary>
        static GameObject Menu(string name, Transform parent, string title, GameMenuController menu, int result = -1)
        {
            // The panel is made with false. For example, "Win Menu" with result 0 gets "Win Menu
            // Title", "Win Menu Reward" showing 0, and an X2 button at index 0. A menu with no
            // result gets Resume instead, and every variant ends with Restart and Menu.
            GameObject go = Ui.Panel(name, parent, false);
            Ui.Text(name + " Title", go.transform, title);
            if (result >= 0)
            {
                menu.rewardTexts[result] = Ui.Text(name + " Reward", go.transform, "0");
                menu.x2ButtonGOs[result] = Ui.Button("X2", go.transform, menu.OnX2ButtonClick).gameObject;
            }
            else
            {
                Ui.Button("Resume", go.transform, menu.OnResumeButtonClick);
            }
            Ui.Button("Restart", go.transform, menu.OnRestartButtonClick);
            Ui.Button("Menu", go.transform, menu.OnMenuButtonClick);
            return go;
        }

        /// <summary>
        /// The picker gets one card per vehicle kind, numbered 1 to 3, and a country panel whose
        /// arrows call OnArrowButtonClick with -1 and 1. The interactable, selected and unselected
        /// colours are all white, so only grey and orange tell those states apart.
        /// </summary>
        static ChooseArmyMenu ArmyMenu(Transform parent, GameMenuController menu)
        {
            GameObject go = Ui.Panel("Choose Army Menu", parent);
            Transform t = go.transform;
            ChooseArmyMenu army = go.AddComponent<ChooseArmyMenu>();
            army.pointsText = Ui.Text("Points", t);
            army.interactableColor = army.selectedColor = army.unSelectedColor = Color.white;
            army.notInteractableColor = Color.grey;
            army.orangeSelected = new Color(1, 0.55f, 0);
            army.elements = Enumerable.Range(1, GameData.kinds.Length).Select(n => Card(n, t)).ToArray();
            army.StartBattleButton = Ui.Button("Start Battle", t, menu.OnStartBattleClick);
            Ui.Button("Remove All", t, menu.RemoveAllBots);
            GameObject country = army.chooseCountryPanelGO = Ui.Panel("Country Panel", t);
            Ui.Button("Previous Country", country.transform, () => army.OnArrowButtonClick(-1));
            army.countryNameText = Ui.Text("Country Name", country.transform);
            Ui.Button("Next Country", country.transform, () => army.OnArrowButtonClick(1));
            ArrowToMap arrow = Ui.Add<ArrowToMap>("Arrow To Map", t);
            arrow.rectTransform = (RectTransform)arrow.transform;
            return army;
        }

        /// <summary>
        /// A card for vehicle n: a panel image, name, avatar, cost, frame, a SELECT button with no
        /// click action set here, and a name/value pair for each upgrade parameter, Param 1 to
        /// Param 5.
        /// </summary>
        static ChooseArmyUIElement Card(int n, Transform parent)
        {
            Image panel = Ui.Image("Card " + n, parent);
            Transform t = panel.transform;
            ChooseArmyUIElement card = panel.gameObject.AddComponent<ChooseArmyUIElement>();
            string v = "Vehicle " + n;
            card.elementPanelImage = panel;
            card.nameText = Ui.Text(v + " Name", t);
            card.avatarImage = Ui.Image(v + " Avatar", t);
            card.costText = Ui.Text(v + " Cost", t);
            card.selectImage = Ui.Image(v + " Frame", t);
            card.selectButton = Ui.Button(v, t, null, "SELECT");
            card.paramUIElements = Enumerable.Range(1, GameData.upgradeParams.Length).Select(j =>
            {
                ParamUIElement p = Ui.Add<ParamUIElement>(v + " Param " + j, t);
                p.paramNameText = Ui.Text(v + " Param " + j + " Name", p.transform);
                p.curValueParamText = Ui.Text(v + " Param " + j + " Value", p.transform);
                return p;
            }).ToArray();
            return card;
        }

        /// <summary>A location: terrain, fences across the field and one battlefield whose sides start 100 apart.</summary>
        static Location Location(int index)
        {
            // The crate sits at x = 30 - 10·index: 30 for location 0 and -10 for location 4. The
            // fences at z -35 and 35 stand between the starts at z -50 and 50.
            var go = new GameObject("Location " + index);
            Transform t = go.transform;
            Ui.Box("Terrain", t, Vector3.down, new Vector3(240, 2, 240), "Terrain").tag = "Terrain";
            Ui.Box("Fence 0", t, new Vector3(0, 1, -35), new Vector3(24, 2, 3), "Default", true).gameObject.AddComponent<DestroyableObject>();
            Ui.Box("Fence 1", t, new Vector3(0, 1, 35), new Vector3(24, 2, 3), "Default", true).gameObject.AddComponent<DestroyableObject>();
            Ui.Box("Crate", t, new Vector3(30 - 10 * index, 1, 0), new Vector3(4, 2, 4), "Default", true).gameObject.AddComponent<DestroyableObject>();

            var fieldGO = new GameObject("Battlefield");
            fieldGO.transform.SetParent(t, false);
            BattleField field = fieldGO.AddComponent<BattleField>();
            // Start 0 has yaw 0 and Start 1 has yaw 180, so the two face each other. Their offset
            // is 20 across and 100 along, about 102 apart.
            Vector3 start0 = new Vector3(0, 0, -50), start1 = new Vector3(20, 0, 50);
            field.startPoints = new[] { Point("Start 0", fieldGO, start0, 0), Point("Start 1", fieldGO, start1, 180) };
            // The camera starts 60 up and 58 behind the centre line, on side 0's end, and is
            // turned toward the origin; the pivot sits 100 behind the centre.
            field.startCameraPositionTransform = Point("Camera Start", fieldGO, new Vector3(0, 60, -58), 0);
            field.startCameraPositionTransform.LookAt(Vector3.zero);
            field.objectToLookCameraTransform = Point("Camera Pivot", fieldGO, new Vector3(0, 0, -100), 0);
            // The main spawn zone surrounds side 0's start. The sandbox zones surround each side's
            // start, index 0 for side 0 and index 1 for side 1.
            field.spawnZoneGO = SpawnZone("Spawn Zone", fieldGO, start0);
            field.sandboxSpawnZoneGOs = new[] { SpawnZone("Sandbox Zone 1", fieldGO, start0), SpawnZone("Sandbox Zone 2", fieldGO, start1) };
            Location location = go.AddComponent<Location>();
            location.battleFields = new[] { field };
            return location;
        }

        /// <summary>
        /// Position and yaw are local to the parent because they are set after SetParent with
        /// worldPositionStays false.
        /// </summary>
        static Transform Point(string name, GameObject parent, Vector3 position, float yaw)
        {
            Transform p = new GameObject(name).transform;
            p.SetParent(parent.transform, false);
            p.localPosition = position;
            p.localEulerAngles = new Vector3(0, yaw, 0);
            return p;
        }

        /// <summary>A tall trigger on layer SpawnZone around a start point: taps on the ground inside it place units.</summary>
        static GameObject SpawnZone(string name, GameObject parent, Vector3 at)
        {
            // The box is 30 by 20 around the start, 16 tall and centred 7 above it, and the zone
            // starts inactive.
            GameObject go = Ui.Box(name, parent.transform, at + new Vector3(0, 7, 0), new Vector3(30, 16, 20), "SpawnZone", true).gameObject;
            go.AddComponent<SpawnSelectedBot>();
            go.SetActive(false);
            return go;
        }
    }
}
