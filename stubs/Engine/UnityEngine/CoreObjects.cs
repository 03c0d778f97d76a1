// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour): holds the hierarchy
// and its components, runs the life cycle through EngineHost, and follows the placeholder rules of DESIGN.md.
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
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineHost.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object, or a component on one, marks the root of its hierarchy as kept.
            // Unity applies DontDestroyOnLoad only to root GameObjects, or components on them, and
            // warns for any other object.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                found.AddRange(go.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed));
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        { return (T)Clone(original, parent, worldPositionStays, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        { return (T)Clone(original, null, false, Tuple.Create(position, rotation)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        { return (T)Clone(original, parent, false, Tuple.Create(position, rotation)); }
        public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        { return Clone(original, null, false, Tuple.Create(position, rotation)); }

        static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> place)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                // MemberwiseClone is a shallow copy, so arrays, lists and other reference fields
                // stay shared between the original and its clone. Unity's Instantiate of an object
                // that is not a GameObject or component copies its serialized data instead.
                var copy = (Object)original.MemberwiseClone();
                copy.objectName = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            using (EngineHost.Suspend())
            {
                clone = CopyTree(sourceObject, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) Serialization.CopyFields(from, (Component)pair.Value, map);
                clone.name = sourceObject.name + "(Clone)";
                if (place != null) { clone.transform.position = place.Item1; clone.transform.rotation = place.Item2; }
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays || place != null);
            }
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { placeholder = source.placeholder, activeSelf = source.activeSelf, layer = source.layer, tag = source.tag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyLocal(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var added = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)added).enabledState = b.enabledState;
                copy.Attach(added);
                map[c] = added;
                if (added is MonoBehaviour mb && !copy.asset) EngineHost.Added(mb);
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.tag == t; }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        { gameObject.BroadcastMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledState = true;
        public bool enabled
        {
            get { return enabledState; }
            set
            {
                if (enabledState == value) return;
                enabledState = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                    EngineHost.Message(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return enabledState && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return EngineHost.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c.Runs(routine)); }
        public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { EngineHost.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad, placeholder, asset, listed;
        internal bool activeSelf_ = true;
        readonly HashSet<Type> adding = new HashSet<Type>();
        readonly RectTransform rectTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = EngineHost.BuildingAsset;
            // Every object here carries a RectTransform, which transform returns. In Unity a new
            // GameObject gets a plain Transform, and only UI objects carry a RectTransform.
            rectTransform = new RectTransform();
            Attach(rectTransform);
            if (!asset) EngineHost.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return rectTransform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag, and CompareTag only compares strings. Unity throws when
        /// a tag that is not defined in the project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) { return tag == t; }
        public bool activeSelf { get { return activeSelf_; } internal set { activeSelf_ = value; } }
        public bool activeInHierarchy
        {
            get { return activeSelf_ && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            bool wasActive = activeInHierarchy;
            activeSelf_ = value;
            if (wasActive != activeInHierarchy) EngineHost.ActiveChanged(this, activeInHierarchy);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            // Required components come first; a type on its way in counts as there, so two that require each other end.
            adding.Add(type);
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!adding.Any(required.m_Type0.IsAssignableFrom) && !components.Any(x => required.m_Type0.IsInstanceOfType(x) && !x.destroyed))
                    AddComponent(required.m_Type0);
            adding.Remove(type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!EngineHost.DeferPrepare(c)) Serialization.Prepare(c, listed); // on a built scene object: the game's code adds it
            if (c is MonoBehaviour mb && !asset) EngineHost.Added(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
            // When placeholder is set and listed is not, a component type that is missing and can
            // be added (a concrete Component) is added and returned. Unity's GetComponent returns
            // null when the object has no such component.
            if (found == null && placeholder && !listed && CanAdd(type)) found = AddComponent(type);
            return found;
        }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
        static bool CanAdd(Type type) { return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract; }

        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T found = Descendants(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
            // This has the same placeholder rule as GetComponent: the missing component is added
            // to this object itself, not to a child, where Unity would return null.
            if (found == null && placeholder && !listed && CanAdd(typeof(T))) found = (T)(object)AddComponent(typeof(T));
            return found;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        { return Descendants(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components) if (c is T found && !c.destroyed) return found;
            return default(T);
        }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Descendants(includeInactive)) yield return g;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                received |= EngineHost.Message(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is never used, and each object gets DontRequireReceiver, so no
            // error is logged when nothing in the hierarchy receives the message. Unity logs an
            // error for RequireReceiver when no receiver is found.
            foreach (GameObject g in Descendants(false).ToList()) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    if (go.transform.parent != null) continue;
                    string path = name.TrimStart('/');
                    string first = path.Split('/')[0];
                    if (go.name != first) continue;
                    Transform t = path.Length == first.Length ? go.transform : go.transform.Find(path.Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else if (go.name == name) return go;
            }
            return null;
        }
    }

    /// <summary>Unity's serialization rules as the stand-in needs them: copying a component's serialized fields
    /// (Instantiate) and the placeholder rules (null references filled with blank children, null arrays emptied).</summary>
    static class Serialization
    {
        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            bool engine = type.Assembly == typeof(Object).Assembly;
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                if (Serializable(f.FieldType)) f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, 0));
        }

        static object Copy(object value, Type type, Dictionary<object, object> map, int depth)
        {
            if (value == null || type.IsPrimitive || type.IsEnum || value is string) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array array)
            {
                Type e = type.GetElementType();
                Array copy = Array.CreateInstance(e, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), e, map, depth), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                Type e = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(Copy(item, e, map, depth));
                return copy;
            }
            if (depth > 7 || type.IsValueType && type.IsPrimitive) return value;
            object fresh = Activator.CreateInstance(value.GetType(), true);
            foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType)) f.SetValue(fresh, Copy(f.GetValue(value), f.FieldType, map, depth + 1));
            return fresh;
        }

        /// <summary>A new component as a prefab would hold it: null arrays and lists empty; on a placeholder, null
        /// references to objects and components filled with blank children carrying that type.</summary>
        static int nesting; // blank prefab assets restart the depth, so a cycle through them is cut by nesting
        static bool byCode; // a component the game's code adds to a built scene object gets no blank children, as in Unity
        internal static void Prepare(Component c, bool addedByCode = false)
        {
            nesting++; bool outer = byCode; byCode = addedByCode;
            try { PrepareFields(c); } finally { nesting--; byCode = outer; }
        }

        static void PrepareFields(Component c)
        {
            GameObject owner = c.gameObject;
            bool engine = c.GetType().Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                Type t = f.FieldType;
                if (!Serializable(t) || EngineHost.unset.Contains(Tuple.Create(c, f.Name))) continue;
                if (engine && !f.IsPublic && !(t.IsArray || t.IsGenericType)) continue;
                object value = f.GetValue(c), completed = Complete(value, t, f.Name, owner, 0);
                if (completed != value || t.IsValueType) f.SetValue(c, completed);
            }
        }

        /// <summary>What a complete prefab holds where a serialized field is null: an empty array or list; on a
        /// placeholder also an empty string, a blank sprite, a blank child for an object or component (or the ancestor's or
        /// scene root's one), and a plain class deserialized with its own fields completed the same way.</summary>
        static object Complete(object value, Type t, string name, GameObject owner, int depth)
        {
            if (value == null)
            {
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
                if (!owner.placeholder || byCode || Depth(owner) > 8 || nesting > 16) return null;
                if (t == typeof(string)) return "";
                if (t == typeof(GameObject)) return Blank(owner, name);
                if (typeof(Component).IsAssignableFrom(t))
                {
                    if (t.IsAbstract) return null;
                    // A reference to what an ancestor or a scene root carries is that object, as in the complete scene.
                    Component existing = Ancestors(owner).Concat(t.Assembly == typeof(Object).Assembly ? new GameObject[0] : EngineHost.Roots())
                        .SelectMany(g => g.components).FirstOrDefault(t.IsInstanceOfType);
                    if (existing != null) return existing;
                    GameObject blank = Blank(owner, name);
                    return blank.GetComponent(t) ?? blank.AddComponent(t); // a child of that name carrying it already is the one
                }
                if (t == typeof(Sprite)) return new Sprite { name = name }; // missing art: a blank sprite
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) return null;
                value = Activator.CreateInstance(t);
            }
            if (Plain(t) && owner.placeholder && depth < 3)
                foreach (FieldInfo d in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (!d.IsInitOnly && Serializable(d.FieldType))
                    {
                        object inner = d.GetValue(value), completed = Complete(inner, d.FieldType, d.Name, owner, depth + 1);
                        if (completed != inner || d.FieldType.IsValueType) d.SetValue(value, completed);
                    }
            // The entries of a serialized array or list of a plain class are never null either (Unity makes each one).
            Type e = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
            if (e != null && value is IList list && owner.placeholder && depth < 3 && Plain(e))
                for (int i = 0; i < list.Count; i++) list[i] = Complete(list[i], e, name, owner, depth);
            return value;
        }

        /// <summary>A plain class, or a serializable struct of the game's (e.g. one of tween references): completed field by field.</summary>
        static bool Plain(Type t)
        {
            return (!t.IsValueType || !t.IsPrimitive && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute), false)) && !t.IsArray && !t.IsGenericType
                && t != typeof(string) && !typeof(Object).IsAssignableFrom(t);
        }

        static IEnumerable<GameObject> Ancestors(GameObject g)
        {
            for (Transform t = g.transform.parent; t != null; t = t.parent) yield return t.gameObject;
        }
        static int Depth(GameObject g) { return Ancestors(g).Count(); }

        /// <summary>A blank child for a reference; one whose name says it is a prefab is a blank prefab asset instead,
        /// which the code instantiates and which takes no part in the scene.</summary>
        static GameObject Blank(GameObject owner, string name)
        {
            // A child of that name that the host's scene builder already gave the object is the one referenced.
            for (int i = 0; i < owner.transform.childCount; i++) if (owner.transform.GetChild(i).name == name) return owner.transform.GetChild(i).gameObject;
            if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) < 0) return BlankChild(owner, name);
            using (EngineHost.AsAsset(true)) return new GameObject(name) { placeholder = true };
        }

        internal static GameObject BlankChild(GameObject parent, string name)
        {
            GameObject child;
            using (EngineHost.AsAsset(parent.asset)) child = new GameObject(name) { placeholder = true };
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
