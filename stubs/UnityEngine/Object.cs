// A stand-in for Unity: objects, components, the transform tree and the frame loop that Unity's player runs.
// Only what Dash's scripts call is here; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        internal virtual bool alive => true;

        public static implicit operator bool(Object o) => o is not null && o.alive;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Unlike Unity, the rotation is ignored, only a GameObject original passes the cast, and
        /// the clone keeps the original's name where Unity appends "(Clone)". Awake also waits for
        /// the next frame instead of running at once.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject clone = Engine.Clone((GameObject)(Object)original);
            clone.transform.position = position;
            return (T)(Object)clone;
        }

        /// <summary>
        /// Only a GameObject is destroyed here; a component passed in stays, whereas Unity removes
        /// it. No OnDestroy is ever sent.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.doomed.Add(go);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToList();
            Array typed = Array.CreateInstance(type, found.Count);
            Array.Copy(found.ToArray(), typed, found.Count);
            return (Object[])typed;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab, destroyed;

        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            Engine.objects.Add(this);
        }

        internal override bool alive => !destroyed;
        internal bool inScene => !destroyed && !prefab && (transform.parent == null || transform.parent.gameObject.inScene);
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        // Unity's serializer leaves no public array of a script null: an empty one stands there.
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            components.Add(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.inScene && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool alive => gameObject.alive;

        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        private readonly List<Routine> routines = new List<Routine>();

        private class Routine
        {
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }

        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { body = routine };
            routines.Add(r);
            Step(r);
        }

        public void StopAllCoroutines() => routines.Clear();

        public static void print(object message) => Debug.Log(message);

        private void Step(Routine r)
        {
            r.frame = Engine.frameCount;
            try
            {
                if (!r.body.MoveNext()) routines.Remove(r);
                else r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            }
            catch (Exception e)
            {
                routines.Remove(r);
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// An inactive object's coroutines just pause here and resume on reactivation, while Unity
        /// stops them when the object is deactivated.
        /// </summary>
        internal void StepCoroutines()
        {
            foreach (Routine r in routines.ToList())
                if (routines.Contains(r) && r.frame != Engine.frameCount && Time.time >= r.resumeAt) Step(r);
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentT;
        private readonly List<Transform> children = new List<Transform>();
        private Vector3 euler;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Only the z angle turns positions in this stub; Unity rotates by all three angles.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get => new Vector3(Mathf.Repeat(euler.x, 360), Mathf.Repeat(euler.y, 360), Mathf.Repeat(euler.z, 360));
            set => euler = value;
        }

        private float worldZ => parentT == null ? euler.z : parentT.worldZ + euler.z;

        public Vector3 eulerAngles
        {
            get { Vector3 e = localEulerAngles; e.z = Mathf.Repeat(worldZ, 360); return e; }
            set { value.z -= parentT == null ? 0 : parentT.worldZ; euler = value; }
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        private Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + Turn(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z), euler.z);
            return parentT == null ? q : parentT.TransformPoint(q);
        }

        private Vector3 InverseTransformPoint(Vector3 w)
        {
            if (parentT != null) w = parentT.InverseTransformPoint(w);
            Vector3 q = Turn(w - localPosition, -euler.z);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        private static Vector3 Turn(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            return new Vector3(v.x * Mathf.Cos(r) - v.y * Mathf.Sin(r), v.x * Mathf.Sin(r) + v.y * Mathf.Cos(r), v.z);
        }

        public Transform parent
        {
            get => parentT;
            set => SetParent(value);
        }

        // Keeps the world position and angle, as Unity does.
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            float z = worldZ;
            Attach(newParent);
            position = p;
            Vector3 e = eulerAngles;
            e.z = z;
            eulerAngles = e;
        }

        internal void Attach(Transform newParent)
        {
            parentT?.children.Remove(this);
            parentT = newParent;
            newParent?.children.Add(this);
        }

        internal void CopyLocal(Transform from)
        {
            localPosition = from.localPosition;
            euler = from.euler;
            localScale = from.localScale;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void Rotate(Vector3 eulers) => euler += eulers;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    // The host's side of Unity's player: it runs frames, feeds input and keeps the scene.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static int frameCount;

        // Set by Application.Quit.
        public static bool quit;

        // A new, empty scene; PlayerPrefs stay.
        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            quit = false;
            Time.timeScale = 1;
            AudioListener.volume = 1;
        }

        // A prefab template stays out of the scene: only instantiated.
        public static void Prefab(GameObject go) => go.prefab = true;

        // A tap at a screen point with a mouse button (0 primary, 1 secondary), for the next frame.
        public static void Tap(Vector2 screenPoint, int button) => Input.Press(screenPoint, button);

        public static void Key(KeyCode key) => Input.Press(key);

        /// <summary>
        /// Only Awake, Start, Update, coroutines and LateUpdate run here; unlike Unity, OnEnable,
        /// OnDisable and OnDestroy are never sent.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.Advance(deltaTime);
            Input.NextFrame();
            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour m in scripts) if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
            foreach (MonoBehaviour m in scripts) if (!m.started && Live(m)) { m.started = true; Send(m, "Start"); }
            foreach (MonoBehaviour m in scripts) if (Live(m)) Send(m, "Update");
            foreach (MonoBehaviour m in scripts) if (Live(m)) m.StepCoroutines();
            foreach (MonoBehaviour m in scripts) if (Live(m)) Send(m, "LateUpdate");
            foreach (GameObject go in doomed.ToList()) Kill(go);
            doomed.Clear();
        }

        private static List<MonoBehaviour> Scripts() =>
            objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        private static bool Live(MonoBehaviour m) => m.gameObject.inScene && m.gameObject.activeInHierarchy;

        private static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform) Kill(child.gameObject);
            go.destroyed = true;
            go.transform.Attach(null);
            objects.Remove(go);
        }

        private static void Send(MonoBehaviour m, string message)
        {
            if (!messages.TryGetValue((m.GetType(), message), out MethodInfo method))
                messages[(m.GetType(), message)] = method = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try { method?.Invoke(m, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        // Clones a hierarchy with every component's fields; references into the hierarchy point at the clones.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(original, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(pair.Value, Remap(f.GetValue(c), map));
            return root;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, original.components.Select(c => c.GetType()).ToArray());
            clone.SetActive(original.activeSelf);
            clone.transform.CopyLocal(original.transform);
            clone.transform.Attach(parent);
            for (int i = 0; i < original.components.Count; i++) map[original.components[i]] = clone.components[i];
            map[original] = clone;
            foreach (Transform child in original.transform) CloneTree(child.gameObject, clone.transform, map);
            return clone;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (!(value is Array a)) return value;
            a = (Array)a.Clone();
            for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
            return a;
        }
    }
}
