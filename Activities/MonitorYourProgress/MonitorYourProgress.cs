/*
 * Runs a progress report as a chain of numbered states. Each state is a switch on
 * StateManager.Interaction: case 0 usually creates sprites and audio, later cases place and
 * animate them, and a final case moves to another state. Init reads the scores once from
 * activity-specific settings. GetTitle, derived from DataSet, decides which of three graphs appear
 * and in what order: a horizontal bar of correct over possible, a three-wheel counter rolling from
 * a previous to a new total, and up to six vertical score bars. Each graph state disposes the
 * other graphs' sprites through the Gt1Destroy, Gt2Destroy and Gt3Destroy methods. The audio start
 * and stop handlers make the current graph flash while its prompt plays.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.MonitorYourProgress
{
    /// <summary>
    /// Assessment activity that shows the learner's progress graphs.
    /// </summary>
    [ProductFeature(Product.ImaginePreschool)]
    [ActivityVisibility(ReleaseLevel.Incomplete, ReleaseVisibility.Hide)]
    public partial class MonitorYourProgress : Activity
    {
        // CONSTANTS
        const int RightOffset = 550;
        /// <summary>
        /// State ids shared by the State attributes and every StateManager.GoToState call;
        /// GraphyTypeTwo is the id of the number-wheel counter state and must keep its spelling
        /// wherever it is used.
        /// </summary>
        const int Introduction = 1;
        const int GraphTypeOne = 2;
        const int FillGraphTypeOne = 3;
        const int GraphyTypeTwo = 4;
        const int FillGraphTypeTwo = 5;
        const int GraphTypeThree = 6;
        const int FillGraphTypeThree = 7;
        const int Print = 8;
        const int Final = 9;
        /// <summary>
        /// Indexed by digit, this holds the first frame of each digit 0 through 9 in the
        /// Number_Flip2 animation. SetNumberFrames seeks to these frames, and GetNumberFromFrame
        /// maps any frame back to the last digit whose start it has reached, so frame 25 reads as 2
        /// because it lies between 21 and 29.
        /// </summary>
        readonly int[] _gt2NumFrameIndex = {1, 11, 21, 29, 37, 46, 55, 63, 73, 81};
        /// <summary>
        /// Y positions of the five tick labels of the score-bar graph, top first; the labels built
        /// from this array read 100, 75, 50, 25 and 0, matching the bars' 2.01 pixels per point.
        /// </summary>
        readonly int[] _yTicks = { 247, 311, 361, 411, 451 };

        // SPRITES
        IGraphic _sBackgroundLeft;
        IGraphic _sBackgroundRight;
        IGraphic _sGraphPanel;
        IGraphic _sBoosterFrame;

        IText _sTitleLeft;
        IText _sTitleRight;

        IAnimation _sCharacterIcon;
        IAnimation _sStrandIcon;

        /* Graph Type One */
        IText _sScoreText;
        IGraphic _sBarGraph1;
        IGraphic _sBarGraph1Hi;
        IGraphic _sBarGraph1Bar;
        IGraphic _sBarGraph1BarHi;
        IAnimation _sBarGraph1BarBubble;

        /* Graph Type Two */
        IRectangleSprite _sNumberFrame2Mask;
        IGraphic _sNumberFrame2;
        IGraphic _sNumberFrame2Hi;
        IAnimation _sNumberFrameNum1;
        IAnimation _sNumberFrameNum2;
        IAnimation _sNumberFrameNum3;
        IText _sGt2Text;

        /* Graph Type Three */
        IGraphic _sBarGraph3;
        IGraphic _sBarGraph3Hi;
        IGraphic _sBarGraph3Mask;
        IRectangleSprite _sBarGraph3Container;
        /// <summary>
        /// Parallel lists indexed by bar slot. There is a backing for each of the six slots, but a
        /// bar only for slots that have a score, and a text only for the earlier scores until
        /// FillGraphTypeThree appends the current bar's label at index count minus one.
        /// </summary>
        List<IGraphic> _sBarGraph3BarBackings;
        List<IGraphic> _sBarGraph3Bars;
        /// <summary>
        /// Bar of the last score, the only bar that starts empty, is pressed and is filled by
        /// animation.
        /// </summary>
        IGraphic _sBarGraph3BarCurrent;
        IGraphic _sBarGraph3BarCurrentHi;
        IGraphic _sBarGraph3BarBackingCurrent;
        IAnimation _barGraph3BarBubbles;
        List<IText> _sBarGraph3BarTexts;
        List<IText> _sBarGraph3Ticks;

        // TEMPORARY SPRITES
        IGraphic barGraph3Bar;

        // VARIABLES
        double _gt1Correct;
        double _gt1Possible;
        int _gt2Offset;
        /// <summary>
        /// The counter rolls from the previous total to the new total; the current total starts at
        /// the previous one and is re-read from the wheel frames while they spin.
        /// </summary>
        int _gt2PreviousTotal;
        int _gt2NewTotal;
        int _gt2CurrentTotal;
        /// <summary>
        /// Set while a carry is pending on the hundreds wheel (digit 2 flag) or the tens wheel
        /// (digit 3 flag), so polling continues past the target until the carry settles.
        /// </summary>
        bool _gt2WaitForDigit2;
        bool _gt2WaitForDigit3;
        /// <summary>
        /// Digits the hundreds and tens wheels must stop on after a carry.
        /// </summary>
        int _gt2NewDigit1;
        int _gt2NewDigit2;
        /// <summary>
        /// Environment.TickCount in milliseconds when rolling began, compared against the 45 second
        /// cap.
        /// </summary>
        int _gt2StartTime;
        List<int> _gt3Scores;
        bool _isStrandComplete;

        // AUDIOS
        AudioSequence _myp1;
        IAudio _transition;
        IAudio _barFill;         // SFX
        AudioSequence _myp3Thru5;
        IAudio _myp6;
        IAudio _myp7;
        AudioSequence _myp8Thru9;
        IAudio _myp10;
        IAudio _myp11;
        IAudio _myp12;
        AudioSequence _myp1314;
        IAudio[] _rewards;
        /// <summary>
        /// Timer from Delay(2000) that limits how long the current bar's label keeps tracking the
        /// sliding bar.
        /// </summary>
        TimerWaitEvent _delay;
        IGraphic _sBarGraph1BarSlider;
        IGraphic _sBarGraph1BarSliderHi;
        private IAudio _letsGo;

        // Testing Properties
        protected IGraphic Test_SBarGraph1
        {
            // Protected getters give derived classes read access to graph sprites; they return
            // null before the owning state creates them and after the matching destroy method
            // clears them.
            get { return _sBarGraph1; }
        }
        protected List<IGraphic> Test_SBarGraph3BarBackings
        {
            get { return _sBarGraph3BarBackings; }
        }
        protected IGraphic Test_barGraph3Bar
        {
            get { return barGraph3Bar; }
        }
        protected IRectangleSprite Test_SNumberFrame2Mask
        {
            get { return _sNumberFrame2Mask; }
        }
        protected IGraphic Test_SBarGraph3BarBackingCurrent
        {
            get { return _sBarGraph3BarBackingCurrent; }
        }

        public MonitorYourProgress(ActivityDependencies dependencies) : base(dependencies) { }
        /// <summary>
        /// Runs before any state and reads all graph data once, so a value that Double.Parse or
        /// Int32.Parse cannot read throws a format exception here rather than in the middle of an
        /// animation.
        /// </summary>
        protected override void Init()
        {
            _gt1Correct = GetGraphType1Correct();
            _gt1Possible = GetGraphType1Possible();
            _gt2PreviousTotal = GetGraphType2PreviousTotal();
            _gt2NewTotal = GetGraphType2NewTotal();
            // The counter only rolls upward, so a new total below the previous one is raised to
            // equal it; with both equal, FillGraphTypeTwo skips the rolling and goes straight to
            // the narration.
            if (_gt2NewTotal < _gt2PreviousTotal)
            {
                LoggingManager.Warning("UNEXPECTED: _gt2NewTotal < _gt2PreviousTotal. Assigning _gt2NewTotal = _gt2PreviousTotal.");
                _gt2NewTotal = _gt2PreviousTotal; // Can happen because of the way the tutorial adventure works.
            }
            _gt3Scores = GetGraphType3Scores();
            _isStrandComplete = IsStrandComplete();
        }

        #region States
        // Make background pieces
        // Make title text
        // Make character and strand icons
        // Slide in pieces
        // Play character and strand icon animations
        // Play audio 1
        //  Character: "XXX Progress" + Strand: Say title
        //  Character: "Here's what you know so far."
        // Enable interaction to continue
        [State(Introduction)]
        public void Introduction_State()
        {
            // Cases 0 to 4 run in order; default repeats the interaction, so the state idles there
            // until it switches to another state.
            switch (StateManager.Interaction)
            {
                case 0:
                    _sBackgroundLeft = InitializeGraphic("Booster_background", _sGraphPanel);
                    _sBackgroundRight = InitializeGraphic("Booster_background", _sBackgroundLeft);
                    _sGraphPanel = InitializeGraphic("Graph_panel");
                    _sBoosterFrame = InitializeGraphic("Booster_frame");

                    // Two copies of the title, at x 120 and x 847, one over each half of the wide
                    // panel, so a title shows whichever half is in view after the panel slides by
                    // RightOffset.
                    _sTitleLeft = InitializeText(string.Empty, _sGraphPanel);
                    _sTitleLeft.FontSize = 28;
                    _sTitleLeft.TextAlignment = TextAlignment.Center;
                    _sTitleLeft.SetColor(62, 44, 25);
                    _sTitleLeft.SetText(GetTitle());
                    _sTitleLeft.Width = 380;
                    _sTitleLeft.Location = new Point(120, 54);
                    _sTitleLeft.ZIndex = 40;

                    _sTitleRight = InitializeText(string.Empty, _sGraphPanel);
                    _sTitleRight.FontSize = 28;
                    _sTitleRight.TextAlignment = TextAlignment.Center;
                    _sTitleRight.SetColor(62, 44, 25);
                    _sTitleRight.SetText(GetTitle());
                    _sTitleRight.Width = 380;
                    _sTitleRight.Location = new Point(847, 54);
                    _sTitleRight.ZIndex = 40;

                    _sCharacterIcon = InitializeAnimation("CharacterIcon", _sGraphPanel);
                    _sStrandIcon = InitializeAnimation("StrandIcon", _sGraphPanel);

                    // MYP_1 and MYP_2 are joined into one sequence so case 3 can wait for both
                    // with a single WaitFor.
                    _myp1 = InitializeAudioSequence(InitializeAudio("MYP_1"), InitializeAudio("MYP_2"));
                    break;
                case 1:
                    // Layering is backgrounds at 10, panel at 20, frame and icons at 30, titles at
                    // 40; the right background starts at x 775 so the two halves sit side by side.
                    _sGraphPanel.Location = new Point(0, 0);
                    _sGraphPanel.ZIndex = 20;
                    _sBackgroundLeft.Location = new Point(0, 0);
                    _sBackgroundLeft.ZIndex = 10;
                    _sBackgroundRight.Location = new Point(775, 0);
                    _sBoosterFrame.Location = new Point(0, 0);
                    _sBoosterFrame.ZIndex = 30;
                    _sCharacterIcon.Location = new Point(624, 38);
                    _sCharacterIcon.ZIndex = 30;
                    _sStrandIcon.Location = new Point(647, 235);
                    _sStrandIcon.ZIndex = 30;
                    // Reading shows the number counter first, and that counter sits on the right
                    // half, so the panel starts shifted left by RightOffset (550); GraphTypeOne
                    // slides it back to 0 later for Reading.
                    if(GetTitle() == "Reading") _sGraphPanel.Location = new Point(0 - RightOffset, 0);

                    _sCharacterIcon.Play();
                    _sStrandIcon.Play();

                    break;
                case 2:
                    // Polls while either icon plays. An icon at frame 8 or later is paused, and
                    // any icon still below frame 8 repeats the step. The step ends only when both
                    // reach frame 8 on the same call or neither is playing.
                    if (_sCharacterIcon.IsPlaying || _sStrandIcon.IsPlaying) // Wait until animations are done playing
                    {
                        if (_sCharacterIcon.CurrentFrame >= 8) _sCharacterIcon.Pause();
                        else StateManager.RepeatInteraction();

                        if (_sStrandIcon.CurrentFrame >= 8) _sStrandIcon.Pause();
                        else StateManager.RepeatInteraction();
                    }
                    else break;
                    break;
                case 3:
                    // Blocks the state until the whole intro sequence has played.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_myp1));
                    break;
                case 4:
                    // Reading starts with the counter graph; every other title starts with the
                    // correct-over-possible bar.
                    StateManager.GoToState(GetTitle() == "Reading" ? GraphyTypeTwo : GraphTypeOne);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(GraphTypeOne)]
        public void GraphTypeOne_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Shows the raw counts, for example "3 of 4"; concatenating a whole-valued
                    // double prints no decimal part.
                    _sScoreText = InitializeText(string.Empty, _sGraphPanel);
                    _sScoreText.FontSize = 72;
                    _sScoreText.TextAlignment = TextAlignment.Center;
                    _sScoreText.SetColor(84, 230, 255);
                    _sScoreText.SetText(_gt1Correct + " of " + _gt1Possible);
                    _sScoreText.Width = 800;
                    // Make Bars
                    _sBarGraph1 = InitializeGraphic("BarGraph_1_frame_alt", _sGraphPanel);
                    _sBarGraph1Hi = InitializeGraphic("BarGraph_1_frame_alt_hi", _sBarGraph1);

                    _sBarGraph1BarSlider = InitializeGraphic("BarGraph_Bar_1_slider", _sGraphPanel);
                    _sBarGraph1BarSliderHi = InitializeGraphic("BarGraph_Bar_1_slider_hi", _sBarGraph1BarSlider);
                    _sBarGraph1Bar = InitializeGraphic("BarGraph_Bar_1", _sGraphPanel);
                    _sBarGraph1BarHi = InitializeGraphic("BarGraph_Bar_1_hi", _sBarGraph1Bar);
                    _sBarGraph1BarBubble = InitializeAnimation("Bubble_1", _sBarGraph1Bar);

                    _transition = InitializeAudio("Transition", AudioType.SoundEffect);
                    break;
                case 1:
                    // Set positions
                    _sScoreText.RegPoint = new Point(_sScoreText.NaturalWidth / 2, _sScoreText.NaturalHeight);
                    _sScoreText.Location = new Point(60, 320);
                    _sScoreText.ZIndex = 40;

                    _sBarGraph1.HighlightSprite = _sBarGraph1Hi;
                    _sBarGraph1.Location = new Point(74, 340);
                    _sBarGraph1.ZIndex = 40;
                    // The frame is the press target; the handler disables input and the frame
                    // itself so a second press cannot start the fill state twice.
                    _sBarGraph1.Pressed += (s, e) =>
                    {
                        DisableUserInput();
                        _sBarGraph1.StopFlashing();
                        _sBarGraph1.Disable();
                        StateManager.GoToState(FillGraphTypeOne);
                    };
                    _sBarGraph1.Enable();

                    _sBarGraph1BarSlider.HighlightSprite = _sBarGraph1BarSliderHi;
                    // The slider is drawn at x 179 behind the frame (ZIndex -1) as the bar's
                    // track.
                    _sBarGraph1BarSlider.Location = new Point(166+13, 374);
                    _sBarGraph1BarSlider.ZIndex = -1;

                    _sBarGraph1Bar.HighlightSprite = _sBarGraph1BarHi;
                    // The bar starts 225 pixels left of the panel origin; FillGraphTypeOne moves
                    // it right by 350 times the correct ratio.
                    _sBarGraph1Bar.Location = new Point(0-225, 374); // Begin without it in the barGraph
                    _sBarGraph1Bar.ZIndex = -1;

                    _sBarGraph1BarBubble.Location = new Point(0, 0);
                    _sBarGraph1BarBubble.ZIndex = 50;
                    _sBarGraph1BarBubble.Loop = true;
                    _sBarGraph1BarBubble.Play();

                    // Only Reading reaches this state with the panel shifted left, so only it
                    // slides back to 0 over 2000 ms with the transition sound.
                    if (GetTitle() == "Reading")
                    {
                        StateManager.WaitFor(_sGraphPanel.SlideTo(new Point(0, 0), 2000));
                        AudioManager.PlaySfx(_transition, 0.5f);
                    }
                    break;
                case 2:
                    // On the Reading path this removes the counter shown just before; on other
                    // paths these fields are still null and the destroy methods skip null sprites.
                    Gt2Destroy();
                    Gt3Destroy();

                    // Number clips for each count; for 3 of 10 the sequence built below is MYP_3,
                    // num_3, MYP_4, num_10, MYP_5.
                    var correctNums = GetAudioListForNum(_gt1Correct);
                    var possibleNums = GetAudioListForNum(_gt1Possible);

                    // Stops any audio still playing, such as the transition sound, before the
                    // score narration starts.
                    AudioManager.InterruptAllAudio();

                    _myp3Thru5 = new AudioSequence();
                    _myp3Thru5.Audios.Add(InitializeAudio("MYP_3"));
                    for (var i = 0; i < correctNums.Count; i++)
                    {
                        _myp3Thru5.Audios.Add(InitializeAudio(correctNums[i]));
                    }
                    _myp3Thru5.Audios.Add(InitializeAudio("MYP_4"));
                    for (var i = 0; i < possibleNums.Count; i++)
                    {
                        _myp3Thru5.Audios.Add(InitializeAudio(possibleNums[i]));
                    }
                    _myp3Thru5.Audios.Add(InitializeAudio("MYP_5"));

                    _myp6 = InitializeAudio("MYP_6");

                    break;
                case 3:
                    // Waits for the full score narration before the prompt in case 4.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_myp3Thru5, false));
                    break;
                case 4:
                    // MYP_6 is not waited on; AudioManager_AudioStarted and
                    // AudioManager_AudioStopped make the frame flash while it plays, and enabled
                    // input lets the press handler fire.
                    AudioManager.PlayInstruction(_myp6, false);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FillGraphTypeOne)]
        public void FillGraphTypeOne_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _barFill = InitializeAudio("BarFill", AudioType.SoundEffect);
                    break;
                case 1:
                    // Guards the division: with zero possible the bar stays at x -225 and only the
                    // fill sound plays. With 3 of 4 the bar slides to 350 × 0.75 − 225 = 37.5; a
                    // perfect score ends at 125.
                    if (_gt1Possible != 0.0f)
                    {
                        StateManager.WaitFor(_sBarGraph1Bar.SlideTo(
                            new Point(350.0 * (_gt1Correct / _gt1Possible) - 225, 374),
                            2000));
                    }
                    // The fill sound is started with a third argument of true and is stopped in
                    // case 2 by InterruptSfxChannel once the slide has finished.
                    AudioManager.PlaySfx(_barFill, 0.5f, true);
                    break;
                case 2:
                    AudioManager.InterruptSfxChannel();
                    // Chooses the next graph by title: Word Recognition and Vocabulary go to the
                    // counter, five titles go to the score bars, and Syntax and Conversations go
                    // to Print.
                    switch (GetTitle())
                    {
                        case "Word Recognition":
                        case "Vocabulary":
                            StateManager.GoToState(GraphyTypeTwo);
                            break;
                        case "Phonemic Awareness":
                        case "Letter Sounds":
                        case "Reading":
                        case "Listening Comprehension":
                        case "Grammar":
                            StateManager.GoToState(GraphTypeThree);
                            break;
                        case "Syntax":
                        case "Conversations":
                            StateManager.GoToState(Print);
                            break;
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(GraphyTypeTwo)]
        public void GraphTypeTwo_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Resets the offset and starts the displayed total at the previous total, so
                    // rolling always begins from the old value.
                    _gt2Offset = 0;
                    _gt2CurrentTotal = _gt2PreviousTotal;
                    // Make container
                    _sNumberFrame2Mask = InitializeRectangleSprite(_sGraphPanel);
                    // Make main frame
                    _sNumberFrame2 = InitializeGraphic("Number_Frame", _sNumberFrame2Mask);
                    _sNumberFrame2Hi = InitializeGraphic("Number_Frame_hi", _sNumberFrame2);
                    _sNumberFrameNum1 = InitializeAnimation("Number_Flip2", _sNumberFrame2Mask);
                    _sNumberFrameNum2 = InitializeAnimation("Number_Flip2", _sNumberFrame2Mask);
                    _sNumberFrameNum3 = InitializeAnimation("Number_Flip2", _sNumberFrame2Mask);
                    _sGt2Text = InitializeText(string.Empty, _sGraphPanel);
                    _sGt2Text.FontSize = 56;
                    _sGt2Text.TextAlignment = TextAlignment.Left;
                    _sGt2Text.SetColor(84, 230, 255);
                    _sGt2Text.SetText(GetGraphType2Text());
                    _myp7 = InitializeAudio("MYP_7");
                    break;
                case 1:
                    // Sizing the mask to the frame makes the whole frame area pressable.
                    _sNumberFrame2Mask.Width = _sNumberFrame2.Width;
                    _sNumberFrame2Mask.Height = _sNumberFrame2.Height;
                    _sNumberFrame2Mask.Location = new Point(892 + _gt2Offset, 249);
                    _sNumberFrame2Mask.ZIndex = 50;
                    // Pressing disables input and the mask so the fill state starts only once.
                    _sNumberFrame2Mask.Pressed += (s, e) =>
                    {
                        DisableUserInput();
                        _sNumberFrame2.StopFlashing();
                        _sNumberFrame2Mask.Disable();
                        StateManager.GoToState(FillGraphTypeTwo);
                    };
                    _sNumberFrame2Mask.Enable();

                    _sNumberFrame2.HighlightSprite = _sNumberFrame2Hi;
                    _sNumberFrame2.Location = new Point(0, 0);
                    _sNumberFrame2.ZIndex = 40;
                    
                    break;
                case 2:
                    // Stop animations
                    _sNumberFrameNum1.Stop();
                    _sNumberFrameNum2.Stop();
                    _sNumberFrameNum3.Stop();

                    // Initialize frames to reflect previous total
                    SetNumberFrames(_gt2PreviousTotal);
                    // The three wheels are 73 pixels apart: hundreds at x 37, tens at 110 and ones
                    // at 183.
                    _sNumberFrameNum1.Location = new Point(37, 30);
                    _sNumberFrameNum1.ZIndex = 60;
                    _sNumberFrameNum2.Location = new Point(37 + 73, 30);
                    _sNumberFrameNum2.ZIndex = 60;
                    _sNumberFrameNum3.Location = new Point(37 + 73 * 2, 30);
                    _sNumberFrameNum3.ZIndex = 60;

                    _sGt2Text.TextAlignment = TextAlignment.Center;
                    // Anchors the unit text near its horizontal center, 13 pixels left of it and
                    // 25 above its bottom, before placing it under the counter.
                    _sGt2Text.RegPoint = new Point((_sGt2Text.NaturalWidth / 2) - 13, _sGt2Text.NaturalHeight - 25);
                    _sGt2Text.Location = new Point(1027, 490);
                    _sGt2Text.ZIndex = 60;

                    // Word Recognition and Vocabulary arrive with the panel at 0 and slide it left
                    // to show the counter; Reading is already shifted.
                    switch (GetTitle())
                    {
                        case "Word Recognition":
                        case "Vocabulary":
                            StateManager.WaitFor(_sGraphPanel.SlideTo(new Point(0 - RightOffset, 0), 2000));
                            AudioManager.PlaySfx(_transition, 0.5f);
                            break;
                    }
                    break;
                case 3:
                    // Removes the other graphs so only the counter stays; both destroy methods
                    // skip sprites that were never created.
                    Gt1Destroy();
                    Gt3Destroy();

                    // Not waited on; the audio handlers flash the frame while MYP_7 plays, and
                    // enabled input lets the press fire.
                    AudioManager.PlayInstruction(_myp7, false);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FillGraphTypeTwo)]
        public void FillGraphTypeTwo_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Builds the total narration; for 12 it is MYP_8, num_12, MYP_9, and a total
                    // of exactly 1 uses MYP_9_singular.
                    _myp8Thru9 = new AudioSequence();
                    _myp8Thru9.Audios.Add(InitializeAudio("MYP_8"));
                    var totalNums = GetAudioListForNum(_gt2NewTotal);
                    for (var n = 0; n < totalNums.Count; n++)
                    {
                        _myp8Thru9.Audios.Add(InitializeAudio(totalNums[n]));
                    }
                    if (_gt2NewTotal == 1)
                    {
                        _myp8Thru9.Audios.Add(InitializeAudio("MYP_9_singular"));
                    }
                    else
                    {
                        _myp8Thru9.Audios.Add(InitializeAudio("MYP_9"));
                    }
                    break;
                case 1:
                    _gt2WaitForDigit2 = false;
                    _gt2WaitForDigit3 = false;
                    _gt2StartTime = Environment.TickCount;
                    // With nothing to count the rolling steps are skipped and case 3 sets the
                    // final digits.
                    if (_gt2CurrentTotal >= _gt2NewTotal)
                    {
                        StateManager.GoToInteraction(3);
                    }
                    else // Animate wheels
                    {
                        // Only the ones wheel spins at first; the tens and hundreds wheels join
                        // only when a carry is needed.
                        _sNumberFrameNum3.Loop = true;
                        _sNumberFrameNum3.Play(true, _sNumberFrameNum3.CurrentFrame);
                    }
                    break;
                case 2:
                    // Caps rolling at 45 seconds; ending the step here leads to case 3, which sets
                    // the exact total whatever the wheels show.
                    if (Environment.TickCount - _gt2StartTime > 45000)
                    {
                        break; 
                    }
                    _gt2CurrentTotal = GetNumberFromFrames();
                    // Splits the displayed total into hundreds, tens and ones; 129 gives i = 1, j
                    // = 2, k = 9.
                    var i = Convert.ToInt32(Math.Floor((double)_gt2CurrentTotal / 100));
                    var j = Convert.ToInt32(Math.Floor((double)((_gt2CurrentTotal % 100) / 10)));
                    var k = Convert.ToInt32(Math.Floor((double)((_gt2CurrentTotal % 100) % 10)));
                    // Keeps polling while the display is below the target or while a carry is
                    // still pending, so a roll past a 9 is allowed to finish even after the target
                    // value appears.
                    if (_gt2CurrentTotal < _gt2NewTotal || _gt2WaitForDigit3 || _gt2WaitForDigit2)
                    {
                        // When the ones wheel shows 9 a carry begins: the tens wheel starts
                        // spinning toward j + 1. For 129 that target is 3, frame 29.
                        if (k == 9 && !_gt2WaitForDigit3) // rollover the 3rd digit
                        {
                            _gt2WaitForDigit3 = true;
                            _sNumberFrameNum2.Loop = true;
                            _sNumberFrameNum2.Play(true, _sNumberFrameNum2.CurrentFrame);
                            _gt2NewDigit2 = j + 1;
                            // If the tens target would be 10, as for 199, the tens wheel must stop
                            // on 0 and the hundreds wheel spins toward i + 1 = 2, frame 21.
                            if (_gt2NewDigit2 == 10 && !_gt2WaitForDigit2) // rollover the second digit
                            {
                                _gt2NewDigit2 = 0;
                                _gt2WaitForDigit2 = true;
                                _sNumberFrameNum1.Loop = true;
                                _sNumberFrameNum1.Play(true, _sNumberFrameNum1.CurrentFrame);
                                _gt2NewDigit1 = i + 1;
                            }
                        }
                        // A wheel that has rolled round to 0 has finished its carry, so its wait
                        // flag clears and the next 9 can start another.
                        if (k == 0)
                        {
                            _gt2WaitForDigit3 = false;
                        }
                        if (j == 0)
                        {
                            _gt2WaitForDigit2 = false;
                        }

                        // Stop animation at correct frames
                        if (_sNumberFrameNum2.IsPlaying)
                        {
                            // The modulo keeps the digit a valid index. The tens wheel stops and
                            // snaps to its target frame once it reaches it, but not while a
                            // hundreds carry is still pending.
                            _gt2NewDigit2 = _gt2NewDigit2 % 10;
                            if(_sNumberFrameNum2.CurrentFrame >= _gt2NumFrameIndex[_gt2NewDigit2] && !_gt2WaitForDigit2)
                            {
                                _sNumberFrameNum2.Stop();
                                _sNumberFrameNum2.Seek(_gt2NumFrameIndex[_gt2NewDigit2], true);
                            }
                        }
                        if (_sNumberFrameNum1.IsPlaying)
                        {
                            // The hundreds wheel stops at its target frame and also stops the tens
                            // wheel, whose digit then settles with the hundreds carry.
                            if (_sNumberFrameNum1.CurrentFrame >= _gt2NumFrameIndex[_gt2NewDigit1])
                            {
                                _sNumberFrameNum1.Stop();
                                _sNumberFrameNum1.Seek(_gt2NumFrameIndex[_gt2NewDigit1], true);
                                _sNumberFrameNum2.Stop();
                            }
                        }

                        StateManager.RepeatInteraction();
                    }
                    else break;
                    break;
                case 3:
                    // Stops all wheels and snaps them to the exact new total, covering the
                    // timeout, the skipped rolling and any wheel that overshot.
                    _sNumberFrameNum1.Stop();
                    _sNumberFrameNum2.Stop();
                    _sNumberFrameNum3.Stop();
                    SetNumberFrames(_gt2NewTotal);
                    AudioManager.InterruptAllAudio();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_myp8Thru9));
                    break;
                case 4:
                    // For Reading the counter is its first graph, so it goes on to the
                    // correct-over-possible bar; every other title that reaches this state goes to
                    // Print.
                    switch (GetTitle())
                    {
                        case "Reading":
                            StateManager.GoToState(GraphTypeOne);
                            break;
                        default:
                            StateManager.GoToState(Print);
                            break;
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(GraphTypeThree)]
        public void GraphTypeThree_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _sBarGraph3 = InitializeGraphic("BarGraph_3_frame", _sGraphPanel);
                    _sBarGraph3Hi = InitializeGraphic("BarGraph_3_frame_hi", _sBarGraph3);
                    _sBarGraph3BarBackings = new List<IGraphic>();
                    _sBarGraph3Bars = new List<IGraphic>();
                    _sBarGraph3BarTexts = new List<IText>();
                    _sBarGraph3Container = InitializeRectangleSprite(_sGraphPanel);
                    // All six backings are always made. Each score gets a bar: the last uses the
                    // 3b art and becomes the current bar, and earlier ones use 3a with bubbles and
                    // a score label. With 3 scores, bars fill slots 0 to 2 and slot 2 is current.
                    for (var i = 0; i < 6; i++)
                    {
                        var tempSprite = InitializeGraphic("BarGraph_BarsBacking", _sBarGraph3Container);
                        _sBarGraph3BarBackings.Add(tempSprite);
                        if (i < _gt3Scores.Count)
                        {
                            if (i == _gt3Scores.Count - 1)
                            {
                                barGraph3Bar = InitializeGraphic("BarGraph_Bar_3b", _sBarGraph3Container);
                                _sBarGraph3BarCurrentHi = InitializeGraphic("BarGraph_Bar_3b_hi", barGraph3Bar);
                                _sBarGraph3BarBackingCurrent = tempSprite;
                            }
                            else
                            {
                                barGraph3Bar = InitializeGraphic("BarGraph_Bar_3a", _sBarGraph3Container);
                                _barGraph3BarBubbles = InitializeAnimation("Bubble_3", barGraph3Bar);
                                var tempSprite2 = InitializeText(string.Empty, barGraph3Bar);
                                tempSprite2.FontSize = 18;
                                tempSprite2.TextAlignment = TextAlignment.Center;
                                tempSprite2.SetColor(91, 232, 255);
                                tempSprite2.SetText(_gt3Scores[i].ToString(CultureInfo.InvariantCulture));
                                tempSprite2.Width = 40;
                                _sBarGraph3BarTexts.Add(tempSprite2);
                            }
                            _sBarGraph3Bars.Add(barGraph3Bar);
                        }
                    }
                    // The mask is created after the bars and placed above them at ZIndex 50.
                    _sBarGraph3Mask = InitializeGraphic("BarGraph_3_mask", _sGraphPanel);
                    _sBarGraph3Ticks = new List<IText>();
                    for (var i = 0; i < _yTicks.Length; i++)
                    {
                        var tempSprite = InitializeText(string.Empty, _sGraphPanel);
                        tempSprite.FontSize = 18;
                        tempSprite.TextAlignment = TextAlignment.Center;
                        tempSprite.SetColor(188, 246, 190);
                        // Labels count down from the top: i = 0 gives (5 − 1) × 25 = 100 and i = 4
                        // gives 0.
                        tempSprite.SetText(((_yTicks.Length - (i + 1)) * 25).ToString(CultureInfo.InvariantCulture));
                        tempSprite.Width = 40;
                        _sBarGraph3Ticks.Add(tempSprite);
                    }

                    _myp10 = InitializeAudio("MYP_10");
                    break;
                case 1:
                    _sBarGraph3.HighlightSprite = _sBarGraph3Hi;
                    _sBarGraph3.Location = new Point(840, 190);
                    _sBarGraph3.ZIndex = 30;

                    _sBarGraph3Container.Location = new Point(840, 190); // Padding for bars
                    _sBarGraph3Container.ZIndex = 40;
                    _sBarGraph3Container.ElementVisible = false;

                    // Slot x positions are 52 pixels apart and shifted by −290 into container
                    // coordinates, giving backings at 77 up to 337, with bars 5 pixels further
                    // right.
                    int[] barBackingLocations = { 367, 419, 471, 523, 575, 627 };
                    for(var i = 0; i < 6; i++)
                    {
                        _sBarGraph3BarBackings[i].Location = new Point(barBackingLocations[i] - 290, 35);
                        _sBarGraph3BarBackings[i].ZIndex = 40;
                        if (i < _gt3Scores.Count)
                        {
                            var temp = _sBarGraph3Bars[i];
                            if (i == _gt3Scores.Count - 1)
                            {
                                // The current bar starts empty at y −65; its backing, not the bar,
                                // is the press target.
                                _sBarGraph3BarCurrent = temp;
                                temp.HighlightSprite = _sBarGraph3BarCurrentHi;
                                temp.Location = new Point(barBackingLocations[i] - 290 + 5, 0 - 65);
                                temp.ZIndex = 40;
                                _sBarGraph3BarBackingCurrent = _sBarGraph3BarBackings[i];
                                // Pressing the current backing disables input and the backing,
                                // then starts the fill state once.
                                _sBarGraph3BarBackingCurrent.Pressed += (s, e) =>
                                {
                                    DisableUserInput();
                                    _sBarGraph3BarCurrent.StopFlashing();
                                    _sBarGraph3BarBackingCurrent.Disable();
                                    StateManager.GoToState(FillGraphTypeThree);
                                };
                                _sBarGraph3BarBackingCurrent.Enable();
                            }
                            else
                            {
                                // Earlier bars are raised by 2.01 pixels per point above y −70; a
                                // score of 50 puts the bar at −70 − 100.5 = −170.5.
                                temp.Location = new Point(barBackingLocations[i] - 290 + 5, 0 - 70 - (_gt3Scores[i] * 2.01));
                                temp.ZIndex = 40;
                                _barGraph3BarBubbles.Location = new Point(0, 345);
                                _barGraph3BarBubbles.Play();
                                _sBarGraph3BarTexts[i].Location = new Point(4, 310);
                                _sBarGraph3BarTexts[i].ZIndex = 50;
                            }
                        }
                    }
                    _sBarGraph3Mask.Location = new Point(775, 0);
                    _sBarGraph3Mask.ZIndex = 50;
                    for (var i = 0; i < _yTicks.Length; i++)
                    {
                        _sBarGraph3Ticks[i].Location = new Point(874, _yTicks[i]);
                        _sBarGraph3Ticks[i].ZIndex = 50;
                    }
                    // Lifts the right title above the mask (50) and tick labels so it stays
                    // visible.
                    _sTitleRight.ZIndex = 60;
                    StateManager.WaitFor(_sGraphPanel.SlideTo(new Point(0 - RightOffset, 0), 2000));
                    AudioManager.PlaySfx(_transition, 0.5f);
                    break;
                case 2:
                    Gt1Destroy();
                    Gt2Destroy();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_myp10, false));
                    break;
                case 3:
                    // With six scores the whole container slides left by 52 pixels, one slot
                    // spacing; with fewer scores the step passes at once.
                    if (_gt3Scores.Count == 6) StateManager.WaitFor(_sBarGraph3Container.SlideTo(new Point(_sBarGraph3Container.X - (20 + 32), _sBarGraph3Container.Y), 2000));
                    break;
                // Empty step, so the prompt starts one interaction after the slide.
                case 4:
                    break;
                case 5:
                    // Reuses the MYP_6 prompt; the audio handlers flash the current bar, which
                    // exists only in this graph.
                    AudioManager.PlayInstruction(_myp6, false);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FillGraphTypeThree)]
        public void FillGraphTypeThree_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Adds the current bar's label last, so it lands at index count minus one,
                    // right after the labels of the earlier bars.
                    _barGraph3BarBubbles = InitializeAnimation("Bubble_3", _sBarGraph3BarCurrent);
                    var tempSprite = InitializeText(string.Empty, _sBarGraph3BarCurrent);
                    tempSprite.FontSize = 18;
                    tempSprite.TextAlignment = TextAlignment.Center;
                    tempSprite.SetColor(91, 232, 255);
                    tempSprite.SetText(0.ToString(CultureInfo.InvariantCulture));
                    tempSprite.Width = 40;
                    _sBarGraph3BarTexts.Add(tempSprite);
                    break;
                case 1:
                    _barGraph3BarBubbles.Loop = true;
                    _barGraph3BarBubbles.Location = new Point(0, 345);
                    _barGraph3BarBubbles.ZIndex = 40;
                    _barGraph3BarBubbles.Play();
                    _sBarGraph3BarTexts.Last().Location = new Point(4, 310);
                    // Slides the current bar up by its score times 2.01 pixels over 2000 ms
                    // without waiting; a score of 50 ends at y −165.5.
                    _sBarGraph3BarCurrent.SlideTo(new Point(_sBarGraph3BarCurrent.X, 0 - 65 - (_gt3Scores[_gt3Scores.Count-1] * 2.01)), 2000);
                    AudioManager.PlaySfx(_barFill, 0.5f);
                    break;
                case 2:
                    // A 2000 ms delay matching the slide time bounds how long case 3 keeps
                    // updating the label.
                    _delay = Delay(2000);
                    break;
                case 3:
                    if (!_delay.IsFinished)
                    {
                        // Inverts the bar height into a score for a live label: at y −115.25, (−65
                        // + 115.25) / 2.01 = 25.
                        var num = ((0 - 65) - _sBarGraph3BarCurrent.Y) / 2.01;
                        _sBarGraph3BarTexts[_gt3Scores.Count - 1].SetText(Math.Round(num).ToString());
                        StateManager.RepeatInteraction();
                    }
                    break;
                case 4:
                    AudioManager.InterruptSfxChannel();
                    // Sets the exact score once the delay ends, whatever the last sampled position
                    // rounded to.
                    _sBarGraph3BarTexts[_gt3Scores.Count - 1].SetText(_gt3Scores[_gt3Scores.Count - 1].ToString(CultureInfo.InvariantCulture));
                    break;
                case 5:
                    // Chooses the ending by title: three titles go to Print, Phonemic Awareness
                    // calls LetsGo only when the strand is complete, Grammar goes to Final, and
                    // other titles call LetsGo.
                    switch (GetTitle())
                    {
                        case "Letter Sounds":
                        case "Reading":
                        case "Listening Comprehension":
                            StateManager.GoToState(Print);
                            break;
                        case "Phonemic Awareness":
                            if(_isStrandComplete)
                            {
                                LetsGo();
                            }
                            else
                            {
                                StateManager.GoToState(Final);
                            }
                            break;
                        case "Grammar":
                            StateManager.GoToState(Final);
                            break;
                        default:
                            LetsGo();
                            break;
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Print)]
        public void Print_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    switch(GetTitle())
                    {
                        case "Reading":
                        case "Letter Sounds":
                        case "Word Recognition":
                        case "Vocabulary":
                            // Only these four titles stay in this state, and only when printing is
                            // enabled; the return ends the call so case 0 does nothing further.
                            if (!this.IsPrintingEnabled)
                            {
                                StateManager.GoToState(Final);
                                return;
                            }
                            break;
                        default:
                            StateManager.GoToState(Final);
                            return;
                    }
                    break;
                case 1:
                    _myp11 = InitializeAudio("MYP_11");
                    _myp12 = InitializeAudio("MYP_12");
                    _myp1314 = InitializeAudioSequence(InitializeAudio("MYP_13"), InitializeAudio("MYP_14"));
                    // Slot n − 6 holds the clip reward n, so the subtraction in case 2 turns a
                    // drawn number into its slot.
                    _rewards = new IAudio[3];
                    _rewards[0] = InitializeAudio("reward6");
                    _rewards[1] = InitializeAudio("reward7");
                    _rewards[2] = InitializeAudio("reward8");
                    break;
                case 2:
                    // Print and Try Again buttons are disabled before the prompt and the nav bar
                    // is shown.
                    NavBar.EnableButton(NavBarButton.Print, false);
                    NavBar.EnableButton(NavBarButton.TryAgain, false);
                    NavBar.LegacyShow(false, false);
                    // A completed strand hears a random reward clip; otherwise MYP_11 plays and
                    // the audio handler highlights the Print button while it does.
                    StateManager.WaitFor(_isStrandComplete ? AudioManager.PlayInstruction(_rewards[RandomFactory.Next(6, 9) - 6]) : AudioManager.PlayInstruction(_myp11));
                    UserInput.Enable();
                    break;
                case 3:
                    // Cases 3 and 4 add the MYP_13, MYP_14 and MYP_12 prompts only for a completed
                    // strand.
                    if (_isStrandComplete) StateManager.WaitFor(AudioManager.PlayInstruction(_myp1314));
                    break;
                case 4:
                    if (_isStrandComplete) StateManager.WaitFor(AudioManager.PlayInstruction(_myp12));
                    break;
                case 5:
                    // Starts the 15 second timeout after all prompts have played.
                    TimeOutManager.Start(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Final)]
        public void Final_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Slot n − 1 holds the clip reward n for the slots filled here, matching the −
                    // 1 in case 1.
                    _rewards = new IAudio[11];
                    _rewards[0] = InitializeAudio("reward1");
                    _rewards[1] = InitializeAudio("reward2");
                    _rewards[2] = InitializeAudio("reward3");
                    _rewards[3] = InitializeAudio("reward4");
                    _rewards[4] = InitializeAudio("reward5");
                    _rewards[8] = InitializeAudio("reward9");
                    _rewards[9] = InitializeAudio("reward10");
                    _rewards[10] = InitializeAudio("reward11");
                    _letsGo = InitializeAudio("letsgo");

                    break;
                case 1:
                	// Plays a reward only when the strand is not complete: a perfect score
                	// (correct equals possible) draws from the clips filled at slots 8 to 10, any
                	// other score from slots 0 to 4.
                	if(!IsStrandComplete()) StateManager.WaitFor(_gt1Correct == _gt1Possible ? AudioManager.PlayInstruction(_rewards[RandomFactory.Next(9, 12) - 1]) : AudioManager.PlayInstruction(_rewards[RandomFactory.Next(1, 6) - 1]));
                    break;
                case 2:
                    DisableUserInput();
                    NavBar.EnableButton(NavBarButton.TryAgain, false);
                    break;
                case 3:
                    // The handler is attached before case 4 plays the clip, so the Try Again
                    // button starts flashing when letsgo begins.
                    _letsGo.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.TryAgain);
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    // Nav bar is shown again and input is enabled while waiting for the letsgo
                    // clip.
                    NavBar.LegacyShow(false, false);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Cleanup
        /// <summary>
        /// Disposes only the top-level bar-graph sprites and clears every related field, so the
        /// audio handlers' null checks and later destroy calls see the graph as gone.
        /// </summary>
        void Gt1Destroy()
        {
            if(_sScoreText != null) _sScoreText.Dispose();
            if(_sBarGraph1 != null) _sBarGraph1.Dispose();
            if (_sBarGraph1Bar != null) _sBarGraph1Bar.Dispose();
            _sScoreText = null;
            _sBarGraph1 = null;
            _sBarGraph1Hi = null;
            _sBarGraph1Bar = null;
            _sBarGraph1BarHi = null;
            _sBarGraph1BarBubble = null;
        }

        /// <summary>
        /// Disposes the counter's mask container and unit text, then clears the frame and wheel
        /// fields that were created under the mask.
        /// </summary>
        void Gt2Destroy()
        {
            if (_sNumberFrame2Mask != null) _sNumberFrame2Mask.Dispose();
            if (_sGt2Text != null) _sGt2Text.Dispose();
            _sNumberFrame2Mask = null;
            _sNumberFrame2 = null;
            _sNumberFrame2Hi = null;
            _sNumberFrameNum1 = null;
            _sNumberFrameNum2 = null;
            _sNumberFrameNum3 = null;
            _sGt2Text = null;
        }

        /// <summary>
        /// Disposes the frame, container and mask, then clears the lists and current-bar fields;
        /// clearing the current bar stops the MYP_6 handlers from flashing it.
        /// </summary>
        void Gt3Destroy()
        {
            if (_sBarGraph3 != null) _sBarGraph3.Dispose();
            if (_sBarGraph3Container != null) _sBarGraph3Container.Dispose();
            if (_sBarGraph3Mask != null) _sBarGraph3Mask.Dispose();
            _sBarGraph3 = null;
            _sBarGraph3Hi = null;
            _sBarGraph3Container = null;
            _sBarGraph3BarBackings = null;
            _sBarGraph3Bars = null;
            _sBarGraph3BarCurrent = null;
            _sBarGraph3BarCurrentHi = null;
            _sBarGraph3BarBackingCurrent = null;
            _sBarGraph3BarTexts = null;
            _sBarGraph3Ticks = null;
        }
        #endregion

        #region Data
        double GetGraphType1Correct()
        {
            // Double.Parse throws on text that is not a number; the value is parsed with the
            // current culture because no culture is passed.
            return Double.Parse(GetActivitySpecific("GT1_Correct", "1"));
        }

        double GetGraphType1Possible()
        {
            return Double.Parse(GetActivitySpecific("GT1_Possible", "1"));
        }

        int GetGraphType2PreviousTotal()
        {
            return Int32.Parse(GetActivitySpecific("GT2_Previous", "1"));
        }

        int GetGraphType2NewTotal()
        {
            return Int32.Parse(GetActivitySpecific("GT2_New", "1"));
        }

        /// <summary>
        /// Unit word shown under the counter; titles that never show the counter get an empty
        /// string.
        /// </summary>
        string GetGraphType2Text()
        {
            switch(GetTitle())
            {
                case "Reading":
                    return "books";
                case "Word Recognition":
                case "Vocabulary":
                    return "words";
                default:
                    return "";
            }
        }

        /// <summary>
        /// GT3_Scores are taken in strings of format "list(0, 0, 0, 0, 0, 0)". Need to convert the int's into array of length 5 or 6, cutting off the left-most elements if needed.
        /// </summary>
        /// <returns></returns>
        List<int> GetGraphType3Scores()
        {
            // Reads a value shaped like list(10, 20, 30): Substring(5) drops "list(", the next
            // line drops the closing parenthesis, and the split on ", " leaves 10, 20, 30.
            var tempString = GetActivitySpecific("GT3_Scores", "list(0)");
            var vals = tempString.Substring(5);
            vals = vals.Substring(0, vals.Length-1);
            var scores = new List<int>();
            foreach (var val in vals.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries))
            {
                scores.Add(Int32.Parse(val));
            }

            // Beyond six scores, entries are removed from index 1, so the first score stays with
            // the last five; eight scores a to h become a, d, e, f, g, h.
            while (scores.Count > 6)
            {
                scores.RemoveAt(1);
            }

            return scores;
        }

        bool IsStrandComplete()
        {
            // Only the exact string "1" counts as complete.
            return GetActivitySpecific("StrandComplete", "0") == "1";
        }
        #endregion
        #region Helper Methods
        /// <summary>
        /// Converts double to an array of audio strinsg for that number.
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        List<string> GetAudioListForNum(double num)
        {
            // From 2000 upward each digit is spoken on its own, so 3507 gives num_3, num_5, num_0,
            // num_7.
            var audios = new List<string>();
            if(num >= 2000)
            {
                var numStr = num.ToString(CultureInfo.InvariantCulture);
                for (var i = 0; i < numStr.Length; i++)
                {
                    audios.Add("num_" + numStr[i]);
                }
            }
            else
            {
                // Below 2000 the number is spoken in parts; 1315 gives num_1000, then num_300 with
                // 15 left.
                var thou = Math.Floor(num / 1000);
                if (thou > 0)
                {
                    audios.Add("num_" + thou + "000");
                    num -= thou * 1000;
                }
                var hun = Math.Floor(num / 100);
                if (hun > 0)
                {
                    audios.Add("num_" + hun + "00");
                    num -= hun * 100;
                }
                var tenn = Math.Floor(num / 10);
                // A remainder from 10 to 19 is a single clip, so 15 gives num_15; this branch is
                // reached whenever the tens digit is 1.
                if (tenn == 1)
                {
                    audios.Add("num_" + num);
                }
                else
                {
                    if (tenn > 0)
                    {
                        audios.Add("num_" + tenn + "0");
                        num -= tenn * 10;
                    }
                    // Adds the units only when non-zero, so 40 gives just num_40, but a number of
                    // 0 still yields num_0 because the list is empty.
                    if(num > 0 || audios.Count == 0)
                    {
                        audios.Add("num_" + num);
                    }
                }
            }
            return audios;
        }

        // Takes any number less than 1000, and uses it to figure out the right offsets for number frame animations.
        void SetNumberFrames(int num)
        {
            // Three wheels show at most 999, so larger values are logged and clamped.
            if (num >= 1000)
            {
                LoggingManager.Warning("UNEXPECTED: SetNumberFrames: num >= 1000. Assigning num = 999.");
                num = 999;
            }
            // Each digit picks its start frame: 347 seeks the wheels to frames 29, 37 and 63 for
            // digits 3, 4 and 7.
            _sNumberFrameNum1.Seek(_gt2NumFrameIndex[Convert.ToInt32(Math.Floor((double)num / 100))], true);
            _sNumberFrameNum2.Seek(_gt2NumFrameIndex[Convert.ToInt32(Math.Floor((double)num % 100 / 10))], true);
            _sNumberFrameNum3.Seek(_gt2NumFrameIndex[Convert.ToInt32(Math.Floor((double)num % 100 % 10))], true);
        }

        // Takes a frame and returns the digit shown at that frame
        int GetNumberFromFrame(int frameNum)
        {
            // Walks the start frames from digit 1 upward and returns the digit before the first
            // start that lies past the frame; frame 5 gives 0, and a frame at or past 81 gives 9.
            for (var i = 2; i <= _gt2NumFrameIndex.Length; i++)
            {
                if (_gt2NumFrameIndex[i - 1] > frameNum)
                {
                    return i - 2;
                }
            }
            return 9;
        }

        // Takes the current frame info from the animations, and consolidates it to return a total
        int GetNumberFromFrames()
        {
            LoggingManager.Debug(_sNumberFrameNum1.CurrentFrame + " = " + GetNumberFromFrame(_sNumberFrameNum1.CurrentFrame));
            LoggingManager.Debug(_sNumberFrameNum2.CurrentFrame + " = " + GetNumberFromFrame(_sNumberFrameNum2.CurrentFrame));
            LoggingManager.Debug(_sNumberFrameNum3.CurrentFrame + " = " + GetNumberFromFrame(_sNumberFrameNum3.CurrentFrame));
            LoggingManager.Debug((100 * GetNumberFromFrame(_sNumberFrameNum1.CurrentFrame) + 10 * GetNumberFromFrame(_sNumberFrameNum2.CurrentFrame) + GetNumberFromFrame(_sNumberFrameNum3.CurrentFrame)).ToString(CultureInfo.InvariantCulture));

            // Combines the wheels as hundreds, tens and ones; wheels on frames 11, 29 and 81 read
            // 100 + 30 + 9 = 139.
            return 100 * GetNumberFromFrame(_sNumberFrameNum1.CurrentFrame) + 10 * GetNumberFromFrame(_sNumberFrameNum2.CurrentFrame) + GetNumberFromFrame(_sNumberFrameNum3.CurrentFrame);
        }

        string GetTitle()
        {
            // DataSet values 1 and 2 both map to Phonemic Awareness; any other value returns null,
            // and a switch on a null string matches no case label, so the callers' default
            // branches apply.
            switch(this.DataSet)
            {
                case 1:
                    return "Phonemic Awareness";
                case 2:
                    return "Phonemic Awareness";
                case 3:
                    return "Reading";
                case 4:
                    return "Letter Sounds";
                case 5:
                    return "Word Recognition";
                case 6:
                    return "Vocabulary";
                case 7:
                    return "Listening Comprehension";
                case 8:
                    return "Grammar";
                case 9:
                    return "Syntax";
                case 10:
                    return "Conversations";
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Pressing Print stops all audio and input, then calls LetsGo for a completed strand or
        /// goes to Final, before the base handling runs.
        /// </summary>
        public override void OnPrinterButton()
        {
            AudioManager.InterruptAllAudio();
            this.DisableUserInput();
            if (_isStrandComplete)
            {
                LetsGo();
            }
            else
            {
                StateManager.GoToState(Final);
            }
            base.OnPrinterButton();
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // MYP_6 prompts both the bar graph and the score bars, so each is flashed only if it
            // currently exists; MYP_11 and MYP_12 highlight the Print button.
            switch (e.AudioRecord.Name)
            {
                case "MYP_6":
                    if (_sBarGraph1 != null) _sBarGraph1.StartFlashing();
                    if (_sBarGraph3BarCurrent != null) _sBarGraph3BarCurrent.StartFlashing();
                    break;
                case "MYP_7":
                    _sNumberFrame2.StartFlashing();
                    break;
                case "MYP_11":
                case "MYP_12":
                    NavBar.Highlight(NavBarButton.Print);
                    break;
            }
        }

        /// <summary>
        /// Reverses AudioManager_AudioStarted when each clip stops, using the same null checks
        /// because either graph may already be destroyed.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "MYP_6":
                    if (_sBarGraph1 != null) _sBarGraph1.StopFlashing();
                    if (_sBarGraph3BarCurrent != null) _sBarGraph3BarCurrent.StopFlashing();
                    break;
                case "MYP_7":
                    _sNumberFrame2.StopFlashing();
                    break;
                case "MYP_11":
                case "MYP_12":
                    NavBar.Unhighlight(NavBarButton.Print);
                    break;
            }
        }
    }
}
