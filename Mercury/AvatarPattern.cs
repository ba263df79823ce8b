/*
 * Sets or clears the pattern texture (_ColorMap) on one material when the shirt or pants pattern
 * changes, and Type decides which of the two.
 */
using System;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class AvatarPattern: MonoBehaviour
    {
        private const string PATTERN_TEXTURE = "_ColorMap";
        public Material Material;
        public PatternType Type;

        [Inject]
        private IAvatarData _avatarData;
        [Inject]
        private IPatternList _patternList;

        public void Start()
        {
            // Any Type other than Shirt subscribes to the pants pattern event, so each component
            // listens to only one of the two.
            if (Type == PatternType.Shirt)
            {
                _avatarData.ShirtPatternSet += SetPattern;
            }
            else
            {
                _avatarData.PantsPatternSet += SetPattern;
            }
        }

        private void SetPattern(object sender, PatternEventArgs e)
        {
            if (Material != null)
            {
                // A null or "none" name clears the pattern; otherwise the named texture is fetched
                // from the pattern list.
                if (e.Name == "none" || e.Name == null)
                {
                    Material.SetTexture(PATTERN_TEXTURE, null);
                }
                else
                {
                    Material.SetTexture(PATTERN_TEXTURE, _patternList.FetchPattern(e.Name));
                }
            }
        }
    }
}
