/*
 * Runs a word-part lesson as a series of states. Each `[State(n)]` method is a switch on
 * `StateManager.Interaction` that loads assets, plays video or voice clips and, at set points,
 * opens input. The learner picks a strategy from a four-option menu, chops the prefix "un" off a
 * word and learns its meaning, then does the same for the suffix "ful", and ends on a four-step
 * checklist. Presses route the flow through `StateManager.GoToState`. Many sprite and clip fields
 * are created in one state and disposed or replaced in a later one, so the states must run in that
 * order. `_happyUnHappyCount` serves as the loop counter for two different loops.
 */
namespace Imagine.Activities.WordChop
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using QuaviTix;
    using QuaviTix.Effects;
    using Imagine.Interface;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Static;

    [ProductFeature(Product.ImagineUnlimited)]
    [ActivityVisibility(ReleaseLevel.ReleaseCandidate, ReleaseVisibility.Production)]
    public class WordChop : Activity
    {
        /// <summary>
        /// Shown as the heading in Intro interaction 3.
        /// </summary>
        const string Question = "What do you do when you see a long word?";
        /// <summary>
        /// Sizes the answer box, answer text and answer audio arrays, and matches the four entries
        /// of `_answers`.
        /// </summary>
        const int NumberOfMenuOptions = 4;

        /// <summary>
        /// Draw layers: backgrounds at 10 sit under full-screen videos at 20, and dots, words and
        /// screens at 30 sit over both.
        /// </summary>
        const int Z_Background = 10;
        const int Z_Video = 20;
        const int Z_Overlay = 30;

        /// <summary>
        /// State ids for the `[State]` attributes, `GoToState` and `TimedOut`; the flow runs Intro,
        /// then WrongOption or RightOption, then WrongChop or CorrectChop, then PrefixMeaning,
        /// CorrectSuffix and SuffixMeaning.
        /// </summary>
        protected const int Intro = 1;
        protected const int WrongOption = 2;
        protected const int RightOption = 3;
        protected const int WrongChop = 4;
        protected const int CorrectChop = 5;
        protected const int PrefixMeaning = 6;
        protected const int CorrectSuffix = 7;
        protected const int SuffixMeaning = 8;
        
        const int RepeatChopItOffSuffix = 10;
        /// <summary>
        /// Caps the smile/frown toggles in PrefixMeaning: counts 0 to 6 give seven passes, four
        /// "happy" and three "unhappy", ending on "happy".
        /// </summary>
        const int RepeatChopItOff = 7;
        
        /// <summary>
        /// Index 3 is the only answer `AnswerCheckPressed` treats as right; the order here is the
        /// order of the boxes from top to bottom.
        /// </summary>
        readonly string[] _answers = { "a. Ask a friend.", "b. Pass out." , "c. Ignore it.", "d. Look for word parts." };
        /// <summary>
        /// Revealed one at a time in SuffixMeaning interactions 9 to 12.
        /// </summary>
        readonly string[] _steps = { "1. Realize you don't know", "2. Chop it up" , "3. Figure out the meaning", "4. Check the context"};

        /// <summary>
        /// Each video is created an interaction or two before it plays and is disposed soon after;
        /// `_chopPrefix` and `_chopSuffix` are each replaced by a second video partway through.
        /// </summary>
        IVideo _introAnimation;
        IVideo _transform;
        IVideo _wrongChopSmash;
        IVideo _findThePrefix;
        IVideo _chopPrefix;
        IVideo _chopSuffix;
        IVideo _findTheSuffix;
        IVideo _preConclusion;
        /// <summary>
        /// Played up to four times in SuffixMeaning, with `_fullAnimationAudio` started alongside
        /// each play.
        /// </summary>
        IAnimation _fullAnimation;
        /// <summary>
        /// One voice clip per menu option, filled from `NickAudio(5)` to `NickAudio(8)` in Intro
        /// interaction 0.
        /// </summary>
        IAudio[] _answerAudios;
        IAudio _chooseYourStrategy;
        IAudio _questionAudio;
        IAudio _thatsWhatIUsedToDo;
        IAudio _tryThisOne;
        IAudio _youAreBrilliant;

        IAudio _screenClose;
        IAudio _screenOpen;
        IAudio _unAudio;
        IAudio _iKnowPrefix;
        IAudio _clickToLearnMore;
        IAudio _unMeansNot;
        IAudio _whenUnComesBefore;

        IAudio _fulAudio;
        IAudio _fulMeansALot;
        IAudio _soNextTime;
        IAudio _realizeDontKnow;
        IAudio _nextIsFunPart;
        IAudio _wordChop;
        IAudio _figureOutWhatEachPartMeans;
        IAudio _doAContextCheck;
        IAudio _looksLikeYouGotIt;
        IAudio _letsGo;
        IAudio _fullAnimationAudio;
        
        /// <summary>
        /// Two chop points under the word in RightOption; the click area at index 0 is the right
        /// chop.
        /// </summary>
        IGraphic[] _prefixDots;
        /// <summary>
        /// Holds two click areas in RightOption, is nulled in CorrectChop, and then holds one click
        /// area for the suffix dot in PrefixMeaning.
        /// </summary>
        IGraphic[] _dotClickAreas;
        IGraphic _plainBackground;
        IGraphic _screenLeft;
        IGraphic _screenRight;
        IGraphic _unGraphic;
        IGraphic _unHighlight;
        IGraphic _smile;
        IGraphic _frown;
        IGraphic _suffixDot;
        IGraphic _fulGraphic;
        IGraphic _fulHighlight;
        IGraphic _ful2Highlight;
        /// <summary>
        /// Swapped between three backgrounds: the prefix scene (RightOption), the suffix scene
        /// (PrefixMeaning) and the combined scene (SuffixMeaning).
        /// </summary>
        IGraphic _nickBackground;
        IGraphic _checkmark;
        IGraphic _checkmarkhi;
        IGraphic[] _answerboxes;
        IText[] _answerTexts;
        IText[] _stepTexts;
        
        IText _questionText;
        IText _happyText;

        /// <summary>
        /// How many menu options the Intro narration loop has highlighted and voiced so far.
        /// </summary>
        int _displayedOptions;
        /// <summary>
        /// Counts smile/frown toggles in PrefixMeaning and then, after being reset to 0, counts
        /// animation plays in SuffixMeaning.
        /// </summary>
        int _happyUnHappyCount;

        public WordChop(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        /// <summary>
        /// The menu texts; null until Intro interaction 0 and disposed in RightOption interaction
        /// 1.
        /// </summary>
        protected IText[] AnswerTests
        {
            get { return _answerTexts; }
        }
        
        /// <summary>
        /// Its contents depend on the current state: two areas in RightOption and WrongChop, null
        /// after CorrectChop starts, and one area from PrefixMeaning on.
        /// </summary>
        protected IGraphic[] DotClickAreas
        {
            get { return _dotClickAreas; }
        }
        
        /// <summary>
        /// Null until CorrectChop interaction 0 creates it.
        /// </summary>
        protected IGraphic UnGraphic
        {
            get { return _unGraphic; }
        }
        
        /// <summary>
        /// Null until CorrectSuffix interaction 2 creates it.
        /// </summary>
        protected IGraphic FulGraphic
        {
            get { return _fulGraphic; }
        }

        /// <summary>
        /// Created in Intro interaction 0; the field still holds the sprite after WrongOption or
        /// RightOption dispose it.
        /// </summary>
        protected IGraphic CheckMark
        {
            get { return _checkmark; }
        }

        #region Intro - Interaction 1
        /// <summary>
        /// Introduction to the activity
        /// </summary>
        [State(Intro)]
        public void Intro_State()
        {
            // Interaction 0 loads the menu assets, 1 plays the intro video, 2 frees it and loads
            // two voice clips, 3 shows the question, 4 lays out the menu, and 5 and 6 loop once
            // per option before opening input.
            switch (StateManager.Interaction)
            {
                //Interaction 0
                case 0:
                    // These assets are only created here; interactions 4 and 5 give them their
                    // positions and visibility.
                    _introAnimation = InitializeVideo("WC_intro");                    
                    _answerboxes = new IGraphic[NumberOfMenuOptions];
                    _plainBackground = InitializeGraphic("WC_plainback");
                    _checkmark = InitializeGraphic("WC_check_button");
                    _checkmarkhi = InitializeGraphic("WC_check_button_hi");
                    // `AnswerCheckPressed` calls `Highlight` on the checkmark, which relies on
                    // this sprite.
                    _checkmark.HighlightSprite = _checkmarkhi;
                    for (int i = 0; i < NumberOfMenuOptions; i++)
                    {
                        _answerboxes[i] = InitializeGraphic("WC_answerbox");
                        // Each box gets its own highlight sprite, because `PlaceButtons` sets that
                        // sprite's size for every box.
                        _answerboxes[i].HighlightSprite = InitializeGraphic("WC_answerbox_hi");
                    }
                    _questionText = InitializeText("");
                    _answerTexts = new IText[NumberOfMenuOptions];
                    for (int i = 0; i < NumberOfMenuOptions; i++)
                    {
                        _answerTexts[i] = InitializeText("");
                    }
                    _answerAudios = new IAudio[NumberOfMenuOptions];
                    for (int i = 0; i < NumberOfMenuOptions; i++)
                    {
                        // Option i maps to voice clip i + 5, so option 0 plays `WC_nick_5` and
                        // option 3 plays `WC_nick_8`.
                        _answerAudios[i] = NickAudio(i + 5);
                    }
                    break;
                //Interaction 1
                case 1:
                    // The gray sprite must exist before interaction 4 calls `Gray()` on the
                    // checkmark.
                    _checkmark.GraySprite = InitializeGraphic("WC_check_button_dim");
                    // Input stays off through the intro and the narration loop; interaction 6
                    // opens it again.
                    DisableUserInput(true);
                    _introAnimation.Location = new Point(0,0);
                    StateManager.WaitFor(_introAnimation.Play());
                    break;
                //Interaction 2
                case 2:
                    // Frees the intro video once it has played, since nothing later uses it.
                    _introAnimation.Dispose();
                    _introAnimation = null;
                    _questionAudio = NickAudio(3);
                    _chooseYourStrategy = NickAudio(4);
                    break;
                //Interaction 3
                case 3:
                    //Update the question to display
                    _questionText.SetText(Question);
                    // The shared style sets font and highlight colour; this call then sets the
                    // question's size and position.
                    StyleQuestionText(_questionText);
                    //Show the background
                    _plainBackground.Location = new Point(0,0);
                    StateManager.WaitFor(AudioManager.Play(_questionAudio, false));
                    break;
                //Interaction 4
                case 4:
                    // Starts the instruction clip and lays out all four rows in the same step, so
                    // the menu appears while the clip plays.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_chooseYourStrategy, false));
                    for (int i = 0; i < NumberOfMenuOptions; i++)
                    {
                        // `PlaceButtons` enables each box, and `StyleAnswerText` attaches the
                        // text's press handler.
                        PlaceButtons(_answerboxes[i], i);
                        //Set up the style of the text and set its position.
                        StyleAnswerText(_answerTexts[i], i);
                        // The text is filled only after styling has set its size and position.
                        _answerTexts[i].SetText(_answers[i]);
                        _answerTexts[i].Visible = true;
                    }
                    // Resets the counter so the narration loop in interaction 5 starts from option
                    // 0.
                    _displayedOptions = 0;
                    _checkmark.Location = new Point(650,300);
                    _checkmark.Visible = true;
                    // Stays gray until a press on an answer text calls `Ungray` in
                    // `PlayGraphicSoundAndBlinkCheckbox`.
                    _checkmark.Gray();
                    
                    // The checkmark only routes the choice; the decision is made in
                    // `AnswerCheckPressed`.
                    _checkmark.Pressed += (object sender, PressEventArgs args) =>
                    {
                        AnswerCheckPressed();
                    };
                    
                    break;
                //Interaction 5  
                case 5:
                {
                    // Each pass clears every box highlight, highlights the next box and waits on
                    // its clip. With four options, interactions 5 and 6 alternate four times, and
                    // the count goes 0, 1, 2, 3, 4.
                    if (_displayedOptions < NumberOfMenuOptions)
                    {
                        //Add the selection box to the menu.
                        foreach (IGraphic answer in _answerboxes)
                        {
                            // Clears the highlight left by the previous pass so only the current
                            // option is lit.
                            answer.Unhighlight();                            
                        }
                        _answerboxes[_displayedOptions].Highlight();
                        StateManager.WaitFor(AudioManager.Play(_answerAudios[_displayedOptions], false));
                        _displayedOptions++;
                    }
                }
                    break;
                //Interaction 6
                case 6:
                {
                    if (_displayedOptions < NumberOfMenuOptions)
                    {
                        // Loops back so the next option is narrated; once all four are done, the
                        // else branch opens the menu.
                        StateManager.GoToInteraction(5);
                    }
                    else
                    {
                        #region Start user interaction
                        // Box 3 is the last one the loop lit; clearing it leaves no box selected,
                        // so the checkmark does nothing until the learner picks one.
                        _answerboxes[3].Unhighlight();
                        // Enable user input
                        EnableUserInput(15000, false);      
                        foreach (var answerText in _answerTexts)
                        {
                            // Enabling the texts lets them raise the press handlers attached in
                            // `StyleAnswerText`.
                            answerText.Enable();
                        }   
                        #endregion
                    }
                }
                    break;
                
                // Interactions past the last case repeat, so the state stays here until a press or
                // a timeout changes it.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion   
        
        #region WrongOption - Interaction 2
        /// <summary>
        /// Selected an incorrect option
        /// </summary>
        [State(WrongOption)]
        public void WrongOption_State()
        {
            // Reached from `AnswerCheckPressed` when a box other than 3 was selected; it blocks
            // the wrong options and points to option 3.
            switch (StateManager.Interaction)
            {
                //Interaction 0
                case 0:
                    // Input is closed while the feedback plays and opened again in interaction 4.
                    DisableUserInput(true);
                    _thatsWhatIUsedToDo = NickAudio(9);
                    _tryThisOne = NickAudio(10);
                    break;
                //Interaction 1
                case 1:
                    // The checkmark was lit by `AnswerCheckPressed` just before the state changed.
                    _checkmark.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_thatsWhatIUsedToDo, false));
                    break;
                //Interaction 2
                case 2:
                    // Stops one short of the count, so row 3 stays active. With box 1 now
                    // disabled, the handler from `StyleAnswerText` takes its else branch, and a
                    // press on the remaining text goes straight to RightOption.
                    for (int i = 0; i < NumberOfMenuOptions - 1; i++)
                    {
                        _answerTexts[i].Gray();
                        _answerTexts[i].Disable();
                        _answerboxes[i].Unhighlight();
                        _answerboxes[i].Disable(true);
                    }
                    // Flashing draws attention to the one box left.
                    _answerboxes[3].StartFlashing();
                    // From here on the answer is given by pressing the text, so the checkmark is
                    // not needed.
                    _checkmark.Dispose();
                    break;
                //Interaction 3
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_tryThisOne, false));
                    break;
                //Interaction 4
                case 4:
                	// Reopens input so the learner can press option 3.
                	EnableUserInput(15000, false);	//Enable user input         
                    break;              
                //default
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region RightOption - Interaction 3
        /// <summary>
        /// Selected the correct option
        /// </summary>
        [State(RightOption)]
        public void RightOption_State()
        {
            // Clears the menu, praises the learner, plays the transform and find-the-prefix
            // videos, plays the chop video, and at interaction 9 places two chop dots whose click
            // areas lead to CorrectChop or WrongChop.
            switch (StateManager.Interaction)
            {
                //Interaction 0
                case 0:
                    // Assets for the praise, the new background and the transform are loaded
                    // before the menu is torn down.
                    DisableUserInput(true);
                    _youAreBrilliant = NickAudio(11);
                    _nickBackground = InitializeGraphic("WC_findpreBackground");
                    _transform = InitializeVideo("WC_transform");
                    break;
                //Interaction 1
                case 1:
                    // Hides the question before disposal so it does not stay on screen during the
                    // praise clip.
                    _questionText.Visible = false;
                    // Frees every menu box and text; only the question sprite survives, and it is
                    // disposed just below.
                    for (int i = 0; i < NumberOfMenuOptions; i++)
                    {
                        _answerTexts[i].Dispose();  
                        _answerboxes[i].Dispose();
                    }
                    _checkmark.Dispose();
                    _questionText.Dispose();
                    
                    break;
                //Interaction 2
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_youAreBrilliant, false));
                    break;
                //Interaction 3 
                case 3:
                    // The plain background is only hidden here; SuffixMeaning interaction 7
                    // disposes it.
                    _plainBackground.Visible = false;
                    DisableUserInput(true);
                    _transform.Location = new Point(0, 0);
                    // Z 20 puts the video over the prefix background at Z 10.
                    _transform.ZIndex = Z_Video;
                    _nickBackground.Location = new Point(0,0);
                    _nickBackground.ZIndex = Z_Background;
                    _nickBackground.Visible = true;
                    StateManager.WaitFor(_transform.Play());
                    break;
                //Interation 4 
                case 4:
                    // The next video is loaded right after this one is freed and plays at
                    // interaction 5; the same load-then-play pattern repeats at interactions 6 and
                    // 7.
                    _transform.Dispose();
                    _findThePrefix = InitializeVideo("WC_findprefix");
                    break;
                    //Interation 5 
                case 5:
                    _findThePrefix.Location = new Point(0, 0);
                    _findThePrefix.ZIndex = Z_Video;
                    StateManager.WaitFor(_findThePrefix.Play());
                    break;
                //Interation 6 
                case 6:
                    _findThePrefix.Dispose();
                    _chopPrefix = InitializeVideo("WC_chopitoff");
                    // Both dots use the same sprite; what tells them apart is the index stored on
                    // each click area.
                    _prefixDots = new IGraphic[2];
                    _prefixDots[0] = InitializeGraphic("WC_dot_hilite");
                    _prefixDots[1] = InitializeGraphic("WC_dot_hilite");
                    _dotClickAreas = new IGraphic[2];
                    _dotClickAreas[0] = InitializeGraphic("WC_dot_clickarea");
                    _dotClickAreas[1] = InitializeGraphic("WC_dot_clickarea");
                    break;
                //Interation 7 
                case 7:
                    // Input is off while the chop video plays; `TimedOut` can send the state back
                    // here to replay it.
                    UserInput.Disable();
                    _chopPrefix.Location = new Point(0, 0);
                    _chopPrefix.ZIndex = Z_Video;
                    StateManager.WaitFor(_chopPrefix.Play());
                    break;
                //Interation 8 
                case 8:
                    // Opens input before interaction 9 places the dots, so presses on them count.
                    EnableUserInput(15000, false);
                    break;
                //Interation 9
                case 9:
                #region Start of user input  
                    // Put dot 1 at the right location.
                    if (_prefixDots[0].Location == SpriteConstants.OffscreenLocation)
                    {
                        // The setup runs only while dot 0 still sits at
                        // `SpriteConstants.OffscreenLocation`. When `TimedOut` sends the state
                        // back to interaction 7 and it reaches 9 again, the dots have moved, so
                        // their handlers are not attached a second time.
                        _prefixDots[0].Location = new Point(296, 481);
                        _prefixDots[1].Location = new Point(410, 481);

                        _prefixDots[0].ZIndex = Z_Overlay;
                        _prefixDots[1].ZIndex = Z_Overlay;

                        for (int i = 0; i < _prefixDots.Length; i++)
                        {
                            // Dot 0 lands at (289,474) and dot 1 at (463,474); these replace the
                            // positions set just above.
                            _prefixDots[i].Location = new Point(i == 0 ? 289 : 463, 474);
                            _prefixDots[i].HighlightEffect = new TintEffect { TintColor = new Color(0, 0, 0, 0) };
                            _prefixDots[i].SetColor(Colors.Black);
                            _prefixDots[i].StartFlashing();

                            _prefixDots[i].Vars["Index"] = i;
                            _prefixDots[i].Height = 30;
                            _prefixDots[i].Width = 30;
                            // Each click area is offset up and left of its dot; for dot 0 at
                            // (289,474) that gives (274,444).
                            _dotClickAreas[i].Location = new Point(_prefixDots[i].Location.X - 15, _prefixDots[i].Location.Y - 30);
                            _dotClickAreas[i].ZIndex = Z_Overlay;
                            // The handler reads this index back from the sender, so the two areas
                            // can share one lambda.
                            _dotClickAreas[i].Vars["Index"] = i;
                            _dotClickAreas[i].Enable();
                            // Either press closes input and lights both dots. Index 0 goes to
                            // CorrectChop and index 1 goes to WrongChop.
                            _dotClickAreas[i].Pressed += (s, e) =>
                                                    {
                                                        DisableUserInput(true);
                                                        _prefixDots[0].Highlight();
                                                        _prefixDots[1].Highlight();

                                                        var index = (int) ((IGraphic) s).Vars["Index"];

                                                        StateManager.GoToState(index == 0 ? CorrectChop
                                                                                          : WrongChop);
                                                    };
                        }
                    }
                    #endregion
                    break;
                    
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region WrongChop - Interaction 4
        /// <summary>
        /// When a wrong option has been chosen
        /// </summary>
        [State(WrongChop)]
        public void WrongChop_State()
        {
            // Plays the smash video for the wrong chop, then shows only the correct dot again and
            // reopens input.
            switch (StateManager.Interaction)
            {
                //Interaction 0
                case 0:
                    DisableUserInput(true);
                    // Frees the chop video before the smash video replaces it on screen.
                    _chopPrefix.Dispose();
                    _wrongChopSmash = InitializeVideo("WC_smash");
                    break;
                //Interaction 1
                case 1:                
                    // Only area 1 is disabled. Area 0 keeps its handler from RightOption, so the
                    // next valid press still leads to CorrectChop.
                    _dotClickAreas[1].Disable();
                    _prefixDots[1].Visible = false;
                    _prefixDots[0].Visible = false;
                    _wrongChopSmash.Location = new Point(0, 0);
                    _wrongChopSmash.ZIndex = Z_Video;
                    StateManager.WaitFor(_wrongChopSmash.Play());
                    break;
                //Interaction 2
                case 2:
                    #region Start user interaction
                    // Frees the smash video once it has played.
                    _wrongChopSmash.Dispose();
                    _wrongChopSmash = null;
                    // Dot 1 stays hidden, so the correct dot is the only choice left.
                    _prefixDots[0].Visible = true;
                    _prefixDots[0].StartFlashing();
                    EnableUserInput(15000, false);
                    #endregion 
                    break;
                                 
                //default
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region RightChop - Interaction 5
        /// <summary>
        /// Correct chop performed
        /// </summary>
        [State(CorrectChop)]
        public void CorrectChop_State()
        {
            // Frees the chop dots, plays the prefix chop, grows the "un" word into place while the
            // two screen halves close, narrates, then waits for a press on "un".
            switch (StateManager.Interaction)
            {
                //Interaction 0
                case 0:
                    DisableUserInput(true);
                    // Both arrays are disposed and nulled; PrefixMeaning creates a new one-element
                    // click-area array.
                    _dotClickAreas[0].Dispose();
                    _dotClickAreas[1].Dispose();
                    _dotClickAreas = null;
                    _prefixDots[0].Dispose();
                    _prefixDots[1].Dispose();
                    _prefixDots = null;
                    _chopPrefix.Dispose();
                    // Replaces the chop video from RightOption with the one that shows the prefix
                    // being chopped off.
                    _chopPrefix = InitializeVideo("WC_chopPrefix");
                    // These clips are played by `CloseScreens` and `OpenScreens`, so they must
                    // load before either is called.
                    _screenClose = InitializeAudio("WC_door_close", AudioType.Ambient);
                    _screenOpen = InitializeAudio("WC_door_open", AudioType.Ambient);
                    _unAudio = NickAudio(17);
                    _iKnowPrefix = NickAudio(18);
                    _clickToLearnMore = NickAudio(19);
                    _screenLeft = InitializeGraphic("WC_screen_blossom_left");
                    _screenRight = InitializeGraphic("WC_screen_blossom_right");
                    _unGraphic = InitializeGraphic("WC_un");
                    _unHighlight = InitializeGraphic("WC_un_hilite");

                    break;
                //Interaction 1
                case 1:
                    _chopPrefix.Location = new Point(0, 0);
                    _chopPrefix.ZIndex = Z_Video;
                    StateManager.WaitFor(_chopPrefix.Play());
                    break;
                //Interaction 2
                case 2:
                    
                    // Starts "un" at 66x30 at (164,476), then grows it to 154x75 and moves it to
                    // (321,388), each over 416.
                    _unGraphic.Resize(66,30);
                    _unGraphic.Location = new Point(164, 476);
                    _unGraphic.ZIndex = Z_Overlay;
                    StateManager.WaitFor(_unGraphic.ResizeTo(154, 75, 416));
                    StateManager.WaitFor(_unGraphic.MoveTo(new Point(321, 388), 416));
                    
                    _screenLeft.ZIndex = Z_Overlay;
                    _screenRight.ZIndex = Z_Overlay;
                    // `CloseScreens` slides the screen halves created in interaction 0 in from the
                    // edges.
                    CloseScreens();
                    break;
                //Interaction 3
                case 3:
                    //Audio----------------
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(new IAudio[] { _unAudio, _iKnowPrefix }), false));
                    // The two clips play as one sequence. The highlight sprite is set before
                    // interaction 4 makes "un" flash and press-able.
                    _unGraphic.HighlightSprite = _unHighlight;
                    break;
                //Interaction 4
                case 4:
                #region Start user interaction  
                    // The instruction is not waited on, so input opens while it is still playing.
                    AudioManager.PlayInstruction(_clickToLearnMore, false);
                    EnableUserInput(15000, false);      
                    _unGraphic.StartFlashing();                                       
				    _unGraphic.Enable();
				    // A press on "un" closes input and moves to PrefixMeaning.
				    _unGraphic.Pressed += (s, e) =>
				                          {
				                              DisableUserInput(true);
												StateManager.GoToState(PrefixMeaning);
											};
                    #endregion
                    break;
                //default
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        
        #region PrefixMeaning - Interaction 6
        /// <summary>
        /// Prefix Meaning State
        /// </summary>
        [State(PrefixMeaning)]
        public void PrefixMeaning_State()
        {
            // Toggles a smile and frown with the words "happy" and "unhappy" in the loop of
            // interactions 4 to 6. It then opens the screens, plays the find-the-suffix and chop
            // videos, and waits for a press on one suffix dot.
            switch (StateManager.Interaction)
            {
                //Interaction 0
                case 0:
                    #region Loading of assets

                    DisableUserInput(true);
                    // Frees the prefix chop video that CorrectChop played.
                    _chopPrefix.Dispose();
                    _unMeansNot = NickAudio(20);
                    _whenUnComesBefore = NickAudio(21);
                    _smile = InitializeGraphic("WC_smile");
                    _frown = InitializeGraphic("WC_frown");
                    // One click area is enough for the suffix, since only the correct dot is
                    // offered.
                    _dotClickAreas = new IGraphic[1];
                    _dotClickAreas[0] = InitializeGraphic("WC_dot_clickarea");
                    // Its text is replaced by "happy" at interaction 2 and is toggled from then
                    // on.
                    _happyText = InitializeText("WC_dot_hilite");
                    // The prefix background is freed here, and the suffix background is created in
                    // the next interaction.
                    _nickBackground.Dispose();
                    
                    #endregion
                    break;
                //Interaction 1
                case 1:
                    #region small nick screen
                    _nickBackground = InitializeGraphic("WC_findsufBackground");
                    // "un" stops flashing once the meaning clip starts.
                    _unGraphic.StopFlashing();
                    StateManager.WaitFor(AudioManager.Play(_unMeansNot, false));
                    #endregion
                    break;
                //Interaction 2
                case 2:
                    #region Start a bunch of showing
                    _nickBackground.Location = Point.Origin;
                    _nickBackground.ZIndex = Z_Background;
                    _nickBackground.Visible = true;

                    _smile.Location = new Point(254,60);
                    _smile.ZIndex = Z_Overlay;
                    _frown.Location = new Point(278,83);
                    _frown.ZIndex = Z_Overlay;
                    // The frown starts hidden, and the first loop pass shows the smile.
                    _frown.Visible = false;
                    _smile.HighlightSprite = _frown;
                    
                    _happyText.Location = new Point(300, 26);
                    _happyText.ZIndex = Z_Overlay;
                    _happyText.SetText("happy");
                    _happyText.Height = 50;
                    _happyText.Width = 200;
                    _happyText.TextAlignment = TextAlignment.Center;
                    _happyText.FontFamily = FontFamily.AngsanaNew;
                    _happyText.FontSize = 36;

                    #endregion
                    break;
                //Interaction 3  
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_whenUnComesBefore, false));
                    break;                   
                //Interaction 4  
                case 4:
                    //Change the happy and unhappy so it swaps every time.
                    if (_happyUnHappyCount < RepeatChopItOff)
                    {
                        // Even counts show the smile and "happy", odd counts show the frown and
                        // "unhappy". At count 7 (`RepeatChopItOff`) the loop exits to interaction
                        // 7.
                        if (_happyUnHappyCount%2 == 1)
                        {
                            _smile.Visible = false;
                            _frown.Visible = true;
                            _happyText.SetText("unhappy");
                        }
                        else
                        {
                            _smile.Visible = true;
                            _frown.Visible = false;
                            _happyText.SetText("happy");
                        }
                        // The count is only increased inside the bound, so the next pass after the
                        // last toggle takes the exit branch.
                        _happyUnHappyCount++;
                    }
                    else
                    {
                        StateManager.GoToInteraction(7);
                    }
                    break;
                //Interaction 5
                case 5:
                    // A 1200 pause between toggles sets the pace of the swap.
                    StateManager.WaitFor(Delay(1200, true));
                    break;      
                //Interaction 6
                case 6:
                    // Closes the toggle loop by returning to the bound check.
                    StateManager.GoToInteraction(4);
                    break;              
                //Interaction 7
                case 7:
                    #region un bob
                    
                    // Clears the happy/unhappy display and the "un" word before the suffix part.
                    _smile.Visible = false;
                    _frown.Visible = false;
                    _happyText.Visible = false;
                    _unGraphic.Visible = false;
                    _findTheSuffix = InitializeVideo("WC_findsuff");
                    // Slides open the screen halves that CorrectChop closed, revealing the scene
                    // for the suffix video.
                    OpenScreens();

                    #endregion
                    break;
                //Interaction 8
                case 8:
                    #region nick: open ful video

                    _findTheSuffix.Location = new Point(0, 0);
                    _findTheSuffix.ZIndex = Z_Video;
                    StateManager.WaitFor(_findTheSuffix.Play());

                    #endregion
                    break;
                //Interaction 9
                case 9:
                    #region Remove the video
                    _findTheSuffix.Dispose();
                    _chopSuffix = InitializeVideo("WC_chopitoff_2");
                    _suffixDot = InitializeGraphic("WC_dot_hilite");
                    #endregion
                    break;
                //Interaction 10
                case 10:
                    // Input is off while the chop video plays; `TimedOut` can send the state back
                    // here to replay it.
                    UserInput.Disable();
                    _chopSuffix.Location = new Point(0, 0);
                    _chopSuffix.ZIndex = Z_Video;
                    StateManager.WaitFor(_chopSuffix.Play());
                    break;
                //Interaction 11
                case 11:
                    #region User Input
                    
                    // Put dot 1 at the right location.
                    _suffixDot.Location = new Point(485, 474);
                    // The dot sits at (485,474), so its click area below lands at (470,444), using
                    // the same offset as the prefix dots.
                    _suffixDot.ZIndex = Z_Overlay;
                    _suffixDot.HighlightEffect = new TintEffect { TintColor = new Color(0, 0, 0, 0) };
                    _suffixDot.SetColor(Colors.Black);
                    _suffixDot.StartFlashing();
                    _suffixDot.Height = 30;
                    _suffixDot.Width = 30;
                    _dotClickAreas[0].Location = new Point(_suffixDot.Location.X - 15, _suffixDot.Location.Y - 30);
                    _dotClickAreas[0].ZIndex = Z_Overlay;
                    // The handler is attached here, but the area only becomes press-able when
                    // interaction 12 enables it.
                    _dotClickAreas[0].Pressed += (s, e) =>
                                                 {
                                                     DisableUserInput(true);
                                                     _suffixDot.Visible = false;
                                                     _suffixDot.Disable();
                                                     // Hides and disables the dot before moving on, so it
                                                     // cannot be pressed again.
                                                     StateManager.GoToState(CorrectSuffix);
                                                 };
                    
                    #endregion
                    break;
                //Interaction 12
                case 12:
                    #region START USER INTERACTION  
                    // Input and the click area are opened together, after the dot is in place.
                    EnableUserInput(15000, false);      
                    _dotClickAreas[0].Enable();
                    #endregion
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }
        #endregion
        
        #region CorrectSuffix - Interaction 7
        /// <summary>
        /// Correct suffix state
        /// </summary>
        [State(CorrectSuffix)]
        public void CorrectSuffix_State()
        {
            // Plays the suffix chop, brings fresh screen halves in, grows "ful" into place,
            // narrates, then waits for a press on "ful".
            switch (StateManager.Interaction)
            {
                //Interaction 0
                case 0:
                    DisableUserInput(true);
                    // Frees the suffix dot and the earlier chop video, then loads the video
                    // showing "ful" chopped off.
                    _suffixDot.Dispose();
                    _chopSuffix.Dispose();
                    _chopSuffix = InitializeVideo("WC_chopSuffix");
                    _fulAudio = NickAudio(23);
                    break;
                //Interaction 1
                case 1:
                    _chopSuffix.Location = new Point(0, 0);
                    _chopSuffix.ZIndex = Z_Video;
                    StateManager.WaitFor(_chopSuffix.Play());
                    break;
                //Interaction 2
                case 2:
                    #region Big nick and ful gaga
                    _chopSuffix.Dispose();
                    // `PushScreens` creates new sprites for both screen halves and slides them
                    // closed.
                    PushScreens();
                    _fulGraphic = InitializeGraphic("WC_ful");
                    _fulHighlight = InitializeGraphic("WC_ful_hilite");
                    _fulGraphic.Location = new Point(501, 462);
                    _fulGraphic.ZIndex = Z_Overlay;
                    // Starts "ful" at 70x46 at (501,462), then grows it to 165x104 and moves it to
                    // (308,361), each over 416.
                    _fulGraphic.Resize(70, 46);
                    StateManager.WaitFor(_fulGraphic.ResizeTo(165, 104, 416));
                    StateManager.WaitFor(_fulGraphic.MoveTo(new Point(308, 361), 416));

                    #endregion
                    break;
                //Interaction 3
                case 3:
                    #region Audio
                    StateManager.WaitFor(AudioManager.Play(_fulAudio, false));

                    #endregion
                    break;
                //Interaction 4
                case 4:
                    #region Audio
                    // Reuses the click-to-learn clip loaded in CorrectChop, so this state depends
                    // on CorrectChop having run.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickToLearnMore, false));

                    #endregion
                    break;
                //Interaction 5
                case 5:
                    #region START USER INTERACTION  
                    EnableUserInput(15000, false);      
                    // The highlight sprite is set just before flashing starts.
                    _fulGraphic.HighlightSprite = _fulHighlight;
                    _fulGraphic.StartFlashing();                                       
				    _fulGraphic.Enable();
				    _fulGraphic.Pressed += (s, e) =>
				                          {
                                              // A press stops the flashing, closes input and moves
                                              // to SuffixMeaning.
                                              _fulGraphic.StopFlashing();
				                              DisableUserInput(true);
												StateManager.GoToState(SuffixMeaning);
											};
                    #endregion
                    break;
                    
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        
        #region SuffixMeaning - Interaction 8
        /// <summary>
        /// The suffix meaning including the full animation and nick talking and the whole meaning process
        /// </summary>
        [State(SuffixMeaning)]
        public void SuffixMeaning_State()
        {
            // Loads the closing clips, plays the "ful" animation four times, opens and frees the
            // screens, plays the pre-conclusion video, and then reveals the four checklist steps
            // one by one.
            switch (StateManager.Interaction)
            {
                //Interaction 0
                case 0:
                    #region DISPOSE
                   
                    _fullAnimation = InitializeAnimation("WC_full");
                    _fullAnimationAudio = InitializeAudio("WC_full_sfx", AudioType.Sfx);
                    _letsGo = InitializeAudio("WC_LetsGo_nick", AudioType.Vo);
                    _fulMeansALot = NickAudio(24);
                    _soNextTime = NickAudio(33);
                    _realizeDontKnow = NickAudio(34);
                    _nextIsFunPart = NickAudio(35);
                    _wordChop = NickAudio(12);
                    _figureOutWhatEachPartMeans = NickAudio(36);
                    _doAContextCheck = NickAudio(37);
                    _looksLikeYouGotIt = NickAudio(38);
                    _ful2Highlight = InitializeGraphic("WC_ful2_hilite");
                    // PrefixMeaning left the counter at 7; resetting it lets it count animation
                    // plays from 0.
                    _happyUnHappyCount = 0;
                    
                    // Frees the suffix background; the combined background is created in the next
                    // interaction.
                    _nickBackground.Dispose();
                    #endregion
                    break;
                //Interaction 1
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_fulMeansALot, false));
                    _nickBackground = InitializeGraphic("WC_combineBackground");
                    break;
                //Interaction 2
                case 2:
                    #region Start big ol' ful gaga
                    _nickBackground.Location = Point.Origin;
                    _nickBackground.ZIndex = Z_Background;
                    _nickBackground.Visible = true;
                    _fullAnimation.Location = new Point(400, 215);
                    _fullAnimation.ZIndex = Z_Overlay;
                    // Sets the registration point to the animation's centre, half its width and
                    // half its height.
                    _fullAnimation.RegPoint = new Point(_fullAnimation.Width / 2, _fullAnimation.Height / 2);

                    #endregion
                    break;
                //Interaction 3
                case 3:
                    //play the animation 4 times
                     if (_happyUnHappyCount < 4)
                     {
                        // Counts 0 to 3 each play the animation once, and interaction 4 loops back
                        // here; at count 4 it jumps to interaction 5. Only the animation is waited
                        // on; its sound effect is started alongside it.
                        AudioManager.Play(_fullAnimationAudio, false);
                        StateManager.WaitFor(_fullAnimation.Play());
                        _happyUnHappyCount ++;
                     }
                     else
                     {
                         StateManager.GoToInteraction(5);
                     }
                    break;
                    
                //Interaction 4
                case 4:
                    // Closes the animation loop.
                    StateManager.GoToInteraction(3);
                    break;
                    
                //Interaction 5
                case 5:
                    # region Lose the ful
                        // Hides "ful" and the animation before the screens open.
                        _fulGraphic.Visible = false;
                        _fullAnimation.Visible = false;
                        // Slides open the screen halves that `PushScreens` closed.
                        OpenScreens();
                    #endregion    
                        break;
                //Interaction 6        
                case 6:    
                    #region Throw screens into the video
                    
                    // The screens are disposed and nulled once they are off screen, since nothing
                    // later uses them.
                    _screenLeft.Dispose();
                    _screenLeft = null;
                    _screenRight.Dispose();
                    _screenRight = null;
                    _preConclusion = InitializeVideo("WC_preConclusion");
                    #endregion
                        break;
                //Interaction 7
                case 7:
                    #region Conclusion video starts.
                    
                    _ful2Highlight.Visible = false;
                    // The plain background hidden since RightOption is freed here, and interaction
                    // 8 creates a new one.
                    _plainBackground.Dispose();
                    _preConclusion.Location = new Point(0, 0);
                    _preConclusion.ZIndex = Z_Video;
                    StateManager.WaitFor(_preConclusion.Play());
                    #endregion
                    break;
                //Interaction 8
                case 8:
                    #region Bam! checklist nick.
                    
                    _preConclusion.Dispose();
                    // A fresh plain background is placed once the pre-conclusion video is done.
                    _plainBackground = InitializeGraphic("WC_plainback");
                    _plainBackground.Location = new Point(0, 0);
                    _plainBackground.ZIndex = Z_Background;
                    StateManager.WaitFor(AudioManager.Play(_soNextTime, false));
                    #endregion
                    break;
                //Interaction 9
                case 9:
                    #region The checklist -- 1
                    
                    // The steps stack 94 apart starting at y 143, so they sit at 143, 237, 331 and
                    // 425.
                    _stepTexts = new IText[4];
                    for (int i = 0; i < 4; i++)
                    {
                        _stepTexts[i] = InitializeText(_steps[i]);
                        SetCommonTextStyle(_stepTexts[i]);
                        _stepTexts[i].Width = 589;
                        _stepTexts[i].Height = 72;
                        _stepTexts[i].Location = new Point(155, 143 + 94 * i);
                        _stepTexts[i].ZIndex = Z_Overlay;
                        // All steps start hidden; each of interactions 9 to 12 reveals one.
                        _stepTexts[i].Visible = false;
                    }
                    
                    _stepTexts[0].Visible = true;
                    _stepTexts[0].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_realizeDontKnow, false));
                    #endregion
                    break;
                //Interaction 10
                case 10:
                    #region Checklist - 2
                    // Each checklist interaction clears the previous step's highlight, plays its
                    // clip, and then lights and shows the next step.
                    _stepTexts[0].Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(new IAudio[] { _nextIsFunPart, _wordChop }), false));
                    _stepTexts[1].Highlight();
                    _stepTexts[1].Visible = true;
                    #endregion
                    break;
                //Interaction 11
                case 11:
                    #region Checklist -3
                    _stepTexts[1].Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_figureOutWhatEachPartMeans, false));
                    _stepTexts[2].Highlight();
                    _stepTexts[2].Visible = true;
                    #endregion
                    break;
                //Interaction 12
                case 12:
                    #region Checklist-4
                    _stepTexts[2].Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_doAContextCheck, false));
                    _stepTexts[3].Highlight();
                    _stepTexts[3].Visible = true;
                    #endregion
                    break;
                //Interaction 13
                case 13:
                    #region Checklist - final
                    // Clears the last highlight before the closing clip.
                    _stepTexts[3].Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_looksLikeYouGotIt, false));
                    #endregion
                    break;      
                //Interaction 14
                case 14: 
                    #region Start user interaction
                    // Sets up the nav bar for the end of the activity before the final instruction
                    // plays.
                    NavBar.EnableButton(NavBarButton.NextActivity, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo, false));
                    #endregion
                    break;
                //Interaction 15
                case 15:
                    // Final input opening; after this, later interactions repeat through the
                    // default case.
                    EnableUserInput(15000, false);     
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Puts the left half at x -400 and the right half at x 800, then slides them to 0 and 397
        /// over 500 so they meet. It relies on both halves and `_screenClose` already existing.
        /// </summary>
        void CloseScreens()
        {
            _screenLeft.Location = new Point(-400, 0);
            _screenRight.Location = new Point(800, 0);
            _screenLeft.ZIndex = Z_Overlay;
            _screenRight.ZIndex = Z_Overlay;
            StateManager.WaitFor(_screenLeft.SlideTo(new Point(0,0), 500));
            StateManager.WaitFor(_screenRight.SlideTo(new Point(397,0), 500));
            AudioManager.PlaySfx(_screenClose, 0.5f);
        }

        /// <summary>
        /// The reverse of `CloseScreens`: it snaps the halves to their closed spots, then slides
        /// them back out to -400 and 800 over 500.
        /// </summary>
        void OpenScreens()
        {
            _screenLeft.Location = new Point(0, 0);
            _screenRight.Location = new Point(397, 0);
            StateManager.WaitFor(_screenLeft.SlideTo(new Point(-400,0), 500));
            StateManager.WaitFor(_screenRight.SlideTo(new Point(800,0), 500));
            AudioManager.PlaySfx(_screenOpen, 0.5f);
        }

        /// <summary>
        /// Creates new screen-half sprites before closing them, so the reveal always starts from
        /// fresh sprites.
        /// </summary>
        void PushScreens()
        {
            _screenLeft = InitializeGraphic("WC_screen_blossom_left");
            _screenRight = InitializeGraphic("WC_screen_blossom_right");
            CloseScreens();
        }

        /// <summary>
        /// Called when the user does not respond in time
        /// </summary>
        /// <param name="timedOutTimes"></param>
        public override void TimedOut(int timedOutTimes)
        {
            // In RightOption and PrefixMeaning, the first three timeouts (count 0, 1 or 2) send
            // the flow back to the chop video (interaction 7 or 10) and reopen input. From the
            // fourth timeout on, and in every other state, the base handling applies.
            switch (StateManager.State)
            {
                case RightOption:
                    if (timedOutTimes < 3)
                    {
                        // Interaction 7 replays the prefix chop video, and the guard in
                        // interaction 9 stops the dots from being set up again.
                        StateManager.GoToInteraction(7);
                        UserInput.Enable();
                    }
                    else
                    {
                        base.TimedOut(timedOutTimes);
                    }
                    break;
                case PrefixMeaning:
                    if (timedOutTimes < 3)
                    {
                        // Interaction 10 replays the suffix chop video before the dot step runs
                        // again.
                        StateManager.GoToInteraction(10);
                        UserInput.Enable();
                    }
                    else
                    {
                        base.TimedOut(timedOutTimes);
                    }
                    break;

                default:
                    base.TimedOut(timedOutTimes);
                    break;

            }
        }

        /// <summary>
        /// Applies the shared style, then a 409x80 box at (130,110) for the question.
        /// </summary>
        void StyleQuestionText(IText text)
        {
            SetCommonTextStyle(text);
            text.Width = 409;
            text.Height = 80;
            text.Location = new Point(130, 110);
        }

        /// <summary>
        /// Rows are 46 apart from y 230, so box 0 is at y 230 and box 3 at y 368. The box's
        /// highlight sprite, which must already be set, gets the same 400x40 size.
        /// </summary>
        void PlaceButtons(IGraphic graphic, int index)
        {
            graphic.Location = new Point(210, 230 + index*46);
            graphic.Height = 40;
            graphic.Width = 400;
            graphic.HighlightSprite.Height = 40;
            graphic.HighlightSprite.Width = 400;
            graphic.Visible = true;
            // The index stored here is what `AnswerCheckPressed` reads to tell the right box from
            // the wrong ones.
            graphic.Vars["Index"] = index;          //Assign an index to each answer
            graphic.Enable();    //Allow to be selected
        }

        /// <summary>
        /// Places each text 30 to the right of its box on the same row, and attaches the press
        /// handler that either selects an option or, once the menu is locked, goes to RightOption.
        /// </summary>
        void StyleAnswerText(IText text, int index)
        {
            SetCommonTextStyle(text);
            text.Width = 400;
            text.Height = 45;
            text.Location = new Point(240, 230 + index * 46);
            text.Vars["Index"] = index;     //Assign an index to each text object
            text.Pressed += (object sender, PressEventArgs args) =>
                            {
                                // Box 1 is enabled only while the full menu is open; WrongOption
                                // disables it, which switches every text press to the else branch.
                                if (_answerboxes[1].IsEnabled)
                                {
                                    // Selecting an option lights only its box, and the checkmark
                                    // later reads that box.
                                    PlayGraphicSoundAndBlinkCheckbox(index);
                                    foreach (IGraphic answer in _answerboxes)
                                    {
                                        answer.Unhighlight();
                                    }
                                    _answerboxes[index].Highlight();
                                }
                                else
                                {
                                    StateManager.GoToState(RightOption);
                                }
                            };
        }

        /// <summary>
        /// Makes the checkmark usable and flashing, then voices the chosen option; the clip is not
        /// waited on.
        /// </summary>
        void PlayGraphicSoundAndBlinkCheckbox(int index)
        {
            _checkmark.Ungray();
            _checkmark.Enable();
            _checkmark.StartFlashing();
            AudioManager.Play(_answerAudios[index], false);
        }

        /// <summary>
        /// Acts on the highlighted box. Box 3 goes to RightOption and any other box to WrongOption;
        /// if no box is highlighted, the loop body never runs and the press does nothing.
        /// </summary>
        void AnswerCheckPressed()
        {
            _checkmark.StopFlashing();
            foreach (var graphic in _answerboxes.Where(graphic => graphic.IsHighlighted))
            {
                StateManager.GoToState((int) graphic.Vars["Index"] == 3 ? RightOption : WrongOption);
                _checkmark.Highlight();
            }
        }

        /// <summary>
        /// Every caller in this class uses the default font size of 30 and sets its own size and
        /// position afterwards.
        /// </summary>
        void SetCommonTextStyle(IText text, int fontSize = 30)
        {
            text.SetHighlightColor(255, 132, 0);
            text.FontFamily = FontFamily.MyriadRoman;
            text.FontSize = fontSize;
            text.TextAlignment = TextAlignment.Left;
        }

        /// <summary>
        /// Builds the voice-over clip name from the number, so `NickAudio(17)` loads `WC_nick_17`.
        /// </summary>
        public IAudio NickAudio(int i)
        {
            return InitializeAudio(string.Format("WC_nick_{0}", i), AudioType.Vo);
        }
    }
}
