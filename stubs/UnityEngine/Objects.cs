// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject. Destroyed objects compare equal to null, as in the engine;
// Instantiate copies a whole hierarchy and points references inside it at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public string name
        {
            get { return this is Component c ? c.gameObject.objectName : objectName; }
            set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Uses the short type name, giving "Cube (GameObject)", whereas Unity prints the
        /// namespace-qualified name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj, float t = 0) => EngineLoop.Destroy(obj, t);
        [Obsolete] public static void DestroyObject(Object obj, float t = 0) => EngineLoop.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Marks the root of whatever object is passed in, whereas Unity warns and keeps
            // nothing when the object is not a root GameObject or a component on one.
            go.transform.root.gameObject.keptOnLoad = true;
        }

        /// <summary>
        /// Searches only the components of active, undestroyed GameObjects, so asking for
        /// GameObject or a ScriptableObject type finds nothing here, unlike Unity.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineLoop.objects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, false, Tuple.Create(position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Cloner.Clone(original, parent, false, Tuple.Create(position, rotation));
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool keptOnLoad;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            isAsset = EngineLoop.buildingAssets > 0;
            transform = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            EngineLoop.objects.Add(this);
            EngineLoop.pendingAwake.Add(this);
            foreach (Type t in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(t);
            }
            if (EngineLoop.building == 0)
            {
                EngineLoop.FlushAwake();
            }
        }

        public bool activeSelf => activeSelfValue;
        [Obsolete] public bool active => activeInHierarchy;
        public bool activeInHierarchy => !destroyed && !isAsset && activeSelfValue && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            List<GameObject> tree = transform.Tree().Select(t => t.gameObject).ToList();
            Dictionary<GameObject, bool> before = tree.ToDictionary(g => g, g => g.activeInHierarchy);
            activeSelfValue = value;
            if (isAsset || EngineLoop.building > 0)
            {
                return;
            }
            foreach (GameObject g in tree)
            {
                bool now = g.activeInHierarchy;
                if (now && !before[g])
                {
                    EngineLoop.Activate(g);
                }
                else if (!now && before[g])
                {
                    EngineLoop.Deactivate(g);
                }
            }
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return ReplaceTransform(type);
            }
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset && EngineLoop.building == 0 && activeInHierarchy)
            {
                EngineLoop.Wake(c);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component ReplaceTransform(Type type)
        {
            if (transform.GetType() == type)
            {
                return transform;
            }
            Transform old = transform, t = (Transform)Activator.CreateInstance(type);
            t.gameObject = this;
            t.CopyFrom(old);
            components[components.IndexOf(old)] = t;
            transform = t;
            return t;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !((Component)(object)c).destroyed);
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.Tree().Where(t => includeInactive || t.gameObject.activeInHierarchy || isAsset)
                .SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();

        /// <summary>
        /// Walks up from this object without checking whether each GameObject is active, whereas
        /// Unity by default returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is object; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c is object)
                {
                    return c;
                }
            }
            return default;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Always adds a BoxCollider and sets no mesh, whereas Unity gives each primitive its
            // built-in mesh and a fitting collider, such as a SphereCollider for a sphere.
            GameObject go = new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
            return go;
        }

        /// <summary>
        /// Compares whole names only, so a path such as "Parent/Child" finds nothing here, while
        /// Unity's Find treats slashes as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            EngineLoop.objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform => owner.transform;
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (awoken && !destroyed && gameObject.activeInHierarchy)
                {
                    EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, 0);
            return Coroutine.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(Coroutine routine) => EngineLoop.coroutines.ForEach(c => { if (c == routine) c.done = true; });
        public void StopCoroutine(IEnumerator routine) => EngineLoop.coroutines.ForEach(c => { if (c.owner == this && c.routine == routine) c.done = true; });
        public void StopCoroutine(string methodName) => EngineLoop.coroutines.ForEach(c => { if (c.owner == this && c.methodName == methodName) c.done = true; });
        public void StopAllCoroutines() => EngineLoop.coroutines.ForEach(c => { if (c.owner == this) c.done = true; });

        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.time + time });
    }

    /// <summary>Copies a hierarchy the way Instantiate does in the engine.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> pose)
        {
            if (original is ScriptableObject so)
            {
                return CopyScriptable(so);
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy;
            using (EngineLoop.Building())
            {
                copy = CopyTree(source.transform, map).gameObject;
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
                copy.name = source.name + "(Clone)";
                if (parent is object)
                {
                    copy.transform.SetParent(parent, worldStays);
                }
                if (pose is object)
                {
                    copy.transform.position = pose.Item1;
                    copy.transform.rotation = pose.Item2;
                }
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static Transform CopyTree(Transform t, Dictionary<object, object> map)
        {
            GameObject src = t.gameObject;
            var go = new GameObject(src.name, t is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.activeSelfValue = src.activeSelfValue;
            go.layer = src.layer;
            go.tag = src.tag;
            go.transform.CopyFrom(t);
            map[src] = go;
            map[t] = go.transform;
            foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                if (n is Behaviour b)
                {
                    b.enabledValue = ((Behaviour)c).enabledValue;
                }
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in t.children.ToList())
            {
                CopyTree(child, map).SetParent(go.transform, false);
            }
            return go.transform;
        }

        static ScriptableObject CopyScriptable(ScriptableObject so)
        {
            var n = (ScriptableObject)Activator.CreateInstance(so.GetType());
            CopyFields(so, n, new Dictionary<object, object>());
            n.name = so.name + "(Clone)";
            return n;
        }

        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t is object && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool stand = t.Assembly == engineAssembly;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || stand;
                    if (serialized && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, Map(f.GetValue(from), map));
            }
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value is null)
            {
                return null;
            }
            if (value is Object)
            {
                return map.TryGetValue(value, out object mapped) ? mapped : value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Map(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(Map(item, map));
                }
                return list;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(string).Assembly)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}
