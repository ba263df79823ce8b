/*
 * Turns the attached object about its local up axis by a fixed step per call, with opposite signs
 * for right and left.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class Spinnable : MonoBehaviour, ISpinnable
    {
        /// <summary>
        /// Step in degrees per call.
        /// </summary>
        private const float _rotationSpeed = 2f;

        public void SpinRight()
        {
            transform.Rotate(Vector3.up, -_rotationSpeed);
        }

        public void SpinLeft()
        {
            transform.Rotate(Vector3.up, _rotationSpeed);
        }
    }
}
