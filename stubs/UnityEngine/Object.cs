// Part of the plain stand-in for the Unity engine: UnityEngine.Object (fake null, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized]
        string m_Name = "";
        [NonSerialized]
        internal bool m_Destroyed;
        // Destroy was called; the object goes at the end of the frame and gets no Start/Update before.
        [NonSerialized]
        internal bool m_Doomed;

        public string name
        {
            get => this is Component c ? c.gameObject?.name : m_Name;
            set
            {
                if (this is Component c)
                {
                    if (c.gameObject != null)
                    {
                        c.gameObject.name = value;
                    }
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        // A destroyed object equals null, as in Unity; only a cast to object sees the real reference.
        static bool IsNull(Object o) => o is null || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other is null && m_Destroyed;
        }

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, false, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj == null || obj.m_Doomed)
            {
                return;
            }
            obj.m_Doomed = true;
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.Subtree())
                {
                    g.m_Doomed = true;
                }
            }
            UnityHost.s_PendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyNow(obj);
        }

        // Applies to the whole hierarchy the object is part of.
        public static void DontDestroyOnLoad(Object target)
        {
            // For an object that is not a root, Unity logs a warning and keeps the object off the
            // persistent list; this stub instead marks the object's whole root hierarchy.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            foreach (GameObject g in go.transform.root.gameObject.Subtree())
            {
                g.m_Persistent = true;
            }
        }

        // OnDisable, then OnDestroy of every awakened script, then the objects leave the hierarchy and read as null.
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> all = go.Subtree();
                if (go.activeInHierarchy)
                {
                    GameObject.Deactivate(go);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                        {
                            UnityHost.Send(mb, "OnDestroy");
                        }
                    }
                }
                go.transform.Detach();
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components)
                    {
                        c.m_Destroyed = true;
                        UnityHost.Forget(c);
                    }
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of " + obj.name);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.Disable(false);
                    if (mb.m_Awoken)
                    {
                        UnityHost.Send(mb, "OnDestroy");
                    }
                }
                c.gameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
                UnityHost.Forget(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An asset (material, sprite...): a plain copy.
                var copy = (T)original.MemberwiseClone();
                copy.m_Doomed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, typeof(Component), map, 0);
                }
            }
            Transform t = clone.transform;
            Transform st = source.transform;
            if (parent == null || worldStays || position.HasValue)
            {
                t.localPosition = st.position;
                t.localRotation = st.rotation;
            }
            if (parent != null)
            {
                t.SetParentInternal(parent, worldStays);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            // The copies get OnAfterDeserialize, but the originals never get OnBeforeSerialize
            // here, whereas Unity calls OnBeforeSerialize on the source objects before it copies
            // them.
            foreach (Object o in map.Values)
            {
                (o as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            }
            if (clone.activeInHierarchy)
            {
                GameObject.Activate(clone);
            }
            return (T)map[original];
        }

        // The objects and components of the hierarchy, not yet woken, with each original mapped to its copy.
        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType(), false);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform))
                {
                    map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                }
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CloneTree(child.gameObject, map).transform.SetParentInternal(go.transform, false);
            }
            return go;
        }

        // Serialized state as Unity copies it: public and [SerializeField] fields of scripts, every field of the
        // engine's own types unless [NonSerialized]. References into the cloned hierarchy go to the copies.
        static void CopyFields(object src, object dst, Type stop, Dictionary<Object, Object> map, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = src.GetType(); type != null && type != stop && type != typeof(object); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(flags))
                {
                    if (f.IsNotSerialized || !engine && (f.IsInitOnly || !f.IsPublic && !IsMarkedSerialized(f)))
                    {
                        continue;
                    }
                    if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out object value))
                    {
                        f.SetValue(dst, value);
                    }
                }
            }
        }

        static bool IsMarkedSerialized(FieldInfo f)
        {
            foreach (CustomAttributeData a in f.CustomAttributes)
            {
                if (a.AttributeType.Name.StartsWith("SerializeField"))
                {
                    return true;
                }
            }
            return false;
        }

        static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null)
            {
                return typeof(Object).IsAssignableFrom(declared) || declared == typeof(string) || declared.IsArray
                    || IsList(declared) || IsSerializableClass(declared);
            }
            if (value is Object o)
            {
                result = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
            {
                return true;
            }
            if (depth > 10)
            {
                return false;
            }
            if (t.IsValueType)
            {
                if (t.Assembly != typeof(Object).Assembly && t.Namespace?.StartsWith("System") != true)
                {
                    CopyFields(value, result, null, map, depth + 1);
                }
                return true;
            }
            if (value is Array array)
            {
                Type element = t.GetElementType();
                var copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), element, map, depth + 1, out object item))
                    {
                        copy.SetValue(item, i);
                    }
                }
                result = copy;
                return true;
            }
            if (IsList(t))
            {
                Type element = t.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(TryCopy(item, element, map, depth + 1, out object c) ? c : null);
                }
                result = copy;
                return true;
            }
            if (IsSerializableClass(t))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(value, copy, null, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && t.Namespace?.StartsWith("System") != true;
        }
    }
}
