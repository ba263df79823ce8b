using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Xml.XPath;
using QuaviTix;
using QuaviTix.Data;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Helpers;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Primitives;
using Imagine.Interface.Media;
using Points = QuaviTix.Point;
using Colors = QuaviTix.Colors;
using Language = QuaviTix.Language;
using QuaviTix.DynamicDataPOCOs;


namespace Imagine.Activities.AConjugarIntroduccion
{
    /// <summary>
    /// This is a learning activity.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Visible), ProductFeature(Product.Imagine_Espanol)]
    public class AConjugarIntroduccion : Activity
    {
        //My constructor takes base class, ActivityDependencies, as its parameter.
        public AConjugarIntroduccion(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Row 0 supplies the stem, target verb, left ending and left pronoun, and row 1
            // supplies only the right ending and pronoun, so the dataset needs at least two rows
            // and row 1's stem is never read.
            _data = new AConjugarIntroduccionDataProvider(this.DynamicDataProvider).GetDatasetData(this.DataSet);
            _stem = _data.Data[0].Stem;
            _leftEnding = _data.Data[0].Ending;
            _rightEnding = _data.Data[1].Ending;
            _leftPronoun = _data.Data[0].Pronoun;
            _rightPronoun = _data.Data[1].Pronoun;
            _targetVerb = _data.Data[0].TargetVerb;
            // For example, stem "habl" with endings "o" and "as" gives _conj1 "hablo" and _conj2
            // "hablas"; these strings are later joined into audio and video file names.
            _conj1 = _stem + _leftEnding;
            _conj2 = _stem + _rightEnding;
        }
        //Fields
        #region Fields

        #region States
        protected const int Intro = 1;
        protected const int IntroVideo = 2;
        protected const int IntroduceConjugations = 3;
        protected const int TeachConjugations = 4;
        protected const int ReviewConjugationsHighlighter = 5;
        protected const int ReviewConjugationsKeyBoard = 6;
        /// <summary>
        /// WaitingToType, CorrectLetter and IncorrectLetter form the per-letter typing loop;
        /// GoToStateAfterLetter decides when to leave it.
        /// </summary>
        protected const int WaitingToType = 8;
        protected const int CorrectLetter = 9;
        protected const int IncorrectLetter = 10;
        protected const int NextWordToType = 11;
        protected const int End = 12;
        protected const int HighlightIncorrect = 13;

        // redirect to Stage 6 after an incorrect highlight
        #endregion

        //underscore width for words with accented letters
        private const int _underscoreWidth = 40;


        //data fields
        private AConjugarIntroduccionDatasetData _data;


        //sprite fields
        private IKeyboardSprite _keyboardSprite;

        #region ISprites

        /// <summary>
        /// Gates HiglightIText: set to true in step 1 of ReviewConjugationsHighlighter and cleared
        /// in step 0 of ReviewConjugationsKeyBoard.
        /// </summary>
        private bool _isHighlighting = false;

        /// <summary>
        /// A hidden 10x10 rectangle that is moved to each press point so IsCollidingWith can tell
        /// which word part was pressed.
        /// </summary>
        private IRectangleSprite _highlighterPoint;

        /// <summary>
        /// These protected read-only accessors expose private sprites and typing progress to
        /// derived classes without letting them replace the fields.
        /// </summary>
        protected IGraphic test_introTVButton { get { return _introTVButton; } }
        protected IButtonSprite test_doneButton { get { return _doneButton; } }
        protected IKeyboardSprite test_keyboardSprite { get { return _keyboardSprite; } }
        protected string test_wordToType { get { return _wordToType; } }
        protected int test_currentLetterIndex { get { return _currentLetterIndex; } }
        protected List<IText> test_wordLinkLeft { get { return _wordLinkLeft; } }
        protected List<IText> test_wordLinkRight { get { return _wordLinkRight; } }
        #endregion


        #region Colors

        /// <summary>
        /// Keyed by each data row's SkillName, and written only by the done-button handler: {1, 1}
        /// when both endings were highlighted correctly and {0, 1} otherwise. A later press
        /// overwrites the earlier pair, and two rows with the same SkillName share one entry. End
        /// hands the dictionary to SetPercentageScoresData; typing results never write to it.
        /// </summary>
        protected Dictionary<string, Int16[]> _scoring = new Dictionary<string, Int16[]>();

        /// <summary>
        /// Read by both conjugation cue handlers: while true, the whole word is enlarged and
        /// highlighted. The right-hand handler sets it to false, so the replay in TeachConjugations
        /// step 7 highlights only the endings.
        /// </summary>
        private bool _isFirstTime = true;
        private Color _greenColor = new Color(135, 175, 33);
        private Color _orangeColor = new Color(208, 78, 0);
        /// <summary>
        /// Starts as yellow. InitAudioSequenceForInstruct7 switches it to orange for the pronoun
        /// cue tints, and HiglightIText resets it to yellow on every press. All BackgroundColor
        /// comparisons use whatever value it holds at that moment.
        /// </summary>
        private Color _highlightColor = new Color(253, 209, 75);
        private Color _whiteColor = new Color(240, 240, 240);
        private Color _greyColor = new Color(100, 100, 100);
        /// <summary>
        /// The colors the pronouns go back to at the cue points "first_end" and "sec_end";
        /// InitAudioSequenceForInstruct7 changes both to black.
        /// </summary>
        private Color _leftOrigColor = new Color(135, 175, 33);
        private Color _rightOrigColor = new Color(208, 78, 0);


        #endregion


        #region Audios

        private IAudio _title;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _infinitive;
        private IAudio _firstConj;
        private IAudio _secConj;

        /// <summary>
        /// Loaded by InitEngFadeAudios as either narration or instruction; 24 and 25 prompt the
        /// typing of each word (play and replay), and 26 and 27 close the activity in End.
        /// </summary>
        private IAudio _instruct24;
        private IAudio _instruct25;
        private IAudio _instruct26;
        private IAudio _instruct27;

        #region KeyboardAudios

        private IAudio _firstConjOnly;
        private IAudio _secConjOnly;

        #endregion


        #region ReviewHighlighterAudios

        private IAudio _pronounsTogether;
        private IAudio _muyBien;
        private IAudio _clickHere;
        private IAudio _instruct8;
        private IAudio _instruct9;
        /// <summary>
        /// Assembled later, in TeachConjugations step 5 and highlighter step 0; the clips used
        /// depend on whether the two endings are equal.
        /// </summary>
        private AudioSequence _instruct6;
        private AudioSequence _instruct7;

        /// <summary>
        /// _instruct10 is picked in highlighter step 2 and _instruct11 in HighlightIncorrect step
        /// 0, each choosing a clip by whether the endings match.
        /// </summary>
        private IAudio _instruct10;
        private IAudio _instruct11;
        #endregion
        #endregion

        #region IGraphics

        /// <summary>
        /// _background's HighlightSprite is the blurred backdrop shown while the robot is zoomed,
        /// from IntroVideo step 0 until TeachConjugations step 1.
        /// </summary>
        private IGraphic _splashScreen;
        private IGraphic _background;
        private IGraphic _bigMonitor;
        private IGraphic _twoLilBots;

        private IGraphic _introTVButton;
        private IGraphic _introRedRobot;
        private IGraphic _zoomRobot;
        private IGraphic _twoLilMonitors;
        private IGraphic _wideMonitor;

        #endregion

        #region IButtons

        /// <summary>
        /// Created in the highlighter state and disposed in step 0 of ReviewConjugationsKeyBoard.
        /// </summary>
        private IButtonSprite _doneButton;

        #endregion

        #region IAnimations

        /// <summary>
        /// Each animation is played once in one step and disposed in a later step.
        /// </summary>
        private IAnimation _enterRedRobotAnimation;
        private IAnimation _splashScreenAnimation;
        private IAnimation _zoomRobotAnimation;
        private IAnimation _robotDropMonitorInAnimation;
        private IAnimation _robotInMonitorOutAnimation;
        private IAnimation _robotDropLilBotsInAnimation;
        private IAnimation _lilbotsDropAnimation;
        private IAnimation _lilMonitorsInAnimation;
        private IAnimation _lilMonitorsOutAnimation;

        #endregion

        #region IVideos

        /// <summary>
        /// File names are built from the target verb, and for the two conjugation videos also from
        /// the pronoun and the conjugated form.
        /// </summary>
        private IVideo _introVideo;
        private IVideo _firstConjVideo;
        private IVideo _secondConjVideo;

        #endregion


        #region ITexts

        private IText _verb;
        private IText _zoomRobotText;

        private IText _leftProText;
        private IText _rightProText;

        /// <summary>
        /// Rebuilt by SetupVerbConjugationsForTwoRobots, which disposes the old texts first; the
        /// cue handlers read these fields each time they fire, so they act on the current texts.
        /// </summary>
        private IText _lilBotWordLeft;
        private IText _lilBotWordRight;

        /// <summary>
        /// The model line "pronoun stem+ending" shown above the underscores; IncorrectLetter
        /// highlights single characters in it.
        /// </summary>
        private IText _copyOnKeyboardText;

