// Jobs 26-28: UI effects, utilities and editor commands, each on a small set-up of its own components.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Host;
using TalroDor.VSRATE;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;
using static Host.Driver;
using static UnityStandardAssets.Utility.TimedObjectActivator;

namespace Tests
{
    /// <summary>
    /// Most tests call Bare and then build only the components under test inside
    /// EngineLoop.Building. The ClearData test uses the full host through Start.
    /// </summary>
    public class PartsTests : Launch
    {
        /// <summary>
        /// Reaches private fields and methods by reflection. If a name is wrong, GetField or
        /// GetMethod returns null, and Set or Call then throws.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Clears the engine loop and kills every DOTween tween, so tweens started by an earlier
        /// test's objects cannot keep running here.
        /// </summary>
        static void Bare()
        {
            EngineLoop.Reset();
            DOTween.KillAll();
        }

        static void Set(object o, string field, object value) => o.GetType().GetField(field, Any).SetValue(o, value);

        static void Call(object o, string method) => o.GetType().GetMethod(method, Any).Invoke(o, null);

        /// <summary>
        /// Advances the loop by one fixed step, the same step length Wait uses.
        /// </summary>
        static void Frame() => EngineLoop.Step(step);

        /// <summary>
        /// Compares by distance rather than per component, and the failure message shows both
        /// vectors.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
            Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " vs " + actual);

        /// <summary>A GameController that never wakes (its Awake needs the game scene), holding a camera.</summary>
        static GameController Game(Transform camera)
        {
            var go = new GameObject("GameController");
            // The object is made inactive before the component is added, so Unity does not run the
            // component's Awake.
            go.SetActive(false);
            GameController gc = go.AddComponent<GameController>();
            gc.cameraController = camera.gameObject.AddComponent<CameraController>();
            // Two flags are supplied, and NameRotate's test expects index 1 (flag1) for side 1.
            gc.nationflags = new[] { Ui.Art<Sprite>("flag0"), Ui.Art<Sprite>("flag1") };
            // Assigns the static instance directly, so components that look up
            // GameController.instance find this one.
            return GameController.instance = gc;
        }

        [Fact]
        public void AutoScaleButtonPulsesAndBlinksOnRealTimeWhilePaused()
        {
            Bare();
            AutoScaleButton button;
            using (EngineLoop.Building())
            {
                GameObject go = Ui.Panel("Battle map", null);
                go.AddComponent<Image>();
                button = go.AddComponent<AutoScaleButton>();
                button.scale = button.blinced = true;
            }
            // With timeScale at 0, any movement over these 90 frames must come from unscaled time.
            // timeScale is put back before the asserts, so a failing assert cannot leave later
            // tests paused.
            Time.timeScale = 0;
            var scales = new List<float>();
            var alphas = new List<float>();
            for (int i = 0; i < 90; i++)
            {
                Frame();
                scales.Add(button.transform.localScale.x);
                alphas.Add(button.GetComponent<Image>().color.a);
            }
            Time.timeScale = 1;
            Assert.InRange(scales.Min(), 0.85f, 0.9f);
            Assert.InRange(scales.Max(), 1f, 1.06f);
            // A turn is a change of direction between consecutive frame differences. For example,
            // scales 1.00, 1.05, 1.02 give (−0.03) × (0.05) < 0, which counts as one turn. At
            // least 6 turns means the pulse keeps repeating.
            int turns = Enumerable.Range(2, scales.Count - 2)
                .Count(i => (scales[i] - scales[i - 1]) * (scales[i - 1] - scales[i - 2]) < 0);
            Assert.True(turns >= 6);
            // The alpha falls to about 0.5, with every earlier frame brighter, and then climbs
            // back to exactly 1.
            int darkest = alphas.IndexOf(alphas.Min());
            Assert.InRange(alphas[darkest], 0.45f, 0.55f);
            Assert.True(alphas.Take(darkest).All(a => a > alphas[darkest]));
            Assert.Equal(1f, alphas.Skip(darkest).Max());
        }

