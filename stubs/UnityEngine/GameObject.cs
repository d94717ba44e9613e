// Part of the plain stand-in for the Unity engine: GameObject (components, activation, lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        // Kept over scene loads (DontDestroyOnLoad).
        internal bool m_Persistent;
        // A prefab made by UnityHost.Prefab: never active in the hierarchy, only cloned.
        internal readonly bool m_IsAsset;
        Transform m_Transform;

        /// <summary>
        /// A plain field that accepts any string, while Unity's tag setter rejects tags that are
        /// not defined.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// A plain field with no range check, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(name, typeof(Transform), false)
        {
        }

        // A Transform type among the components (RectTransform) replaces the plain Transform.
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, Type transformType, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = (Transform)Attach((Component)Activator.CreateInstance(transformType, true));
            if (!asset)
            {
                UnityHost.s_Roots.Add(this);
            }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    GameObject g = t.gameObject;
                    if (!g.m_ActiveSelf || g.m_Destroyed)
                    {
                        return false;
                    }
                    if (t.m_Parent == null)
                    {
                        return !g.m_IsAsset;
                    }
                }
                return false;
            }
        }

        // Activation runs Awake (first time) and OnEnable below; deactivation runs OnDisable.
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Refresh(was);
        }

        internal void Refresh(bool wasActive)
        {
            bool now = activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(this);
            }
            else if (!now && wasActive)
            {
                Deactivate(this);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (GameObject g in go.Subtree())
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!g.activeInHierarchy)
                    {
                        break;
                    }
                    if (c is MonoBehaviour mb)
                    {
                        mb.Wake();
                    }
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in go.Subtree())
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        mb.Disable(true);
                    }
                }
            }
        }

        // This object and its descendants, depth first, parents before children.
        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject>();
            Collect(m_Transform, list);
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.m_Children)
            {
                Collect(child, list);
            }
        }

        internal Component Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Field initializers run first, then Awake and OnEnable if the object is active.
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(m_Transform))
                {
                    m_Transform = m_Transform.Replace(componentType);
                    m_Components[0] = m_Transform;
                }
                return m_Transform;
            }
            // Attributes such as RequireComponent and DisallowMultipleComponent are not applied
            // here, while Unity's AddComponent honours them.
            var c = (Component)Attach((Component)Activator.CreateInstance(componentType, true));
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.Wake();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // Depth first, the object itself first; inactive objects only when asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (GameObject g in Subtree())
            {
                if (includeInactive || g.activeInHierarchy)
                {
                    list.AddRange(g.GetComponents<T>());
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Looks at every object up the chain whether active or not, while Unity's
        /// GetComponentInParent skips inactive objects unless asked to include them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        // An active object by name, or by a path from a root such as "a/b/c".
        public static GameObject Find(string name)
        {
            // A leading slash is stripped, so "/name" finds a match at any depth here, while Unity
            // limits it to a root object.
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in UnityHost.Roots())
            {
                if (parts.Length > 1)
                {
                    if (root.name == parts[0])
                    {
                        Transform t = root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                    continue;
                }
                foreach (GameObject g in root.Subtree())
                {
                    if (g.name == name && g.activeInHierarchy)
                    {
                        return g;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject g in UnityHost.AllObjects())
            {
                if (g.tag == tag && g.activeInHierarchy)
                {
                    list.Add(g);
                }
            }
            return list.ToArray();
        }
    }
}
