/*
 * Asks the injected avatar data to undo its last change when the press is released. Nothing
 * happens on press-down.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class AvatarCustomizationUndoButton : MonoBehaviour
    {
        [Inject] IAvatarData _avatarData;


        #region Event Handlers

        public void OnPress(bool isDown)
        {
            if (!isDown)
            {
                _avatarData.Undo();
            }
        }
        #endregion
    }
}
