/*
 * A hair-choice button that turns its icon texture's name into a hair key and sends it to the hair
 * picker when released. A missing icon, or one named "Bald", selects no hair.
 */
using Zenject;
using UnityEngine;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(UIButton))]
    public class AvatarCustomizationHairButton : Imagine.Interface.Framework.AvatarCustomizationButton
    {
        [Inject] IHairPicker _picker;
        UIButton _button;
        Texture2D _hairIcon;

        #region MonoBehaviour Functions

        public void Start()
        {
            _button = GetComponent<UIButton>();
            // The `as` cast gives null for a texture that is not a Texture2D, and that counts as
            // no hair below.
            _hairIcon = transform.Find("Graphic").GetComponent<UITexture>().mainTexture as Texture2D;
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

                // A null choice is sent as null, which HairEventArgs turns into "none". Any other
                // icon name gets "PrefabNode" added, so an icon named X becomes "XPrefabNode".
                if (_hairIcon == null || _hairIcon.name == "Bald")
                    _picker.SelectHair(null);
                else
                    _picker.SelectHair(_hairIcon.name + "PrefabNode");
            }
        }
        #endregion
    }
}
