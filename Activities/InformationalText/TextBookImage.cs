using QuaviTix;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using System;

namespace Imagine.Activities.InformationalText {

    /// <summary>
    /// Sprite group which contains a textbook image and a caption for it.
    /// </summary>
    public class TextBookImage : VisualAid, IDisposable {

        #region fields (and autoproperties)

        private const int CAPTION_FONT_SIZE = 14;
        private const double FONT_TO_PIXEL_RATIO = 96/72d;

        internal IGraphic Graphic;
        internal IText Caption;
        #endregion //fields (and autoproperties)

        #region properties

        public override double Width { get { return Graphic.Width; } }

        public override double Height {
            get {
                // Without a caption the height is just the graphic's height, so a caption-less
                // image reports no extra space below it.
                double captionHeight = Caption != null ? Caption.Height : 0;
                return Graphic.Height + captionHeight;
            }
        }

        public override Point PageLocation {
            get { return Graphic.Location; }
            set { Graphic.Location = value; }
        }

        public override Point AbsoluteLocation {
            // Any use of Side on a TextBookImage or Sidebar throws, because Side reads
            // AbsoluteLocation.
            get { throw new NotSupportedException(); }
        }

        public override VisualAidHorizontalAlignment Alignment { get; protected set; }

        public bool Visible {
            get { return Graphic.Visible; }
            set { Graphic.Visible = value; }
        }
        #endregion //properties

        #region delegates and events

        public event EventHandler<PressEventArgs> CaptionPressBegan {
            add { Caption.PressBegan += value; }
            remove { Caption.PressBegan -= value; }
        }

        public event EventHandler<PressEventArgs> CaptionPressEnded {
            add { Caption.PressEnded += value; }
            remove { Caption.PressEnded -= value; }
        }

        public event EventHandler<PressEventArgs> CaptionPressed {
            add { Caption.Pressed += value; }
            remove { Caption.Pressed -= value; }
        }

        public event EventHandler<PressEventArgs> PhotoPressBegan {
            add { Graphic.PressBegan += value; }
            remove { Graphic.PressBegan -= value; }
        }

        public event EventHandler<PressEventArgs> PhotoPressEnded {
            add { Graphic.PressEnded += value; }
            remove { Graphic.PressEnded -= value; }
        }

        public event EventHandler<PressEventArgs> PhotoPressed {
            add { Graphic.Pressed += value; }
            remove { Graphic.Pressed -= value; }
        }
        #endregion //delegates and events

        #region constructors

        /// <summary>
        /// Constructs the text book image out of an image and a caption.
        /// </summary>
        /// <param name="image">The picture in the textbook image.</param>
        /// <param name="caption">The text of the caption.</param>
        public TextBookImage(Activity activity, IGraphic image, string caption, bool rightAligned = true) {
            // The graphic is required because Width, PageLocation, Visible and every highlight or
            // flash call use it without a null check.
            if (image == null) throw new NullReferenceException("Graphic of TextBookImage cannot be null");

            Graphic = image;

            // A null or empty caption leaves Caption null, and every caption member below checks
            // for that, except the Caption events, whose add and remove would throw.
            if (!string.IsNullOrEmpty(caption)) {
                // Assumes y offset for image is 0, true for book images and worksheets
                Caption = activity.InitializeText(caption, Graphic.Width + 30, CAPTION_FONT_SIZE * FONT_TO_PIXEL_RATIO, new Point(-13, Graphic.Height),
                    Graphic, CAPTION_FONT_SIZE, 0, 0, 0, true);
                Caption.TextAlignment = TextAlignment.Center;
                Caption.FontFamily = FontFamily.Arial;
                Caption.VerticalContentAlignment = VerticalContentAlignment.Top;
                Caption.SetHighlightColor(PageDefaults.TEXT_COLOR);
            }

            Alignment = rightAligned ? VisualAidHorizontalAlignment.Right : VisualAidHorizontalAlignment.Left;
        }
        #endregion //constructors

        /// <summary>
        /// Only the graphic is re-parented; the caption is created as its child and moves with it.
        /// </summary>
        public void ChangeParentTo(ISprite newParent) { Graphic.ChangeParentTo(newParent, false); }

        #region highlighting pictures and captions

        /// <summary>
        /// Highlights the caption on the textbook image
        /// </summary>
        public void HighlightCaption() {
            if (Caption != null) Caption.Highlight();
        }

        /// <summary>
        /// Unhighlights the caption on the textbook image
        /// </summary>
        public void UnhighlightCaption() {
            if (Caption != null) Caption.Unhighlight();
        }

        /// <summary>
        /// Highlights the image in the textbook image
        /// </summary>
        public virtual void HighlightGraphic() {
            Graphic.Highlight();
        }

        /// <summary>
        /// Unhighlights the image in the textbook image
        /// </summary>
        public virtual void UnhighlightGraphic() {
            Graphic.Unhighlight();
        }

        /// <summary>
        /// Starts flashing the image of the textbook image
        /// </summary>
        public void StartFlashingGraphic() {
            Graphic.StartFlashing();
        }

        /// <summary>
        /// Stops flashing the image of the textbook image
        /// </summary>
        public void StopFlashingGraphic() {
            Graphic.StopFlashing();
        }

        /// <summary>
        /// Starts flashing the caption of the textbook image
        /// </summary>
        public void StartFlashingCaption() {
            if (Caption != null) Caption.StartFlashing();
        }

        /// <summary>
        /// Stops flashing the caption of the textbook image
        /// </summary>
        public void StopFlashingCaption() {
            if (Caption != null) Caption.StopFlashing();
        }
        #endregion //highlighting pictures and captions

        /// <summary>
        /// Virtual so Sidebar can dispose of its own texts before these.
        /// </summary>
        public virtual void Dispose() {
            Graphic.Dispose();
            if (Caption != null) Caption.Dispose();
        }
    }
}
