/*
 * Runs a picture book as a decodable-book activity: it loads this activity's own media set, sizes
 * the pages for the book mode, and builds each page's model and view from per-book data. In Record
 * mode a set of interaction-indexed state handlers runs the session. They cover the intro, the
 * modelling narration, page setup, and the record, stop and play steps. Those steps gate the
 * button panel on counts of recording attempts and playbacks, with a cap of two each. On each page
 * flip the recording is stored. The handlers share _page/_nextPage, the attempt and playback
 * counters, the _sequence instruction queue and the maximum-recording timer.
 * SetUpMediaSetsForCurrentMode reads the media set that GetGlobalBooksMediaSet loaded, so it must
 * run after that wait completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Book;
using Imagine.Activities.Book.Events;
using Imagine.Activities.Book.Models;
using Imagine.Activities.DecodableBooks;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.MisPrimerosLibritos
{
    /// <summary>
    /// An activity to play Little's First Reader
    /// </summary>
    [ActivityVisibility( ReleaseLevel.Beta,ReleaseVisibility.UserDisplay )]
    [ProductFeature(Interface.Enum.Product.ImagineTouch)]
    public partial class MisPrimerosLibritos : DecodableBooks.DecodableBooks
    {
        #region Public constants

        // Reader & Author
        protected const int MPL_R_STATE_RECORD_STARTED = 1206;
        /// <summary>
        /// State ids handed to StateManager.GoToState: STARTED by the Record button, FINISHED by
        /// StopOnButtonClickEvent, PLAY by the Play button, and AFTER_INSTRUCTIONS by
        /// RecordingTooLongDecodableRAR.
        /// </summary>
        protected const int MPL_R_STATE_RECORD_FINISHED = 1207;
        protected const int MPL_R_STATE_RECORD_PLAY = 1208;
        protected const int MPL_R_STATE_RECORD_AFTER_INSTRUCTIONS = 1205;

        #endregion ENDOF Public constants

        #region Private fields

        /// <summary>
        /// Per-book data source for page counts, end page, book mode, page XML and title location;
        /// created once in the constructor.
        /// </summary>
        private readonly MisPrimerosLibritosData _data;
        /// <summary>
        /// Load handle for the activity's own media set; assigned in GetGlobalBooksMediaSet and
        /// read through its Value in SetUpMediaSetsForCurrentMode.
        /// </summary>
        private TaskWaitEvent<IMediaSet> _mediaSetPrimerosLibritosWaitEvent;
        /// <summary>
        /// Word count of the page being recorded; sets both the maximum recording time and the
        /// delay before Stop is enabled.
        /// </summary>
        private int _wordsOnCurrentPage;

        /// <summary>
        /// Caps a recording's length; created per recording in RecordingTooShortDecodableRAR,
        /// stopped and disposed in StopOnButtonClickEvent or when permission is missing.
        /// </summary>
        private IActivityTimer _maximumRecordingTimer;
        /// <summary>
        /// Stop presses (or timer expiries) on the current page; reset to 0 when a new page is set
        /// up, and Record is re-enabled only while it is under 2.
        /// </summary>
        private int _recordingAttempts;
        /// <summary>
        /// Recording playbacks since the last recording began; reset when recording starts, and
        /// Play is re-enabled only while it is under 2.
        /// </summary>
        private int _recordingPlaybacks;
        /// <summary>
        /// Instruction queue built in one interaction and played in the next; nulled after use so a
        /// later handler does not replay stale clips.
        /// </summary>
        private AudioSequence _sequence;

        #endregion ENDOF Private fields

        #region Constructors

        public MisPrimerosLibritos( ActivityDependencies dependencies, IDateTime dateTime, IPreviousActivityData previousActivityData ) : base( dependencies, dateTime, previousActivityData )
        {
            // The data object wraps DynamicDataProvider and must exist before Init, which queries
            // it for page counts and mode.
            _data = new MisPrimerosLibritosData(DynamicDataProvider);
        }

        #endregion ENDOF Constructors

        #region Protected methods

        /// <see cref="Imagine.Activities.DecodableBooks.DecodableBooks.Init">
        ///     This takes care of all the initialization which comes before any of the states
        /// </see>
        protected override void Init()
        {
            // Both asset managers are bound to the activity's MediaSet and are the GRAPH and AUDIO
            // tables used by every handler below.
            GRAPH = Factory.AssetManagerFactory.CreateSpriteManager<IGraphic>( MediaSet );
            AUDIO = Factory.AssetManagerFactory.CreateAudioManager( MediaSet );

            _bookNumber = DataSet;
            _mediaSet = MediaSet;

            _isFirstPage = true;
            _currentPage = 1; //index of current page number
            // Provisional end page; it is replaced by GetEndPageIndex at the end of Init.
            _endPage = _data.GetPageCount( _bookNumber );

            _bookType = Book.Book.GetType( this._bookNumber );
            _bookMode = _data.GetBookMode( _bookNumber );

            // Starts loading this activity's media set and registers a wait on it before the base
            // class continues.
            GetGlobalBooksMediaSet();

            switch( _bookMode )
            {
                case BookMode.Play:
                case BookMode.Explore:
                case BookMode.Preview:
                    // Play, Explore and Preview use an 800x600 page at ORIGIN, while Record
                    // shrinks to 640x480 at RECORD_BOOK_LOCATION to leave room for the button
                    // panel.
                    _pageWidth = 800;
                    _pageHeight = 600;
                    _bookLocation = ORIGIN;
                    break;

                case BookMode.Record:
                    _pageWidth = 640;
                    _pageHeight = 480;
                    _bookLocation = RECORD_BOOK_LOCATION;
                    break;
            }

            // Case-insensitive parse of the segment setting, defaulting to "Full"; a value that
            // names no BookSegment member makes Enum.Parse throw.
            _bookSegment = (BookSegment)System.Enum.Parse( typeof( BookSegment ), GetActivitySpecific( SEGMENT_KEY, "Full" ), true );
            // Autoplay is on only when the setting is exactly "true"; the "-1" default and any
            // other value leave it off.
            _isAutoPlay = GetActivitySpecific("autoplaymodel","-1") == "true";
            // Outside student mode every segment except ReadThinkRead is forced to Preview.
            // Because this runs after the size switch, the page size and location stay those of
            // the data-defined mode.
            if( !IsStudentMode && _bookSegment != BookSegment.ReadThinkRead )
            {
                _bookMode = BookMode.Preview;
            }

            // StartPage overrides the 1 set above, and int.Parse throws if the setting is not an
            // integer.
            _currentPage = int.Parse(GetActivitySpecific("StartPage", "1"));
            // The end index from the data replaces the raw page count, so reading can stop before
            // the book's last page.
            _endPage = _data.GetEndPageIndex(_bookNumber);
        }

        public override void GetGlobalBooksMediaSet()
        {
           // The field is set before waiting so SetUpMediaSetsForCurrentMode can later pull its
           // records into _mediaSet.
           _mediaSetPrimerosLibritosWaitEvent = LoadMediaSet("MisPrimerosLibritos", _bookNumber);
            StateManager.WaitFor( _mediaSetPrimerosLibritosWaitEvent );
            base.GetGlobalBooksMediaSet();
        }

        public override WaitEvent[] SetUpMediaSetsForCurrentMode()
        {
            // Merges this activity's media records into the shared set before the base class sets
            // up mode-specific media.
            _mediaSet.AddMediaRecords( _mediaSetPrimerosLibritosWaitEvent.Value.GetMediaRecords() );
            return base.SetUpMediaSetsForCurrentMode();
        }

        public override void OnListenButton()
        {
            // On touch screens, with no glossary box open and a page shown, Listen acts on the
            // page instead of only replaying audio.
            if( IsTouchScreen && !GlossaryBoxIsShowing() && _page != null )
            {
                // In repeat-page states it re-reads the page aloud, except in Explore mode and on
                // the last page.
                if( RepeatPageStates.Contains( StateManager.State ) && _bookMode != BookMode.Explore && _currentPage != _endPage )
                {
                    _page.Read();
                    return;
                }

                // In next-page states where flipping is allowed, it shows the sliding finger hint
                // instead of speaking.
                if( GoToNextPageStates.Contains( StateManager.State ) && _page.UserCanFlip )
                {
                    SlideFingerIcon();
                    return;
                }
            }
            // Fallback for mouse input, or when neither state set applies: repeat the last
            // instruction clip.
            AudioManager.ReplayLastInstruction();
        }

        protected override PageModel InitPageModelAndBackground(int pageNumber, bool removeBold, int bookNumber = 0, IPageSprite background = null)
        {
            // A bookNumber of 0 means the current book, so callers can omit it.
            if (bookNumber == 0)
            {
                bookNumber = _bookNumber;
            }

            var model = new PageModel(this);
            // The page layout comes from per-book, per-page XML in the data source.
            model.CreateFromXML(_data.GetPageTextPropertiesXML(bookNumber, pageNumber), null);

            // Side effect: _pageSprite is set here, and InitPageView and SetUpCoverDecodables read
            // it. A page's model must therefore be built before its view.
            if (background == null)
            {
                _pageSprite = model.GetPageBackground(_bookMediaSet);
            }
            else
            {
                _pageSprite = background;
            }

            return model;
        }

        protected override FlippablePage InitPageView(PageModel pageModel)
        {
            // Builds the flippable page from the sprite set by the preceding model call and the
            // model's elements, which use Interrupt audio.
            FlippablePage page = new FlippablePage(this, _dateTime, pageModel.Number, _pageSprite, pageModel.GetPageElements(_bookNumber,_bookMediaSet, AudioType.Interrupt).Cast<IReadable>().ToList());

            // The page number text is built from the total page count from GetPageCount, not the
            // end index, plus the model's color.
            IText pageNumber = GetDecodablePageNumber(pageModel.Number, _data.GetPageCount(_bookNumber), pageModel.PageNumberColor);
            page.SetPageNumberTextElement(new TextPageElement(this, pageNumber, -1));

            // Scales the page view into the current book size (640x480 in Record mode).
            ScaleFlippablePage(page);

            return page;
        }

        protected override void SetUpCoverDecodables()
        {
            // Scale from the cover sprite width to an 800-wide page; a 640-wide sprite gives
            // 800/640 = 1.25.
            double scalingFactor = 800.0/_pageSprite.Width;

            GRAPH["title"].Location = _data.GetTitleLocation( _bookNumber );
            // The title graphic becomes a tappable element that speaks the title clip and shows
            // the highlight sprite.
            ReadableGraphicPageElement titleTap = new ReadableGraphicPageElement( this, InitializeAudioSequence(AUDIO["title"]), GRAPH["title"], scalingFactor, GRAPH["titleHighlight"] );
            // The cover is page number 0; StoreCurrentDecodablePageRecording skips page 0, so no
            // recording is stored for it.
            _page = new FlippablePage( this, _dateTime, 0, _pageSprite, new List<IReadable>() {titleTap} );
            ScaleFlippablePage( _page );
            _page.IsInFront = true;
        }

        /// <see cref="I_X_S_ClickHereToOpenBookAudio">
        ///     Specifies that the click here to open book DBS "audio" comes from the MediaDB
        /// </see>
        protected override void LoadClickHereToOpenBookAudio()
        {
            AUDIO.Add( "DBS3", "MPL_1", AudioType.Concurrent );
        }

        /// <summary>
        /// Left empty so this activity does nothing at this step.
        /// </summary>
        protected override void GetCountryOfOrigin() { }

        /// <see cref="I_X_S_ClickHereToTurnPageAudio">
        ///     This loads the Click here to turn the page DBS "audio" from the MediaDB
        /// </see>
        protected override void LoadClickHereToTurnPageAudio()
        {
            AUDIO.Add( "DBS1", "MPL_2", AudioType.Concurrent );
        }

        /// <summary>
        /// Empty: this activity loads no thought-modelling media through this hook;
        /// ModelThoughtsDecodableRAR adds its own clips.
        /// </summary>
        protected override void LoadThoughtModellingMedia() { }

        protected override void PlayThoughtModellingAudio( ) { }

        /// <see cref="I_X_S_LoadClickLetsGoAudio">
        ///     Loads the DBS with the click lets go clip
        /// </see>
        protected override void LoadClickLetsGoAudio()
        {
            AUDIO.Add( "DBS129", "MPL_3", AudioType.Concurrent );
        }

        /// <see cref="I_X_S_PlayClickLetsGoAudio">
        ///     Plays Click Lets Go instruction clip
        /// </see>
        protected override void PlayClickLetsGoAudio()
        {
            StateManager.WaitFor( AudioManager.PlayInstruction( this.AUDIO[ "DBS129" ] ) );
        }

        /// <see cref="I_X_S_InitializeLastClickedWordAudio">
        ///     Initializes audio clip for the last clicked word
        /// </see>
        protected override void InitializeLastClickedWordAudio()
        {
            // The clip name is taken from the lowercased word, so different casings of a word
            // share one clip.
            AUDIO.Add( "word", GetAudioMediaName(_lastClickedWordLower), AudioType.Interrupt );
        }

        /// <see cref="I_X_S_PlayLastClickedWordAudio">
        ///     Plays the audio clip of the last clicked word
        /// </see>
        protected override void PlayLastClickedWordAudio()
        {
            AudioSequence wordSequence = InitializeAudioSequence( false );
            wordSequence.Audios.Add( AUDIO[ "word" ] );
            // Word and instance are copied into locals so the highlight handlers use this click
            // even if a later click changes the fields.
            string word = _lastClickedWord;
            int instance = _lastClickedInstance;
            LoggingManager.DebugFormat( "Word: {0} and Instance: {1}", word, instance );
            wordSequence.Started += ( sender, args ) =>
                                    {
                                        // Clears any highlight before marking only the clicked
                                        // instance of the word.
                                        _page.Unhighlight();
                                        _page.HighlightText( word, instance );
                                    };
            // Playback end removes the highlight from the same instance.
            wordSequence.Stopped += ( sender, args ) => _page.UnHighlightText( word, instance );
            AudioManager.Play( wordSequence );
        }

        #endregion ENDof Protected methods

        #region Record Activity

        #region Intro Book

        /// <see cref="I_R_S_IntroDecodableRAR">
        ///     Controls the introduction to the book in Record, Author, & Read
        /// </see>
        public override void IntroDecodableRAR()
        {
            // Each case runs for one interaction index of the state. Past the last case,
            // RepeatInteraction keeps the state idle until an event changes state.
            switch( StateManager.Interaction )
            {
                case 0:
                    // The activity background sits at ZIndex -2 so it stays behind the pages.
                    GRAPH.Add("activityBackground", "background");
                    GRAPH["activityBackground"].ZIndex = -2;
                    GRAPH["activityBackground"].Location = ORIGIN;

                    // The panel is built with a flag telling whether the book type is
                    // ElectronicBook. Record, Stop and Play sit in a column at x=675, 115 pixels
                    // apart (y 65, 180, 295).
                    _buttonPanel = new RecordButtonPanel(this, _mediaSet, Book.Book.GetType(_bookNumber) == BookType.ElectronicBook );
                    _buttonPanel.Record.Button.Location = new Point( 675, 65 );
                    _buttonPanel.Record.ButtonDown.Location = new Point( 675, 65 );
                    _buttonPanel.Record.Button.HighlightSprite.Location = ORIGIN;
                    _buttonPanel.Stop.Button.Location = new Point( 675, 180 );
                    _buttonPanel.Stop.ButtonDown.Location = new Point( 675, 180 );
                    _buttonPanel.Stop.Button.HighlightSprite.Location = ORIGIN;
                    _buttonPanel.Play.Button.Location = new Point( 675, 295 );
                    _buttonPanel.Play.ButtonDown.Location = new Point( 675, 295 );
                    _buttonPanel.Play.Button.HighlightSprite.Location = ORIGIN;

                    // Record and Play move to their state constants, while Stop runs
                    // StopOnButtonClickEvent, which the maximum-recording timer also calls.
                    _buttonPanel.Record.ButtonClickEvent += ( sender, args ) => StateManager.GoToState( MPL_R_STATE_RECORD_STARTED );
                    _buttonPanel.Stop.ButtonClickEvent += StopOnButtonClickEvent;
                    _buttonPanel.Play.ButtonClickEvent += ( sender, args ) => StateManager.GoToState( MPL_R_STATE_RECORD_PLAY );
                    // Hidden until interaction 1, after layout and handlers are in place.
                    _buttonPanel.Visible = false;
                    break;

                case 1:
                    // The Replay button is disposed, so only Record, Stop and Play stay on the
                    // panel.
                    _buttonPanel.Replay.Dispose();
                    _buttonPanel.Visible = true;
                    // The panel is shown but disabled; later handlers ungray and enable each
                    // button when its turn comes.
                    _buttonPanel.Disable();
                    break;

                case 2:
                    StateManager.GoToState( 1202 );
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion ENDof Intro Book

        #region Model Activity

        /// <see cref="I_R_S_ModelThoughtsDecodableRAR">
        ///     State machine controlling the modeling activity for R, A, R and DBS
        /// </see>
        public override void ModelThoughtsDecodableRAR()
        {
            // Narration script for the modelling pass: clips load in step 0, then each later step
            // plays one clip or sequence and waits for it to finish.
            switch( StateManager.Interaction )
            {
                case 0:
                    // Every modelling clip, including GMPL_11 used in step 8, is added up front so
                    // later steps can index AUDIO directly.
                    AUDIO.Add( "GMPL_1", AudioType.Concurrent, true );
                    AUDIO.Add( "GMPL_2", AudioType.Concurrent, true );
                    AUDIO.Add( "GMPL_3", AudioType.Concurrent, true );
                    AUDIO.Add( "GMPL_4", AudioType.Concurrent, true );
                    AUDIO.Add( "GMPL_5", AudioType.Concurrent, true );
                    AUDIO.Add( "GMPL_6", AudioType.Concurrent, true );
                    AUDIO.Add( "GMPL_7", AudioType.Concurrent, true );
                    AUDIO.Add( "GMPL_8", AudioType.Concurrent, true );
                    AUDIO.Add( "GMPL_11", AudioType.Concurrent, true );
                    break;

                case 1:
                    StateManager.WaitFor( AudioManager.Play( AUDIO[ "GMPL_1" ] ) );
                    break;

                case 2:
                    StateManager.WaitFor( AudioManager.Play( new AudioSequence( AUDIO[ "GMPL_2" ], AUDIO[ "GMPL_3" ] ) ) );
                    break;

                case 3:
                    // Each clip makes its button flash only while the clip plays, tying the
                    // narration to the button it describes.
                    AUDIO[ "GMPL_4" ].Started += ( sender, args ) => _buttonPanel.Record.Button.StartFlashing();
                    AUDIO[ "GMPL_4" ].Stopped += ( sender, args ) => _buttonPanel.Record.Button.StopFlashing();
                    StateManager.WaitFor( AudioManager.Play( AUDIO[ "GMPL_4" ] ) );
                    break;

                case 4:
                    AUDIO[ "GMPL_5" ].Started += ( sender, args ) => _buttonPanel.Stop.Button.StartFlashing();
                    AUDIO[ "GMPL_5" ].Stopped += ( sender, args ) => _buttonPanel.Stop.Button.StopFlashing();
                    StateManager.WaitFor( AudioManager.Play( AUDIO[ "GMPL_5" ] ) );
                    break;

                case 5:
                    AUDIO[ "GMPL_7" ].Started += ( sender, args ) => _buttonPanel.Play.Button.StartFlashing();
                    AUDIO[ "GMPL_7" ].Stopped += ( sender, args ) => _buttonPanel.Play.Button.StopFlashing();
                    StateManager.WaitFor( AudioManager.Play( AUDIO[ "GMPL_7" ] ) );
                    break;

                case 6:
                    StateManager.WaitFor( AudioManager.Play( new AudioSequence( AUDIO[ "GMPL_6" ], AUDIO[ "GMPL_8" ] ) ) );
                    break;

                case 7:
                    // The page reads itself aloud and the state waits for it to finish.
                    StateManager.WaitFor( _page.Read());
                    break;

                case 8:
                    // Touch screens get the finger hint with an empty last instruction, so Listen
                    // is silent here. Mouse users get the blinking corner curl tied to GMPL_11.
                    if (IsTouchScreen)
                    {
                        SlideFingerIcon();
                        AudioManager.SetLastInstruction(InitializeAudio("emptyaudio", AudioType.Interrupt));
                    }
                    else
                    {
                        AUDIO[ "GMPL_11" ].Started += ( sender, args ) =>
                            {
                                GRAPH["cornerCurl"].StartBlinking();
                                GRAPH["cornerCurl"].Visible = true;
                                _page.CurlCorner(null, true);
                            };
                        AUDIO[ "GMPL_11" ].Stopped += ( sender, args ) =>
                            {
                                GRAPH["cornerCurl"].StopBlinking();
                                GRAPH["cornerCurl"].Visible = false;
                            };
                        // GMPL_11 is always set as the last instruction so Listen can replay it.
                        // It plays on its own only the first time ever.
                        AudioManager.SetLastInstruction( AUDIO[ "GMPL_11" ] );
                        if( IsFirstTimeEver )
                        {
                            StateManager.WaitFor( AudioManager.PlayInstruction( AUDIO[ "GMPL_11" ] ) );
                        }
                    }
                    // Clicking the corner blocks input before flipping, so nothing else can act
                    // mid-flip.
                    _page.ClickedCorner += ( sender, args ) =>
                        {
                            DisableUserInput();
                            _page.Flip();
                        };
                    _page.FlipBegan += ( sender, args ) => StopFingerSlide();
                    // When the flip completes the modelled page is disposed and the activity moves
                    // to state 1204.
                    _page.FlipCompleted += ( sender, args ) =>
                                           {
                                               _page.Dispose();
                                               StateManager.GoToState( 1204 );
                                           };
                    break;

                case 9:
                    _page.Enable();
                    // Only flipping is allowed on the modelled page.
                    _page.UserCanOnlyFlip = true;
                    EnableUserInput( 15000 );
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion ENDof Model Activity

        #region Read Book

        /// <see cref="I_R_S_ReadPageDecodableRAR">
        ///     Sets up the environment for the reader & Scribe to read, serving as a replacement for a "switch" in PageLoop()
        /// </see>
        public override void ReadPageDecodableRAR()
        {
            // Sets up one page for recording; FlipCompleted in step 2 raises _currentPage and
            // returns to state 1204.
            switch( StateManager.Interaction )
            {
                case 0:
                    // The word count is captured before _nextPageModel is replaced below; the
                    // recording timer and delay depend on it.
                    _wordsOnCurrentPage = _nextPageModel.WordCount;
                    // The page prepared ahead becomes current and is raised in ZIndex above the
                    // one built behind it.
                    _page = _nextPage;
                    _page.UserCanFlip = false;
                    _page.UserCanOnlyFlip = true;
                    _page.IsInFront = true;
                    _page.ZIndex++;
                    _pageModel = _nextPageModel;

                    // Each new page starts with zero recording attempts.
                    _recordingAttempts = 0;

                    // The next page's model is built one step ahead; this also sets _pageSprite
                    // for the view built in step 1.
                    if(_currentPage < _endPage)
                    {
                        _nextPageModel = InitPageModelAndBackground(_currentPage + 1, false);
                    }

                    // The key guard adds GMPL_12 and its flashing handlers once, so later pages do
                    // not stack duplicate handlers.
                    if( !AUDIO.ContainsKey( "GMPL_12" ) )
                    {
                        AUDIO.Add( "GMPL_12", AudioType.Concurrent, true );
                        AUDIO[ "GMPL_12" ].Started += ( sender, args ) => _buttonPanel.Record.Button.StartFlashing();
                        AUDIO[ "GMPL_12" ].Stopped += ( sender, args ) => _buttonPanel.Record.Button.StopFlashing();
                    }
                    break;

                case 1:
                    // The next page view is placed one ZIndex below the current page so the flip
                    // reveals it.
                    if( _currentPage < _endPage )
                    {
                        _nextPage = InitPageView( _nextPageModel );
                        _nextPage.Location = _bookLocation;
                        _nextPage.ZIndex = _page.ZIndex - 1;
                    }
                    _nextPage.Visible = false;

                    // Forces the sprite to the Record-mode page size of 640x480.
                    _pageSprite.Width = 640;
                    _pageSprite.Height = 480;

                    break;

                case 2:
                    // Clicking a word stores its text, lowercased text and instance, then moves to
                    // state 1212.
                    _page.WordMouseLeftButtonClick += ( sender, args ) =>
                    {
                        _lastClickedWordLower = args.Word.ToLower();
                        _lastClickedWord = args.Word;
                        _lastClickedInstance = args.Instance;
                        StateManager.GoToState( 1212 );
                    };
                    _page.ClickedCorner += (sender,args) => { DisableUserInput(); _page.Flip(); };
                    _page.FlipBegan += ( sender, args ) => this.StopFingerSlide();
                    // The flip handler ends the page by blocking input, storing the recording,
                    // disposing the page, and moving on.
                    _page.FlipCompleted += (sender, args) =>
                                           {
                                               _isFirstPage = false;

                                               DisableInput();
                                               _buttonPanel.Disable();

                                               // The recording is stored before _currentPage is
                                               // incremented, so its name uses the page that was
                                               // just read.
                                               StoreCurrentDecodablePageRecording();

                                               _page.Dispose();
                                               // After the last page the index passes _endPage and
                                               // no state change is made here.
                                               if( ++_currentPage <= _endPage )
                                               {
                                                   StateManager.GoToState( 1204 );
                                               }
                                           };
                    _nextPage.Visible = true;
                    break;

                case 3:
                    _page.Location = _bookLocation;
                    break;

                case 4:
                    // GMPL_4, the clip that flashes Record, is replayed only on the first page.
                    if (_currentPage == 1)
                    {
                        StateManager.WaitFor(AudioManager.Play(AUDIO["GMPL_4"]));
                    }
                    break;
                case 5:
                    _buttonPanel.Record.Ungray();
                    _buttonPanel.Record.Enable();

                    // GMPL_12 is what Listen replays while waiting for the first Record press.
                    AudioManager.SetLastInstruction( AUDIO[ "GMPL_12" ] );
                    EnableUserInput( 15000 );
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <see cref="I_R_S_RecordingTooShortDecodableRAR">
        ///     Sets up the state machine of the logic to be followed for when a reader & Scribe's recording time
        ///     is shorter than the duration of the text on a given page.
        /// </see>
        public override void RecordingTooShortDecodableRAR()
        {
            // Code path for a recording start. It locks the page, starts recording, and after a
            // word-based delay enables Stop under a maximum-length timer.
            switch( StateManager.Interaction )
            {

                case 0:
                    // Let's Go, audio, the page and input are all shut off while recording.
                    NavBar.DisableButton(NavBarButton.LetsGo, update: true);
                    AudioManager.InterruptAllAudio();
                    _page.Disable();
                    _page.UserCanFlip = false;
                    DisableUserInput();
                    // Playbacks restart at zero for each new recording.
                    _recordingPlaybacks = 0;
                    // The maximum length grows with the page; 10 words gives 8000 + 10*800 =
                    // 16000. The timer is created here but started only in step 3.
                    _maximumRecordingTimer = InitializeActivityTimer( 8000 + _wordsOnCurrentPage * 800, MaximumRecordingTimer );
                    break;

                case 1:
                    // Without recording permission the timer is discarded and LetsGo runs instead.
                    if( RecordingManager.HasPermission() )
                    {
                        // The raw name comes from CreateRawAudioName;
                        // StoreCurrentDecodablePageRecording and playback later use the same key.
                        RecordingManager.Start( CreateRawAudioName(_bookNumber, _currentPage) );
                        _buttonPanel.Disable();
                    }
                    else
                    {
                        _maximumRecordingTimer.Dispose();
                        LetsGo();
                    }
                    break;

                case 2:
                    // Stop stays unavailable for a minimum time; 10 words gives 1000 + 10*200 =
                    // 3000 before step 3.
                    StateManager.WaitFor(Delay(1000 + _wordsOnCurrentPage * 200));
                    break;

                case 3:
                    _buttonPanel.Stop.Ungray();
                    _buttonPanel.Stop.Enable();
                    // The maximum timer starts together with enabling Stop.
                    _maximumRecordingTimer.Start();
                    UserInput.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Timer expiry blocks input and then behaves exactly as a Stop press.
        /// </summary>
        private void MaximumRecordingTimer(object sender, ActivityTimerEventArgs args)
        {
            UserInput.Disable();
            StopOnButtonClickEvent( null, null );
        }

        private void StoreCurrentDecodablePageRecording()
        {
            // Page 0 is the cover and pages past _endPage are not stored.
            if (_page.PageNumber > 0)
            {
                if(_currentPage <= _endPage)
                {
                    // Raw audio is fetched by the raw key and stored under the display name from
                    // GetRecordingName.
                    RecordingInfo rec = new RecordingInfo
                        {
                            RawAudioData = RecordingManager.GetRawAudioData(CreateRawAudioName(_bookNumber,_currentPage)),
                            RecordingName = GetRecordingName(_bookNumber, _currentPage)
                        };
                    StoreRecordings(rec);
                    // Clears the raw audio reference from the info object once StoreRecordings
                    // returns.
                    rec.RawAudioData = null;
                }
            }
        }

        private string CreateRawAudioName(int bookNumber, int pageIndex)
        {
            // Plain digit concatenation: book 11, page 2 gives "112".
            return bookNumber.ToString() + pageIndex.ToString();
        }

        private string GetRecordingName(int bookNumber, int pageIndex)
        {
            const int LAB = 1;
            const int LAD = 2;
            const int ASH = 3;
            const int AFF = 4;
            const int ABOUT1 = 5;
            const int ABOUT2 = 6;
            const int ABOUT3 = 7;
            const int ABOUT4 = 8;
            const int ABOUT5 = 9;
            const int NOW = 10;

            int? storyNumber = null;
            // Maps the listed book numbers to story numbers 1 to 10; any other book gets no
            // number.
            switch(bookNumber )
            {
                case 11: storyNumber = LAB; break;
                case 16: storyNumber = LAD; break;
                case 28: storyNumber = ASH; break;
                case 29: storyNumber = AFF; break;
                case 21: storyNumber = ABOUT1; break;
                case 30: storyNumber = ABOUT2; break;
                case 31: storyNumber = ABOUT3; break;
                case 32: storyNumber = ABOUT4; break;
                case 33: storyNumber = ABOUT5; break;
                case 27: storyNumber = NOW; break;
            }

            string title;
            if(storyNumber.HasValue)
            {
                const string pre = "Repaso ";
                // Book 28, page 5 maps to story 3 and yields "Repaso 3[5]".
                title = string.Format(pre + "{0}[{1}]", storyNumber, pageIndex);
            }
            else
            {
                // Unmapped books, such as book 12 at page 4, yield "Repaso Unknown[4]".
                title = string.Format("Repaso Unknown[{0}]", pageIndex);
            }

            return title;
        }

        public override void RecordingTooLongDecodableRAR()
        {
            switch( StateManager.Interaction )
            {

                case 0:
                    // Each clip and its flashing handlers are added only once, so re-entering this
                    // state does not stack handlers.
                    if( !AUDIO.ContainsKey( "GMPL_7" ) )
                    {
                        AUDIO.Add( "GMPL_7", AudioType.Concurrent, true );
                        AUDIO[ "GMPL_7" ].Started += ( sender, args ) => _buttonPanel.Play.Button.StartFlashing();
                        AUDIO[ "GMPL_7" ].Stopped += ( sender, args ) => _buttonPanel.Play.Button.StopFlashing();
                    }

                    if( !AUDIO.ContainsKey( "GMPL_9" ) )
                    {
                        AUDIO.Add( "GMPL_9", AudioType.Concurrent, true );
                        AUDIO[ "GMPL_9" ].Started += ( sender, args ) => _buttonPanel.Record.Button.StartFlashing();
                        AUDIO[ "GMPL_9" ].Stopped += ( sender, args ) => _buttonPanel.Record.Button.StopFlashing();
                    }

                    if( !AUDIO.ContainsKey( "GMPL_10" ) )
                    {
                        AUDIO.Add( "GMPL_10", AudioType.Concurrent, true );
                    }

                    if( !AUDIO.ContainsKey( "GMPL_13" ) )
                    {
                        AUDIO.Add( "GMPL_13", AudioType.Concurrent, true );
                        AUDIO[ "GMPL_13" ].Started += ( sender, args ) => NavBar.StartFlashing( NavBarButton.LetsGo );
                        AUDIO[ "GMPL_13" ].Stopped += ( sender, args ) => NavBar.StopFlashing( NavBarButton.LetsGo );
                    }

                    break;

                case 1:
                    // The first recording on page 1, not yet played back, goes to
                    // MPL_R_STATE_RECORD_AFTER_INSTRUCTIONS. Otherwise Play is offered while
                    // playbacks are under 2.
                    if (_currentPage == 1 && _recordingPlaybacks == 0 && _recordingAttempts == 1)
                    {
                        StateManager.GoToState(MPL_R_STATE_RECORD_AFTER_INSTRUCTIONS);
                    }
                    else if(_recordingPlaybacks < 2)
                    {
                        AudioManager.SetLastInstruction(AUDIO["GMPL_7"]);
                        _buttonPanel.Play.Ungray();
                        _buttonPanel.Play.Enable();
                    }
                    // Input is enabled on every path through this step, including the branch that
                    // changes state.
                    EnableUserInput( 15000 );
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <see cref="I_R_S_RecordingJustRightDecodableRAR">
        ///     Sets up the state machine of the logic to be followed for when a reader & Scribe's recording time
        ///     and the duration of the text on the given page are equal.
        /// </see>
        public override void RecordingJustRightDecodableRAR()
        {
            switch( StateManager.Interaction )
            {
                case 0:
                    // Stops other audio and locks the panel and input so the playback is heard
                    // alone.
                    AudioManager.InterruptAllAudio();
                    _buttonPanel.Disable();
                    DisableUserInput();
                    break;

                case 1:
                    // Plays the page's recording by its raw key and waits; the count is
                    // incremented in the same step that starts playback.
                    StateManager.WaitFor(RecordingManager.PlayRecording(CreateRawAudioName(_bookNumber, _currentPage)));
                    _recordingPlaybacks++;
                    break;

                case 2:
                    // Record and Play are each re-offered only below two uses, so a page allows at
                    // most two recordings and two playbacks per recording.
                    if (_recordingAttempts < 2)
                    {
                        _buttonPanel.Record.Ungray();
                        _buttonPanel.Record.Enable();
                    }

                    if (_recordingPlaybacks < 2)
                    {
                        _buttonPanel.Play.Ungray();
                        _buttonPanel.Play.Enable();
                    }
                    
                    // Pages before the end allow flipping. The last page instead enables Let's Go,
                    // shows the nav bar if it is hidden, and queues GMPL_13.
                    if( _currentPage < _endPage )
                    {
                        _page.UserCanFlip = true;
                    }
                    else
                    {
                        _page.UserCanFlip = false;
                        NavBar.EnableButton(NavBarButton.LetsGo);
                        if( NavBar.IsShowing != true )
                        {
                            NavBar.LegacyShow();
                        }
                        _sequence = new AudioSequence();
                        _sequence.Audios.Add(AUDIO["GMPL_13"]);
                    }

                    break;

                case 3:
                    // The queue plays only when step 2 filled it, which happens on the last page.
                    if (_sequence != null && _sequence.Audios.Count > 0)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_sequence));
                    }
                    break;

                case 4:
                    // Sets what Listen replays: GMPL_13 on the last page, an empty clip on touch
                    // screens, otherwise GMPL_11.
                    if (_currentPage >= _endPage)
                    {
                        AudioManager.SetLastInstruction(AUDIO["GMPL_13"]);
                    }
                    else
                    {
                        if (IsTouchScreen)
                        {
                            SlideFingerIcon();
                            AudioManager.SetLastInstruction(InitializeAudio("emptyaudio", AudioType.Interrupt));
                        }
                        else
                        {
                            AudioManager.SetLastInstruction(AUDIO["GMPL_11"]);
                        }
                    }
                    // The queue is cleared so the next handler does not replay it.
                    _sequence = null;
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <see cref="I_R_S_RecordInstructionDecodableRAR">
        ///     Sets up the state machine of the logic to be followed for when a reader & Scribe is reminded of
        ///     how the buttons work.
        /// </see>
        public override void RecordInstructionDecodableRAR()
        {
            // Builds a reminder from the current counts, plays it, and then re-enables input.
            switch( StateManager.Interaction )
            {
                case 0:
                    UserInput.Disable();
                    _sequence = new AudioSequence();
                    // Example with 1 attempt and 1 playback on a middle page: GMPL_7, GMPL_9,
                    // GMPL_10, GMPL_11 with Play, Record and flipping enabled. With 2 attempts the
                    // queue is GMPL_7, GMPL_10, GMPL_11 with Record grayed.
                    if( _recordingPlaybacks < 2 )
                    {
                        _buttonPanel.Play.Ungray();
                        _buttonPanel.Play.Enable();
                        _sequence.Audios.Add( AUDIO[ "GMPL_7" ] );
                        if( _recordingAttempts >= 2 && _recordingPlaybacks > 0 )
                        {
                            _sequence.Audios.Add( AUDIO[ "GMPL_10" ] );
                        }
                    }
                    else
                    {
                        _buttonPanel.Play.Gray();
                        _buttonPanel.Play.Disable();
                    }

                    // Record is offered only after at least one playback and fewer than two
                    // attempts.
                    if( _recordingAttempts < 2 && _recordingPlaybacks > 0)
                    {
                        _buttonPanel.Record.Ungray();
                        _buttonPanel.Record.Enable();
                        _sequence.Audios.Add( AUDIO[ "GMPL_9" ] );
                        _sequence.Audios.Add( AUDIO[ "GMPL_10" ] );
                    }
                    else
                    {
                        _buttonPanel.Record.Gray();
                        _buttonPanel.Record.Disable();
                    }

                    // Until the recording has been played back once, neither flipping nor Let's Go
                    // is offered.
                    if( _recordingPlaybacks > 0 )
                    {
                        if( _currentPage < _endPage )
                        {
                            _page.UserCanFlip = true;
                            _sequence.Audios.Add( AUDIO[ "GMPL_11" ] );
                        }
                        else
                        {
                            _page.UserCanFlip = false;
                            NavBar.EnableButton(NavBarButton.LetsGo);
                            if( NavBar.IsShowing != true )
                            {
                                NavBar.LegacyShow();
                            }
                            _sequence.Audios.Add( AUDIO[ "GMPL_13" ] );
                        }
                    }
                    break;

                case 1:
                    StateManager.WaitFor( AudioManager.PlayInstruction( _sequence ) );
                    break;

                case 2:
                    _sequence = null;
                    UserInput.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void StopOnButtonClickEvent(object sender, EventArgs eventArgs)
        {
            // Shared by the Stop button and the timer: it ends the recording and counts the
            // attempt. The timer is disposed, so each recording gets a fresh one.
            RecordingManager.Stop();
            _recordingAttempts++;
            _buttonPanel.Disable();
            _maximumRecordingTimer.Stop();
            _maximumRecordingTimer.Dispose();
            StateManager.GoToState( MPL_R_STATE_RECORD_FINISHED );
        }

        #endregion Record Decodable Books

        #endregion ENDof Record Activity
    }
}
