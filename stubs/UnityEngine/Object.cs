/*
 * Stand-in for the Unity engine (namespace UnityEngine): objects, game objects, components,
 * behaviours and the transform hierarchy, reduced to what the game's scripts call, with Unity's
 * rules where the code leans on them. A destroyed object equals null and is false in an if;
 * Destroy takes effect at the end of the frame. Awake and OnEnable run when a behaviour first
 * finds its object active in the hierarchy, Start before its first Update. Instantiate copies a
 * whole tree with each behaviour's public fields, references inside the tree pointing at the copies.
 * Positions ignore the parents' rotation: there is no renderer to show it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool isDestroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        internal virtual bool destroyed { get { return isDestroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Compares references only, so a destroyed object's Equals(null) is false here, while
        /// Unity's Equals follows the == rule and gives true.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives the bare name, while Unity's ToString appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Host.Destroy(obj); }
        /// <summary>
        /// Does nothing in this stub; Unity keeps the object's root alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, position, rotation);
        }

        /// <summary>
        /// Only components are searched, so asking for GameObject gives an empty array here, while
        /// Unity returns the active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject obj in Host.objects)
                if (obj.activeInHierarchy)
                    foreach (Component c in obj.components)
                        if (c is T item)
                            found.Add(item);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeValue = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.owner = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf { get { return activeValue; } }

        public bool activeInHierarchy
        {
            get { return activeValue && !isDestroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeValue == value)
                return;
            activeValue = value;
            Refresh();
        }

        internal void Refresh()
        {
            bool active = activeInHierarchy;
            foreach (Component c in components.ToArray())
                c.Refresh(active);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Refresh();
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T item && !c.removed)
                    return item;
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.owner = this;
            Cloner.SetSerializedDefaults(c);
            components.Add(c);
            c.OnAttached();
            c.Refresh(activeInHierarchy);
            return c;
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && Host.Find(b.GetType(), methodName, 0) != null)
                {
                    received = true;
                    Host.Call(b, methodName);
                }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool removed;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        internal override bool destroyed { get { return removed || owner.isDestroyed; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        internal virtual void Refresh(bool active) { }
        internal virtual void OnAttached() { }
        internal Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                Refresh(owner.activeInHierarchy);
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && !destroyed && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        internal override void Refresh(bool active)
        {
            if (active && !awoken && !destroyed)
            {
                awoken = true;
                Host.Call(this, "Awake");
            }
            bool now = active && enabled && !destroyed;
            if (now != live)
            {
                live = now;
                Host.Call(this, now ? "OnEnable" : "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.InvokeRepeating(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// Angles are kept as set, with no wrap into 0 to 360, so storing -90 reads back -90 here
        /// but 270 in Unity.
        /// </summary>
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get { return parentValue; }
            set
            {
                Vector3 worldPosition = position, worldScale = lossyScale, worldAngles = eulerAngles;
                Link(value);
                position = worldPosition;
                localScale = Divide(worldScale, parentValue is null ? Vector3.one : parentValue.lossyScale);
                eulerAngles = worldAngles;
                gameObject.Refresh();
            }
        }

        internal void Link(Transform value)
        {
            if (!(parentValue is null))
                parentValue.children.Remove(this);
            parentValue = value;
            if (!(value is null))
                value.children.Add(this);
        }

        public Vector3 position
        {
            get { return parentValue is null ? localPosition : parentValue.position + Vector3.Scale(parentValue.lossyScale, localPosition); }
            set { localPosition = parentValue is null ? value : Divide(value - parentValue.position, parentValue.lossyScale); }
        }

        public Vector3 lossyScale
        {
            get { return parentValue is null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return parentValue is null ? localEulerAngles : parentValue.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentValue is null ? value : value - parentValue.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public int childCount { get { return children.Count; } }
        /// <summary>
        /// Adding Euler angles matches Unity's Rotate only for turns about one axis, since Unity
        /// composes the rotations as quaternions in local space.
        /// </summary>
        public void Rotate(Vector3 eulers) { localEulerAngles += eulers; }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // A zero parent scale leaves that component as it is, so the child shows when the parent grows.
        static Vector3 Divide(Vector3 v, Vector3 by)
        {
            return new Vector3(by.x == 0 ? v.x : v.x / by.x, by.y == 0 ? v.y : v.y / by.y, by.z == 0 ? v.z : v.z / by.z);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    static class Cloner
    {
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is MonoBehaviour)
                    CopyFields(pair.Key, pair.Value, map);
            if (position.HasValue)
                copy.transform.position = position.Value;
            if (rotation.HasValue)
                copy.transform.rotation = rotation.Value;
            copy.Refresh();
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeValue = source.activeValue;
            copy.tag = source.tag;
            copy.transform.Link(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.removed)
                    continue;
                Component cc;
                if (c is MonoBehaviour)
                {
                    cc = (Component)Activator.CreateInstance(c.GetType());
                    ((Behaviour)cc).enabledValue = ((Behaviour)c).enabledValue;
                }
                else
                    cc = c.Copy();
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Only public, non-readonly fields are copied, while Unity's Instantiate also copies
        /// private fields marked SerializeField.
        /// </summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly)
                        yield return f;
        }

        static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(copy, Remap(f.GetValue(source), map));
        }

        /// <summary>
        /// Any other object, such as an instance of a plain class or a Dictionary, is shared by the
        /// original and the copy; Unity's serializer gives the copy its own instance of a
        /// Serializable class and leaves a type it cannot serialize at its default.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // Unity's serializer never leaves a list, array or string field of a behaviour null.
        internal static void SetSerializedDefaults(Component c)
        {
            if (!(c is MonoBehaviour))
                return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null)
                    continue;
                if (f.FieldType == typeof(string))
                    f.SetValue(c, "");
                else if (f.FieldType.IsArray)
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(f.FieldType))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }
    }
}
