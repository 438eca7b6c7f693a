// Stand-in for the Unity engine's UnityEngine.Object: names, null checks by liveness, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int ms_NextId;
        int m_Id = ++ms_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        /// <summary>
        /// Gives for example "Cube (GameObject)", while Unity writes the full type name, as in
        /// "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

        public static implicit operator bool(Object exists) { return Alive(exists); }

        public static bool operator ==(Object x, Object y)
        {
            if (!Alive(x) || !Alive(y))
                return !Alive(x) && !Alive(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }

        public override int GetHashCode() { return m_Id; }

        /// <summary>Destroys the object at the end of the frame, or once t seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t = 0f) { EngineLoop.ScheduleDestroy(obj, t); }

        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

        /// <summary>The components of type T on the scene's active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.m_Components).OfType<T>().ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go)
                return CloneHierarchy(go, parent) as T;
            if (original is Component c)
                return CloneHierarchy(c.gameObject, parent, c) as T;
            // This is a shallow field-by-field copy, so lists and other reference fields stay
            // shared with the original. Unity copies such an object through serialization, and the
            // clone gets its own copy of the serialized data.
            Object copy = (Object)original.MemberwiseClone();
            copy.m_Id = ++ms_NextId;
            copy.m_Name = original.name + "(Clone)";
            return (T)copy;
        }

        /// <summary>Copies a hierarchy with its components and their fields; references inside the copied hierarchy point at the copies.</summary>
        static Object CloneHierarchy(GameObject original, Transform parent, Component wanted = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneObjects(original, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Transform from)
                {
                    var to = (Transform)pair.Value;
                    to.localPosition = from.localPosition;
                    to.localRotation = from.localRotation;
                    to.localScale = from.localScale;
                }
                else if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            if (parent != null)
                root.transform.SetParent(parent, false);
            EngineLoop.Refresh(root);
            return wanted != null ? map[wanted] : root;
        }

        static GameObject CloneObjects(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, false);
            copy.m_ActiveSelf = original.m_ActiveSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.m_Components.Skip(1))
                map[c] = copy.AttachComponent(c.GetType(), false);
            foreach (Transform child in original.transform)
                CloneObjects(child.gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        /// <summary>Copies what Unity serializes: an engine component's state, a script's public and [SerializeField]
        /// fields; serializable data is copied anew, and references into the copied hierarchy point at the copies.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)
                        f.SetValue(to, Remap(f.GetValue(from), map, depth));
            if (from is Behaviour b)
                ((Behaviour)to).m_Enabled = b.m_Enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value?.GetType();
            // A null field of a [Serializable] class stays null in the copy. Unity's serializer
            // gives the clone a fresh instance there instead.
            if (value == null || type.IsPrimitive || type.IsEnum || value is string || depth > 10)
                return value;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    copy.Add(Remap(item, map, depth + 1));
                return copy;
            }
            // Dictionaries are copied here. Unity does not serialize Dictionary fields, so its
            // clone would not carry the original's entries.
            if (value is IDictionary dict && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dict)
                    copy.Add(entry.Key, Remap(entry.Value, map, depth + 1));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && type.Assembly != typeof(object).Assembly
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
