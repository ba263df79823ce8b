/*
 * Carries an equipped hat's type and prefab name to subscribers; both public fields are set only
 * by the constructor.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers.
    /// </summary>
    public class HatEquippedArgs : EventArgs
    {
        public HatType HatType;
        public string PrefabName;

        public HatEquippedArgs(HatType hatType, string prefabName)
        {
            this.HatType = hatType;
            this.PrefabName = prefabName;
        }
    }
}
