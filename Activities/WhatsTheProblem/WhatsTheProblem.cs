/*
 * Runs a reading lesson on problem-and-solution text structure as a chain of states. Each state is
 * a method that switches on StateManager.Interaction and does one step per interaction, often
 * holding the next step back with StateManager.WaitFor until audio or an animation finishes. The
 * flow runs from the intro and a yes/no question, to clicking the words Problem and Solution, six
 * signal-word boxes, and a read-along of the first passage. It continues with dragging that
 * passage's problem and solution sentences into two boxes through TextDragAndDrop, then an example
 * with three solutions, then an outro. Sprites and audio created in one state live in fields and
 * are disposed in a later state, so the states depend on running in this order.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.SolveIt.Utilities;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

#endregion

namespace Imagine.Activities.WhatsTheProblem
{
    /// <summary>
    ///     Activity where the player is given a passage and asked to find two sentences, representing the problem and
    ///     solution.
    /// </summary>
    [ProductFeature(Product.SaltAndTablet)]
    [ActivityVisibility(ReleaseLevel.DontReleaseThis, ReleaseVisibility.NeedsTesting)]
    public class WhatsTheProblem : Activity
    {
        #region Fields

        /// <summary>
        /// Colour used to highlight words during the read-along. It is also passed into
        /// TextDragAndDrop for the drag-and-drop passage.
        /// </summary>
        private readonly Color HighlightColor = Colors.DarkOrange;

        private readonly FontFamily DefaultBoldFontFamily;
        private readonly FontFamily DefaultFontFamily = FontFamily.ComfortaaRegular;
        /// <summary>
        /// Loaded once in the constructor. Only Passages[0] is ever read: its full text, its
        /// caption, and the isProblem/isDistractor checks in ItemDropped.
        /// </summary>
        private readonly ProblemSolutionData _activityData;
        private readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        private readonly ISelectableTextFactory _selectableTextFactory;
        /// <summary>
        /// Anchor for the yes/no pair. The no button is placed relative to this point in Intro.
        /// </summary>
        private readonly Point YesButtonLocation = new Point(90, 500);

        #region States

        /// <summary>
        /// State ids are grouped by hundreds: 1xx intro, 2xx teaching the terms and signal words,
        /// 3xx the first passage, 4xx the example with several solutions, and 500 the wrap-up.
        /// </summary>
        protected const int IntroState = 100;
        protected const int AboutProblemsAndSolutionsState = 101;
        protected const int ClickProblemState = 200;
        protected const int ClickSolutionState = 201;
        protected const int SignalWordsState = 202;
        protected const int PlayWordAudioState = 203;
        protected const int NotAlwaysProblemsSoltuionState = 204;
        protected const int FirstPassageState = 300;
        protected const int FirstPassageProblemState = 301;
        protected const int FirstPassageSolutionState = 302;
        protected const int FirstPassageFinalState = 303;
        /// <summary>
        /// Reached both from FirstPassage, which sets _shouldGoToProblemState first, and from any
        /// press of the listen button.
        /// </summary>
        protected const int ReadThePassageState = 304;
        /// <summary>
        /// Entered after every sentence selection in the drag-and-drop passage. It waits for the
        /// popup's downloads before input is turned back on.
        /// </summary>
        protected const int WaitForDownloadAfterClick = 305;
        protected const int MoreThanOneSolutionState = 400;
        protected const int MoreThanOneSolutionClickState = 401;
        protected const int WrapUpState = 500;

        #endregion States

        private const int ActivityWidth = 800;
        private const int ActivityHeight = 600;
        private const int DefaultFontSize = 24;
        /// <summary>
        /// Must match the six CreateTextbox calls in SignalWords. PlayWordAudio compares
        /// _boxesPressed against it to decide when every box has been heard.
        /// </summary>
        public const int TotalNumberOfBoxes = 6;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The test_ getters let subclasses read private fields without being able to replace them.
        /// </summary>
        protected ProblemSolutionData test_activityData { get { return _activityData; } }

        #endregion Properties

        #region Constructor

        public WhatsTheProblem(ActivityDependencies dependencies, 
            ISelectableTextFactory selectableTextFactory,
            IAudioSyncHighlighterFactory audioSyncHighlighterFactory)
            : base(dependencies)
        {
            // DynamicDataProvider and DataSet come from the base class. They are usable here
            // because the base(dependencies) initializer has already run.
            _activityData = new WhatsTheProblemDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
            _selectableTextFactory = selectableTextFactory;
        }

        #endregion Constructor

        #region State Methods

        #region IntroState

        #region fields

        private IVideo _introAnimation;
        private IButtonSprite _yesButton;
        private IButtonSprite _noButton;
        private IAudio _selectYesOrNoAudio;
        /// <summary>
        /// Written by whichever intro button is pressed. It is read once in
        /// ATaleOfProblemsAndSolutions to choose the response clip.
        /// </summary>
        private bool _selectedYes;
        protected IButtonSprite test_yesButton { get { return _yesButton; } }
        protected IButtonSprite test_noButton { get { return _noButton; } }

        #endregion fields

        /// <summary>
        /// Step 0 loads the intro video, and step 1 creates the buttons and plays the video to its
        /// end. The buttons are only positioned, wired and enabled in step 3, once the video and
        /// the yes/no prompt have been waited on. Either answer leads to
        /// AboutProblemsAndSolutionsState; the two paths differ only in _selectedYes.
        /// </summary>
        [State(IntroState)]
        public void Intro()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    #region initalization

                    _introAnimation = InitializeVideo("IntroAnim");

                    #endregion initalization
                    break;
                case 1:
                    #region display

                    // initialize buttons
                    _yesButton = InitializeButtonSprite("YesButton");
                    _noButton = InitializeButtonSprite("NoButton");
                    _selectYesOrNoAudio = InitializeAudio("04_SelectYesOrNo");

                    _introAnimation.Location = Point.Origin;

                    //play animation and wait for it to finish
                    StateManager.WaitFor(_introAnimation.Play());

                    #endregion display
                    break;
                case 2:
                    StateManager.WaitFor(Delay(WrapUpState, true));
                    break;
                case 3:
                    #region setup

                    // wait for audio to prompt user to select yes or no
                    StateManager.WaitFor(AudioManager.PlayInstruction(_selectYesOrNoAudio));

                    // set button locations
                    _yesButton.Location = YesButtonLocation;
                    // The no button sits on the yes button's row, offset by the no button's own
                    // width plus 10. For example, with a no button 150 wide it lands at (90 + 150
                    // + 10, 500) = (250, 500).
                    _noButton.Location = new Point(_yesButton.X + _noButton.Width + 10, _yesButton.Y);

                    // Each handler blocks input before changing state, so the other button is not
                    // acted on while the switch to the next state happens.
                    _yesButton.Pressed += (sender, args) =>
                    {
                        _selectedYes = true;
                        DisableUserInput(true);
                        StateManager.GoToState(AboutProblemsAndSolutionsState);
                    };
                    _noButton.Pressed += (sender, args) =>
                    {
                        _selectedYes = false;
                        DisableUserInput(true);
                        StateManager.GoToState(AboutProblemsAndSolutionsState);
                    };
                        // enable buttons
                    _yesButton.Enable();
                    _noButton.Enable();

                    #endregion setup

                    // Enable User Input and Wait
                    EnableUserInput(15000);

                    break;
                default:
                    // When the numbered steps run out, the state keeps calling RepeatInteraction
                    // until a button handler calls GoToState.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region ATaleOfProblemsAndSolutions

        /// <summary>
        /// Plays a response to the yes/no answer over the problems-intro video, then hands off to
        /// ClickProblemState. Cleanup of the intro sprites happens here, after the handlers that
        /// triggered the move have already run.
        /// </summary>
        [State(AboutProblemsAndSolutionsState)]
        public void ATaleOfProblemsAndSolutions()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    // A yes answer gets the 06_Actually clip and a no answer gets 05_Right.
                    _buttonResponseAudio = _selectedYes ? InitializeAudio("06_Actually") : InitializeAudio("05_Right");
                    break;
                case 1:
                    _introAnimation.Dispose();
                    _yesButton.Dispose();
                    _noButton.Dispose();
                    _problemIntroAnim = InitializeVideo("ProblemsIntroAnim");
                    break;
                case 2:
                    // This call is not passed to WaitFor, so the response clip keeps playing while
                    // the next step starts the animation.
                    AudioManager.PlayInstruction(_buttonResponseAudio);
                    _problemIntroAnim.Location = Point.Origin;
                    break;
                case 3:
                    StateManager.WaitFor(_problemIntroAnim.Play());
                    break;
                case 4:
                    // The video has been waited on in step 3, so it can be released before
                    // leaving.
                    _problemIntroAnim.Dispose();
                    StateManager.GoToState(ClickProblemState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion ATaleOfProblemsAndSolutions

        #endregion IntroState

        #region ClickProblemState (200)

        #region fields

        private IVideo _problemIntroAnim;

        private IAudio _buttonResponseAudio;
        private IGraphic _background;
        private IGraphic _smallBackground;
        private IGraphic _arrow;
        private IGraphic _largeFrown;
        private IGraphic _largeSmile;
        private IText _problemText;
        private IText _solutionText;
        private IAudio _bounce1Sfx;
        private IAudio _bounce2Sfx;

        private IAudio _aProblemIsSomethingBad;
        private IAudio _clickProblem;
        private IAudio _clickWordProblem;
        private IAudio _aSolutionIsHowSolve;
        private IAudio _clickSolution;
        private IAudio _clickWordSolution;
        /// <summary>
        /// Resting points for the two faces. They are computed in ClickProblem step 1 and used as
        /// BounceTo targets. SignalWords overwrites both with slide-in targets for its own layout.
        /// </summary>
        private Point _largeFrownFinalLocation;
        private Point _largeSmileFinalLocation;

        protected IText test_problemText { get { return _problemText; } }

        protected IText test_solutionText { get { return _solutionText; } }

        #endregion fields

        /// <summary>
        /// Builds a small panel holding the Problem and Solution labels, an arrow and two faces,
        /// all parented to _smallBackground. After narration fades in the Problem label, input is
        /// enabled, and pressing that label is the only way to ClickSolutionState.
        /// </summary>
        [State(ClickProblemState)]
        public void ClickProblem()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    #region initalization

                    _background = InitializeGraphic("Background");
                    _smallBackground = InitializeGraphic("SmallBackground");
                    // Because these sprites are children of _smallBackground, the Locations set in
                    // step 1 are relative to that panel rather than to the 800 by 600 activity.
                    _arrow = InitializeGraphic("LargeArrow", _smallBackground);
                    _largeFrown = InitializeGraphic("LargeFrown", _smallBackground);
                    _largeSmile = InitializeGraphic("LargeSmile", _smallBackground);
                    _problemText = InitializeText("Problem", _smallBackground);
                    _solutionText = InitializeText("Solution", _smallBackground);
                    _problemText.FontSize = 34;
                    _solutionText.FontSize = 34;
                    _problemText.FontFamily = DefaultBoldFontFamily;
                    _solutionText.FontFamily = DefaultBoldFontFamily;


                    _aProblemIsSomethingBad = InitializeAudio("10_AProblemIsSomethingBad");
                    _clickProblem = InitializeAudio("11_ClickProblem");
                    _clickWordProblem = InitializeAudio("12_ClickOnTheWordProblem");

                    _aSolutionIsHowSolve = InitializeAudio("13_ASolutionIsHowWeSolve");
                    _clickSolution = InitializeAudio("14_ClickSolution");
                    _clickWordSolution = InitializeAudio("15_ClickOnTheWordSolution");

                    _bounce1Sfx = InitializeAudio("Bounce1", AudioType.Sfx);
                    _bounce2Sfx = InitializeAudio("Bounce2", AudioType.Sfx);

                    #endregion initalization
                    break;

                case 1:
                    #region SetInitialPosition

                    _background.Location = Point.Origin;
                    // Centres the panel on the activity. A 600 by 400 panel lands at ((800 - 600)
                    // / 2, (600 - 400) / 2) = (100, 100).
                    _smallBackground.Location = new Point((ActivityWidth - _smallBackground.Width)/2, (ActivityHeight - _smallBackground.Height)/2);
                    // The Problem label is centred in the left half of the panel and the Solution
                    // label in the right half, both 15 below its top. With a 600-wide panel and
                    // 120-wide labels, Problem gets X = 480 / 4 = 120 and Solution gets X = 240 +
                    // 120 = 360.
                    _problemText.Location = new Point((_smallBackground.Width - _problemText.Width)/4, 15);
                    _solutionText.Location = new Point((_smallBackground.Width - _solutionText.Width)/2 + (_smallBackground.Width - _solutionText.Width)/4, 15);
                    // Each face's resting X centres it under its label, and its Y centres it
                    // vertically in the panel plus 15, matching the labels' offset. A 100-wide
                    // frown under the Problem label above rests at X = 60 + 120 - 50 = 130.
                    _largeFrownFinalLocation = new Point(_problemText.Width/2 + _problemText.X - _largeFrown.Width/2, (_smallBackground.Height - _largeFrown.Height)/2 + 15);
                    _largeSmileFinalLocation = new Point(_solutionText.Width/2 + _solutionText.X - _largeSmile.Width/2, (_smallBackground.Height - _largeSmile.Height)/2 + 15);
                    _arrow.Location = new Point((_smallBackground.Width - _arrow.Width)/2, (_smallBackground.Height - _arrow.Height)/2);

                    // The labels and the arrow start fully transparent and are faded in later by
                    // FadeTo, triggered on narration cue points or by a step.
                    _problemText.Opacity = 0;
                    _solutionText.Opacity = 0;
                    _arrow.Opacity = 0;


                    // The faces start 500 above the panel, already at their final X, so the later
                    // BounceTo only moves them vertically into place.
                    _largeFrown.Location = new Point(_largeFrownFinalLocation.X, -500);
                    _largeSmile.Location = new Point(_largeSmileFinalLocation.X, -500);


                    #endregion SetInitialPosition
                    break;
                case 2:
                    #region AnimateProblem

                    //wait
                    _aProblemIsSomethingBad.CuePointReached += (sender, args) => _problemText.FadeTo(1000, 1);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_aProblemIsSomethingBad));

                    #endregion AnimateProblem
                    break;
                case 3:
                    #region EnableInput

                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickProblem));
                    EnableUserInput(15000);
                    _problemText.Enable();
                    // The label is disabled again in the first step of ClickSolutionState, which
                    // stops later presses from re-entering that state.
                    _problemText.Pressed += (sender, args) => StateManager.GoToState(ClickSolutionState);

                    #endregion EnableInput
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion ClickProblemState

        #region ClickSolutionState (201)

        #region fields

        protected ISprite test_problemTextbox { get { return _problemTextbox; } }
        protected ISprite test_challengeTextbox { get { return _challengeTextbox; } }
        protected ISprite test_difficultyTextbox { get { return _difficultyTextbox; } }
        protected ISprite test_solutionTextbox { get { return _solutionTextbox; } }
        protected ISprite test_fixTextbox { get { return _fixTextbox; } }
        protected ISprite test_resolveTextbox { get { return _resolveTextbox; } }

        #endregion fields

        /// <summary>
        /// Drops the frown into place under the Problem label, fades in the arrow, and narrates
        /// what a solution is, with the Solution label fading in on a cue point. Input is then
        /// enabled so that pressing the Solution label moves on to SignalWordsState.
        /// </summary>
        [State(ClickSolutionState)]
        public void ClickProbState()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    #region initialize

                    _problemText.Disable();
                    DisableUserInput(true);

                    // Both the bounce sound and the frown's 2000-long bounce are waited on, so
                    // narration only begins once the frown has landed.
                    StateManager.WaitFor(AudioManager.PlaySfx(_bounce1Sfx, 0.5f));

                    StateManager.WaitFor(_largeFrown.BounceTo(_largeFrownFinalLocation, 2000));

                    #endregion initialize
                    break;
                case 1:
                    #region play audio

                    _aSolutionIsHowSolve.CuePointReached += (sender, args) => _solutionText.FadeTo(1000, 1);


                    StateManager.WaitFor(_arrow.FadeTo(1000, 1));

                    // The explanation and the click prompt play back to back as one sequence, and
                    // the step waits for both.
                    var seq = new AudioSequence(_aSolutionIsHowSolve, _clickSolution);

                    StateManager.WaitFor(AudioManager.PlayInstruction(seq));

                    #endregion play audio
                    break;
                case 2:
                    #region enable usre input

                    EnableUserInput(15000);
                    _solutionText.Enable();
                    // The Solution label is disabled in SignalWords step 0, in the same way the
                    // Problem label is handled.
                    _solutionText.Pressed += (sender, args) => StateManager.GoToState(SignalWordsState);

                    #endregion enable usre input

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion ClickSolutionState

        #region SignalWordsState (202)

        #region fields

        private IVideo _passageAnimation;
        private IText _problemSolutionText;

        private ISprite _problemTextbox;
        private ISprite _challengeTextbox;
        private ISprite _difficultyTextbox;
        private ISprite _solutionTextbox;
        private ISprite _fixTextbox;
        private ISprite _resolveTextbox;
        private IGraphic _smallTextBackground;

        private IAudio _sometimesAnAuthor;
        private IAudio _signalWordsCanBe;
        private IAudio _clickOnTheIcons;
        private IAudio _theProblemIs;
        private IAudio _challengeAudio;
        private IAudio _difficutyAudio;
        private IAudio _solutionAudio;
        private IAudio _fixAudo;
        private IAudio _resolveAudio;
        private IAudio _timeOutAudio;
        /// <summary>
        /// Shared by the signal-word boxes and the small smile buttons. Each press stores its clip
        /// here just before moving to a click state, and that state plays whatever was stored last.
        /// </summary>
        private IAudio _audioToPlayWhenClicked;
        private IAudio _anAutorMayNotAlways;

        #endregion fields

        /// <summary>
        /// Bounces the smile into place, then swaps the panel for a paragraph video and builds six
        /// signal-word boxes, three red for problems and three green for solutions. The boxes slide
        /// in from off screen. Input is then enabled and the state idles; each box press goes to
        /// PlayWordAudioState, which returns control here only through input and not through
        /// GoToState.
        /// </summary>
        [State(SignalWordsState)]
        public void SignalWords()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    #region pre setup

                    _solutionText.Disable();
                    DisableUserInput(true);

                    StateManager.WaitFor(AudioManager.PlaySfx(_bounce2Sfx, 0.5f));

                    StateManager.WaitFor(_largeSmile.BounceTo(_largeSmileFinalLocation, 2000));

                    break;
                #endregion pre setup
                case 1:
                    #region paragraph animation

                    // The video is only created in this step. The one-second Delay then passes
                    // before it is positioned and played in step 2.
                    _passageAnimation = InitializeVideo("ParagraphAnim");

                    StateManager.WaitFor(Delay(1000));
                    break;
                #endregion paragraph animation

                case 2:
                    #region initialize

                    // The full background is hidden while the paragraph video plays and shown
                    // again in step 3. The panel and every sprite parented to it are disposed for
                    // good.
                    _background.Visible = false;
                    _arrow.Dispose();
                    _problemText.Dispose();
                    _solutionText.Dispose();
                    _smallBackground.Dispose();

                    _sometimesAnAuthor = InitializeAudio("19_SometimesAuthorUsesSignal");
                    _signalWordsCanBe = InitializeAudio("20_SignalWordsCanBeHints");
                    _clickOnTheIcons = InitializeAudio("21_ClickOnTheIcons");
                    _theProblemIs = InitializeAudio("22_TheProblemIs");
                    _challengeAudio = InitializeAudio("23_Challenge");
                    _difficutyAudio = InitializeAudio("24_Difficulty");
                    _solutionAudio = InitializeAudio("25_OneSolutionIs");
                    _fixAudo = InitializeAudio("26_Fix");
                    _resolveAudio = InitializeAudio("27_Resolve");
                    _timeOutAudio = InitializeAudio("28_ClickOnTheIcons");
                    _anAutorMayNotAlways = InitializeAudio("29_AnAuthorMayNot");

                    // New frown and smile graphics replace the earlier ones. These have no parent,
                    // so their positions are in activity coordinates.
                    _largeFrown = InitializeGraphic("LargeFrown");
                    _largeSmile = InitializeGraphic("LargeSmile");
                    _smallTextBackground = InitializeGraphic("SmallProblemBox");

                    _problemSolutionText = InitializeText("Problem and Solution \n signal words and phrases", _smallTextBackground);

                    _problemSolutionText.FontFamily = DefaultFontFamily;
                    _problemSolutionText.FontSize = DefaultFontSize;

                    // Each box's colour and entry side depend on the isGreen flag, and each
                    // carries the clip that its press will play.
                    _problemTextbox = CreateTextbox("the problem is...\v", false, _theProblemIs);
                    _challengeTextbox = CreateTextbox("challenge", false, _challengeAudio);
                    _difficultyTextbox = CreateTextbox("difficulty", false, _difficutyAudio);
                    _solutionTextbox = CreateTextbox("one solution is...", true, _solutionAudio);
                    _fixTextbox = CreateTextbox("fix", true, _fixAudo);
                    _resolveTextbox = CreateTextbox("resolve", true, _resolveAudio);

                    #endregion initialize

                    #region layout

                    // Both faces share one row three quarters of the way down the free height, and
                    // both use the frown's size. With a 200 by 200 frown, the frown rests at (2,
                    // (600 - 200) * 3 / 4) = (2, 300) and the smile at ((800 - 200) * 2 / 3, 300)
                    // = (400, 300).
                    _largeFrownFinalLocation = new Point(2, (ActivityHeight - _largeFrown.Height) * 3 / 4);
                    _largeSmileFinalLocation = new Point((800 - _largeFrown.Width) * 2 / 3, _largeFrownFinalLocation.Y);

                    // Each column starts at its face's right edge minus 20, and 20 above the face.
                    // The middle box is pushed 20 right, and each box sits 20 below the one above,
                    // giving a zigzag. With the frown above and boxes 40 high: problem (182, 280),
                    // challenge (202, 340), difficulty (182, 400).
                    _problemboxFinalLocation = new Point(_largeFrown.Width + _largeFrownFinalLocation.X - 20, _largeFrownFinalLocation.Y - 20);
                    _challengeboxFinalLocation = new Point(_problemboxFinalLocation.X + 20, _problemboxFinalLocation.Y + _problemTextbox.Height + 20);
                    _difficultyboxFinalLocation = new Point(_problemboxFinalLocation.X, _challengeboxFinalLocation.Y + _challengeTextbox.Height + 20);

                    _solutionboxFinalLocaiton = new Point(_largeSmile.Width + _largeSmileFinalLocation.X - 20, _largeSmileFinalLocation.Y - 20);
                    _fixboxFinalLocation = new Point(_solutionboxFinalLocaiton.X + 20, _solutionboxFinalLocaiton.Y + _solutionTextbox.Height + 20);
                    _resolveboxFinalLocation = new Point(_solutionboxFinalLocaiton.X, _fixboxFinalLocation.Y + _fixTextbox.Height + 20);

                    #endregion layout

                    _passageAnimation.Location = Point.Origin;

                    StateManager.WaitFor(_passageAnimation.Play());

                    break;
                case 3:
                    #region post animation

                    _passageAnimation.Dispose();

                    _background.Visible = true;

                    // Centres the header panel horizontally and places it an eighth of the
                    // leftover height from the top. A 300 by 120 panel lands at ((800 - 300) / 2,
                    // 480 / 8) = (250, 60).
                    _smallTextBackground.Location = new Point((ActivityWidth - _smallTextBackground.Width)/2, (ActivityHeight - _smallTextBackground.Height) * 1 / 8);

                    _problemSolutionText.CenterOnParent();

                    StateManager.WaitFor(AudioManager.PlayInstruction(_sometimesAnAuthor));

                    break;
                #endregion post animation
                case 4:
                    #region animate in and play audio

                    // All eight slides start within this one step with the same 2000 duration, so
                    // they move together while the narration plays. The step ends only when the
                    // narration and every slide have finished.
                    var pageSlideTime = 2000f;

                    StateManager.WaitFor(AudioManager.PlayInstruction(_signalWordsCanBe));

                    StateManager.WaitFor(_largeFrown.SlideTo(_largeFrownFinalLocation, pageSlideTime));
                    StateManager.WaitFor(_largeSmile.SlideTo(_largeSmileFinalLocation, pageSlideTime));

                    StateManager.WaitFor(_problemTextbox.SlideTo(_problemboxFinalLocation, pageSlideTime));
                    StateManager.WaitFor(_challengeTextbox.SlideTo(_challengeboxFinalLocation, pageSlideTime));
                    StateManager.WaitFor(_difficultyTextbox.SlideTo(_difficultyboxFinalLocation, pageSlideTime));

                    StateManager.WaitFor(_solutionTextbox.SlideTo(_solutionboxFinalLocaiton, pageSlideTime));
                    StateManager.WaitFor(_fixTextbox.SlideTo(_fixboxFinalLocation, pageSlideTime));
                    StateManager.WaitFor(_resolveTextbox.SlideTo(_resolveboxFinalLocation, pageSlideTime));
                    break;
                #endregion animate in and play audio
                case 5:
                    #region play audio
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickOnTheIcons));
                    break;
                #endregion play audio
                case 6:
                    #region enable user input
                    // After this step the state idles with input enabled until a box press calls
                    // GoToState.
                    EnableUserInput(15000);
                    break;
                #endregion enable user input
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Creates a red or green box sprite with a centred label, and wires its press to reveal
        /// the label, count the press and play the box's clip through PlayWordAudioState. The box
        /// is enabled here, but clicks only reach it once a state turns user input on.
        /// </summary>
        private ISprite CreateTextbox(string text, bool isGreen, IAudio audioToPlayWhenClicked, bool isTextVisible = true)
        {
            var box = isGreen ? InitializeGraphic("GreenBox") : InitializeGraphic("RedBox");
            // Green boxes start 500 above the screen and red boxes at Y 1500 below it, so the
            // slide-in brings solutions down and problems up.
            box.Location = isGreen ? new Point(300, -500) : new Point(300, 1500);

            var textForBox = InitializeText(text, box);
            textForBox.FontFamily = DefaultFontFamily;
            textForBox.FontSize = 18;
            textForBox.Vars.Add("childName", "TextForBox");
            // The label is centred inside the box's own bounds, because it is parented to the box.
            textForBox.Location = new Point((box.Width - textForBox.Width)/2, (box.Height - textForBox.Height)/2);

            // With the default isTextVisible of true, the label starts hidden and only appears
            // when the box is pressed. Passing false leaves the label visible from the start.
            if (isTextVisible)
                textForBox.Visible = false;

            box.Enable();

            box.Pressed += (sender, args) =>
            {
                // The box disables itself first, so each box adds to _boxesPressed on its first
                // press rather than on every press.
                box.Disable();
                _boxesPressed++;

                textForBox.Visible = true;

                _audioToPlayWhenClicked = audioToPlayWhenClicked;

                StateManager.GoToState(PlayWordAudioState);
            };

            return box;
        }

        #endregion SignalWordsState

        #region PlayWordAudioState (203)

        /// <summary>
        /// Plays the clip stored by the last box press with input blocked. It then either moves on
        /// once every box has been pressed, or re-enables input and idles.
        /// </summary>
        [State(PlayWordAudioState)]
        public void PlayWordAudio()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.Play(_audioToPlayWhenClicked));
                    break;
                case 1:
                    // After the sixth box the lesson moves on. Before that, input is re-enabled
                    // and this state idles until another press calls GoToState(PlayWordAudioState)
                    // again.
                    if (_boxesPressed >= TotalNumberOfBoxes)
                        StateManager.GoToState(NotAlwaysProblemsSoltuionState);
                    else
                        EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion PlayWordAudioState

        #region NotAlwaysProblemsSoltuionState (204)

        #region fields

        /// <summary>
        /// Starts at 0 and only changes through box presses in CreateTextbox. Nothing resets it,
        /// which matters if the signal-word boxes are ever built a second time.
        /// </summary>
        private int _boxesPressed;

        /// <summary>
        /// Slide targets for the six boxes, computed in SignalWords step 2 and used in step 4.
        /// </summary>
        private Point _problemboxFinalLocation;

        private Point _challengeboxFinalLocation;

        private Point _difficultyboxFinalLocation;

        private Point _solutionboxFinalLocaiton;

        private Point _fixboxFinalLocation;

        private Point _resolveboxFinalLocation;

        private IVideo _frownAndSmileAnimtaion;

        #endregion fields

        /// <summary>
        /// Plays the closing narration about authors not always stating problems and solutions,
        /// clears every signal-words sprite, and plays the frown-and-smile video before moving on
        /// to the first passage.
        /// </summary>
        [State(NotAlwaysProblemsSoltuionState)]
        public void NotAlwaysProblemsSoltuions()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    DisableUserInput(true);
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 1:
                    // The narration is waited on while the next video is loaded in the same step,
                    // so the video is ready when step 2 runs.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_anAutorMayNotAlways));

                    _frownAndSmileAnimtaion = InitializeVideo("FrownAndSmileAnim");
                    break;
                case 2:
                    // Releases the header panel, both faces and all six boxes, along with any
                    // children parented to them.
                    _smallTextBackground.Dispose();
                    _largeFrown.Dispose();
                    _largeSmile.Dispose();
                    _problemTextbox.Dispose();
                    _challengeTextbox.Dispose();
                    _difficultyTextbox.Dispose();
                    _solutionTextbox.Dispose();
                    _fixTextbox.Dispose();
                    _resolveTextbox.Dispose();


                    _frownAndSmileAnimtaion.Location = Point.Origin;
                    StateManager.WaitFor(_frownAndSmileAnimtaion.Play());
                    break;
                case 3:
                    _frownAndSmileAnimtaion.Dispose();
                    StateManager.GoToState(FirstPassageState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion NotAlwaysProblemsSoltuionState

        #region FirstPassageState (300)

        #region figlds

        private PassageDisplay _passageDisplayer;

        private IGraphic _textBackground;
        protected IGraphic test_textBackground { get { return _textBackground; } }

        private IGraphic _textGraphic;

        private IRectangleSprite _passageContainer;

        private IButtonSprite _listenButton;
        protected IButtonSprite test_listenButton { get { return _listenButton; } }

        private IText _passageText;

        private IText _passageCaption;

        private IAudio _letsTryIt;

        private IAudio _passageAudio;

        /// <summary>
        /// Set only by the last step of FirstPassage, so that ReadThePassage hands on to
        /// FirstPassageProblemState once the read-along ends. ReadThePassage clears it, so later
        /// listen presses stay in ReadThePassageState.
        /// </summary>
        private bool _shouldGoToProblemState;

        #endregion figlds

        /// <summary>
        /// Lays out the first passage's text, caption and image with PassageDisplay and plays the
        /// lead-in narration. It then sends control to ReadThePassageState with
        /// _shouldGoToProblemState set, so the automatic read-along leads into the drag-and-drop
        /// problem state.
        /// </summary>
        [State(FirstPassageState)]
        public void FirstPassage()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    _textBackground = InitializeGraphic("LargeTextBackground");
                    _textGraphic = InitializeGraphic("Passage1Image");

                    _passageContainer = InitializeRectangleSprite();

                    _listenButton = InitializeButtonSprite("ListenButton", "ListenButtonHi", "ListenButtonDown");

                    _letsTryIt = InitializeAudio("34_LetsTryItReadAlong");

                    _passageAudio = InitializeAudio("35_LincolnPassageFullText");

                    // This handler stays attached for as long as the button exists. The same
                    // button is later handed to TextDragAndDrop, and pressing it there still
                    // starts a read-along.
                    _listenButton.Pressed += (sender, args) => StateManager.GoToState(ReadThePassageState);
                    _listenButton.Enable();

                    // Text and caption come from the first passage in the dataset. _passageText is
                    // what the highlighter follows during the first read-along.
                    _passageText = InitializeText(_activityData.Passages[0].FullText);
                    _passageCaption = InitializeText(_activityData.Passages[0].ImageCaption);


                    break;
                case 1:
                    _passageDisplayer = new PassageDisplay(_background, _textBackground, _textGraphic,
                        _listenButton, _passageContainer, null, _passageText, _passageCaption);

                    _passageDisplayer.Layout();
                    // The listen button is hidden during the first, automatic reading.
                    // FirstPassagePractice shows it again.
                    _listenButton.Visible = false;

                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsTryIt));
                    break;
                case 3:
                    // The flag must be set before GoToState so that ReadThePassage sees it at its
                    // final step.
                    _shouldGoToProblemState = true;
                    StateManager.GoToState(ReadThePassageState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion FirstPassageState

        #region FirstPassageProblemState (301)

        #region fields

        //GUI Fields
        private IGraphic _areaOneBackgournd;

        private IGraphic _areaTwoBackground;

        /// <summary>
        /// Animation names handed to TextDragAndDrop.Create for the problem and solution drop areas
        /// respectively.
        /// </summary>
        private List<string> _areaOneAnimationNames;

        private List<string> _areaTwoAnimationNames;

        private TextDragAndDrop _textDragAndDrop;

        private IAudioSyncHighlighter _highlighter;

        protected IGraphic test_areaOneBackground { get { return _areaOneBackgournd; } }

        protected IGraphic test_areaTwoBackground { get { return _areaTwoBackground; } }

        protected bool test_isBeingGivenAnswer { get { return _isBeingGivenAnswer; } }

        //Audio Fields
        private IAudio _didYouFindTheProblem;

        private IAudio _selectSentenceProblem;

        private IAudio _isThatTheAnswerYouWant;

        private IAudio _isAnswerDrag;

        private IAudio _correctSfx;

        private IAudio _tryAgain1;

        private IAudio _tryAgain2;

        private IAudio _actuallyThis;

        private IAudio _selectThisAnswerDrag;

        private IAudio _incorrectSfx;

        private IAudio _greatNowLetsLook;

        private IAudio _selectSentneceSolution;

        /// <summary>
        /// Built on a second wrong drop and played by SfxStopped once the incorrect sound has
        /// ended.
        /// </summary>
        private AudioSequence _incorrectAudioSequence;

        //State Fields
        private bool _isBeingGivenAnswer;

        /// <summary>
        /// Reset to true at the start of both the problem and solution phases. The first wrong drop
        /// clears it, and any wrong drop after that reveals the answer.
        /// </summary>
        private bool _isFirstAttempt;

        private IAudio _ifReadToYou;

        private IAudio _youFound;

        /// <summary>
        /// Starts false, so only the first sentence selection plays the clip asking whether that is
        /// the answer. Nothing sets it back to false, so later selections, including those in the
        /// solution phase, get only the popup sound.
        /// </summary>
        private bool _hasHeardHelpAudio;

        private IAudio _popupOutSfx;
        private IAudio _popupInSfx;

        #endregion fields

        /// <summary>
        /// Replaces the read-along layout with a smaller text area, a problem box and a solution
        /// box, and builds a TextDragAndDrop over them. After the prompt plays, sentence selection,
        /// drops on area one, timeouts and the listen button are hooked up. Progress then comes
        /// entirely from those event handlers.
        /// </summary>
        [State(FirstPassageProblemState)]
        public void FirstPassagePractice()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:

                    // The read-along layout is released, but _listenButton is used again below and
                    // by TextDragAndDrop.
                    _passageDisplayer.Dispose();

                    //Init State Fields
                   _isFirstAttempt = true;
                   _isBeingGivenAnswer = false;
                    //Init Audio Fields
                   _textBackground = InitializeGraphic("SmallTextBackground");

                   _arrow = InitializeGraphic("Arrow");

                   _areaOneBackgournd = InitializeGraphic("ProblemBox");
                   _areaOneBackgournd.HighlightSprite = InitializeGraphic("ProblemBoxHi");

                   _areaTwoBackground = InitializeGraphic("SolutionBox");
                   _areaTwoBackground.HighlightSprite = InitializeGraphic("SolutionBoxHi");

                   _areaOneAnimationNames = new List<string>() {"Frown1", "Frown2", "Frown3", "Frown4", "Frown6", "Frown7"};
                   _areaTwoAnimationNames = new List<string>() {"Smile1", "Smile2", "Smile3", "Smile4", "Smile5", "Smile6", "Smile7"};

                   _didYouFindTheProblem = InitializeAudio("36_DidYouFindTheProblem");
                   _selectSentenceProblem = InitializeAudio("37_SelectSentenceStatesProblem");
                   _isThatTheAnswerYouWant = InitializeAudio("38_IsAnswerIfSoIfNot");
                   _isAnswerDrag = InitializeAudio("39_IfAnswerDragToBox");
                   _correctSfx = InitializeAudio("CorrectSfx");
                   _tryAgain1 = InitializeAudio("40_TryAgainLookForSomethingProblem");
                   _tryAgain2 = InitializeAudio("41_TryAgainLookForSentenceProblem");
                   _actuallyThis = InitializeAudio("42_ActuallyThisIsProblem");
                   _selectThisAnswerDrag = InitializeAudio("43_SelectThisAnswerAndDrag");
                   _incorrectSfx = InitializeAudio("IncorrectSfx");
                   _ifReadToYou = InitializeAudio("86_IfReadClickHere");
                   _popupOutSfx = InitializeAudio("PopupOut", AudioType.Sfx);
                   _popupInSfx = InitializeAudio("PopupIn", AudioType.Sfx);

                    // The listen button flashes from the clip's cue point until the clip stops.
                    // This points the player at the read-to-you option mentioned in the clip.
                    _ifReadToYou.CuePointReached +=
                        (sender, args) => { _listenButton.StartFlashing(); };

                    _ifReadToYou.Stopped += (sender, args) => _listenButton.StopFlashing();

                    break;
                case 1:
                    //Init Drag and Drop text
                    _textDragAndDrop = new TextDragAndDrop(StateManager, AudioManager, LoggingManager,_selectableTextFactory, Factory, RandomFactory, MediaSet);
                    _listenButton.Visible = true;
                    _textDragAndDrop.Create(_textBackground, _areaOneBackgournd, _areaTwoBackground, _arrow, _listenButton, "Popup", "ExitButton", _areaOneAnimationNames,
                        _areaTwoAnimationNames, _activityData.Passages[0], HighlightColor, DefaultFontFamily);

                    break;
                case 2:
                    // Played with AudioManager.Play rather than PlayInstruction, so this sequence
                    // is not the one later repeated as an instruction. SetProblemTimeout chooses
                    // that instead.
                    var audioSequence = new AudioSequence(_didYouFindTheProblem, _selectSentenceProblem);
                    StateManager.WaitFor(AudioManager.Play(audioSequence));
                    break;
                case 3:

                    // Handlers and input are wired only after the prompt has finished. Area two
                    // stays disabled until FirstPassageSolution enables it.
                    _textDragAndDrop.SelectSentence += TextDragAndDropOnSelectSentence;
                    _textDragAndDrop.PopupRemoved += TextDragAndDropOnPopupRemoved;
                    _textDragAndDrop.DropOnAreaOne += DropAreaOne;
                    _textDragAndDrop.EnableDropAreaOne();
                    _textDragAndDrop.EnableClickOnText();
                    // These two subscriptions are swapped for their solution-phase counterparts in
                    // FirstPassageSolution step 0.
                    TimeOutManager.TimedOut += ProblemTimeout;
                    NavBar.ListenButtonPressed += ProblemStateListenButtonPressed;
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region WaitForDownloadAfterClickState (305)

        /// <summary>
        /// Holds input after a sentence is selected until the popup's downloads finish, playing the
        /// popup sound alongside. Only the first visit adds the help clip; later visits stop the
        /// listen button's flashing instead.
        /// </summary>
        [State(WaitForDownloadAfterClick)]
        public void DownloadAfterClick()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Only Downloads is passed to WaitFor. The audio started below is not waited
                    // on, so step 1 can begin while it is still playing.
                    StateManager.WaitFor(_textDragAndDrop.Downloads);
                    if (!_hasHeardHelpAudio)
                    {
                        var audioSequence = new AudioSequence(_popupInSfx, _isThatTheAnswerYouWant);
                        AudioManager.Play(audioSequence);
                        _hasHeardHelpAudio = true;
                    }
                    else
                    {
                        if (_listenButton != null)
                            _listenButton.StopFlashing();
                        AudioManager.Play(_popupInSfx);
                    }
                    break;
                case 1:
                    EnableUserInput(15000);
                    // Downloads is cleared after use, so the next selection's downloads are the
                    // only ones waited on.
                    _textDragAndDrop.Downloads = null;
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion WaitForDownloadAfterClickState

        #region SetProblemTimeout

        /// <summary>
        /// Picks the problem-phase instruction before calling OnListenButton. That override has no
        /// case for FirstPassageProblemState, so the choice made here stands when
        /// base.OnListenButton runs.
        /// </summary>
        private void ProblemStateListenButtonPressed(object sender, EventArgs e)
        {
            SetProblemTimeout();
            OnListenButton();
        }

        /// <summary>
        /// Same pattern as the listen handler, for timeouts. The override of TimedOut leaves this
        /// phase's instruction unchanged.
        /// </summary>
        private void ProblemTimeout(object sender, TimedOutEventArgs timedOutEventArgs)
        {
            SetProblemTimeout();
            TimedOut(timedOutEventArgs.Times);
        }

        /// <summary>
        /// The order of checks matters. Once the answer is being shown, the 'select this answer and
        /// drag' clip wins. Otherwise, a selected sentence gets the 'drag it to the box' clip. With
        /// nothing selected, the select-a-sentence prompt plays followed by the read-to-you hint.
        /// </summary>
        private void SetProblemTimeout()
        {
            if (_textDragAndDrop != null)
            {
                if (_isBeingGivenAnswer)
                    AudioManager.SetLastInstruction(_selectThisAnswerDrag);
                else if (_textDragAndDrop.HasSelectedSentence)
                    AudioManager.SetLastInstruction(_isAnswerDrag);
                else
                {
                    var sequence = new AudioSequence(_selectSentenceProblem, _ifReadToYou);
                    AudioManager.SetLastInstruction(sequence);
                }
            }
        }

        #endregion SetProblemTimeout

        #region Event Handlers

        /// <summary>
        /// Blocks input so no further clicks arrive while the popup downloads.
        /// </summary>
        private void TextDragAndDropOnSelectSentence(object sender, SentenceSelectedArgs args)
        {
            DisableUserInput(true);
            StateManager.GoToState(WaitForDownloadAfterClick);
        }

        private void TextDragAndDropOnPopupRemoved(object sender, PopupRemovedArgs args)
        {
            AudioManager.Play(_popupOutSfx);
        }

        /// <summary>
        /// Drops on area one are always checked as problem answers.
        /// </summary>
        private void DropAreaOne(ITextDragAndDrop sender, DropOnAreaArgs args)
        {
            ItemDropped(args.TextDropped, true);
        }

        /// <summary>
        /// Shared by both drop areas. A drop on area one is right only if the text is the passage's
        /// problem. A drop on area two is right only if the text is neither the problem nor a
        /// distractor. A first wrong drop plays a try-again clip and removes the popup. Any later
        /// wrong drop shows the correct answer instead.
        /// </summary>
        private void ItemDropped(string textDropped, bool isProblem)
        {
            DisableUserInput(true);

            var passage = _activityData.Passages[0];
            // For example, dropping the problem sentence on area one sets
            // FirstPassageSolutionState as the state to go to once the placement animation ends,
            // plays the correct sound, and places the popup.
            if (isProblem && passage.isProblem(textDropped))
            {
                _textDragAndDrop.GoToStateWhenAnimationFinished(FirstPassageSolutionState);
                AudioManager.PlayInstruction(_correctSfx);
                _textDragAndDrop.PopupPlaced();
            }
            else if (!isProblem && !passage.isProblem(textDropped) && !passage.isDistractor(textDropped))
            {
                // Correctness on area two is decided by exclusion, so any passage sentence that is
                // not the problem or a distractor counts as a valid solution.
                AudioManager.PlayInstruction(_correctSfx);
                _textDragAndDrop.GoToStateWhenAnimationFinished(FirstPassageFinalState);
                _textDragAndDrop.PopupPlaced();
            }
            else
            {
                if (_isFirstAttempt)
                {
                    if (passage.isDistractor(textDropped))
                    {
                        // Distractors get _tryAgain2 and other wrong sentences get _tryAgain1. In
                        // the solution phase both fields refer to the same clip, so the
                        // distinction disappears there.
                        var sequence = new AudioSequence(_incorrectSfx, _tryAgain2);
                        AudioManager.PlayInstruction(sequence);
                    }
                    else
                    {
                        var sequence = new AudioSequence(_incorrectSfx, _tryAgain1);
                        AudioManager.PlayInstruction(sequence);
                    }
                    // AudioStopped re-enables input and removes the popup once the sequence ends,
                    // and then unsubscribes itself.
                    AudioManager.AudioSequenceStopped += AudioStopped;
                    _isFirstAttempt = false;
                }
                else
                {
                    // From here on, SetProblemTimeout and SetSolutionTimeout replay the 'select
                    // this answer' clip. The listen button is disabled here and only re-enabled
                    // when FirstPassageSolution starts.
                    _isBeingGivenAnswer = true;
                    _listenButton.Disable();
                    _incorrectAudioSequence = new AudioSequence(_actuallyThis, _selectThisAnswerDrag);
                    AudioManager.AudioSequenceStopped += SfxStopped;
                    AudioManager.PlayInstruction(_incorrectSfx);
                }
            }
        }

        /// <summary>
        /// Runs once after the incorrect sound, then unsubscribes itself. It shows the right
        /// sentence and plays the 'actually this one' sequence while input stays enabled for the
        /// drag.
        /// </summary>
        private void SfxStopped(object sender, AudioSequenceEventArgs e)
        {
            EnableUserInput(15000);

            AudioManager.AudioSequenceStopped -= SfxStopped;
            _textDragAndDrop.ShowCorrectAnswer();
            AudioManager.PlayInstruction(_incorrectAudioSequence);
        }

        /// <summary>
        /// Undoes a first wrong attempt so the player can choose again with input on.
        /// </summary>
        private void AudioStopped(object sender, AudioSequenceEventArgs e)
        {
            EnableUserInput(15000);
            _textDragAndDrop.RemovePopup();
            AudioManager.AudioSequenceStopped -= AudioStopped;
        }

        #endregion Event Handlers

        #endregion FirstPassageProblemState

        #region FirstPassageSolutionState (302)

        /// <summary>
        /// Switches the shared answer-checking machinery to the solution phase. It swaps the clips
        /// that ItemDropped and the timeout handlers use, moves the timeout and listen
        /// subscriptions to their solution versions, resets the attempt flags, enables area two,
        /// and after the prompt hooks drops on area two.
        /// </summary>
        [State(FirstPassageSolutionState)]
        public void FirstPassageSolution()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _greatNowLetsLook = InitializeAudio("45_GreatNowLetsLookSolution");
                    _selectSentneceSolution = InitializeAudio("46_SelectSentenceClearlyStatesSolution");
                    // These overwrite the problem-phase clips in the same fields, so ItemDropped
                    // and SfxStopped voice solution lines without any change. _isAnswerDrag,
                    // _incorrectSfx and _correctSfx keep their problem-phase clips.
                    _selectThisAnswerDrag = InitializeAudio("51_SelectThisAnswerAndDrag");
                    _tryAgain1 = InitializeAudio("49_TryAgainLookForSolution");
                    // Both try-again fields point to one clip, so a distractor and any other wrong
                    // sentence get the same retry audio here.
                    _tryAgain2 = _tryAgain1;
                    _actuallyThis = InitializeAudio("50_ActuallyThisIsSolution");
                    _youFound = InitializeAudio("84_YouFound");

                    // The problem-phase handlers are removed before the solution ones are added,
                    // so each event triggers only one instruction choice.
                    NavBar.ListenButtonPressed -= ProblemStateListenButtonPressed;
                    TimeOutManager.TimedOut -= ProblemTimeout;

                    TimeOutManager.TimedOut += SolutionTimeout;
                    NavBar.ListenButtonPressed += SoluitonStateListenButtonPressed;
                    _listenButton.Enable();

                    //Init State Fields
                    _isFirstAttempt = true;
                    _isBeingGivenAnswer = false;

                    // DropAreaOne stays subscribed. A drop that still lands on area one keeps
                    // being checked as a problem answer.
                    _textDragAndDrop.EnableDropAreaTwo();

                    var audioSequence = InitializeAudioSequence(_greatNowLetsLook, _selectSentneceSolution);
                    StateManager.WaitFor(AudioManager.PlayInstruction(audioSequence));
                    break;
                case 1:
                    _textDragAndDrop.DropOnAreaTwo += DropOnAreaTwo;
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void SolutionTimeout(object sender, TimedOutEventArgs e)
        {
            SetSolutionTimeout();
            TimedOut(e.Times);
        }

        private void SoluitonStateListenButtonPressed(object sender, EventArgs e)
        {
            SetSolutionTimeout();
            OnListenButton();
        }

        /// <summary>
        /// Same order of checks as SetProblemTimeout. Only the unselected case differs, prompting
        /// for the solution sentence.
        /// </summary>
        private void SetSolutionTimeout()
        {
            if (_textDragAndDrop != null)
            {
                if (_isBeingGivenAnswer)
                    AudioManager.SetLastInstruction(_selectThisAnswerDrag);
                else if (_textDragAndDrop.HasSelectedSentence)
                    AudioManager.SetLastInstruction(_isAnswerDrag);
                else
                {
                    var sequence = new AudioSequence(_selectSentneceSolution, _ifReadToYou);
                    AudioManager.SetLastInstruction(sequence);
                }
            }
        }

        /// <summary>
        /// Drops on area two are always checked as solution answers.
        /// </summary>
        private void DropOnAreaTwo(ITextDragAndDrop sender, DropOnAreaArgs args)
        {
            ItemDropped(args.TextDropped, false);
        }

        #endregion FirstPassageSolutionState

        #region FirstPassageFinalState (303)

        /// <summary>
        /// Narrates what the player found and highlights the two answer boxes one after the other
        /// on the narration's cue points, then moves on to MoreThanOneSolutionState.
        /// </summary>
        [State(FirstPassageFinalState)]
        public void FirstPassageFinal()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    // The counter is local but captured by the handler. The first cue highlights
                    // area one, the second highlights area two, and any further cues match neither
                    // case and are ignored.
                    var cuesReached = 0;
                    _youFound.CuePointReached += (sender, args) =>
                    {
                        switch (cuesReached)
                        {
                            case 0:
                                // ToList copies the children before each is moved under the
                                // highlight sprite, so the loop does not walk the collection it is
                                // changing. Highlight then shows that sprite with the text on it.
                                _areaOneBackgournd.Children.ToList().ForEach(x => x.ChangeParentTo(_areaOneBackgournd.HighlightSprite));
                                _areaOneBackgournd.Highlight();
                                cuesReached++;
                                break;
                            case 1:
                                cuesReached++;
                                _areaTwoBackground.Children.ToList().ForEach(x => x.ChangeParentTo(_areaTwoBackground.HighlightSprite));
                                _areaTwoBackground.Highlight();
                                break;
                        }
                    };

                    StateManager.WaitFor(AudioManager.PlayInstruction(_youFound));

                    break;
                case 1:
                    StateManager.GoToState(MoreThanOneSolutionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion FirstPassageFinalState

        #region ReadThePassageState (304)

        #region fields

        protected TextDragAndDrop test_textDragAndDrop { get { return _textDragAndDrop; } }

        #endregion fields

        /// <summary>
        /// Blocks input and plays the full passage audio with synced highlighting, then re-enables
        /// input. The first time, it continues on to the problem state; after that it idles until
        /// drag-and-drop events or another state change take over.
        /// </summary>
        [State(ReadThePassageState)]
        public void ReadThePassage()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    DisableUserInput(true);
                    break;
                case 1:
                    // A null _textDragAndDrop means the passage is still shown by PassageDisplay,
                    // so the plain _passageText is highlighted. Later read-alongs follow the
                    // drag-and-drop passage text instead.
                    if (_textDragAndDrop == null)
                    {
                        _highlighter = _audioSyncHighlighterFactory.Create(_passageAudio, _passageText, true);
                        _passageText.SetHighlightColor(HighlightColor);
                    }
                    else
                        _highlighter = _audioSyncHighlighterFactory.Create(_passageAudio, _textDragAndDrop.Passage, true);
                    break;
                case 2:
                    // Playback is waited on, and the highlighter created above follows it.
                    StateManager.WaitFor(AudioManager.Play(_passageAudio));
                    break;
                case 3:
                    // The highlighter is released with SafeDispose once the audio ends. Text
                    // clicks are turned back on only when a drag-and-drop passage exists.
                    _highlighter.SafeDispose();
                    EnableUserInput(15000);
                    if (_textDragAndDrop != null)
                        _textDragAndDrop.EnableClickOnText();
                    break;
                case 4:
                    // The flag is cleared after GoToState, so only the first read-along continues
                    // to the problem state.
                    if (_shouldGoToProblemState)
                    {
                        StateManager.GoToState(FirstPassageProblemState);
                        _shouldGoToProblemState = false;
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion ReadThePassageState

        #region MoreThanOneSolutionState (400)

        private IGraphic _largeProblembox;
        private IGraphic _largeSolutionbox;
        private IAudio _mySisterWont;
        private IAudio _askHerAgain;
        private IAudio _setupASchedule;
        private IAudio _figureOutAWay;
        private IText _mySisterWontText;
        private IText _askHerAgainText;
        private IText _setupAScheduleText;
        private IText _figureOutAWayText;

        protected IButtonSprite test_smallSmile { get { return _smallSmile; } }
        protected IButtonSprite test_smallSmile2 { get { return _smallSmile2; } }
        protected IButtonSprite test_smallSmile3 { get { return _smallSmile3; } }

        /// <summary>
        /// Clears the drag-and-drop passage and shows one problem box and a solution box with three
        /// hidden answers, each behind its own small smile button. After narration and a highlight
        /// of the problem text, the smiles are enabled. Each press reveals one answer and plays it
        /// through MoreThanOneSolutionClickState.
        /// </summary>
        [State(MoreThanOneSolutionState)]
        public void MoreThanOneSolution()
        {
            // These layout values are locals that are recreated on every interaction and only used
            // in steps 0 and 1.
            var titleHeight = 68.8;
            var border = 20;
            var buffer = 10;
            var borderFromEdge = 40;

            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    // The highlight sprites and the drag-and-drop passage from the first passage
                    // are released, and the solution-phase timeout handler is removed.
                    _areaOneBackgournd.HighlightSprite.Dispose();
                    _areaTwoBackground.HighlightSprite.Dispose();

                    _textDragAndDrop.Dispose();

                    TimeOutManager.TimedOut -= SolutionTimeout;

                    _largeProblembox = InitializeGraphic("LargeProblemBox");
                    _largeProblembox.HighlightSprite = InitializeGraphic("LargeProblemBoxHi");
                    _largeSolutionbox = InitializeGraphic("LargeSolutionBox");
                    // The text container sits inside the solution box, 235 wide and as tall as the
                    // box minus the title height and 18. A 400-high box gives 400 - 68.8 - 18 =
                    // 313.2.
                    _container = InitializeRectangleSprite(new Rect(0, 0, 235, _largeSolutionbox.Height - titleHeight - 18), _largeSolutionbox);

                    _smallSmile = InitializeButtonSprite("TinySmile", null, "TinySmileDown");
                    _smallSmile2 = InitializeButtonSprite("TinySmile", null, "TinySmileDown");
                    _smallSmile3 = InitializeButtonSprite("TinySmile", null, "TinySmileDown");

                    _smallSmile.ChangeParentTo(_largeSolutionbox, false);
                    _smallSmile2.ChangeParentTo(_largeSolutionbox, false);
                    _smallSmile3.ChangeParentTo(_largeSolutionbox, false);

                    _arrow = InitializeGraphic("Arrow");

                    // These fields are reused with new clips. In particular, _timeOutAudio now
                    // holds 78_ClickOnTheSolution, so the shared timeout branch plays that clip in
                    // the 4xx states.
                    _sometimesAnAuthor = InitializeAudio("72_SometimesAnAuthor");
                    _clickOnTheIcons = InitializeAudio("73_ClickTheIconsToSee");
                    _mySisterWont = InitializeAudio("74_MySisterWont");
                    _askHerAgain = InitializeAudio("75_AskHerAgain");
                    _setupASchedule = InitializeAudio("76_SetUpASchedule");
                    _figureOutAWay = InitializeAudio("77_FigureOutAWay");
                    _timeOutAudio = InitializeAudio("78_ClickOnTheSolution");

                    _mySisterWontText = InitializeText("My sister won't let me use the video game system.", _largeProblembox);
                    _mySisterWontText.FontSize = 30;
                    _askHerAgainText = InitializeText("Ask her again, nicely.", _container);
                    _setupAScheduleText = InitializeText("Set up a schedule and take turns.", _container);
                    _figureOutAWayText = InitializeText("Figure out a way to play together.", _container);



                    break;
                case 1:
                    _largeProblembox.Location = new Point(borderFromEdge, (ActivityHeight - _largeProblembox.Height)/2);
                    _largeSolutionbox.Location = new Point(ActivityWidth - borderFromEdge - _largeSolutionbox.Width, _largeProblembox.Y);

                    _arrow.Location = new Point((ActivityWidth - _arrow.Width)/2, (ActivityHeight - _arrow.Height)/2);

                    // The smiles stack down the box's left edge, 10 apart, starting below the
                    // title. With 40-high smiles they sit at Y 68.8, 118.8 and 168.8.
                    _smallSmile.Location = new Point(border, titleHeight);
                    _smallSmile2.Location = new Point(border, _smallSmile.Y + _smallSmile.Height + buffer);
                    _smallSmile3.Location = new Point(border, _smallSmile2.Y + _smallSmile2.Height + buffer);

                    // The container starts just right of the smile column, level with the first
                    // smile.
                    _container.Location = new Point(_smallSmile.Width + buffer, titleHeight);

                    _mySisterWontText.CenterAndLeftJustifyOnParent(15);
                    _askHerAgainText.CenterAndLeftJustifyOnParent(10);
                    _setupAScheduleText.CenterAndLeftJustifyOnParent(10);
                    _figureOutAWayText.CenterAndLeftJustifyOnParent(10);

                    // All three answers are first centred in the container. The first is then
                    // given Y = -(smile height + 10) and the third Y = +(smile height + 10), with
                    // the first's X copied from the third; the middle answer keeps its centred
                    // place.
                    _askHerAgainText.Y = -(_smallSmile.Height + buffer);
                    _askHerAgainText.X = _figureOutAWayText.X;
                    _figureOutAWayText.Y = _smallSmile.Height + buffer;

                    _askHerAgainText.Visible = false;
                    _setupAScheduleText.Visible = false;
                    _figureOutAWayText.Visible = false;


                    // Each smile disables itself, reveals its answer and adds one to
                    // _smilesClicked. It then stores its clip for the click state to play.
                    _smallSmile.Pressed += (sender, args) =>
                    {
                        _smallSmile.Disable();
                        _askHerAgainText.Visible = true;
                        _smilesClicked++;

                        _audioToPlayWhenClicked = _askHerAgain;

                        StateManager.GoToState(MoreThanOneSolutionClickState);
                    };

                    _smallSmile2.Pressed += (sender, args) =>
                    {
                        _smallSmile2.Disable();
                        _setupAScheduleText.Visible = true;
                        _smilesClicked++;

                        _audioToPlayWhenClicked = _setupASchedule;

                        StateManager.GoToState(MoreThanOneSolutionClickState);
                    };

                    _smallSmile3.Pressed += (sender, args) =>
                    {
                        _smallSmile3.Disable();
                        _figureOutAWayText.Visible = true;
                        _smilesClicked++;

                        _audioToPlayWhenClicked = _figureOutAWay;

                        StateManager.GoToState(MoreThanOneSolutionClickState);
                    };

                    break;
                case 2:

                    StateManager.WaitFor(AudioManager.PlayInstruction(_sometimesAnAuthor));

                    break;
                case 3:

                    var seq = new AudioSequence(_clickOnTheIcons, _mySisterWont);

                    StateManager.WaitFor(AudioManager.PlayInstruction(seq));

                    // The handler is attached after the sequence has started. At the cue point the
                    // problem text moves onto the highlight sprite and is highlighted.
                    _clickOnTheIcons.CuePointReached += (sender, args) =>
                    {
                        _mySisterWontText.ChangeParentTo(_largeProblembox.HighlightSprite);
                        _largeProblembox.Highlight();
                    };

                    break;
                case 4:
                    // Moves the text back to the box and removes the highlight before the smiles
                    // become clickable.
                    _mySisterWontText.ChangeParentTo(_largeProblembox);
                    _largeProblembox.Unhighlight();

                    _smallSmile.Enable();
                    _smallSmile2.Enable();
                    _smallSmile3.Enable();

                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion MoreThanOneSolutionState

        #region MoreThanOneSolutionClickState (401)

        private IButtonSprite _smallSmile;
        private IButtonSprite _smallSmile3;
        private IButtonSprite _smallSmile2;
        /// <summary>
        /// Starts at 0 and is only incremented by the three smile handlers. Each smile disables
        /// itself when pressed, so a press only counts the first time.
        /// </summary>
        private int _smilesClicked;
        private IRectangleSprite _container;

        /// <summary>
        /// Same pattern as PlayWordAudio, for the smile buttons. It plays the stored clip with
        /// input blocked, then moves on or re-enables input.
        /// </summary>
        [State(MoreThanOneSolutionClickState)]
        public void MoreThanOneSolutionClick()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.Play(_audioToPlayWhenClicked));
                    break;
                case 1:
                    // Reaching 3 means every smile has been pressed, so the lesson moves to the
                    // wrap-up.
                    if (_smilesClicked == 3)
                        StateManager.GoToState(WrapUpState);
                    else
                        EnableUserInput(15000);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion MoreThanOneSolutionClickState

        #region WrapUpState (500)

        #region fields

        private IVideo _finalAnimation;
        private IAudio _letsGo;

        protected IVideo test_finalAnimation { get { return _finalAnimation; } }

        #endregion fields

        /// <summary>
        /// Disposes the remaining boxes and arrow, plays the outro video, then shows the nav bar
        /// with its LetsGo button enabled and plays the let's-go prompt.
        /// </summary>
        [State(WrapUpState)]
        public void WrapUp()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    #region initalization

                    _letsGo = InitializeAudio("LetsGo");

                    // The LetsGo nav button is highlighted only while the prompt is playing.
                    _letsGo.Started += (sender, args) => NavBar.Highlight(NavBarButton.LetsGo);
                    _letsGo.Stopped += (sender, args) => NavBar.Unhighlight(NavBarButton.LetsGo);

                    _largeProblembox.Dispose();
                    _largeSolutionbox.Dispose();
                    _arrow.Dispose();
                    _finalAnimation = InitializeVideo("Outro");

                    #endregion initalization
                    break;
                case 1:
                    _finalAnimation.Location = Point.Origin;
                    StateManager.WaitFor(_finalAnimation.Play());
                    break;
                case 2:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);

                    NavBar.LegacyShow(false, false);

                    EnableUserInput(15000);
                    break;
                case 3:
                    // The prompt is not waited on, and the state then idles on the default branch
                    // until the player uses the nav bar.
                    AudioManager.PlayInstruction(_letsGo);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion WrapUpState

        #endregion StateMethods

        #region Basic Menu

        /// <summary>
        /// The outro video is released if it has not been already, before the base class handles
        /// leaving the activity.
        /// </summary>
        public override void LetsGo()
        {
            if (!_finalAnimation.IsDisposed)
                _finalAnimation.Dispose();

            base.LetsGo();
        }

        #endregion Basic Menu

        #region Overrides

        /// <summary>
        /// Sets the instruction to replay for the simple click states before the base class handles
        /// the timeout. States with no case here keep the last instruction set elsewhere, such as
        /// by SetProblemTimeout or SetSolutionTimeout.
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {
            switch (StateManager.State)
            {
                case ClickProblemState:
                    AudioManager.SetLastInstruction(_clickWordProblem);
                    break;
                case ClickSolutionState:
                    AudioManager.SetLastInstruction(_clickWordSolution);
                    break;
                case SignalWordsState:
                case PlayWordAudioState:
                case MoreThanOneSolutionState:
                case MoreThanOneSolutionClickState:
                    // The same branch serves both the signal-words states and the 4xx states,
                    // because _timeOutAudio holds 28_ClickOnTheIcons in the first and
                    // 78_ClickOnTheSolution in the second.
                    AudioManager.SetLastInstruction(_timeOutAudio);
                    break;
            }
            base.TimedOut(timedOutTimes);
        }

        /// <summary>
        /// Uses the same state-to-instruction mapping as TimedOut, so pressing the listen button
        /// repeats the same prompt a timeout would.
        /// </summary>
        public override void OnListenButton()
        {
            switch (StateManager.State)
            {
                case ClickProblemState:
                    AudioManager.SetLastInstruction(_clickWordProblem);
                    break;
                case ClickSolutionState:
                    AudioManager.SetLastInstruction(_clickWordSolution);
                    break;
                case SignalWordsState:
                case PlayWordAudioState:
                case MoreThanOneSolutionState:
                case MoreThanOneSolutionClickState:
                    AudioManager.SetLastInstruction(_timeOutAudio);
                    break;
            }
            base.OnListenButton();
        }

        #endregion Overrides
    }
}
