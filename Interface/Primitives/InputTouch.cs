using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// One touch on the screen during a frame: which finger, where (screen pixels), how it moved
    /// since the last frame, its phase and how many taps it made.
    /// </summary>
    public class InputTouch
    {
        public int FingerId { get; set; }

        public Vector2 Position { get; set; }

        public Vector2 DeltaPosition { get; set; }

        public float DeltaTime { get; set; }

        public TouchPhase Phase { get; set; }

        public int TapCount { get; set; }
    }
}
