/*
 * Customizer button that copies the color of one of its icon images into the matching color slot
 * of a TwoTone object when pressed. Type picks both the icon and the slot: IconMain for Color1 and
 * IconDetail otherwise. The inspector TwoTone reference is copied into the interface field after
 * injection.
 */
using Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace Imagine.Mercury {
    /// <summary>
    /// Specialized 2-tone button for use with an avatar's two colors.
    /// When pressed, will set a value on the TwoTone object to the associated value of the button. 
    /// </summary>
    public class uCustomizerTwoToneButton : uCustomizerButton {
        #region Inspector Variables
        public TwoToneColorType Type;
        public TwoTone TwoToneInjection;
        public ITwoTone TwoTone;
        #endregion

        #region Graphic Variables
        private Image _image;
        #endregion

        #region Injection
        [Inject]
        public IInstantiator Instantiator { get; set; }
        #endregion

        #region MonoBehaviour Callbacks

        [PostInject]
        public override void ManualInjection() {
            base.ManualInjection();
            TwoTone = TwoToneInjection;
        }

        public override void Start() {
            base.Start();
            Transform background = transform.Find("Background");
            // Any Type other than Color1 reads IconDetail here, while Activate writes a color only
            // for Color1 and Color2.
            Transform sprite = Type == TwoToneColorType.Color1 ? background.Find("IconMain") : background.Find("IconDetail");

            _image = sprite.GetComponent<Image>();
        }
        #endregion

        #region Custom Callbacks
        protected override void Activate() {
            switch (Type) {
                case TwoToneColorType.Color1:
                    // The color is read from the image's current tint at each press.
                    TwoTone.Color1 = _image.color;
                    break;
                case TwoToneColorType.Color2:
                    TwoTone.Color2 = _image.color;
                    break;
            }
        }
        #endregion
    }
}
