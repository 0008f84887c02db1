// Stand-in for the Unity player loop and engine core: lifecycle, Instantiate copies, Destroy, Invoke, scenes, Time, Input, Screen (Unity is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        public static Action<string> SceneBuilder;
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static SceneData activeScene = new SceneData("");
        internal static readonly SceneData dontDestroyScene = new SceneData("DontDestroyOnLoad");
        internal static int hold, loadingAsset;
        static bool inFrame;
        static string pendingScene;
        static float fixedAccumulator;
        static long invokeSeq;

        public static void Step(float dt)
        {
            inFrame = true;
            try
            {
                Time.BeginFrame(dt);
                StartPending();
                fixedAccumulator += Time.deltaTime;
                while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    Time.inFixedStep = false;
                }
                StartPending();
                Broadcast("Update");
                RunInvokes();
                DOTween.Step(Time.deltaTime);
                Broadcast("LateUpdate");
                for (int i = 0; i < destroys.Count; i++)
                {
                    if (destroys[i].time > Time.time) continue;
                    Object o = destroys[i].obj;
                    destroys.RemoveAt(i--);
                    DestroyNow(o);
                }
                if (pendingScene != null) LoadNow(pendingScene);
            }
            finally
            {
                inFrame = false;
                Time.inFixedStep = false;
                InputState.EndFrame();
                live.RemoveAll(c => c.destroyed);
            }
        }

        public static void Reset()
        {
            hold = loadingAsset = 0;
            for (int pass = 0; pass < 10 && roots.Count > 0; pass++)
                foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            live.Clear();
            invokes.Clear();
            destroys.Clear();
            Errors.Clear();
            pendingScene = null;
            activeScene = new SceneData("");
            fixedAccumulator = 0;
            Time.Reset();
            InputState.Reset();
            Resources.cache.Clear();
            PlayerPrefs.prefs = null;
            DOTween.tweens.Clear();
            Physics.contacts.Clear();
            Debug.unityLogger.logEnabled = true;
        }

        public static GameObject[] Objects()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) AddTree(root.transform, list);
            return list.ToArray();
        }
        static void AddTree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children) AddTree(child, list);
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("[exception] " + e);
        }

        // ---- components and hierarchy ----
        internal static Component Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.components.Add(c);
            if (!go.isAsset && !(c is Transform)) live.Add(c);
            return c;
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.transform is RectTransform r) return r;
            Transform old = go.transform;
            var rt = new RectTransform
            {
                m_GameObject = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent, children = old.children
            };
            foreach (Transform c in rt.children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            go.components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            GameObject go = t.gameObject;
            SceneData scene = t.root.gameObject.sceneData;
            if (t.m_Parent != null) t.m_Parent.children.Remove(t);
            else roots.Remove(go);
            t.m_Parent = parent;
            if (parent != null) parent.children.Add(t);
            else
            {
                go.sceneData = scene;
                if (!go.isAsset) roots.Add(go);
            }
        }

        internal static Transform TransformOf(Object o) => o is GameObject g ? g.transform : (o as Component)?.transform;

        internal static IEnumerable<Object> Find(Type type)
        {
            if (type == typeof(GameObject)) return Objects().Where(g => g.activeInHierarchy);
            return live.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
        }

        // ---- lifecycle ----
        // Brings the behaviours of go and its children in line with their active state: Awake, OnEnable, OnDisable
        internal static void Refresh(GameObject go)
        {
            if (hold > 0 || go.isAsset || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) Refresh(c);
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Refresh(Component c)
        {
            GameObject go = c.gameObject;
            if (hold > 0 || go.isAsset || !(c is MonoBehaviour b) || b.destroyed) return;
            if (!b.awoken && go.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool want = !b.destroyed && b.enabled && go.activeInHierarchy;
            if (want == b.live) return;
            b.live = want;
            Send(b, want ? "OnEnable" : "OnDisable");
        }

        static void StartPending()
        {
            foreach (Component c in live.ToArray())
                if (c is MonoBehaviour b && b.live && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in live.ToArray())
                if (c is MonoBehaviour b && b.live && b.started && !b.destroyed) Send(b, message);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters);
            return methods[(type, name)] = m;
        }

        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m == null) return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (Exception e)
            {
                Report(e is TargetInvocationException t ? t.InnerException : e);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Action<Transform> place)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, o => o);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root;
            hold++;
            try
            {
                var pairs = new List<(Component, Component)>();
                root = CloneTree(src, null, map, pairs);
                root.name = src.name + "(Clone)";
                foreach ((Component a, Component b) in pairs) CopyFields(a, b, o => map.TryGetValue(o, out Object m) ? m : o);
                place(root.transform);
            }
            finally
            {
                hold--;
            }
            Refresh(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { m_Active = src.m_Active, layer = src.layer, tag = src.tag };
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component copy = c is Transform ? (c is RectTransform ? MakeRect(go) : go.transform)
                    : Attach(go, (Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = copy;
                pairs.Add((c, copy));
            }
            if (parent != null) Reparent(go.transform, parent);
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        internal static void CopyFields(object src, object dst, Func<Object, Object> map)
        {
            foreach (FieldInfo f in Serialization.Fields(src.GetType())) f.SetValue(dst, Serialization.Copy(f.GetValue(src), f.FieldType, map, 0));
        }

        // ---- Destroy ----
        internal static void DestroyLater(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                Disable(go);
                Kill(go);
                Transform t = go.transform;
                if (t.m_Parent != null) t.m_Parent.children.Remove(t);
                else roots.Remove(go);
            }
            else if (obj is MonoBehaviour b)
            {
                if (b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken) Send(b, "OnDestroy");
                b.gameObject.components.Remove(b);
                b.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
            foreach (Transform child in go.transform.children.ToArray()) Disable(child.gameObject);
        }

        static void Kill(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
            foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        // ---- Invoke ----
        internal sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time, rate;
            public long seq;
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float delay, float rate) =>
            invokes.Add(new InvokeEntry { target = b, method = method, time = Time.time + delay, rate = rate, seq = ++invokeSeq });

        static void RunInvokes()
        {
            long limit = invokeSeq;
            while (true)
            {
                InvokeEntry next = null;
                foreach (InvokeEntry e in invokes)
                    if (e.seq <= limit && e.time <= Time.time && (next == null || e.time < next.time || e.time == next.time && e.seq < next.seq)) next = e;
                if (next == null) return;
                if (next.rate > 0 && !next.target.destroyed) next.time += next.rate;
                else invokes.Remove(next);
                if (!next.target.destroyed) Send(next.target, next.method);
            }
        }

        // ---- scenes ----
        internal static void LoadScene(string name)
        {
            if (inFrame) pendingScene = name;
            else LoadNow(name);
        }

        static void LoadNow(string name)
        {
            pendingScene = null;
            foreach (GameObject root in roots.ToArray())
                if (root.sceneData != dontDestroyScene) DestroyNow(root);
            activeScene = new SceneData(name);
            hold++;
            try
            {
                SceneBuilder?.Invoke(name);
            }
            finally
            {
                hold--;
            }
            if (hold == 0)
                foreach (GameObject root in roots.ToArray()) Refresh(root);
        }
    }

    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        // Unity's rules: public or [SerializeField], not static/readonly/const/[NonSerialized], of a serializable type
        internal static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] list)) return list;
            var found = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                found.InsertRange(0, t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType)));
            return fields[type] = found.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && IsSerializable(e);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
                && t.Namespace?.StartsWith("System") != true && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static object Copy(object v, Type t, Func<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map(o);
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            if (t.IsArray)
            {
                var a = (Array)v;
                Type e = t.GetElementType();
                Array r = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), e, map, depth), i);
                return r;
            }
            if (v is IList list)
            {
                Type e = t.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(t);
                foreach (object x in list) r.Add(Copy(x, e, map, depth));
                return r;
            }
            if (depth >= 10) return t.IsValueType ? Activator.CreateInstance(t) : null;
            object c = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in Fields(t)) f.SetValue(c, Copy(f.GetValue(v), f.FieldType, map, depth + 1));
            return c;
        }
    }

    public static class InputState
    {
        internal static bool pressed, up;
        internal static Vector2 position;

        public static void Press(Vector2 screenPos)
        {
            pressed = true;
            position = screenPos;
        }

        public static void Release()
        {
            if (!pressed) return;
            pressed = false;
            up = true;
        }

        internal static void EndFrame() => up = false;

        internal static void Reset()
        {
            EndFrame();
            pressed = false;
            position = Vector2.zero;
            Input.multiTouchEnabled = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal SceneData(string name) { this.name = name; }
    }

    /// <summary>
    /// Only the name is exposed here, while Unity's Scene also offers members such as buildIndex,
    /// isLoaded and path.
    /// </summary>
    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Outside Engine.Step the scene loads at once, while Unity finishes a LoadScene load on
        /// the next frame. Inside Step this stub holds the load until after LateUpdate and the due
        /// destroys.
        /// </summary>
        public static void LoadScene(string sceneName) => StandIn.Engine.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene(StandIn.Engine.activeScene);
    }
}

