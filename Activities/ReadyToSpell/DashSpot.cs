/*
 * Models one blank letter slot in a ReadyToSpell word, which can hold at most one StickyNote. It
 * draws an underscore with a blinking highlight child and tests drop points against a fixed
 * rectangle anchored at the sticky position. SetStickyNote and RemoveStickyNote keep the note's
 * OnDash and DashIndex in step with the slot, and Disable passes through to the note it holds.
 */
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ReadyToSpell
{
    public class DashSpot
    {
        /// <summary>
        /// The hit rectangle is the same 91 by 105 size as a sticky note, so a drop counts when it
        /// lands anywhere inside the note's footprint.
        /// </summary>
        private const int RECT_WIDTH = 91;
        private const int RECT_HEIGHT = 105;
        private const int DASH_HI_OFFSET = 3;
        private const int UNDERSCORE_ZINDEX = 1;
        private const int UNDERSCORE_HI_ZINDEX = 2;

        private readonly IGraphic _dash;
        private readonly IGraphic _dashHi;
        private Rect _dashRect;
        private StickyNote _stickyNote;

        public int DashIndex { get; private set; }

        public bool HasSticky
        {
            get
            {
                // Occupancy is derived only from the held note reference, so there is no separate
                // flag to keep in sync.
                return (_stickyNote != null);
            }
        }

        public bool IsInWordFamily { get; set; }
        public Point Location { get; private set; }
        public bool IsEnabled { get; private set; }

        public string Letter
        {
            get
            {
                if (HasSticky)
                {
                    return StickyNote.Letter;
                }

                // An empty slot reads as an empty string rather than null, so callers can join
                // letters from every slot without checks.
                return string.Empty;
            }
        }

        public StickyNote StickyNote
        {
            get
            {
                return _stickyNote;
            }
            private set
            {
                _stickyNote = value;
            }
        }

        public bool Visible
        {
            set
            {
                // Showing reveals only the underscore and leaves the highlight's state alone;
                // hiding turns off both.
                if (value)
                {
                    _dash.Visible = true;
                    return;
                }

                _dash.Visible = false;
                _dashHi.Visible = false;
            }
        }

        /// <summary>
        /// Creates a DashSpot.
        /// </summary>
        public DashSpot(Activity activity, IGraphic background, Point dashLocation, Point stickyLocation, int dashIndex)
        {
            _dashRect = new Rect(stickyLocation.X, stickyLocation.Y, RECT_WIDTH, RECT_HEIGHT);

            const double DASH_WIDTH = 87;
            const double DASH_HEIGHT = 8;
            _dash = activity.InitializeGraphic("underscore", background, false, true);
            _dash.RegPoint = new Point(DASH_WIDTH / 2.0, DASH_HEIGHT / 2.0);
            _dash.Location = new Point(dashLocation.X, dashLocation.Y);
            _dash.ZIndex = UNDERSCORE_ZINDEX;
            _dash.Visible = false;

            const double DASH_HI_WIDTH = 100;
            const double DASH_HI_HEIGHT = 22;
            // The highlight is created as a child of the underscore and placed at the underscore's
            // centre (43.5, 4), so its own centred registration point sits over the dash.
            _dashHi = activity.InitializeGraphic("underscore_hi", _dash, false, true);
            _dashHi.RegPoint = new Point(DASH_HI_WIDTH / 2.0, DASH_HI_HEIGHT / 2.0);
            _dashHi.Location = new Point(DASH_WIDTH / 2.0, DASH_HEIGHT / 2.0);
            _dashHi.ZIndex = UNDERSCORE_HI_ZINDEX;
            _dashHi.Visible = false;
            _dashHi.SetDefaultBlinkAction();

            DashIndex = dashIndex;
            IsInWordFamily = false;
            // (45, 52) is about the centre of the 91 by 105 rectangle whose corner is the sticky
            // location; notes are centred on their registration point and so land at this point.
            Location = new Point(stickyLocation.X + 45, stickyLocation.Y + 52);
            IsEnabled = false;

            StickyNote = null;
        }

        /// <summary>
        /// Moves the note onto this slot and records the slot's index on it; it does not unhook a
        /// note that was already held.
        /// </summary>
        public void SetStickyNote(StickyNote stickyNote)
        {
            StickyNote = stickyNote;
            StickyNote.Location = Location;
            StickyNote.OnDash = true;
            StickyNote.DashIndex = DashIndex;
        }

        /// <returns>The removed sticky.</returns>
        public StickyNote RemoveStickyNote()
        {
            // Expects HasSticky to be true. The note goes back to its yellow, unlocked background
            // and is marked as off any dash (-1). Word-family membership is cleared with it.
            StickyNote removedStickyNote = StickyNote;
            removedStickyNote.SetYellowBkgd();
            removedStickyNote.OnDash = false;
            removedStickyNote.DashIndex = -1;
            StickyNote = null;
            IsInWordFamily = false;

            return removedStickyNote;
        }

        public void Highlight()
        {
            _dashHi.Visible = true;
        }

        public void Unhighlight()
        {
            _dashHi.Visible = false;
        }

        /// <summary>
        /// Enabling touches only this slot's flag; unlike Disable, it does not re-enable a held
        /// note.
        /// </summary>
        public void Enable()
        {
            IsEnabled = true;
        }

        public void Disable()
        {
            IsEnabled = false;

            if (HasSticky)
            {
                StickyNote.Disable();
            }
        }

        public bool Contains(Point location)
        {
            return _dashRect.Contains(location);
        }

        /// <summary>
        /// Makes the highlight visible first because blinking does not show a hidden graphic by
        /// itself; StopBlinking hides it again.
        /// </summary>
        public void StartBlinking()
        {
            _dashHi.Visible = true;
            _dashHi.StartBlinking();
        }

        public void StopBlinking()
        {
            _dashHi.StopBlinking();
            _dashHi.Visible = false;
        }
    }
}
