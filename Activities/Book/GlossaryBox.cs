namespace Imagine.Activities.Book
{
    #region USINGS
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Imagine.Activities.Book.Events;
    using QuaviTix;
    using QuaviTix.Extensions;
    using Imagine.Interface;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;
    #endregion

    /// <summary>
    /// The glossary box.
    /// </summary>
    public sealed class GlossaryBox : IDisposable, IReadable
    {
        #region FIELDS

        /// <summary>
        /// The activity.
        /// </summary>
        public Activity Activity;

        /// <summary>
        /// The media set.
        /// </summary>
        public IMediaSet MediaSet;

        /// <summary>
        /// The ORIGIN.
        /// </summary>
        private readonly Point ORIGIN = new Point(0,0);

        /// <summary>
        /// The glossary box origin.
        /// </summary>
        private readonly Point GlossaryBoxOrigin = new Point(55, 59);
      
        /// <summary>
        /// The orange.
        /// </summary>
        private readonly Color ORANGE = new Color { R = 252, G = 109, B = 25, A = 255 };

        /// <summary>
        /// The word colors.
        /// </summary>
        private readonly Dictionary<WordType, Color> _wordColors = new Dictionary<WordType, Color> {
            { WordType.Adjective, new Color(217, 192, 76, 255) },
            { WordType.Noun, new Color(38, 109, 118, 255) },
            { WordType.Adverb, new Color(205, 54, 63, 255) },
            { WordType.Misc, new Color(112, 125, 160, 255) },
            { WordType.Verb, new Color(54, 209, 56, 255) }
        };

        /// <summary>
        /// The modal dim.
        /// </summary>
        private IRectangleSprite _modalDim;

        /// <summary>
        /// The _page elements.
        /// </summary>
        private List<PageElement> _pageElements;

        /// <summary>
        /// The _current glossary word.
        /// </summary>
        private string _currentGlossaryWord;

        /// <summary>
        /// The _current word type.
        /// </summary>
        private WordType _currentWordType;

        /// <summary>
        /// The _current word has icon.
        /// </summary>
        private bool _currentWordHasIcon;

        /// <summary>
        /// The _word text.
        /// </summary>
        private IText _wordText;

        /// <summary>
        /// The _word audio.
        /// </summary>
        private IAudio _wordAudio;

        /// <summary>
        /// The _word type text.
        /// </summary>
        private IText _wordTypeText;

        /// <summary>
        /// The _word type audio.
        /// </summary>
        private IAudio _wordTypeAudio;

        /// <summary>
        /// The _description text.
        /// </summary>
        private IText _descriptionText;

        /// <summary>
        /// The _description audio.
        /// </summary>
        private IAudio _descriptionAudio;

        /// <summary>
        /// The _icon.
        /// </summary>
        private IGraphic _icon;
      
        /// <summary>
        /// The _extra text.
        /// </summary>
        private IText _extraText;

        /// <summary>
        /// The _extra audio.
        /// </summary>
        private AudioSequence _extraAudio;

        /// <summary>
        /// The _graphic factory.
        /// </summary>
        private readonly IGraphicFactory _graphicFactory;

        /// <summary>
        /// The _text factory.
        /// </summary>
        private readonly ITextFactory _textFactory;

        /// <summary>
        /// The _audio factory.
        /// </summary>
        private IAudioFactory _audioFactory;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        /// <value>The background image.</value>
        public IGraphic BackgroundImage { get; private set; }

        /// <summary>
        /// The close button.
        /// </summary>
        public IGraphic CloseButton { get; private set; }
      
        /// <summary>
        /// The translate button.
        /// </summary>
        public IGraphic TranslateButton { get; private set; }

        /// <summary>
        /// The translated audio.
        /// </summary>
        public IAudio TranslatedAudio { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether visible.
        /// </summary>
        /// <value>The visible.</value>
        private bool Visible { set {
            // The background exists only after the first preload, so it may be null here, while
            // the buttons and dim are always created by Init.
            if(BackgroundImage != null) BackgroundImage.Visible = value;
            CloseButton.Visible = value;
            TranslateButton.Visible = value;
            _modalDim.Visible = value;
            foreach(var el in _pageElements) el.Visible = value;
        }}

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the <see cref="GlossaryBox"/> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="mediaSet">The media set.</param>
        public GlossaryBox(Activity activity, IMediaSet mediaSet) {
            Activity = activity;
            _graphicFactory = activity.Factory.GraphicFactory;
            _textFactory = activity.Factory.TextFactory;
            _audioFactory = activity.Factory.AudioFactory;
            MediaSet = mediaSet;
            if (MediaSet == null) MediaSet = Activity.MediaSet;
            Init();
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// The glossary box has opened.
        /// </summary>
        private EventHandler _opened;

        /// <summary>
        /// The glossary box has closed.
        /// </summary>
        private EventHandler _closed;

        /// <summary>
        /// Occurs when opened.
        /// </summary>
        public event EventHandler Opened {
            add { _opened += value; } remove { _opened -= value; }
        }

        /// <summary>
        /// Occurs when closed.
        /// </summary>
        public event EventHandler Closed {
            add { _closed += value; } remove { _closed -= value; }
        }

        /// <summary>
        /// Handles the Click event of the CloseButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="Imagine.Interface.Manager.PressEventArgs"/> instance containing the event data.</param>
        private void CloseButtonClickHandler(object sender, Imagine.Interface.Manager.PressEventArgs args) {
            // Listeners are told before the card hides and audio stops, so a handler still sees
            // the card visible.
            _closed.RaiseEvent(this, EventArgs.Empty);
            Hide();
        }

        /// <summary>
        /// Closes the button on press ended.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="pressEventArgs">The <see cref="Imagine.Interface.Manager.PressEventArgs"/> instance containing the event data.</param>
        private void CloseButtonOnPressEnded(object sender, Imagine.Interface.Manager.PressEventArgs pressEventArgs) {
            CloseButton.Unhighlight();
        }

        /// <summary>
        /// Closes the button on press began.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="pressEventArgs">The <see cref="Imagine.Interface.Manager.PressEventArgs"/> instance containing the event data.</param>
        private void CloseButtonOnPressBegan(object sender, Imagine.Interface.Manager.PressEventArgs pressEventArgs) {
            CloseButton.Highlight();
        }

        /// <summary>
        /// Handles the Click event of the TranslateButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="Imagine.Interface.Manager.PressEventArgs"/> instance containing the event data.</param>
        private void TranslateButtonClickHandler(object sender, Imagine.Interface.Manager.PressEventArgs args) {
            // The button stays enabled only when the learner's first language is not US English,
            // but this check also keeps a null TranslatedAudio from being played.
            if(Imagine.Interface.Static.Student.L1 != Language.ENG_US)
                Activity.AudioManager.Play(TranslatedAudio);
        }

        /// <summary>
        /// Translates the button on press ended.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Imagine.Interface.Manager.PressEventArgs"/> instance containing the event data.</param>
        private void TranslateButtonOnPressEnded(object sender, Imagine.Interface.Manager.PressEventArgs e) {
            TranslateButton.Unhighlight();
        }

        /// <summary>
        /// Translates the button on press began.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="pressEventArgs">The <see cref="Imagine.Interface.Manager.PressEventArgs"/> instance containing the event data.</param>
        private void TranslateButtonOnPressBegan(object sender, Imagine.Interface.Manager.PressEventArgs pressEventArgs) { TranslateButton.Highlight(); }
        #endregion

        #region METHODS

        /// <summary>
        /// Hides this instance.
        /// </summary>
        public void Hide() {
            // Stops any word or sequence audio still playing so it cannot keep highlighting hidden
            // elements.
            Activity.AudioManager.InterruptAllAudio();
            Visible = false;
            Disable();
        }

        /// <summary>
        /// Shows this instance.
        /// </summary>
        public void Show() {
            // Show neither enables the buttons nor the elements; Enable must be called separately
            // because Hide disables them.
            _opened.RaiseEvent(this, EventArgs.Empty);
            Visible = true;
        }

        /// <summary>
        /// Enables this instance.
        /// </summary>
        public void Enable() {
            CloseButton.Enable();
            if (Imagine.Interface.Static.Student.L1 != Language.ENG_US)
                TranslateButton.Enable();
            foreach (var el in _pageElements) {
                el.Enable();
            }
        }

        /// <summary>
        /// Disables this instance.
        /// </summary>
        public void Disable() {
            CloseButton.Disable();
            TranslateButton.Disable();
            foreach(var el in _pageElements) {
                el.Disable();
            }
        }

        /// <summary>
        /// Preloads the glossary media.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="definition">The definition.</param>
        /// <param name="type">The type.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="hasIcon">if set to <c>true</c> [has icon].</param>
        /// <param name="extraType">Type of the extra.</param>
        /// <param name="detail">The detail.</param>
        public void PreloadGlossaryMedia(string text, string definition, WordType type, 
            string prefix, bool hasIcon = false, string extraType = null, string detail = null) {

            // don't do anything if the requested text is already loaded
            if (_currentGlossaryWord == text && _currentWordType == type)
                return;

            // CLEAR EVERYTHING AT THE BEGINNING

            _pageElements.ForEach(x => x.Dispose());

            // IMAGE
            if(_currentWordType != type || _currentWordHasIcon != hasIcon || BackgroundImage == null)
            {
                // The card image only changes with type or icon presence, so the same word type
                // with the same icon setting reuses the downloaded background.
                if (BackgroundImage != null) BackgroundImage.Dispose();
                var imageName = "glossarycard_small" + (hasIcon ? "_icon" : "");
                
                BackgroundImage = _graphicFactory.Create(MediaSet, imageName);
                Activity.StateManager.WaitFor(BackgroundImage.Download());
            }

            // WORD TEXT
            _wordText = _textFactory.Create(text);
            // Long words get a smaller font; for example a 26-character word is drawn at 24
            // instead of 26 so it fits the card's word line.
            _wordText.FontSize = text.Length > 25 ? 24 : 26;
            _wordText.SetHighlightColor(ORANGE);
            _wordAudio = _audioFactory.Create(MediaSet, prefix + "_glossary_word", AudioType.Voice);
            Activity.StateManager.WaitFor(_wordAudio.Download());

            // WORD TYPE
            _wordTypeText = _textFactory.Create(type.ToString().ToLower());
            _wordTypeText.FontSize = 24;
            _wordTypeText.SetHighlightColor(ORANGE);
            // Indexing throws KeyNotFoundException for any type without a colour entry, including
            // the WordType.None that Init stores as the starting type.
            _wordTypeText.SetColor(_wordColors[type]);
            _wordTypeAudio = _audioFactory.Create(MediaSet, "Booster_" + type.ToString().ToLower(), AudioType.Voice);
            Activity.StateManager.WaitFor(_wordTypeAudio.Download());

            // DESCRIPTION TEXT
            _descriptionText = _textFactory.Create(definition);
            _descriptionText.FontSize = 22;
            _descriptionText.WordWrap = true;
            // With an icon the definition wraps in the left half so it does not run under the
            // picture at the right.
            _descriptionText.Width = hasIcon ? 285 : 560;
            _descriptionText.SetHighlightColor(ORANGE);
            _descriptionText.SetColor(_wordColors[type]);
            _descriptionAudio = _audioFactory.Create(MediaSet, prefix + "_glossary_definition", AudioType.Voice);
            Activity.StateManager.WaitFor(_descriptionAudio.Download());

            // ICON
            if (hasIcon) {
                _icon = _graphicFactory.Create(MediaSet, prefix + "_glossary_icon");
                Activity.StateManager.WaitFor(_icon.Download());
            }

            // OPTIONAL EXTRA TEXT
            if (!String.IsNullOrEmpty(extraType)) {
                _extraText = _textFactory.Create(extraType + (!string.IsNullOrEmpty(detail) ? ": " + detail : ""));
                _extraText.FontSize = 22;
                // Extra text is a little wider than the definition in both layouts: 290 against
                // 285 with an icon, 590 against 560 without.
                _extraText.Width = hasIcon ? 290 : 590;
                _extraText.SetHighlightColor(ORANGE);
                _extraText.SetColor(_wordColors[type]);
                // The extra note is read as a label clip built from extraType with spaces turned
                // into underscores, followed by the word's own detail clip only when detail is
                // given.
                _extraAudio = new AudioSequence();
                _extraAudio.Audios.Add(_audioFactory.Create(MediaSet,
                        "Booster_" + extraType.Replace(" ", "_"), AudioType.Voice));
                if (!string.IsNullOrEmpty(detail))
                {
                    _extraAudio.Audios.Add(_audioFactory.Create(MediaSet,
                        prefix + "_glossary_extra", AudioType.Voice));
                }
                Activity.StateManager.WaitFor(_extraAudio.Download());
            }
            // TRANSLATED AUDIO
            if (Imagine.Interface.Static.Student.L1 != Language.ENG_US)
            {
                TranslatedAudio = _audioFactory.Create(MediaSet,
                    prefix + "_glossary_translation", AudioType.Translation);
                Activity.StateManager.WaitFor(TranslatedAudio.Download());
            }
        }

        /// <summary>
        /// Sets the glossary word.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="definition">The definition.</param>
        /// <param name="type">The type.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="hasIcon">if set to <c>true</c> [has icon].</param>
        /// <param name="extraType">Type of the extra.</param>
        /// <param name="detail">The detail.</param>
        public void SetGlossaryWord(string text, string definition,
            WordType type, 
            string prefix, bool hasIcon = false, string extraType = null, string detail = null) {

            // don't do anything if the requested text is already loaded
            if (_currentGlossaryWord == text && _currentWordType == type)
                return;

            _currentGlossaryWord = text;

            // IMAGE
            if(_currentWordType != type || _currentWordHasIcon != hasIcon) {
                _currentWordType = type;
                _currentWordHasIcon = hasIcon;

                // The background hangs off the dim rectangle so hiding and z-ordering of the dim
                // carry over to the card and everything parented to it.
                BackgroundImage.ChangeParentTo(_modalDim);
                BackgroundImage.Location = GlossaryBoxOrigin;
            }

            // SET Z
            CloseButton.ZIndex = BackgroundImage.ZIndex + 1;
            TranslateButton.ZIndex = BackgroundImage.ZIndex + 1;
           
            // SET SIZE
            CloseButton.Resize(80, 80, true, true, false);
            TranslateButton.Resize(80, 80, true, true, false);

            // WORD TEXT
            _wordText.ChangeParentTo(BackgroundImage);
            _wordText.Location = new Point(70, 80);

            // WORD TYPE
            _wordTypeText.ChangeParentTo(BackgroundImage);
            // Nouns sit 20 pixels further left than other word types at the same height.
            _wordTypeText.Location = (type == WordType.Noun) 
                ? new Point(425, 85) : new Point(445, 85);

            // DESCRIPTION TEXT
            _descriptionText.ChangeParentTo(BackgroundImage);
            _descriptionText.Location = new Point(70, 145);

            // Rebuilds the element list from the fields filled by PreloadGlossaryMedia, so that
            // method must run first for the same word and type; otherwise these fields are null or
            // still hold the previous word's sprites and audio.
            _pageElements = new List<PageElement> {
                new ReadableTextPageElement(Activity, 
                new AudioSequence(_wordAudio), 
                    _wordText, new List<string> { text }),
                new ReadableTextPageElement(Activity, 
                    new AudioSequence(_wordTypeAudio), 
                        _wordTypeText , 
                            new List<string> { type.ToString().ToLower() } ),
                new ReadableTextPageElement(Activity, 
                    new AudioSequence(_descriptionAudio), 
                        _descriptionText, 
                            new List<string> { definition }) };

            // Ownership of the text and audio moves to the page elements; clearing the fields
            // keeps a later call from reusing objects that the next preload disposes through
            // _pageElements.
            _wordText = null;
            _wordAudio = null;
            _wordTypeText = null;
            _wordTypeAudio = null;
            _descriptionText = null;
            _descriptionAudio = null;

            // ICON
            if (hasIcon) {
                _icon.ChangeParentTo(BackgroundImage);
                // The icon's size is read after parenting; with a zero width or height the
                // midpoint cannot place it, so a fixed corner is used instead.
                _icon.Location = ORIGIN;
                // if icon is not centered, locate in "default position"
                // so that it is centered
                if (_icon.Width > 0 && _icon.Height > 0) {
                    // Centres the icon on (490, 275); for example a 100 by 80 icon with midpoint
                    // (50, 40) lands at (440, 235).
                    _icon.Location = new Point(490, 275).Subtract(_icon.GetMidPoint());
                } else {
                    _icon.Location = new Point(416, 175);
                }
                _pageElements.Add(new GraphicPageElement(Activity, _icon));
                _icon = null;
            }

            // EXTRA TEXT
            if (!String.IsNullOrEmpty(extraType)) {
                _extraText.ChangeParentTo(BackgroundImage);
                _extraText.Location = new Point(170, 380);

                // The spoken text list uses the combined label, so it reads "extraType: detail"
                // when detail is present.
                var extraBlock = new ReadableTextPageElement(Activity, _extraAudio, _extraText, new List<string> { _extraText.GetText() } );
                _pageElements.Add(extraBlock);
                _extraText = null;
            }

            // remove the default handlers so we can override them
            foreach (var b in _pageElements.Where(el => el is IReadable).Cast<ReadableTextPageElement>())
            {
                // The default press and audio handling is replaced so a press plays only that
                // element's own audio and the highlight follows its reading start and stop.
                b.RemoveDefaultMouseHandlers();
                b.RemoveDefaultAudioHandlers();
                b.StartedReading +=
                    delegate(object sender, ReadingEventArgs args) {
                        var el = sender as PageElement;
                        if (el != null) el.Highlight();
                    };
                b.StoppedReading +=
                    delegate(object sender, ReadingEventArgs args) {
                        var el = sender as PageElement;
                        if (el != null) el.Unhighlight();
                    };
                b.Pressed += delegate(object sender, Imagine.Interface.Manager.PressEventArgs args)
                {
                    var el = sender as IReadable;
                    if(el != null) Activity.AudioManager.Play(el.GetAudio());
                };
            }
        }

        /// <summary>
        /// Removes the closed handlers.
        /// </summary>
        public void RemoveClosedHandlers() {
            _closed = null;
        }

        /// <summary>
        /// Removes the opened handlers.
        /// </summary>
        public void RemoveOpenedHandlers() {
            _opened = null;
        }

        #endregion 

        #region Initializing Methods
        /// <summary>
        /// Load all of the media for this glossary box
        /// </summary>
        private void Init() {
            _currentWordType = WordType.None;
            _pageElements = new List<PageElement>();

            _modalDim = Activity.Factory.RectangleFactory.Create();
            _modalDim.Location = ORIGIN;
            _modalDim.Width = 800;
            _modalDim.Height = 600;
            // 75 percent opaque black: alpha (int)(0.75 × 255) = 191.
            _modalDim.SetColor(new Color(0, 0, 0, (int)(.75 * 255)));
            // The dim and all its children draw above activity content at lower z-indexes.
            _modalDim.ZIndex = 10;

            // Download Information
            CloseButton = Activity.Factory.GraphicFactory.Create(MediaSet, 
                "glossary_defbox_close", _modalDim);
            // Button positions are offsets inside the card added to the card origin, so moving
            // GlossaryBoxOrigin moves the buttons with it.
            CloseButton.Location = new Point(534 + GlossaryBoxOrigin.X, 22 + GlossaryBoxOrigin.Y);
            Activity.StateManager.WaitFor(CloseButton.Download());


            var closeButtonHighlightImage = Activity.Factory.GraphicFactory.Create(MediaSet, 
                "glossary_defbox_close_hi", CloseButton);
            Activity.StateManager.WaitFor(closeButtonHighlightImage.Download());

            TranslateButton =
                Activity.InitializeGraphic(MediaSet, "glossary_translate_button", _modalDim);
            TranslateButton.Location = new Point(40 + GlossaryBoxOrigin.X, 371 + GlossaryBoxOrigin.Y);

            var translateButtonHighlightImage = Activity.InitializeGraphic(MediaSet, 
                "glossary_translate_button_rollover", TranslateButton);

            // The highlight images are children of their buttons, so location (0, 0) lays them
            // exactly over the button.
            CloseButton.HighlightSprite = closeButtonHighlightImage;
            CloseButton.HighlightSprite.Location = new Point(0, 0);
            CloseButton.Pressed += CloseButtonClickHandler;
            CloseButton.PressBegan += CloseButtonOnPressBegan;
            CloseButton.PressEnded += CloseButtonOnPressEnded;
           
            TranslateButton.HighlightSprite = translateButtonHighlightImage;
            TranslateButton.HighlightSprite.Location = new Point(0,0);
            TranslateButton.Pressed += TranslateButtonClickHandler;
            TranslateButton.PressBegan += TranslateButtonOnPressBegan;
            TranslateButton.PressEnded += TranslateButtonOnPressEnded;

            // Transparent for English because it is the source language!
            if(Imagine.Interface.Static.Student.L1 == Language.ENG_US)
                TranslateButton.Opacity = 0.6;

            // The box starts hidden and disabled; callers preload, set a word, then Show and
            // Enable.
            Hide();
        }
        #endregion

        #region IReadable Members

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose() {

            // Elements are disposed before the dim and background they are parented to.
            if(_pageElements != null)
                _pageElements.ForEach(x => x.Dispose());

            _startedReading = null;
            _stoppedReading = null;

            _opened = null;
            _closed = null;

            _modalDim.Dispose();

            if(BackgroundImage != null) BackgroundImage.Dispose();

            CloseButton.Pressed -= CloseButtonClickHandler;
            CloseButton.PressBegan -= CloseButtonOnPressBegan;
            CloseButton.PressEnded -= CloseButtonOnPressEnded;
            CloseButton.Dispose();

            TranslateButton.Pressed -= TranslateButtonClickHandler;
            TranslateButton.PressBegan -= TranslateButtonOnPressBegan;
            TranslateButton.PressEnded -= TranslateButtonOnPressEnded;
            TranslateButton.Dispose();

            Activity = null;
            MediaSet = null;
        }

        /// <summary>
        /// Called when [started reading].
        /// </summary>
        private ReadingEventHandler _startedReading;
      
        /// <summary>
        /// Called when [stopped reading].
        /// </summary>
        private ReadingEventHandler _stoppedReading;

        /// <summary>
        /// Occurs when started reading.
        /// </summary>
        public event ReadingEventHandler StartedReading {
            add { _startedReading += value; }
            remove { _startedReading -= value; }
        }

        /// <summary>
        /// Occurs when stopped reading.
        /// </summary>
        public event ReadingEventHandler StoppedReading {
            add { _stoppedReading += value; }
            remove { _stoppedReading -= value; }
        }

        /// <summary>
        /// Gets the audio.
        /// </summary>
        /// <returns>AudioSequence.</returns>
        public AudioSequence GetAudio() {
            var seq = new AudioSequence();
            // Audio follows list order: word, type, definition, then extra note; the icon adds
            // nothing.
            foreach(var el in _pageElements.Where(el => el is IReadable)) {
                seq.Audios.AddRange(((IReadable)el).GetAudio().Audios);
            }
            return seq;
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop() {
            Activity.AudioManager.InterruptAllAudio();
        }

        /// <summary>
        /// Begins reading.
        /// </summary>
        /// <returns>The wait event for the audio.</returns>
        public AudioWaitEvent Read() {
            AudioSequence seq = GetAudio();
            seq.Started += AudioSequenceStartedHandler;
            var evt = Activity.AudioManager.Play(seq);
            // Returning without waiting lets the caller keep running while highlighting follows
            // the sequence events.
            return evt; // don't wait - to keep highlighting
        }

        /// <summary>
        /// Audio sequence has started.
        /// </summary>
        /// <param name="sender">The audio sequence.</param>
        /// <param name="args">Arguments for the event.</param>
        private void AudioSequenceStartedHandler(object sender, AudioSequenceEventArgs args) {
            var seq = sender as AudioSequence;
            if(seq != null) {
                // Each handler unhooks itself so a sequence fires start and stop only once for
                // this box and is not kept referenced.
                seq.Started -= AudioSequenceStartedHandler;
                seq.Stopped += AudioSequenceStoppedHandler;
            }

            if(_startedReading != null)
                _startedReading(this, new ReadingEventArgs());
        }

        /// <summary>
        /// Audio sequence has stopped.
        /// </summary>
        /// <param name="sender">The audio sequence.</param>
        /// <param name="args">Arguments for the event.</param>
        private void AudioSequenceStoppedHandler(object sender, AudioSequenceEventArgs args) {
            var seq = sender as AudioSequence;
            if(seq != null) seq.Stopped -= AudioSequenceStoppedHandler;  
            if(_stoppedReading != null) _stoppedReading(this,new ReadingEventArgs());
        }
        #endregion
    }
}
