/*
 * Activates the sibling tree node whenever the injected toggle, bound under the "Gallery" id,
 * enters the state set in ActiveState. Start compares against the toggle's default state, not its
 * current one, and then subscribes to changes. Nothing here ever deactivates the node.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury {
    [RequireComponent(typeof(uUITreeNode))]
    public class TwoStateUITrigger : MonoBehaviour {
        #region Inspector Variables
        [Inject("Gallery")]
        private ITwoStateToggle _toggleButton;

        public ToggleState ActiveState;
        #endregion
        #region Member Variables
        private uUITreeNode _uiTreeNode;
        #endregion
        #region MonoBehaviour Callbacks

        public void Start() {
            _uiTreeNode = gameObject.GetComponent<uUITreeNode>();

            if (this.ActiveState == this._toggleButton.GetDefaultState()) {
                this._uiTreeNode.Activate();
            }

            this._toggleButton.OnToggleStateChanged += ToggleStateChanged;
        }

        #endregion
        #region Private
        private void ToggleStateChanged(object sender, TwoStateToggleEventArgs e) {
            var toggleState = e.State;
            // Only a change into ActiveState matters; changing away from it does nothing here.
            if (toggleState == this.ActiveState) {
                this._uiTreeNode.Activate();
            }
        }
        #endregion
    }
}
