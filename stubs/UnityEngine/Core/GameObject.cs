// Stand-in for the game engine's GameObject (headless; written from the callers): a named, tagged
// holder of components with an active flag, placed in the live scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> s_all = new List<GameObject>();

        private readonly List<Component> _components = new List<Component>();
        private Transform _transform;
        private bool _activeSelf = true;
        private string _tag = "Untagged";

        internal bool m_DontDestroyOnLoad;
        internal bool m_IsAsset;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            _transform = (Transform)Activator.CreateInstance(transformType, true);
            _transform.m_GameObject = this;
            _components.Add(_transform);
            s_all.Add(this);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        internal static IEnumerable<GameObject> AllLive()
        {
            return s_all.Where(g => !g.m_Destroyed).ToList();
        }

        internal List<Component> ComponentList
        {
            get { return _components; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is stored and null becomes "Untagged", whereas Unity throws a
            // UnityException when the tag is not defined in the project's tag list.
            set { _tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// Any int is kept in this stub, whereas Unity logs an error and leaves the layer unchanged
        /// for values outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || m_Destroyed)
                {
                    return false;
                }
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool nowActive = activeInHierarchy;
            if (wasActive != nowActive)
            {
                ActivationChanged(nowActive);
            }
        }

        /// <summary>The hierarchy under this object went active or inactive.</summary>
        internal void ActivationChanged(bool nowActive)
        {
            foreach (Transform t in _transform.SelfAndDescendants().ToList())
            {
                GameObject go = t.gameObject;
                if (go != this && !go._activeSelf)
                {
                    continue;
                }
                if (go != this && go.activeInHierarchy != nowActive)
                {
                    continue;
                }
                foreach (Component c in go._components.ToList())
                {
                    Behaviour b = c as Behaviour;
                    if (nowActive && Player.DeferAwake)
                    {
                        Player.QueueAwake(c);
                    }
                    else if (nowActive)
                    {
                        c.LifecycleAwake();
                        if (b != null && b.enabled)
                        {
                            b.LifecycleEnable();
                        }
                    }
                    else if (b != null)
                    {
                        b.LifecycleDisable();
                        MonoBehaviour mb = b as MonoBehaviour;
                        if (mb != null)
                        {
                            // Coroutines end when their object goes inactive.
                            mb.StopAllCoroutines();
                        }
                    }
                }
            }
        }

        /// <summary>Calls Awake/OnEnable on the hierarchy (after loading a scene or cloning).</summary>
        internal void AwakeHierarchy()
        {
            foreach (Transform t in _transform.SelfAndDescendants().ToList())
            {
                GameObject go = t.gameObject;
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go._components.ToList())
                {
                    c.LifecycleAwake();
                    Behaviour b = c as Behaviour;
                    if (b != null && b.enabled)
                    {
                        b.LifecycleEnable();
                    }
                }
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(_transform))
                {
                    return null;
                }
                // RectTransform replaces the plain Transform.
                Transform replacement = (Transform)Activator.CreateInstance(componentType, true);
                replacement.m_GameObject = this;
                replacement.CopyFrom(_transform);
                _components[0] = replacement;
                _transform = replacement;
                return replacement;
            }
            foreach (object attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent rc = (RequireComponent)attr;
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && GetComponent(req) == null && !req.IsAbstract && !req.IsInterface)
                    {
                        AddComponent(req);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            _components.Add(c);
            if (Player.DeferAwake)
            {
                Player.QueueAwake(c);
            }
            else if (activeInHierarchy)
            {
                c.LifecycleAwake();
                Behaviour b = c as Behaviour;
                if (b != null && b.enabled && !c.m_Destroyed)
                {
                    b.LifecycleEnable();
                }
            }
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            _components.Remove(c);
        }

        internal void InsertComponentAfter(Component after, Component c)
        {
            _components.Insert(_components.IndexOf(after) + 1, c);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (!c.m_Destroyed && c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component[] GetComponents(Type type)
        {
            return _components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>()
        {
            return _components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            foreach (Transform t in _transform.SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                found.AddRange(t.gameObject.GetComponents(type));
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            foreach (Transform t in _transform.SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var found = new List<T>();
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public bool CompareTag(string tag)
        {
            // Compares the strings directly, so a tag that is not defined just gives false,
            // whereas Unity also logs an error for an undefined tag.
            return _tag == tag;
        }

        // ---- messages ----

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = SendMessageHere(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal bool SendMessageHere(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in _components.ToList())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour))
                {
                    continue;
                }
                if (InvokeMessage(c, methodName, value, true))
                {
                    received = true;
                }
            }
            return received;
        }

        // ---- finding ----

        /// <summary>Finds an active object by name, or by a path such as "Root/Child".</summary>
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? null : path.Substring(slash + 1);
                foreach (GameObject go in AllLive())
                {
                    if (go.name != first || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    if (rooted && go.transform.parent != null)
                    {
                        continue;
                    }
                    Transform found = rest == null ? go.transform : go.transform.Find(rest);
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in AllLive())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Gives null when no live, active object has the tag, without checking that the tag is
            // defined, whereas Unity throws a UnityException for a tag that is not defined.
            return AllLive().FirstOrDefault(g => g._tag == tag && g.activeInHierarchy);
        }

        // ---- destruction ----

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            foreach (Transform child in _transform.Children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            bool wasActive = activeInHierarchy;
            foreach (Component c in _components.ToList())
            {
                c.DestroyComponent(wasActive);
            }
            _transform.DetachFromParent();
            base.DestroyNow();
            s_all.Remove(this);
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad (a new scene is loading).</summary>
        internal static void DestroyScene()
        {
            foreach (GameObject go in AllLive())
            {
                if (go.transform.parent == null && !go.m_DontDestroyOnLoad)
                {
                    go.DestroyNow();
                }
            }
        }

        /// <summary>Takes the hierarchy out of the scene: it becomes an asset (a prefab) that Instantiate copies.</summary>
        internal void MarkAsAsset()
        {
            foreach (Transform t in _transform.SelfAndDescendants())
            {
                t.gameObject.m_IsAsset = true;
                s_all.Remove(t.gameObject);
            }
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return AllLive().Where(g => g.transform.parent == null);
        }
    }
}
