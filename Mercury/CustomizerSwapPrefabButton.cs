/*
 * Customizer button that, when activated, swaps in a fresh instance of its Prefab, and is enabled
 * or disabled by comparing its required Level with the student's level. ManualInjection copies the
 * inspector values into the working fields. Start finds the optional lock label and the sprite,
 * subscribes to student data events and sets the first state. Until a successful download arrives,
 * a fixed level of 12 is used in place of the student's level.
 */
using Imagine.Interface.Framework;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class CustomizerSwapPrefabButton : CustomizerButton
    {
        private Color ActiveColorTint = Color.white;
        private Color InactiveColorTint = new Color(0.1f, 0.1f, 0.1f, 1f);
        /// <summary>
        /// Level used for the comparison before student data has downloaded; with 12, buttons of
        /// Level 12 or lower start enabled.
        /// </summary>
        private int _arbitraryStudentLevel = 12;

        private bool _studentDataDownloaded;

        // explicit interface implementation no longer works with zenject
        public IUISprite Sprite;
        // explicit interface implementation no longer works with zenject
        public IUILabel Label;
        // explicit interface implementation no longer works with zenject
        public IUISprite LabelBackground;

        public GameObject Prefab;

        public SwappableGameObject SwappableGameObjectInjection;
        public ISwappableGameObject SwappableGameObject;

        [Inject]
        public IInstantiator Instantiator { get; set; }

        [Inject]
        public IStudentData StudentData { get; set; }

        public int LevelInjection;
        [HideInInspector]
        public int Level;

        [Inject]
        public Imagine.Interface.Framework.ILogger Logger { get; set; }

        [PostInject]
        public override void ManualInjection()
        {
            base.ManualInjection();

            this.SwappableGameObject = SwappableGameObjectInjection;
            // Level is copied from the inspector value here, so it is already set when Start
            // writes it into the label text.
            this.Level = LevelInjection;
        }

        public void Start()
        {
            GameObject labelAndBackground = null;

            // The label and its background are optional; when the Label/Label child is missing
            // both stay null, and the enable and disable code skips them.
            if (base.transform.Find("Label/Label") != null)
            {
                labelAndBackground = base.transform.Find("Label/Label").gameObject;
            }

            if (labelAndBackground != null)
            {
                Label = this.Instantiator.GetComponent<IUILabel>(labelAndBackground);
                LabelBackground = this.Instantiator.GetComponent<IUISprite>(base.transform.Find("Label/Background").gameObject);
                Label.text = "Level " + this.Level;
            }

            GameObject spriteGameObject = base.transform.Find("Sprite").gameObject;

            if (spriteGameObject != null)
            {
                Sprite = this.Instantiator.GetComponent<IUISprite>(spriteGameObject);
            }

            StudentData.OnDownloadComplete += StudentDataDownloaded;
            StudentData.OnBoosterBitsChanged += BoosterBitsChanged;

            UpdateButton();
        }

        private void UpdateButton()
        {
            // Example: with Level 15, the button is disabled before download (12 < 15) and enabled
            // after a download reporting a student level of 15 or more.
            if (_studentDataDownloaded)
            {
                if (this.StudentData.Level >= Level)
                {
                    EnableButton();
                }
                else
                {
                    DisableButton();
                }
            }
            else
            {
                if (_arbitraryStudentLevel >= Level)
                {
                    EnableButton();
                }
                else
                {
                    DisableButton();
                }
            }
        }

        public override void EnableButton()
        {
            base.EnableButton();
            // Enabling hides the lock label and its background and gives the sprite full tint, and
            // DisableButton does the reverse with a dark tint; only Label is checked because Start
            // assigns both together.
            if (Label != null)
            {
                Label.enabled = false;
                LabelBackground.enabled = false;
            }
            if (Sprite != null)
            {
                Sprite.color = ActiveColorTint;
            }
        }

        public override void DisableButton()
        {
            base.DisableButton();
            if (Label != null)
            {
                Label.enabled = true;
                LabelBackground.enabled = true;
            }
            if (Sprite != null)
            {
                Sprite.color = InactiveColorTint;
            }
        }

        private void StudentDataDownloaded(object sender, SuccessArgs e)
        {
            // A failed download leaves the fallback level in use.
            if (e.Success)
            {
                _studentDataDownloaded = true;

                UpdateButton();
            }
        }

        private void BoosterBitsChanged()
        {
            // Any booster bits change re-runs the level check; the bits themselves are not read.
            UpdateButton();
        }

        protected override void Activate()
        {
            // Each activation creates a new instance of Prefab and passes it to the swappable
            // object.
            GameObject newModel = this.Instantiator.Instantiate(Prefab);
            this.SwappableGameObject.SwapGameObject(newModel);
        }
    }
}