        [Fact]
        public void ButtonScalerGrowsAndShrinksForever()
        {
            Bare();
            Transform button;
            using (EngineLoop.Building())
            {
                ButtonScaler s = Ui.Add<ButtonScaler>("Start", null);
                s.minScale = 0.9f;
                s.maxScale = 1.2f;
                s.duration = 0.5f;
                button = s.transform;
            }
            // With a duration of 0.5, the scale reaches 1.2 and 0.9 alternately at each
            // half-second mark, within 0.03.
            foreach (float expected in new[] { 1.2f, 0.9f, 1.2f, 0.9f })
            {
                Wait(0.5f);
                Near(Vector3.one * expected, button.localScale, 0.03f);
            }
            // A quarter period after reaching 0.9 the scale is near the midpoint, (0.9 + 1.2) / 2
            // = 1.05.
            Wait(0.25f);
            Near(Vector3.one * 1.05f, button.localScale, 0.03f);
        }

        [Fact]
        public void YouCanPlaceHidesThreeSecondsAfterEachShow()
        {
            Bare();
            GameObject hint;
            using (EngineLoop.Building())
            {
                hint = Ui.Add<YouCanPlace>("You can place", null).gameObject;
            }
            // The hint is still shown at 2.9 s and hidden by 3.1 s. Running the loop twice shows
            // that the timer restarts on each activation.
            for (int shown = 0; shown < 2; shown++)
            {
                hint.SetActive(true);
                Wait(2.9f);
                Assert.True(hint.activeSelf);
                Wait(0.2f);
                Assert.False(hint.activeSelf);
            }
        }

        [Fact]
        public void UnitLabelsTurnToFaceTheCamera()
        {
            Bare();
            Transform camera, text, name;
            using (EngineLoop.Building())
            {
                camera = new GameObject("Camera").transform;
                camera.rotation = Quaternion.Euler(30, 45, 0);
                Game(camera);
                text = new GameObject("Label").AddComponent<TextRotator>().transform;
                name = new GameObject("Name", typeof(TextMesh)).AddComponent<NameRotate>().transform;
            }
            // After one frame both labels share the camera's forward direction. After the camera
            // turns, they follow it within 0.7 s.
            Frame();
            Near(camera.forward, text.forward);
            Near(camera.forward, name.forward);
            camera.rotation = Quaternion.Euler(10, 200, 0);
            Wait(0.7f);
            Near(camera.forward, text.forward);
            Near(camera.forward, name.forward);
        }

        [Fact]
        public void UnitNameShowsSideInSandboxAndFlagInMissions()
        {
            Bare();
            NameRotate name;
            using (EngineLoop.Building())
            {
                Game(new GameObject("Camera").transform);
                name = new GameObject("Name", typeof(TextMesh)).AddComponent<NameRotate>();
                name.flag = new GameObject("Flag").AddComponent<SpriteRenderer>();
                name.flag.transform.SetParent(name.transform);
            }
            // The frame lets the components start before SetUp is called.
            Frame();
            TextMesh label = name.GetComponent<TextMesh>();
            // For side 1, sandbox mode shows the text S2 with the flag hidden. Mission mode clears
            // the text and shows nationflags[1].
            name.SetUp(true, 1);
            Assert.Equal("S2", label.text);
            Assert.False(name.flag.gameObject.activeSelf);
            name.SetUp(false, 1);
            Assert.Equal("", label.text);
            Assert.True(name.flag.gameObject.activeSelf);
            Assert.Same(Ui.Art<Sprite>("flag1"), name.flag.sprite);
            // Self-control hides the flag, and stopping it shows the flag again.
            name.StartSelfControl();
            Assert.False(name.flag.gameObject.activeSelf);
            name.StopSelfConrol();
            Assert.True(name.flag.gameObject.activeSelf);
        }

        [Fact]
        public void SetRandomImagesPicksFromTheWholeSetOnEachShow()
        {
            Bare();
            // The seed makes the picks repeatable from run to run.
            Random.generator = new System.Random(5);
            Sprite[] sprites = { Ui.Art<Sprite>("tank"), Ui.Art<Sprite>("plane"), Ui.Art<Sprite>("gun") };
            SetRandomImages backdrop;
            using (EngineLoop.Building())
            {
                backdrop = Ui.Add<SetRandomImages>("Backdrop", null);
                backdrop.possibleSprites = sprites;
                backdrop.targetImages = new[] { Ui.Image("Left", backdrop.transform), Ui.Image("Right", backdrop.transform) };
            }
            var seen = new HashSet<Sprite>();
            for (int i = 0; i < 20; i++)
            {
                foreach (Image image in backdrop.targetImages)
                {
                    Assert.Contains(image.sprite, sprites);
                    seen.Add(image.sprite);
                }
                // Toggling the object off and on triggers a new pick. Over 20 shows of 2 images,
                // all 3 sprites must appear.
                backdrop.gameObject.SetActive(false);
                backdrop.gameObject.SetActive(true);
            }
            Assert.Equal(3, seen.Count);
        }

