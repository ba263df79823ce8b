// Stand-in for the game engine's UnityEngine.UI.Image: headless, written from the callers. Nothing is drawn;
// the sprites and fill amount are kept.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite _overrideSprite;
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>The sprite shown: the override when set, else the sprite.</summary>
        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : sprite; }
            set { _overrideSprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }
}
