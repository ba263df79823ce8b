/*
 * A pattern-choice button that sends the name of its "Pattern" child texture, together with its
 * own pattern slot type, to the pattern picker on release.
 */
using Zenject;
using UnityEngine;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(UIButton))]
    public class AvatarCustomizationPatternButton : Imagine.Interface.Framework.AvatarCustomizationButton
    {
        [Inject] IPatternPicker _picker;

        UIButton _button;
        UITexture _pattern;

        /// <summary>
        /// Tells the picker which pattern slot the chosen texture applies to.
        /// </summary>
        public PatternType PatternType;

        #region MonoBehaviour Functions

        public void Start()
        {
            _button = GetComponent<UIButton>();
            _pattern = transform.Find("Pattern").GetComponent<UITexture>();
        }

        #endregion

        #region Event Handlers

        public void OnPress(bool isDown)
        {
            if (isDown)
            {
                _button.SetState(UIButtonColor.State.Pressed, true);
            }
            else
            {
                _button.SetState(UIButtonColor.State.Normal, true);

                // An empty texture sends null, which PatternEventArgs stores as "none". Otherwise
                // the texture name becomes the key for AvatarPatternList.
                if (_pattern.mainTexture == null)
                    _picker.SelectPattern(null, PatternType);
                else
                    _picker.SelectPattern(_pattern.mainTexture.name, PatternType);
            }
        }
        #endregion
    }
}
