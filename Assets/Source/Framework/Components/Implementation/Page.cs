/*
 * Builds one book page. The constructor creates a full-screen container, a background graphic
 * under it, one text box per box in the page data (keyed by box number) and an optional
 * page-number label. Update runs Layout once, after the background and every text box report
 * downloaded. ReadPage reads boxes one after another by key, starting at 1, and each box's
 * completion event starts the next. AudioStarted and AudioStopped are raised around the reading,
 * and InterruptPageAudio ends the chain. Scaling, visibility and enabling go to the collected page
 * items, and position and z-order go to the container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Activities;
using Imagine.Interface.Enum;

namespace Assets.Source.Framework.Components.Implementation {

    public class Page : ComponentBase, IPage, IDownloadable {

        public const double DefaultPageWidth = 800;
        public const double DefaultPageHeight = 600;

        protected readonly IGraphicFactory _graphicFactory;
        protected readonly ISelectableTextFactory _selectableTextFactory;
        protected readonly IAudioFactory _audioFactory;
        protected readonly IAudioManager _audioManager;
        protected readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        protected readonly ITextFactory _textFactory;
        protected readonly PageData _pageData;
        /// <summary>
        /// Holds a text item for each text box, plus the page-number label when shown. Enable,
        /// Disable, visibility, scaling and Dispose all walk this list.
        /// </summary>
        protected List<BookItem> _pageItems = new List<BookItem>();
        protected IPageSprite Background;
        protected readonly IMediaSet _mediaSet;
        /// <summary>
        /// Keyed by the box number from the page data, not by position. Every box lookup in this
        /// class uses that number.
        /// </summary>
        protected Dictionary<int, ITextBox> _textBoxes;
        protected readonly bool _allWordsClickable;
        /// <summary>
        /// Full-screen parent of the background. X, Y, ZIndex, Location and Visible act on it,
        /// while Width and Height act on the background.
        /// </summary>
        protected readonly ISprite _pageContainer;
        private List<IAudioSyncHighlighter> _syncHighlighters;
        private AudioHighlightOption _audioHighlightOption;
        private AudioSequence _fullPageAudio;
        /// <summary>
        /// Key of the box that ReadPage's chain is reading now. It runs from 1 up past the box
        /// count.
        /// </summary>
        private int _currentBoxBeingRead;
        private readonly int _numPagesInBook;
        private IText _pageNumberText;
        private readonly bool _displayPageNumber;
        protected bool _isLayedOut;
        private readonly GameObjectBase _gameObject;
        private readonly ILogger _logger;
        /// <summary>
        /// Guards Layout when Update calls it.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// True only while ReadPage's box-by-box chain is running. Completion callbacks that arrive
        /// while it is false are ignored.
        /// </summary>
        protected bool _readingPage;

        #region Events

        private EventHandler<Imagine.Interface.Components.ChoicePressEventArgs> _pressed;
        public event EventHandler<Imagine.Interface.Components.ChoicePressEventArgs> TextPressed {
            add { _pressed += value; }
            remove { _pressed -= value; }
        }

        private EventHandler<PageAudioEventArgs> _audioStarted;
        public event EventHandler<PageAudioEventArgs> AudioStarted {
            add { _audioStarted += value; }
            remove { _audioStarted -= value; }
        }

        private EventHandler<PageAudioEventArgs> _audioStopped;
        public event EventHandler<PageAudioEventArgs> AudioStopped {
            add { _audioStopped += value; }
            remove { _audioStopped -= value; }
        }

        #endregion Events

        public Page(GameObjectBase gameObject, ILogger logger, PageData pageData, IMediaSet mediaSet, IGraphicFactory graphicFactory, ISelectableTextFactory selectableTextFactory, IAudioFactory audioFactory, IAudioManager audioManager, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory, bool allWordsClickable, ISprite parent, int numPagesInBook, bool displayPageNumber = true)
            : base(gameObject) {
            _gameObject = gameObject;
            _logger = logger;
            _pageData = pageData;
            _graphicFactory = graphicFactory;
            _selectableTextFactory = selectableTextFactory;
            _audioFactory = audioFactory;
            _audioManager = audioManager;
            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
            _textFactory = textFactory;
            _mediaSet = mediaSet;
            _allWordsClickable = allWordsClickable;
            // The container is created before DownloadMedia, which parents the background to it
            // and places the page-number label using the container's size.
            _pageContainer = rectangleFactory.Create(Rect.FullScreen, parent);
            _numPagesInBook = numPagesInBook;
            _displayPageNumber = displayPageNumber;
            // Media objects are created at construction, so every field used by DownloadMedia must
            // be assigned above this call.
            DownloadMedia();
        }

        public int PageNumber { get { return _pageData.PageNumber; } }

        public Color PageNumberColor { get { return _pageData.PageNumberColor; } }

        public bool ReadingPage { get { return _readingPage; } }

        public bool IsLayedOut {
            get { return _isLayedOut; }
        }

        #region Public Methods

        /// <summary>
        /// Goes through page items, so the page-number label is included. EnableText and
        /// DisableText touch only the text boxes.
        /// </summary>
        public void Enable() {
            foreach (BookItem item in _pageItems) {
                item.Enable();
            }
        }

        public void Disable() {
            foreach (BookItem item in _pageItems) {
                item.Disable();
            }
        }

        public void EnableText() {
            foreach (ITextBox textBox in _textBoxes.Values) {
                textBox.Enable();
            }
        }

        public void DisableText() {
            foreach (ITextBox textBox in _textBoxes.Values) {
                textBox.Disable();
            }
        }

        /// <summary>
        /// Sets visibility only on the page items. The container and background keep their own
        /// visibility.
        /// </summary>
        public void HideChildren() {
            UpdateChildrenVisibility(false);
        }

        public void ShowChildren() {
            UpdateChildrenVisibility(true);
        }

        private void UpdateChildrenVisibility(bool visable) {
            foreach (var item in _pageItems) {
                item.Visible = visable;
            }
        }

        /// <summary>
        /// Joins the text of all boxes with no separator, and returns an empty string for a page
        /// with no boxes.
        /// </summary>
        public string GetText() {
            StringBuilder text = new StringBuilder();
            foreach (ITextBox textBox in _textBoxes.Values) {
                text.Append(textBox.GetText().GetText());
            }
            return text.ToString();
        }

        /// <summary>
        /// Every box is tried, even after one finds the phrase, so each box holding it gets the
        /// phrase added. The result is true if at least one box did.
        /// </summary>
        public bool AddSelectablePhrase(string phrase, int occurrence, bool wholeInstance = true, bool ignoreCase = false) {
            bool anyFound = false;
            foreach (ITextBox textBox in _textBoxes.Values) {
                bool boxHasInstance = textBox.AddSelectablePhrase(phrase, occurrence, wholeInstance, ignoreCase);
                if (boxHasInstance) {
                    anyFound = true;
                }
            }
            return anyFound;
        }

        /// <summary>
        /// The box argument is a box number key. A number not in the dictionary throws
        /// KeyNotFoundException.
        /// </summary>
        public bool HighlightPhrase(int box, string phrase, int occurrence, int lineNumber, bool ignoreCase = false) {
            return _textBoxes[box].HighlightPhrase(phrase, occurrence, lineNumber, ignoreCase);
        }

        public bool UnHighlightPhrase(int box, string phrase, int occurrence, int lineNumber, bool ignoreCase = false) {
            return _textBoxes[box].UnHighlightPhrase(phrase, occurrence, lineNumber, ignoreCase);
        }

        public bool BoldPhrase(int box, string phrase, int occurrence, int lineNumber, bool ignoreCase = false) {
            return _textBoxes[box].BoldPhrase(phrase, occurrence, lineNumber, ignoreCase);
        }

        public bool UnBoldPhrase(int box, string phrase, int occurrence, int lineNumber, bool ignoreCase = false) {
            return _textBoxes[box].UnBoldPhrase(phrase, occurrence, lineNumber, ignoreCase);
        }

        public void ClearHighlights() {
            foreach (int box in _textBoxes.Keys) {
                ClearHighlights(box);
            }
        }

        public void ClearHighlights(int box) {
            _textBoxes[box].UnHighlightAllText();
        }

        public AudioWaitEvent ReadLine(int box, int line, AudioHighlightOption audioHighlightOption) {
            return _textBoxes[box].ReadLine(line, audioHighlightOption);
        }

        /// <summary>
        /// Reading needs box numbers to run from 1 to the box count with no gaps. Key 1 is read
        /// first, and the chain ends once the counter passes the count. The wait event is returned
        /// right after box 1 starts; it does not wait for box 1 to end.
        /// </summary>
        public virtual PageReadWaitEvent ReadPage(AudioHighlightOption audioHighlightOption) {
            _readingPage = true;
            if (_audioStarted != null) {
                _audioStarted.RaiseEvent(this, new PageAudioEventArgs(PageNumber));
            }
            _currentBoxBeingRead = 1;
            _audioHighlightOption = audioHighlightOption;
            var pageReadWaitEvent = new PageReadWaitEvent(this);
            ReadBox(_textBoxes[_currentBoxBeingRead]);
            return pageReadWaitEvent;
        }

        /// <summary>
        /// Reads one box on its own. It does not set the page-reading flag or raise AudioStopped.
        /// </summary>
        public AudioWaitEvent ReadTextBox(int box, AudioHighlightOption audioHighlightOption) {
            if (_audioStarted != null) {
                _audioStarted.RaiseEvent(this, new PageAudioEventArgs(PageNumber));
            }
            return _textBoxes[box].ReadTextBox(audioHighlightOption);
        }

        private void ReadBox(ITextBox currenTextBox) {
            if (_audioStarted != null) {
                _audioStarted.RaiseEvent(this, new PageAudioEventArgs(PageNumber));
            }

            // Removing the handler before adding it keeps a box from being subscribed twice when
            // the page is read again. A double subscription would advance the counter twice per
            // box.
            currenTextBox.ReadTextBoxComplete -= OnReadTextBoxComplete;
            currenTextBox.ReadTextBoxComplete += OnReadTextBoxComplete;
            currenTextBox.ReadTextBox(_audioHighlightOption);
        }

        /// <summary>
        /// Example with boxes 1 to 3: after box 3 completes, the counter becomes 4, which is
        /// greater than 3, so reading stops and AudioStopped is raised. Before that, boxes 2 and 3
        /// are started from here.
        /// </summary>
        private void OnReadTextBoxComplete(object sender, AudioSequenceEventArgs audioSequenceEventArgs) {
            if (!_readingPage) {
                return;
            }
            if (++_currentBoxBeingRead > _textBoxes.Values.Count) {
                _readingPage = false;
                if (_audioStopped != null) {
                    _audioStopped.RaiseEvent(this, new PageAudioEventArgs(PageNumber));
                }
            } else {
                ReadBox(_textBoxes[_currentBoxBeingRead]);
            }
        }

        /// <summary>
        /// AudioStopped is raised even when no page read is running. Clearing the flag makes any
        /// late completion callback return early instead of starting the next box.
        /// </summary>
        public void InterruptPageAudio() {
            if (_audioStopped != null) {
                _audioStopped.RaiseEvent(this, new PageAudioEventArgs(PageNumber));
            }
            _audioManager.InterruptAudioSequence();
            _readingPage = false;
        }

        #endregion

        #region Private Methods

        private void SetInitialSize() {
            Background.Width = DefaultPageWidth;
            Background.Height = DefaultPageHeight;
        }

        private void TextBoxOnPressed(object sender, ChoicePressEventArgs choicePressEventArgs) {
            _pressed.RaiseEvent(this, choicePressEventArgs);
        }

        /// <summary>
        /// Layout runs only once. After it sets the laid-out flag, later frames skip it.
        /// </summary>
        protected override void Update() {
            if (!_isLayedOut && IsDownloaded) {
                lock (_lockObject) {
                    Layout();
                }
            }
        }

        /// <summary>
        /// Subclasses can extend this, but must keep setting the laid-out flag, or Update will call
        /// Layout again on every frame.
        /// </summary>
        protected virtual void Layout() {
            SetInitialSize();
            _isLayedOut = true;
        }

        #region IDownloaded

        /// <summary>
        /// All() returns true for an empty collection, so a page without text boxes waits only on
        /// the background.
        /// </summary>
        public virtual bool IsDownloaded {
            get {
                bool stuffIsDownloaded = Background.IsDownloaded;
                bool allTextBoxesDownloaded = _textBoxes.Values.All(textBox => textBox.IsDownloaded);
                return stuffIsDownloaded && allTextBoxesDownloaded;
            }
        }

        private void DownloadMedia() {
            // Page 0 loads the background named "cover"; any other page uses "page" plus its
            // number, for example "page3".
            Background = _graphicFactory.CreatePage(_mediaSet, (_pageData.PageNumber != 0) ? "page" + _pageData.PageNumber : "cover", _pageContainer);
            Background.Location = Point.Origin;
            
            _textBoxes = new Dictionary<int, ITextBox>();
            foreach (var textBoxData in _pageData.TextBoxes) {
                // Each box gets a media name prefix built from page and box numbers, for example
                // "page3_box2_" for box 2 of page 3. Its Pressed event is re-raised as this page's
                // TextPressed.
                var textBox = new TextBox(_gameObject, _logger, textBoxData, _mediaSet, _selectableTextFactory, _audioFactory, _audioManager, _audioSyncHighlighterFactory, _allWordsClickable, "page" + _pageData.PageNumber + "_box" + textBoxData.BoxNumber + "_", Background);
                textBox.Pressed += TextBoxOnPressed;
                // Dictionary.Add throws ArgumentException when two boxes share a box number.
                _textBoxes.Add(textBoxData.BoxNumber, textBox);
                _pageItems.Add(new TextBookItem(textBox.GetText(), true));
            }

            if (_displayPageNumber) {
                // The label shows page number over page count, for example "3/12". It sits near
                // the bottom centre, at 48% of the container width and 95% of its height.
                _pageNumberText = _textFactory.Create(_pageData.PageNumber + "/" + _numPagesInBook, Background);
                _pageNumberText.FontSize = 14;
                _pageNumberText.SetColor(_pageData.PageNumberColor);
                _pageNumberText.Location = new Point(_pageContainer.Width * .48, _pageContainer.Height * .95);
                _pageItems.Add(new TextBookItem(_pageNumberText, true));
            }
        }

        public virtual DownloadWaitEvent Download() {
            return new DownloadWaitEvent(this);
        }

        public IMediaElementLoader MediaElementLoader {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// The container is disposed first, then every page item, then the base component.
        /// </summary>
        public override void Dispose() {
            _pageContainer.Dispose();

            foreach (var pageItem in _pageItems) {
                pageItem.Dispose();
            }

            base.Dispose();
        }

        #endregion

        #endregion

        #region IScalable

        /// <summary>
        /// Width is 800 times the scalar, and height is 600 times the scalar rounded to a whole
        /// number, with halves away from zero. Example: scalar 0.5025 gives width 402 and height
        /// 301.5, which rounds to 302. Zero or negative scalars throw before anything changes.
        /// </summary>
        public void Scale(double scalar) {
            if (scalar <= 0) {
                throw new ArgumentOutOfRangeException(String.Format("Scalar value: {0} is not greater than 0.0", scalar));
            }
            Background.Width = DefaultPageWidth * scalar;
            Background.Height = Math.Round(DefaultPageHeight * scalar, 0, MidpointRounding.AwayFromZero);

            foreach (var item in _pageItems) {
                item.Scale(scalar);
            }
        }

        /// <summary>
        /// Computes the same sizes as Scale but animates them. The returned list holds only the
        /// page items' wait events; the background resize adds none.
        /// </summary>
        public List<WaitEvent> ScaleTo(double scalar, int milliseconds, EaseType easeType) {
            if (scalar <= 0) {
                throw new ArgumentOutOfRangeException(String.Format("Scalar value: {0} is not greater than 0.0", scalar));
            }

            List<WaitEvent> waitEvents = new List<WaitEvent>();

            double width = DefaultPageWidth * scalar;
            double height = Math.Round(DefaultPageHeight * scalar, 0, MidpointRounding.AwayFromZero);

            Background.ResizeTo(width, height, milliseconds, easeType);

            foreach (var item in _pageItems) {
                waitEvents.AddRange(item.ScaleTo(scalar, milliseconds, easeType));
            }

            return waitEvents;
        }

        #endregion

        #region IVisibleComponent

        public double X {
            get { return _pageContainer.X; }
            set { _pageContainer.X = value; }
        }

        public double Y {
            get { return _pageContainer.Y; }
            set { _pageContainer.Y = value; }
        }

        public int ZIndex {
            get { return _pageContainer.ZIndex; }
            set { _pageContainer.ZIndex = value; }
        }

        public Point Location {
            get { return _pageContainer.Location; }
            set { _pageContainer.Location = value; }
        }

        public bool Visible {
            get { return _pageContainer.Visible; }
            set { _pageContainer.Visible = value; }
        }

        #endregion

        #region IPage

        public double Width {
            get {
                return Background.Width;
            }
            set {
                Background.Width = value;
            }
        }

        public double Height {
            get {
                return Background.Height;
            }
            set {
                Background.Height = value;
            }
        }
        
        public IPageSprite BackgroundImage {
            get {
                return Background;
            }
        }

        public Dictionary<int, ITextBox> TextBoxes {
            get { return _textBoxes; }
        }

        #endregion
    }
}
