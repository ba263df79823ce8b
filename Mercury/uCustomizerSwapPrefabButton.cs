/*
 * Customizer button that instantiates a prefab when pressed and hands it to a swappable object. It
 * is usable only at or above a required level. The inspector fields are copied into the
 * interface-typed SwappableGameObject and into Level right after injection. Until student data
 * downloads successfully, the level check uses a fallback of 12; afterwards it uses the student's
 * level, and it rechecks on every booster-bits change.
 */
using Imagine.Interface;
using Imagine.Interface.Framework;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury {
    /// <summary>
    /// This customizer button swaps a gameobject for a new instance of its prefab.
    /// It is only enabled once the student has reached the required level.
    /// </summary>
	[RequireComponent(typeof(Button))]
    public class uCustomizerSwapPrefabButton : uCustomizerButton {
        #region Inspector Variables
        public GameObject Prefab;
        public SwappableGameObject SwappableGameObjectInjection;
        /// <summary>
        /// Unity does not serialize interface-typed fields, so the inspector fills the concrete
        /// SwappableGameObjectInjection field instead.
        /// </summary>
        public ISwappableGameObject SwappableGameObject;
        public int LevelInjection;
        [HideInInspector] public int Level;
        #endregion

        #region Injection
        [Inject]
        private Imagine.Interface.IInstantiator _instantiator;

        [Inject]
        private Imagine.Interface.Framework.ILogger _logger;

        [Inject]
        private IStudentData _studentData;
        #endregion

        #region Member Variables
        /// <summary>
        /// The fallback level used before a download. For example, a Level of 15 starts the button
        /// disabled and a Level of 10 starts it enabled.
        /// </summary>
        private int _arbitraryStudentLevel = 12;
        private Color ActiveColorTint = Color.white;
        private Color InactiveColorTint = new Color(.1f,.1f,.1f,1);
        private bool _studentDataDownloaded;
        #endregion

        #region Graphics
        private Image _sprite;
        private Text _label;
        private Image _labelBackground;
        #endregion


        #region Monobehaviour Callbacks
        [PostInject]
        public override void ManualInjection() {
            base.ManualInjection();
            SwappableGameObject = SwappableGameObjectInjection;
            Level = LevelInjection;
        }

        public override void Start() {
            base.Start();
            _sprite = transform.Find("Background/Sprite").GetComponent<Image>();
            _label = transform.Find("Label/Text").GetComponent<Text>();
            _labelBackground = transform.Find("Label").GetComponent<Image>();

            _studentData.OnDownloadComplete += StudentDataDownloaded;
            _studentData.OnBoosterBitsChanged += BoosterBitsChanged;
            // Runs after the graphics lookups, so the restyling branches in EnableButton and
            // DisableButton apply.
            UpdateButton();
        }
        #endregion

        private void UpdateButton() {
            if (_studentDataDownloaded) {
                // After a download, a Level of 5 enables the button for a student at level 5 or
                // above and disables it at level 4.
                if (_studentData.Level >= Level) {
                    EnableButton();
                }
                else {
                    DisableButton();
                }
            }
            else if (_arbitraryStudentLevel >= Level) {
                EnableButton();
            }
            else {
                DisableButton();
            }
        }

        public override void EnableButton() {
            base.EnableButton();
            // The label and its background are assigned together in Start, so only _label is
            // checked. Enabling hides this lock label.
            if (_label != null) {
                _label.enabled = false;
                _labelBackground.enabled = false;
            }
            if (_sprite != null) {
                _sprite.color = ActiveColorTint;
            }
        }

        public override void DisableButton() {
            base.DisableButton();
            if (_label != null) {
                _label.enabled = true;
                _labelBackground.enabled = true;
            }

            if (_sprite != null) {
                _sprite.color = InactiveColorTint;
            }
        }

        #region Custom Callbacks
        private void StudentDataDownloaded(object sender, SuccessArgs e) {
            if (e.Success) {
                // After a failed download, the fallback level stays in use.
                _studentDataDownloaded = true;
                UpdateButton();
            }
        }
        private void BoosterBitsChanged() {
            UpdateButton();
        }
        protected override void Activate() {
            GameObject newObject = _instantiator.Instantiate(Prefab);
            SwappableGameObject.SwapGameObject(newObject);
        }
        #endregion
    }
}
