// Stand-in for UnityEngine, the Unity engine, which can't be had here. A plain engine with no
// rendering: objects and components with Unity's life cycle, frames, scene loading, transforms,
// game time, key input, PlayerPrefs kept in a file, Resources, JsonUtility, sound that prints the
// clips it starts, and the Android bridge that prints the activity it would open. It holds only
// the members that the scripts in src/ and the start in example/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        [NonSerialized] internal bool destroyed, dying;
        internal virtual bool Dead => destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.Dead, bn = b is null || b.Dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        // Takes effect at the end of the frame; till then the object stays in its parent.
        public static void Destroy(Object o)
        {
            GameObject g = o is Component c ? c.gameObject : (GameObject)o;
            g.dying = true;
            Engine.dying.Add(g);
        }
        public static void DontDestroyOnLoad(Object o) => (o is Component c ? c.gameObject : (GameObject)o).persistent = true;
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, persistent;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
        }
        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }
        /// <summary>
        /// When the object is active, only Awake runs here; Unity also calls OnEnable. This stub
        /// never calls OnEnable or OnDisable.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour m && activeInHierarchy) Engine.Awake(m);
            return c;
        }
        // Active objects only, as in Unity.
        public static GameObject Find(string name) => Engine.Walk().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal override bool Dead => gameObject.destroyed;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            // The owner's active state is not checked here, unlike Unity, which refuses to start a
            // coroutine on an inactive object. A routine started from Start or Update is stepped
            // again in the same frame's coroutine pass; in Unity, a yield of null waits for the
            // next frame.
            if (routine.MoveNext()) Engine.coroutines.Add(c);
            return c;
        }
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => parentT;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        // World position: the parent's position plus the parent's scale times the local one.
        public Vector3 position
        {
            // Rotation is left out here. In Unity, a rotated parent also turns the local offset.
            get => parentT is null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
            set
            {
                if (parentT is null) { localPosition = value; return; }
                Vector3 s = parentT.lossyScale, d = value - parentT.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }
        // Keeps the world position, as Unity's SetParent does by default.
        public void SetParent(Transform p)
        {
            Vector3 world = position;
            Attach(p);
            position = world;
            if (gameObject.activeInHierarchy) Engine.Activate(gameObject);
        }
        /// <summary>
        /// A null parent is not handled here. In Unity, SetParent(null) makes the object a root.
        /// </summary>
        internal void Attach(Transform p)
        {
            if (parentT is null) Engine.roots.Remove(gameObject); else parentT.children.Remove(this);
            parentT = p;
            p.children.Add(this);
        }
    }

    // The player loop: scenes, frames, life cycle, Invoke and coroutines.
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> dying = new List<GameObject>();
        internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static AsyncOperation loading;
        static int loadingIndex;
        static bool building;

        public static void Register(int buildIndex, Action build) => scenes[buildIndex] = build;

        // A new play session: every object of the last one destroyed, time 0, PlayerPrefs read
        // again from the working directory.
        public static void Reset()
        {
            foreach (GameObject g in roots.ToList()) DestroyNow(g);
            dying.Clear(); invokes.Clear(); coroutines.Clear(); scenes.Clear();
            loading = null;
            Time.time = 0;
            Input.down.Clear();
            Application.quit = false;
            PlayerPrefs.values = null;
            DG.Tweening.DOTween.Reset();
            GoogleMobileAdsDemoScript.Instance = new GoogleMobileAdsDemoScript();
        }

        internal static AsyncOperation Load(int buildIndex)
        {
            loadingIndex = buildIndex;
            return loading = new AsyncOperation();
        }

        public static void Frame()
        {
            if (loading != null) LoadNow();
            List<MonoBehaviour> all = Walk().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour m in all)
                if (!m.started && Live(m)) { m.started = true; Call(m, "Start"); }
            foreach (MonoBehaviour m in all)
                if (m.started && Live(m)) Call(m, "Update");
            foreach (var i in invokes.ToList())
            {
                if (i.at > Time.time) continue;
                invokes.Remove(i);
                if (i.owner == null) continue;
                MethodInfo mi = i.owner.GetType().GetMethod(i.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (mi == null || mi.GetParameters().Length > 0)
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else mi.Invoke(i.owner, null);
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (c.routine.Current is AsyncOperation op && !op.isDone) continue;
                if (!c.routine.MoveNext()) coroutines.Remove(c);
            }
            foreach (GameObject g in dying.ToList()) DestroyNow(g);
            dying.Clear();
            PlayerPrefs.Save();
            Input.down.Clear();
            Time.time += Time.deltaTime;
        }

        static void LoadNow()
        {
            foreach (GameObject g in roots.Where(g => !g.persistent).ToList()) DestroyNow(g);
            int first = roots.Count;
            building = true;
            scenes[loadingIndex]();
            building = false;
            foreach (GameObject g in roots.Skip(first).ToList()) Activate(g);
            loading.isDone = true;
            loading = null;
        }

        static bool Live(MonoBehaviour m)
        {
            if (m.Dead || !m.enabled || !m.gameObject.activeInHierarchy) return false;
            for (Transform t = m.transform; t != null; t = t.parent) if (t.gameObject.dying) return false;
            return true;
        }

        static void Call(MonoBehaviour m, string name)
        {
            Type type = m.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo mi))
                methods[(type, name)] = mi = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            mi?.Invoke(m, null);
        }

        internal static void Awake(MonoBehaviour m)
        {
            if (building || m.awoken || m.gameObject.dying) return;
            m.awoken = true;
            Call(m, "Awake");
        }

        // Awake for each component that has just become active in the hierarchy.
        internal static void Activate(GameObject g)
        {
            if (building || !g.activeInHierarchy) return;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Awake(m);
            foreach (Transform t in g.transform.children.ToList()) Activate(t.gameObject);
        }

        // Active objects in scene order, parents before children. Lazy: a caller that changes the
        // hierarchy while it walks takes a copy first.
        public static IEnumerable<GameObject> Walk()
        {
            foreach (GameObject r in roots)
                foreach (GameObject g in Walk(r)) yield return g;
        }
        static IEnumerable<GameObject> Walk(GameObject g)
        {
            if (!g.active) yield break;
            yield return g;
            foreach (Transform t in g.transform.children)
                foreach (GameObject c in Walk(t.gameObject)) yield return c;
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform t in g.transform.children.ToList()) DestroyNow(t.gameObject);
            g.destroyed = true;
            if (g.transform.parent is null) roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
        }

        // Copies the whole hierarchy with its components; every reference that pointed inside the
        // original points at the copy's own counterpart.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            void Plan(GameObject g)
            {
                map[g] = RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
                foreach (Component c in g.components) map[c] = RuntimeHelpers.GetUninitializedObject(c.GetType());
                foreach (Transform t in g.transform.children) Plan(t.gameObject);
            }
            Plan(original);
            foreach (KeyValuePair<object, object> p in map.ToList()) CopyFields(p.Key, p.Value, map);
            GameObject copy = (GameObject)map[original];
            copy.name = original.name + "(Clone)";
            copy.persistent = false;
            copy.transform.parentT = parent;
            parent.children.Add(copy.transform);
            Activate(copy);
            return copy;
        }
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }
        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            Type type = v.GetType();
            if (v is Object || v is string || v is Delegate || type.IsValueType) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object o in list) copy.Add(CloneValue(o, map));
                return copy;
            }
            object clone = RuntimeHelpers.GetUninitializedObject(type);
            map[v] = clone;
            CopyFields(v, clone, map);
            return clone;
        }
    }

    public class AsyncOperation
    {
        public bool isDone;
    }

    /// <summary>
    /// Yielded here, it waits like any other value until the next coroutine pass. Unity resumes it
    /// at the end of the same frame.
    /// </summary>
    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        // The top value is excluded, as in Unity's int Range.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // Game time: a fixed step a frame.
    public static class Time
    {
        public static float time;
        public static float deltaTime = 1f / 30;
    }

    // Escape is Android's back key.
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        // A key pressed now reads as down until the end of this frame.
        public static void Press(KeyCode key) => down.Add(key);
    }

    // Kept in a file in the working directory, written at the end of a frame when changed.
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        internal static Dictionary<string, int> values;
        static bool changed;
        static Dictionary<string, int> Values => values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) { Values[key] = value; changed = true; }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        internal static void Save()
        {
            if (!changed) return;
            File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
            changed = false;
        }
    }

    public class TextAsset : Object
    {
        public string text;
        public override string ToString() => text;
    }

    // Reads from the Resources folder beside the program; the path leaves out the extension.
    public static class Resources
    {
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Any file found comes back as a TextAsset here. Unity loads an asset of the file's
            // own type.
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class Application
    {
        public static bool quit;
        /// <summary>
        /// The program keeps running here, and only the flag and the printed line mark the quit. In
        /// Unity the player closes.
        /// </summary>
        public static void Quit() { Console.WriteLine("application: quit"); quit = true; }
        public static void OpenURL(string url) => Console.WriteLine("application: open " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    // Nothing is drawn, so screen points are world points.
    public class Camera : Behaviour
    {
        /// <summary>
        /// This is always the same camera, with no object behind it. Unity looks up the enabled
        /// camera tagged MainCamera and may give null.
        /// </summary>
        public static Camera main { get; } = new Camera();
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    // The sound device: prints each clip that starts.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        /// <summary>
        /// Once set, this stays true even after a non-looping clip's length has passed. In Unity it
        /// turns false when such a clip ends.
        /// </summary>
        public bool isPlaying;
        public void Play() { isPlaying = true; Console.WriteLine("sound: " + clip?.name); }
        public void Pause() { isPlaying = false; Console.WriteLine("sound: " + clip?.name + " paused"); }
        public void UnPause() { isPlaying = clip != null; Console.WriteLine("sound: " + clip?.name + " resumed"); }
        public void Stop() => isPlaying = false;
    }

    // The Android device: records the intent's parts and prints the activity it would open.
    public class AndroidJavaObject
    {
        static readonly Dictionary<string, string> constants = new Dictionary<string, string>
        {
            ["ACTION_SEND"] = "android.intent.action.SEND",
            ["EXTRA_SUBJECT"] = "android.intent.extra.SUBJECT",
            ["EXTRA_TEXT"] = "android.intent.extra.TEXT",
        };
        readonly string className;
        string action, type, title;
        AndroidJavaObject target;
        readonly List<string> extras = new List<string>();

        public AndroidJavaObject(string className) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "setAction") action = (string)args[0];
            else if (methodName == "setType") type = (string)args[0];
            else if (methodName == "putExtra") extras.Add(args[0] + "=" + args[1]);
            return (T)(object)this;
        }
        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity")
            {
                AndroidJavaObject i = (AndroidJavaObject)args[0], inner = i.target ?? i;
                Console.WriteLine($"android: {className} starts {(i.target != null ? "chooser \"" + i.title + "\" for " : "")}{inner.action} {inner.type} {string.Join(" ", inner.extras)}");
            }
        }
        public T GetStatic<T>(string fieldName) =>
            fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject("android.app.Activity") : (T)(object)constants[fieldName];
        /// <summary>
        /// Any static call builds a chooser from its two arguments, whatever the method's name.
        /// Unity calls the named Java method.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args) =>
            (T)(object)new AndroidJavaObject(className) { target = (AndroidJavaObject)args[0], title = (string)args[1], action = "android.intent.action.CHOOSER" };
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // A wiring made in the scene: carried over by Instantiate, its target pointed at the copy.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public Action<Object> call;
    }

    public class UnityEvent
    {
        public List<PersistentCall> persistent = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> listeners;

        public void AddListener(UnityAction call) => (listeners ??= new List<UnityAction>()).Add(call);
        public void AddPersistentListener<T>(T target, Action<T> call) where T : Object =>
            persistent.Add(new PersistentCall { target = target, call = o => call((T)o) });
        public void Invoke()
        {
            foreach (PersistentCall p in persistent.ToList()) p.call(p.target);
            if (listeners != null) foreach (UnityAction a in listeners.ToList()) a();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // On the next frame the scene's objects go, except those kept across loads, and the scene
        // registered under that build index is built.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);
    }
}