namespace UnityEngine
{
    public static class Time
    {
        static float m_DeltaTime;
        internal static bool inFixedStep;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : m_DeltaTime;
        /// <summary>
        /// Inside FixedUpdate this still returns the frame's time, while Unity returns
        /// Time.fixedTime there.
        /// </summary>
        public static float time { get; private set; }
        /// <summary>
        /// Fixed at 0.02 with no setter, while Unity lets Time.fixedDeltaTime be assigned; 0.02 is
        /// only Unity's default.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;

        internal static void BeginFrame(float dt)
        {
            // The frame length passed to Step is used with no upper limit, while Unity clamps
            // Time.deltaTime to Time.maximumDeltaTime. A large dt here therefore runs many
            // FixedUpdate steps in one call.
            m_DeltaTime = dt;
            time += m_DeltaTime;
        }

        internal static void Reset()
        {
            m_DeltaTime = time = 0f;
        }
    }

    /// <summary>
    /// Only position is carried, while Unity's Touch also has fingerId, phase, deltaPosition and
    /// more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    /// <summary>
    /// Only these key codes exist here, while Unity's KeyCode enum has many more.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Escape = 27,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    public static class Input
    {
        /// <summary>
        /// This can be set but is ignored here: touchCount is never above 1 whatever it holds. In
        /// Unity, setting it to true lets several touches at once be reported.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => StandIn.InputState.position;
        /// <summary>
        /// Only button 0 can read true, so the right and middle buttons always give false, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && StandIn.InputState.pressed;
        public static int touchCount => StandIn.InputState.pressed || StandIn.InputState.up ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = StandIn.InputState.position };
        }
        public static bool GetKey(KeyCode key) => false; // no keyboard here
        public static bool GetKeyDown(KeyCode key) => false; // no keyboard here
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 here, while Unity reports the real size of the window or screen.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }
}
