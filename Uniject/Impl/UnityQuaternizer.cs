/*
 * Converts a rotation in radians to a z-axis rotation of 360 minus its degrees: π/2 radians gives
 * 270°.
 */
using System;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{   
    public class UnityQuaternizer : IQuaternizer
    {

        public UnityEngine.Quaternion RotationToAngle(double rotation)
        {
            float convertedRotation = Convert.ToSingle(360 - (Mathf.Rad2Deg * rotation));
            return Quaternion.Euler(0f, 0f, convertedRotation);
        }
    }
}
