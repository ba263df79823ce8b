/*
 * Lets the user paint on a loaded image with a round brush through an image drawing controller.
 * Once the image loads, the original texture is kept and drawing preparation is deferred to the
 * next state-manager action. A press maps the screen point into image coordinates and primes the
 * drawing mask, and each move then draws a segment from the previous point to the new one.
 * ForceDraw does the same for points supplied in code, with its own previous-point tracking.
 */
using System;
using Imagine.Activities.Media;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Uniject;
using Uniject.ActivityFramework;

namespace Imagine.Activities.Sprites
{
  public class DrawableGraphic : Graphic, IDrawableGraphic
  {
    private readonly bool _invertColors;
    private readonly Point _drawingOffset;
    private readonly IImageDrawingController _imageDrawingController;

    public DrawableGraphic(
      IMediaSet mediaSet,
      String mediaName,
      Boolean invertColors,
      Point drawingOffset,
      IImageDrawingController imageDrawingController,
      ISprite parentSprite,
      LayoutManager layoutManager,
      BlinkManager blinkManager,
      FlashManager flashManager,
      StateManager stateManager,
      MediaElementLoaderFactory mediaElementLoaderFactory,
      TweenFactory tweenFactory)
      : base(
          mediaSet,
          mediaName,
          imageDrawingController,
          true,
          parentSprite,
          layoutManager,
          blinkManager,
          flashManager,
          mediaElementLoaderFactory,
          tweenFactory,
          stateManager
    )
    {
      _invertColors = invertColors;
      _drawingOffset = drawingOffset;
      _imageDrawingController = imageDrawingController;

      PressBegan += DrawableSpritePressed;
      PressMoved += DrawableSpritePressMoved;

      IsDrawable = true;
      BrushRadius = 15;
      BrushColor = Colors.Black;
    }

    public ITexture2D OriginalTexture { get; private set; }

    public Color BrushColor { get; set; }

    public Boolean IsDrawable { get; set; }

    public Int32 BrushRadius { get; set; }

    public Boolean FreeForm { get; set; }

    protected override void LoadCompleted(object sender, MediaLoadCompletedEventArgs e)
    {
      base.LoadCompleted(sender, e);
      OriginalTexture = ((GraphicElement)e.MediaElement).Texture;
      StateManager.RegisterAction(PrepareDrawing);
    }

    private void PrepareDrawing()
    {
      // Unregisters itself before preparing, so preparation runs only once for each completed
      // load.
      StateManager.UnRegisterAction(PrepareDrawing);
      _imageDrawingController.PrepareForDrawing(_invertColors, _drawingOffset);
    }

    private Point _lastPointDrawn = new Point(0, 0);
    /// <summary>
    /// A press only records the start point and primes the mask; nothing is drawn until the first
    /// move.
    /// </summary>
    private void DrawableSpritePressed(object sender, PressEventArgs e)
    {
      Point drawnPoint = AdjustClickPointToImagePoint(e.Point);
      _imageDrawingController.PrepareDrawingMask(drawnPoint);
      _lastPointDrawn = drawnPoint;
    }

    private void DrawableSpritePressMoved(object sender, PressEventArgs e)
    {
      Point drawnPoint = AdjustClickPointToImagePoint(e.Point);
      Draw(_lastPointDrawn, drawnPoint);
      _lastPointDrawn = drawnPoint;
    }

    private Point AdjustClickPointToImagePoint(Point point)
    {
      return Translator.GlobalPointToImagePoint(point, Location);
    }

    /// <summary>
    /// The first call after construction or ResetForceDrawingStartPoint only primes the mask,
    /// records the point and returns false; later calls draw from the previous forced point. The
    /// default point doubles as the no-previous-point marker, so a previous point equal to it draws
    /// nothing.
    /// </summary>
    public Boolean ForceDraw(Point position)
    {
      Boolean changed = false;
      _imageDrawingController.PrepareDrawingMask(position);
      if (_lastForcedPoint != new Point())
      {
        changed = Draw(_lastForcedPoint, position);
      }
      _lastForcedPoint = position;
      return changed;
    }
    private Point _lastForcedPoint;

    public void ResetForceDrawingStartPoint()
    {
      _lastForcedPoint = new Point();
    }

    public void Erase()
    {
      _imageDrawingController.ResetToOriginal();
    }

    public Color GetDrawableSurfacePixel(Point point)
    {
      return _imageDrawingController.GetDrawableSurfacePixel(point);
    }

    public int DrawingTextureHeight
    {
      get { return _imageDrawingController.Height; }
    }

    public int DrawingTextureWidth
    {
      get { return _imageDrawingController.Width; }
    }

    /// <summary>
    /// When IsDrawable is false nothing is drawn and false is returned, though press tracking still
    /// updates the last point.
    /// </summary>
    private Boolean Draw(Point begin, Point end)
    {
      if (IsDrawable)
      {
        return _imageDrawingController.Draw(begin, end, BrushColor, BrushRadius, FreeForm);
      }

      return false;
    }

    private bool _disposed;

    protected override void Dispose(bool disposing)
    {
      // Detaches the press handlers only once, however many times Dispose runs.
      if (!_disposed)
      {
        if (disposing)
        {
          PressBegan -= DrawableSpritePressed;
          PressMoved -= DrawableSpritePressMoved;
        }
        _disposed = true;
      }

      base.Dispose(disposing);
    }

    public override void Resize(double newWidth, double newHeight)
    {
      base.Resize(newWidth, newHeight);
      // The controller receives the sizes truncated to int; for example, 99.7 becomes 99.
      _imageDrawingController.Resize((int)newWidth, (int)newHeight);
    }
  }
}
