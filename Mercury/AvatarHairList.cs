/*
 * Maps hair names to prefabs from an inspector list and returns a random name, where one extra
 * outcome means no hair. The lookup dictionary is built on the first FetchHair call.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Imagine.Interface.Factory;

namespace Imagine.Mercury
{
    public class AvatarHairList : MonoBehaviour, IHairList
    {
        [Inject] private IRandomFactory _randomFactory;

        /// <summary>
        /// Keyed by prefab name. It is filled only once, by CacheHair.
        /// </summary>
        private Dictionary<string, GameObject> _hairDictionary = new Dictionary<string, GameObject>();
        private bool _cached = false;
        public List<GameObject> HairPrefabList = new List<GameObject>();

        #region IHairList Implementation

        public GameObject FetchHair(string hairType)
        {
            CacheHair();
            GameObject hair;
            // "none", null and names not in the list all give null.
            if (hairType == "none" || hairType == null || !_hairDictionary.TryGetValue(hairType, out hair))
            {
                return null;
            }

            return hair;
        }

        public string FetchRandomHairName()
        {
            // The upper argument is Count + 1. With 4 prefabs, index 4 is returned below as "none"
            // and 0 to 3 pick a prefab.
            var index = _randomFactory.Next(0, HairPrefabList.Count + 1);

            if (index == HairPrefabList.Count)
                return "none";

            return HairPrefabList[index].name;
        }

        #endregion

        #region Helper Functions

        private void CacheHair()
        {
            if (_cached) return;

            for (var i = 0; i < HairPrefabList.Count; ++i)
            {
                var name = HairPrefabList[i].name;

                // Dictionary.Add throws on a repeated name, so prefab names must be unique.
                _hairDictionary.Add(name, HairPrefabList[i]);
            }

            // Prevents a second Add pass, which would throw on the keys that already exist.
            _cached = true;
        }

        #endregion
    }
}
