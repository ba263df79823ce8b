/*
 * Maps glasses names to prefabs from an inspector list and picks a random name, where one extra
 * outcome means no glasses. The lookup dictionary is built on the first fetch.
 */
using System.Collections.Generic;
using Zenject;
using Imagine.Interface.Factory;
using UnityEngine;

namespace Imagine.Mercury
{
    public class AvatarGlassesList : MonoBehaviour, IGlassesList
    {
        [Inject] private IRandomFactory _randomFactory;

        /// <summary>
        /// Keyed by each prefab's name. It is filled only by CacheGlasses.
        /// </summary>
        private Dictionary<string, GameObject> _glassesDictionary = new Dictionary<string, GameObject>();
        private bool _cached = false;
        public List<GameObject> GlassesPrefabList = new List<GameObject>();

        #region IGlassesList Implementation

        public GameObject FetchGlasses(string glassesType)
        {
            CacheGlasses();
            GameObject glasses;
            // "none", null and any unknown name all return null.
            if (glassesType == "none" || glassesType == null || !_glassesDictionary.TryGetValue(glassesType, out glasses))
                return null;

            return glasses;
        }

        public string FetchRandomGlassesName()
        {
            // With 3 prefabs the draw is Next(0, 4). The extra index 3 is caught below and
            // returned as "none".
            var index = _randomFactory.Next(0, GlassesPrefabList.Count + 1);

            if (index == GlassesPrefabList.Count)
                return "none";

            return GlassesPrefabList[index].name;
        }

        #endregion

        #region Helper Functions

        private void CacheGlasses()
        {
            if (_cached) return;

            for (var i = 0; i < GlassesPrefabList.Count; ++i)
            {
                var name = GlassesPrefabList[i].name;

                // Dictionary.Add throws when a name repeats, so prefab names must be unique.
                _glassesDictionary.Add(name, GlassesPrefabList[i]);
            }

            // After this is set, later edits to GlassesPrefabList no longer reach the lookup.
            _cached = true;
        }

        #endregion
    }
}
