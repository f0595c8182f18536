// Stands in for Unity's core: objects, components, transforms, the frame loop with its coroutines,
// input, time and level loading. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Only Space and E exist here, with Unity's numbers; Unity has many more keys, so any other
    /// key name fails to parse.
    /// </summary>
    public enum KeyCode { Space = 32, E = 101 }
    public enum CursorLockMode { None, Locked, Confined }

    public class Object {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>
        /// The original must be a GameObject here, and any other Object throws
        /// InvalidCastException, whereas Unity also accepts a component and copies its object.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            GameObject copy = ((GameObject)original).Copy(original.name + "(Clone)", null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Only whole GameObjects can be destroyed here; Unity's Destroy also takes a single
        /// component and removes just that.
        /// </summary>
        public static void Destroy(Object obj) => Host.doomed.Add((GameObject)obj);

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Host.components.OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// A tag that matches nothing gives null here, defined or not, whereas Unity throws for a
        /// tag missing from its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.tag == tag);

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        Component Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
            Host.components.Add(c);
            return c;
        }

        /// <summary>
        /// Components are copied field by field, so a reference to an object inside the original
        /// hierarchy still points at the original in the copy. Unity's Instantiate redirects such
        /// references to the matching copied object.
        /// </summary>
        internal GameObject Copy(string copyName, Transform parent) {
            GameObject copy = new GameObject(copyName) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach(Component c in components.Where(c => c != transform)) {
                copy.Attach(c.Clone());
            }
            foreach(Transform child in transform) {
                child.gameObject.Copy(child.name, copy.transform);
            }
            return copy;
        }

        internal void DestroyNow() {
            foreach(Transform child in transform) {
                child.gameObject.DestroyNow();
            }
            transform.parent?.children.Remove(transform);
            destroyed = true;
            foreach(Component c in components) {
                c.destroyed = true;
                Host.components.Remove(c);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component {
        /// <summary>
        /// This is a plain field here, so changing it sends no OnEnable or OnDisable as Unity does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;

        public static void print(object message) => Console.WriteLine(message);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value) {
            MethodInfo m = Find(methodName);
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            Coroutine c = new Coroutine { owner = this, name = methodName, routine = (IEnumerator)m.Invoke(this, args) };
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName) {
            foreach(Coroutine c in Host.coroutines.Where(c => c.owner == this && c.name == methodName)) {
                c.done = true;
            }
        }

        internal override Component Clone() {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.started = false;
            return copy;
        }

        MethodInfo Find(string method) {
            if(!methods.TryGetValue((GetType(), method), out MethodInfo m)) {
                methods[(GetType(), method)] = m = GetType().GetMethod(method, Any);
            }
            return m;
        }

        /// <summary>Calls a message such as Update the way Unity does: only if the script has it,
        /// writing out what it throws.</summary>
        internal void Call(string method, params object[] args) {
            try {
                Find(method)?.Invoke(this, args.Length == 0 ? null : args);
            }
            catch(TargetInvocationException e) {
                Host.Report(e.InnerException);
            }
        }
    }

    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal bool done;
        int frame;
        double resumeAt;

        internal bool Ready => Host.frame > frame && Time.now + 1e-6 >= resumeAt;

        internal void Step() {
            try {
                done = !routine.MoveNext();
            }
            catch(Exception e) {
                done = true;
                Host.Report(e);
            }
            frame = Host.frame;
            resumeAt = Time.now + (routine.Current is WaitForSeconds w ? w.seconds : 0);
        }
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale => parentTransform == null ? localScale : Scale(parentTransform.lossyScale, localScale);

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent {
            get => parentTransform;
            set {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(new Vector3(x, y, z));
        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 s = lossyScale;
            return Scale(Quaternion.Inverse(rotation) * (p - position), new Vector3(1 / s.x, 1 / s.y, 1 / s.z));
        }
        internal bool IsChildOf(Transform t) => this == t || (parentTransform != null && parentTransform.IsChildOf(t));
        internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public class TextAsset : Object {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Time {
        internal static double now;
        public static float deltaTime { get; internal set; }
        public static float time => (float)now;
    }

    public static class Cursor {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Input {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        internal static HashSet<int> buttons = new HashSet<int>(), lastButtons = new HashSet<int>();
        internal static IDictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
        public static bool GetMouseButton(int button) => buttons.Contains(button);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button) && !lastButtons.Contains(button);
        public static bool GetMouseButtonUp(int button) => !buttons.Contains(button) && lastButtons.Contains(button);
        /// <summary>
        /// An axis that was never set gives 0 here, and a set value comes back exactly as given.
        /// Unity throws for an axis missing from its input settings and smooths keyboard axes.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
    }

    public static class Application {
        [Obsolete("Use SceneManager.GetActiveScene().buildIndex")]
        public static int loadedLevel => Host.loadedLevel;
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
    }

    /// <summary>The host's entry, standing in for the Unity player: it registers the builders of the
    /// levels, sets the input, and runs one frame.</summary>
    public static class Host {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int frame, loadedLevel, pendingLevel = -1;
        internal static bool inFrame;

        public static void Register(int level, Action builder) => builders[level] = builder;

        public static void SetInput(IEnumerable<KeyCode> keys, IEnumerable<int> mouseButtons, Vector3 mousePosition, IDictionary<string, float> axes) {
            Input.keys = new HashSet<KeyCode>(keys);
            Input.buttons = new HashSet<int>(mouseButtons);
            Input.mousePosition = mousePosition;
            Input.axes = axes;
        }

        /// <summary>Physics, then Start for new scripts, Update, coroutines, and at the end
        /// destruction and level loading.</summary>
        public static void Frame(float seconds) {
            inFrame = true;
            frame++;
            Time.deltaTime = seconds;
            Time.now += seconds;
            foreach(Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
                body.Step(seconds);
            }
            // Only Start and Update are sent, and physics runs once per frame with that frame's
            // time. Unity also sends Awake, FixedUpdate and LateUpdate, and steps physics at a
            // fixed interval.
            MonoBehaviour[] scripts = Object.FindObjectsOfType<MonoBehaviour>();
            foreach(MonoBehaviour s in scripts.Where(s => !s.started && s.enabled)) {
                s.started = true;
                s.Call("Start");
            }
            foreach(MonoBehaviour s in scripts.Where(s => s.started && s.enabled && s.gameObject.activeInHierarchy)) {
                s.Call("Update");
            }
            foreach(Coroutine c in coroutines.ToArray().Where(c => !c.done && c.owner.gameObject.activeInHierarchy && c.Ready)) {
                c.Step();
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            foreach(GameObject g in doomed.Where(g => !g.destroyed)) {
                g.DestroyNow();
            }
            doomed.Clear();
            Input.lastKeys = new HashSet<KeyCode>(Input.keys);
            Input.lastButtons = new HashSet<int>(Input.buttons);
            inFrame = false;
            if(pendingLevel >= 0) {
                Load();
            }
        }

        internal static void Load() {
            foreach(Component c in components) {
                c.destroyed = c.gameObject.destroyed = true;
            }
            components.Clear();
            coroutines.Clear();
            doomed.Clear();
            loadedLevel = pendingLevel;
            pendingLevel = -1;
            builders[loadedLevel]();
        }

        internal static void Report(Exception e) => Console.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        /// <summary>Loads at the end of the running frame, or at once between frames.</summary>
        public static void LoadScene(int sceneBuildIndex) {
            // An index with no registered builder throws KeyNotFoundException when the load runs,
            // where Unity logs an error for a scene not in the build.
            Host.pendingLevel = sceneBuildIndex;
            if(!Host.inFrame) {
                Host.Load();
            }
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text;
    }
}
