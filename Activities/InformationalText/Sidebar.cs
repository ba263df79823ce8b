/*
 * Builds a sidebar panel from a background graphic, which the TextBookImage base treats as its
 * image with an optional caption. A centered heading and body text are laid on top of the
 * background as its children. Presses on the background, heading or body all feed into the
 * sidebar's own three press events, each re-raised with the original sender and a new
 * SidebarEventArgs. Highlighting lifts the graphic to z-index 100 and remembers its earlier index
 * so unhighlighting can put it back.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.InformationalText {
    /// <summary>
    /// Sidebar to show extra information
    /// </summary>
    public class Sidebar : TextBookImage {

        #region fields (and autoproperties)

        private const int HEAD_FONT_SIZE = 18;
        private const int CONTENT_FONT_SIZE = 16;

        /// <summary>
        /// Z-index the graphic had before HighlightGraphic raised it to 100; it is 0 until the
        /// first highlight.
        /// </summary>
        private int _oldZIndex;
        #endregion //fields (and autoproperties)

        #region properties

        public IGraphic Background { get; private set; }
        public IText Heading { get; private set; }
        public IText Content { get; private set; }
        #endregion //properties

        #region delegates and events

        /// <summary>
        /// Private backing delegates let the forwarding handlers in the constructor raise these
        /// events, which outside code can only subscribe to.
        /// </summary>
        private EventHandler<PressEventArgs> _pressBegan;
        public event EventHandler<PressEventArgs> PressBegan {
            add { _pressBegan += value; }
            remove { _pressBegan -= value; }
        }

        private EventHandler<PressEventArgs> _pressEnded;
        public event EventHandler<PressEventArgs> PressEnded {
            add { _pressEnded += value; }
            remove { _pressEnded -= value; }
        }
        private EventHandler<PressEventArgs> _pressed;
        public event EventHandler<PressEventArgs> Pressed {
            add { _pressed += value; }
            remove { _pressed -= value; }
        }
        #endregion //delegates and events

        #region constructors

        /// <summary>
        /// Makes a sidebar with a heading and a body, and an optional caption.
        /// Otherwise, ensures the defaults for everything
        /// </summary>
        /// <param name="activity">Activity on which the sidebar will be drawn</param>
        /// <param name="bg">The graphic for the background</param>
        /// <param name="head">The head of the sidebar</param>
        /// <param name="body">The body of the sidebar</param>
        public Sidebar(Activity activity, IGraphic bg, string head, string body, bool rightAligned = true,
            string caption = "")
            : base(activity, bg, caption, rightAligned) {

            Background = bg;
            // The heading spans the background's full width and half its height, placed at (0, -8)
            // relative to the background.
            Heading = activity.InitializeText(head, bg.Width, bg.Height / 2, new Point(0, -8), bg,
                HEAD_FONT_SIZE, 0, 0, 0);
            Heading.TextAlignment = TextAlignment.Center;
            Heading.VerticalContentAlignment = VerticalContentAlignment.Middle;
            Heading.SetHighlightColor(PageDefaults.TEXT_COLOR);
            // Both texts start hidden and this class never changes that, so callers set Visible on
            // Heading or Content to reveal them.
            Heading.Visible = false;

            // The body is placed from the heading's height: if the background is 200 tall and
            // Heading.Height comes back as 100, the body starts at y 74 and is about 133 tall,
            // overlapping the heading's lower part.
            Content = activity.InitializeText(body, bg.Width, bg.Height / 1.5, new Point(0, Heading.Height - 26), bg,
                CONTENT_FONT_SIZE, 0, 0, 0);
            Content.TextAlignment = TextAlignment.Center;
            Content.VerticalContentAlignment = VerticalContentAlignment.Middle;
            Content.FontFamily = FontFamily.Arial;
            Content.SetHighlightColor(PageDefaults.TEXT_COLOR);
            Content.Visible = false;

            Alignment = rightAligned ? VisualAidHorizontalAlignment.Right : VisualAidHorizontalAlignment.Left;

            // Each part's press is forwarded to the matching sidebar event with that part as
            // sender, so subscribers see one set of events whichever part was touched. The
            // incoming arguments are replaced by a new SidebarEventArgs.
            Heading.PressBegan += (s, e) => _pressBegan.RaiseEvent(s, new SidebarEventArgs());
            Heading.PressEnded += (s, e) => _pressEnded.RaiseEvent(s, new SidebarEventArgs());
            Heading.Pressed += (s, e) => _pressed.RaiseEvent(s, new SidebarEventArgs());
            Content.PressBegan += (s, e) => _pressBegan.RaiseEvent(s, new SidebarEventArgs());
            Content.PressEnded += (s, e) => _pressEnded.RaiseEvent(s, new SidebarEventArgs());
            Content.Pressed += (s, e) => _pressed.RaiseEvent(s, new SidebarEventArgs());
            bg.PressBegan += (s, e) => _pressBegan.RaiseEvent(s, new SidebarEventArgs());
            bg.PressEnded += (s, e) => _pressEnded.RaiseEvent(s, new SidebarEventArgs());
            bg.Pressed += (s, e) => _pressed.RaiseEvent(s, new SidebarEventArgs());
        }
        #endregion //constructors

        #region highlighting pictures and captions

        /// <summary>
        /// Highlights the image in the textbook image
        /// </summary>
        public new virtual void HighlightGraphic() {
            // The index is saved only when it is not already 100, so two highlights in a row do
            // not overwrite the saved value with 100, and unhighlighting still restores the
            // original.
            if (Graphic.ZIndex != 100) _oldZIndex = Graphic.ZIndex;
            Graphic.ZIndex = 100;
            Graphic.Highlight();
        }

        /// <summary>
        /// Unhighlights the image in the textbook image
        /// </summary>
        public new virtual void UnhighlightGraphic() {
            // Restores whatever the last highlight saved; without an earlier highlight this sets
            // the z-index to 0.
            Graphic.ZIndex = _oldZIndex;
            Graphic.Unhighlight();
        }
        #endregion //highlighting pictures and captions

        /// <summary>
        /// The two texts are disposed before base.Dispose releases the background graphic and any
        /// caption.
        /// </summary>
        public override void Dispose() {
            Heading.Dispose();
            Content.Dispose();
            base.Dispose();
        }
    }
}
