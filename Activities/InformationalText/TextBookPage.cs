/*
 * Represents one page of a TextBook as a rectangle sprite created from the book's background.
 * Visible and ZIndex read and write that sprite directly. A new page is parked off-screen until
 * PlacePage moves it into view. Enable and Disable do nothing here and are virtual so derived
 * pages can supply behaviour.
 */
using System;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.LogUtilities;
using Imagine.Interface.Service.PinService;
using Imagine.Interface.Sprites;
using Activity = Imagine.Activities.Activity;

namespace Imagine.Activities.InformationalText
{
    public class TextBookPage
    {
        protected Activity Activity;
        protected TextBook ParentBook;

        public IRectangleSprite Background { get; private set; }

        public Side Side { get; protected set; }
        public ContentType Type { get; protected set; }
        public TextBookPage SiblingPage;

        public bool Visible { get { return Background.Visible; } set { Background.Visible = value; } }
        public int ZIndex { get { return Background.ZIndex; } set { Background.ZIndex = value; } }

        public bool IsEnabled { get; set; }

        public virtual void Enable()
        {

        }

        public virtual void Disable()
        {

        }

        /// <summary>
        /// Background must be created before ZIndex is set at the end, because ZIndex writes
        /// through to it. Width and height default to 355 by 547.
        /// </summary>
        public TextBookPage(Activity act, TextBook parentBook, Side side, TextBookPage sibling = null, double width = 355, double height = 547)
        {
            Activity = act;
            ParentBook = parentBook;
            Side = side;
            SiblingPage = sibling;
            Background = act.InitializeRectangleSprite(ParentBook.Background);
            // Keeps the new page out of view until PlacePage is called.
            Background.Location = new Point(-10000, -10000);
            Background.Width = width;
            Background.Height = height;
            Type = ContentType.Blank;
            ZIndex = -1;
        }


        /// <summary>
        /// Without a location, the page goes to the left-page default if its Side has underlying
        /// value 0, and to the right-page default otherwise. A given location is used as is.
        /// </summary>
        public void PlacePage(Point? loc = null)
        {
            if (loc == null)
            {
                Background.Location = (int)Side == 0 ? PageDefaults.DEFAULT_LEFT_PAGE_UL : PageDefaults.DEFAULT_RIGHT_PAGE_UL;
            }
            else
            {
                Background.Location = loc.Value;
            }
        }
    }
}
