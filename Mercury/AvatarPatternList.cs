/*
 * Maps pattern names to textures from an inspector list and returns a random name, where one extra
 * outcome means no pattern. The lookup is built on the first FetchPattern call.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Imagine.Interface.Factory;

namespace Imagine.Mercury
{
    public class AvatarPatternList : MonoBehaviour, IPatternList
    {
        [Inject] private IRandomFactory _randomFactory;

        private Dictionary<string, Texture2D> _patternDictionary = new Dictionary<string, Texture2D>();
        private bool _cached = false;
        /// <summary>
        /// Texture names from this list are the keys for the dictionary above.
        /// </summary>
        public List<Texture2D> PatternList = new List<Texture2D>();

        #region IPatternList Implementation

        public Texture2D FetchPattern(string patternName)
        {
            CachePatterns();

            Texture2D pattern;
            // "none", null and names not in the list return null.
            if (patternName == "none" || patternName == null || !_patternDictionary.TryGetValue(patternName, out pattern))
                return null;

            return pattern;
        }

        public string FetchRandomPatternName()
        {
            // The range includes one index past the list. With 2 patterns, index 2 gives "none".
            var index = _randomFactory.Next(0, PatternList.Count + 1);

            if (index == PatternList.Count)
                return "none";

            return PatternList[index].name;
        }

        #endregion

        #region Private Functions

        private void CachePatterns()
        {
            if (_cached) return;

            for (var i = 0; i < PatternList.Count; ++i)
            {
                var name = PatternList[i].name;

                // Names must be unique, because Dictionary.Add throws on a duplicate key.
                _patternDictionary.Add(name, PatternList[i]);
            }

            // Later edits to PatternList are not seen by the lookup.
            _cached = true;
        }

        #endregion
    }
}
