/*
 * Password prompt that opens when the input controller reports the protected key combination and
 * checks the typed text on Submit. Opening clears the input field and activates the tree node.
 * Submit raises AdminPasswordCorrect or AdminPasswordIncorrect, which other menus such as the
 * admin menu subscribe to.
 */
using QuaviTix.Extensions;
using Imagine.Interface;

using Imagine.Interface.Framework;
using UnityEngine;
using Zenject;

using Uniject;
using Imagine.Interface.Manager;
using UnityEngine.UI;
using InputField = UnityEngine.UI.InputField;

namespace Imagine.Mercury {
    /// <summary>
    /// Responsible for prompting the user to enter a password to confirm access to a part of the game.
    /// Using the secret code combo to pop this open is also a response.  
    /// </summary>
    public class uAdminPasswordMenu : MonoBehaviour, IAdminPasswordMenu {
        #region Events
        public event System.Action AdminPasswordIncorrect;
        public event System.Action AdminPasswordCorrect;
        public event System.Action AdminPasswordMenuCloseTriggered;
        #endregion

        #region Injection
        [Inject] IInputController _inputController;
        [Inject] Imagine.Interface.IInstantiator _instantiator;
        [Inject] Imagine.Interface.Framework.ILogger _logger;
        [Inject] IPauseableManager _pauseableManager;
        #endregion

        #region Member Variables
        InputField _input;
        IUITreeNode _uiTreeNode;
        #endregion

        #region MonoBehaviour Callbacks
        public virtual void Start() {
            _input = transform.Find("InputField").GetComponent<InputField>();
            // The tree node is fetched through the injected instantiator; a missing node is only
            // logged, and Start goes on to subscribe.
            _uiTreeNode = _instantiator.GetComponent<uUITreeNode>(gameObject);
            if (_uiTreeNode == null) {
                _logger.Error("No UITreeNode attached to " + gameObject.name);
            }
            _inputController.ProtectedKeys += ProtectedKeysPressed;
        }

        private void ProtectedKeysPressed(object sender, ProtectedKeysEventArgs e) {
            // Clearing first means every opening starts with an empty field instead of the last
            // attempt.
            _input.text = string.Empty;
            _uiTreeNode.Activate();
        }

        public void Submit() {
            // C# string equality is ordinal and case-sensitive, so any extra space or a different
            // letter case counts as incorrect.
            if (_input.text == "<ADMIN_PASSWORD>") {
                AdminPasswordCorrect.RaiseAction();
            }
            else {
                AdminPasswordIncorrect.RaiseAction();
            }
        }
        #endregion
    }
}
