// Stand-in for the Unity engine (not the engine): objects, components, transforms, messages and
// Instantiate/Destroy, plain enough to let the game's scripts run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { if (!Dead(obj)) Engine.pendingDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.keep = true;
        }

        /// <summary>Clones the whole hierarchy of the original; references into it are remapped.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, null, map);
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) CopyFields((Component)pair.Key, c, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var go in copy.transform.Tree()) foreach (var c in go.gameObject.components) Engine.Awake(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            foreach (var c in src.components)
                if (!(c is Transform)) { var nc = (Component)Activator.CreateInstance(c.GetType()); go.Attach(nc); map[c] = nc; }
            foreach (var child in src.transform.children.ToList()) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool own = t.Assembly == typeof(Object).Assembly;
                // For the game's own script types, only public fields are copied, and any public
                // non-readonly field is copied whatever its type. Arrays get a new copy; other
                // objects that are not engine Objects are shared by reference. Unity instead
                // copies serialized fields, including private ones marked SerializeField, and it
                // deep-copies serializable classes.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((own || f.IsPublic) && !f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map));
            }
            to.AfterClone();
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is Array a && !(v is string))
            {
                var na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                return na;
            }
            return v;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool keep;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            all.Add(this);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        /// <summary>For the host: adds a component whose Awake runs in the next frame.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            // As the engine's serializer does, public arrays and strings of scripts are never null.
            foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(c) == null && f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.GetValue(c) == null && f.FieldType == typeof(string)) f.SetValue(c, "");
            Attach(c);
            Engine.toAwake.Add(c);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }

        /// <summary>
        /// This stub matches the whole name only. Unity's Find also accepts a slash-separated
        /// hierarchy path and skips inactive objects.
        /// </summary>
        public static GameObject Find(string name) { return all.FirstOrDefault(g => !g.destroyed && g.name == name); }
        /// <summary>
        /// A tag that is not defined gives null in this stub. Unity throws in that case.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return all.FirstOrDefault(g => !g.destroyed && g.tag == tag); }

        public void SendMessage(string m, object v, SendMessageOptions o) { Messages.Send(new[] { this }, m, v, o); }
        public void BroadcastMessage(string m, object v, SendMessageOptions o) { Messages.Send(transform.Tree().Select(t => t.gameObject), m, v, o); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal virtual void AfterClone() { }
        internal virtual void Tick(float dt) { }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component[] GetComponentsInChildren(Type type)
        {
            return transform.Tree().SelectMany(t => t.gameObject.components).Where(c => type.IsInstanceOfType(c) && c).ToArray();
        }

        T Get<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public AudioSource audio { get { return Get<AudioSource>(); } }
        public Animation animation { get { return Get<Animation>(); } }
        public Rigidbody rigidbody { get { return Get<Rigidbody>(); } }
        public Collider collider { get { return Get<Collider>(); } }
        public Renderer renderer { get { return Get<Renderer>(); } }
        public ParticleSystem particleSystem { get { return Get<ParticleSystem>(); } }
        public ParticleEmitter particleEmitter { get { return Get<ParticleEmitter>(); } }

        public void SendMessage(string m) { SendMessage(m, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string m, SendMessageOptions o) { SendMessage(m, null, o); }
        public void SendMessage(string m, object v, SendMessageOptions o) { gameObject.SendMessage(m, v, o); }
        public void SendMessageUpwards(string m, object v, SendMessageOptions o)
        {
            var up = new List<GameObject>();
            for (Transform t = transform; t != null; t = t.parent) up.Add(t.gameObject);
            Messages.Send(up, m, v, o);
        }
        public void BroadcastMessage(string m, SendMessageOptions o) { gameObject.BroadcastMessage(m, null, o); }
        public void BroadcastMessage(string m, object v, SendMessageOptions o) { gameObject.BroadcastMessage(m, v, o); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    static class Messages
    {
        internal static void Send(IEnumerable<GameObject> targets, string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var go in targets.ToList())
                foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
                {
                    var m = Engine.Method(c.GetType(), method);
                    if (m == null) continue;
                    received = true;
                    Engine.Invoke(c, m, value);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("SendMessage " + method + " has no receiver!");
        }
    }

    public class Transform : Component
    {
        Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;

        internal IEnumerable<Transform> Tree()
        {
            yield return this;
            foreach (var c in children.ToList()) foreach (var t in c.Tree()) yield return t;
        }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                if (parentT != null) parentT.children.Remove(this);
                parentT = value;
                if (value != null) value.children.Add(this);
                position = p; rotation = r;
            }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.rotation.inverse * (value - parentT.position); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : parentT.rotation.inverse * value; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromTo(Vector3.up, value); }
        }

        /// <summary>
        /// No scale is applied in this stub. Unity's TransformPoint also scales the point by the
        /// transform's scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * p; }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformPoint(Vector3 p) { return rotation.inverse * (p - position); }
        public void LookAt(Vector3 target, Vector3 worldUp) { rotation = Quaternion.LookRotation(target - position, worldUp); }
        public void DetachChildren() { foreach (var c in children.ToList()) c.parent = null; }
    }
}
