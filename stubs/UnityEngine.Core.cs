// Stand-in for the Unity engine's object model and player loop (UnityEngine): Object with Unity's
// null, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform, coroutines,
// Instantiate and Destroy, SceneManager, and the host API that the start and the tests drive.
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
        string nameValue;
        public virtual string name { get => nameValue; set => nameValue = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static void Destroy(Object obj) { if (obj) Host.destroyQueue.Add(obj); }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        public Transform transform { get; internal set; }
        public int layer;

        public GameObject() : this("GameObject") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObjectRef = this;
            components.Add(transform);
            Host.objects.Add(this);
            foreach (Type type in types) if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
        }

        public GameObject gameObject => this;
        /// <summary>
        /// Only an object whose name equals the given string is found here, while Unity's
        /// GameObject.Find also takes a path such as one with slashes between parent and child
        /// names.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool wasActive = activeInHierarchy;
            if (!value && wasActive) Host.Deactivating(this);
            activeSelfValue = value;
            if (!wasActive && activeInHierarchy) Host.Activated(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObjectRef = this;
            components.Add(c);
            if (activeInHierarchy) Host.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, found);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;
        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef.transform;
        public override string name { get => gameObjectRef.name; set => gameObjectRef.name = value; }
        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this plain field calls no OnEnable or OnDisable in this stub, unlike Unity's
        /// enabled property, which calls them at once on a behaviour whose object is active.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitingOn;
        internal bool done;
        internal int frameStarted;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds, until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Host.Print("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, frameStarted = Time.frameCount };
            co.stack.Push(routine);
            Host.coroutines.Add(co);
            Host.Advance(co);
            return co;
        }
    }

    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentValue; set => SetParent(value, true); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentValue is object) parentValue.children.Remove(this);
            parentValue = newParent;
            if (newParent is object) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent is object ? newParent.lossyScale : Vector3.one;
                localScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive) Host.Deactivating(gameObject);
            if (!wasActive && isActive) Host.Activated(gameObject);
        }

        public Vector3 position
        {
            get => parentValue is null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue is null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue is null ? localRotation : parentValue.rotation * localRotation;
            set => localRotation = parentValue is null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentValue is null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 s = lossyScale;
                Quaternion back = Quaternion.Inverse(rotation);
                return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Divide(1f, s.x), Divide(1f, s.y), Divide(1f, s.z)))
                    * Matrix4x4.TRS(back * -position, back, Vector3.one);
            }
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
        }

        /// <summary>A zero scale keeps the value as it is rather than dividing by zero.</summary>
        static float Divide(float value, float scale) => scale == 0f ? value : value / scale;

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void LookAt(Transform target, Vector3 up) { LookAt(target.position, up); }
        public void LookAt(Vector3 worldPosition, Vector3 up)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, up);
        }

    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Like Unity, the load takes place at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
    }
}

namespace UnityEngine
{
    /// <summary>Deep copy of a GameObject hierarchy, as Instantiate does it.</summary>
    static class Cloner
    {
        public static Object Clone(Object original)
        {
            GameObject root = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = Host.building;
            Host.building = true;
            GameObject copy = CopyTree(root.transform, map).gameObject;
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            Host.building = wasBuilding;
            copy.name = root.name + "(Clone)";
            if (!Host.building && copy.activeInHierarchy) Host.Activated(copy);
            return (Object)map[original];
        }

