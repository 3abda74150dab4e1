// Stand-in for the Unity engine (UnityEngine): Object (null on destroy), Instantiate with Unity's hierarchy clone, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        internal bool destroyed;
        internal int m_InstanceID = nextId++;
        string objName = "";

        public virtual string name
        {
            get { return objName; }
            set { objName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            Engine.QueueDestroy(obj, Time.time + t);
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
                result[i] = (T)all[i];
            return result;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || go.InPrefab || !go.activeInHierarchy)
                    continue;
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    result.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        result.Add(c);
                }
            }
            return result.ToArray();
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original, Transform parent)
        {
            return Clone(original, parent, false, Vector3.zero, Quaternion.identity, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent, false, Vector3.zero, Quaternion.identity, instantiateInWorldSpace);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, true, position, rotation, true);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, true, position, rotation, true);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Instantiate((Object)original, parent, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        // Clones the GameObject hierarchy of original (or the plain asset itself); returns the clone of original.
        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation, bool worldStays)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            if (srcRoot == null && original is Component)
                srcRoot = ((Component)original).gameObject;
            if (original is Material)
            {
                Material m = new Material((Material)original);
                m.name = original.name + "(Clone)";
                return m;
            }
            if (srcRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Engine.building++;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root;
            try
            {
                root = CloneObject(srcRoot, map);
                root.name = srcRoot.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map);
                }
                Transform t = root.transform;
                Transform src = srcRoot.transform;
                if (placed)
                {
                    t.SetParent(parent, false);
                    t.position = position;
                    t.rotation = rotation;
                }
                else if (worldStays)
                {
                    t.position = src.position;
                    t.rotation = src.rotation;
                    t.SetParent(parent, true);
                }
                else
                {
                    t.SetParent(parent, false);
                }
            }
            finally
            {
                Engine.building--;
            }
            Engine.SyncAll();
            if (original is Component)
                return (Object)map[original];
            return root;
        }

        static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, src.transform.GetType() == typeof(Transform) ? null : src.transform.GetType());
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfValue = src.activeSelf;
            map[src] = go;
            Transform st = src.transform;
            Transform t = go.transform;
            map[st] = t;
            t.CopyLocalFrom(st);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component n = go.AddComponent(c.GetType(), false);
                if (n is Behaviour)
                    ((Behaviour)n).enabledValue = ((Behaviour)c).enabledValue;
                map[c] = n;
            }
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CloneObject(st.GetChild(i).gameObject, map);
                child.transform.SetParent(t, false);
            }
            return go;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list))
                return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))
                {
                    if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component))
                        break;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || IsEngineType(t))
                        list.Add(f);
                }
            }
            fieldCache[type] = list;
            return list;
        }

        // Engine-side holders (Text, Image, Light...) keep their state in fields that are copied as Unity would serialize them.
        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), map);
                if (v != NotSerialized)
                    f.SetValue(dst, v);
            }
        }

        static readonly object NotSerialized = new object();

        // The clone's value of a serialized field; NotSerialized for a plain class Unity would not serialize (left as the clone made it).
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null)
                return null;
            Type t = v.GetType();
            if (v is Object)
            {
                object mapped;
                return map.TryGetValue(v, out mapped) ? mapped : v;
            }
            if (t.IsPrimitive || t.IsEnum || v is string)
                return v;
            if (v is Delegate)
            {
                // A listener on an object of the clone calls the clone's (as a persistent UnityEvent listener).
                Delegate d = (Delegate)v;
                object target;
                if (d.Target is Object && map.TryGetValue(d.Target, out target) && d.GetInvocationList().Length == 1)
                    return Delegate.CreateDelegate(t, target, d.Method);
                return v;
            }
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1)
                    return a.Clone();
                Array b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    b.SetValue(CopyValue(a.GetValue(i), map), i);
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList a = (IList)v;
                IList b = (IList)Activator.CreateInstance(t);
                foreach (object item in a)
                    b.Add(CopyValue(item, map));
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary a = (IDictionary)v;
                IDictionary b = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in a)
                    b[e.Key] = CopyValue(e.Value, map);
                return b;
            }
            if (t.IsValueType)
            {
                if (!t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t) || t.Namespace == "System")
                    return v;
                object boxed = Activator.CreateInstance(t);
                CopyFields(v, boxed, map);
                return boxed;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"))
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map);
                return copy;
            }
            if (!t.IsValueType && !IsEngineType(t) && !(v is IEnumerable))
                return NotSerialized;
            return v;
        }
    }
}
