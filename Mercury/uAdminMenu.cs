/*
 * Admin panel that shows the student's booster bits and XP in two input fields and writes edited
 * values back. The fields are found by path after injection, and the tree node and event
 * subscriptions are set up in Start. The panel opens through its tree node when the password menu
 * reports a correct password. Both fields refresh after a successful download and after every
 * booster-bits change.
 */
using UnityEngine;
using UnityEngine.UI;

using Zenject;

namespace Imagine.Mercury {
    public class uAdminMenu : MonoBehaviour, IAdminMenu {

        #region Injection
        [Inject] IStudentData _studentData;
        [Inject] IRewardGameTimer _rewardGameTimer;
        [Inject] IAdminPasswordMenu _adminPasswordMenu;
        #endregion
        #region Inspector Variables
        private InputField _boosterBitsField;
        private InputField _xpField;
        #endregion
        #region Member Variables
        private uUITreeNode _treeNode;
        #endregion
        #region Monobehaviour Callbacks

        [PostInject]
        public void ManualInjection() {
            // Both child paths must exist under this transform; Find returns null for a missing
            // path and the GetComponent call on it then fails.
            _boosterBitsField = transform.Find("Fields/FieldGrid/BoosterBitField").GetComponent<InputField>();
            _xpField = transform.Find("Fields/FieldGrid/XPField").GetComponent<InputField>();
        }
        public void Start() {
            _treeNode = GetComponent<uUITreeNode>();

            _studentData.OnDownloadComplete += StudentDataDownloadComplete;
            _studentData.OnBoosterBitsChanged += BoosterBitsChanged;
            _adminPasswordMenu.AdminPasswordCorrect += AdminPasswordCorrect;
        }
        #endregion
        #region Custom Callbacks
        public void AdminPasswordCorrect() {
            _treeNode.Activate();
        }
        /// <summary>
        /// A failed download leaves the fields showing whatever they held before.
        /// </summary>
        private void StudentDataDownloadComplete(object sender, SuccessArgs e) {
            if (e.Success) {
                _boosterBitsField.text = _studentData.BoosterBits.ToString();
                _xpField.text = _studentData.XP.ToString();
            }
        }

        private void BoosterBitsChanged() {
            _boosterBitsField.text = _studentData.BoosterBits.ToString();
            _xpField.text = _studentData.XP.ToString();
        }
        #endregion
        public void SaveStudentData() {
            int bits = 0;
            int xp = 0;
            // Nothing is saved unless both texts parse as int. For example, "12" and "abc" leave
            // the data untouched, and the && skips parsing XP once the bits text fails.
            if(int.TryParse(_boosterBitsField.text, out bits) && int.TryParse(_xpField.text, out xp)) {
                _studentData.OverwriteBoosterBitsAndXP(bits,xp);
                _studentData.SaveChanges();
            }
        }

        public virtual void DebugStudentData() {
            _studentData.Debug();
        }

        public virtual void ResetStudentData() {
            _studentData.Clear();
        }

        public void DisableTimer() {
            _rewardGameTimer.Pause();
        }
    }
}
