/*
 * Toggles device sleep and reports total free space as a double.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IDeviceUtilities
    {
        void PreventSleep();
        void EnableSleep();
        double GetTotalFreeSpace();
    }
}
