// Stand-in for the Unity player loop: the registry of live objects, the lifecycle calls (Awake,
// OnEnable, Start, Update, coroutines, LateUpdate, OnDisable, OnDestroy), fixed frames, deferred
// destruction and scene loads. The console player (stubs/Player) drives it one frame at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> _live = new List<GameObject>();
        private static readonly List<Behaviour> _toStart = new List<Behaviour>();
        private static readonly List<(Object obj, float at)> _toDestroy = new List<(Object, float)>();
        private static string _sceneToLoad;

        /// <summary>The frame length that the player runs (1/30 s).</summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>Where scenes are read from (the player's Scenes folder).</summary>
        public static string ScenesFolder = "Scenes";

        /// <summary>Set by Application.Quit; the player ends when it is.</summary>
        public static bool QuitRequested;

        internal static void Register(GameObject go) { _live.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects() { return _live.Where(g => !g._destroyed).ToList(); }

        /// <summary>The root objects, in creation order.</summary>
        public static IEnumerable<GameObject> Roots() { return LiveObjects().Where(g => g.transform.parent == null); }

        /// <summary>Awake (once), then OnEnable, for a component of an active object; Start waits for the next frame.</summary>
        internal static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c._destroyed) return;
            if (!b._awoken)
            {
                b._awoken = true;
                if (b is MonoBehaviour) Messages.Call(b, "Awake", null, false);
            }
            if (b._enabled && !b._onEnableCalled && !c._destroyed && c.gameObject.activeInHierarchy)
            {
                b._onEnableCalled = true;
                if (b is MonoBehaviour) Messages.Call(b, "OnEnable", null, false);
                if (!b._started && !_toStart.Contains(b)) _toStart.Add(b);
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b._onEnableCalled) return;
            b._onEnableCalled = false;
            if (b is MonoBehaviour) Messages.Call(b, "OnDisable", null, false);
        }

        /// <summary>An object (and its subtree) became active in the hierarchy: wake what is not awake yet.</summary>
        internal static void Activate(GameObject root)
        {
            List<GameObject> tree = GameObject.Descendants(root, false).ToList();
            foreach (GameObject g in tree)
            {
                foreach (Component c in g._components.ToList())
                {
                    if (g.activeInHierarchy) Wake(c);
                }
            }
        }

        /// <summary>An object (and its subtree) became inactive: OnDisable, and its coroutines stop.</summary>
        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject g in GameObject.Descendants(root, true).ToList())
            {
                foreach (Component c in g._components.ToList())
                {
                    if (c is Behaviour b) Disable(b);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is GameObject go)
            {
                // Destroying a template object is silently dropped, where Unity logs an error
                // rather than destroy an asset.
                if (go._isTemplate) return;
            }
            _toDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in GameObject.Descendants(go, true).Reverse().ToList()) DestroyOne(g);
                if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    if (c.gameObject.activeInHierarchy) Disable(b);
                    if (b._awoken && b is MonoBehaviour) Messages.Call(b, "OnDestroy", null, false);
                }
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                c._destroyed = true;
                c.gameObject._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void DestroyOne(GameObject g)
        {
            bool active = g.activeInHierarchy;
            foreach (Component c in g._components.ToList())
            {
                if (c is Behaviour b)
                {
                    if (active) Disable(b);
                    if (b._awoken && b is MonoBehaviour) Messages.Call(b, "OnDestroy", null, false);
                }
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (Component c in g._components) c._destroyed = true;
            g._destroyed = true;
            _live.Remove(g);
        }

        public static void LoadScene(string name)
        {
            _sceneToLoad = name;
        }

        /// <summary>Runs one frame: physics, Start, Update, coroutines, LateUpdate, input reset, destruction, scene load.</summary>
        public static void Frame()
        {
            // Every frame advances time by exactly FrameTime, where Unity measures each frame's
            // real duration.
            Time.Advance(FrameTime);
            // Start comes before the frame's physics, as in Unity's player loop.
            StartPending();
            // One physics step per frame using the frame's delta, whereas Unity steps physics by
            // its fixed timestep, zero or more times per frame.
            Physics2D.Simulate(Time.deltaTime);

            List<MonoBehaviour> scripts = Running();
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb._started && mb.isActiveAndEnabled && !mb._destroyed) Messages.Call(mb, "Update", null, false);
            }
            foreach (MonoBehaviour mb in Running())
            {
                foreach (Coroutine c in mb._coroutines.ToList())
                {
                    if (!c.finished && !mb._destroyed && mb.gameObject.activeInHierarchy && c.Ready()) c.Step();
                }
            }
            foreach (MonoBehaviour mb in Running())
            {
                if (mb._started && mb.isActiveAndEnabled && !mb._destroyed) Messages.Call(mb, "LateUpdate", null, false);
            }

            Input.EndFrame();

            List<(Object obj, float at)> due = _toDestroy.Where(d => d.at <= Time.time).ToList();
            foreach (var d in due)
            {
                _toDestroy.Remove(d);
                DestroyNow(d.obj);
            }

            if (_sceneToLoad != null)
            {
                string scene = _sceneToLoad;
                _sceneToLoad = null;
                SwapScene(scene);
            }
        }

        /// <summary>Start for every component waiting for it: the frame's first step, and before the player's input (taps reach scripts in Update, after Start).</summary>
        public static void StartPending()
        {
            while (_toStart.Count > 0)
            {
                List<Behaviour> starting = _toStart.ToList();
                _toStart.Clear();
                foreach (Behaviour b in starting)
                {
                    if (b._destroyed || b._started || !b.isActiveAndEnabled) continue;
                    b._started = true;
                    if (b is MonoBehaviour) Messages.Call(b, "Start", null, false);
                }
            }
        }

        private static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in _live.ToList())
            {
                if (g._destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g._components.ToList())
                {
                    if (c is MonoBehaviour mb) list.Add(mb);
                }
            }
            return list;
        }

        private static void SwapScene(string name)
        {
            string file = Path.Combine(ScenesFolder, name + ".json");
            if (!File.Exists(file))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (GameObject root in Roots().ToList())
            {
                if (!root._dontDestroyOnLoad) DestroyNow(root);
            }
            AssetLoader.LoadScene(file);
        }
    }

    /// <summary>Copies an object tree as Instantiate does.</summary>
    internal static class Cloner
    {
        public static GameObject Clone(GameObject source, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map, true);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) Serialization.CopyFields(from, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            Engine.Register(copy);
            foreach (GameObject g in GameObject.Descendants(copy, true).Skip(1)) Engine.Register(g);
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, bool root)
        {
            GameObject copy = new GameObject(source.name, true);
            copy._isTemplate = false;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy._activeSelf = source._activeSelf;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n._gameObject = copy;
                copy._components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, false);
                childCopy.transform._parent = copy.transform;
                copy.transform._children.Add(childCopy.transform);
            }
            return copy;
        }
    }

    /// <summary>What Unity's serializer does to a script's fields: which are serialized, never-null defaults, copies.</summary>
    internal static class Serialization
    {
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.IsSerializable
                && !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>Arrays, lists, strings and [Serializable] classes are never null, as Unity's serializer leaves them.</summary>
        public static void FillEmptyFields(object target)
        {
            FillEmptyFields(target, 0);
        }

        private static void FillEmptyFields(object target, int depth)
        {
            // Nested filling stops after five levels (depths 0 to 4), while Unity's serializer
            // goes down ten levels.
            if (depth > 4) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (IsSerializableClass(t) && t != target.GetType())
                {
                    value = Activator.CreateInstance(t);
                    FillEmptyFields(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        public static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
            if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (object item in (System.Collections.IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (t.IsClass && t != typeof(string) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
