// The host's frame loop and the player's commands: look, click, tap, drag, pinch, scroll, wait.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Runs the engine loop in fixed frames of step seconds and plays the player's input by writing
    /// Input's mouse, touch, axis and scroll fields between those frames, so each command reaches
    /// the game as whole frames. Launch clears engine state, tweens, art and loaded assets,
    /// rebuilds GameData and reloads prefs, then registers the three scenes and loads "menu".
    /// GameData comes first because the scene builders read its arrays. Command splits a typed line
    /// into words and hands it to the other methods. Look reports the texts, buttons and units on
    /// screen as one plain line each.
    /// </summary>
    public static class Driver
    {
        /// <summary>Seconds of real time one frame takes.</summary>
        public static float step = 1f / 30;

        /// <summary>Starts a run as a launch does: registers the scenes and loads "menu".</summary>
        public static void Launch(string prefsPath)
        {
            // Teardown comes before the rebuild: GameData.Build has to run before any scene is
            // built, because MenuScene.Build hands its arrays to PlayerData.
            EngineLoop.Reset();
            DOTween.KillAll();
            Ui.ClearArt();
            Resources.assets.Clear();
            GameData.Build();
            PlayerPrefs.path = prefsPath;
            PlayerPrefs.Reload();
            SceneManager.Register("menu", MenuScene.Build);
            SceneManager.Register("loading", LoadingScene.Build);
            SceneManager.Register("game", GameScene.Build);
            // After "menu" loads, a 0.1 s wait (three frames) lets that scene run its first frames
            // before the caller acts.
            SceneManager.LoadScene("menu");
            Wait(0.1f);
        }

        /// <summary>
        /// The frame count is seconds/step rounded up, less 1e-4 so float error adds no frame: 0.1
        /// s at 1/30 comes to about 3.0000001, which gives 3 and not 4. At least one frame always
        /// runs, even for zero or negative seconds.
        /// </summary>
        public static void Wait(float seconds)
        {
            for (int i = 0, n = Math.Max(1, (int)Math.Ceiling(seconds / step - 1e-4)); i < n; i++)
            {
                EngineLoop.Step(step);
            }
        }

        /// <summary>Runs frames until the condition holds or the seconds run out; tells whether it held.</summary>
        public static bool WaitUntil(Func<bool> condition, float seconds)
        {
            // The condition is checked before each frame and once more when time runs out, so a
            // condition that already holds costs no frame. With seconds at zero or below, no frame
            // runs and only the last check decides.
            for (float t = 0; t < seconds; t += step)
            {
                if (condition())
                {
                    return true;
                }
                EngineLoop.Step(step);
            }
            return condition();
        }

        /// <summary>
        /// Only an active and enabled button counts; if several share the name, the first one
        /// FindObjectsOfType returns is used.
        /// </summary>
        public static Button FindButton(string name) =>
            UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.isActiveAndEnabled);

        /// <summary>Clicks the shown button of that name; a hidden or non-interactable one is refused.</summary>
        public static string Click(string name)
        {
            // A missing button costs no frame. A found one gets exactly one frame after Press,
            // whether or not the press was taken.
            Button b = FindButton(name);
            if (b is null)
            {
                return "no button shown: " + name;
            }
            bool pressed = b.Press();
            EngineLoop.Step(step);
            return pressed ? "clicked " + name : "refused: " + name + " is not interactable";
        }

        public static void Tap(float x, float y)
        {
            // Press and release fall in separate frames, so the game sees the mouse held for one
            // frame and then up, at the same spot.
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseHeld = true;
            EngineLoop.Step(step);
            Input.mouseHeld = false;
            EngineLoop.Step(step);
        }

        public static void Drag(float h, float v, float seconds)
        {
            // The keyboard and touch axis names get the same values, so code that reads either set
            // sees the drag.
            foreach (string axis in new[] { "Horizontal", "HorizontalTouch" })
            {
                Input.axes[axis] = h;
            }
            foreach (string axis in new[] { "Vertical", "VerticalTouch" })
            {
                Input.axes[axis] = v;
            }
            Input.mouseHeld = true;
            // Rounding works as in Wait: "drag 1 0 0.5" runs 15 frames and moves the pointer 10 px
            // a frame, 150 px to the right unless the screen edge stops it.
            for (int i = 0, n = Math.Max(1, (int)Math.Ceiling(seconds / step - 1e-4)); i < n; i++)
            {
                // The finger moves with the drag, a few pixels a frame, and stays on the screen.
                Vector3 p = Input.mousePosition + new Vector3(h, v, 0) * 10;
                Input.mousePosition = new Vector3(Mathf.Clamp(p.x, 0, Screen.width), Mathf.Clamp(p.y, 0, Screen.height), 0);
                EngineLoop.Step(step);
            }
            // Releasing the mouse, clearing every axis and running one more frame end the drag, so
            // the next command starts with no axis set.
            Input.mouseHeld = false;
            Input.axes.Clear();
            EngineLoop.Step(step);
        }

        /// <summary>Two touches either side of the screen centre move apart by d pixels in all (negative: together) over half a second.</summary>
        public static void Pinch(float d)
        {
            // half is each touch's offset from the centre. For a negative d it starts at 50 +
            // |d|/2, so after 15 visible moves of d/30 each touch ends 50 px from the centre and
            // the two never cross. For d = -100, half starts at 100 and ends at 50.
            Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f), half = new Vector2(50 + Math.Max(0, -d / 2), 0);
            Vector2 move = new Vector2(d / 2 / 15, 0), delta = Vector2.zero;
            Input.mouseHeld = true;
            // Sixteen frames run. The first reports zero delta and each later one reports d/30,
            // with the left touch moving the opposite way. The mouse follows the left touch, so
            // code that reads the mouse sees it held there.
            for (int i = 0; i <= 15; i++)
            {
                Input.touches.Clear();
                Input.touches.Add(new Touch { position = centre - half, deltaPosition = delta * -1 });
                Input.touches.Add(new Touch { position = centre + half, deltaPosition = delta });
                Input.mousePosition = centre - half;
                EngineLoop.Step(step);
                half += move;
                delta = move;
            }
            // The touches are cleared and the mouse released before one last frame, so the pinch
            // is over before the call returns.
            Input.touches.Clear();
            Input.mouseHeld = false;
            EngineLoop.Step(step);
        }

        public static void Scroll(float n)
        {
            // The scroll value is set before the 0.1 s wait, so it is in place for those three
            // frames.
            Input.scroll = new Vector2(0, n);
            Wait(0.1f);
        }

        /// <summary>What the screen shows: texts, buttons and units.</summary>
        public static string Look()
        {
            var s = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
            // A text whose parent holds a Button is left out here because it shows up below as
            // that button's label. Disabled and empty texts are skipped.
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != "" && !(t.transform.parent?.GetComponent<Button>() is object)))
            {
                s.Append("text ").Append(t.name).Append(": ").Append(t.text).Append('\n');
            }
            foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.enabled))
            {
                // The label is added in quotes only when it exists and differs from the button's
                // name.
                string label = b.GetComponentInChildren<Text>()?.text;
                s.Append("button ").Append(b.name).Append(label is null || label == b.name ? "" : " \"" + label + "\"")
                    .Append(b.interactable ? "" : " (not interactable)").Append('\n');
            }
            foreach (Bot bot in UnityEngine.Object.FindObjectsOfType<Bot>().Where(b => b.enabled))
            {
                // With no main camera a unit is listed at 0 0. The invariant culture keeps a dot
                // as the decimal mark, and armor keeps at most one decimal, so 87.25 prints as
                // 87.3.
                Vector3 p = Camera.main ? Camera.main.WorldToScreenPoint(bot.transform.position) : Vector3.zero;
                s.Append(string.Format(CultureInfo.InvariantCulture, "unit {0} side {1} {2} armor {3:0.#} at {4:0} {5:0}\n",
                    bot.name, bot.teamId, bot.botType, bot.curArmor, p.x, p.y));
            }
            return s.ToString();
        }

        /// <summary>Runs one typed command and gives what it prints.</summary>
        public static string Command(string line)
        {
            // Words are split on runs of spaces, and f(i) parses word i in the invariant culture,
            // so "0.5" reads the same under any locale.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Func<int, float> f = i => float.Parse(w[i], CultureInfo.InvariantCulture);
            try
            {
                // A blank line has no first word and gets an empty answer; an unknown first word
                // gets the help text.
                switch (w.FirstOrDefault())
                {
                    case "look": return Look();
                    // The rest of the line is joined back together, so a button name with spaces
                    // can be clicked.
                    case "click": return Click(string.Join(" ", w.Skip(1)));
                    case "tap": Tap(f(1), f(2)); return "tapped";
                    case "drag": Drag(f(1), f(2), f(3)); return "dragged";
                    case "pinch": Pinch(f(1)); return "pinched";
                    case "scroll": Scroll(f(1)); return "scrolled";
                    case "wait": Wait(f(1)); return "waited";
                    case null: return "";
                    default: return "commands: look, click NAME, tap X Y, drag H V SECONDS, pinch D, scroll N, wait SECONDS, quit";
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
            {
                // A missing number (index past the last word) or one that won't parse is caught
                // here. Arguments are evaluated before the call, so no frame of that command has
                // run.
                return "bad command: " + line;
            }
        }
    }
}
