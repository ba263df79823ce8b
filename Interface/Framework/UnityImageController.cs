using Imagine.Interface.Primitives;
using QuaviTix.Effects;
using QuaviTix;
using Uniject.ActivityFramework;
using Uniject.Impl;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The engine side of an image sprite: a plane showing the image's texture.
    /// </summary>
    /// <remarks>
    /// Effects are not rendered by shaders here: a fill effect tints the plane with its fill
    /// colour, and removing the effect shows the image untinted again.
    /// </remarks>
    public class UnityImageController : UnitySpriteController, IImageController
    {
        private static readonly Color Untinted = new Color(255, 255, 255, 255);

        protected ITexture2D Texture;
        protected IMaterial Material;

        private readonly IGameObjectFactory _gameObjectFactory;
        private ITrailRenderer _trail;
        private IEffect _effect;

        public UnityImageController(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger)
            : base(gameObjectFactory, tween, logger)
        {
            _gameObjectFactory = gameObjectFactory;
        }

        public bool IsBitmapInitialized { get; protected set; }

        // The bitmap's size, read from the texture: the page controller keeps its own width and
        // height fields for its mesh.
        public override float ActualWidth
        {
            get { return Texture == null ? 0 : Texture.Width; }
        }

        public override float ActualHeight
        {
            get { return Texture == null ? 0 : Texture.Height; }
        }

        public virtual void InitializeEmpty()
        {
            GameObject.GetUtilities().AddSimplePlane(1, 1);
        }

        /// <summary>
        /// Shows the texture on a plane of the texture's size.
        /// </summary>
        public virtual void InitializeBitmap(ITexture2D texture, bool destroyTexture = true)
        {
            IsBitmapInitialized = true;
            Texture = texture;
            GameObject.GetUtilities().ApplyTexture(texture, out Material);
        }

        public void ApplyEffect(IEffect effect)
        {
            _effect = effect;
            var fill = effect as FillEffect;
            SetColor(fill != null ? fill.FillColor : Untinted);
        }

        public void SetBitmapFilterMode(UnityEngine.FilterMode filterMode)
        {
            if (Texture != null)
                Texture.FilterMode = filterMode;
        }

        public void SetColor(Color color)
        {
            GameObject.GetUtilities().SetPlaneColor(color.ToUnityColor());
        }

        /// <summary>
        /// Resizes the plane; the actual (natural) size stays the bitmap's.
        /// </summary>
        public virtual void Resize(int width, int height)
        {
            GameObject.GetUtilities().ResizePlane(width, height);
        }

        /// <summary>
        /// Whether the image has a visible pixel at (x, y), in image coordinates from the top
        /// left. Points outside the image miss.
        /// </summary>
        public bool CheckCollisionPoint(int naturalHeight, int x, int y)
        {
            if (Texture == null || x < 0 || y < 0 || x >= Texture.Width || y >= naturalHeight)
                return false;

            return GetPixel(naturalHeight, x, y).A > 0;
        }

        /// <summary>
        /// The pixel at (x, y), in image coordinates from the top left; textures store rows from
        /// the bottom up.
        /// </summary>
        public Color GetPixel(int naturalHeight, int x, int y)
        {
            return Texture.GetPixels(x, naturalHeight - 1 - y, 1, 1)[0].ToImagineColor();
        }

        public void AttachTrail(Color color, int startWidth, int endWidth, float secondsBeforeTrailFades)
        {
            // The trail lives on a game object of its own, attached under this image.
            var trailObject = _gameObjectFactory.Create(false);
            _trail = trailObject.GetUtilities().AttachTrail(color, startWidth, endWidth, secondsBeforeTrailFades, GameObject);
        }

        public void StartTrailing()
        {
            if (_trail != null)
                _trail.StartTrailing();
        }

        public void StopTrailing()
        {
            if (_trail != null)
                _trail.StopTrailing();
        }

        /// <summary>
        /// Shows only clipRect of an image of the given size.
        /// </summary>
        public void Clip(int width, int height, Rect clipRect)
        {
            GameObject.GetUtilities().ClipPlane(width, height,
                new UnityEngine.Rect((float)clipRect.X, (float)clipRect.Y, (float)clipRect.Width, (float)clipRect.Height));
        }
    }
}