        [Fact]
        public void TapSoundPlaysTheTapClipOnClick()
        {
            Bare();
            AudioSource sfx;
            Button button;
            using (EngineLoop.Building())
            {
                AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
                audio.backgroundAudioSource = audio.gameObject.AddComponent<AudioSource>();
                audio.otherAudioSource = sfx = Ui.Add<AudioSource>("Sounds", audio.transform);
                // Every list on the AudioManager is filled, with empty arrays where this test has
                // no use for one.
                audio.backgroundClips = new AudioClip[0];
                audio.clips = new[] { Ui.Art<AudioClip>("shot"), Ui.Art<AudioClip>("tap"), Ui.Art<AudioClip>("win") };
                audio.distancedAudios = new DistancedAudioSource[0];
                audio.vehicleAuidoSources = new VehicleEngineAudioSource[0];
                button = Ui.Button("Profile", null);
                button.gameObject.AddComponent<TapSound>();
            }
            // The frame lets TapSound start before the button is pressed. One press must give
            // exactly one one-shot, and it must be the tap clip.
            Frame();
            Assert.Equal(0, sfx.oneShots);
            Assert.True(button.Press());
            Assert.Equal(1, sfx.oneShots);
            Assert.Same(Ui.Art<AudioClip>("tap"), sfx.lastOneShot);
        }

        static Poppup Popup()
        {
            // The message text sits under the window object, which is passed false when built and
            // is expected active only after Show.
            Poppup p = Ui.Add<Poppup>("Poppup", null);
            p.poppupGO = Ui.Panel("Window", p.transform, false);
            p.messageText = Ui.Text("Message", p.poppupGO.transform);
            return p;
        }

        [Fact]
        public void PopupShowsTextAndHidesAfterItsTimeCountedFromTheLastShow()
        {
            Bare();
            Poppup popup;
            using (EngineLoop.Building())
            {
                popup = Popup();
            }
            Frame();
            popup.Show("NEW ACHIEVEMENT UNLOCKED!");
            Assert.True(popup.poppupGO.activeSelf);
            Assert.Equal("NEW ACHIEVEMENT UNLOCKED!", popup.messageText.text);
            // The second Show comes 1.5 s after the first. At 3 s after the first show the popup
            // is still up with the new text, and it is gone 2.1 s after the second. The hide delay
            // therefore counts from the latest Show.
            Wait(1.5f);
            popup.Show("Again");
            Wait(1.5f);
            Assert.True(popup.poppupGO.activeSelf);
            Assert.Equal("Again", popup.messageText.text);
            Wait(0.6f);
            Assert.False(popup.poppupGO.activeSelf);
        }

        [Fact]
        public void SmoothFollowEasesBehindAndAboveTheTarget()
        {
            Bare();
            Transform target, camera;
            using (EngineLoop.Building())
            {
                target = new GameObject("Tank").transform;
                target.position = new Vector3(5, 1, 0);
                // The target faces +x (yaw 90). On the first frame the camera height has eased
                // only part-way, to between 0.2 and 1.
                target.rotation = Quaternion.Euler(0, 90, 0);
                SmoothFollow f = new GameObject("Camera").AddComponent<SmoothFollow>();
                Set(f, "target", target);
                Set(f, "rotationDamping", 3f);
                Set(f, "heightDamping", 2f);
                camera = f.transform;
            }
            Frame();
            Assert.InRange(camera.position.y, 0.2f, 1f);
            Wait(3);
            // After 3 s the camera settles 10 units behind along −x and 5 above: (5, 1, 0) − (10,
            // 0, 0) + (0, 5, 0) = (−5, 6, 0). It also looks at the target.
            Near(new Vector3(-5, 6, 0), camera.position, 0.05f);
            Near((target.position - camera.position).normalized, camera.forward);
            // With the target at (0, 0, 20) facing +z, the same offsets give (0, 5, 10).
            target.position = new Vector3(0, 0, 20);
            target.rotation = Quaternion.identity;
            Wait(3);
            Near(new Vector3(0, 5, 10), camera.position, 0.05f);
        }

