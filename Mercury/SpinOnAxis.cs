/*
 * Rotates the object continuously about one local axis at Speed revolutions per minute.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class SpinOnAxis : MonoBehaviour
    {
        [Tooltip("Revolutions per minute")]
        public float Speed = 1f;
        public Axis Axis = Axis.Y;

        // Update is called once per frame
        public void Update()
        {
            // This is the fraction of a minute the frame took; e.g. Speed 1 at 0.02 s per frame
            // turns 360 × 1 × 0.02 / 60 = 0.12 degrees.
            var timePerFrame = Time.deltaTime / 60;
            switch (Axis)
            {
                case Axis.X:
                    transform.Rotate(360 * Speed * timePerFrame, 0f, 0f);
                    break;
                case Axis.Y:
                    transform.Rotate(0f, 360 * Speed * timePerFrame, 0f);
                    break;
                case Axis.Z:
                    transform.Rotate(0f, 0f, 360 * Speed * timePerFrame);
                    break;
            }
        }
    }
}
