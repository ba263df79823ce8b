// Stand-in for the game engine's UnityEngine.Object (headless; written from the callers).
// Engine objects compare equal to null once destroyed, as the callers expect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int s_nextInstanceId;

        // Loaded objects that are neither game objects nor components (clips, materials, textures ...),
        // for FindObjectsOfType; held weakly so they can still be collected.
        private static readonly List<WeakReference<Object>> s_loose = new List<WeakReference<Object>>();

        private readonly int _instanceId;
        private string _name = string.Empty;

        internal bool m_Destroyed;
        internal bool m_DestroyPending;

        public Object()
        {
            _instanceId = System.Threading.Interlocked.Increment(ref s_nextInstanceId);
            if (!(this is GameObject) && !(this is Component))
            {
                lock (s_loose)
                {
                    if (s_loose.Count > 1024 && (s_loose.Count & 1023) == 0)
                    {
                        s_loose.RemoveAll(w => !w.TryGetTarget(out _));
                    }
                    s_loose.Add(new WeakReference<Object>(this));
                }
            }
        }

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (other != null && ReferenceEquals(o, null))
            {
                return false;
            }
            return CompareBaseObjects(this, o);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal bool IsAlive
        {
            get { return !m_Destroyed; }
        }

        private static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareBaseObjects(exists, null);
        }

        // ---- destruction ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            Player.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored, so any live object is destroyed at once, while Unity
        /// refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            obj.DestroyNow();
        }

        /// <summary>Destroys the object at once (GameObject: its components and children too).</summary>
        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        // ---- finding ----

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.ComponentList)
                {
                    if (type.IsInstanceOfType(c) && c.IsAlive)
                    {
                        found.Add(c);
                    }
                }
            }
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                lock (s_loose)
                {
                    foreach (WeakReference<Object> w in s_loose)
                    {
                        Object o;
                        if (w.TryGetTarget(out o) && !o.m_Destroyed && type.IsInstanceOfType(o))
                        {
                            found.Add(o);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        // ---- cloning ----

        public static Object Instantiate(Object original)
        {
            return InstantiateInternal(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)InstantiateInternal(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)InstantiateInternal(original, null, false, position, rotation);
        }

        private static Object InstantiateInternal(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            if (sourceGo == null && original is Component)
            {
                sourceGo = ((Component)original).gameObject;
            }
            if (sourceGo == null)
            {
                // Assets (materials, clips, text ...): a copy of the fields.
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                Object copy = (Object)Cloner.CloneObjectFields(original, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var mapping = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Cloner.CloneHierarchy(sourceGo, mapping);
            clone.name = sourceGo.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldPositionStays && !position.HasValue);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                clone.transform.rotation = rotation.Value;
            }
            Cloner.CopyComponentFields(mapping);
            clone.AwakeHierarchy();

            object result;
            mapping.TryGetValue(original, out result);
            return (Object)result;
        }

        /// <summary>Calls a message method by name on a target (private methods too), as the engine's messages do.</summary>
        internal static bool InvokeMessage(object target, string methodName, object value, bool passValue)
        {
            MethodInfo m = MessageCache.Find(target.GetType(), methodName, passValue ? value : null, passValue);
            if (m == null)
            {
                return false;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return true;
            }
            MonoBehaviour mb = target as MonoBehaviour;
            if (result is IEnumerator && mb != null)
            {
                mb.StartCoroutine((IEnumerator)result);
            }
            return true;
        }
    }

    internal static class MessageCache
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, object value, bool passValue)
        {
            int arity = passValue ? 1 : 0;
            var key = (type, name, arity);
            MethodInfo m;
            if (s_cache.TryGetValue(key, out m))
            {
                return m;
            }
            m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name != name)
                    {
                        continue;
                    }
                    int count = candidate.GetParameters().Length;
                    if (count == arity)
                    {
                        m = candidate;
                        break;
                    }
                    if (count == 0 && m == null)
                    {
                        m = candidate;
                    }
                }
            }
            if (m == null && passValue)
            {
                m = Find(type, name, null, false);
            }
            s_cache[key] = m;
            return m;
        }
    }
}
