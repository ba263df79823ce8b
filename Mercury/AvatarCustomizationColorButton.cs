/*
 * A button that sends the color of its child sprite to the color picker as the first color of a
 * two-tone pair. The press shows the Pressed state. The release restores Normal and then makes the
 * selection.
 */
using Zenject;
using UnityEngine;

namespace Imagine.Mercury
{
	[RequireComponent(typeof(UIButton))]
	public class AvatarCustomizationColorButton : Imagine.Interface.Framework.AvatarCustomizationButton
	{
		IColorPicker _picker;

		UIButton _button;
		UISprite _sprite;

		/// <summary>
		/// This concrete picker is set in the inspector. It only reaches _picker when
		/// ManualInjection runs.
		/// </summary>
		public ColorPicker PickerInjection;

		/// <summary>
		/// Runs after injection. It copies the public picker into the interface field, and OnPress
		/// relies on that.
		/// </summary>
		[PostInject]
		public void ManualInjection()
		{
			_picker = PickerInjection;
		}

		#region MonoBehaviour Functions

		public void Start()
		{
			_button = GetComponent<UIButton>();
			// Requires a child named "Color" with a UISprite. The sprite's tint at release time is
			// the color that is sent.
			_sprite = transform.Find("Color").GetComponent<UISprite>();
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
                _picker.SelectColor(_sprite.color, TwoToneColorType.Color1);
            }
        }
        #endregion
	}
}
