/*
 * Draws the media download screen and its failure dialog on an 800 by 600 layout. Show builds
 * every sprite and wires the buttons, so it must run before Update, ShowFailure, Hide or HelpText,
 * which all use those fields. The progress setters only store their values, and the values reach
 * the screen when Update runs. ShowFailure swaps the progress panel for the retry panel and keeps
 * the callback that the Retry button later runs. The Details button switches between the message
 * and the error details and lays the panel out again.
 */
using System;
using Imagine.Activities.Sprites;
using QuaviTix;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Uniject.Impl;

namespace Imagine.Activities
{
    public class DownloadMediaView : IDownloadMediaView
    {
        /// <summary>
        /// Shown in the help area at start; Update puts this text back once download progress is
        /// known.
        /// </summary>
        public const string DefaultHelpText = "Lumen Academy is downloading new media files. Download time will vary, depending on your Internet connection.";

        /// <summary>
        /// Padding in pixels for text inside both panels, and the gap between the Retry and Details
        /// buttons.
        /// </summary>
        private const int Margin = 25;
        private readonly TextFactory _textFactory;
        private readonly RectangleFactory _rectangleFactory;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// True from ShowFailure until Retry is pressed. The Retry handler reads it after the
        /// callback to learn whether a new failure was reported.
        /// </summary>
        public bool IsShowingError { get; private set; }

        private IText _downloadProgressText;
        private IText _extractionProgressText;
        private IText _lastQueuedText;
        private IRectangleSprite _progressRectangle;
        private IRectangleSprite _detailsBtn;
        private IRectangleSprite _retryBtn;

        private readonly DateTime _startTime;
        private Action _retryCallback;

        /// <summary>
        /// Null until the first progress value arrives; while it is null, Update animates "Loading"
        /// dots instead of showing a percentage.
        /// </summary>
        private int? _downloadProgress;
        private int? _extractionProgress;
        private string _lastQueued;

        private IRectangleSprite _retryRectangle;
        private IText _retryText;
        private IText _errorDetailsText;
        private IText _helpText;
        /// <summary>
        /// Chooses whether the message or the error details is visible, and whether the retry panel
        /// uses its small or large size.
        /// </summary>
        private bool _isShowingDetails;

        public DownloadMediaView(UnityWindowControllerFactory windowControllerFactory, IDateTime dateTime, TextFactory textFactory, RectangleFactory rectangleFactory)
        {
            _textFactory = textFactory;
            _rectangleFactory = rectangleFactory;
            _dateTime = dateTime;

            windowControllerFactory.Create();
            // Start time that anchors the Loading dot animation in Update.
            _startTime = _dateTime.Now;
        }

