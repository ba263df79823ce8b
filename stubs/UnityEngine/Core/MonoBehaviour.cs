// Stand-in for the game engine's MonoBehaviour (headless; written from the callers): coroutines and
// delayed calls run in the stand-in frame loop (see Player).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, null);
            m_Coroutines.Add(c);
            c.Step();
            if (!c.IsFinished)
            {
                Player.AddCoroutine(c);
            }
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = MessageCache.Find(GetType(), methodName, value, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            IEnumerator routine = m.Invoke(this, args) as IEnumerator;
            if (routine == null)
            {
                return null;
            }
            Coroutine c = StartCoroutine(routine);
            if (c != null)
            {
                c.MethodName = methodName;
            }
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.Where(x => x.Routine == routine).ToList())
            {
                c.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && m_Coroutines.Contains(routine))
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.Where(x => x.MethodName == methodName).ToList())
            {
                c.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToList())
            {
                c.Stop();
            }
        }

        // ---- delayed calls ----

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Player.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Player.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Player.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Player.IsInvoking(this, methodName);
        }
    }
}