        #endregion

        #region Variables

        private string _stem;
        private string _leftEnding;
        private string _rightEnding;
        private string _leftPronoun;
        private string _rightPronoun;
        private string _targetVerb;
        /// <summary>
        /// Tells GoToStateAfterLetter which of the two words is being typed, and its length offsets
        /// the highlighted character in _copyOnKeyboardText.
        /// </summary>
        private string _currentPronoun;

        private string _conj1;
        private string _conj2;

        private string _wordToType;

        /// <summary>
        /// Each list holds exactly two texts, index 0 the stem and index 1 the ending; the
        /// highlight and check code indexes them directly.
        /// </summary>
        private List<IText> _wordLinkLeft;
        private List<IText> _wordLinkRight;

        /// <summary>
        /// _numLetterInWordToType equals _wordToType.Length and _currentLetterIndex is the 0-based
        /// position of the next letter; the loop ends when the index reaches the count.
        /// </summary>
        private int _numLetterInWordToType;
        private int _currentLetterIndex;
        /// <summary>
        /// Starts at 1 and is reset to 1 after each letter. IncorrectLetter increments it first, so
        /// the first wrong key makes it 2 (retry allowed) and a second wrong key makes it 3 (the
        /// letter is filled in for the student).
        /// </summary>
        private int _numOfIncorrectAttempts;

        /// <summary>
        /// One underscore graphic per letter of _wordToType, replaced whole by
        /// SetupUnderscoresToTypeWord.
        /// </summary>
        private List<IGraphic> _underscores;
        #endregion

        #region Points & Locations

        /// <summary>
        /// Centers of the two small monitors, used to place the pronouns and the word links in the
        /// highlighter state.
        /// </summary>
        private Point _centerPointLeftMonitor = new Point(185, 239);
        private Point _centerPointRightMonitor = new Point(580, 235);
        private Point _highlighterOrigLoc = new Point(340, 125);

        #endregion
        #endregion



        #region States

        #region Intro

        /// <summary>
        /// Steps 0 and 1 load and then place the intro sprites, step 2 plays the splash and title,
        /// steps 3 and 4 bring in the robot and its first instruction, and step 6 arms the TV
        /// button. Any later interaction value falls to RepeatInteraction until the button handler
        /// moves to IntroVideo.
        /// </summary>
        [StateAttribute(Intro)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                //first interaction of theis state, intialize any sprites and animations we need for this state
                case (0):
                    {
                        // Audio has to be loaded here because the handlers and later states play
                        // _title, _instruct1 and _instruct2 without loading them again.
                        InitAudio();
                        InitIntroGraphicsAndVideo();
                        break;
                    }
                //start the state by setting up and enabling UserInput with WaitFor
                case (1):
                    {
                        SetupIntroGraphicsAndVideo();
                        break;
                    }
                case (2):
                    {
                        StateManager.WaitFor(_splashScreenAnimation.Play());
                        // Both waits are registered in the same step, so step 3 begins only after
                        // the splash animation, the title audio and the 1500 ms delay have all
                        // finished.
                        StateManager.WaitFor(AudioManager.Play(_title), Delay(1500));
                        break;
                    }
                case (3):
                    {
                        _splashScreenAnimation.Dispose();
                        //play red robot enter animation
                        StateManager.WaitFor(_enterRedRobotAnimation.Play());
                        break;
                    }
                case (4):
                    {
                        _enterRedRobotAnimation.Dispose();
                        // The static robot replaces the disposed enter animation in the same
                        // position.
                        _introRedRobot.Location = Points.Origin;
                        StateManager.WaitFor(AudioManager.Play(_instruct1));
                        break;
                    }
                case (5):
                    {
                        StateManager.WaitFor(Delay(750));
                        break;
                    }
                case (6):
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));

                        // This is the same condition that chose Instruction rather than Narration
                        // in InitAudio (English with DataSet 4 or less is the exception); in those
                        // cases instruct_3 is set as the last instruction after instruct_2 has
                        // been played.
                        if (Student.L1 != Language.English || DataSet > 4)
                        {
                            AudioManager.SetLastInstruction(_instruct3);
                        }

                        _introTVButton.StartFlashing();
                        // This only subscribes the press handler; the button is enabled on the
                        // next line, so the handler is already attached when the first press can
                        // arrive.
                        IntroTVButtonClicked();
                        _introTVButton.Enable();
                        UserInput.Enable();
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        //Helper Graphics and sprites
        private void InitAudio()
        {
            // English L1 with DataSet 1–4 loads the fade audios as narration; English with DataSet
            // 5 or higher, and every other L1, loads them as instruction. For example, English
            // with DataSet 5 gives Instruction.
            if (Student.L1 == Language.English)
            {
                if (DataSet <= 4)
                {
                    InitEngFadeAudios(AudioType.Narration);
                }
                else
                {
                    InitEngFadeAudios(AudioType.Instruction);
                }
            }
            else
            {
                InitEngFadeAudios(AudioType.Instruction);
            }
            InitRestOfAudios();
        }

