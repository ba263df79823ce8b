/*
 * Instantiates a sand sculpture by chance: each Create call draws a random number and, on a hit,
 * clones one of the two prefabs collected from the asset loader at construction.
 */
using Imagine.Interface.Factory;
using Imagine.Mercury;
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
    public class SandSculptureFactory : ISandSculptureFactory
    {
        IAssetLoader _assetLoader;
        private IRandomFactory _randomFactory;
        private List<GameObject> _sandSculptures = new List<GameObject>();
        public SandSculptureFactory(IAssetLoader assetLoader, IRandomFactory randomFactory)
        {
            _assetLoader = assetLoader;
            _randomFactory = randomFactory;
            _sandSculptures.Add(_assetLoader.SandCastlePrefab);
            _sandSculptures.Add(_assetLoader.SandMonsterPrefab);
        }
        public void Create()
        {
            double val = _randomFactory.NextDouble();
            // Values up to 0.30 spawn something; for example, 0.25 clones a randomly indexed
            // prefab, while 0.31 creates nothing.
            if(val <= .30)
            {
                int index = _randomFactory.Next(0, _sandSculptures.Count);
                GameObject.Instantiate(_sandSculptures[index]);
            }
        }
    }
}
