/*
 * A nav menu control whose child image shows at full alpha when enabled and half alpha when
 * disabled, on top of the base class behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Imagine.Mercury
{
	[RequireComponent (typeof(Button))]
	public class uNavMenuButton : NavMenuControl
	{
		protected Button _button;
		protected Image _graphic;

		public override void Start()
		{
			base.Start();

			_button = GetComponent<Button>();
			// Needs a child named "Image" with an Image component. Start must run before
			// EnableControl or DisableControl, since both use _graphic.
			_graphic = transform.Find("Image").GetComponent<Image>();
			
			_activeColor = new Color (_graphic.color.r, _graphic.color.g, _graphic.color.b, 1);
			_inactiveColor = new Color (_graphic.color.r, _graphic.color.g, _graphic.color.b, 0.5f);
		}
		
		public override void EnableControl ()
		{
			base.EnableControl ();
			
			_graphic.color = _activeColor;
		}
		
		public override void DisableControl (bool permanent = false, bool disableButton = true)
		{
			base.DisableControl (permanent, disableButton);
			
			_graphic.color = _inactiveColor;
		}
	}
}
