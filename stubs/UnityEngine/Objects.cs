// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour, with the
// script lifecycle, coroutines, invokes, messages, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        string objName;
        internal bool destroyed;
        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Compares references only, so a destroyed object's Equals(null) is false, unlike Unity,
        /// where Equals follows == and a destroyed object equals null.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Returns the bare name, unlike Unity, which appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj != null) Engine.destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); }

        internal virtual void DestroyNow() { destroyed = true; }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in Engine.SceneObjects())
                if (g.activeInHierarchy)
                {
                    if (type.IsAssignableFrom(typeof(GameObject))) found.Add(g);
                    foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
                }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        bool active = true;
        /// <summary>
        /// Any string is accepted as a tag, and FindGameObjectWithTag with an unknown tag just
        /// returns null, unlike Unity, which throws for a tag not defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = types != null && types.Contains(typeof(RectTransform));
            Attach(rect ? new RectTransform() : new Transform());
            Engine.all.Add(this);
            if (types != null) foreach (Type t in types) if (t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool inPrefab { get { return transform.root.gameObject.isPrefab; } }
        internal bool live { get { return !inPrefab && !destroyed && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<Component> before = Engine.Scripts(this, true);
            active = value;
            if (inPrefab || Engine.loading) return;
            if (value)
                foreach (Component c in Engine.Scripts(this, true)) Engine.Activate(c);
            else
                foreach (Component c in before) Engine.Deactivate(c);
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = Attach((Component)Activator.CreateInstance(type));
            foreach (FieldInfo f in Cloner.Serialized(type)) if (f.GetValue(c) == null) f.SetValue(c, Cloner.Empty(f.FieldType));
            if (live && !Engine.loading) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        /// <summary>
        /// Components on inactive children are included, unlike Unity's default for
        /// GetComponentsInChildren and GetComponentInChildren, which skip inactive GameObjects
        /// unless includeInactive is passed.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            Walk(transform, t => list.AddRange(t.gameObject.components.OfType<T>()));
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !c.Equals(null)) return c;
            }
            return default(T);
        }
        internal static void Walk(Transform t, Action<Transform> action)
        {
            action(t);
            foreach (Transform c in t.children.ToArray()) Walk(c, action);
        }

        /// <summary>
        /// Both overloads ignore the options, so RequireReceiver logs nothing when no script has
        /// the method, unlike Unity, which logs an error.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true); }

        public static GameObject Find(string name)
        {
            return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        /// <summary>
        /// OnDisable runs for the live scripts, but OnDestroy is never called here or anywhere else
        /// in this stub, unlike Unity, which calls it on each awoken script of a destroyed object.
        /// </summary>
        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Component c in Engine.Scripts(this, true)) Engine.Deactivate(c);
            Walk(transform, t => { t.gameObject.destroyed = true; foreach (Component c in t.gameObject.components) c.destroyed = true; });
            transform.SetParent(null);
            Engine.all.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        internal override void DestroyNow()
        {
            // Destroying a Transform is silently ignored, where Unity logs an error; OnDestroy is
            // not called for a removed script either.
            if (destroyed || this is Transform) return;
            Engine.Deactivate(this);
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (go == null || !go.live || Engine.loading) return;
                if (value) Engine.Activate(this); else Engine.Deactivate(this);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal bool done;
        internal long frame;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Engine.coroutines) if (c.owner == this && c.routine == routine) c.done = true; }
        // Only coroutines started by name stop this way; the scripts start theirs from an IEnumerator.
        public void StopCoroutine(string methodName) { }

        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = -1f }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate }); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// Both attributes drop their arguments, unlike Unity's, which keep them in public header, min
    /// and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    /// Clones an object's hierarchy with its components' public and [SerializeField] fields, remapping
    /// references that point inside the copied hierarchy.
    static class Cloner
    {
        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = Engine.loading;
            Engine.loading = true;
            GameObject copy = CopyTree(source.transform, null, map).gameObject;
            foreach (KeyValuePair<Object, Object> p in map.ToArray())
                if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            Engine.loading = wasLoading;
            if (!wasLoading && copy.activeInHierarchy) foreach (Component c in Engine.Scripts(copy, true)) Engine.Activate(c);
            return map[original];
        }

        static Transform CopyTree(Transform src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, src is RectTransform ? new[] { typeof(RectTransform) } : null);
            g.tag = src.gameObject.tag;
            g.layer = src.gameObject.layer;
            g.SetActive(src.gameObject.activeSelf);
            map[src.gameObject] = g;
            map[src] = g.transform;
            if (parent != null) g.transform.parent = parent;
            g.transform.localPosition = src.localPosition;
            g.transform.localRotation = src.localRotation;
            g.transform.localScale = src.localScale;
            foreach (Component c in src.gameObject.components)
                if (!(c is Transform)) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in src.children) CopyTree(child, g.transform, map);
            return g.transform;
        }

        internal static IEnumerable<FieldInfo> Serialized(Type t)
        {
            for (; t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly) yield return f;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serialized(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
            Behaviour b = from as Behaviour;
            if (b != null) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Array a = v as Array;
            if (a != null)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            IList l = v as IList;
            if (l != null && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) copy.Add(Remap(e, map));
                return copy;
            }
            if (v != null && Plain(v.GetType()))
            {
                object copy = Activator.CreateInstance(v.GetType());
                foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) f.SetValue(copy, Remap(f.GetValue(v), map));
                return copy;
            }
            return v;
        }

        static bool Plain(Type t) { return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t); }

        // What Unity's serializer leaves in a field it creates: never null for strings, arrays, lists and serializable classes.
        internal static object Empty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            return Plain(t) && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
        }
    }
}
