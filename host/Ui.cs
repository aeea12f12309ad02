// Small builders the host's scenes use to make objects the way the engine's editor would:
// UI panels, texts, images and buttons, world boxes, and blank placeholder art.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class Ui
    {
        static readonly Dictionary<string, Object> art = new Dictionary<string, Object>();

        /// <summary>Placeholder art: one blank asset per name and type for the whole run.</summary>
        public static T Art<T>(string name) where T : Object, new()
        {
            string key = typeof(T).Name + "/" + name;
            if (!art.TryGetValue(key, out Object o))
            {
                art[key] = o = new T { name = name };
            }
            return (T)o;
        }

        public static void ClearArt() => art.Clear();

        public static GameObject Panel(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component => Panel(name, parent).AddComponent<T>();

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent) => Add<Image>(name, parent);

        /// <summary>A button with an Image and a child label, wired to onClick as a scene wires it.</summary>
        public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = null)
        {
            GameObject go = Panel(name, parent);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            Text(name + " Label", go.transform, label ?? name);
            if (onClick != null)
            {
                b.onClick.AddListener(onClick);
            }
            return b;
        }

        /// <summary>A world object with a box collider on the given layer.</summary>
        public static BoxCollider Box(string name, Transform parent, Vector3 position, Vector3 size, string layer = "Default", bool trigger = false)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            go.layer = LayerMask.NameToLayer(layer);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }
    }
}
