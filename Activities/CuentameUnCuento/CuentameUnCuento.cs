/*
 * Runs a Spanish storybook activity on top of the ListenToAStory base, using that base's media set
 * and page-flipping machinery. Init picks the book from DataSet, loads lookup data for data sets
 * 22 and up, and sets the start and end pages. Each page's layout arrives as an XML string from
 * CuentameUnCuentoDataBook, and InitPageView turns its rollover entries into tinted, clickable
 * graphics with audio. Intro, WordClicked and LetsGo are state-machine steps keyed on
 * StateManager.Interaction: earlier cases load media and later cases play it. The _audio and
 * _graph dictionaries cache media by name across the cover, the pages and word clicks, while
 * _timesBookPlayed and playedTwice decide whether a finished book is reread or moves on to
 * LetsGoState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Imagine.Activities;
using Imagine.Activities.Book;
using Imagine.Activities.ListenToAStory;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.CuentameUnCuento
{
    /// <summary>
    /// The user explores a storybook by reading it or listening to the pages one at a time.
    /// </summary>
    [ActivityVisibilityAttribute(ReleaseLevel.Activity, ReleaseVisibility.Hidden)]
    [ActivitySequenceNameAttribute("CuéntameUnCuento")]
    [ProductFeature(Product.IL2)]
    public class CuentameUnCuento : ListenToAStory.ListenToAStory
    {
        /// <summary>
        /// Lookup-table data for the current book, loaded only when DataSet is 22 or more and left
        /// null otherwise.
        /// </summary>
        private CuentameUnCuentoData _dataFromLUT;
        /// <summary>
        /// Media name of the last clicked word's audio, after the data-set-specific renames in
        /// WordClicked.
        /// </summary>
        private string _audioName;
        /// <summary>
        /// Key for the clicked word's audio in _audio; it gets a trailing "*" when it matches a
        /// rollover audio name, so the word and the rollover keep separate entries.
        /// </summary>
        private string _wordDictionaryName;
        /// <summary>
        /// Set by the first BookDone after it plays the move-on sequence; any later BookDone goes
        /// straight to LetsGoState.
        /// </summary>
        private bool playedTwice;
        /// <summary>
        /// Audio names of the rollovers parsed by InitPageView, appended each time a page view is
        /// built, so the list can hold duplicates.
        /// </summary>
        private List<string> _rolloverAudios;
        #region Activity Methods + Interactions

        #region Initialization
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependencies">The injected dependencies for this activity.</param>
        /// <param name="dateTime">Allows time-related functions to be stopped and started during an activity.</param>
        public CuentameUnCuento(ActivityDependencies dependencies, IDateTime dateTime)
            : base(dependencies, dateTime)
        {
            // Makes the state manager wait until the ListenToAStory media set has been added, so
            // the base activity's media is available before any state runs.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("ListenToAStory", true));
            _dateTime = dateTime;
            _pages = new List<FlippablePage>();
        }

        /// <summary>
        /// Left empty because Init loads this activity's data through CuentameUnCuentoDataProvider
        /// instead.
        /// </summary>
        protected override void GetDatasetDataUsingDataProvider()
        {

        }

        protected override void Init()
        {
            base.Init();
            // The caches and the rollover list are rebuilt on every Init, after base.Init, and the
            // cover and page setup methods then fill them by name.
            _audio = new Dictionary<string, IAudio>();
            _graph = new Dictionary<string, IGraphic>();
            _rolloverAudios = new List<string>();
            // The DataSet number also serves as the book number passed to
            // CuentameUnCuentoDataBook.
            _bookNumber = DataSet;

            if (DataSet >= 22) //we don't have the data in the LUT for pages not created with spanish authoring tools flow
                _dataFromLUT =
                    new CuentameUnCuentoDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            // The page comes from the "StartPage" activity setting, which defaults to "1";
            // int.Parse throws if the setting is not an integer.
            int startPageIndex = int.Parse(GetActivitySpecific("StartPage", "1"));
            _currentPageIndex = startPageIndex;
            // Must come after _dataFromLUT and _bookNumber are set, because GetEndPageIndex reads
            // both.
            GetEndPageIndex();
        }

        /// <summary>
        /// Initializes media for the introduction.
        /// </summary>
        public override void Intro()
        {
            // Interaction 0 resets the reading counters and loads the turn-page audio and the
            // corner and swipe graphics. Interaction 1 hides the corner highlight at (689, 0)
            // above other sprites, signals that loading is done and jumps to SetupFirstPageState.
            // Any later interaction repeats.
            switch (StateManager.Interaction)
            {
                case (0):
                    _isStandAlone = true;
                    _timesBookPlayed = 0;
                    _playSequenceIntroInstructions = false;
                    _showSequenceHelpPage = false;
                    _comprehensionTimesThrough = 1;
                    _animationTimesThrough = 0;

                    _turnPage = InitializeAudio("LTAS_turn_page", AudioType.Instruction);

                    _cornerHighlight = InitializeGraphic("cornerHighlight");
                    _fingerSwipe = InitializeGraphic("finger_swipe");
                    break;
                case (1):
                    _cornerHighlight.ZIndex = 999;
                    _cornerHighlight.Location = new Point(689, 0);
                    _cornerHighlight.Visible = false;
                    _state1LoadingComplete.Set();
                    StateManager.GoToState(SetupFirstPageState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region Common Methods
        #endregion

        #endregion

        #region Interactions

        /// <summary>
        /// Play more of a hilighted word's speech if it is clicked
        /// </summary>
        public override void WordClicked()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    // Interaction 0 resolves and caches the word's audio, and interaction 1 plays
                    // it. Caching is split from playback so loading finishes before
                    // AudioManager.Play runs.
                    _audioName = ConvertWordToAudioName(_lastClickedWord);
                    _wordDictionaryName = _audioName;
                    // Example: if a page rollover uses audio "sol" and the word "sol" is clicked,
                    // the key becomes "sol*" and the media name stays "sol".
                    if (_rolloverAudios.Contains(_wordDictionaryName))
                        _wordDictionaryName += "*";
                    // In data sets 15 and 14 some words map to one combined audio; for example,
                    // clicking "picchu" in data set 14 loads "Machu_Picchu". The dictionary key
                    // keeps the original word.
                    if (DataSet == 15)
                    {
                        if (_audioName == "habana")
                            _audioName = "La_Habana";
                    }
                    else if (DataSet == 14)
                    {
                        if (_audioName == "machu" || _audioName == "picchu")
                            _audioName = "Machu_Picchu";
                    }
                    // The audio is initialized only once per key, and later clicks reuse the
                    // cached IAudio; an empty key is never added.
                    if (!string.IsNullOrEmpty(_wordDictionaryName)
                        && !_audio.ContainsKey(_wordDictionaryName))
                        _audio.Add(_wordDictionaryName,
                            InitializeAudio(_audioName, AudioType.Rollover));
                    break;
                case (1):
                    // If nothing was cached under the key, nothing plays and no handlers are
                    // attached.
                    if (_audio.TryGetValue(_wordDictionaryName, out _wordAudio))
                    {
                        _wordAudio.Started += WordAudioStarted;
                        _wordAudio.Stopped += WordAudioStopped;
                        AudioManager.Play(_wordAudio);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        #endregion
        #region Interaction Method
        /// <summary>
        /// Interaction 0 hides and disables the nav bar controls, builds the CUC_lets_go sequence
        /// with highlight handlers, then waits through Delay(500). Interaction 1 plays the sequence
        /// and waits for it to end. Interaction 2 calls EnableUserInput with 15000.
        /// </summary>
        public override void LetsGo()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    NavBar.EnableButton(NavBarButton.RepeatInstructions, false);
                    NavBar.LegacyShow(false);
                    _letsGo = new AudioSequence(InitializeAudio("CUC_lets_go", AudioType.Instruction));
                    _letsGo.Started += (s, e) =>
                    {
                        NavBar.Highlight(NavBarButton.RepeatInstructions);
                    };
                    _letsGo.Stopped += (s, e) =>
                    {
                        NavBar.Unhighlight(NavBarButton.RepeatInstructions);
                    };
                    StateManager.WaitFor(Delay(500));
                    break;
                case (1):
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    break;
                case (2):
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        #region Event Handler Methods

        /// <summary>
        /// Highlight 'RepeatInstructions' button when "lets_go" audio starts
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // The name check also highlights the button when CUC_lets_go plays inside another
            // sequence, such as the one SetUpEndingAudioSequence appends to _moveOnSequence, where
            // no Started handler is attached.
            if (e.AudioRecord.Name == "CUC_lets_go")
                NavBar.Highlight(NavBarButton.RepeatInstructions);
            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// Unhighlight 'RepeatInstructions' button when "lets_go" audio stops
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "CUC_lets_go")
                NavBar.Unhighlight(NavBarButton.RepeatInstructions);
            base.AudioManager_AudioStopped(sender, e);
        }
        /// <summary>
        /// timeout for interactivity
        /// </summary>
        protected override void ThisActivityTimeOut()
        {
            // Once the book is finished, a timeout replays the move-on sequence; before that it
            // prompts a page turn.
            if (_finishingBook)
                AudioManager.PlayInstruction(_moveOnSequence);
            else
                PromptTurnPage();
        }

        /// <summary>
        /// Read page aloud if user is in interactive reading mode and clicks the read button
        /// </summary>
        public override void OnListenButton()
        {
            int state = StateManager.State;
            if (state == 10)
            {
                NavBar.Highlight(NavBarButton.ListenPage);
            }
            // The page reads aloud only in the three reading states and only while the book is not
            // finishing. In those states a finished book does nothing; every other case replays
            // the last instruction.
            if (_page != null)
            {
                if (StateManager.State == SetupFirstPageState
                || StateManager.State == ReadingThroughTheBookState
                || StateManager.State == WordClickedState)
                {
                    if (!_finishingBook)
                        _page.Read();
                    return;
                }
            }
            AudioManager.ReplayLastInstruction();
        }

        #endregion

        #region Activity Methods

        protected override void SetUpEndingAudioSequence()
        {
            // First reading (_timesBookPlayed 0): the sequence becomes CUC_move_on, CUC_or,
            // CUC_lets_go, with MoveOn highlighted during CUC_move_on. Later readings: it holds
            // only CUC_lets_go.
            IAudio target;
            if (_timesBookPlayed < 1)
            {
                target = InitializeAudio("CUC_move_on", AudioType.Instruction);
                target.Started += (s, e) =>
                    {
                        NavBar.Highlight(NavBarButton.MoveOn);
                    };
                target.Stopped += (s, e) =>
                    {
                        NavBar.Unhighlight(NavBarButton.MoveOn);
                    };
            }
            else
                target = InitializeAudio("CUC_lets_go", AudioType.Instruction);
            SetUpPrinting(target);
            // Runs after SetUpPrinting because that call creates the _moveOnSequence being
            // appended to.
            if (_timesBookPlayed < 1)
                _moveOnSequence.Audios.Add(InitializeAudio("CUC_lets_go", AudioType.Instruction));
        }

        /// <summary>
        /// Skips the base class's animation or comprehension check and simply moves on to the next
        /// interaction.
        /// </summary>
        protected override void CheckIfAnimationOrComprehensionDataSet()
        {
            StateManager.GoToNextInteraction();
        }

        #region Highlight Words
        protected override void WordAudioStopped(object sender, AudioEventArgs args)
        {
            // Undoes exactly what WordAudioStarted highlighted for the same word, page and data
            // set, so the extra highlight does not outlast the audio.
            if (DataSet == 15)
            {
                if (_lastClickedWord == "habana")
                {
                    // Passes index 1 on pages 2 and 3 and index 2 on page 5, matching
                    // WordAudioStarted.
                    if (_currentPageIndex == 2
                        || _currentPageIndex == 3)
                        _page.UnHighlightText("la", 1);
                    else if (_currentPageIndex == 5)
                        _page.UnHighlightText("la", 2);
                }
            }
            else if (DataSet == 14)
            {
                if (_lastClickedWord == "machu" || _lastClickedWord == "picchu")
                {
                    _page.UnHighlightText("machu", 1);
                    _page.UnHighlightText("picchu", 1);
                }
            }
            base.WordAudioStopped(sender, args);
        }

        /// <summary>
        /// For the words with combined audio, highlights the companion text as well: "la" alongside
        /// "habana" in data set 15, and both "machu" and "picchu" in data set 14. Base highlighting
        /// follows.
        /// </summary>
        protected override void WordAudioStarted(object sender, AudioEventArgs args)
        {
            if (DataSet == 15)
            {
                if (_lastClickedWord == "habana")
                {
                    if (_currentPageIndex == 2
                        || _currentPageIndex == 3)
                        _page.HighlightText("la", 1);
                    else if (_currentPageIndex == 5)
                        _page.HighlightText("la", 2);
                }
            }
            else if (DataSet == 14)
            {
                if (_lastClickedWord == "machu" || _lastClickedWord == "picchu")
                {
                    _page.HighlightText("machu", 1);
                    _page.HighlightText("picchu", 1);
                }
            }
            base.WordAudioStarted(sender, args);
        }
        #endregion

        /// <summary>
        /// After the first reading, goes back to the first page for a reread. After the second,
        /// cleans up the book and goes to LetsGo. Any other count leaves the state unchanged.
        /// </summary>
        protected override void MoveOnForBookState301()
        {
            if (_timesBookPlayed == 1)
                StateManager.GoToState(SetupFirstPageState);
            else if (_timesBookPlayed == 2)
            {
                CleanUpBook();
                StateManager.GoToState(LetsGoState);
            }
        }

        /// <summary>
        /// Called when the last page is done. The first call stops page flipping, hides the nav bar
        /// controls and waits on the move-on sequence. Because playedTwice is then set, any later
        /// call goes directly to LetsGoState.
        /// </summary>
        protected override void BookDone()
        {
            _page.Enable();
            _finishingBook = true;
            _timesBookPlayed++;

            DisableUserInput(false);

            if (playedTwice)
            {
                StateManager.GoToState(LetsGoState);
            }
            else
            {
                _page.UserCanFlip = false;
                if (_timesBookPlayed < 2)
                {
                    //show reread button, leave it there after it's pressed
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                }
                NavBar.EnableButton(NavBarButton.RepeatInstructions, false);
                NavBar.LegacyShow(false);
                StateManager.WaitFor(AudioManager.PlayInstruction(_moveOnSequence));
                playedTwice = true;
            }
        }

        /// <summary>
        /// CUC_or is added after the target only on the first reading, which gives two choices;
        /// later readings get the target alone.
        /// </summary>
        protected override void SetUpPrinting(IAudio target)
        {
            if (_timesBookPlayed < 1)
            {
                _moveOnSequence = InitializeAudioSequence(target, InitializeAudio("CUC_or", AudioType.Instruction));
            }
            else
            {
                _moveOnSequence = InitializeAudioSequence(target);
            }
        }

        #region Cover Methods

        /// <summary>
        /// Illustrator media is optional. The graphics are checked in the media set and the audio
        /// by a Spanish AudioLookup, so either can be absent.
        /// </summary>
        protected override void InitializeCoverMedia()
        {
            _pageSprite = InitializePageSprite("cover", null, true);
            _graph.Add("title", InitializeGraphic("title"));
            _graph.Add("title_hi", InitializeGraphic("title_hi"));
            _graph.Add("author", InitializeGraphic("author"));
            _graph.Add("author_hi", InitializeGraphic("author_hi"));

            if (this.MediaSet.Graphics.ContainsKey("illustrator"))
            {
                _graph.Add("illustrator", this.InitializeGraphic("illustrator"));
                _graph.Add("illustrator_hi", this.InitializeGraphic("illustrator_hi"));
            }
            _audio.Add("title", InitializeAudio("title", AudioType.Rollover));
            _audio.Add("author", InitializeAudio("author", AudioType.Instruction));
            if (this.MediaSet.Audios.ContainsKey(new AudioLookup("illustrator", Language.Spanish)))
                _audio.Add("illustrator", InitializeAudio("illustrator", AudioType.Rollover));
        }

        protected override List<IReadable> SetUpCoverReadablePageElements()
        {
            // Ratio of 800 to the cover sprite's width, passed to every readable element on the
            // cover.
            double scale = 800 / _pageSprite.Width;
            // The author element gets a sequence from InitializeAudioSequence, while the title
            // element wraps its audio in a plain AudioSequence.
            AudioSequence titleSeq = InitializeAudioSequence(
                                    _audio["author"]);
            List<IReadable> printables = new List<IReadable>()
            {
                new ReadableGraphicPageElement(this,
                                       new AudioSequence(_audio["title"]),
                                       _graph["title"], scale, _graph["title_hi"]),
                                       
                new ReadableGraphicPageElement(this,
                                        titleSeq,
                                       _graph["author"], scale, _graph["author_hi"])
            };
            AudioSequence illustratorSeq;
            // The illustrator element is added only when both its audio and its graphic were
            // loaded.
            if (_audio.ContainsKey("illustrator") && _graph.ContainsKey("illustrator"))
            {
                illustratorSeq = InitializeAudioSequence
                (_audio["illustrator"]);
                printables.Add(new ReadableGraphicPageElement(this,
                                                            illustratorSeq,
                                                            _graph["illustrator"],
                                                            scale, _graph["illustrator_hi"]));
            }
            return printables;
        }
        #endregion
        #region Read Book Methods
        protected override void GetEndPageIndex()
        {
            // From data set 22, the page count of the lookup data is the end index; otherwise, or
            // when that data is null, CuentameUnCuentoDataBook supplies it from the book number.
            if (DataSet >= 22
                && _dataFromLUT != null)
                _endPageIndex = _dataFromLUT.Pages.Count;
            else
                _endPageIndex =
                CuentameUnCuentoDataBook.DetermineEndPageIndex(_bookNumber);
        }

        /// <summary>
        /// Left empty; page text comes from the XML that InitPageView parses.
        /// </summary>
        protected override void GetPhrases()
        {

        }

        protected override Imagine.Activities.Book.Models.PageModel InitPageModelAndBackground(int pageNumber, int bookNumber = 0, IPageSprite background = null)
        {
            // A bookNumber of 0 means the current book.
            if (bookNumber == 0)
                bookNumber = _bookNumber;
            string xmString = CuentameUnCuentoDataBook.GetPageTextProperties(bookNumber, pageNumber, _dataFromLUT);
            return InitPageModelAndBackground(xmString, background);
        }

        protected override FlippablePage InitPageView(string xmlString, Imagine.Activities.Book.Models.PageModel pageModel)
        {
            // Expects a <page> root whose optional <rollovers> holds <rollover> elements with
            // <graphicname>, <location> and <audioname> children. A missing <rollovers> yields an
            // empty list, and a missing child element throws on .Value.
            XElement page = XElement.Load(System.Xml.XmlReader.Create(new System.IO.StringReader(xmlString)));
            XElement rollovers = page.Element("rollovers");
            IEnumerable<XElement> rolloverElements;
            if (rollovers != null)
                rolloverElements = rollovers.Elements("rollover");
            else
                rolloverElements =
                    new List<XElement>();
            List<PageElement> pageElements = new List<PageElement>();
            double scale = 800 / _pageSprite.Width;
            foreach (XElement rolloverElement in rolloverElements)
            {
                var graphicName = rolloverElement.Element("graphicname").Value;
                // An existing entry is replaced by a fresh graphic, so rebuilding a page never
                // reuses the previous instance.
                if (!_graph.ContainsKey(graphicName))
                    _graph.Add(graphicName, InitializeGraphic(graphicName, null, true));
                else
                {
                    _graph.Remove(graphicName);
                    _graph.Add(graphicName, InitializeGraphic(graphicName, null, true));
                }
                var tintEffect = new TintEffect()
                    {
                        TintColor = Colors.Yellow,
                    };
                _graph[graphicName].HighlightEffect = tintEffect;
                // Location is "x, y"; for example, "120, 45" splits into "120" and " 45", and
                // Double.Parse accepts the leading space. A value without a comma throws on index
                // 1.
                var location = rolloverElement.Element("location").Value;
                var xString = location.Split(new char[] { ',' })[0];
                var yString = location.Split(new char[] { ',' })[1];
                _graph[graphicName].Location = new Point(
                    Double.Parse(xString),
                    Double.Parse(yString));
                var audioName = rolloverElement.Element("audioname").Value;
                _rolloverAudios.Add(audioName);

                // Same replace-on-rebuild rule as for the graphic: each build gets a freshly
                // initialized Rollover audio.
                if (!_audio.ContainsKey(audioName))
                    _audio.Add(audioName, InitializeAudio(audioName, AudioType.Rollover));
                else
                {
                    _audio.Remove(audioName);
                    _audio.Add(audioName, InitializeAudio(audioName, AudioType.Rollover));
                }
                _graph[graphicName].Effect = new PageEffect();
                pageElements.Add(new ReadableGraphicPageElement(this,
                                    new AudioSequence(
                                        _audio[audioName]),
                                        _graph[graphicName], scale));
            }
            // The page combines the page model's text elements, built with Rollover audio for the
            // current book, and the rollover graphics parsed above. Every view built is also kept
            // in _pages.
            FlippablePage returnPage =
            new FlippablePage(this, _dateTime, pageModel.Number, _pageSprite,
                        (pageModel.GetPageElements(_bookNumber, null, Imagine.Interface.Enum.AudioType.Rollover)).Cast<IReadable>().ToList(), pageElements);
            _pages.Add(returnPage);
            return returnPage;
        }

        /// <summary>
        /// Fetches the XML for the model's page number in the current book, then delegates to the
        /// overload that parses it.
        /// </summary>
        protected override FlippablePage InitPageView(Imagine.Activities.Book.Models.PageModel pageModel)
        {
            string xmlString = CuentameUnCuentoDataBook.GetPageTextProperties(_bookNumber, pageModel.Number, _dataFromLUT);
            return InitPageView(xmlString, pageModel);
        }

        protected override void PlaceCoverGraphics()
        {
            _pageSprite.Location = Point.Origin;
            // From data set 22, the title, author and illustrator positions come from the lookup
            // data. Earlier books use CuentameUnCuentoDataBook's table, where index 0 is the title
            // and index 1 the author, and the illustrator graphic is not positioned.
            if (DataSet >= 22)
            {
                _graph["title"].Location = _dataFromLUT.TitlePage.TitleLocation;
                _graph["author"].Location = _dataFromLUT.TitlePage.AuthorLocation;
                if (_graph.ContainsKey("illustrator"))
                    _graph["illustrator"].Location = _dataFromLUT.TitlePage.IllustratorLocation;
            }
            else
            {
                _graph["title"].Location =
                    CuentameUnCuentoDataBook.GetCoverItemLocs(DataSet)[0];
                _graph["author"].Location =
                    CuentameUnCuentoDataBook.GetCoverItemLocs(DataSet)[1];
            }
        }
        #endregion

        #endregion

        #endregion

    }
}
