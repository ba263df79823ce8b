using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    /// <summary>
    /// The engine clock: real seconds since start-up, the scaled seconds of the last frame, and
    /// the engine's time scale.
    /// </summary>
    public class UnityTime : ITime
    {
        public float RealtimeSinceStartup
        {
            get { return Time.realtimeSinceStartup; }
        }

        public float DeltaTime
        {
            get { return Time.deltaTime; }
        }

        public float TimeScale
        {
            get { return Time.timeScale; }
            set { Time.timeScale = value; }
        }
    }
}