        public void Show()
        {
            _progressRectangle = _rectangleFactory.Create();
            _progressRectangle.Width = 700;
            _progressRectangle.Height = 275;
            // Centres the panel horizontally on an 800-wide screen: 800/2 - 700/2 = 50, at y 224.
            _progressRectangle.Location = new Point(800 / 2 - _progressRectangle.Width / 2, 224);
            _progressRectangle.SetColor(new Color(0, 0, 0, 150));

            // help
            _helpText = _textFactory.Create(DefaultHelpText, _progressRectangle);
            _helpText.FontSize = 24;
            _helpText.SetColor(Colors.White);
            _helpText.Location = new Point(Margin, Margin);
            _helpText.Width = _progressRectangle.Width - Margin * 2;
            _helpText.Visible = true;

            // progress
            _downloadProgressText = _textFactory.Create("Loading", _progressRectangle);
            // Three text rows are stacked inside the progress panel at y 140, 185 and 230. The
            // extraction and last-queued rows start empty and are filled in by Update.
            _downloadProgressText.FontSize = 32;
            _downloadProgressText.SetColor(255, 255, 255, 255);
            _downloadProgressText.Location = new Point(Margin, 140);
            _downloadProgressText.Visible = true;

            _extractionProgressText = _textFactory.Create(string.Empty, _progressRectangle);
            _extractionProgressText.FontSize = 32;
            _extractionProgressText.SetColor(255, 255, 255, 255);
            _extractionProgressText.Location = new Point(Margin, 185);
            _extractionProgressText.Visible = true;

            _lastQueuedText = _textFactory.Create(string.Empty, _progressRectangle);
            _lastQueuedText.FontSize = 10;
            _lastQueuedText.SetColor(255, 255, 255, 255);
            _lastQueuedText.Location = new Point(Margin, 230);
            _lastQueuedText.Visible = true;

            // retry
            _retryRectangle = _rectangleFactory.Create();
            // The retry panel's size and position are set by LayoutRetryScreen, not here.
            _retryRectangle.SetColor(new Color(0, 0, 0, 150));

            // Holds the failure message passed to ShowFailure. It shares its spot with
            // _errorDetailsText, and only one of the two is visible at a time.
            _retryText = _textFactory.Create(_retryRectangle);
            _retryText.FontSize = 18;
            _retryText.SetColor(Colors.White);
            _retryText.Location = new Point(Margin, Margin);
            _retryText.TextAlignment = TextAlignment.Center;

            _errorDetailsText = _textFactory.Create(string.Empty, _retryRectangle);
            _errorDetailsText.FontSize = 10;
            _errorDetailsText.SetColor(255, 255, 255, 255);
            _errorDetailsText.Location = new Point(Margin, Margin);
            _errorDetailsText.Visible = false;

            _retryBtn = _rectangleFactory.Create(_retryRectangle);
            _retryBtn.Width = 100;
            _retryBtn.Height = 60;
            _retryBtn.SetColor(Colors.White);
            _retryBtn.Enable();
            // Dims the button while it is held, as press feedback.
            _retryBtn.PressBegan += (sender, args) => _retryBtn.Opacity = 0.75;
            _retryBtn.PressEnded += (sender, args) => _retryBtn.Opacity = 1;
            // Order matters: the retry panel and IsShowingError are cleared before the callback
            // runs, so a callback that fails again and calls ShowFailure is not undone by this
            // handler; the progress panel is shown last, unless the callback reported a new failure.
            _retryBtn.Pressed += (sender, args) =>
                                     {
                                         _retryRectangle.Visible = false;
                                         IsShowingError = false;
                                         _retryCallback();
                                         _progressRectangle.Visible = !IsShowingError;
                                     };

            var retryLabel = _textFactory.Create("Retry", _retryBtn);
            retryLabel.FontSize = 34;
            retryLabel.SetColor(Colors.Black);
            retryLabel.Location = new Point(10, 10);

            _isShowingDetails = false;
            _detailsBtn = _rectangleFactory.Create(_retryRectangle);
            _detailsBtn.Width = 130;
            _detailsBtn.Height = 60;
            _detailsBtn.SetColor(Colors.White);
            // Stays hidden until ShowFailure receives non-empty error details.
            _detailsBtn.Visible = false;
            _detailsBtn.Enable();

            var detailsBtnLabel = _textFactory.Create("Details", _detailsBtn);
            detailsBtnLabel.Width = _detailsBtn.Width;
            detailsBtnLabel.TextAlignment = TextAlignment.Center;
            detailsBtnLabel.FontSize = 34;
            detailsBtnLabel.SetColor(Colors.Black);
            detailsBtnLabel.Location = new Point(0, 10);
            _detailsBtn.PressBegan += (sender, args) => _detailsBtn.Opacity = 0.75;
            _detailsBtn.PressEnded += (sender, args) => _detailsBtn.Opacity = 1;
            _detailsBtn.Pressed += (sender, args) =>
                                      {
                                          // Each press flips between message and details, relabels
                                          // the button Close or Details, and resizes the panel.
                                          _isShowingDetails = !_isShowingDetails;
                                          _retryText.Visible = !_isShowingDetails;
                                          _errorDetailsText.Visible = _isShowingDetails;
                                          detailsBtnLabel.SetText(_isShowingDetails ? "Close" : "Details");
                                          LayoutRetryScreen();
                                      };

            // The first layout uses the small size because details start hidden.
            LayoutRetryScreen();

            // Only the progress panel starts visible.
            _progressRectangle.Visible = true;
            _retryRectangle.Visible = false;
        }

