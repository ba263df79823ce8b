// Stand-in for the game engine's Component and Behaviour (headless; written from the callers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public GameObject gameObject
        {
            // Returns the stored object without checking m_Destroyed, so a destroyed component
            // still yields its GameObject here, whereas Unity throws a MissingReferenceException
            // when a destroyed component is accessed.
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject == null ? null : m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set
            {
                if (m_GameObject != null)
                {
                    m_GameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public Component GetComponentInChildren(Type t)
        {
            return m_GameObject.GetComponentInChildren(t);
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        // ---- life cycle (stand-in plumbing) ----

        /// <summary>Engine components override this for their own set-up; behaviours get Awake.</summary>
        internal virtual void OnAwakeInternal()
        {
        }

        internal void LifecycleAwake()
        {
            if (m_Awoken || m_Destroyed)
            {
                return;
            }
            m_Awoken = true;
            OnAwakeInternal();
            if (this is MonoBehaviour)
            {
                InvokeMessage(this, "Awake", null, false);
            }
        }

        internal void DestroyComponent(bool wasActive)
        {
            if (m_Destroyed)
            {
                return;
            }
            Behaviour b = this as Behaviour;
            if (b != null && wasActive)
            {
                b.LifecycleDisable();
            }
            if (m_Awoken && this is MonoBehaviour)
            {
                InvokeMessage(this, "OnDestroy", null, false);
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
            }
            OnDestroyInternal();
            m_Destroyed = true;
            if (m_GameObject != null && !(this is Transform && !m_GameObject.m_Destroyed && m_GameObject.transform == this))
            {
                m_GameObject.RemoveComponent(this);
            }
        }

        /// <summary>Engine components override this to release what they hold.</summary>
        internal virtual void OnDestroyInternal()
        {
        }

        internal override void DestroyNow()
        {
            if (this is Transform && m_GameObject != null)
            {
                // The engine refuses to destroy a Transform alone.
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            DestroyComponent(m_GameObject != null && m_GameObject.activeInHierarchy);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool m_EnabledCalled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                // On a destroyed component the new flag is stored and the next check returns
                // quietly, whereas Unity throws a MissingReferenceException when enabled is set on
                // a destroyed object.
                _enabled = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed || !m_Awoken)
                {
                    return;
                }
                if (value)
                {
                    LifecycleEnable();
                }
                else
                {
                    LifecycleDisable();
                }
            }
        }

        /// <summary>Sets the flag without OnEnable/OnDisable (a copy being made).</summary>
        internal void SetEnabledSilently(bool value)
        {
            _enabled = value;
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && m_GameObject != null && m_GameObject.activeInHierarchy && !m_Destroyed; }
        }

        internal void LifecycleEnable()
        {
            if (m_EnabledCalled || m_Destroyed)
            {
                return;
            }
            m_EnabledCalled = true;
            OnEnableInternal();
            if (this is MonoBehaviour)
            {
                InvokeMessage(this, "OnEnable", null, false);
            }
        }

        internal void LifecycleDisable()
        {
            if (!m_EnabledCalled)
            {
                return;
            }
            m_EnabledCalled = false;
            OnDisableInternal();
            if (this is MonoBehaviour)
            {
                InvokeMessage(this, "OnDisable", null, false);
            }
        }

        internal virtual void OnEnableInternal()
        {
        }

        internal virtual void OnDisableInternal()
        {
        }
    }
}
