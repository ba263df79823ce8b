// Stand-in for BestHTTP's update hook: a hidden component, kept across scene loads, that hands
// finished requests to their callbacks during the engine's frame update, so callbacks run on the
// game's thread like the rest of the game code.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
    internal class HTTPUpdateDelegator : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> Finished = new ConcurrentQueue<Action>();
        private static HTTPUpdateDelegator _instance;

        internal static void EnsureRunning()
        {
            if (_instance == null)
            {
                var holder = new GameObject("HTTP Update Delegator");
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<HTTPUpdateDelegator>();
            }
        }

        internal static void Post(Action callback)
        {
            Finished.Enqueue(callback);
        }

        void Update()
        {
            Action callback;
            while (Finished.TryDequeue(out callback))
            {
                callback();
            }
        }
    }
}
