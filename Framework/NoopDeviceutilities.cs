/*
 * Provides device utilities that do nothing: the sleep control calls are ignored, and free space
 * is always reported as -1.
 */
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Imagine.Framework
{
    public class NoopDeviceUtilities : IDeviceUtilities
    {
        public NoopDeviceUtilities()
        {
        }

        public void PreventSleep()
        {
        }

        public void EnableSleep()
        {
        }

        public double GetTotalFreeSpace()
        {
            return -1;
        }
    }
}
