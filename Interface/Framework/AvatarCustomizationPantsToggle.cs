using Imagine.Mercury;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The toggle of one pants item; turning it on selects the item by its id.
    /// </summary>
    public class AvatarCustomizationPantsToggle : AvatarCustomizationToggle
    {
        private AvatarCustomizationPicker _picker;

        public override void InjectPicker(AvatarCustomizationPicker picker)
        {
            _picker = picker;
        }

        public override void OnValueChanged(bool active)
        {
            // Only the toggle turning on selects, so a group switch selects once.
            if (active)
            {
                _picker.Select(_data.ID);
            }
        }
    }
}
