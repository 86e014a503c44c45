// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour, Transform)
// with Unity's lifecycle order, coroutines and Invoke, run by EngineLoop. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }
        public override string ToString() { return name; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o is Object x && x == this); }
        public override int GetHashCode() { return id; }
        static bool IsNull(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        public static Object Instantiate(Object original) { return Clone(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Clone(original, null);
            Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
            t.position = position; t.rotation = rotation;
            return o;
        }
        static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return GameObject.CloneTree(go, parent);
            if (original is Component c) { GameObject g = GameObject.CloneTree(c.gameObject, parent); return g.GetComponent(c.GetType()); }
            return original;
        }
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            if (t > 0) EngineLoop.ScheduleDestroy(obj, Time.time + t); else EngineLoop.ScheduleDestroy(obj, -1);
        }
        public static void DestroyImmediate(Object obj) { if (obj != null) EngineLoop.DestroyNow(obj); }
        /// <summary>
        /// Does nothing here; Unity keeps the object alive through scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindAll(type).LastOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T)).Cast<T>().ToArray(); }
        static IEnumerable<Object> FindAll(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject g in EngineLoop.AllObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) list.Add(g);
                foreach (Component c in g.components) if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.OrderBy(o => o.id);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        bool _activeSelf = true;
        internal bool isAsset;
        /// <summary>Blank prefab (missing art): Find creates children, GetComponent adds what is asked.</summary>
        public bool isPlaceholder;
        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag not defined in the project is
        /// set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types) : this(name, false)
        {
            foreach (Type t in types) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (!asset) EngineLoop.AddRoot(this);
        }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return !isAsset && !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            UpdateActivation();
        }
        internal void UpdateActivation()
        {
            if (isAsset) return;
            bool active = activeInHierarchy;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Refresh(active);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.UpdateActivation();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !isAsset) mb.Refresh(activeInHierarchy);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // Unity's GetComponent returns null for a missing component; under a placeholder here,
            // a new one is created with default field values and returned.
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform))
                return AddComponent(type);
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        /// <summary>Finds the newest active object by name, or by path: "/A/B" from a root, "A/B" from any A.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            GameObject found = null;
            foreach (GameObject g in EngineLoop.AllObjects())
            {
                if (g.name != parts[0] || !g.activeInHierarchy || (name.StartsWith("/") && g.transform.parent != null)) continue;
                GameObject hit = g;
                if (parts.Length > 1)
                {
                    Transform t = g.transform.FindPath(parts[1], false);
                    hit = t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
                }
                if (hit != null && (found == null || hit.id > found.id)) found = hit;
            }
            return found;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = EngineLoop.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
                EngineLoop.Call(c, m, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal static GameObject CloneTree(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(original, map);
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.Activate();
            return copy;
        }
        static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name + (map.Count == 0 ? "(Clone)" : ""), true);
            g._activeSelf = src._activeSelf;
            g.isPlaceholder = src.isPlaceholder;
            map[src] = g; map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in src.transform.children)
            {
                GameObject cc = CopyObjects(ch.gameObject, map);
                cc.transform.localPosition = ch.localPosition; cc.transform.localRotation = ch.localRotation; cc.transform.localScale = ch.localScale;
                cc.transform._parent = g.transform;
                g.transform.children.Add(cc.transform);
            }
            return g;
        }
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            // Every instance field is copied here, private ones included, whether or not it
            // carries SerializeField; Unity's Instantiate copies only serialized fields. Readonly
            // and NonSerialized fields are skipped.
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    object v = f.GetValue(src);
                    // References to objects inside the cloned tree point to their copies, as in
                    // Unity. Other reference values, such as lists and arrays, are shared with the
                    // original here, whereas Unity gives the clone its own copy of serialized
                    // lists.
                    if (v is Object o && o != null && map.TryGetValue(o, out Object mapped)) v = mapped;
                    f.SetValue(dst, v);
                }
        }
        /// <summary>Brings a tree built as an asset into the scene, running Awake/OnEnable as Unity does.</summary>
        internal void Activate()
        {
            SetAssetFlag(this, false);
            if (transform.parent == null) EngineLoop.AddRoot(this);
            UpdateActivation();
        }
        static void SetAssetFlag(GameObject g, bool v)
        {
            g.isAsset = v;
            foreach (Transform ch in g.transform.children) SetAssetFlag(ch.gameObject, v);
        }
        /// <summary>Makes a prefab asset (not in the scene) for Resources.</summary>
        public static GameObject CreateAsset(string name) { return new GameObject(name, true) { isPlaceholder = true }; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour mb) mb.Refresh(gameObject.activeInHierarchy); }
        }
        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableCalled, started;

        internal void Refresh(bool active)
        {
            if (destroyed) return;
            if (active && !awoken) { awoken = true; EngineLoop.Invoke(this, "Awake"); if (destroyed) return; }
            bool on = active && enabled;
            if (on && !enableCalled) { enableCalled = true; EngineLoop.Invoke(this, "OnEnable"); }
            else if (!on && enableCalled) { enableCalled = false; EngineLoop.Invoke(this, "OnDisable"); }
            if (!active) EngineLoop.StopCoroutines(this, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineLoop.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.Root == routine); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal IEnumerator Root;
        internal bool done;
        internal object waitFor;
        internal float waitUntil = -1;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            if (_parent != null) _parent.children.Remove(this); else EngineLoop.RemoveRoot(gameObject);
            _parent = p;
            if (p != null)
            {
                p.children.Add(this);
                if (gameObject.isAsset != p.gameObject.isAsset && !p.gameObject.isAsset) gameObject.Activate();
            }
            else if (!gameObject.isAsset) EngineLoop.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            gameObject.UpdateActivation();
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
        }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        public void Translate(Vector3 t) { position += rotation * t; }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
        }

        /// <summary>Finds a descendant by path; under a placeholder a missing child is created.</summary>
        public Transform Find(string path) { return FindPath(path, true); }
        internal Transform FindPath(string path, bool create)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed && !c.gameObject.destroyed);
                if (next == null)
                {
                    if (!t.gameObject.isPlaceholder || !create) return null;
                    GameObject g = new GameObject(part, true) { isPlaceholder = true };
                    g.transform._parent = t; t.children.Add(g.transform);
                    if (!t.gameObject.isAsset) g.Activate();
                    next = g.transform;
                }
                t = next;
            }
            return t;
        }
    }
}
