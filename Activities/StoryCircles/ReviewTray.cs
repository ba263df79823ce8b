/*
 * Builds the slide-out story map tray. It holds ten text labels placed at fixed positions, with
 * the left story's five entries (title, character, setting, problem, solution) first and then the
 * right story's five. Around them are a screen dimmer, an arrow graphic and a "Story Map" click
 * area. Show parks the tray at its out point with the dimmer fully transparent. Each press that
 * ends on the click area while the tray is at rest toggles it: the tray slides in or out, the
 * dimmer fades in or out, and the arrow flips and flashes or stops flashing. Download covers the
 * three graphics only.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.StoryCircles
{
    public class ReviewTray
    {
        /// <summary>
        /// The stacking runs dimmer at 30, tray at 31, then arrow and labels at 32, so the dimmer
        /// shades the screen under the tray.
        /// </summary>
        const int ScreenDimmerZindex = 30;
        const int TrayZindex = 31;
        const int ButtonZindex = 32;
        const int TextZindex = 32;
        const int TextSize = 18;
        readonly ITextFactory _textFactory;
        readonly IGraphic _tray;
        readonly IGraphic _screenDimmer;
        readonly IGraphic _trayArrow;
        readonly List<IText> _reviewText;
        bool _isTrayShowing;
        readonly IRectangleSprite _trayButtonClickArea;
        readonly IText _trayText;
        readonly Point _trayInPoint = new Point(0, 3);
        /// <summary>
        /// The tray moves 713 along x between this point and the in point, with y fixed at 3.
        /// </summary>
        readonly Point _trayOutPoint = new Point(-713, 3);
        readonly Point _minimizeButtonPoint = new Point(729, 74);
        /// <summary>
        /// Positions are indexed like the strings passed to AddTextToReviewText. Indexes 0 to 4 are
        /// the left story and 5 to 9 the right, whose x values sit about 347 to 348 further right.
        /// </summary>
        readonly List<Point> _textLocations = new List<Point>
            {
                new Point(43, 19),
                new Point(29, 116),
                new Point(198, 116),
                new Point(29, 267),
                new Point(29, 441),

                new Point(391, 19),
                new Point(376, 116),
                new Point(545, 116),
                new Point(376, 267),
                new Point(376, 441)
            };
        /// <summary>
        /// X holds the width and Y the height for the label at the same index.
        /// </summary>
        readonly List<Point> _textWidthAndHeight = new List<Point>
            {
                new Point(281, 50),
                new Point(142, 86),
                new Point(142, 86),
                new Point(311, 113),
                new Point(311, 113),

                new Point(281, 50),
                new Point(142, 86),
                new Point(142, 86),
                new Point(311, 113),
                new Point(311, 113)
            };

        public bool IsTrayShowing
        {
            get { return _isTrayShowing; }
        }

        /// <summary>
        /// Returns the arrow graphic, not the tray panel itself.
        /// </summary>
        public ISprite Tray
        {
            get { return _trayArrow; }
        }

        public IRectangleSprite TrayClickArea
        {
            get { return _trayButtonClickArea; }
        }

        public ReviewTray(StoryCirclesDatasetData storyCirclesDatasetData,
                          IMediaSet mediaSet, 
                          IGraphicFactory graphicFactory,
                          IRectangleFactory rectangleFactory,
                          ITextFactory textFactory)
        {

            _textFactory = textFactory;
            _isTrayShowing = false;
            _tray = graphicFactory.Create(mediaSet, "review_tray");
            _screenDimmer = graphicFactory.Create(mediaSet, "screen_dimmer");
            // The arrow is created as a child of the tray and placed at _minimizeButtonPoint.
            _trayArrow = graphicFactory.Create(mediaSet, "review_arrow_max", _tray);
            // The click area is a child of the tray at x 700. OnTrayClickAreaPressEnded checks its
            // screen x against the tray's two resting positions.
            _trayButtonClickArea = rectangleFactory.Create(_tray);
            _trayButtonClickArea.Location = new Point(700, 0);
            _trayButtonClickArea.Enable();
            _trayText = _textFactory.Create("Story Map", _trayButtonClickArea);
            // The chained assignment makes the click area and its label both 110 by 110.
            _trayButtonClickArea.Width = _trayButtonClickArea.Height = _trayText.Width = _trayText.Height = 110;
            _trayText.Location = new Point(19, 11);
            _trayText.SetColor(Colors.White);
            var orangeGlow = new TintEffect { TintColor = new Color(247, 148, 29) };
            // One TintEffect instance is shared by the arrow and the label.
            _trayArrow.HighlightEffect = _trayText.HighlightEffect = orangeGlow;
            _trayArrow.Visible = true;
            _trayArrow.Location = _minimizeButtonPoint;
            _reviewText = new List<IText>();
            // The ten strings are passed in the index order that _textLocations and
            // _textWidthAndHeight expect.
            AddTextToReviewText(_tray, storyCirclesDatasetData.StoryCirclesTrayData.LeftTitle,
                                storyCirclesDatasetData.StoryCirclesTrayData.LeftCharacter,
                                storyCirclesDatasetData.StoryCirclesTrayData.LeftSetting,
                                storyCirclesDatasetData.StoryCirclesTrayData.LeftProblem,
                                storyCirclesDatasetData.StoryCirclesTrayData.LeftSolution,

                                storyCirclesDatasetData.StoryCirclesTrayData.RightTitle,
                                storyCirclesDatasetData.StoryCirclesTrayData.RightCharacter,
                                storyCirclesDatasetData.StoryCirclesTrayData.RightSetting,
                                storyCirclesDatasetData.StoryCirclesTrayData.RightProblem,
                                storyCirclesDatasetData.StoryCirclesTrayData.RightSolution);

            _trayButtonClickArea.PressEnded += OnTrayClickAreaPressEnded;
        }

        public WaitEvent[] Download()
        {
            // The review text sprites are not part of the downloads.
            WaitEvent[] downloads = { 
                                     _tray.Download(),
                                     _screenDimmer.Download(),
                                     _trayArrow.Download()
                                    };
            return downloads;
        }

        void AddTextToReviewText(ISprite parentSprite, params string[] text)
        {
            for (var i = 0; i < text.Length; i++)
            {
                var newText = _textFactory.Create(text[i], parentSprite);
                newText.FontSize = TextSize;
                newText.WordWrap = true;
                newText.TextAlignment = QuaviTix.TextAlignment.Center;
                _reviewText.Add(newText);
            }
        }

        public void Show()
        {
            _screenDimmer.Location = new Point(0, 0);
            _screenDimmer.ZIndex = ScreenDimmerZindex;
            _screenDimmer.Opacity = 0;
            _tray.Location = _trayOutPoint;
            _tray.ZIndex = TrayZindex;
            // Needs exactly the ten labels built in the constructor, one for each entry in the two
            // layout lists.
            for (var i = 0; i < 10; i++)
            {
                _reviewText[i].ZIndex = TextZindex;
                _reviewText[i].Location = new Point(_textLocations[i].X, _textLocations[i].Y);
                _reviewText[i].Width = _textWidthAndHeight[i].X;
                _reviewText[i].Height = _textWidthAndHeight[i].Y;
            }
            _tray.Enable();
            _trayArrow.ZIndex = ButtonZindex;

        }

        public void StopFlashing()
        {
            _trayArrow.StopFlashing();
            _trayText.StopFlashing();
        }

        public void StartFlashing()
        {
            _trayArrow.StartFlashing();
            _trayText.StartFlashing();
        }

        public void OnTrayClickAreaPressEnded(object sender, Imagine.Interface.Manager.PressEventArgs e)
        {
            // The click area sits 700 from the tray's x, so at rest its screen x is -713 + 700 =
            // -13 (out) or 0 + 700 = 700 (in). Any other value means the tray is mid-slide, and
            // the press is ignored.
            if (_trayButtonClickArea.ScreenX != -13 && _trayButtonClickArea.ScreenX != 700)
            {
                return;
            }

            // The arrow flips on both branches, so it always points the way the next press will
            // move the tray. Flashing stops on closing and starts on opening.
            if (_isTrayShowing)
            {
                StopFlashing();
                _trayArrow.FlipHorizontally();
                _isTrayShowing = false;
                // The dimmer fade and the tray slide share the same duration of 1000, so they
                // finish together.
                _screenDimmer.FadeOut(1000, 0);
                _tray.SlideTo(_trayOutPoint, 1000);
            }
            else
            {
                StartFlashing();
                _trayArrow.FlipHorizontally();
                _isTrayShowing = true;
                _screenDimmer.FadeIn(1000, 0);
                _tray.SlideTo(_trayInPoint, 1000);
            }
        }
    }
}
