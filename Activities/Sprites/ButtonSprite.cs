/*
 * Shows a button as up to three graphics (normal, highlight and depressed), each created as a
 * child of the button at its origin. It switches which graphic is visible as presses begin, move
 * and end, and when highlighting or graying is asked for. Size, opacity and visibility set on the
 * button are copied to whichever graphics exist. Highlight and depressed are optional and every
 * use of them checks for null, while both constructors create the normal graphic. The button takes
 * its natural size from the normal graphic, and it hands flashing to the shared flash manager.
 */
using System;
using QuaviTix;
using QuaviTix.Effects;
using QuaviTix.Extensions;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Uniject.ActivityFramework;

namespace Imagine.Activities.Sprites
{
    public class ButtonSprite : RectangleSprite, IButtonSprite, IGrayable
    {
        private readonly FlashManager _flashManager;

        public ButtonSprite(
            IMediaSet mediaSet,
            string mediaNameNormal,
            string mediaNameHighlight,
            string mediaNameDepressed,
            ISprite parent,
            IRectangleController rectangleController,
            LayoutManager layoutManager,
            FlashManager flashManager,
            GraphicFactory graphicFactory,
            TweenFactory tweenFactory,
            StateManager stateManager)
            : base("ButtonSprite_" + mediaNameNormal, parent, rectangleController, layoutManager, tweenFactory, stateManager)
        {
            _flashManager = flashManager;

            // A null highlight name leaves ButtonHighlight null, and ShowHighlight then falls back
            // to the depressed graphic or, failing that, the normal one.
            if (mediaNameHighlight != null)
            {
                ButtonHighlight = graphicFactory.Create(mediaSet, mediaNameHighlight, this, false);
                ButtonHighlight.Location = new Point(0, 0);
                // Highlight and depressed start hidden, so after construction only the normal
                // graphic is shown.
                ButtonHighlight.Visible = false;
            }
            if (mediaNameDepressed != null)
            {
                ButtonDepressed = graphicFactory.Create(mediaSet, mediaNameDepressed, this, false);
                ButtonDepressed.Location = new Point(0, 0);
                ButtonDepressed.Visible = false;
            }

            ButtonNormal = graphicFactory.Create(mediaSet, mediaNameNormal, this, false);
            ButtonNormal.Location = new Point(0, 0);
            // If the normal graphic's media is already downloaded, this sizes the button now;
            // otherwise it sizes it when loading completes, and Width and Height keep their base
            // values until then.
            SetButtonNormalWidthAndHeight();
            SpriteController.Name = "Sprite_" + mediaNameNormal;

            // These handlers map the press lifecycle onto which graphic is visible.
            PressBegan += ButtonPressBegan;
            PressMoved += ButtonPressMoved;
            PressEnded += ButtonPressEnded;

            HighlightableHelperMethods.SetHighlightEffectToDefault(this);
        }

        /// <summary>
        /// This overload loads graphics from explicit resource paths and never creates a highlight
        /// graphic, so ButtonHighlight stays null. It reads the natural size straight from the
        /// normal graphic instead of waiting for a load-completed event.
        /// </summary>
        public ButtonSprite(IMediaSet mediaSet,
            string mediaNameNormal, string normalResourcePath,
            string mediaNameDepressed, string depressedResourcePath,
            ISprite parent,
            IRectangleController rectangleController,
            LayoutManager layoutManager,
            FlashManager flashManager,
            GraphicFactory graphicFactory, 
            TweenFactory tweenFactory,
            StateManager stateManager)
            : base("ButtonSprite_" + mediaNameNormal, parent, rectangleController, layoutManager, tweenFactory, stateManager)
        {
            _flashManager = flashManager;

            if (mediaNameDepressed != null)
            {
                ButtonDepressed = graphicFactory.Create(mediaSet, mediaNameDepressed, depressedResourcePath, this);
                ButtonDepressed.Location = new Point(0, 0);
                ButtonDepressed.Visible = false;
            }

            ButtonNormal = graphicFactory.Create(mediaSet, mediaNameNormal, normalResourcePath, this);
            ButtonNormal.Location = new Point(0, 0);
            
            // Assigning through the Width and Height overrides also resizes the child graphics,
            // while the private fields back NaturalWidth and NaturalHeight.
            Width = _naturalWidth = ButtonNormal.NaturalWidth;
            Height = _naturalHeight = ButtonNormal.NaturalHeight;
            
            SpriteController.Name = "Sprite_" + mediaNameNormal;

            PressBegan += ButtonPressBegan;
            PressMoved += ButtonPressMoved;
            PressEnded += ButtonPressEnded;

            HighlightableHelperMethods.SetHighlightEffectToDefault(this);
        }

        public IGraphic ButtonNormal { get; set; }
        
        public IGraphic ButtonHighlight { get; set; }