        [Fact]
        public void TimedObjectActivatorActivatesDeactivatesAndDestroysOnTime()
        {
            Bare();
            GameObject shown, hidden, removed;
            using (EngineLoop.Building())
            {
                shown = new GameObject("Shown later");
                shown.SetActive(false);
                hidden = new GameObject("Hidden later");
                removed = new GameObject("Removed later");
                new GameObject("Timer").AddComponent<TimedObjectActivator>().entries.entries = new[]
                {
                    new Entry { target = shown, action = Action.Activate, delay = 1 },
                    new Entry { target = hidden, action = Action.Deactivate, delay = 1.5f },
                    new Entry { target = removed, action = Action.Destroy, delay = 2 },
                };
            }
            // Each entry is checked 0.1 s before and after its delay: activation at 1 s,
            // deactivation at 1.5 s, destruction at 2 s.
            Wait(0.9f);
            Assert.False(shown.activeSelf);
            Wait(0.2f);
            Assert.True(shown.activeSelf);
            Assert.True(hidden.activeSelf);
            Wait(0.5f);
            Assert.False(hidden.activeSelf);
            // Unity's bool conversion on an Object is false once it has been destroyed, which is
            // what separates these two checks.
            Assert.True(removed);
            Wait(0.5f);
            Assert.False(removed);
        }

