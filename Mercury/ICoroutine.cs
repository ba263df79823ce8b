/*
 * Starts and stops a coroutine that is given as an IEnumerator.
 */
using System.Collections;

namespace Imagine.Mercury
{
	public interface ICoroutine
	{
		void StartCoroutine(IEnumerator routine);
		void StopCoroutine(IEnumerator routine);
	}
}