        /// <summary>
        /// These clips are loaded as Instruction whatever the student's language.
        /// </summary>
        private void InitRestOfAudios()
        {
            _title = InitializeAudio("ConjC_instruct_title", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct3 = InitializeAudio("ConjC_instruct_3", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct4 = InitializeAudio("ConjC_instruct_4", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct5 = InitializeAudio("ConjC_instruct_5", AudioType.Instruction, AudioRequirement.Required, true);
            _clickHere = InitializeAudio("ConjC_instruct_28", AudioType.Instruction, AudioRequirement.Required, true);
        }

        /// <summary>
        /// Loads instructions 1, 2 and 24–27 with the type chosen by InitAudio.
        /// </summary>
        private void InitEngFadeAudios(AudioType audioType)
        {
            _instruct1 = InitializeAudio("ConjC_instruct_1", audioType, AudioRequirement.Required, true);
            _instruct2 = InitializeAudio("ConjC_instruct_2", audioType, AudioRequirement.Required, true);

            _instruct24 = InitializeAudio("ConjC_instruct_24", audioType, AudioRequirement.Required, true);
            _instruct25 = InitializeAudio("ConjC_instruct_25", audioType, AudioRequirement.Required, true);
            _instruct26 = InitializeAudio("ConjC_instruct_26", audioType, AudioRequirement.Required, true);
            _instruct27 = InitializeAudio("ConjC_instruct_27", audioType, AudioRequirement.Required, true);
        }

        /// <summary>
        /// Needs _infinitive (loaded in IntroduceConjugations step 0) and both pronouns.
        /// _pronounsTogether is built here and is always Instruction type; its file name joins the
        /// two pronouns. This must run before AddCuePointsToPronouns, which subscribes to it, and
        /// before InitAudioSequenceForInstruct7, which reuses it.
        /// </summary>
        private void InitAudioSequenceForInstruct6(AudioType audioType)
        {
            var _6a = InitializeAudio("ConjC_instruct_6", audioType, AudioRequirement.Required, true);
            var _6b = InitializeAudio("ConjC_instruct_7", audioType, AudioRequirement.Required, true);
            var _6d = InitializeAudio("ConjC_instruct_9", audioType, AudioRequirement.Required, true);
            _pronounsTogether = InitializeAudio("Conjc_pron_" + _leftPronoun + _rightPronoun + "_esp", AudioType.Instruction, AudioRequirement.Required, true);

            // Clips 6, 7 and 9 and the infinitive are shared; endings that differ use clips 8 and
            // 10, and equal endings use 12 and 13 in the same slots.
            if (_leftEnding != _rightEnding)
            {
                var _6c = InitializeAudio("ConjC_instruct_8", audioType, AudioRequirement.Required, true);
                var _6e = InitializeAudio("ConjC_instruct_10", audioType, AudioRequirement.Required, true);

                _instruct6 = new AudioSequence(_6a, _6b, _infinitive, _6c, _6d, _pronounsTogether, _6e);
            }
            else
            {
                var _6f = InitializeAudio("ConjC_instruct_12", audioType, AudioRequirement.Required, true);
                var _6g = InitializeAudio("ConjC_instruct_13", audioType, AudioRequirement.Required, true);

                _instruct6 = new AudioSequence(_6a, _6b, _infinitive, _6f, _6d, _pronounsTogether, _6g);
            }
        }

        private void InitAudioSequenceForInstruct7(AudioType audioType)
        {
            // Differing endings add the pronoun pair after clip 14; equal endings play clip 21
            // alone, so the pronoun cue tints only occur in the first case.
            if (_leftEnding != _rightEnding)
            {
                var _7a = InitializeAudio("ConjC_instruct_14", audioType, AudioRequirement.Required, true);
                _instruct7 = new AudioSequence(_7a, _pronounsTogether);
            }
            else
            {
                var _7a = InitializeAudio("ConjC_instruct_21", audioType, AudioRequirement.Required, true);
                _instruct7 = new AudioSequence(_7a);
            }

            // Side effect: from now on the pronoun cue handlers restore black instead of green or
            // orange, and the highlight tint becomes orange until HiglightIText resets it to
            // yellow on the first press.
            _leftOrigColor = Colors.Black;
            _rightOrigColor = Colors.Black;
            _highlightColor = _orangeColor;
        }

        private void InitKeyboard()
        {
            // Starts hidden below the scene at y = 600; the touch-screen branch of
            // ReviewConjugationsKeyBoard slides it up and shows it.
            _keyboardSprite = InitializeKeyboard("Keyboard_base", "Keyboard_key", "Keyboard_key", "Keyboard_key", null, null, null, true, true);
            _keyboardSprite.Visible = false;
            _keyboardSprite.ZIndex = 2;

            // Any key press cuts off the audio that is playing, so a prompt does not talk over the
            // student's typing.
            _keyboardSprite.KeyPressBegan += (s, e) =>
            {
                AudioManager.InterruptAudio();
            };
            _keyboardSprite.Location = new Points(50.0, 600.0);
        }

        private void SetupKeyboard()
        {
            // Called in ReviewConjugationsKeyBoard step 1, after InitKeyboard created the sprite
            // in step 0.
            _keyboardSprite.LayoutKeys(new Points(0.0, -7.0), 41, 25, 63, 75, 25);
        }

        private void InitHighlightingGraphics()
        {
            // Only used for collision tests, so it stays invisible.
            _highlighterPoint = InitializeRectangleSprite(new Rect(0, 0, 10, 10));
            _highlighterPoint.Visible = false;
            _highlighterPoint.SetColor(Colors.Black);

            _doneButton = InitializeButtonSprite("AC_btn_check", parent: null, waitForDownload: true);
            _doneButton.ButtonHighlight = InitializeGraphic("AC_btn_check_hi");
            _doneButton.ButtonDepressed = InitializeGraphic("AC_btn_check_depressed");
        }

        private void SetupHighlightingGraphics()
        {
            _doneButton.ZIndex = 2;
            // Centring the registration point makes (400, 460) the button's center.
            _doneButton.RegPoint = new Points(_doneButton.Width / 2, _doneButton.Height / 2);
            _doneButton.Location = new Points(400, 460);
            _doneButton.Enable();
            // The highlight and depressed sprites become children placed at the button's origin
            // and start hidden.
            _doneButton.ButtonHighlight.ChangeParentTo(_doneButton, false);
            _doneButton.ButtonDepressed.ChangeParentTo(_doneButton, false);
            _doneButton.ButtonHighlight.Location = Points.Origin;
            _doneButton.ButtonDepressed.Location = Points.Origin;
            _doneButton.ButtonHighlight.Visible = false;
            _doneButton.ButtonDepressed.Visible = false;
        }

        /// <summary>
        /// The registration point is taken from the current size, so this must run after each new
        /// _copyOnKeyboardText is created; NextWordToType calls it again for the right-hand word.
        /// </summary>
        private void SetupCopyTextForKeyboard()
        {
            _copyOnKeyboardText.FontFamily = FontFamily.Arial;
            _copyOnKeyboardText.FontSize = 45;
            _copyOnKeyboardText.SetColor(_orangeColor);
            _copyOnKeyboardText.SetHighlightColor(new Color(51, 0, 102));
            _copyOnKeyboardText.RegPoint = new Point(_copyOnKeyboardText.Width / 2, _copyOnKeyboardText.Height / 2);
        }

        /// <summary>
        /// Called once, in TeachConjugations step 2. The pronoun x positions (220 and 588) match
        /// the word positions in SetupVerbConjugationsForTwoRobots, so each pronoun sits above its
        /// conjugation.
        /// </summary>
        private void SetupTextForTwoGizmosPart()
        {
            _leftProText = InitializeText(_leftPronoun);
            _rightProText = InitializeText(_rightPronoun);

            _leftProText.FontFamily = FontFamily.Arial;
            _leftProText.FontSize = 44;
            _leftProText.SetColor(_greenColor);

            _rightProText.FontFamily = FontFamily.Arial;
            _rightProText.FontSize = 44;
            _rightProText.SetColor(_orangeColor);

            _leftProText.RegPoint = new Point(_leftProText.Width / 2, _leftProText.Height / 2);
            _rightProText.RegPoint = new Point(_rightProText.Width / 2, _rightProText.Height / 2);

            _leftProText.Location = new Point(220, 190);
            _rightProText.Location = new Point(588, 190);

            SetupVerbConjugationsForTwoRobots();
        }

        private void SetupVerbConjugationsForTwoRobots()
        {
            // Disposing the old texts lets TeachConjugations step 7 rebuild them at normal size
            // and position after the cue handlers enlarged and raised them.
            if (_lilBotWordLeft != null) _lilBotWordLeft.Dispose();
            if (_lilBotWordRight != null) _lilBotWordRight.Dispose();

            _lilBotWordLeft = InitializeText(_stem + _leftEnding);
            _lilBotWordRight = InitializeText(_stem + _rightEnding);

            _lilBotWordLeft.FontFamily = FontFamily.Arial;
            _lilBotWordLeft.FontSize = 44;
            _lilBotWordLeft.SetColor(_greenColor);
            _lilBotWordLeft.TextAlignment = TextAlignment.Center;

            _lilBotWordRight.FontFamily = FontFamily.Arial;
            _lilBotWordRight.FontSize = 44;
            _lilBotWordRight.SetColor(_orangeColor);
            _lilBotWordRight.TextAlignment = TextAlignment.Center;

            // A fixed 200x100 box with centred alignment and a centred registration point, so each
            // location is the word's center and a larger font stays centred.
            _lilBotWordLeft.Height = 100;
            _lilBotWordLeft.Width = 200;
            _lilBotWordRight.Height = 100;
            _lilBotWordRight.Width = 200;

            _lilBotWordLeft.RegPoint = new Point(_lilBotWordLeft.Width / 2, _lilBotWordLeft.Height / 2);
            _lilBotWordRight.RegPoint = new Point(_lilBotWordRight.Width / 2, _lilBotWordRight.Height / 2);

            _lilBotWordLeft.Location = new Point(220, 270);
            _lilBotWordRight.Location = new Point(588, 270);
        }

        private void CreateText()
        {
            //text for first part
            _zoomRobotText = InitializeText(_leftPronoun + " " + _stem + _leftEnding);
            // _verb is drawn white at 110 pt and centred on its location; _zoomRobotText holds
            // "left pronoun + left conjugation".
            _verb = InitializeText(_targetVerb);

            _verb.FontFamily = FontFamily.Arial;
            _verb.FontSize = 110;
            _verb.SetColor(255, 255, 255, 255);

            _zoomRobotText.FontFamily = FontFamily.Arial;
            _zoomRobotText.FontSize = 54;
            _zoomRobotText.SetColor(_greenColor);

            _verb.RegPoint = new Point(_verb.Width / 2, _verb.Height / 2);
            _verb.ZIndex = 3;
            _zoomRobotText.RegPoint = new Point(_zoomRobotText.Width / 2, _zoomRobotText.Height / 2);
            _zoomRobotText.ZIndex = 2;
        }

        private void InitIntroGraphicsAndVideo()
        {
            //basic graphics
            _background = InitializeGraphic("AC_bg");
            // The blurred backdrop is attached as the highlight sprite so _background.Highlight()
            // can switch to it later.
            _background.HighlightSprite = InitializeGraphic("AC_bg_blurred");
            _introRedRobot = InitializeGraphic("AC_02_redrobot");
            _introTVButton = InitializeGraphic("AC_robot_button_dim");
            _introTVButton.HighlightSprite = InitializeGraphic("AC_robot_button_hi");


            //graphics and graphic animations for intro state
            _enterRedRobotAnimation = InitializeAnimation("02_red_robot_enter");
            _splashScreenAnimation = InitializeAnimation("01_splashscreen");
            _zoomRobotAnimation = InitializeAnimation("03_red_robot_zoom");
        }

        private void SetupIntroGraphicsAndVideo()
        {
            //setup intro graphics and animation
            _background.Location = Points.Origin;
            // Positions are set one step after initialization, in SetupIntroGraphicsAndVideo; the
            // highlight sprite sits 4 px up and to the left of the dim button.
            _introTVButton.Location = new Points(368.0, 360.0);
            _introTVButton.HighlightSprite.Location = new Points(364.0, 356.0);
            _splashScreenAnimation.Location = Points.Origin;
            _enterRedRobotAnimation.Location = Points.Origin;

            //set Z-Indeces
            _introTVButton.ZIndex = 2;
            _splashScreenAnimation.ZIndex = 2;
            _enterRedRobotAnimation.ZIndex = 2;
        }


        #endregion

        #region Conjugation States

        /// <summary>
        /// Entered from the TV button handler. It removes the intro robot and button, plays the
        /// zoom, then plays the montage video at 60% scale, then the robot dropping in the monitor,
        /// and goes on to IntroduceConjugations.
        /// </summary>
        [StateAttribute(IntroVideo)]
        public void IntroVideo_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        // Repeat is disabled for the non-interactive presentation; it is enabled
                        // again in highlighter step 3.
                        NavBar.DisableButton(NavBarButton.Repeat, true);
                        NavBar.LegacyShow(false, true);
                        _introTVButton.Dispose();
                        _introRedRobot.Dispose();
                        _zoomRobotAnimation.Location = Points.Origin;
                        _zoomRobotAnimation.ZIndex = 2;
                        _zoomRobot = InitializeGraphic("AC_03_redrobot_zoom");
                        _introVideo = InitializeVideo("Montage_" + _targetVerb);
                        _background.Highlight();
                        StateManager.WaitFor(_zoomRobotAnimation.Play());
                        break;
                    }
                case (1):
                    {
                        _zoomRobotAnimation.Dispose();
                        // Loaded here, two steps before it plays in step 3.
                        _robotDropMonitorInAnimation = InitializeAnimation("04_red_robot_drop_monitor_in");
                        _zoomRobot.Location = Points.Origin;
                        _introVideo.Resize(0.6, true);
                        _introVideo.ZIndex = 4;
                        StateManager.WaitFor(Delay(500));
                        break;
                    }
                case (2):
                    {
                        _introVideo.Location = new Point(166, 84);
                        StateManager.WaitFor(_introVideo.Play());
                        break;
                    }
                case (3):
                    {
                        _introVideo.Dispose();
                        _robotDropMonitorInAnimation.ZIndex = 2;
                        _robotDropMonitorInAnimation.Location = Points.Origin;
                        // The zoom robot is moved off-screen instead of being disposed:
                        // IntroduceConjugations step 3 brings it back to the origin and
                        // TeachConjugations step 0 disposes it.
                        _zoomRobot.Location = new Point(0, 1000);
                        StateManager.WaitFor(_robotDropMonitorInAnimation.Play());
                        break;
                    }
                case (4):
                    {
                        StateManager.GoToState(IntroduceConjugations);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Shows the infinitive on the big monitor with its audio, then plays the left and right
        /// conjugation videos, loading the conjugation audios that TeachConjugations needs.
        /// </summary>
        [StateAttribute(IntroduceConjugations)]
        public void IntroduceConjugations_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        CreateText();
                        _bigMonitor = InitializeGraphic("AC_04_bigmonitor");
                        _robotInMonitorOutAnimation = InitializeAnimation("05_monitor_up_red_robot_up");
                        // Loaded here because InitAudioSequenceForInstruct6 later places it inside
                        // _instruct6.
                        _infinitive = InitializeAudio("ConjC_infin_" + _targetVerb + "_esp", AudioType.Instruction, AudioRequirement.Required, true);
                        break;
                    }
                case (1):
                    {
                        _robotDropMonitorInAnimation.Dispose();
                        _bigMonitor.Location = Points.Origin;
                        _verb.Location = new Point(392, 265);
                        // The audio is not waited on; step 2 starts once the 2000 ms delay ends.
                        AudioManager.Play(_infinitive);
                        StateManager.WaitFor(Delay(2000));
                        break;
                    }
                case (2):
                    {
                        _verb.Dispose();
                        _bigMonitor.Dispose();
                        _robotInMonitorOutAnimation.ZIndex = 2;
                        _robotInMonitorOutAnimation.Location = Points.Origin;
                        StateManager.WaitFor(_robotInMonitorOutAnimation.Play());
                        break;
                    }
                case (3):
                    {
                        _zoomRobot.Location = Points.Origin;
                        _zoomRobot.ZIndex = 1;
                        _robotInMonitorOutAnimation.Dispose();
                        _firstConjVideo = InitializeVideo(_targetVerb + "_" + _leftPronoun + "_" + _conj1);

                        // DataSet 6 or less names the clips by conjugation alone; higher datasets
                        // prefix the pronoun with "é" replaced by "e". For example, pronoun "él"
                        // with "habla" gives "ConjC_conj_elhabla_esp". These two clips must exist
                        // before TeachConjugations step 2 subscribes the cue handlers to them.
                        if (DataSet <= 6)
                        {
                            _firstConj = InitializeAudio("ConjC_conj_" + _conj1 + "_esp", AudioType.Instruction, AudioRequirement.Required, true);
                            _secConj = InitializeAudio("ConjC_conj_" + _conj2 + "_esp", AudioType.Instruction, AudioRequirement.Required, true);
                        }
                        else
                        {
                            var leftPronoun = _leftPronoun.Replace("é", "e");
                            var rightPronoun = _rightPronoun.Replace("é", "e");
                            _firstConj = InitializeAudio("ConjC_conj_" + leftPronoun + _conj1 + "_esp", AudioType.Instruction, AudioRequirement.Required, true);
                            _secConj = InitializeAudio("ConjC_conj_" + rightPronoun + _conj2 + "_esp", AudioType.Instruction, AudioRequirement.Required, true);
                        }
                        break;
                    }
                case (4):
                    {
                        _firstConjVideo.ZIndex = 4;
                        _firstConjVideo.Location = new Point(166, 84);
                        _firstConjVideo.Resize(0.6, true);
                        StateManager.WaitFor(_firstConjVideo.Play());
                        break;
                    }
                case (5):
                    {
                        _firstConjVideo.Dispose();
                        break;
                    }
                case (6):
                    {
                        // Loaded one step before it plays, with a 500 ms pause between the two
                        // videos.
                        _secondConjVideo = InitializeVideo(_targetVerb + "_" + _rightPronoun + "_" + _conj2);
                        StateManager.WaitFor(Delay(500));
                        break;
                    }
                case (7):
                    {
                        _secondConjVideo.ZIndex = 4;
                        _secondConjVideo.Location = new Point(166, 84);
                        _secondConjVideo.Resize(0.6, true);
                        StateManager.WaitFor(_secondConjVideo.Play());

                        // This runs right after the wait is registered, so the text is swapped
                        // while the second video is still playing.
                        _zoomRobotText.Dispose();
                        _zoomRobotText = InitializeText(_rightPronoun + " " + _stem + _rightEnding);
                        _zoomRobotText.FontFamily = FontFamily.Arial;
                        _zoomRobotText.FontSize = 54;
                        _zoomRobotText.SetColor(_greenColor);
                        _zoomRobotText.RegPoint = new Point(_zoomRobotText.Width / 2, _zoomRobotText.Height / 2);
                        break;
                    }
                case (8):
                    {
                        _secondConjVideo.Dispose();
                        break;
                    }
                case (9):
                    {
                        _zoomRobotText.Dispose();
                        StateManager.GoToState(TeachConjugations);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Drops in two small robots with the pronouns and conjugations, plays each conjugation
        /// with cue-point growth, plays _instruct6 with pronoun tints, replays the conjugations
        /// with only the endings highlighted, then swaps the robots for two small monitors and
        /// moves to the highlighter state.
        /// </summary>
        [StateAttribute(TeachConjugations)]
        public void TeachConjugations_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        _robotDropLilBotsInAnimation = InitializeAnimation("06_red_robot_drop_lilbots_in");
                        _zoomRobot.Dispose();
                        _twoLilBots = InitializeGraphic("AC_06_lilbots");
                        break;
                    }
                case (1):
                    {
                        _background.Unhighlight();
                        _robotDropLilBotsInAnimation.ZIndex = 2;
                        _robotDropLilBotsInAnimation.Location = Points.Origin;
                        StateManager.WaitFor(_robotDropLilBotsInAnimation.Play());
                        break;
                    }
                case (2):
                    {
                        _twoLilBots.Location = Points.Origin;
                        _robotDropLilBotsInAnimation.Dispose();
                        // Order matters: the texts must exist before CuePointToGrowText attaches
                        // handlers that change them, and _firstConj plays only after that.
                        SetupTextForTwoGizmosPart();
                        CuePointToGrowText();
                        _lilbotsDropAnimation = InitializeAnimation("07_lilbots_out");
                        _lilMonitorsInAnimation = InitializeAnimation("08_lilmonitors_in");
                        StateManager.WaitFor(AudioManager.Play(_firstConj));
                        break;
                    }
                case (3):
                    {
                        StateManager.WaitFor(Delay(500));
                        break;
                    }
                case (4):
                    {
                        StateManager.WaitFor(AudioManager.Play(_secConj));
                        break;
                    }
                case (5):
                    {
                        if (Student.L1 == Language.English)
                        {
                            // Narration for English L1, instruction otherwise.
                            // AddCuePointsToPronouns must follow because it subscribes to
                            // _pronounsTogether, which is created here.
                            InitAudioSequenceForInstruct6(AudioType.Narration);
                        }
                        else
                        {
                            InitAudioSequenceForInstruct6(AudioType.Instruction);
                        }
                        AddCuePointsToPronouns();
                        StateManager.WaitFor(Delay(500));
                        break;
                    }
                case (6):
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct6));
                        break;
                    }
                case (7):
                    {
                        // Fresh texts for the replay: with _isFirstTime now false, the cue
                        // handlers enlarge and highlight only the endings. For "hablas" with
                        // ending "as", that is the substring starting at 6 − 2 = 4 with length 2.
                        SetupVerbConjugationsForTwoRobots();
                        StateManager.WaitFor(AudioManager.Play(_firstConj));
                        break;
                    }
                case (8):
                    {
                        StateManager.WaitFor(Delay(500));
                        break;
                    }
                case (9):
                    {
                        StateManager.WaitFor(AudioManager.Play(_secConj));
                        break;
                    }
                case (10):
                    {
                        StateManager.WaitFor(Delay(1000));
                        break;
                    }
                case (11):
                    {
                        _lilBotWordLeft.Dispose();
                        _lilBotWordRight.Dispose();
                        // The pronouns are hidden, not disposed, because the highlighter and
                        // keyboard states reuse them.
                        _leftProText.Visible = false;
                        _rightProText.Visible = false;
                        _lilbotsDropAnimation.ZIndex = 2;
                        _lilbotsDropAnimation.Location = Points.Origin;
                        StateManager.WaitFor(_lilbotsDropAnimation.Play());
                        break;
                    }
                case (12):
                    {
                        _twoLilBots.Dispose();
                        _lilbotsDropAnimation.Dispose();
                        _twoLilMonitors = InitializeGraphic("AC_07_lilmonitors");
                        _lilMonitorsInAnimation.ZIndex = 2;
                        _lilMonitorsInAnimation.Location = Points.Origin;
                        StateManager.WaitFor(_lilMonitorsInAnimation.Play());
                        break;
                    }
                case (13):
                    {
                        _lilMonitorsInAnimation.Dispose();
                        _twoLilMonitors.ZIndex = 2;
                        _twoLilMonitors.Location = Points.Origin;
                        StateManager.GoToState(ReviewConjugationsHighlighter);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Lays out each conjugation as two texts (stem and greyed ending) under its pronoun on the
        /// two monitors. The student presses parts to highlight them (PressEnded routes the
        /// presses) and confirms with the done button, whose handler scores the choice and jumps to
        /// ReviewConjugationsKeyBoard or HighlightIncorrect.
        /// </summary>
        [StateAttribute(ReviewConjugationsHighlighter)]
        public void ReviewConjugationsHighlighter_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        InitHighlightingGraphics();
                        _wordLinkLeft = CreateWordLinkForHighlight(_stem, _leftEnding);
                        _wordLinkRight = CreateWordLinkForHighlight(_stem, _rightEnding);
                        if (Student.L1 == Language.English)
                        {
                            InitAudioSequenceForInstruct7(AudioType.Narration);
                        }
                        else
                        {
                            InitAudioSequenceForInstruct7(AudioType.Instruction);
                        }
                        break;
                    }
                case (1):
                    {
                        SetupHighlightingGraphics();
                        PlacePronounsInHighlighting();
                        if (DataSet == 6)
                        {
                            // Start point = monitor center − (link width / 2.5, −25), so the link
                            // sits 25 px below the center. For example, a width of 150 on the left
                            // monitor gives x = 185 − 60 = 125 and y = 239 + 25 = 264; DataSet 6
                            // moves it 10 px further left, to 115.
                            PlaceLink(_wordLinkLeft, _centerPointLeftMonitor - new Point(FindWidthOfWordLink(_wordLinkLeft) / 2.5, -25) - new Point(10, 0));
                        }
                        else
                        {
                            PlaceLink(_wordLinkLeft, _centerPointLeftMonitor - new Point(FindWidthOfWordLink(_wordLinkLeft) / 2.5, -25));
                        }
                        PlaceLink(_wordLinkRight, _centerPointRightMonitor - new Point(FindWidthOfWordLink(_wordLinkRight) / 2.5, -25));
                        // The endings start grey so the student can see which part to pick.
                        _wordLinkLeft[1].SetColor(_greyColor);
                        _wordLinkRight[1].SetColor(_greyColor);
                        EnableITextLink(_wordLinkLeft);
                        EnableITextLink(_wordLinkRight);
                        // Subscribes the check handler, and _isHighlighting lets HiglightIText
                        // accept presses from now on.
                        DoneButtonFunctionality();
                        _isHighlighting = true;
                        StateManager.WaitFor(AudioManager.Play(_instruct7));
                        break;
                    }
                case (2):
                    {
                        // Exactly one of the four conditions holds: clip 17 when the endings
                        // differ, 22 when they match, loaded as narration for English L1 and as
                        // instruction otherwise.
                        if (Student.L1 == Language.English && !_leftEnding.Equals(_rightEnding))
                        {
                            _instruct10 = InitializeAudio("ConjC_instruct_17", AudioType.Narration, AudioRequirement.Required, true);
                        }
                        if (Student.L1 != Language.English && !_leftEnding.Equals(_rightEnding))
                        {
                            _instruct10 = InitializeAudio("ConjC_instruct_17", AudioType.Instruction, AudioRequirement.Required, true);
                        }
                        if (Student.L1 == Language.English && _leftEnding.Equals(_rightEnding))
                        {
                            _instruct10 = InitializeAudio("ConjC_instruct_22", AudioType.Narration, AudioRequirement.Required, true);
                        }
                        if (Student.L1 != Language.English && _leftEnding.Equals(_rightEnding))
                        {
                            _instruct10 = InitializeAudio("ConjC_instruct_22", AudioType.Instruction, AudioRequirement.Required, true);
                        }
                        break;
                    }
                case (3):
                    {
                        // The button stays disabled until PressEnded sees a highlighted part in
                        // both words and enables it again.
                        _doneButton.Disable();
                        AudioManager.PlayInstruction(_instruct10);
                        NavBar.EnableButton(NavBarButton.Repeat, false);
                        NavBar.LegacyShow(false, false);
                        EnableUserInput(15000, false);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Entered after a wrong check. It plays a correction clip, shows the stems unhighlighted
        /// and the endings highlighted, blinks the endings off and on in 300 ms steps (off at 3, 5,
        /// 7 and on at 4, 6), holds them lit for 1.6 s, and then continues to the keyboard like a
        /// correct answer.
        /// </summary>
        [StateAttribute(HighlightIncorrect)]
        public void HighlightIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        if (!_leftEnding.Equals(_rightEnding))
                        {
                            _instruct11 = InitializeAudio("ConjC_instruct_19", AudioType.Instruction, AudioRequirement.Required, true);
                        }
                        else
                        {
                            _instruct11 = InitializeAudio("ConjC_instruct_20", AudioType.Instruction, AudioRequirement.Required, true);
                        }
                        break;
                    }
                case (1):
                    {
                        AudioManager.Play(_instruct11);
                        StateManager.WaitFor(Delay(1000));
                        break;
                    }
                case (2):
                    {
                        // This uses the current _highlightColor, which the last press reset to
                        // yellow.
                        _wordLinkLeft[0].BackgroundColor = _whiteColor;
                        _wordLinkRight[0].BackgroundColor = _whiteColor;
                        _wordLinkLeft[1].BackgroundColor = _highlightColor;
                        _wordLinkRight[1].BackgroundColor = _highlightColor;
                        StateManager.WaitFor(Delay(300));
                        break;
                    }
                case (3):
                case (5):
                case (7):
                    {
                        //blink the correct endings off
                        _wordLinkLeft[1].BackgroundColor = _whiteColor;
                        _wordLinkRight[1].BackgroundColor = _whiteColor;
                        StateManager.WaitFor(Delay(300));
                        break;
                    }
                case (4):
                case (6):
                    {
                        //blink the correct endings back on
                        _wordLinkLeft[1].BackgroundColor = _highlightColor;
                        _wordLinkRight[1].BackgroundColor = _highlightColor;
                        StateManager.WaitFor(Delay(300));
                        break;
                    }
                case (8):
                    {
                        _wordLinkLeft[1].BackgroundColor = _highlightColor;
                        _wordLinkRight[1].BackgroundColor = _highlightColor;
                        StateManager.WaitFor(Delay(1600));
                        break;
                    }
                case (9):
                    {
                        StateManager.GoToState(ReviewConjugationsKeyBoard);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Removes the highlighter scene, creates the keyboard and the model text, sets up
        /// underscores for the left-hand word, slides the keyboard in on touch screens, plays the
        /// prompt and hands off to WaitingToType.
        /// </summary>
        [StateAttribute(ReviewConjugationsKeyBoard)]
        public void ReviewConjugationsKeyBoard_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        NavBar.DisableButton(NavBarButton.Repeat, true);
                        NavBar.LegacyShow(false, true);
                        // Together with clearing _isHighlighting, this stops further presses from
                        // changing highlights.
                        DisableUserInput(true);
                        _isHighlighting = false;
                        _doneButton.Dispose();
                        _lilMonitorsOutAnimation = InitializeAnimation("09_lilmonitors_up");
                        _wideMonitor = InitializeGraphic("AC_wide_monitor");
                        InitKeyboard();
                        break;
                    }
                case (1):
                    {
                        _twoLilMonitors.Dispose();
                        _leftProText.Visible = false;
                        _rightProText.Visible = false;
                        foreach (IText word in _wordLinkLeft)
                        {
                            word.Dispose();
                        }
                        foreach (IText word in _wordLinkRight)
                        {
                            word.Dispose();
                        }
                        _lilMonitorsOutAnimation.ZIndex = 2;
                        _lilMonitorsOutAnimation.Location = Points.Origin;
                        // The animation wait is registered first; the model text and key layout
                        // are set up in the same step without waiting for it.
                        StateManager.WaitFor(_lilMonitorsOutAnimation.Play());
                        _copyOnKeyboardText = InitializeText(_leftPronoun + " " + _stem + _leftEnding);
                        SetupKeyboard();
                        break;
                    }
                case (2):
                    {
                        // Disposed here rather than with the done button, since nothing tests
                        // collisions after this point.
                        _highlighterPoint.Dispose();
                        _lilMonitorsOutAnimation.Dispose();
                        _muyBien = InitializeAudio("Muy_Bien", AudioType.Instruction, AudioRequirement.Required, true);
                        _wideMonitor.Location = Points.Origin;
                        SetupCopyTextForKeyboard();
                        _copyOnKeyboardText.Location = new Point(400, 120);
                        // The left-hand word is typed first; SetupUnderscoresToTypeWord resets the
                        // index and letter count from it.
                        _wordToType = _stem + _leftEnding;
                        _currentPronoun = _leftPronoun;
                        SetupUnderscoresToTypeWord();
                        // Subscribed once. The handler reads the typing fields when it runs, so it
                        // also serves the right-hand word after NextWordToType changes them.
                        KeyPressedOnKeyboard();
                        // With the registration point at the origin, Location is the top-left
                        // corner, which the layout in the next step relies on.
                        _leftProText.RegPoint = Points.Origin;
                        break;
                    }
                case (3):
                    {
                        ResizeUnderscores();
                        // Centres "pronoun, a 30 px gap, 40 px per underscore" on x = 400. For
                        // example, a pronoun 60 px wide and 5 letters give (60 + 30 + 200) / 2 =
                        // 145, so the pronoun is placed at x = 255 and the underscores start at
                        // 255 + 60 + 30 = 345.
                        var halfWidth = (_leftProText.Width + 30 + _underscoreWidth * _underscores.Count) / 2;
                        _leftProText.Location = new Point(400 - halfWidth, 165);
                        _leftProText.Visible = true;
                        _leftProText.FontSize = 50;
                        PlaceUnderscores(new Point(_leftProText.Location.X + _leftProText.Width + 30, 220));
                        // Only touch screens show the on-screen keyboard, sliding it from y = 600
                        // to 350 over 500 ms.
                        if (IsTouchScreen)
                        {
                            StateManager.WaitFor(_keyboardSprite.MoveTo(new Point(_keyboardSprite.X, 350), 500f, EaseType.Linear, 0));
                            _keyboardSprite.Visible = true;
                            _keyboardSprite.Enable();
                        }
                        // Attempts count from 1 so that the ≤ 2 check in IncorrectLetter allows
                        // exactly one retry.
                        _numOfIncorrectAttempts = 1;
                        _firstConjOnly = InitializeAudio("ConjC_conjp_" + _conj1 + "_esp", AudioType.Instruction, AudioRequirement.Required, true);
                        _secConjOnly = InitializeAudio("ConjC_conjp_" + _conj2 + "_esp", AudioType.Instruction, AudioRequirement.Required, true);
                        break;
                    }
                case (4):
                    {
                        // Plays prompt 24 with the left conjugation; prompt 25 with the same
                        // conjugation becomes the instruction the student can replay.
                        AudioManager.Play(new AudioSequence(_instruct24, _firstConjOnly));
                        AudioManager.SetLastInstruction(new AudioSequence(_instruct25, _firstConjOnly));
                        break;
                    }
                case (5):
                    {
                        NavBar.EnableButton(NavBarButton.Repeat, false);
                        NavBar.LegacyShow(false, false);
                        StateManager.GoToState(WaitingToType);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs after the left-hand word is finished: praises the student, switches every typing
        /// field to the right-hand pronoun and word, rebuilds the underscores and model text,
        /// prompts, then returns to WaitingToType.
        /// </summary>
        [StateAttribute(NextWordToType)]
        public void NextWordToType_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        UserInput.Disable();
                        _keyboardSprite.Disable();
                        AudioManager.Play(_muyBien);
                        StateManager.WaitFor(Delay(1500));
                        break;
                    }
                case (1):
                    {
                        // The left pronoun is no longer needed; DisposeAll later disposes the
                        // right one.
                        _leftProText.Dispose();
                        _currentLetterIndex = 0;
                        _numOfIncorrectAttempts = 1;
                        _wordToType = _stem + _rightEnding;
                        _numLetterInWordToType = _wordToType.Length;
                        _currentPronoun = _rightPronoun;
                        _rightProText.RegPoint = Points.Origin;
                        // The old underscores are disposed before the list is replaced;
                        // SetupUnderscoresToTypeWord creates a new list and also resets the index
                        // and count again.
                        foreach (IGraphic u in _underscores)
                        {
                            u.Dispose();
                        }
                        SetupUnderscoresToTypeWord();
                        break;
                    }
                case (2):
                    {
                        ResizeUnderscores();
                        var halfWidth = (_rightProText.Width + 30 + _underscoreWidth * _underscores.Count) / 2;
                        _rightProText.Location = new Point(400 - halfWidth, 165);
                        _rightProText.Visible = true;
                        _rightProText.FontSize = 50;
                        PlaceUnderscores(new Point(_rightProText.Location.X + _rightProText.Width + 30, 220));
                        _copyOnKeyboardText.Dispose();
                        _copyOnKeyboardText = InitializeText(_rightPronoun + " " + _stem + _rightEnding);
                        SetupCopyTextForKeyboard();
                        _copyOnKeyboardText.Location = new Point(400, 120);
                        break;
                    }
                case (3):
                    {
                        AudioManager.Play(new AudioSequence(_instruct24, _secConjOnly));
                        AudioManager.SetLastInstruction(new AudioSequence(_instruct25, _secConjOnly));
                        break;
                    }
                case (4):
                    {
                        StateManager.GoToState(WaitingToType);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Arms input and flashes the underscore for the next letter. GoToStateAfterLetter leaves
        /// the loop once the index reaches the letter count, so the index here stays in range.
        /// </summary>
        [StateAttribute(WaitingToType)]
        public void WaitingToType_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        _keyboardSprite.Enable();
                        UserInput.Enable();
                        _underscores[_currentLetterIndex].StartFlashing();
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        [StateAttribute(CorrectLetter)]
        public void CorrectLetter_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        // Fills in the letter just typed before advancing the index; the
                        // model-text highlight is then cleared and the attempt count reset to 1.
                        DisplayCorrectLetter(_currentLetterIndex);
                        _currentLetterIndex++;
                        break;
                    }
                case (1):
                    {
                        _copyOnKeyboardText.UnHighlightAllText();
                        _numOfIncorrectAttempts = 1;
                        GoToStateAfterLetter();
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Step 0 blocks input and counts the mistake. Steps 1–5 blink the expected character in
        /// the model text three times at 200 ms, and step 6 returns to WaitingToType while the
        /// count is still 2 or less. Otherwise step 7 fills the letter in and moves on; for
        /// example, a first mistake makes the count 2 (retry) and a second makes it 3 (letter
        /// shown).
        /// </summary>
        [StateAttribute(IncorrectLetter)]
        public void IncorrectLetter_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        UserInput.Disable();
                        _keyboardSprite.Disable();
                        _numOfIncorrectAttempts++;
                        break;
                    }
                case (1):
                case (3):
                case (5):
                    {
                        //flash the letter that should have been typed
                        _copyOnKeyboardText.HighlightSubstring(_currentPronoun.Length + 1 + _currentLetterIndex, 1);
                        StateManager.WaitFor(Delay(200));
                        break;
                    }
                case (2):
                case (4):
                    {
                        _copyOnKeyboardText.UnHighlightAllText();
                        StateManager.WaitFor(Delay(200));
                        break;
                    }
                case (6):
                    {
                        _copyOnKeyboardText.UnHighlightAllText();
                        // When the count is above 2, no state change is made here, so the state
                        // continues to step 7.
                        if (_numOfIncorrectAttempts <= 2)
                        {
                            StateManager.GoToState(WaitingToType);
                        }
                        break;
                    }
                case (7):
                    {
                        //too many attempts, show the letter for the student
                        DisplayCorrectLetter(_currentLetterIndex);
                        _copyOnKeyboardText.UnHighlightAllText();
                        _currentLetterIndex++;
                        _numOfIncorrectAttempts = 1;
                        GoToStateAfterLetter();
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        //moves on to the next word, the end, or waits for the next letter
        private void GoToStateAfterLetter()
        {
            // The right pronoun is checked first: finishing a word while typing the right-hand
            // pronoun ends the activity, and finishing it while typing the left-hand one moves to
            // the second word.
            if (_currentLetterIndex >= _numLetterInWordToType && _currentPronoun.Equals(_rightPronoun))
            {
                StateManager.GoToState(End);
            }
            else if (_currentLetterIndex >= _numLetterInWordToType && _currentPronoun.Equals(_leftPronoun))
            {
                StateManager.GoToState(NextWordToType);
            }
            else
            {
                StateManager.GoToState(WaitingToType);
            }
        }

        /// <summary>
        /// Stores the highlight scores, plays the closing clip, then enables Continue and plays
        /// instruction 27, during which AudioManager_AudioStarted flashes Continue.
        /// </summary>
        [StateAttribute(End)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    {
                        SetPercentageScoresData(_scoring);
                        _keyboardSprite.Disable();
                        StateManager.WaitFor(AudioManager.Play(_instruct26));
                        break;
                    }
                case (1):
                    {
                        NavBar.EnableButton(NavBarButton.Continue, false);
                        NavBar.LegacyShow(false, false);
                        AudioManager.PlayInstruction(_instruct27);
                        EnableUserInput(15000, false);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        #endregion

        #region ReviewGizmoHighlighter

        /// <summary>
        /// Resets the index and letter count from _wordToType and creates one 40 px underscore per
        /// letter, each with a highlight child used for flashing. It replaces _underscores without
        /// disposing the old list, so callers must dispose the old underscores first.
        /// </summary>
        private void SetupUnderscoresToTypeWord()
        {
            _currentLetterIndex = 0;
            _numLetterInWordToType = _wordToType.Length;

            //draw as many underscores as there are letters the student has to type.
            _underscores = new List<IGraphic>();

            for (int i = 0; i < _numLetterInWordToType; i++)
            {
                _underscores.Add(InitializeGraphic("Underscore"));
                _underscores[i].Width = _underscoreWidth;
                _underscores[i].HighlightSprite = InitializeGraphic("Underscore_hi", _underscores[i]);
            }
        }

        /// <summary>
        /// Called one step after creation, setting both the underscore and its highlight sprite to
        /// 40x6.
        /// </summary>
        private void ResizeUnderscores()
        {
            foreach (IGraphic g in _underscores)
            {
                g.Resize(_underscoreWidth, 6);
                g.HighlightSprite.Resize(_underscoreWidth, 6);
            }
        }

        //adds two text (NOT button) sprite of pronouns to the highlighter
        private void PlacePronounsInHighlighting()
        {
            // These reuse the pronoun texts from TeachConjugations; their centred registration
            // point makes each x equal its monitor's center.
            _leftProText.Visible = true;
            _rightProText.Visible = true;

            _leftProText.SetColor(Colors.Black);
            _rightProText.SetColor(Colors.Black);

            _leftProText.FontSize = 54;
            _rightProText.FontSize = 54;

            _leftProText.Location = new Point(_centerPointLeftMonitor.X, 220);
            _rightProText.Location = new Point(_centerPointRightMonitor.X, 220);
            _leftProText.ZIndex = 3;
            _rightProText.ZIndex = 3;
        }

        private List<IText> CreateWordLinkForHighlight(string stem, string ending)
        {
            // The order is fixed: stem at index 0 and ending at index 1, which all highlight and
            // check code depends on.
            List<IText> wordLink = new List<IText>();

            IText stemText = InitializeText(stem);
            stemText.FontSize = 54;
            stemText.FontFamily = FontFamily.Arial;
            wordLink.Add(stemText);

            IText endingText = InitializeText(ending);
            endingText.FontSize = 54;
            endingText.FontFamily = FontFamily.Arial;
            wordLink.Add(endingText);

            return wordLink;
        }

        //takes in the list of itext sprites which represent a verb word link and adds up and returns 
        //the width of the combined word based on their individual widths. Note that we pad the width
        //by adding 2 because there needs to a space between each word
        private double FindWidthOfWordLink(List<IText> wordLink)
        {
            double width = 0;

            foreach (IText word in wordLink)
            {
                width += word.Width;
            }
            // For example, parts 100 and 40 px wide give 142.
            return width + 2;
        }

        //Given the list of itext sprites that represents a verb word link, the method lays
        //out the words appropriately and spaces them out
        private void PlaceLink(List<IText> link, Point staringPoint)
        {
            // Each later part starts at the previous part's x plus its width plus 2 px. For
            // example, a stem at x = 125 that is 100 px wide puts the ending at x = 227.
            link.ElementAt(0).Location = staringPoint;
            link.ElementAt(0).ZIndex = 2;
            for (int i = 1; i < link.Count; i++)
            {
                link.ElementAt(i).Location = link.ElementAt(i - 1).Location + new Point(link.ElementAt(i - 1).Width + 2, 0);
                link.ElementAt(i).ZIndex = 2;
            }
        }

        //enables all the words in the word link in order for them to be highlightable
        private void EnableITextLink(List<IText> wordLink)
        {
            foreach (IText word in wordLink)
            {
                word.Enable();
            }
        }

        //determines of which word was clicked and takes apprpriate action
        private void HiglightIText(Point pressPoint, List<IText> wordLink)
        {
            // Each press resets the tint to yellow (undoing the orange from
            // InitAudioSequenceForInstruct7), turns both pronouns black to clear any cue tint, and
            // stops all audio. Only presses at y ≤ 400 count, so presses lower down, such as
            // around the done button at y = 460, are ignored here.
            _highlightColor = new Color(253, 209, 75);
            if (_leftProText != null)
            {
                _leftProText.SetColor(Colors.Black);
                _rightProText.SetColor(Colors.Black);

            }
            AudioManager.InterruptAllAudio();

            if ((_isHighlighting) && (pressPoint.Y <= 400))
            {
                _highlighterPoint.Location = pressPoint;

                // check if first part is clicked
                if (_highlighterPoint.IsCollidingWith(wordLink[0]))
                {
                    if (!wordLink[0].BackgroundColor.Equals(_highlightColor))
                    {
                        wordLink[0].BackgroundColor = _highlightColor;
                        StartHighlightingDoneButton();
                        //make sure the second part of link is unhighlighted as well!
                        if (wordLink[1].BackgroundColor.Equals(_highlightColor))
                        {
                            wordLink[1].BackgroundColor = _whiteColor;
                        }
                    }
                }

                //check if second part is clicked
                if (_highlighterPoint.IsCollidingWith(wordLink[1]))
                {
                    if (!wordLink[1].BackgroundColor.Equals(_highlightColor))
                    {
                        wordLink[1].BackgroundColor = _highlightColor;
                        StartHighlightingDoneButton();
                        if (wordLink[0].BackgroundColor.Equals(_highlightColor))
                        {
                            wordLink[0].BackgroundColor = _whiteColor;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the condition reads as (left word has a
        /// highlighted part AND the right stem is highlighted) OR the right ending is highlighted.
        /// </summary>
        private void StartHighlightingDoneButton()
        {
            //start flashing once the highlighted parts of the words qualify
            if ((_wordLinkLeft[0].BackgroundColor.Equals(_highlightColor) || _wordLinkLeft[1].BackgroundColor.Equals(_highlightColor))
                && _wordLinkRight[0].BackgroundColor.Equals(_highlightColor)
                || _wordLinkRight[1].BackgroundColor.Equals(_highlightColor))
            {
                //start flashing the done button if it isn't flashing already
                if (!_doneButton.IsFlashing)
                {
                    // The check avoids restarting a flash that is already running.
                    _doneButton.StartFlashing();
                }
            }
        }

        //cue point methods
        private void CuePointToGrowText()
        {
            // On each cue point reached, the word gets a yellow highlight at 54 pt (50 for DataSet
            // 6): the whole word on the first pass, only the ending later. The word is also raised
            // 10 px per cue.
            _firstConj.CuePointReached += (sender, args) =>
            {
                _lilBotWordLeft.SetHighlightColor(253, 209, 75);
                //highlights the entire ending.
                var size = 54;
                if (DataSet == 6)
                {
                    size = 50;
                }

                if (_isFirstTime)
                {
                    _lilBotWordLeft.FontSize = size;
                    _lilBotWordLeft.Highlight();
                }
                else
                {
                    // The ending starts at text length − ending length. For "hablo" with ending
                    // "o", that is 5 − 1 = 4, with length 1.
                    _lilBotWordLeft.ChangeFontSizeForSubstring(_lilBotWordLeft.GetText().Length - _leftEnding.Length, _leftEnding.Length, size);
                    _lilBotWordLeft.HighlightSubstring(_lilBotWordLeft.GetText().Length - _leftEnding.Length, _leftEnding.Length);
                }

                _lilBotWordLeft.Location += new Point(0, -10);
            };

            _secConj.CuePointReached += (sender, args) =>
            {
                var size = 54;
                if (DataSet == 6)
                {
                    size = 50;
                }

                _lilBotWordRight.SetHighlightColor(253, 209, 75);
                if (_isFirstTime)
                {
                    _lilBotWordRight.FontSize = size;
                    _lilBotWordRight.Highlight();
                    // Cleared here, on the right-hand cue, so both words of the first playback get
                    // the whole-word treatment.
                    _isFirstTime = false;
                }
                else
                {
                    _lilBotWordRight.ChangeFontSizeForSubstring(_lilBotWordRight.GetText().Length - _rightEnding.Length, _rightEnding.Length, size);
                    _lilBotWordRight.HighlightSubstring(_lilBotWordRight.GetText().Length - _rightEnding.Length, _rightEnding.Length);
                }

                //slightly raise the words up
                _lilBotWordRight.Location += new Point(0, -10);
            };
        }
        #region KeyBoardStageMethods
        /// <summary>
        /// Compares the key against the letter at the current index. An accented vowel also accepts
        /// its plain vowel, and "ü" accepts "u", but not the other way round. Example: expected "é"
        /// with "e" typed is correct; any other mismatch, including a different letter case, is
        /// wrong.
        /// </summary>
        private bool IsCorrectLetter(string e)
        {
            var letter = _wordToType.Substring(this._currentLetterIndex, 1);
            return e == letter || (letter == "á" && e == "a") || (letter == "é" && e == "e") || (letter == "í" && e == "i") || (letter == "ó" && e == "o") || ((letter == "ú" || letter == "ü") && e == "u");
        }


        private void DisplayCorrectLetter(int index)
        {
            // The letter is a child of its underscore; at 69 px wide with x = −14, it is centred
            // over the 40 px underscore, since (69 − 40) / 2 ≈ 14.
            var _correctLetterOnUnderscore = InitializeText(String.Empty, 50, _underscores[index]);
            _correctLetterOnUnderscore.SetText(_wordToType.Substring(index, 1));
            _correctLetterOnUnderscore.TextAlignment = TextAlignment.Center;
            _correctLetterOnUnderscore.Width = 69;
            _correctLetterOnUnderscore.Location = new Point(-14, -55);
        }

        //given a pixel, place in the middle of the row of underscores immediately
        //at x = Pixel; this way multiple underscores will look nice split in the 
        //middle of the screen.
        private void PlaceUnderscores(Point startingLoc)
        {
            var height = startingLoc.Y;
            var width = startingLoc.X;
            for (var i = 0; i < _underscores.Count; i++)
            {
                _underscores[i].Location = new Point(width, height);
                _underscores[i].ZIndex = 2;
                // A 43 px step is the 40 px underscore width plus a 3 px gap.
                width += 43;
            }
        }
        #endregion


        private void KeyPressedOnKeyboard()
        {
            _keyboardSprite.KeyPressed += (sender, args) =>
            {
                // make sure the underscore is not highlighted 
                _underscores[this._currentLetterIndex].StopFlashing();
                // The pressed character is turned into a string so it can be compared with the
                // one-letter substring in IsCorrectLetter.
                StateManager.GoToState(IsCorrectLetter(args.LastInputChar.ToString()) ? CorrectLetter : IncorrectLetter);
            };
        }

        //adds functionality for when you hit the checkmark
        private void DoneButtonFunctionality()
        {
            _doneButton.Pressed += (sender, args) =>
            {
                _doneButton.StopFlashing();
                _doneButton.Disable();
                // The collision point is moved away from the words after the check.
                _highlighterPoint.Location = new Point(370, 100);

                //check if endings are highlighted correctly
                bool isLeftHighlighted = CheckIfEndingIsHighlighted(_wordLinkLeft, _leftEnding);
                bool isRightHighlighted = CheckIfEndingIsHighlighted(_wordLinkRight, _rightEnding);
                // Both skills get the same score. Either way the student goes on to typing:
                // directly when correct, through HighlightIncorrect otherwise.
                if (isLeftHighlighted && isRightHighlighted)
                {
                   _scoring[_data.Data[0].SkillName] = new Int16[] { 1, 1 };
                    _scoring[_data.Data[1].SkillName] = new Int16[] { 1, 1 };
                    StateManager.GoToState(ReviewConjugationsKeyBoard);
                    
                }
                else
                {
                   _scoring[_data.Data[0].SkillName] = new Int16[] { 0, 1 };
                    _scoring[_data.Data[1].SkillName] = new Int16[] { 0, 1 };
                    StateManager.GoToState(HighlightIncorrect);
                } //if highlighting is incorrect

            };
        }

        //helper method that check of the endings are correctly highlighted
        private bool CheckIfEndingIsHighlighted(List<IText> wordLink, string ending)
        {
            // A word passes only when its stem is not highlighted and its ending is highlighted,
            // compared with the current _highlightColor.
            if (wordLink[0].BackgroundColor.Equals(_highlightColor))
            {
                return false;
            }
            else if (!wordLink[1].BackgroundColor.Equals(_highlightColor))
            {
                return false;
            }
            return true;
        }

        //method checks if a word has been highlighted
        private bool WordHasHighlight(List<IText> wordLink)
        {
            return wordLink.Any(w => w.BackgroundColor.Equals(_highlightColor));
        }

        #endregion

        #region All Other Helpers

        //pressending event for highlighter when either pronoun/stem and endings are pressed
        public override void PressEnded(Points pressPoint, ISprite sprite)
        {
            // Presses are ignored outside the highlighter state. Once each word has at least one
            // highlighted part, the done button is enabled again and the "click here" clip becomes
            // the replayable instruction.
            if (StateManager.State != ReviewConjugationsHighlighter) return;

            //checks for collisions with the highlighter
            HiglightIText(pressPoint, _wordLinkLeft);
            HiglightIText(pressPoint, _wordLinkRight);

            if (!WordHasHighlight(_wordLinkLeft) || !WordHasHighlight(_wordLinkRight)) return;

            _doneButton.Enable();
            AudioManager.SetLastInstruction(_clickHere);
        }


        /// <summary>
        /// Tints the left pronoun between "first_start" and "first_end" and the right pronoun
        /// between "sec_start" and "sec_end". The colors are read when each cue fires, so after
        /// InitAudioSequenceForInstruct7 the tint is orange and the restore is black; other cue
        /// texts are ignored.
        /// </summary>
        private void AddCuePointsToPronouns()
        {
            //three sections: left pronoun on top, right pronoun below, left and right pronoun together at bottom
            _pronounsTogether.CuePointReached += (sender, args) =>
            {
                switch (args.Text)
                {
                    case "first_start":
                        _leftProText.SetColor(_highlightColor);
                        break;
                    case "first_end":
                        _leftProText.SetColor(_leftOrigColor);
                        break;
                    case "sec_start":
                        _rightProText.SetColor(_highlightColor);
                        break;
                    case "sec_end":
                        _rightProText.SetColor(_rightOrigColor);
                        break;
                }
            };
        }
        private void IntroTVButtonClicked()
        {
            // The button is disabled and stops flashing before the state change, so repeated
            // presses do not leave the intro twice.
            _introTVButton.Pressed += (sender, args) =>
            {
                _introTVButton.Disable();
                _introTVButton.StopFlashing();
                StateManager.GoToState(IntroVideo);
            };
        }

        /// <summary>
        /// Dereferences the typing-phase sprites and the intro audios without null checks (only
        /// _background is checked), so it expects ReviewConjugationsKeyBoard and NextWordToType to
        /// have created them.
        /// </summary>
        private void DisposeAll()
        {
            _rightProText.Dispose();
            foreach (IGraphic u in _underscores)
            {
                u.Dispose();
            }

            _copyOnKeyboardText.Dispose();
            _wideMonitor.Dispose();

            //Dispose background
            if (_background != null) _background.Dispose();

            _instruct1.Dispose();
            _instruct2.Dispose();
            _instruct3.Dispose();
            _instruct4.Dispose();
            _instruct5.Dispose();
        }

        //Overriden method for when we are ready to move onto a new stage
        public override void OnLetsGoButton()
        {
            // Sprites and audio are released before the base class takes over.
            DisposeAll();
            base.OnLetsGoButton();
        }

        //Given the name of an audio that was just started playing, either start the flashing of a button or an effect
        //on the keyboard sprite.
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Audio is matched by name: instruction 27 flashes Continue and the "click here" clip
            // flashes the done button. Both clips are loaded in Intro step 0, so the fields are
            // set before any later clip starts.
            var audioName = e.Audio.AudioName;
            if (audioName == _instruct27.AudioName)
            {
                NavBar.StartFlashing(NavBarButton.Continue);
            }
            if (audioName == _clickHere.AudioName)
            {
                _doneButton.StartFlashing();
            }

        }

        //Given the name of an audio that was just stopped playing, stop the flashing of a button or an effect 
        //on the keyboard sprite.
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // The counterpart of AudioManager_AudioStarted: each flash stops when the same clip
            // stops.
            var audioName = e.Audio.AudioName;
            if (audioName == _instruct27.AudioName)
            {
                NavBar.StopFlashing(NavBarButton.Continue);
            }
            if (audioName == _clickHere.AudioName)
            {
                _doneButton.StopFlashing();
            }

        }

        #endregion

        #endregion

    }
}
