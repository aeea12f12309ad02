// Stand-in for the Unity engine's services: scenes (built by the host from registered builders),
// PlayerPrefs (a plain key/value file), Input (set by the host), Debug, Application, Screen,
// Resources and layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Fixed at false in this stub; Unity reports true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static TextWriter writer = Console.Error;
        internal static int errorCount;

        public static void Log(object message) => writer.WriteLine(message);
        public static void LogWarning(object message) => writer.WriteLine("warning: " + message);

        public static void LogError(object message)
        {
            errorCount++;
            writer.WriteLine("error: " + message);
        }

        public static void LogException(Exception exception)
        {
            errorCount++;
            writer.WriteLine("exception: " + exception);
        }

        /// <summary>
        /// The empty body draws nothing, whereas Unity draws the line in the Scene view for the
        /// given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Application
    {
        public static string identifier = "com.stand.in.battlegame";
        public static int loadedLevel => SceneManager.sceneNames.IndexOf(SceneManager.GetActiveScene().name);

        /// <summary>The stand-in opens nothing: it prints the address.</summary>
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);

        [Obsolete] public static void LoadLevel(int index) => SceneManager.LoadScene(SceneManager.sceneNames[index]);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes that only the host changes; Unity reports the real size of the window or
        /// display.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class PlayerPrefs
    {
        /// <summary>The file Save writes and the first read loads.</summary>
        public static string path = "playerprefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values()
        {
            if (values is null)
            {
                values = new Dictionary<string, int>();
                if (File.Exists(path))
                {
                    foreach (string[] kv in File.ReadAllLines(path).Select(l => l.Split('=')).Where(kv => kv.Length == 2))
                    {
                        values[kv[0]] = int.Parse(kv[1]);
                    }
                }
            }
            return values;
        }

        /// <summary>Forgets what was read, so the next read loads the file again (a new launch).</summary>
        public static void Reload() => values = null;

        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values()[key] = value;
        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static void DeleteAll() => Values().Clear();
        public static void Save() => File.WriteAllLines(path, Values().Select(kv => kv.Key + "=" + kv.Value));
    }

    public static class Resources
    {
        /// <summary>Assets by path, registered by the host as the Resources folder holds them.</summary>
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
    }

    public struct LayerMask
    {
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Bot", "BotPlane", "DestroyedBot", "Terrain", "SpawnZone", "Obstacle"
        };

        public int value;
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>Input as the host sets it: the pointer, its left button, touches, scroll and named axes.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static Vector2 scroll;
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool wasHeld, down, up;

        public static Vector2 mouseScrollDelta { get; private set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Buttons other than 0 always report false here, unlike Unity, where 1 and 2 are the right
        /// and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        /// <summary>
        /// An axis the host has not set reads as 0 in this stub, while Unity throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        internal static void BeginFrame()
        {
            down = mouseHeld && !wasHeld;
            up = !mouseHeld && wasHeld;
            wasHeld = mouseHeld;
            mouseScrollDelta = scroll;
            scroll = Vector2.zero;
        }

        internal static void Reset()
        {
            mouseHeld = wasHeld = down = up = false;
            scroll = Vector2.zero;
            touches.Clear();
            axes.Clear();
        }
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor;
        public static bool fog;
        public static Material skybox;
    }

    public sealed class AsyncOperation
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The scenes the host registers, by name, in build order.</summary>
        public static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static string active = "";
        static string pending;

        /// <summary>Seconds of real time an asynchronous load takes to reach 0.9.</summary>
        public static float asyncLoadSeconds = 0.5f;

        public static void Register(string name, Action build)
        {
            if (!sceneNames.Contains(name))
            {
                sceneNames.Add(name);
            }
            builders[name] = build;
        }

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            loading.Add(op);
            return op;
        }

        internal static void LoadPending()
        {
            foreach (AsyncOperation op in loading.ToList())
            {
                op.progress = Math.Min(0.9f, op.progress + 0.9f * Time.unscaledDeltaTime / asyncLoadSeconds);
                if (op.progress >= 0.9f)
                {
                    loading.Remove(op);
                    op.isDone = true;
                    op.progress = 1;
                    pending = op.sceneName;
                }
            }
            if (pending is null)
            {
                return;
            }
            string name = pending;
            pending = null;
            foreach (GameObject g in EngineLoop.objects.Where(g => !g.isAsset && g.transform.parent is null && !g.keptOnLoad).ToList())
            {
                EngineLoop.DestroyNow(g);
            }
            active = name;
            using (EngineLoop.Building())
            {
                builders[name]();
            }
        }
    }
}
