/*
 * Unity component whose coroutine asks the user for microphone access and waits for the answer
 * before checking whether it was granted.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using System.Collections;
using UnityEngine;

namespace Imagine.Framework.Recording
{
    public class RecordingManagerBehaviour : MonoBehaviour
    {
        private void Start()
        {
        }

        public IEnumerator RequestPermission()
        {
            yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);

            if (Application.HasUserAuthorization(UserAuthorization.Microphone))
            {
            }
        }
    }
}