        [Fact]
        public void TimedObjectActivatorReloadsTheLevel()
        {
            Bare();
            int builds = 0;
            GameObject first = null;
            // The registered builder counts how often the scene is built. The ?? keeps only the
            // first build's timer, because first is non-null from then on.
            SceneManager.Register("timed reload", () =>
            {
                builds++;
                var timer = new GameObject("Timer");
                first = first ?? timer;
                timer.AddComponent<TimedObjectActivator>().entries.entries = new[]
                {
                    new Entry { action = Action.ReloadLevel, delay = 1 },
                };
            });
            SceneManager.LoadScene("timed reload");
            Frame();
            Wait(0.9f);
            Assert.Equal(1, builds);
            Wait(0.2f);
            // Reloading at 1 s builds the scene a second time under the same name and destroys the
            // first timer.
            Assert.Equal(2, builds);
            Assert.False(first);
            Assert.Equal("timed reload", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TimedObjectDestructorRemovesItsObjectAndMayLetChildrenLive()
        {
            Bare();
            TimedObjectDestructor detaching, whole;
            Transform kept, lost;
            using (EngineLoop.Building())
            {
                detaching = new GameObject("Wreck").AddComponent<TimedObjectDestructor>();
                // Nothing sets a timeout on this one, yet it goes between 0.9 s and 1.1 s. Because
                // of the detach flag, its child survives with no parent.
                Set(detaching, "m_DetachChildren", true);
                kept = new GameObject("Smoke").transform;
                kept.SetParent(detaching.transform);
                whole = new GameObject("Shell").AddComponent<TimedObjectDestructor>();
                // With a 1.5 s timeout, this object is destroyed together with its child between
                // 1.6 s and 2.1 s.
                Set(whole, "m_TimeOut", 1.5f);
                lost = new GameObject("Trail").transform;
                lost.SetParent(whole.transform);
            }
            Wait(0.9f);
            Assert.True(detaching && whole);
            Wait(0.2f);
            Assert.False(detaching);
            Assert.True(kept);
            Assert.Null(kept.parent);
            Assert.True(lost);
            Wait(0.5f);
            Assert.False(whole);
            Assert.False(lost);
        }

        [Fact]
        public void FlyingOnGraphLoopsThroughWaypointsFacingItsWay()
        {
            Bare();
            Transform plane, path;
            // The corners form a 20 × 20 square at height 10, and the plane starts 10 units short
            // of corner 0 along z.
            var corners = new[] { new Vector3(0, 10, 0), new Vector3(20, 10, 0), new Vector3(20, 10, 20), new Vector3(0, 10, 20) };
            using (EngineLoop.Building())
            {
                path = new GameObject("Path").transform;
                foreach (Vector3 c in corners)
                {
                    var point = new GameObject("Point").transform;
                    point.SetParent(path);
                    point.position = c;
                }
                FlyingOnGraph f = new GameObject("Plane").AddComponent<FlyingOnGraph>();
                f.transform.position = new Vector3(0, 10, -10);
                Set(f, "path", path);
                Set(f, "moveSpeed", 10f);
                Set(f, "rotationSpeed", 5f);
                Set(f, "moveCut", 0.5f);
                Set(f, "rotationCut", 3f);
                plane = f.transform;
            }
            var visits = new List<int>();
            for (int frame = 0; frame < 280; frame++)
            {
                Vector3 before = plane.position;
                Frame();
                // A corner counts as visited within 0.6 units. Repeats of the same corner on
                // consecutive frames are dropped, so 0, 1, 2, 3, 0 means a full lap back to the
                // first point.
                int at = System.Array.FindIndex(corners, c => Vector3.Distance(c, plane.position) <= 0.6f);
                if (at >= 0 && (visits.Count == 0 || visits[visits.Count - 1] != at))
                {
                    visits.Add(at);
                }
                Vector3 moved = plane.position - before;
                // From frame 60 on, and at least 6 units from every corner, the plane's forward
                // must lie within a dot of 0.95 of its last move.
                if (frame > 60 && corners.All(c => Vector3.Distance(c, plane.position) > 6))
                {
                    Assert.True(Vector3.Dot(plane.forward, moved.normalized) > 0.95f, "faces its way at frame " + frame);
                }
            }
            Assert.Equal(new[] { 0, 1, 2, 3, 0 }, visits);
        }

        [Fact]
        public void BasicsMovesCubesToARelativeOffsetAndBack()
        {
            Bare();
            Transform a, b;
            using (EngineLoop.Building())
            {
                a = new GameObject("Cube A").transform;
                a.position = new Vector3(1, 0, 0);
                b = new GameObject("Cube B").transform;
                b.position = new Vector3(0, 1, 3);
                Basics basics = new GameObject("Basics").AddComponent<Basics>();
                basics.cubeA = a;
                basics.cubeB = b;
            }
            for (int loop = 0; loop < 2; loop++)
            {
                // Cube A moves by (−1, 1, 0) at 0.5 s and by (−2, 2, 0) at 1 s, when B shows the
                // same offset from (0, 1, 3). Both are back home at 2 s, and the loop checks that
                // this repeats.
                Wait(0.5f);
                Near(new Vector3(0, 1, 0), a.position, 0.05f);
                Wait(0.5f);
                Near(new Vector3(-1, 2, 0), a.position, 0.05f);
                Near(new Vector3(-2, 3, 3), b.position, 0.05f);
                Wait(1);
                Near(new Vector3(1, 0, 0), a.position, 0.05f);
                Near(new Vector3(0, 1, 3), b.position, 0.05f);
            }
        }

        [Fact]
        public void DestroyObjectRemovesOrHidesAfterItsDelay()
        {
            Bare();
            DestroyObject wreck, effect;
            using (EngineLoop.Building())
            {
                wreck = new GameObject("Wreck").AddComponent<DestroyObject>();
                wreck.delay = 1;
                effect = new GameObject("Explosion").AddComponent<DestroyObject>();
                effect.delay = 1;
                effect.isNeedDeactivate = true;
            }
            // Both use a delay of 1. The plain one is destroyed, while the one flagged to
            // deactivate still exists but is hidden.
            Wait(0.9f);
            Assert.True(wreck && effect.gameObject.activeSelf);
            Wait(0.2f);
            Assert.False(wreck);
            Assert.True(effect);
            Assert.False(effect.gameObject.activeSelf);
            // Reactivating restarts the delay: the object is still shown at 0.9 s and hidden again
            // by 1.1 s.
            effect.gameObject.SetActive(true);
            Wait(0.9f);
            Assert.True(effect.gameObject.activeSelf);
            Wait(0.2f);
            Assert.False(effect.gameObject.activeSelf);
        }

        [Fact]
        public void GreenCubeHidesOnlyWhenItsOwnBotArrives()
        {
            Bare();
            GameObject cube;
            Bot owner, other;
            using (EngineLoop.Building())
            {
                new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
                // Bots have a Rigidbody but the Bot component is disabled, so only the test moves
                // them. They start at z = −10, well away from the zone at z = 10.
                Bot MakeBot(string name)
                {
                    BoxCollider box = Ui.Box(name, null, new Vector3(0, 0, -10), new Vector3(2, 2, 4), "Bot");
                    box.tag = "bot";
                    box.gameObject.AddComponent<Rigidbody>();
                    Bot bot = box.gameObject.AddComponent<Bot>();
                    bot.enabled = false;
                    return bot;
                }
                owner = MakeBot("Owner");
                other = MakeBot("Other");
                BoxCollider zone = Ui.Box("Green zone", null, new Vector3(0, 0, 10), Vector3.one, trigger: true);
                zone.gameObject.AddComponent<GreenCube>().ownerBot = owner;
                cube = zone.gameObject;
            }
            Frame();
            // Another bot inside the zone leaves the cube shown.
            other.transform.position = new Vector3(0, 0, 10);
            Wait(0.1f);
            Assert.True(cube.activeSelf);
            // The owner's box is 4 deep, so at z = 9 it spans 7 to 11. That overlaps the unit zone
            // (9.5 to 10.5) and hides the cube.
            owner.transform.position = new Vector3(0, 0, 9);
            Wait(0.1f);
            Assert.False(cube.activeSelf);
        }

        [Fact]
        public void ManipulatorScrollbarFollowsOnlyWhileHeldAndRecentres()
        {
            Bare();
            Scrollbar bar;
            ManipulatorScrollbar crane;
            using (EngineLoop.Building())
            {
                bar = Ui.Add<Scrollbar>("Crane", null);
                crane = bar.gameObject.AddComponent<ManipulatorScrollbar>();
            }
            Frame();
            // Before any pointer-down, moving the bar leaves the value at 0.5.
            bar.value = 0.9f;
            Frame();
            Assert.Equal(0.5f, crane.value);
            // While held, the value follows the bar. On release, both the bar and the value snap
            // back to 0.5, and later bar moves are ignored.
            crane.OnPointerDown(new PointerEventData());
            bar.value = 0.8f;
            Frame();
            Assert.Equal(0.8f, crane.value);
            bar.value = 0.2f;
            Frame();
            Assert.Equal(0.2f, crane.value);
            crane.OnPointerUp(new PointerEventData());
            Assert.Equal(0.5f, bar.value);
            Assert.Equal(0.5f, crane.value);
            bar.value = 0.9f;
            Frame();
            Assert.NotEqual(0.9f, crane.value);
            // Disabling the component also leaves both at 0.5.
            crane.enabled = false;
            Assert.Equal(0.5f, crane.value);
            Assert.Equal(0.5f, bar.value);
        }

        [Fact]
        public void GraphicIgnoreRaycastLetsTouchesThrough()
        {
            Bare();
            ICanvasRaycastFilter shade = Ui.Add<GraphicIgnoreRaycast>("Shade", null);
            // Returning false for the point means raycasts pass through this graphic.
            Assert.False(shade.IsRaycastLocationValid(new Vector2(640, 360), null));
        }

        [Fact]
        public void ChangeTreesReplacesKeepsPlacesDeletesOldAndRescales()
        {
            Bare();
            GameObject[] prefabs;
            // The prefabs are built as assets, so they are not part of the scene.
            using (EngineLoop.BuildingAssets())
            {
                prefabs = new[] { new GameObject("Pine"), new GameObject("Oak") };
            }
            ChangeTrees trees;
            using (EngineLoop.Building())
            {
                trees = new GameObject("Trees").AddComponent<ChangeTrees>();
                trees.transform.position = new Vector3(100, 0, 0);
                trees.prefabs = prefabs;
                // The old trees sit at local (5i, 0, i), yaw 30i and uniform scale 1 + 0.5i, so
                // each clone's copy of position, facing and scale can be told apart.
                for (int i = 0; i < 3; i++)
                {
                    Transform t = new GameObject("Old tree " + i).transform;
                    t.SetParent(trees.transform);
                    t.localPosition = new Vector3(i * 5, 0, i);
                    t.localRotation = Quaternion.Euler(0, 30 * i, 0);
                    t.localScale = Vector3.one * (1 + i * 0.5f);
                }
            }
            Transform forest = trees.transform;
            // Change appends one clone per old tree after the originals, so child i pairs with
            // child 3 + i.
            trees.Change();
            Assert.Equal(6, forest.childCount);
            for (int i = 0; i < 3; i++)
            {
                Transform old = forest.GetChild(i), tree = forest.GetChild(3 + i);
                Assert.Contains(tree.name, new[] { "Pine(Clone)", "Oak(Clone)" });
                Near(old.position, tree.position);
                Near(old.forward, tree.forward);
                Near(old.localScale, tree.localScale);
            }
            // ScaleTree gives every child a uniform scale between 0.5 and 1.
            trees.ScaleTree();
            foreach (Transform t in forest)
            {
                Assert.InRange(t.localScale.x, 0.5f, 1f);
                Near(Vector3.one * t.localScale.x, t.localScale, 1e-4f);
            }
            // DeleteOld leaves only the clones. The third keeps its world place, (100, 0, 0) +
            // (10, 0, 2) = (110, 0, 2), because the parent is neither rotated nor scaled.
            trees.DeleteOld();
            Assert.Equal(3, forest.childCount);
            Assert.All(forest.Cast<Transform>(), t => Assert.EndsWith("(Clone)", t.name));
            Near(new Vector3(110, 0, 2), forest.GetChild(2).position);
        }

        [Fact]
        public void MoveSceneObjectHierarchyMovesUnderTheChosenSiblingInPlace()
        {
            Bare();
            Transform near, rock;
            MoveSceneObjectHierarchy move;
            using (EngineLoop.Building())
            {
                Transform root = new GameObject("Forest").transform;
                new GameObject("Group A").transform.SetParent(root);
                near = new GameObject("Group B").transform;
                near.SetParent(root);
                near.position = new Vector3(10, 0, 0);
                move = new GameObject("Rock").AddComponent<MoveSceneObjectHierarchy>();
                // Index 1 among the root's children is Group B.
                move.nearTragetId = 1;
                rock = move.transform;
                rock.SetParent(root);
                rock.position = new Vector3(3, 1, 2);
            }
            // The rock is re-parented under Group B and keeps its world position (3, 1, 2), so its
            // local position becomes (−7, 1, 2).
            Call(move, "Move");
            Assert.Same(near, rock.parent);
            Near(new Vector3(3, 1, 2), rock.position);
        }

        [Fact]
        public void ClearDataForgetsProgressSoTheNextLaunchStartsFresh()
        {
            // This test uses the full host so that clearing can be checked across a relaunch.
            Start(("money", 500), ("countWins", 3), ("tutorialShow", 1));
            Assert.Equal(500, PlayerData.instance.gold);
            PlayerData.instance.ClearData();
            Assert.False(PlayerPrefs.HasKey("money"));
            Assert.False(PlayerData.instance.tutorialShow);
            // Quitting after ClearData writes the cleared state, so the relaunch starts with 0
            // gold, 0 wins and no tutorial flag instead of the saved 500 gold.
            EngineLoop.Quit();
            Driver.Launch(prefsPath);
            Assert.Equal(0, PlayerData.instance.gold);
            Assert.Equal(0, PlayerData.instance.countWins);
            Assert.False(PlayerData.instance.tutorialShow);
        }

        [Fact]
        public void PoppupControllerTestShowFlashesTheEmptyPopup()
        {
            Bare();
            PoppupController controller;
            using (EngineLoop.Building())
            {
                controller = new GameObject("PoppupController").AddComponent<PoppupController>();
                controller.poppup = Popup();
                // The text is seeded with "old" to show that TestShow replaces it with an empty
                // message.
                controller.poppup.messageText.text = "old";
            }
            Frame();
            Call(controller, "TestShow");
            Assert.True(controller.poppup.poppupGO.activeSelf);
            Assert.Equal("", controller.poppup.messageText.text);
            // The empty popup is visible at once and hidden by 2.1 s.
            Wait(2.1f);
            Assert.False(controller.poppup.poppupGO.activeSelf);
        }
    }
}
