/*
 * A pants button that shows the pressed state while held and sends its inspector-set pants type to
 * the pants picker on release.
 */
using Zenject;
using UnityEngine;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(UIButton))]
    public class AvatarCustomizationPantsButton : MonoBehaviour
    {
        [Inject] IPantsPicker _pantsPicker;

        UIButton _button;

        /// <summary>
        /// This is set per button in the inspector. It is the only data the button sends.
        /// </summary>
        public PantsType Type;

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
                _pantsPicker.SelectPants(Type);
            }
        }
        #endregion
    }
}
