/*
 * Maps logo names to textures from an inspector list and returns a random name, where one extra
 * outcome means no logo. The lookup is built on the first FetchLogo call.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Imagine.Interface.Factory;

namespace Imagine.Mercury
{
    public class AvatarLogoList : MonoBehaviour, ILogoList
    {
        [Inject] private IRandomFactory _randomFactory;


        private Dictionary<string, Texture2D> _logoDictionary = new Dictionary<string, Texture2D>();
        private bool _cached = false;
        /// <summary>
        /// Each texture's name is its lookup key.
        /// </summary>
        public List<Texture2D> LogoList = new List<Texture2D>();

        #region ILogoList Implementation

        public Texture2D FetchLogo(string logoName)
        {
            CacheLogos();

            Texture2D logo;
            // "none", null and unknown names all return null.
            if (logoName == "none" || logoName == null || !_logoDictionary.TryGetValue(logoName, out logo))
                return null;

            return logo;
        }

        public string FetchRandomLogoName()
        {
            // With 5 logos, index 5 falls through to "none" below, and 0 to 4 name a texture.
            var index = _randomFactory.Next(0, LogoList.Count + 1);

            if (index == LogoList.Count)
                return "none";

            return LogoList[index].name;
        }

        #endregion

        #region Private Functions

        private void CacheLogos()
        {
            if (_cached) return;

            for (var i = 0; i < LogoList.Count; ++i)
            {
                var name = LogoList[i].name;

                // A repeated texture name makes Dictionary.Add throw.
                _logoDictionary.Add(name, LogoList[i]);
            }

            // Later changes to LogoList are not added to the lookup.
            _cached = true;
        }

        #endregion
    }
}
