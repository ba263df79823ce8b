/*
 * Builds a sticky note on a paper graphic, with a title and a description stacked at the top. Two
 * centered sub-heading texts are added only when both sub-heading strings are non-empty, each with
 * a hidden red rectangle behind it at fixed coordinates. StartBlinking creates a timer whose ticks
 * toggle one of those rectangles, and StopBlinking stops it and hides both. Visibility, presses,
 * enabling and disabling all go through the paper graphic. The sub-heading setters and the
 * blinking methods use the optional sprites, so they need both sub-heading strings to have been
 * given.
 */
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using System;

namespace Imagine.Activities.InformationalText {
    
    public class StickyNote {

        #region fields (and autoproperties)

        /// <summary>
        /// Inset from the paper's left and top edges, subtracted twice from the title and
        /// description width: a paper 400 wide gives texts 340 wide.
        /// </summary>
        private const int MARGIN = 30;
        private const int SUBHEADING_ONE_BACK_WIDTH = 285;
        private const int SUBHEADING_ONE_BACK_HEIGHT = 45;
        private const int SUBHEADING_TWO_BACK_WIDTH = 195;
        private const int SUBHEADING_TWO_BACK_HEIGHT = 44;

        private readonly Activity _activity;
        private readonly IGraphic _paper;
        private readonly IText _title;
        private readonly IText _description;
        private readonly IText _subHeadingOne;
        private readonly IText _subHeadingTwo;
        private readonly IRectangleSprite _subHeadingOneBack;
        private readonly IRectangleSprite _subHeadingTwoBack;
        /// <summary>
        /// Null until the first StartBlinking; each later call replaces it.
        /// </summary>
        private IActivityTimer _blinkTimer;
        /// <summary>
        /// A value of 1 blinks the first rectangle; any other value blinks the second.
        /// </summary>
        private int _blinkingBox;
        #endregion //fields (and autoproperties)

        #region properties

        public bool Visible {
            get { return _paper.Visible; }
            set { _paper.Visible = value; }
        }

        /// <summary>
        /// Both properties are null when the sub-headings were not created.
        /// </summary>
        public IRectangleSprite TitleBox { get { return _subHeadingOneBack; } }
        public IRectangleSprite HeadingBox { get { return _subHeadingTwoBack; } }
        #endregion //properties

        #region events

        /// <summary>
        /// Subscriptions go straight to the paper, so handlers get the paper's own sender and
        /// arguments.
        /// </summary>
        public event EventHandler<PressEventArgs> Pressed {
            add { _paper.Pressed += value; }
            remove { _paper.Pressed -= value; }
        }
        #endregion //events

        #region constructors

        /// <summary>
        /// Fixed pixel positions for the rectangles, paired with the sub-heading texts placed at y
        /// 218 and y 324.
        /// </summary>
        private readonly Point SUBHEADING_ONE_BACK_LOC = new Point(45, 250);
        private readonly Point SUBHEADING_TWO_BACK_LOC = new Point(90, 356);
        public StickyNote(Activity activity, IGraphic paper, string title, string description,
            string subHeadingOne=null, string subHeadingTwo=null)
        {
            _activity = activity;
            _paper = paper;
            _title = activity.InitializeText(title, 24, true, paper);
            _title.Width = paper.Width - (MARGIN*2);
            // The title sits one margin in from the paper's top-left corner.
            _title.Location = new Point(MARGIN, MARGIN);

            _description = activity.InitializeText(description, 20, true, paper);
            _description.Width = paper.Width - (MARGIN * 2);
            // The title starts at y 30, so with a title NaturalHeight of 60 the description starts
            // at y 90, right below the title.
            _description.Location = new Point(MARGIN, _title.NaturalHeight + MARGIN);
            // If either string is null or empty, none of the four sub-heading sprites are made and
            // all stay null.
            if (!string.IsNullOrEmpty(subHeadingOne) && !string.IsNullOrEmpty(subHeadingTwo)) {
                _subHeadingOne = activity.InitializeText(subHeadingOne, 17, parent: paper);
                // Uses one margin, not two, so the sub-headings are wider than the title and
                // description.
                _subHeadingOne.Width = paper.Width - MARGIN;
                _subHeadingOne.TextAlignment = TextAlignment.Center;
                _subHeadingOne.Location = new Point(16, 218);
                _subHeadingOneBack = activity.InitializeRectangleSprite(paper);
                _subHeadingOneBack.Location = SUBHEADING_ONE_BACK_LOC;
                _subHeadingOneBack.Width = SUBHEADING_ONE_BACK_WIDTH;
                _subHeadingOneBack.Height = SUBHEADING_ONE_BACK_HEIGHT;
                _subHeadingOneBack.SetColor(Colors.Red);
                // The rectangles stay hidden until blinking toggles them.
                _subHeadingOneBack.Visible = false;
                _subHeadingTwo = activity.InitializeText(subHeadingTwo, 17, parent: paper);
                _subHeadingTwo.Width = paper.Width - MARGIN;
                _subHeadingTwo.TextAlignment = TextAlignment.Center;
                _subHeadingTwo.Location = new Point(20, 324);
                _subHeadingTwoBack = activity.InitializeRectangleSprite(paper);
                _subHeadingTwoBack.Location = SUBHEADING_TWO_BACK_LOC;
                _subHeadingTwoBack.Width = SUBHEADING_TWO_BACK_WIDTH;
                _subHeadingTwoBack.Height = SUBHEADING_TWO_BACK_HEIGHT;
                _subHeadingTwoBack.SetColor(Colors.Red);
                _subHeadingTwoBack.Visible = false;
            }
        }
        #endregion //constructors

