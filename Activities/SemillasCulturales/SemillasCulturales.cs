/*
 * Runs a three-page picture-reading activity as a state machine with four states: Intro, Page,
 * ClickedImage and Finished. Each state method switches on StateManager.Interaction, and each case
 * is one step of that state. _timesThrough selects the current page, and _mediaIndex selects the
 * three PageData entries that become that page's clickable pictures. Pressing a picture sets the
 * page text and audio and enters ClickedImage, which reads the text aloud with cue-point word
 * highlighting. When every picture on a page has been clicked, the Move-On button returns to
 * Page_State for the next page. After the third page, the activity goes to Finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SemillasCulturales
{

    [ProductFeature(Product.ILIT)]
    [ActivityVisibility(ReleaseLevel.Released)]
    public class SemillasCulturales : Activity
    {
        // activity specific variable
        private SemillasCulturalesDatasetData _data;
        /// <summary>
        /// Per-page graphics are stored here and then gathered into the lists below. The background
        /// and text-box lists are indexed by _timesThrough, and the clickable lists by position on
        /// the page.
        /// </summary>
        private IGraphic _backgroundGraphic1, _backgroundGraphic2, _backgroundGraphic3;
        private IGraphic _clickableGraphic1, _clickableGraphic2, _clickableGraphic3;
        private IGraphic _clickableHi1, _clickableHi2, _clickableHi3;
        private IGraphic _clickableDim1, _clickableDim2, _clickableDim3;

        private IGraphic _textBoxGraphic1, _textBoxGraphic2, _textBoxGraphic3;
        private IText _pageText;
        private IVideo _introVideo;
        private IAudio _introAudio;
        private IAudio _transAudio1;
        private IAudio _transAudio2;
        private IAudio _goodbyeAudio;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _textAudio;

        private List<IGraphic> _backgroundList;
        private List<IGraphic> _clickableList;
        /// <summary>
        /// Returns the live list instance, which InitializePageElements replaces on each page.
        /// </summary>
        protected List<IGraphic> test_clickableList
        {
            get { return _clickableList; }
        }
        private List<IGraphic> _clickablesHighlight;
        private List<IGraphic> _clickableDimList;
        private List<IGraphic> _textBoxGraphicList;
        /// <summary>
        /// Screen positions parsed from ImageLocation. Page_State assigns them to _clickableList by
        /// matching index.
        /// </summary>
        private List<Point> _clickableLocation;

        /// <summary>
        /// Index of the current page, from 0 to 2. It is incremented in Clicked_Image step 5 once
        /// every picture on the page has been clicked.
        /// </summary>
        private int _timesThrough;
        /// <summary>
        /// Offset into PageData of the current page's first picture. Page_State step 6 adds 3, so
        /// page 0 uses entries 0–2 and page 1 uses entries 3–5.
        /// </summary>
        private int _mediaIndex = 0;
        private int _clickedIndex;
        /// <summary>
        /// Number of pictures clicked on the current page. When it exceeds _clickableList.Count -
        /// 1, the page is complete.
        /// </summary>
        private int _numClicked;
        /// <summary>
        /// Start position for the cue-word search in the page text. It is reset on each click.
        /// </summary>
        private int _highlightIndex = 0;
        private string _pageTextString;
        private string _pageAudio;
        /// <summary>
        /// Counts how many times each cue word has been spoken so far. The count is passed to
        /// HighlightText as the occurrence to highlight.
        /// </summary>
        private Dictionary<string, int> _wordIndex;
        private IActivityTimer _flashTimer;
        /// <summary>
        /// Milliseconds after which the flash timer's callback stops the blinking highlights.
        /// </summary>
        private const int FlashingTime = 5000;
        private const int PageFontSize = 20;
        private readonly SemillasCulturalesDataProvider _dataProvider;

        // Define States for the activity, each method represents a state when the activity runs

        /// <summary>
        /// State names and enum
        /// </summary>
        protected const int IntroState = 1;
        protected const int PageState = 2;
        protected const int ClickedImage = 3;
        protected const int FinishedState = 4;

        public SemillasCulturales(ActivityDependencies dependencies) : base(dependencies)
        {
            // The provider reads from the base activity's DynamicDataProvider.
            _dataProvider = new SemillasCulturalesDataProvider(DynamicDataProvider);
        }

        #region Init

        /// <summary>
        /// Init method is used to initialize objects and variables used in the activity.
        /// </summary>
        protected override void Init()
        {
            // Loads Data from JSON file
            _data = _dataProvider.GetDatasetData(DataSet);

            // clear our list
            _clickableLocation = new List<Point>();

            //clear dict
            _wordIndex = new Dictionary<string, int>();

        }
        #endregion

        #region States

        /// <summary>
        /// The initial state in the activity. 
        /// Initializes media including Graphic, Audio, Video, Text and sets its properties.
        /// Then moves on to the page state.
        /// </summary>
        [State(IntroState)]
        public void Intro_State()
        {
            // Each case is one interaction step. Steps that call StateManager.WaitFor pass it the
            // media or delay to wait on.
            switch (StateManager.Interaction)
            {
                case 0:
                    // The video is created here but is only positioned and played in step 1.
                    _introVideo = InitializeVideo("intro_vid");
                    break;

                case 1:
                    _introAudio = InitializeAudio("intro");
                    _transAudio1 = InitializeAudio("trans1");
                    _transAudio2 = InitializeAudio("trans2");
                    _instruct1 = InitializeAudio("_instruct1");
                    _instruct2 = InitializeAudio("_instruct2");
                    _instruct3 = InitializeAudio("_instruct3");
                    // Backgrounds and text boxes for all three pages are created once here.
                    // Page_State then indexes them by _timesThrough.
                    InitializeBackgrounds();
                    // A single text object is reused for every page and is repositioned in
                    // Page_State step 0.
                    _pageText = InitializeText("");


                    _introVideo.Location = Point.Origin;
                    _introVideo.Visible = true;
                    // The timer is created here but is not started until a page begins blinking
                    // its highlights.
                    _flashTimer = InitializeActivityTimer(FlashingTime, HighlightEvents);

                    StateManager.WaitFor(_introVideo.Play());

                    break;
                case 2:
                    StateManager.GoToState(PageState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(PageState)]
        public void Page_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    // Stop is called only on a timer that has been started, because the timer is
                    // not running on the first pass.
                    if (_flashTimer.HasStartBeenCalled) { _flashTimer.Stop(); }

                    //Disable NavBar
                    if(NavBar.IsButtonEnabled(NavBarButton.MoveOn))
                    {
                        // Clicked_Image left Move-On flashing to advance the page, so it is
                        // switched off again here.
                        NavBar.StopFlashing(NavBarButton.MoveOn);
                        NavBar.DisableButton(NavBarButton.MoveOn);
                    }

                    _numClicked = 0;

                    //position page offscreen
                    _backgroundList[_timesThrough].Location = new Point(800, 0);
                    // The new page starts off-screen at x=800 and above the previous page, so it
                    // slides over it in step 1. Step 2 lowers its ZIndex back to 0.
                    _backgroundList[_timesThrough].ZIndex = 1;

                    //position page text
                    _pageText.SetText("");    
                    // Text position and size come from static lookups keyed by dataset and page
                    // index.
                    _pageText.Location = SemillasCulturalesDataProvider.GetTextPosition(DataSet, _timesThrough);
                    _pageText.Width = SemillasCulturalesDataProvider.GetTextWidth(DataSet, _timesThrough);
                    _pageText.Height = SemillasCulturalesDataProvider.GetTextHeight(DataSet, _timesThrough);
                    _pageText.TextAlignment = TextAlignment.Left;
                    _pageText.VerticalContentAlignment = VerticalContentAlignment.Top;
                    _pageText.FontSize = PageFontSize;
                    // The text stays invisible until a click fades it in.
                    _pageText.Opacity = 0;

                    StateManager.WaitFor(Delay(500));
                    break;

                case 1:
                    // Slides the page in from the right over 1000 ms.
                    StateManager.WaitFor(_backgroundList[_timesThrough].MoveTo(Point.Origin, 1000,EaseType.Linear));
                    break;

                case 2:
                    // After the new page covers the old one, the previous page's text box is
                    // hidden and its pictures are disposed. For example, with _timesThrough=1 the
                    // text box at index 0 is hidden.
                    if(_timesThrough > 0) {
                        _textBoxGraphicList[_timesThrough-1].Visible = false;
                        DisposePageElements();
                    }

                    _backgroundList[_timesThrough].ZIndex = 0;
                    break;

                case 3:
                    InitializePageElements();

                    break;

                case 4:
                    // _clickableLocation needs at least as many entries as _clickableList.
                    // Otherwise the indexer throws.
                    for (int i = 0; i < _clickableList.Count; i++)
                         {
                         _clickableList[i].Location = _clickableLocation[i];
                        }


                    // Opacity 1 marks a highlight as still eligible for StartHighlighting and
                    // StopHighlighting. Clicked pictures are later set to 0.
                    foreach (IGraphic a in _clickablesHighlight)
                    {
                        a.Location = Point.Origin;
                        a.Visible = false;
                        a.Opacity = 1.0;
                    }

                    foreach (IGraphic a in _clickableDimList)
                    {
                        a.Location = Point.Origin;
                        a.Visible = false;
                    }

                    // On the first page only, the intro video is released and the intro audio
                    // plays.
                    if (_timesThrough == 0)
                    {
                        _introVideo.Dispose();
                        StateManager.WaitFor(AudioManager.Play(_introAudio));

                    }
                    break;


                case 5:

                    // On the first page, blinking is started by AudioManager_AudioStarted when
                    // _instruct1 plays. On later pages, blinking starts directly, and the flash
                    // timer stops it after FlashingTime.
                    if (_timesThrough == 0) //Read full sentences on first pass
                    {
                        AudioManager.PlayInstruction(_instruct1);
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(_instruct2);
                        StartHighlighting();              

                        if (_flashTimer.HasStartBeenCalled) { _flashTimer.Restart(); }
                        else { _flashTimer.Start(); }
                    }

                    break;


                case 6:
                    // These are the pictures created in step 3 for this page.
                    foreach (var a in _clickableList)
                    {
                        a.Pressed += ImagePressed;
                        a.Enable();
                    }

                    // Advanced only after this page's pictures are built, so the next page reads
                    // the following three entries.
                    _mediaIndex = _mediaIndex + 3;

                    break;


                case 7:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        [State(ClickedImage)]
        public void Clicked_Image()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    DisableUserInput();
                    AudioManager.SetLastInstruction(_instruct2);
                    // The click is counted first because steps 3–5 compare this count against the
                    // page's picture count.
                    _numClicked++;
                    _highlightIndex = 0;
                    // Cue-word tracking restarts for the new audio, so highlighting searches from
                    // the start of the text.
                    _wordIndex.Clear();

                    AudioManager.InterruptAudio();
                    if (_flashTimer.HasStartBeenCalled) { _flashTimer.Stop(); }

                    // All blinking stops, and then only the pressed picture's highlight is shown.
                    StopHighlighting();
                    _clickablesHighlight[_clickedIndex].Visible = true; //Need this

                    // On the first click of a page, the text box is placed at the origin while
                    // transparent so that it can fade in during step 1.
                    if (_numClicked == 1) { 
                        _textBoxGraphicList[_timesThrough].Location = Point.Origin; 
                        _textBoxGraphicList[_timesThrough].Opacity = 0;
                    }

                    // The fade-out runs only when earlier text is on screen.
                    if(_pageText.GetText() != "")
                    {
                        StateManager.WaitFor(_pageText.FadeOut(250));
                    }

                    //Load appropriate audio
                    _textAudio = InitializeAudio(_pageAudio);

                    break;

                case 1:

                    // ImagePressed has already chosen the English or default text.
                    _pageText.SetText(_pageTextString);

                    // The handler is attached to the audio object created in step 0.
                    _textAudio.CuePointReached += OnCuePointReached;

                    // The text box fades in only on the first click. Later clicks just swap the
                    // text.
                    if(_numClicked == 1) { StateManager.WaitFor(_textBoxGraphicList[_timesThrough].FadeIn(500)); }
                    StateManager.WaitFor(_pageText.FadeIn(500));
                    break;

                case 2:
                    // Makes sure the pressed picture's highlight is visible while its audio plays.
                    if(!_clickablesHighlight[_clickedIndex].Visible) { _clickablesHighlight[_clickedIndex].Visible = true; }
                    StateManager.WaitFor(AudioManager.Play(_textAudio));
                    break;

                case 3:
                    // Adds a 1000 ms pause after the last picture. With 3 pictures, the third
                    // click gives 3 > 2.
                    if (_numClicked > _clickableList.Count-1)
                    {
                        StateManager.WaitFor(Delay(1000));
                    }
                    break;

                case 4:

                    _pageText.UnHighlightAllText();

                    // The pressed picture is dimmed and disabled. Its highlight opacity is set to
                    // 0, which excludes it from later blinking.
                    _clickablesHighlight[_clickedIndex].Visible = false;
                    _clickableDimList[_clickedIndex].Visible = true;
                    _clickableList[_clickedIndex].Disable();
                    _clickablesHighlight[_clickedIndex].Opacity = 0;

                    // After the last picture, pages 0 and 1 play their transition audio and page 2
                    // goes to FinishedState.
                    if (_numClicked > _clickableList.Count - 1)
                    {
                        if (_timesThrough == 0)
                        {
                            StateManager.WaitFor(AudioManager.Play(_transAudio1));
                        }
                        else if (_timesThrough == 1)
                        {
                            StateManager.WaitFor(AudioManager.Play(_transAudio2));
                        }

                        else if (_timesThrough == 2)
                        {
                            StateManager.GoToState(FinishedState);
                        }
                    }
                    break;

                case 5:
                    // Incrementing _timesThrough here makes the Move-On press (OnMoveOnButton →
                    // PageState) show the next page. Otherwise, blinking resumes on the pictures
                    // not yet clicked.
                    if (_numClicked > _clickableList.Count - 1)
                    {
                        _timesThrough++;
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));

                        //Flash Move-On to continue
                        NavBar.EnableButton(NavBarButton.MoveOn);
                        NavBar.LegacyShow(false);
                        NavBar.StartFlashing(NavBarButton.MoveOn);
                    }
                    else
                    {
                        StartHighlighting();

                        if (_flashTimer.HasStartBeenCalled) { _flashTimer.Restart(); }
                        else { _flashTimer.Start(); }
                    }
                    break;

                case 6:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FinishedState)]
        public void Finished_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Step 0 only creates the goodbye audio, and step 1 plays it.
                    _goodbyeAudio = InitializeAudio("goodbye");
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_goodbyeAudio));
                    break;

                case 2:
                    // Ends with the Close button enabled and flashing for the student.
                    NavBar.EnableButton(NavBarButton.CloseActivity);
                    NavBar.LegacyShow(false);
                    NavBar.StartFlashing(NavBarButton.CloseActivity);
                    AudioManager.PlayInstruction(_instruct3);
                    break;

                case 3:
                    EnableUserInput(15000);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// OnLetsGoButton should be overridden if activity shouldn't exit when let's go button is pressed.
        /// Be sure to call base.OnLetsGoButton(); at the end of this method in order to let activity exit
        /// </summary>
        public override void OnLetsGoButton()
        {
            // Page elements exist only after Page_State step 3, so they are disposed only when the
            // list has been created.
            if (_clickableList != null)
            {
                DisposePageElements();
            }

            foreach (var a in _backgroundList)
            {
                a.Dispose();
            }

            foreach (var a in _textBoxGraphicList)
            {
                a.Dispose();
            }

            // The timer is released before the base class handles the exit.
            _flashTimer.Dispose();
            base.OnLetsGoButton();
        }

        /// <summary>
        /// OnMoveOnButton should be overridden if the activity needs to go to a specific state when the move on button is pressed.
        /// Be sure to call base.OnMoveOnButton(); when overriding this method.
        /// If the activity has more than one state, MoveOnSimple() should be overridden instead.
        /// </summary>
        public override void OnMoveOnButton()
        {
            // Page_State uses the _timesThrough value already advanced in Clicked_Image step 5.
            StateManager.GoToState(PageState);
            base.OnMoveOnButton();
        }
        #endregion States

        /// <summary>
        /// OnPlayAudioEvent is raised when the activity attempts to play an audio file. 
        /// Override this method to take action when the audio starts playing.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // These names match the ones given to InitializeAudio in Intro_State, so blinking
            // follows the instruction audio.
            if (e.Audio.AudioName == "_instruct1" || e.Audio.AudioName == "_instruct2")
            {
                StartHighlighting();
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// OnStopAudioEvent is raised when the activity stops audio. 
        /// Override this method to take action when the audio stops playing.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.Audio.AudioName == "_instruct1" || e.Audio.AudioName == "_instruct2")
            {
                StopHighlighting();
            }
            base.AudioManager_AudioStopped(sender, e);
        }



        /// <summary>
        /// Timer callback, fired FlashingTime after the timer starts.
        /// </summary>
        private void HighlightEvents(object sender, ActivityTimerEventArgs e)
        {
            StopHighlighting();
        }

 
        private void ImagePressed(object sender, Imagine.Interface.Manager.PressEventArgs e)
        {
            var PressedObject = sender as IGraphic;
            if (PressedObject == null) return;

            // Every PageData entry is scanned. If several share the pressed MediaName, the last
            // match wins.
            for (var i = 0; i < _data.PageData.Count; i++)
            {
                if (_data.PageData[i].ImageName == PressedObject.MediaName)
                {
                    // English-L1 students get the English text while TimesThrough is below the
                    // audio manager's fade threshold. The audio is the same either way.
                    if (Imagine.Interface.Static.Student.L1 == QuaviTix.Language.English && this.TimesThrough < AudioManager.GetFadeL1TimesThrough())
                    {
                        _pageTextString = _data.PageData[i].ImageTextEnglish;
                    }
                    else
                    {
                        _pageTextString = _data.PageData[i].ImageText;
                    }

                     _pageAudio = _data.PageData[i].ImageAudio;
                }
            }

            // _clickedIndex is the pressed picture's position in the current page list, which the
            // highlight and dim lists share.
            for (int i = 0; i < _clickableList.Count; i++)
            {
                if (_clickableList[i].MediaName == PressedObject.MediaName)
                {
                    _clickedIndex = i;
                }
            }

            StateManager.GoToState(ClickedImage);
        }


        private void StartHighlighting()
        {
                // Only highlights with opacity above 0, meaning pictures not yet clicked, blink.
                foreach (var item in _clickablesHighlight)
                {
                    if (item.Opacity > 0) { item.StartBlinking(); }
                }
        }

        private void StopHighlighting()
        {
                // Uses the same opacity filter as StartHighlighting and also hides those
                // highlights.
                foreach (var item in  _clickablesHighlight)
                {
                    if (item.Opacity > 0) 
                    {
                        item.StopBlinking();
                        item.Visible = false;
                    }
                }
        }

        private void OnCuePointReached(object sender, CuePointReachedEventArgs cue)
        {
            _pageText.UnHighlightAllText();
            // Both strings are lowercased so that matching ignores case.
            string highlightText = cue.Text.ToLower();
            string pageText = _pageText.GetText().ToLower();

            //first time encountering word
            var index = pageText.IndexOf(highlightText, _highlightIndex, StringComparison.Ordinal);
            if (index >= 0)
            {
                _highlightIndex = index;
            }

            //check if word has already been encountered
            if(_wordIndex.ContainsKey(highlightText))
            {
                _wordIndex[highlightText]++;
            }
            else
            {
                _wordIndex.Add(highlightText,1);
            }
            
            // The occurrence number is the spoken count. For example, the second cue for the same
            // word highlights its second occurrence in the text.
            _pageText.HighlightText(highlightText, _wordIndex[highlightText], true, true,true);
        }

        /// <summary>
        /// The lists are cleared but not set to null, so OnLetsGoButton's null check still passes
        /// after disposal.
        /// </summary>
        private void DisposePageElements()
        {
            foreach (var a in _clickableList)
            {
                a.Dispose();
            }
            _clickableList.Clear();

            foreach (var a in _clickablesHighlight)
            {
                a.Dispose();
            }
            _clickablesHighlight.Clear();


            foreach (var a in _clickableDimList)
            {
                a.Dispose();
            }
            _clickableDimList.Clear();
        }

        private void InitializePageElements()
        {
            // On dataset 5, second page, the first and third pictures are created with extra
            // arguments.
            if (DataSet == 5 && _timesThrough == 1)
            {
                _clickableGraphic1 = InitializeGraphic(_data.PageData[_mediaIndex].ImageName,null,true);
            }
            else 
            { 
                _clickableGraphic1 = InitializeGraphic(_data.PageData[_mediaIndex].ImageName); 
            }

            _clickableGraphic2 = InitializeGraphic(_data.PageData[_mediaIndex + 1].ImageName);

            // Dim and highlight versions are loaded by appending "_dim" and "_hi" to the picture's
            // media name.
            _clickableDim1 = InitializeGraphic(_data.PageData[_mediaIndex].ImageName + "_dim");


            _clickableDim2 = InitializeGraphic(_data.PageData[_mediaIndex + 1].ImageName + "_dim");

            _clickableHi1 = InitializeGraphic(_data.PageData[_mediaIndex].ImageName + "_hi");
            _clickableHi2 = InitializeGraphic(_data.PageData[_mediaIndex + 1].ImageName + "_hi");





            // On dataset 5, third page, only two pictures are used, so that page completes after
            // two clicks.
            if (DataSet == 5 && _timesThrough == 2)
            {
                _clickableDimList = new List<IGraphic>() { _clickableDim1, _clickableDim2 };
                _clickableList = new List<IGraphic>() { _clickableGraphic1, _clickableGraphic2 };
                _clickablesHighlight = new List<IGraphic>() { _clickableHi1, _clickableHi2 };
            }
            else
            {
                if (DataSet == 5 && _timesThrough == 1)
                {
                    _clickableGraphic3 = InitializeGraphic(_data.PageData[_mediaIndex + 2].ImageName, null, true);
                }
                else
                {
                    _clickableGraphic3 = InitializeGraphic(_data.PageData[_mediaIndex + 2].ImageName);
                }


                _clickableDim3 = InitializeGraphic(_data.PageData[_mediaIndex + 2].ImageName + "_dim");
                _clickableHi3 = InitializeGraphic(_data.PageData[_mediaIndex + 2].ImageName + "_hi");

                _clickableList = new List<IGraphic>() { _clickableGraphic1, _clickableGraphic2, _clickableGraphic3 };
                _clickableDimList = new List<IGraphic>() { _clickableDim1, _clickableDim2, _clickableDim3 };
                _clickablesHighlight = new List<IGraphic>() { _clickableHi1, _clickableHi2, _clickableHi3 };
            }

            // j counts parsed locations and is the offset from _mediaIndex.
            int j = 0;

            _clickableLocation.Clear();

            for (int i = _mediaIndex; i < _mediaIndex + 3; i++)
            {
                // Stops early at the end of PageData and keeps the locations gathered so far.
                if (_mediaIndex + j >= _data.PageData.Count)
                {
                    return;
                }
                string temp = _data.PageData[_mediaIndex + j].ImageLocation;

                // An empty ImageLocation adds no point and leaves j unchanged.
                if (temp != "")
                {
                    temp = temp.Replace(" ", "");
                    var xtemp = temp.Split(',')[0];
                    var ytemp = temp.Split(',')[1];

                    var point = new Point(Convert.ToDouble(xtemp), Convert.ToDouble(ytemp));

                    _clickableLocation.Add(point);
                    j++;
                }
            }
        }

        /// <summary>
        /// Media names page1–page3 and pagebox1–pagebox3 map to list indexes 0–2, which are the
        /// values of _timesThrough.
        /// </summary>
        private void InitializeBackgrounds()
        {
            //Initialize Background Graphics  
             _backgroundGraphic1 = InitializeGraphic("page1");
             _backgroundGraphic2 = InitializeGraphic("page2");
             _backgroundGraphic3 = InitializeGraphic("page3");

            _backgroundList = new List<IGraphic>(){_backgroundGraphic1, _backgroundGraphic2, _backgroundGraphic3};
      

             //Initialize Accompanying Text Graphic
             _textBoxGraphic1 = InitializeGraphic("pagebox1");
             _textBoxGraphic2 = InitializeGraphic("pagebox2");
             _textBoxGraphic3 = InitializeGraphic("pagebox3");

            _textBoxGraphicList = new List<IGraphic>(){_textBoxGraphic1, _textBoxGraphic2, _textBoxGraphic3};
        }
    }
}
