/*
 * Menu button that enables its control when the injected gallery action activates and disables it
 * when the customizer action does. The handlers are attached in Start, after the base setup runs.
 */
using Zenject;

namespace Imagine.Mercury
{
    public class AvatarCustomizerNavMenuButton : uNavMenuButton
    {
        [Inject("GalleryButton")]
        private ActivatableAction _galleryButton;

        [Inject("CustomizerButton")]
        private ActivatableAction _customizerButton;

        public override void Start()
        {
            base.Start();

            _galleryButton.Activated += GalleryButtonPressed;
            _customizerButton.Activated += CustomizerButtonPressed;
        }

        private void GalleryButtonPressed()
        {
            EnableControl();
        }

        private void CustomizerButtonPressed()
        {
            DisableControl(false, true);
        }
    }
}