        /// <summary>
        /// Both setters throw NullReferenceException when the sub-headings were not created.
        /// </summary>
        public void SetTitleStickyText(string text) { _subHeadingOne.SetText(text); }

        public void SetSectionHeadingStickyText(string text) { _subHeadingTwo.SetText(text); }

        #region methods for blinking target sticky note

        /// <summary>
        /// Starts the timer to blink the sticky note
        /// </summary>
        public void StartBlinking(int boxNumber) {
            // The old timer is disposed first so only one timer toggles boxes at a time.
            if (_blinkTimer != null) _blinkTimer.Dispose();
            // A new timer with interval 250 drives BlinkTimerFired. The box number is stored
            // before Start, so the first tick already targets the right box.
            _blinkTimer = _activity.InitializeActivityTimer(250,
                BlinkTimerFired, true);
            _blinkingBox = boxNumber;
            _blinkTimer.Start();
        }

        /// <summary>
        /// Stops the timer to blink the sticky note
        /// </summary>
        public void StopBlinking() {
            // This throws if StartBlinking was never called. Both boxes are hidden afterwards so
            // none is left showing mid-blink.
            _blinkTimer.Stop();
            _subHeadingOneBack.Visible = false;
            _subHeadingTwoBack.Visible = false;
        }

        /// <summary>
        /// Makes the box flash on and off
        /// </summary>
        private void BlinkTimerFired(object sender, ActivityTimerEventArgs e) {
            // Each tick flips the chosen box, so it shows on every other tick and one on-off cycle
            // spans two intervals.
            if (_blinkingBox == 1)
                _subHeadingOneBack.Visible = !_subHeadingOneBack.Visible;
            else
                _subHeadingTwoBack.Visible = !_subHeadingTwoBack.Visible;
        }
        #endregion //methods for blinking target box
        /// <summary>
        /// Only the paper is enabled or disabled, and it is also the only sprite whose Pressed
        /// event is exposed.
        /// </summary>
        public void Enable() { _paper.Enable(); }
        public void Disable() { _paper.Disable(); }

        /// <summary>
        /// Disposing of all Sprite Groups inside of the Sticky Note
        /// </summary>
        public void Dispose() {
            // Title and description always exist; the remaining pieces are optional and are
            // checked for null before disposal.
            _paper.Dispose();
            _title.Dispose();
            _description.Dispose();
            if (_subHeadingOne != null) _subHeadingOne.Dispose();
            if (_subHeadingTwo != null) _subHeadingTwo.Dispose();
            if (_subHeadingOneBack != null) _subHeadingOneBack.Dispose();
            if (_subHeadingTwoBack != null) _subHeadingTwoBack.Dispose();
            if (_blinkTimer != null) _blinkTimer.Dispose();
        }
    }
}
