using Imagine.Interface.Primitives;
using QuaviTix;
using Uniject.Impl;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// An image with a drawable surface over it. The image's own pixels make the mask: pressing
    /// a region picks it, and lines are drawn into the picked region.
    /// </summary>
    public class UnityImageDrawingController : UnityImageController, IImageDrawingController
    {
        private readonly IDrawableSurfaceFactory _drawableSurfaceFactory;
        private IDrawableSurface _drawableSurface;

        public UnityImageDrawingController(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger, IDrawableSurfaceFactory drawableSurfaceFactory)
            : base(gameObjectFactory, tween, logger)
        {
            _drawableSurfaceFactory = drawableSurfaceFactory;
        }

        // The drawing texture's size (a power of two at least the image's), as DrawableGraphic's
        // DrawingTextureWidth/Height read it: lines are drawn at the image's rows plus the gap.
        public int Width
        {
            get { return ((UnityDrawableSurface)_drawableSurface).DrawingTexture.Width; }
        }

        public int Height
        {
            get { return ((UnityDrawableSurface)_drawableSurface).DrawingTexture.Height; }
        }

        /// <summary>
        /// Needs the image's texture, so it runs after InitializeBitmap.
        /// </summary>
        public void PrepareForDrawing(bool invertColors, Point drawOffset)
        {
            _drawableSurface = _drawableSurfaceFactory.Create(Texture, invertColors, GameObject, drawOffset);
        }

        /// <summary>
        /// Picks the mask region under the point, given from the top left of the image.
        /// </summary>
        public void PrepareDrawingMask(Point point)
        {
            var surface = _drawableSurface as UnityDrawableSurface;
            if (surface != null)
            {
                var unityPoint = ToSurfacePoint(point);
                surface.FloodFillArea((int)unityPoint.X, (int)unityPoint.Y);
            }
        }

        /// <summary>
        /// Draws a line between two points given from the top left of the image; false when the
        /// line is wholly off the drawing area. The surface always keeps to the picked region,
        /// so freeForm changes nothing here.
        /// </summary>
        public bool Draw(Point start, Point end, Color color, int brushRadius, bool freeForm)
        {
            return _drawableSurface.DrawLine(ToSurfacePoint(start), ToSurfacePoint(end), brushRadius, color.ToUnityColor());
        }

        /// <summary>
        /// The colour drawn at a point of the drawing texture, its rows counted from the bottom
        /// (the automation turns its screen point into one).
        /// </summary>
        public Color GetDrawableSurfacePixel(Point point)
        {
            var surface = (UnityDrawableSurface)_drawableSurface;
            return surface.DrawingTexture.GetPixels((int)point.X, (int)point.Y, 1, 1)[0].ToImagineColor();
        }

        public void ResetToOriginal()
        {
            _drawableSurface.Erase();
        }

        public override void Resize(int width, int height)
        {
            if (_drawableSurface != null)
            {
                _drawableSurface.Resize(width, height);
            }
            base.Resize(width, height);
        }

        public override void Dispose()
        {
            // The surface does not exist if PrepareForDrawing never ran.
            if (_drawableSurface != null)
            {
                _drawableSurface.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// Surfaces count rows from the bottom.
        /// </summary>
        private Point ToSurfacePoint(Point point)
        {
            return new Point(point.X, ActualHeight - point.Y);
        }
    }
}
