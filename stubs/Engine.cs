// Stand-in for the Unity engine (UnityEngine): objects, components, the frame loop and scene
// loading. Not Unity: a plain replacement written from what the game's scripts call, so that they
// run here. The host (example/ and tests/) builds the scenes and calls Engine.Frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, which points references inside the copied hierarchy at the copies,
            // this copy comes from MemberwiseClone. Its fields, arrays included, still point at
            // the original's objects and children.
            GameObject clone = original.Clone(null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>Host side, as in Unity: the live components of a type on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        /// <summary>Host side: a new object in the open scene; a RectTransform among the types makes a UI object.</summary>
        public GameObject(string name, params System.Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (System.Type type in types.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, value);
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T && !c.destroyed);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(System.Type type) => Attach((Component)System.Activator.CreateInstance(type));
        public bool CompareTag(string value) => tag == value;

        /// <summary>Calls the method on every script of this object, as Unity's messages do.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no script has does nothing here. With Unity's default, SendMessage
            // logs a no-receiver error.
            foreach (Component c in components.ToArray())
                Engine.Call(c, methodName, value);
        }

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, active = active };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component c in components.Where(c => !(c is Transform)))
                copy.Attach(c.Copy());
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public bool CompareTag(string value) => gameObject.CompareTag(value);

        internal Component Copy()
        {
            var c = (Component)MemberwiseClone();
            c.awoken = c.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });
        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
    }

    public class HideInInspector : System.Attribute { }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// The frame loop, as Unity runs it, and the open scene. Host side: Open, Frame, scenesInBuild.
    /// </summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float since;
            public int frame;
        }

        /// <summary>The build settings' scene list: build index to scene name.</summary>
        public static string[] scenesInBuild = { };
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        static AsyncOperation loading;
        static string loadingScene;
        internal static SceneManagement.Scene activeScene;

        /// <summary>Host side: starts play on a new empty scene of that name, at time 0.</summary>
        public static void Open(string sceneName)
        {
            Swap(sceneName);
            Time.time = 0;
            Time.timeScale = 1;
        }

        /// <summary>Runs one frame of deltaTime real seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<Component> all = objects.SelectMany(o => o.components).ToList();
            // Awake and OnEnable wait for the next Frame here. Unity calls Awake at once when an
            // active object or component is created or instantiated.
            foreach (Component c in all.Where(c => !c.awoken && !c.destroyed && c.gameObject.activeInHierarchy))
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
            }
            foreach (Component c in all.Where(c => c.awoken && !c.started && Live(c)))
            {
                c.started = true;
                Call(c, "Start");
            }
            // FixedUpdate runs exactly once per frame here, whatever deltaTime is. Unity runs it
            // as many times as its fixed timestep fits.
            Each(all, "FixedUpdate");
            // Rigidbodies only move by their velocity. There is no gravity, collision or drag as
            // in Unity's physics.
            foreach (Rigidbody rb in all.OfType<Rigidbody>().Where(Live))
                rb.transform.position += rb.velocity * Time.deltaTime;
            Each(all, "Update");
            foreach (var due in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
                if (invokes.Remove(due) && due.owner) Call(due.owner, due.method);
            foreach (Routine r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (Due(r)) { routines.Remove(r); Resume(r); }
            }
            Each(all, "LateUpdate");
            foreach (var due in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(due);
                Remove(due.obj);
            }
            // Any load finishes here on the second frame after the call, whatever the scene. The
            // new scene becomes active at the end of that frame.
            AsyncOperation op = loading;
            if (op != null && op.progress < 0.9f) op.progress = 0.9f;
            else if (op != null)
            {
                Swap(loadingScene);
                op.progress = 1;
                op.isDone = true;
            }
        }

        internal static AsyncOperation Load(string sceneName)
        {
            Debug.Log("loading scene " + sceneName);
            loadingScene = sceneName;
            return loading = new AsyncOperation();
        }

        static void Swap(string sceneName)
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent is null).ToList())
                Remove(o);
            invokes.Clear();
            destroys.Clear();
            routines.Clear();
            loading = null;
            activeScene = new SceneManagement.Scene
            {
                name = sceneName,
                buildIndex = System.Array.IndexOf(scenesInBuild, sceneName),
                handle = activeScene.handle + 1,
            };
            Debug.Log("scene " + sceneName);
        }

        static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void Each(List<Component> all, string message)
        {
            foreach (Component c in all)
                if (c.started && Live(c)) Call(c, message);
        }

        static bool Due(Routine r)
        {
            switch (r.body.Current)
            {
                case WaitForSeconds w: return Time.time >= r.since + w.seconds;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > r.frame;
            }
        }

        internal static void Resume(Routine r)
        {
            if (!r.body.MoveNext()) return;
            r.since = Time.time;
            r.frame = Time.frameCount;
            routines.Add(r);
        }

        /// <summary>Calls a script's message by name, private ones included; null when it has none.</summary>
        internal static object Call(Component c, string message, object value = null)
        {
            if (!(c is MonoBehaviour)) return null;
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            // Exceptions from a script escape and stop the frame here. Unity logs them and goes on
            // with the other scripts.
            return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void ActiveChanged(GameObject go, bool now)
        {
            foreach (Component c in go.components.ToArray())
                if (c.awoken && c is Behaviour b && b.enabled) Call(c, now ? "OnEnable" : "OnDisable");
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf) ActiveChanged(child, now);
            }
        }

        static void Remove(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            foreach (Component c in obj is GameObject ? go.components.ToArray() : new[] { (Component)obj })
            {
                if (c.awoken && c is Behaviour b && b.enabled && go.activeInHierarchy) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                go.components.Remove(c);
            }
            if (!(obj is GameObject)) return;
            while (go.transform.childCount > 0)
                Remove(go.transform.GetChild(0).gameObject);
            go.transform.parent = null;
            go.destroyed = true;
            objects.Remove(go);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
        /// <summary>Differs for each load, even of the same scene.</summary>
        public int handle;
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.Load(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.Load(Engine.scenesInBuild[sceneBuildIndex]);
        public static Scene GetActiveScene() => Engine.activeScene;
    }
}