        static Transform CopyTree(Transform from, Dictionary<object, object> map)
        {
            var go = new GameObject(from.gameObject.name, from is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.activeSelfValue = from.gameObject.activeSelf;
            go.layer = from.gameObject.layer;
            map[from.gameObject] = go;
            Transform t = go.transform;
            map[from] = t;
            t.localPosition = from.localPosition;
            t.localRotation = from.localRotation;
            t.localScale = from.localScale;
            foreach (Component c in from.gameObject.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                nc.gameObjectRef = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in from.children)
            {
                Transform ct = CopyTree(child, map);
                ct.parentValue = t;
                t.children.Add(ct);
            }
            return t;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Map(f.GetValue(from), map));
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value is null || value is string || value.GetType().IsValueType) return value;
            if (value is Object) return map.TryGetValue(value, out object mapped) ? mapped : value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Map(item, map));
                return copy;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(value.GetType());
                CopyFields(value, copy, map);
                return copy;
            }
            // A reference of any other type is shared between the original and the clone in this
            // stub, while Unity does not serialize such a field, so its clone keeps the value its
            // own construction gave it.
            return value;
        }
    }

    /// <summary>
    /// The host's side of the engine: scenes, the player loop and the input of each frame. The
    /// start (example/) and the tests drive the game through it.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static bool building;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Vector2? tap;

        public static List<string> Printed = new List<string>();
        public static Action<string> Output = Console.WriteLine;

        public static void Print(string line)
        {
            Printed.Add(line);
            Output?.Invoke(line);
        }

        public static void Reset(string persistentDataPath)
        {
            UnloadScene();
            destroyQueue.Clear();
            scenes.Clear();
            pendingScene = null;
            keys.Clear();
            tap = null;
            Printed = new List<string>();
            Time.Reset();
            Random.Reset();
            AudioListener.volume = 1f;
            RenderSettings.fogDensity = 0f;
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
            Advertisements.Advertisement.ResetStandIn();
            Purchasing.UnityPurchasing.ResetStandIn();
            GooglePlayGames.PlayGamesPlatform.ResetStandIn();
            AndroidJavaObject.ResetStandIn();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void LoadScene(string name)
        {
            UnloadScene();
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (GameObject go in objects.ToList())
                if (go.activeInHierarchy) WakeObject(go);
        }

        static void UnloadScene()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            DG.Tweening.DOTween.ResetAll();
        }

        public static void PressKeys(params KeyCode[] pressed) { foreach (KeyCode k in pressed) keys.Add(k); }
        public static void Tap(float x, float y) { tap = new Vector2(x, y); }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            Input.BeginFrame(keys, tap);
            keys.Clear();
            tap = null;
            Time.BeginFrame();

            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "Update");

            RunCoroutines(false);
            DG.Tweening.DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);

            foreach (MonoBehaviour b in Behaviours())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "LateUpdate");

            RunCoroutines(true);

            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        public static bool Click(string buttonName)
        {
            var button = Clickable().FirstOrDefault(b => b.gameObject.name == buttonName);
            if (button == null) return false;
            button.onClick.Invoke();
            return true;
        }

        public static List<string> ButtonNames() => Clickable().Select(b => b.gameObject.name).Distinct().ToList();

        static IEnumerable<UI.Button> Clickable() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<UI.Button>()).Where(b => b.interactable && b.enabled);

        /// <summary>
        /// The text renderer: the active UI texts, then the objects with a renderer ahead of the
        /// camera (name, material, x, z), nearest first.
        /// </summary>
        public static string ScreenText()
        {
            var lines = new List<string> { "--- screen ---" };
            foreach (var t in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<UI.Text>()))
                if (t.enabled && !string.IsNullOrEmpty(t.text) && t.transform.lossyScale.x > 0.01f) lines.Add("[" + t.gameObject.name + "] " + t.text.Replace("\n", " / "));
            Camera cam = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Camera>()).FirstOrDefault();
            float camZ = cam ? cam.transform.position.z : 0f;
            var ahead = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Renderer>())
                .Where(r => r.enabled && r.transform.position.z > camZ && r.transform.position.z < camZ + 150f && r.transform.position.y > -50f
                    && Mathf.Abs(r.transform.position.x - (cam ? cam.transform.position.x : 0f)) < 50f)
                .OrderBy(r => r.transform.position.z);
            foreach (Renderer r in ahead)
                lines.Add(string.Format("{0} ({1}) x {2:0.#} z {3:0.#}", r.gameObject.name, r.sharedMaterial ? r.sharedMaterial.name : "-", r.transform.position.x, r.transform.position.z));
            return string.Join("\n", lines);
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        // ---- lifecycle ----

        internal static void Wake(Component c)
        {
            if (building || !(c is MonoBehaviour b) || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable"); }
        }

        static void WakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
        }

        internal static void Activated(GameObject go)
        {
            if (building) return;
            foreach (Transform t in Tree(go.transform).ToList())
                if (t.gameObject.activeInHierarchy) WakeObject(t.gameObject);
        }

        /// <summary>Called before the object leaves the hierarchy's active part.</summary>
        internal static void Deactivating(GameObject go)
        {
            foreach (Transform t in Tree(go.transform).ToList())
            {
                foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    foreach (Coroutine co in coroutines.Where(c => c.owner == b)) co.done = true;
                    if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                }
            }
        }

        static IEnumerable<Transform> Tree(Transform t)
        {
            yield return t;
            foreach (Transform child in t.children.ToList())
                foreach (Transform d in Tree(child)) yield return d;
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.transform.parentValue is object) go.transform.parentValue.children.Remove(go.transform);
                go.transform.parentValue = null;
                foreach (Transform t in Tree(go.transform).ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
            }
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                foreach (Coroutine co in coroutines.Where(x => x.owner == b)) co.done = true;
                if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static void Call(MonoBehaviour b, string method)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, method)] = m;
            }
            if (m == null) return;
            // An exception from the called method is rethrown here and ends the whole frame,
            // unlike Unity, which logs it and goes on calling the other behaviours.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { throw new Exception(type.Name + "." + method + ": " + e.InnerException.Message, e.InnerException); }
        }

        // ---- coroutines ----

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                object w = co.waitingOn;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds ws) ready = Time.time >= ws.until && Time.frameCount > co.frameStarted;
                else ready = Time.frameCount > co.frameStarted;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Advance(Coroutine co)
        {
            co.frameStarted = Time.frameCount;
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch { co.done = true; throw; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) ws.until = Time.time + ws.seconds;
                co.waitingOn = y;
                return;
            }
            co.done = true;
        }
    }
}