        /// <summary>
        /// Sizes the retry panel to 500x300, or to 700x400 when details are shown. It centres the
        /// panel on 800x600 and places Retry and Details side by side near the bottom edge.
        /// </summary>
        private void LayoutRetryScreen()
        {
            if (_isShowingDetails)
            {
                _retryRectangle.Width = 700;
                _retryRectangle.Height = 400;
            }
            else
            {
                _retryRectangle.Width = 500;
                _retryRectangle.Height = 300;
            }

            _retryRectangle.Location = new Point((800 - _retryRectangle.Width) / 2, (600 - _retryRectangle.Height) / 2);
            _retryText.Width = _retryRectangle.Width - (2 * Margin);
            _errorDetailsText.Width = _retryText.Width;

            // Small size example: the panel sits at (150,150). xOffset = (500 - (100 + 25 + 130))
            // / 2 = 122 by integer division, and yOffset = 300 - 60 - 25 = 215. So Retry sits at x
            // 122 and Details at 122 + 100 + 25 = 247.
            var xOffset = (_retryRectangle.Width - (_retryBtn.Width + Margin + _detailsBtn.Width))/2;
            var yOffset = _retryRectangle.Height - _retryBtn.Height - Margin;

            _retryBtn.Location = new Point(xOffset, yOffset);
            _detailsBtn.Location = new Point(xOffset + _retryBtn.Width + Margin, yOffset);
        }

        public void Hide()
        {
            // Hides both panels but keeps the sprites, so later calls still find their fields set.
            _progressRectangle.Visible = false;
            _retryRectangle.Visible = false;
        }

        public string HelpText
        {
            get { return _helpText.GetText(); }
            set
            {
                // Skips SetText when the text is unchanged. This matters because Update assigns
                // DefaultHelpText on every call once progress is known.
                if (HelpText == value)
                {
                    return;
                }

                _helpText.SetText(value);
            }
        }

        public int? DownloadProgress
        {
            // The setter only stores the value; it reaches the screen at the next Update, as do
            // ExtractionProgress and LastQueued.
            set { _downloadProgress = value; }
        }

        public int? ExtractionProgress
        {
            set { _extractionProgress = value; }
        }

        public string LastQueued
        {
            set { _lastQueued = value; }
        }

        public void Update()
        {
            if (!_downloadProgress.HasValue)
            {
                // Uses the Milliseconds component of elapsed time (0 to 999), not the total. Steps
                // of 250 ms give 0 to 3 dots: with 1.6 s elapsed the component is 600, and 600/250
                // = 2 dots.
                var numberOfDots = ((_dateTime.Now - _startTime).Milliseconds/250)%4;
                _downloadProgressText.SetText("Loading" + new string('.', numberOfDots));
            }
            else
            {
                // Once progress exists, any help text set earlier through HelpText is replaced by
                // the default on every call.
                HelpText = DefaultHelpText;
                _downloadProgressText.SetText(string.Format("Downloading: {0}% Complete", _downloadProgress.Value));
                _lastQueuedText.SetText(_lastQueued);
                // Extraction text changes only for values above zero, so null or zero leaves the
                // previous text in place (empty at first).
                if(_extractionProgress.HasValue && _extractionProgress.Value > 0)
                {
                    _extractionProgressText.SetText(string.Format("Extracting: {0}% Complete", _extractionProgress.Value));
                }
            }
        }

        /// <summary>
        /// Switches to the retry panel showing message and stores retryCallback for the Retry
        /// button; a later call replaces the stored callback.
        /// </summary>
        public void ShowFailure(Action retryCallback, string message, string errorDetails = "")
        {
            UserInput.Enable();
            IsShowingError = true;
            _progressRectangle.Visible = false;
            _retryRectangle.Visible = true;
            _retryText.SetText(message);
            // Null or empty details leave both the Details button's visibility and the previous
            // details text as they were.
            if (!string.IsNullOrEmpty(errorDetails))
            {
                _errorDetailsText.SetText(errorDetails);
                _detailsBtn.Visible = true;
            }
            _retryCallback = retryCallback;
        }
    }
}
