/*
 * Switches this nav menu button's control off when the gallery action fires and back on when the
 * customizer action fires. It subscribes in Start, after the base class has started.
 */
using Zenject;
using QuaviTix;

namespace Imagine.Mercury {
	public class AvatarGalleryNavMenuButton : uNavMenuButton{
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
			DisableControl(false, true);
	    }

	    private void CustomizerButtonPressed()
	    {
		    EnableControl();
	    }
    }
}
