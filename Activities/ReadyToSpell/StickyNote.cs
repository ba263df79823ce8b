/*
 * Represents a draggable letter tile built from a yellow note graphic with a highlight, a white
 * variant and a centred text letter created as its children. Background points to either the
 * yellow or the white graphic, and ZIndex, IsEnabled, Enable and Disable act on whichever one is
 * current. Switching to white marks the note Locked, and switching back to yellow clears it.
 * Location always reads and writes the yellow graphic, while OrigLocation keeps the position given
 * at construction. A DashSpot sets OnDash and DashIndex when it takes or releases the note.
 */
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ReadyToSpell
{
    public class StickyNote
    {
        private const int TEXT_SIZE = 60;
        private const int STICKY_NOTE_ZINDEX = 3;
        private const int STICKY_NOTE_HI_ZINDEX = 4;
        private const int LETTER_ZINDEX = 5;

        private readonly IGraphic _yellowSticky;
        private readonly IGraphic _whiteSticky;
        private readonly IGraphic _highlightSticky;
        private readonly IText _letter;

        /// <summary>
        /// Reads and writes the current Background, so after SetWhiteBkgd it affects the white
        /// graphic instead of the yellow one.
        /// </summary>
        public int ZIndex
        {
            get
            {
                return Background.ZIndex;
            }
            set
            {
                Background.ZIndex = value;
            }
        }

        /// <summary>
        /// Holds -1 while the note is not on a dash; DashSpot writes the slot index here.
        /// </summary>
        public int DashIndex { get; set; }
        public int ID { get; private set; }
        /// <summary>
        /// Set once in the constructor and never changed by moving the note, so the note can always
        /// be returned to where it started.
        /// </summary>
        public Point OrigLocation { get; private set; }

        public Point Location
        {
            get
            {
                return _yellowSticky.Location;
            }
            set
            {
                _yellowSticky.Location = value;
            }
        }

        public IGraphic Background { get; private set; }

        public bool OnDash { get; set; }
        public bool Locked { get; private set; }
        public bool IsEnabled
        {
            get
            {
                return Background.IsEnabled;
            }
        }

        public string Letter
        {
            get
            {
                return _letter.GetText();
            }
            set
            {
                _letter.SetText(value);
                // Resets the registration point to half the new text's natural size, so any letter
                // stays centred on the note's centre whatever its width.
                _letter.RegPoint = new Point(_letter.NaturalWidth / 2.0, _letter.NaturalHeight / 2.0);
            }
        }

        public bool Visible
        {
            set
            {
                // Showing makes the current Background and the letter visible but leaves the
                // highlight alone; hiding also turns the highlight off.
                if (value)
                {
                    Background.Visible = true;
                    _letter.Visible = true;
                    return;
                }

                Background.Visible = false;
                _highlightSticky.Visible = false;
                _letter.Visible = false;
            }
        }

        /// <summary>
        /// Creates a StickyNote.
        /// </summary>
        /// <param name="background">The background that this sticky note sits on</param>
        /// <param name="location">Where to place this sticky notes.</param>
        /// <param name="id">Used as part of the identifier.</param>
        public StickyNote(Activity activity, IGraphic background, Point location, int id)
        {
            const double STICKY_WIDTH = 91;
            const double STICKY_HEIGHT = 105;
            _yellowSticky = activity.InitializeGraphic("stickynote", background, false, true);
            _yellowSticky.RegPoint = new Point(STICKY_WIDTH / 2.0, STICKY_HEIGHT / 2.0);
            _yellowSticky.Location = location;
            _yellowSticky.ZIndex = STICKY_NOTE_ZINDEX;
            _yellowSticky.Dragging.IsEnabled = true;
            OrigLocation = location;
            _yellowSticky.Visible = false;

            // The child graphics and the letter are positioned in the yellow note's own
            // coordinates, measured from this centre point of (45.5, 52.5).
            var yellowStickyCenter = new Point(STICKY_WIDTH/2.0, STICKY_HEIGHT/2.0);
            const double HIGHLIGHT_STICKY_WIDTH = 106;
            const double HIGHLIGHT_STICKY_HEIGHT = 120;
            _highlightSticky = activity.InitializeGraphic("stickynote_hi", _yellowSticky, false, true);
            _highlightSticky.RegPoint = new Point(HIGHLIGHT_STICKY_WIDTH / 2.0, HIGHLIGHT_STICKY_HEIGHT / 2.0);
            // Places the 106 by 120 highlight at (41.5, 50.5), a little up and to the left of
            // centre, so its border surrounds the 91 by 105 note.
            _highlightSticky.Location = new Point(yellowStickyCenter.X - 4, yellowStickyCenter.Y - 2);
            _highlightSticky.ZIndex = STICKY_NOTE_HI_ZINDEX;
            _highlightSticky.Visible = false;
            _highlightSticky.SetDefaultBlinkAction();

            const double WHITE_STICKY_WIDTH = 83;
            const double WHITE_STICKY_HEIGHT = 95;
            _whiteSticky = activity.InitializeGraphic("stickynote_white", _yellowSticky, false, true);
            _whiteSticky.RegPoint = new Point(WHITE_STICKY_WIDTH / 2.0, WHITE_STICKY_HEIGHT / 2.0);
            _whiteSticky.Location = new Point(yellowStickyCenter.X - 3, yellowStickyCenter.Y - 3);
            _whiteSticky.ZIndex = STICKY_NOTE_HI_ZINDEX;
            _whiteSticky.Visible = false;
            
            // A single-space placeholder gives the text object content until Letter is assigned.
            _letter = activity.Factory.TextFactory.Create(" ", _yellowSticky);
            _letter.FontSize = TEXT_SIZE;
            _letter.Location = new Point(STICKY_WIDTH / 2.0, STICKY_HEIGHT / 2.0);
            _letter.Location = yellowStickyCenter;
            _letter.ZIndex = LETTER_ZINDEX;
            _letter.TextAlignment = TextAlignment.Center;
            _letter.Visible = false;

            ID = id;
            Locked = false;
            // The yellow graphic is the Background from the start, so the note starts unlocked and
            // draggable.
            Background = _yellowSticky;
            DashIndex = -1;
            OnDash = false;
        }

        /// <summary>
        /// Locking makes the white graphic the Background and hides the yellow one; ZIndex,
        /// IsEnabled, Enable and Disable then go to the white graphic.
        /// </summary>
        public void SetWhiteBkgd()
        {
            if (_whiteSticky != null)
            {
                Locked = true;
                Background = _whiteSticky;
                _yellowSticky.Visible = false;
            }
        }

        /// <summary>
        /// Undoes SetWhiteBkgd: the yellow graphic becomes the Background again, Locked is cleared
        /// and the white graphic is hidden; DashSpot.RemoveStickyNote relies on this.
        /// </summary>
        public void SetYellowBkgd()
        {
            if (_yellowSticky != null)
            {
                Locked = false;
                Background = _yellowSticky;
                _whiteSticky.Visible = false;
            }
        }

        public void Enable()
        {
            Background.Enable();
        }

        public void Disable()
        {
            Background.Disable();
        }

        public void Highlight()
        {
            _highlightSticky.Visible = true;
        }

        public void Unhighlight()
        {
            _highlightSticky.Visible = false;
        }

        /// <summary>
        /// As on DashSpot, the highlight is made visible before blinking starts and hidden again
        /// after it stops.
        /// </summary>
        public void StartBlinking()
        {
            _highlightSticky.Visible = true;
            _highlightSticky.StartBlinking();
        }

        public void StopBlinking()
        {
            _highlightSticky.StopBlinking();
            _highlightSticky.Visible = false;
        }

        public void ClearLetter()
        {
            // Goes through the Letter setter, so the registration point is recomputed for the
            // empty text as well.
            Letter = string.Empty;
        }
    }
}
