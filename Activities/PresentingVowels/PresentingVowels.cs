/*
 * Runs a vowel-introduction activity as a chain of numbered states. Each state is a method whose
 * switch on StateManager.Interaction does one step per interaction and waits on audio, video or
 * delays between steps. LoadMedia, called from the first Intro step, creates the graphics, clips
 * and video and wires the press handlers, and DataSet then picks the instruction clips, background
 * text and video. After the banner and video, the child taps a vowel; its handler stores the
 * letter, question number and clips, and MeetLetter shows three answer boxes whose assets are
 * named by that number. OptionSelected plays each tapped answer until all three boxes are
 * disabled, FinishQuestion returns the letter and loops back to letter choice while vowels remain,
 * and MyLetsGo ends the flow; dataset 3 goes from the video straight to LetsGoState.
 */
using System.Collections.Generic;

using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface;
using Imagine.Activities.Framework;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;

namespace Imagine.Activities.PresentingVowels
{
    [ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.Developer)]
    [ProductFeature(Product.ImagineU_GL3)]
    public class PresentingVowels : Activity
    {
        #region fields
        /// <summary>
        /// Filled only when DataSet is below 3; for any other dataset it stays null.
        /// </summary>
        private readonly PresentingVowelsData _presentingVowelsData;

        #region States
        /// <summary>
        /// State ids used by the State attributes and by StateManager.GoToState. The flow runs
        /// Intro, ShowVowels, then MeetLetter, OptionSelected and FinishQuestion once per chosen
        /// letter, and ends in LetsGo.
        /// </summary>
        protected const int IntroState = 10;
        protected const int ShowVowelsState = 20;
        protected const int MeetLetterState = 30;
        protected const int OptionSelectedState = 40;
        protected const int FinishQuestionState = 50;
        protected const int LetsGoState = 60;
        #endregion

        #region Graphics
        private IGraphic _splashScreen;
        private IGraphic _background;
        /// <summary>
        /// Created in LoadMedia only for DataSet 1 or 2, and ShowVowels only touches it when
        /// DataSet is below 3.
        /// </summary>
        private IGraphic _backgroundText;
        private IGraphic _vowelBanner;
        /// <summary>
        /// Per-question answer graphics, rebuilt in MeetLetter for each chosen letter and disposed
        /// in FinishQuestion; the Hi versions are swapped in when the matching box is pressed.
        /// </summary>
        private IGraphic _option1;
        private IGraphic _option2;
        private IGraphic _option3;
        private IGraphic _option1Hi;
        private IGraphic _option2Hi;
        private IGraphic _option3Hi;
        /// <summary>
        /// Three instances of the same AnswerBox asset. They parent the option graphics and take
        /// the presses, and a disabled box marks its answer as already heard.
        /// </summary>
        private IGraphic _answerBox1;
        private IGraphic _answerBox2;
        private IGraphic _answerBox3;

        /// <summary>
        /// Read-only access for derived classes to the private graphics and the remaining-letter
        /// list.
        /// </summary>
        protected IGraphic Test_background {get { return _background; }}
        protected IGraphic Test_vowelBanner {get { return _vowelBanner; }}
        protected IGraphic Test_option1 { get { return _option1; } }
        protected IGraphic Test_option2 { get { return _option2; } }
        protected IGraphic Test_option3 { get { return _option3; } }
        protected IGraphic Test_answerBox1 { get { return _answerBox1; } }
        protected IGraphic Test_answerBox2 { get { return _answerBox2; } }
        protected IGraphic Test_answerBox3 { get { return _answerBox3; } }

        /// <summary>
        /// Vowel graphics, parented to the banner in ShowVowels; each gets a highlight child sprite
        /// in LoadMedia.
        /// </summary>
        private IGraphic _a;
        private IGraphic _e;
        private IGraphic _i;
        private IGraphic _o;
        private IGraphic _u;

        protected IGraphic Test_a { get { return _a; } }
        protected IGraphic Test_e { get { return _e; } }
        protected IGraphic Test_i { get { return _i; } }
        protected IGraphic Test_o { get { return _o; } }
        protected IGraphic Test_u { get { return _u; } }

        /// <summary>
        /// Letter picked by the latest letter press; MeetLetter moves it to screen centre and
        /// FinishQuestion moves it back.
        /// </summary>
        private IGraphic _chosenLetterGraphic;
        #endregion Graphics

        #region Audio
        /// <summary>
        /// Which clip plays often depends on DataSet: the letter handlers, ShowVowels and
        /// MeetLetter use instruct27 to instruct33 when DataSet is above 1 and instruct3 and
        /// instruct5 to instruct10 otherwise, while instruct26 is for dataset 2 and instruct49 for
        /// dataset 3.
        /// </summary>
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct26;
        private IAudio _instruct27;
        private IAudio _instruct28;
        private IAudio _instruct29;
        private IAudio _instruct30;
        private IAudio _instruct31;
        private IAudio _instruct32;
        private IAudio _instruct33;
        private IAudio _instruct49;
        private IAudio _letsGo;
        /// <summary>
        /// An opening and a closing clip per vowel in a, e, i, o, u order: intro1 to intro10 when
        /// DataSet is 1 or lower, intro11 to intro20 when it is above 1.
        /// </summary>
        private IAudio _intro1;
        private IAudio _intro2;
        private IAudio _intro3;
        private IAudio _intro4;
        private IAudio _intro5;
        private IAudio _intro6;
        private IAudio _intro7;
        private IAudio _intro8;
        private IAudio _intro9;
        private IAudio _intro10;
        private IAudio _intro11;
        private IAudio _intro12;
        private IAudio _intro13;
        private IAudio _intro14;
        private IAudio _intro15;
        private IAudio _intro16;
        private IAudio _intro17;
        private IAudio _intro18;
        private IAudio _intro19;
        private IAudio _intro20;
        /// <summary>
        /// Set by the letter press handlers to the chosen vowel's clips, then played by MeetLetter
        /// and FinishQuestion.
        /// </summary>
        private IAudio _openingLetterIntro;
        private IAudio _closingLetterIntro;
        private IAudio _chosenLetterSound;
        /// <summary>
        /// Loaded in OptionSelected from _chosenAnswerString each time an answer box is pressed.
        /// </summary>
        private IAudio _chosenAnswerAudio;
        #endregion Audio

        /// <summary>
        /// SetVowelVideo picks the clip by DataSet, and ShowVowels disposes it right after
        /// playback.
        /// </summary>
        private IVideo _vowelVideo; //used to play the presentation of vowels video

        #region Locations
        /// <summary>
        /// Fixed top-left corners for the three answer boxes, 250 apart on one row at y 400.
        /// </summary>
        private readonly Point _option1Loc = new Point(50, 400);
        private readonly Point _option2Loc = new Point(300, 400);
        private readonly Point _option3Loc = new Point(550, 400);
        #endregion locations
        /// <summary>
        /// Screen position the chosen letter had on the banner, saved in MeetLetter so
        /// FinishQuestion can slide it back.
        /// </summary>
        private Point _letterBannerLocation;

        /// <summary>
        /// 1 to 5 for a, e, i, o, u, set by the letter handlers; it forms asset names, so i's
        /// second option is "Q3Target2Graphic".
        /// </summary>
        private int _questionNumber;
        /// <summary>
        /// Audio asset name of the pressed answer, such as "Q3Target2Audio".
        /// </summary>
        private string _chosenAnswerString;

        /// <summary>
        /// Vowels not yet chosen; each letter handler removes its own letter, and an empty list
        /// sends FinishQuestion to LetsGoState. Highlighting and enabling only walk this list, so
        /// chosen letters stay off.
        /// </summary>
        private List<IGraphic> _lettersToSelect;
        protected List<IGraphic> test_lettersToSelect { get { return _lettersToSelect; } }

        #endregion fields

        public PresentingVowels(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Dataset data is fetched only for DataSet values below 3.
            if(DataSet < 3)
            {
                _presentingVowelsData = new PresentingVowelsDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            }
        }

        #region States
        [State(IntroState)]
        public void Intro()
        {
            switch(StateManager.Interaction)
            {
                // LoadMedia has to run first, since every later step uses the media and handlers
                // it creates.
                case 0:
                    LoadMedia();
                    break;

                case 1:
                    // The splash goes to the top-left; instruct1 plays only when DataSet is below
                    // 3, so dataset 3 does not wait on audio here.
                    _splashScreen.Location = Point.Origin;
                    if(DataSet < 3)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    }
                    break;

                case 2:
                    StateManager.GoToState(ShowVowelsState);
                    break;

                // Interaction numbers past the listed steps repeat the interaction instead of
                // advancing; every state ends this way.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ShowVowelsState)]
        public void ShowVowels()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    if(DataSet < 3)
                    {
                        //remove the splashscreen and show the background graphics
                        _splashScreen.Dispose();
                        _backgroundText.Location = Point.Origin;
                        _background.Location = Point.Origin;
                    }
                    // Centres the banner horizontally and parks it just above the top edge (y is
                    // minus its height) so step 1 can slide it down; an 800 screen and a 600
                    // banner give x = 100.
                    _vowelBanner.Location = new Point(Constants.ScreenWidth/2 - _vowelBanner.Width/2, 0 - _vowelBanner.Height);
                    break;

                case 1:
                    // Values of DataSet outside 1 to 3 fall back to the dataset 1 clip.
                    switch(DataSet)
                    {
                        case 1:
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                            break;

                        case 2:
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct26));
                            break;

                        case 3:
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct49));
                            break;

                        default:
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                            break;
                    }
                    // The letters are parented before distribution so their positions are
                    // banner-relative and they travel with the banner as it slides.
                    SetLettersParent(_vowelBanner);
                    EvenlyDistributeLetters();

                    // The slide to y = 0 over a duration of 1500 starts at once, running alongside
                    // the instruction that WaitFor registered above.
                    _vowelBanner.MoveTo(new Point(Constants.ScreenWidth/2 - _vowelBanner.Width/2, 0), 1500, EaseType.Linear);
                    break;

                case 2:
                    //configure size of the video
                    _vowelVideo.Resize(800, 600);
                    //set video location

                    _vowelVideo.Location = new Point(Constants.ScreenWidth/2 - _vowelVideo.Width/2, Constants.ScreenHeight/2 - _vowelVideo.Height/2);
                    //play the video and wait for it to finish
                    StateManager.WaitFor(_vowelVideo.Play());
                    break;

                case 3: //dispose of vowel video
                    // _backgroundText exists only for DataSet 1 and 2.
                    if(DataSet < 3)
                    {
                        _backgroundText.Dispose();
                    }
                    _vowelVideo.Dispose();

                    // Dataset 3 ends here without letter selection; the others play instruct27
                    // (DataSet above 1) or instruct3 before the prompt.
                    if(DataSet == 3)
                        StateManager.GoToState(LetsGoState);
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(DataSet > 1 ? _instruct27 : _instruct3));
                    }
                    break;

                case 4:
                    // Prompt to pick a letter; only letters still in _lettersToSelect are
                    // highlighted.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    HighlightSelectableLetters();
                    break;

                case 5:
                    // Letters and banner become pressable and input opens with 15000; from here
                    // the letter press handlers drive the next state.
                    EnableSelectableLetters();
                    _vowelBanner.Enable();
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(MeetLetterState)]
        public void MeetLetter()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // Options are built for the current question and parented to their boxes, so
                    // _questionNumber 2 loads "Q2Target1Graphic" into box 1.
                    _option1 = InitializeGraphic("Q"+_questionNumber+"Target1Graphic", _answerBox1);
                    _option2 = InitializeGraphic("Q"+_questionNumber+"Target2Graphic", _answerBox2);
                    _option3 = InitializeGraphic("Q"+_questionNumber+"Target3Graphic", _answerBox3);
                    _option1Hi = InitializeGraphic("Q"+_questionNumber+"Target1HighlightGraphic", _answerBox1);
                    _option2Hi = InitializeGraphic("Q"+_questionNumber+"Target2HighlightGraphic", _answerBox2);
                    _option3Hi = InitializeGraphic("Q"+_questionNumber+"Target3HighlightGraphic", _answerBox3);

                    // The letter's banner-relative location plus the banner's position gives its
                    // screen position, read before the parent is cleared: a letter at (120, 20) on
                    // a banner at (100, 0) is saved as (220, 20). It is then detached and moved to
                    // screen centre over 900.
                    _letterBannerLocation = new Point(_chosenLetterGraphic.Location.X + _vowelBanner.Location.X, _chosenLetterGraphic.Location.Y + _vowelBanner.Y);
                    _chosenLetterGraphic.ChangeParentTo(null);
                    _chosenLetterGraphic.MoveTo(new Point(Constants.ScreenWidth/2 - _chosenLetterGraphic.Width/2, Constants.ScreenHeight/2 - _chosenLetterGraphic.Height/2), 900);
                    break;

                case 1:
                    // All three options are sized from box 1 alone, half its width and height; the
                    // boxes share one asset.
                    _option1.Resize(_answerBox1.Width/2, _answerBox1.Height/2);
                    _option2.Resize(_answerBox1.Width/2, _answerBox1.Height/2);
                    _option3.Resize(_answerBox1.Width/2, _answerBox1.Height/2);
                    //slightly larger highlight graphic to use on the animation instead of constantly resizing the highlight graphics
                    _option1Hi.Resize(0.74);
                    _option2Hi.Resize(0.74);
                    _option3Hi.Resize(0.74);

                    // Opening clip of the chosen vowel, set by its press handler.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_openingLetterIntro));
                    break;

                case 2:
                    StateManager.WaitFor(Delay(1500));
                    break;

                case 3:

                    // Boxes are shown and placed in a row at their fixed locations.
                    ShowAnswerBoxes();
                    _answerBox1.Location = _option1Loc;
                    _answerBox2.Location = _option2Loc;
                    _answerBox3.Location = _option3Loc;

                    _option1.CenterRegPoint(false, true, false);
                    _option2.CenterRegPoint(false, true, false);
                    _option3.CenterRegPoint(false, true, false);
                    _option1Hi.CenterRegPoint(false, true, false);
                    _option2Hi.CenterRegPoint(false, true, false);
                    _option3Hi.CenterRegPoint(false, true, false);

                    // Highlights start hidden; an option handler swaps one in for its plain
                    // graphic.
                    _option1Hi.Visible = false;
                    _option2Hi.Visible = false;
                    _option3Hi.Visible = false;

                    // Box midpoint minus box location is the box centre in the box's own
                    // coordinates, which the child option needs: a midpoint of (150, 475) for a
                    // box at (50, 400) gives (100, 75).
                    _option1.Location = _answerBox1.GetMidPoint() - _answerBox1.Location;
                    _option2.Location = _answerBox2.GetMidPoint() - _answerBox2.Location;
                    _option3.Location = _answerBox3.GetMidPoint() - _answerBox3.Location;

                    _option1Hi.Location = _answerBox1.GetMidPoint() - _answerBox1.Location;
                    _option2Hi.Location = _answerBox2.GetMidPoint() - _answerBox2.Location;
                    _option3Hi.Location = _answerBox3.GetMidPoint() - _answerBox3.Location;
                    //Bring up instructions
                    var bringingThereSequence = InitializeAudioSequence(DataSet > 1 ? _instruct28 : _instruct5, _chosenLetterSound);
                    StateManager.WaitFor(AudioManager.PlayInstruction(bringingThereSequence));
                    break;

                case 4:
                    // Boxes are enabled only after that sequence, since step 3 waits on it.
                    EnableAnswerBoxes();
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(OptionSelectedState)]
        public void OptionSelected()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // Loaded here, as a required voiceover, because the asset name is only known
                    // after a box press.
                    _chosenAnswerAudio = InitializeAudio(_chosenAnswerString, AudioType.Voiceover, required:true);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_chosenAnswerAudio));
                    break;

                case 2:
                    StateManager.WaitFor(Delay(1500));
                    break;

                case 3:
                    // Each option handler disables its own box, so three disabled boxes mean every
                    // answer has been heard; otherwise the next step reopens input so the
                    // remaining boxes can be pressed.
                    if(!_answerBox1.IsEnabled && !_answerBox2.IsEnabled && !_answerBox3.IsEnabled)
                    {
                        StateManager.GoToState(FinishQuestionState);
                    }
                    break;

                case 4:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FinishQuestionState)]
        public void FinishQuestion()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // Option graphics are disposed because MeetLetter builds a fresh set for the
                    // next question; the boxes are only hidden since they are reused.
                    HideAnswerBoxes();
                    _option1Hi.Dispose();
                    _option2Hi.Dispose();
                    _option3Hi.Dispose();
                    _option1.Dispose();
                    _option2.Dispose();
                    _option3.Dispose();
                    // The closing clip plays while the letter slides back to its saved banner
                    // position; disabling it keeps it from being picked again.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_closingLetterIntro));
                    _chosenLetterGraphic.MoveTo(_letterBannerLocation, 1500);
                    _chosenLetterGraphic.Disable();
                    break;

                case 1:
                    // No vowels left ends the activity; otherwise the next two steps re-prompt
                    // with the remaining letters, as ShowVowels steps 4 and 5 do.
                    if(_lettersToSelect.Count < 1)
                    {
                        StateManager.GoToState(LetsGoState);
                    }
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    HighlightSelectableLetters();
                    break;

                case 3:
                    EnableSelectableLetters();
                    _vowelBanner.Enable();
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(LetsGoState)]
        public void MyLetsGo()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // The LetsGo button is turned off before its clip plays; the audio handlers
                    // below highlight it while that clip runs.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);

                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    break;

                case 1:
                    // Input reopens after the clip; this state has no transition of its own.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion States

        /// <summary>
        /// Creates all media in one pass and attaches the press handlers once, so they stay wired
        /// across every question.
        /// </summary>
        private void LoadMedia()
        {
            _splashScreen = InitializeGraphic("SplashScreen");
            _background = InitializeGraphic("Background");
            // Only datasets 1 and 2 get background text.
            switch(DataSet)
            {
                case 1:
                    _backgroundText = InitializeGraphic("Background_SV");
                    break;
                case 2:
                    _backgroundText = InitializeGraphic("Background_LV");
                    break;
            }

            _vowelBanner = InitializeGraphic("Banner");
           
            // The same asset loaded three times, one per answer slot.
            _answerBox1 = InitializeGraphic("AnswerBox");
            _answerBox2 = InitializeGraphic("AnswerBox");
            _answerBox3 = InitializeGraphic("AnswerBox");

            SetVowelVideo();

            _answerBox1.Pressed += Option1OnPressed;
            _answerBox2.Pressed += Option2OnPressed;
            _answerBox3.Pressed += Option3OnPressed;

            _a = InitializeGraphic("Vowel_a");
            _e = InitializeGraphic("Vowel_e");
            _i = InitializeGraphic("Vowel_i");
            _o = InitializeGraphic("Vowel_o");
            _u = InitializeGraphic("Vowel_u");

            // Each highlight is created as a child of its letter and assigned as its
            // HighlightSprite.
            _a.HighlightSprite = InitializeGraphic("Vowel_a_hi", _a);
            _e.HighlightSprite = InitializeGraphic("Vowel_e_hi", _e);
            _i.HighlightSprite = InitializeGraphic("Vowel_i_hi", _i);
            _o.HighlightSprite = InitializeGraphic("Vowel_o_hi", _o);
            _u.HighlightSprite = InitializeGraphic("Vowel_u_hi", _u);

            // Starts with all five vowels; each letter handler removes its own.
            _lettersToSelect = new List<IGraphic> {_a, _e, _i, _o, _u};
            AddLetterPressEvents();

            // Every clip is marked required, including those the current DataSet never plays.
            _instruct1 = InitializeAudio("Instruct1", required: true);
            _instruct2 = InitializeAudio("Instruct2", required: true);
            _instruct3 = InitializeAudio("Instruct3", required: true);
            _instruct4 = InitializeAudio("Instruct4", required: true);
            _instruct5 = InitializeAudio("Instruct5", required: true);
            _instruct6 = InitializeAudio("Instruct6", required: true);
            _instruct7 = InitializeAudio("Instruct7", required: true);
            _instruct8 = InitializeAudio("Instruct8", required: true);
            _instruct9 = InitializeAudio("Instruct9", required: true);
            _instruct10 = InitializeAudio("Instruct10", required: true);
            _instruct26 = InitializeAudio("Instruct26", required: true);
            _instruct27 = InitializeAudio("Instruct27", required: true);
            _instruct28 = InitializeAudio("Instruct28", required: true);
            _instruct29 = InitializeAudio("Instruct29", required: true);
            _instruct30 = InitializeAudio("Instruct30", required: true);
            _instruct31 = InitializeAudio("Instruct31", required: true);
            _instruct32 = InitializeAudio("Instruct32", required: true);
            _instruct33 = InitializeAudio("Instruct33", required: true);
            _instruct49 = InitializeAudio("Instruct49", required: true);
            _letsGo = InitializeAudio("LetsGo", required: true);
            _intro1 = InitializeAudio("Intro1", required: true);
            _intro2 = InitializeAudio("Intro2", required: true);
            _intro3 = InitializeAudio("Intro3", required: true);
            _intro4 = InitializeAudio("Intro4", required: true);
            _intro5 = InitializeAudio("Intro5", required: true);
            _intro6 = InitializeAudio("Intro6", required: true);
            _intro7 = InitializeAudio("Intro7", required: true);
            _intro8 = InitializeAudio("Intro8", required: true);
            _intro9 = InitializeAudio("Intro9", required: true);
            _intro10 = InitializeAudio("Intro10", required: true);
            _intro11 = InitializeAudio("Intro11", required: true);
            _intro12 = InitializeAudio("Intro12", required: true);
            _intro13 = InitializeAudio("Intro13", required: true);
            _intro14 = InitializeAudio("Intro14", required: true);
            _intro15 = InitializeAudio("Intro15", required: true);
            _intro16 = InitializeAudio("Intro16", required: true);
            _intro17 = InitializeAudio("Intro17", required: true);
            _intro18 = InitializeAudio("Intro18", required: true);
            _intro19 = InitializeAudio("Intro19", required: true);
            _intro20 = InitializeAudio("Intro20", required: true);
        }

        private void SetVowelVideo()
        {
            // Any DataSet other than 2 or 3 loads the short vowel video.
            switch(DataSet)
            {
                case 1:
                    _vowelVideo = InitializeVideo("ShortVowel");
                    break;
                case 2:
                    _vowelVideo = InitializeVideo("LongVowel");
                    break;
                case 3:
                    _vowelVideo = InitializeVideo("MixedVowel");
                    break;
                default:
                    _vowelVideo = InitializeVideo("ShortVowel");
                    break;
            }
        }

        private void EvenlyDistributeLetters()
        {
            // Spreads all five letters, not just the remaining ones, across the banner from x 0 to
            // its width, on a row that vertically centres a letter as tall as _a: a banner height
            // of 120 and letter height of 80 give y 20. The letters must already be parented for
            // these banner-relative points.
            List<IGraphic> letters = new List<IGraphic>{_a, _e, _i, _o, _u};
            letters.EvenlyDistribute(new Point(0, _vowelBanner.Height/2 - _a.Height/2), new Point(_vowelBanner.Width, _vowelBanner.Height/2 - _a.Height/2));
        }

        private void HideAnswerBoxes()
        {
            _answerBox1.Visible = false;
            _answerBox2.Visible = false;
            _answerBox3.Visible = false;
        }

        private void ShowAnswerBoxes()
        {
            _answerBox1.Visible = true;
            _answerBox2.Visible = true;
            _answerBox3.Visible = true;
        }

        private void EnableAnswerBoxes()
        {
            _answerBox1.Enable();
            _answerBox2.Enable();
            _answerBox3.Enable();
        }

        private void AddLetterPressEvents()
        {
            _a.Pressed += AOnPressed;
            _e.Pressed += EOnPressed;
            _i.Pressed += IOnPressed;
            _o.Pressed += OOnPressed;
            _u.Pressed += UOnPressed;
        }

        /// <summary>
        /// Reparents all five letters to the given sprite.
        /// </summary>
        private void SetLettersParent(ISprite g)
        {
            _a.ChangeParentTo(g);
            _e.ChangeParentTo(g);
            _i.ChangeParentTo(g);
            _o.ChangeParentTo(g);
            _u.ChangeParentTo(g);
        }

        private void HighlightSelectableLetters()
        {
            // Only unchosen letters are highlighted.
            foreach(IGraphic letter in _lettersToSelect)
            {
                letter.Highlight();
            }
        }

        private void UnhighlightLetters()
        {
            // Clears the highlight on all five letters, chosen or not.
            _a.Unhighlight();
            _e.Unhighlight();
            _i.Unhighlight();
            _o.Unhighlight();
            _u.Unhighlight();
        }

        private void EnableSelectableLetters()
        {
            // Only unchosen letters become pressable; chosen ones stay disabled from their press
            // and from FinishQuestion.
            foreach(IGraphic letter in _lettersToSelect)
            {
                letter.Enable();
            }
        }

        private void DisableLetters()
        {
            // Disables all five letters so none can be pressed while a question runs.
            _a.Disable();
            _e.Disable();
            _i.Disable();
            _o.Disable();
            _u.Disable();
        }

        private void UOnPressed(object sender, PressEventArgs e)
        {
            // Every letter handler follows one pattern: input and letters are shut off, the letter
            // leaves the remaining list, and its question number, graphic and clips are stored
            // before MeetLetterState. Letter n (a = 1 to u = 5) uses intro clips 2n-1 and 2n, plus
            // 10 when DataSet is above 1; for u that is intro9 and intro10 or intro19 and intro20,
            // with instruct10 or instruct33 as its sound.
            DisableUserInput(true);
            DisableLetters();
            UnhighlightLetters();
            _lettersToSelect.Remove(_u);
            _questionNumber = 5;
            _chosenLetterGraphic = _u;
            _openingLetterIntro = DataSet > 1 ? _intro19 : _intro9;
            _closingLetterIntro = DataSet > 1 ? _intro20 : _intro10;
            _chosenLetterSound = DataSet > 1 ? _instruct33 : _instruct10;
            StateManager.GoToState(MeetLetterState);
        }

        private void OOnPressed(object sender, PressEventArgs e)
        {
            DisableUserInput(true);
            DisableLetters();
            UnhighlightLetters();
            _lettersToSelect.Remove(_o);
            // o is question 4: intro7 and intro8, or intro17 and intro18 when DataSet is above 1.
            _questionNumber = 4;
            _chosenLetterGraphic = _o;
            _openingLetterIntro = DataSet > 1 ? _intro17 : _intro7;
            _closingLetterIntro = DataSet > 1 ? _intro18 : _intro8;
            _chosenLetterSound = DataSet > 1 ? _instruct32 : _instruct9;
            StateManager.GoToState(MeetLetterState);
        }

        private void IOnPressed(object sender, PressEventArgs e)
        {
            DisableUserInput(true);
            DisableLetters();
            UnhighlightLetters();
            _lettersToSelect.Remove(_i);
            _questionNumber = 3;
            _chosenLetterGraphic = _i;
            _openingLetterIntro = DataSet > 1 ? _intro15 : _intro5;
            _closingLetterIntro = DataSet > 1 ? _intro16 : _intro6;
            _chosenLetterSound = DataSet > 1 ? _instruct31 : _instruct8;
            StateManager.GoToState(MeetLetterState);
        }
        
        private void EOnPressed(object sender, PressEventArgs e)
        {
            DisableUserInput(true);
            DisableLetters();
            UnhighlightLetters();
            _lettersToSelect.Remove(_e);
            _questionNumber = 2;
            _chosenLetterGraphic = _e;
            _openingLetterIntro = DataSet > 1 ? _intro13 : _intro3;
            _closingLetterIntro = DataSet > 1 ? _intro14 : _intro4;
            _chosenLetterSound = DataSet > 1 ? _instruct30 : _instruct7;
            StateManager.GoToState(MeetLetterState);
        }

        private void AOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            DisableUserInput(true);
            DisableLetters();
            UnhighlightLetters();
            _lettersToSelect.Remove(_a);
            _questionNumber = 1;
            _chosenLetterGraphic = _a;
            _openingLetterIntro = DataSet > 1 ? _intro11 : _intro1;
            _closingLetterIntro = DataSet > 1 ? _intro12 : _intro2;
            _chosenLetterSound = DataSet > 1 ? _instruct29 : _instruct6;
            StateManager.GoToState(MeetLetterState);
        }

        private void Option1OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            // Each option handler disables only its own box, which OptionSelected counts, swaps
            // the plain graphic for its highlight and builds the audio name, so question 4 with
            // box 1 gives "Q4Target1Audio".
            DisableUserInput(true);
            _answerBox1.Disable();
            _option1.Visible = false;
            _option1Hi.Visible = true;
            _chosenAnswerString = "Q" + _questionNumber + "Target1Audio";
            StateManager.GoToState(OptionSelectedState);
        }

        private void Option2OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            DisableUserInput(true);
            _answerBox2.Disable();
            _option2.Visible = false;
            _option2Hi.Visible = true;
            _chosenAnswerString = "Q" + _questionNumber + "Target2Audio";
            StateManager.GoToState(OptionSelectedState);
        }

        private void Option3OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            DisableUserInput(true);
            _answerBox3.Disable();
            _option3.Visible = false;
            _option3Hi.Visible = true;
            _chosenAnswerString = "Q" + _questionNumber + "Target3Audio";
            StateManager.GoToState(OptionSelectedState);
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Highlights the LetsGo nav button while the clip loaded under the "LetsGo" name
            // plays; the base handler still runs for every clip.
            switch(e.AudioRecord.Name)
            {
                case "LetsGo":
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Removes that highlight when the same clip stops.
            switch(e.AudioRecord.Name)
            {
                case "LetsGo":
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;
            }
            base.AudioManager_AudioStopped(sender, e);
        }
    }
}
