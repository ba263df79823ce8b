/*
 * A shirt button that shows the pressed state while held and sends its inspector-set shirt type to
 * the shirt picker on release.
 */
using Zenject;
using UnityEngine;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(UIButton))]
    public class AvatarCustomizationShirtButton : MonoBehaviour
    {
        [Inject] IShirtPicker _shirtPicker;

        UIButton _button;

        /// <summary>
        /// This is set per button in the inspector. It is the only data the button sends.
        /// </summary>
        public ShirtType Type;

        #region MonoBehaviour Functions

        public void Start()
        {
            _button = GetComponent<UIButton>();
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
                _shirtPicker.SelectShirt(Type);
            }
        }
        #endregion
    }
}
