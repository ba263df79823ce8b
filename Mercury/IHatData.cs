/*
 * Holds the equipped hat as a HatType plus prefab name and a map of purchased hats, and raises
 * Downloaded and HatSelected events.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Sprites;

namespace Imagine.Mercury
{
    public interface IHatData
    {
        event EventHandler<SuccessArgs> Downloaded;

        event EventHandler<HatEquippedArgs> HatSelected;

        HatType CurrentlyEquippedHatType { get; }

        string CurrentlyEquippedHatPrefabName { get; }

        /// <summary>
        /// The property is get-only, but the returned Dictionary can still be changed by any
        /// caller.
        /// </summary>
        Dictionary<HatType, bool> PurchasedHats { get; }

        /// <summary>
        /// Takes the type and the prefab name together, matching the two read-only equipped-hat
        /// properties.
        /// </summary>
        void UpdateHat(HatType hatType, string prefabName);

        void Clear();

        void Debug();
    }
}
