/*
 * Turns a release of the button into a glasses choice for the injected picker, named after the
 * icon texture on its "Graphic" child, while a press only shows the pressed state. Start caches
 * the button and icon, so it must run before any release.
 */
using Zenject;
using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Selects glasses by the name of the icon texture on its "Graphic" child.
    /// </summary>
    [RequireComponent(typeof(UIButton))]
    public class AvatarCustomizationGlassesButton : Imagine.Interface.Framework.AvatarCustomizationButton
    {
        [Inject] IGlassesPicker _picker;
        UIButton _button;
        Texture2D _glassesIcon;

        #region MonoBehaviour Functions

        public void Start()
        {
            _button = GetComponent<UIButton>();
            // The icon is read once here, and a texture that is not a Texture2D counts as missing.
            _glassesIcon = transform.Find("Graphic").GetComponent<UITexture>().mainTexture as Texture2D;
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

                // A missing icon sends null, and an icon named "X" sends "XPrefabNode".
                if (_glassesIcon == null)
                    _picker.SelectGlasses(null);
                else
                    _picker.SelectGlasses(_glassesIcon.name + "PrefabNode");
            }
        }
        #endregion
    }
}
