using UnityEngine.UI;

namespace Imagine.Mercury
{
    // This toggle class is specific to shirts. These used a sprite
    // for their UI graphic, not an animation swatch.
    public class AvatarCustomizationShirtToggle : AvatarCustomizationToggle
    {
        private AvatarCustomizationPicker _shirtPicker;

        private Image _graphic;

        /// <summary>
        /// The picker bound for shirts; selecting a shirt hands it the item's id, as the pants
        /// toggle does.
        /// </summary>
        public override void InjectPicker(AvatarCustomizationPicker picker)
        {
            _shirtPicker = picker;
        }

        public override void Initialize(ItemData data)
        {
            base.Initialize(data);

            // Expects a child named "Graphic" with an Image; the shirt's sprite is shown in place
            // of a swatch.
            _graphic = transform.Find("Graphic").GetComponent<Image>();
            _graphic.sprite = _data.Sprite;
        }

        public override void OnValueChanged(bool active)
        {
            // Only the toggle turning on selects; turning off is ignored so a group switch selects
            // once.
            if (active)
            {
                _shirtPicker.Select(_data.ID);
            }
        }
    }
}
