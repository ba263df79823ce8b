/*
 * A logo-choice button that sends the name of its "Logo" child texture to the logo picker on
 * release. An empty texture sends null.
 */
using Zenject;
using UnityEngine;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(UIButton))]
    public class AvatarCustomizationLogoButton : Imagine.Interface.Framework.AvatarCustomizationButton
    {
        [Inject] ILogoPicker _picker;

        UIButton _button;
        UITexture _logo;

        #region MonoBehaviour Functions

        private void Start()
        {
            _button = GetComponent<UIButton>();
            // Looked up once in Start. A texture assigned to the child later is still read,
            // because the UITexture itself is kept.
            _logo = transform.Find("Logo").GetComponent<UITexture>();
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

                // The texture name is the logo key that AvatarLogoList uses to look the logo up. A
                // null key makes FetchLogo return null.
                if (_logo.mainTexture == null)
                    _picker.SelectLogo(null);
                else
                    _picker.SelectLogo(_logo.mainTexture.name);
            }
        }
        #endregion
    }
}
