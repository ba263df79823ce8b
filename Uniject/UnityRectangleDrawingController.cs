/*
 * Extends the rectangle sprite with a drawable surface so lines can be painted onto it with undo
 * checkpoints. PrepareForDrawing must run before Draw, the checkpoint methods, ResetToOriginal or
 * setting Visible, because those use the surface without a null check. Resize and Dispose work
 * without a surface. Click points are flipped into a bottom-up y axis using the stored height
 * before each line is drawn.
 */
using Uniject.ActivityFramework;
using Uniject.Impl;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject
{
    public class UnityRectangleDrawingController : UnityRectangleController, IRectangleDrawingController
    {
        private readonly IDrawableSurfaceFactory _drawableSurfaceFactory;
        private IDrawableSurface _drawableSurface;
        private int _heightOffset;

        public UnityRectangleDrawingController(IGameObjectFactory gameObjectFactory,
                                               ITweener tween,
                                               ILogger logger,
                                               IDrawableSurfaceFactory drawableSurfaceFactory)
            : base(gameObjectFactory, tween, logger)
        {
            _drawableSurfaceFactory = drawableSurfaceFactory;
        }

        public void PrepareForDrawing(int width, int height)
        {
            // The height is kept to flip click points into the engine's bottom-up y axis. It is
            // updated by Resize, so flipping uses the current height.
            _heightOffset = height;
            Width = width;
            Height = height;
            // The surface is created on this sprite's object at the given size.
            _drawableSurface = _drawableSurfaceFactory.Create(GameObject, width, height);
        }

        public bool Draw(Point start, Point end, QuaviTix.Color color, int brushRadius = 15)
        {
            // Both points are converted with the current height; brushRadius defaults to 15, and
            // the surface's result is returned unchanged.
            return _drawableSurface.DrawLine(start.AdjustClickPointToBeUnityStyle(_heightOffset),
                                             end.AdjustClickPointToBeUnityStyle(_heightOffset),
                                             brushRadius,
                                             color.ToUnityColor());
        }
            
        public void SaveCheckpoint()
        {
            // Saves a point that RevertToCheckPoint can later restore.
            _drawableSurface.SaveUndoPoint();
        }

        public void RevertToCheckPoint()
        {
            _drawableSurface.RevertToLastUndoPoint();
        }        

        public void ResetToOriginal()
        {
            // Clears drawn content through the surface's Erase.
            _drawableSurface.Erase();
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                // The surface and the renderer are switched together so both show or hide at once.
                _drawableSurface.Visible = value;
                base.Visible = value;
            }
        }

        public override void Dispose()
        {
            // The surface is released first; base disposal then unsubscribes and destroys the
            // object.
            if (_drawableSurface != null)
            {
                _drawableSurface.Dispose();
            }
            base.Dispose();
        }

        public override void Resize(int width, int height)
        {
            // Keeps the size and the flip height in step before the base class resizes the plane
            // and renames the object; without a surface, only the plane changes.
            this.Width = width;
            this.Height = height;
            _heightOffset = height;
            if (_drawableSurface != null)
            {
                _drawableSurface.Resize(width, height);
            }
            base.Resize(width, height);
        }

        /// <summary>
        /// Last size given to PrepareForDrawing or Resize; Initialize does not set it, unlike
        /// ActualWidth and ActualHeight.
        /// </summary>
        public int Width { get; private set; }

        public int Height { get; private set; }
    }
}