        public IGraphic ButtonDepressed { get; set; }

        /// <summary>
        /// Stays zero until a constructor or ButtonNormalLoadCompleted stores the normal graphic's
        /// size.
        /// </summary>
        private int _naturalWidth;
        public override int NaturalWidth
        {
            get { return _naturalWidth; }
        }

        private int _naturalHeight;
        public override int NaturalHeight
        {
            get { return _naturalHeight; }
        }

        public override SpriteType SpriteType { get { return SpriteType.Button; } }

        /// <summary>
        /// A missing graphic counts as downloaded, so a button without highlight or depressed
        /// graphics reports true as soon as its normal graphic is done.
        /// </summary>
        public bool IsDownloaded
        {
            get
            {
                var normalIsDownloaded = ButtonNormal == null || ButtonNormal.IsDownloaded;
                var highlightIsDownloaded = ButtonHighlight == null || ButtonHighlight.IsDownloaded;
                var depressedIsDownloaded = ButtonDepressed == null || ButtonDepressed.IsDownloaded;

                return normalIsDownloaded && highlightIsDownloaded && depressedIsDownloaded;
            }
        }

        /// <summary>
        /// Unlike DownloadableSprite.Download, this makes no download-status check before building
        /// the wait event around this button.
        /// </summary>
        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        /// <summary>
        /// Only the normal graphic's loader is exposed, so anything using this loader sees nothing
        /// of the highlight and depressed graphics.
        /// </summary>
        public IMediaElementLoader MediaElementLoader
        {
            get { return ButtonNormal.MediaElementLoader; }
        }

        /// <summary>
        /// Only the setter is overridden, so reading Opacity uses the base getter. After copying
        /// the value to each existing graphic, it sets the button's own color to all four
        /// components zero on every assignment.
        /// </summary>
        public override double Opacity
        {
            set
            {
                base.Opacity = value;
                ButtonNormal.Opacity = value;
                if (ButtonHighlight != null)
                    ButtonHighlight.Opacity = value;
                if (ButtonDepressed != null)
                    ButtonDepressed.Opacity = value;
                SetColor(new Color(0, 0, 0, 0));
            }
        }

        /// <summary>
        /// Resizes the base rectangle and every existing child graphic to the same value, so the
        /// stacked graphics stay aligned.
        /// </summary>
        public override double Width
        {
            get { return base.Width; }
            set
            {
                base.Width = value;
                ButtonNormal.Width = value;
                if (ButtonHighlight != null)
                    ButtonHighlight.Width = value;
                if (ButtonDepressed != null)
                    ButtonDepressed.Width = value;
            }
        }

        /// <summary>
        /// Propagates to the child graphics in the same way as Width.
        /// </summary>
        public override double Height
        {
            get { return base.Height; }
            set
            {
                base.Height = value;
                ButtonNormal.Height = value;
                if (ButtonHighlight != null)
                    ButtonHighlight.Height = value;
                if (ButtonDepressed != null)
                    ButtonDepressed.Height = value;
            }
        }

        /// <summary>
        /// Handles both orders of readiness. If the loader already reports completion, the handler
        /// is called directly with the loader's media element; otherwise it is subscribed to
        /// LoadCompleted.
        /// </summary>
        private void SetButtonNormalWidthAndHeight()
        {
            if (ButtonNormal.MediaElementLoader.CheckDownloadStatus())
            {
                ButtonNormalLoadCompleted(
                  this,
                  new MediaLoadCompletedEventArgs
                  {
                      MediaElement = ButtonNormal.MediaElementLoader.MediaElement
                  });
            }
            else
            {
                ButtonNormal.MediaElementLoader.LoadCompleted += ButtonNormalLoadCompleted;
            }
        }

        /// <summary>
        /// Stores the normal graphic's natural size and applies it as the current size, which
        /// resizes every graphic through the overrides. For example, a 120x40 normal image makes
        /// the button and its graphics 120x40, whatever size was set before loading finished.
        /// </summary>
        private void ButtonNormalLoadCompleted(object sender, MediaLoadCompletedEventArgs e)
        {
            Width = _naturalWidth = ButtonNormal.NaturalWidth;
            Height = _naturalHeight = ButtonNormal.NaturalHeight;
        }

        private void ButtonPressBegan(object sender, EventArgs args)
        {
            ShowDepressed();
        }

        /// <summary>
        /// Moving out of the button reverts to normal and moving back in shows depressed again;
        /// moves that do neither change nothing.
        /// </summary>
        private void ButtonPressMoved(object sender, PressEventArgs e)
        {
            if (e.PressLeft)
            {
                ShowNormal();
            }
            else if(e.PressEntered)
            {
                ShowDepressed();
            }
        }

