/*
 * Bobs the object up and down along world Y by following a sine of time, and leaves X and Z as
 * they are.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class OscillationY : MonoBehaviour
    {
        public float Speed = 3f;
        public float MaxHeight = 2.0f;
        public float MinHeight = 1f;

        #region MonoBehaviour

        public void Update()
        {
            // The sine runs from -1 to 1 and is mapped linearly onto MinHeight to MaxHeight. With
            // the defaults, a sine of 0 gives 1.5 and a sine of 1 gives 2. At Speed 3 one full
            // cycle takes about 2.09 seconds.
            var val = Mathf.Sin(Time.time * Speed);
            var low = -1;
            var high = 1;

            var min = MinHeight;
            var max = MaxHeight;

            // Remap the range from low/high
            var remappedVal = (((val - low) / (high - low)) * (max - min)) + min;

            // The height is absolute each frame, so any other change to Y is overwritten.
            transform.position = new Vector3(transform.position.x, remappedVal, transform.position.z);
        }

        #endregion
    }
}
