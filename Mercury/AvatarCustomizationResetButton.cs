/*
 * Asks the injected avatar data to reset when the press is released. Nothing happens on
 * press-down.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class AvatarCustomizationResetButton : MonoBehaviour
    {
        [Inject] IAvatarData _avatarData;

        #region Event Handlers

        public void OnPress(bool isDown)
        {
            if (!isDown)
            {
                _avatarData.Reset();
            }
        }
        #endregion
    }
}