        /// <summary>
        /// Release always returns to the normal graphic rather than highlight, and it clears
        /// IsHighlighted.
        /// </summary>
        private void ButtonPressEnded(object sender, PressEventArgs e)
        {
            ShowNormal();
        }

        public void ShowNormal()
        {
            IsHighlighted = false;
            ButtonNormal.Visible = true;
            if (ButtonHighlight != null)
                ButtonHighlight.Visible = false;
            if (ButtonDepressed != null)
                ButtonDepressed.Visible = false;
        }

        /// <summary>
        /// Falls back in order: highlight if present, else depressed, else normal stays visible.
        /// IsHighlighted becomes true in every branch, even when only the normal graphic ends up
        /// shown.
        /// </summary>
        public virtual void ShowHighlight()
        {
            IsHighlighted = true;
            ButtonNormal.Visible = false;
            if (ButtonHighlight != null)
            {
                ButtonHighlight.Visible = true;
                if (ButtonDepressed != null)
                    ButtonDepressed.Visible = false;
            }
            else if (ButtonDepressed != null)
                ButtonDepressed.Visible = true;
            else 
                ButtonNormal.Visible = true;
        }

        /// <summary>
        /// The normal graphic is hidden even when there is no depressed graphic, so such a button
        /// shows no graphic while pressed.
        /// </summary>
        public void ShowDepressed()
        {
            IsHighlighted = false;
            ButtonNormal.Visible = false;
            if (ButtonHighlight != null)
                ButtonHighlight.Visible = false;
            if (ButtonDepressed != null)
                ButtonDepressed.Visible = true;
        }

        /// <summary>
        /// Showing the button shows only the normal graphic, while hiding it hides every graphic;
        /// highlight and depressed states are not restored on show.
        /// </summary>
        public override bool Visible
        {
            set
            {
                ButtonNormal.Visible = value;
                if (ButtonDepressed != null && value == false)
                    ButtonDepressed.Visible = false;
                if (ButtonHighlight != null && value == false)
                    ButtonHighlight.Visible = false;
                base.Visible = value;
            }
        }

        /// <summary>
        /// Guards against releasing the graphics twice on repeated Dispose calls; base.Dispose is
        /// still called every time.
        /// </summary>
        private bool _disposed;

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Detaches the begin and end press handlers before the graphics are disposed.
                    PressBegan -= ButtonPressBegan;
                    PressEnded -= ButtonPressEnded;

                    ButtonNormal.Dispose();
                    if (ButtonDepressed != null)
                        ButtonDepressed.Dispose();
                    if (ButtonHighlight != null)
                        ButtonHighlight.Dispose();
                }
                _disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The explicit IHighlightable members route highlight to ShowHighlight and unhighlight to
        /// ShowNormal.
        /// </summary>
        void IHighlightable._Highlight()
        {
            ShowHighlight();
        }

        public IEffect HighlightEffect { get; set; }

        void IHighlightable._Unhighlight()
        {
            ShowNormal();
        }

        public bool IsHighlighted { get; set; }

        public bool IsFlashing { get; set; }

        /// <summary>
        /// Registers with the shared flash manager; RemoveFromFlashManager undoes this.
        /// </summary>
        void IHighlightable.AddToFlashManager()
        {
            _flashManager.StartFlashing(this);
        }

        public void RemoveFromFlashManager()
        {
            _flashManager.StopFlashing(this);
        }

        private ISprite _graySprite;
        public ISprite GraySprite
        {
            get { return _graySprite; }
            // Reparents the assigned sprite under this button before storing it.
            set
            {
                value.ChangeParentTo(this, false);
                _graySprite = value;
            }
        }

        /// <summary>
        /// The gray effect lives only on the normal graphic, which matches _Gray graying just that
        /// graphic.
        /// </summary>
        public IEffect GrayEffect
        {
            get { return ButtonNormal.GrayEffect; }
            set { ButtonNormal.GrayEffect = value; }
        }

        public bool IsGrayed { get; set; }

        /// <summary>
        /// With a gray sprite, this shows the gray sprite and hides the button's own element.
        /// Without one, it resets to the normal graphic and grays it. IsGrayed is set in both
        /// cases.
        /// </summary>
        public void _Gray()
        {
            if (GraySprite != null)
            {
                GraySprite.ElementVisible = true;
                ElementVisible = false;
            }
            else
            {
                ShowNormal();
                ButtonNormal.Gray();
            }

            IsGrayed = true;
        }

        /// <summary>
        /// Without a gray sprite, ungraying also resets to the normal graphic, which drops any
        /// highlight or depressed state.
        /// </summary>
        public void _Ungray()
        {
            if (GraySprite != null)
            {
                GraySprite.ElementVisible = false;
                ElementVisible = true;
            }
            else
            {
                ShowNormal();
                ButtonNormal.Ungray();
            }

            IsGrayed = false;
        }
    }
}
