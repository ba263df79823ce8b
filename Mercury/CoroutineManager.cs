/*
 * Lets code that is not a MonoBehaviour start and stop coroutines by forwarding them to the
 * MonoBehaviour given at construction.
 */
using System.Collections;
using UnityEngine;

namespace Imagine.Mercury
{
	public class CoroutineManager : ICoroutine
	{
		private MonoBehaviour _hook;

		public CoroutineManager(MonoBehaviour hook)
		{
			_hook = hook;
		}

		public void StartCoroutine(IEnumerator routine)
		{
			_hook.StartCoroutine(routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			_hook.StopCoroutine(routine);
		}
	}
}
