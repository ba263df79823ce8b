/*
 * A sprite that shows one image through an image controller, and loads that image through a media
 * loader when the controller has no bitmap yet. It can carry highlight and gray overlay sprites
 * that follow its position and depth. With no overlay set, it applies HighlightEffect or
 * GrayEffect to the image instead, and Effect is the baseline that unhighlighting and ungraying
 * restore. Flashing and blinking go to the shared FlashManager and BlinkManager. Hit tests can be
 * limited to the opaque pixels of the natural-size texture.
 */
using System;
using Imagine.Activities.Media;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Uniject.ActivityFramework;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Sprites
{
    public class Graphic : DownloadableSprite, IGraphic, IGrayable, IHighlightable
    {
        private readonly IImageController _imageController;
        private readonly BlinkManager _blinkManager;
        private readonly FlashManager _flashManager;
        private IEffect _effect;
        private ISprite _highlightSprite;
        private bool _forcePixelPerfect;
        private ISprite _graySprite;
        /// <summary>
        /// Size of the image as loaded, captured by InitializeImage. Width and Height can differ
        /// from it after scaling, and HitTest uses the ratio between the two.
        /// </summary>
        private int _naturalWidth;
        private int _naturalHeight;
        private bool _disposed = false;

        public Graphic(IMediaSet mediaSet, string mediaName, IImageController image, bool readable, ISprite parentSprite,
                        LayoutManager layoutManager, BlinkManager blinkManager, FlashManager flashManager, MediaElementLoaderFactory mediaElementLoaderFactory, TweenFactory tweenFactory, StateManager stateManager) 
            : base(mediaSet, mediaName, parentSprite, image, layoutManager, tweenFactory, stateManager, mediaElementLoaderFactory)
        {
            _imageController = image;
            _blinkManager = blinkManager;
            _flashManager = flashManager;
            // Without a bitmap, the graphic starts empty and disabled, and LoadCompleted fills it
            // in when the loader finishes. Readable graphics load a texture, while others load a
            // game object.
            if (!_imageController.IsBitmapInitialized)
            {
                var graphicRecord = MediaSet.LookupGraphic(MediaName);

                _imageController.InitializeEmpty();
                Disable();
                MediaElementLoader = MediaElementLoaderFactory.Create(graphicRecord,
                    readable ? MediaElementCreationFlags.LoadTexture : MediaElementCreationFlags.LoadGameObject);
                MediaElementLoader.LoadCompleted += LoadCompleted;
                MediaElementLoader.Load();
            }
            else
            {
                InitializeImage();
            }

            HighlightableHelperMethods.SetHighlightEffectToDefault(this);
            GrayableExtensionMethods.SetGrayEffectToDefault(this);
            // Only readable graphics, which have a texture loaded, test presses against opaque
            // pixels. All others accept presses anywhere on the sprite.
            PressEventRegion = readable ? PressEventRegionType.OpaquePixels : PressEventRegionType.Sprite;
        }

        #region IGrayable implementation
        /// <summary>
        /// Backing state for the gray flag. The public IsGrayed only reads it through the
        /// interface, so it can be set only through an IGrayable reference.
        /// </summary>
        bool IGrayable.IsGrayed
        {
            get; set;
        }

        /// <summary>
        /// A gray overlay sprite, if set, replaces the effect. Ungraying reapplies the base Effect.
        /// </summary>
        void IGrayable._Gray()
        {
            if (GraySprite != null)
            {
                GraySprite.ElementVisible = true;
            }
            else
            {
                _imageController.ApplyEffect(GrayEffect);
            }
            Logger.Debug(String.Format("Gray Graphic '{0}'", MediaName));
        }

        void IGrayable._Ungray()
        {
            if (GraySprite != null)
            {
                GraySprite.ElementVisible = false;
            }
            else
            {
                _imageController.ApplyEffect(Effect);
            }
            Logger.Debug(String.Format("Ungray Graphic '{0}'", MediaName));
        }
        #endregion

        #region IHighlightable implementation
        /// <summary>
        /// Backing state read by the public read-only IsHighlighted and IsFlashing. It can be set
        /// only through an IHighlightable reference.
        /// </summary>
        bool IHighlightable.IsHighlighted
        {
            get; set;
        }

        bool IHighlightable.IsFlashing
        {
            get; set;
        }

        void IHighlightable._Highlight()
        {
            // Like _Gray: a highlight overlay, if set, is shown instead of applying
            // HighlightEffect.
            if (HighlightSprite != null)
            {
                HighlightSprite.ElementVisible = true;
            }
            else
            {
                _imageController.ApplyEffect(HighlightEffect);
            }
            Logger.Debug(String.Format("Highlight Graphic '{0}'", MediaName));
        }

        void IHighlightable._Unhighlight()
        {
            if (HighlightSprite != null)
            {
                HighlightSprite.ElementVisible = false;
            }
            else
            {
                _imageController.ApplyEffect(Effect);
            }
            Logger.Debug(String.Format("Unhighlight Graphic '{0}'", MediaName));
        }
        /// <summary>
        /// Joins the FlashManager shared with other sprites, which then toggles this graphic's
        /// highlight on its timer.
        /// </summary>
        void IHighlightable.AddToFlashManager()
        {
            _flashManager.StartFlashing(this);
        }

        void IHighlightable.RemoveFromFlashManager()
        {
            _flashManager.StopFlashing(this);
        }
        #endregion

        public IEffect Effect
        {
            get
            {
                return _effect;
            }
            set
            {
                // Applied immediately, and kept as the baseline that _Unhighlight and _Ungray
                // reapply.
                _effect = value;
                _imageController.ApplyEffect(_effect);
            }
        }

        public ISprite HighlightSprite
        {
            get
            {
                return _highlightSprite;
            }
            set
            {
                _highlightSprite = value;

                // The overlay takes this graphic's depth, and takes its position only when it has
                // no parent. Its visibility is set to the current highlight state, so replacing it
                // during a highlight keeps the graphic highlighted.
                if (_highlightSprite != null)
                {
                    _highlightSprite.ZIndex = ZIndex;
                    if(_highlightSprite.ParentSprite == null)
                    {
                        _highlightSprite.Location = Location;
                    }
                    _highlightSprite.ElementVisible = IsHighlighted;
                }
            }
        }

        public override Point Location 
        {
            get
            {
                return base.Location;
            }
            set
            {
                // The offset is taken before base.Location changes. Overlays that are not children
                // of this graphic are then moved by that same offset so they stay aligned with it.
                var offset = base.Location.GetOffset(value);
                base.Location = value;
                if (HighlightSprite != null)
                {
                    if (HighlightSprite.ParentSprite != this)
                        HighlightSprite.Location = new Point(HighlightSprite.Location.X + offset.X, HighlightSprite.Location.Y + offset.Y);
                }
                if (GraySprite != null)
                {
                    if(GraySprite.ParentSprite != this)
                        GraySprite.Location = new Point(GraySprite.Location.X + offset.X, GraySprite.Location.Y + offset.Y);
                }
            }
        }

        public override int ZIndex 
        {
            get
            {
                return base.ZIndex;
            }
            set
            {
                // Overlays get the new depth together with the graphic, so they keep drawing at
                // the same level.
                if (HighlightSprite != null)
                {
                    HighlightSprite.ZIndex = value;
                }
                if (GraySprite != null)
                {
                    GraySprite.ZIndex = value;
                }
                base.ZIndex = value;
            }
        }

        public bool ForcePixelPerfect 
        { 
            get
            {
                return _forcePixelPerfect;
            }
            set
            {
                _forcePixelPerfect = value;
                // Point filtering keeps pixels sharp when the image is scaled, while Bilinear
                // smooths them.
                if (_forcePixelPerfect == true)
                {
                    _imageController.SetBitmapFilterMode(UnityEngine.FilterMode.Point);
                }
                else
                {
                    _imageController.SetBitmapFilterMode(UnityEngine.FilterMode.Bilinear);
                }
            }
        }

        #region IGrayable Properties

        public IEffect GrayEffect { get; set; }

        public bool IsGrayed { get { return ((IGrayable)this).IsGrayed; } }

        public ISprite GraySprite
        { 
            get
            {
                return _graySprite;
            }
            set
            {
                _graySprite = value;
                // Same rules as HighlightSprite, with visibility following the gray state instead.
                if (_graySprite != null)
                {
                    _graySprite.ZIndex = ZIndex;
                    if (_graySprite.ParentSprite == null)
                    {
                        _graySprite.Location = Location;
                    }
                    _graySprite.ElementVisible = IsGrayed;
                }
            }
        }
        #endregion

        #region IHighlightable Properties
        public IEffect HighlightEffect { get; set; }

        public bool IsHighlighted { get { return ((IHighlightable)this).IsHighlighted; } }

        public bool IsFlashing { get { return ((IHighlightable)this).IsFlashing; } }
            
        #endregion

        #region IBlinkable Properties
        public bool IsBlinking { get; set; }

        public bool IsOnBlink { get; set; }

        public Action<bool> BlinkAction { get; set; }
        #endregion
  
        public override bool IsDownloaded
        {
            // Requires the sprite controller to exist and be initialized as well, not only the
            // media to be downloaded.
            get { return base.IsDownloaded && SpriteController != null && SpriteController.IsInitialized; }
        }

        public PressEventRegionType PressEventRegion { get; private set; }

        protected virtual void LoadCompleted(object sender, MediaLoadCompletedEventArgs e)
        {
            // Any loader other than EmbeddedMediaLoader is treated as producing a generated
            // texture.
            var isGeneratedTexture = !(MediaElementLoader is EmbeddedMediaLoader);
            _imageController.InitializeBitmap(((GraphicElement)e.MediaElement).Texture, isGeneratedTexture);
            InitializeImage();
        }

        protected void InitializeImage()
        {
            // Natural size is read from the loaded image before Width and Height are set to it, so
            // the graphic first appears at its natural size.
            _naturalWidth = Convert.ToInt32(_imageController.ActualWidth);
            Width = _naturalWidth;

            _naturalHeight = Convert.ToInt32(_imageController.ActualHeight);
            Height = _naturalHeight;

            // Reapplies the current opacity as alpha to the newly loaded image. For example,
            // Opacity 0.5 gives (int)127.5 = 127.
            var newColor = new Color(_color.R, _color.G, _color.B, (int)(Opacity * 255));
            SetColor(newColor);
            UpdateTransform();
            SetDefaultBlinkAction();
        }

        public override int NaturalWidth
        {
            get
            {
                return _naturalWidth;
            }
        }

        public override int NaturalHeight
        {
            get
            {
                return _naturalHeight;
            }
        }

        public override SpriteType SpriteType
        {
            get { return SpriteType.Graphic; }
        }

        public override double Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                // Keeps the registration point at the same fraction of the width: RegPoint.X 50 at
                // width 100 becomes 100 at width 200. At width 0 the scaling is skipped and
                // RegPoint.X stays as it is.
                if (Width != 0)
                {
                    RegPoint = new Point( RegPoint.X / Width * value, RegPoint.Y);
                }
                base.Width = value;
                // The controller is sized with both dimensions truncated to int.
                _imageController.Resize((int)value, (int)Height);
            }
        }

        public override double Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // Same proportional scaling as Width, applied to RegPoint.Y.
                if(Height != 0)
                {
                    RegPoint = new Point( RegPoint.X, RegPoint.Y / Height * value);
                }
                base.Height = value;
                _imageController.Resize((int)Width, (int)value);
            }
        }

        public override void SetColor(Color color)
        {
            base.SetColor(color);
            // The color is kept on the sprite and also passed to the image controller that draws
            // it.
            _imageController.SetColor(color);
        }

        public override double Opacity
        {
            set
            {
                base.Opacity = value;
                
                // Alpha is value * 255 truncated, so 1.0 gives 255 and 0.5 gives 127.
                var newColor = new Color(_color.R, _color.G, _color.B, (int)(value * 255));
                SetColor(newColor);
            }
        }

        public override bool HitTest(Point point)
        {
            if(base.HitTest(point))
            {
                // Maps the screen point into texture pixels. It takes the local offset from
                // ScreenX and ScreenY, then scales it by natural size over current size. For a
                // graphic 100 wide shown at 200, local x 50 maps to texture x 25.
                if (PressEventRegion == PressEventRegionType.OpaquePixels)
                {
                    var spritePoint = point - new Point(ScreenX, ScreenY);
                    spritePoint = spritePoint.ScaleX(NaturalWidth / Width).ScaleY(NaturalHeight / Height);
                    return _imageController.CheckCollisionPoint(NaturalHeight, (int)spritePoint.X, (int)spritePoint.Y);
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        protected override void StartJig()
        {
            // With a highlight overlay, a jig is shown by highlighting rather than by the base
            // jig.
            if (HighlightSprite != null)
            {
                this.Highlight();
            }
            else
            {
                base.StartJig();
            }
        }

        protected override void StopJig()
        {
            if (HighlightSprite != null)
            {
                this.Unhighlight();
            }
            else
            {
                base.StopJig();
            }
        }

        public Color GetPixel(Point point)
        {
            // The point is truncated to int and passed on together with NaturalHeight.
            return _imageController.GetPixel(NaturalHeight, (int)point.X, (int)point.Y);
        }

        public void AttachTrail(Color color, int startWidth, int endWidth, float secondsBeforeTrailFades)
        {
            _imageController.AttachTrail(color, startWidth, endWidth, secondsBeforeTrailFades);
        }

        public void StartTrailing()
        {
            _imageController.StartTrailing();
        }

        public void StopTrailing()
        {
            _imageController.StopTrailing();
        }

        public void Clip(Rect clipRect)
        {
            // Clips against the current displayed size, truncated to int.
            _imageController.Clip((int)Width, (int)Height, clipRect);
        }

        #region IBlinkable Methods

        public void AddToBlinkManager()
        {
            _blinkManager.StartBlinking(this);
        }


        public void RemoveFromBlinkManager()
        {
            _blinkManager.StopBlinking(this);
        }
        
        /*
         * Blinking by default sets visibility to true and false.
         * This can be overridden by setting the BLinkAction
         */
        public void SetDefaultBlinkAction()
        {
            // True hides the graphic and false shows it.
            BlinkAction = ((b) => Visible = !b);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The _disposed guard makes repeat calls do nothing. Flashing, highlight and gray are
            // undone only when disposing is true. The loader is marked for redownload in either
            // case.
            if(!_disposed)
            {
                if(disposing)
                {
                    if(IsFlashing)
                    {
                        this.StopFlashing();
                    }
                    if(IsHighlighted)
                    {
                        this.Unhighlight();
                    }
                    if(IsGrayed)
                    {
                      this.Ungray();
                    }
                }
                _disposed = true;
                if (MediaElementLoader != null)
                {
                    MediaElementLoader.MarkForRedownload();
                }
                base.Dispose(disposing);
            }
        }

        public Point GetMidPoint()
        {
            // Location plus half the size: location (10, 20) with size 100 by 40 gives (60, 40).
            return new Point(Location.X + Width * 0.5, Location.Y + Height * 0.5);
        }

        WaitEvent IGraphic.RotateTo(int rotation, float milliseconds, EaseType easeType, int delayMs, Axis axis)
        {
            return RotateTo(rotation, milliseconds, easeType, delayMs, axis);
        }
    }
}
