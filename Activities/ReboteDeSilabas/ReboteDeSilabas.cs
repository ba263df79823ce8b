/*
 * Runs a syllable game as numbered states. Each state is a method that switches on
 * StateManager.Interaction and does one step per interaction, often waiting on audio, animation or
 * a delay first. Introduction builds the pinball screen. DataSet 1 then lights the five bumpers in
 * PlayIntroSequence, while other datasets go straight to EndIntroduction, which shows each word's
 * syllable and arms the plunger. Each plunger press plays one PlayPinball round for the word at
 * _currentSmallSyllableIndex and dispenses a ticket. After the last word, PrizeCenter swaps the
 * machine for prize boxes, and ticket drops cycle OpenPrizeBox and PrizeSelection until the drop
 * count reaches the word count and WrapUp runs.
 */
using System;
using System.Linq;
using Imagine.Activities.Extensions;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ReboteDeSilabas
{
    /// <summary>
    /// All state methods share the fields below. _data is loaded once in the constructor, and its
    /// Words list sets how many rounds, syllables, tickets and prize boxes the activity has.
    /// </summary>
    [ActivitySequenceName("ReboteDeSílabas")]
    [ProductFeature(Product.LiteracyTablet_Edition1)]
    [ActivityVisibility(ReleaseLevel.DataSuplied, ReleaseVisibility.Dev)]
    public class ReboteDeSilabas : Activity
    {
        // ReSharper disable UnusedMember.Local
        // ReSharper disable UnusedField.Local

        #region Fields

        // Activity states
        protected const int IntroductionState             = 1;
        /// <summary>
        /// These ids are passed both to the State attributes and to StateManager.GoToState, so an
        /// id and the method that carries it must stay paired.
        /// </summary>
        protected const int PlayIntroSequenceState        = 2;
        protected const int EndIntroductionState          = 3;
        protected const int PlayPinballState              = 4;
        protected const int PrizeCenterState              = 5;
        protected const int PrizeSelectionState           = 6;
        protected const int OpenPrizeBoxState             = 7;
        protected const int WrapUpState                   = 8;

        // Constants
        private readonly Point TicketHighlightRegPoint    = new Point(7, 7);

        /// <summary>
        /// Both loop targets are interaction 2 so that a loop restarts at its per-item step.
        /// Jumping to case 0 would re-create all the sprites and audio of that state.
        /// </summary>
        private const int      HighlightBumperInteraction = 2;
        private const int      SmallSyllableInteraction   = 2;

        /// <summary>
        /// This array is indexed in parallel with _bumperHiGraphics, whose entries are created in
        /// a, e, i, o, u order, so entry i places the highlight for vowel i.
        /// </summary>
        private readonly Point[] BumperLocations =
        {
            new Point(430, 265),
            new Point(290, 307),
            new Point(427, 372),
            new Point(294, 405),
            new Point(384, 488)
        };

        /// <summary>
        /// There is one slot per word, stacked down a column at x 562. Words.Count above five would
        /// index past the end of this array in EndIntroduction case 0.
        /// </summary>
        private readonly Point[] SmallSyllableLocations =
        {
            new Point(562, 9),
            new Point(562, 48),
            new Point(562, 88),
            new Point(562, 127),
            new Point(562, 167)
        };

        /// <summary>
        /// Slot 0 is where a new ticket appears. After round k each earned ticket i moves to slot
        /// k+1-i, so the newest ticket sits lowest. For k=2, ticket 0 goes to (54,147), ticket 1 to
        /// (54,228) and ticket 2 to (54,308). Six slots cover at most five words.
        /// </summary>
        private readonly Point[] TicketDispenseLocations =
        {
            new Point(54, 380),
            new Point(54, 308),
            new Point(54, 228),
            new Point(54, 147),
            new Point(54, 66),
            new Point(54, -15)
        };

        /// <summary>
        /// The large size is used for the big target text, the small size for the revealed syllable
        /// list and the middle size for the word shown after each round.
        /// </summary>
        private const int LargeFontSize = 120;
        private const int SmallFontSize = 24;
        private const int TargetWordFontSize = 48;

        /// <summary>
        /// Unlike the other sizes these are public, so code outside this class can read them.
        /// </summary>
        public const int VowelBoxFontSize = 120;
        public const int SyllableBoxFontSize = 48;

        // Z-Indexes
        private const int BackgroundZIndex       = 0;
        /// <summary>
        /// The layers from back to front are background, tickets, pinball background, machine,
        /// animations, and then syllable text and target graphics. TicketPressBegan lifts a dragged
        /// ticket above all of them by using 100.
        /// </summary>
        private const int TicketZIndex           = 1;
        private const int PinballBackgroundZIndex = 2;
        private const int PinballMachineZIndex   = 3;
        private const int PinballAnimationZIndex = 4;
        private const int SyllableZIndex         = 5;

        // Data
        private readonly ReboteDeSilabasDataProvider _dataProvider;
        /// <summary>
        /// This is read-only after construction. Words supplies each round's Vowel, Syllable and
        /// TargetWord, and TargetLetter is what the large text returns to between steps.
        /// </summary>
        private readonly ReboteDeSilabasDatasetData _data;

        // State("Introduction")
        private IAudio    _instruct1Audio;
        /// <summary>
        /// The letter name and letter sound are reused later. The letter sound is replayed in
        /// Introduction case 4 and on every ticket press, and the letter name ends the instruct6
        /// sequence that arms the plunger.
        /// </summary>
        private IAudio    _letterNameAudio;
        private IAudio    _instruct2Audio;
        private IAudio    _letterSoundAudio;

        private IGraphic  _backgroundGraphic;
        private IGraphic  _pinballBackgroundGraphic;        
        private IGraphic  _pinballFrameGraphic;
        private IGraphic  _pinballBumpersGraphic;
        private IGraphic  _iconLightsGraphic;

        /// <summary>
        /// It normally shows _data.TargetLetter. EndIntroduction and PlayPinball swap in a vowel or
        /// syllable for a moment and always set the letter back afterwards.
        /// </summary>
        private IText     _targetSyllable;
        /// <summary>
        /// Its Pressed handler is attached once, in Introduction case 1, and sends the activity to
        /// PlayPinballState.
        /// </summary>
        private IButtonSprite _plunger;

        // State("PlayIntroSequence")
        private IAudio    _instruct3Audio;
        private IAudio    _vowelAudio;
        /// <summary>
        /// After case 3 of PlayIntroSequence this points one past the bumper that is lit, which is
        /// why case 5 compares it against 5.
        /// </summary>
        private int       _currentBumperIndex;

        private IGraphic[] _bumperHiGraphics;

        // State("EndIntroduction")
        private IAudio    _instruct4Audio;
        private IAudio    _syllableAudio;
        private IAudio    _instruct5Audio;
        private IAudio    _instruct6Audio;
        private IAudio    _instruct7Audio;

        /// <summary>
        /// This cursor into _data.Words is shared by the EndIntroduction reveal loop and by every
        /// PlayPinball round. It is reset to 0 between the two uses, in EndIntroduction case 8.
        /// </summary>
        private int       _currentSmallSyllableIndex;

        private IText[]   _smallSyllables;

        private IAudio    _bumperAudio;
        private IAudio    _goalAudio;        
        private IAudio    _rewardSparkleAudio;
        private IAudio    _ballResetAudio;
        private IAudio    _wordAudio;
        private IAudio    _goodJobAudio;
        private IAudio    _ticketAudio;
        private IAudio    _instruct8Audio;
        private IAudio    _instruct12Audio;

        /// <summary>
        /// The bumper and goal animations are loaded one word ahead. They are created before a
        /// round and disposed during it, and the replacement for the next word is created in
        /// PlayPinball cases 10 and 13.
        /// </summary>
        private IAnimation _bumperAnimation;
        private IAnimation _goalAnimation;
        private IAnimation _rewardSparkleAnimation;
        private IAnimation _ballResetAnimation;

        private IGraphic  _targetGraphic;
        private IText     _targetWordText;

        private string    _vowel;
        /// <summary>
        /// PlayPinball case 10 sets this and case 13 reads it, so that neither preloads an
        /// animation for a word past the end of the list.
        /// </summary>
        private bool      _onLastVowel;

        /// <summary>
        /// These flags keep instruct8 to one play per activity run and make instruct12 a spoken
        /// instruction only the first time.
        /// </summary>
        private bool      _hasPlayedInstruct8;
        private bool      _hasPlayedInstruct12;

        /// <summary>
        /// There is one ticket per word. A ticket becomes visible when its round is won, and in the
        /// prize center it becomes the draggable token.
        /// </summary>
        private IGraphic[] _ticketGraphics;

        // State("PrizeCenter")
        private IAudio    _instruct13Audio;
        private IAudio    _instruct14Audio;

        private IGraphic  _prizeCenterBackgroundGraphic;

        /// <summary>
        /// TicketPressEnded sets this to the box a ticket was dropped on, and OpenPrizeBox reads
        /// it.
        /// </summary>
        private int       _chosenPrizeBoxIndex;
        /// <summary>
        /// OpenPrizeBox case 1 increments this once per drop. PrizeSelection compares it with
        /// Words.Count to decide when to wrap up.
        /// </summary>
        private int       _numberOfPrizesChosen;

        /// <summary>
        /// This array is parallel to _data.Words: box i shows Words[i].Vowel and Words[i].Syllable.
        /// </summary>
        private ReboteDeSilabasPrizeBox[] _prizeBoxes;
        private Point[]   _prizeBoxLocations;

        /// <summary>
        /// It holds fifteen prize graphic names in shuffled order, and only the first Words.Count
        /// are used.
        /// </summary>
        private string[]  _prizeStrings;

        // State("OpenPrizeBox")
        private IAudio    _openBoxSfx;
        private IAudio    _congratsAudio;
        private IAudio    _instruct19Audio;

        /// <summary>
        /// This limits the congratulation audio to the first opened box.
        /// </summary>
        private bool      _hasPlayedCongrats;

        // State("WrapUp")
        private IAudio    _instruct20Audio;
        private IAudio    _instruct21Audio;

        #endregion

        #region Test Accessors

        /// <summary>
        /// These protected getters give read-only access to the internal sprites and layout for
        /// derived test classes.
        /// </summary>
        protected IButtonSprite test_plunger
        {
            get { return _plunger; }
        }

        protected Point[] test_prizeBoxLocations
        {
            get { return _prizeBoxLocations; }
        }

        protected ReboteDeSilabasPrizeBox[] test_prizeBoxes
        {
            get { return _prizeBoxes; }
        }

        protected IGraphic[] test_ticketGraphics
        {
            get { return _ticketGraphics; }
        }

        protected IGraphic test_targetGraphic
        {
            get { return _targetGraphic; }
        }

        protected IText test_targetWordText
        {
            get { return _targetWordText; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The data provider is built over DynamicDataProvider, and the current DataSet's data is
        /// fetched once here. Every state reads that same _data instance.
        /// </summary>
        public ReboteDeSilabas(ActivityDependencies dependencies) : base(dependencies)
        {
            _dataProvider = new ReboteDeSilabasDataProvider(DynamicDataProvider);
            _data = _dataProvider.GetDatasetData(DataSet);
        }

        #endregion

        #region States

        /// <summary>
        /// This state handles initializing the background visuals and doing
        /// the introduction.
        /// </summary>
        [State(IntroductionState)]
        public void Introduction_State()
        {
            // Case 0 creates assets, case 1 positions them, cases 2 to 4 play the instructions,
            // wait, and play the sound again, and case 5 branches.
            switch (StateManager.Interaction)
            {
                // Create stuff
                case 0:
                    _backgroundGraphic                = InitializeGraphic("background");
                    // The pinball backdrop is chosen at random from the numbered "bkgd_" graphics.
                    _pinballBackgroundGraphic         = InitializeGraphic("bkgd_" + RandomFactory.Next(1, 5));
                    _pinballFrameGraphic              = InitializeGraphic("pinball_frame");
                    _pinballBumpersGraphic            = InitializeGraphic("pinball_bumpers");
                    _plunger                          = InitializeButtonSprite("plunger", "plunger_hi", "plunger_dim");
                    // The large text starts out showing the dataset's target letter.
                    _targetSyllable                   = InitializeText(_data.TargetLetter);
                    _iconLightsGraphic                = InitializeGraphic("icon_lights");

                    _instruct1Audio                   = InitializeAudio("RDS_1_esp");
                    _letterNameAudio                  = InitializeAudio("letter_name", AudioType.DynamicAudio);
                    _instruct2Audio                   = InitializeAudio("RDS_2_esp");
                    _letterSoundAudio                 = InitializeAudio("letter_sound", AudioType.DynamicAudio);
                    break;
                // Position stuff
                case 1:
                    _backgroundGraphic.Location       = Point.Origin;
                    _backgroundGraphic.ZIndex         = BackgroundZIndex;

                    _pinballBackgroundGraphic.Location = Point.Origin;
                    _pinballBackgroundGraphic.ZIndex  = PinballBackgroundZIndex;

                    _pinballFrameGraphic.Location     = Point.Origin;
                    _pinballFrameGraphic.ZIndex       = PinballMachineZIndex;

                    _pinballBumpersGraphic.Location   = Point.Origin;
                    _pinballBumpersGraphic.ZIndex     = PinballMachineZIndex;

                    _plunger.Location                 = new Point(708, 331);
                    _plunger.ZIndex                   = PinballMachineZIndex;

                    // The plunger can't fire yet. It only responds once EndIntroduction case 11
                    // enables it.
                    _plunger.Pressed                 += PlungerPressed;

                    _targetSyllable.Width             = 215;
                    _targetSyllable.TextAlignment     = TextAlignment.Center;
                    _targetSyllable.FontSize          = LargeFontSize;
                    _targetSyllable.Location          = new Point(325, 15);
                    _targetSyllable.ZIndex            = SyllableZIndex;
                    break;
                // Instructions
                case 2:
                {
                    // The four clips play back to back as a single instruction, and the state
                    // waits for the whole sequence.
                    var audio1 = AudioManager.PlayInstruction(new AudioSequence(_instruct1Audio, _letterNameAudio, _instruct2Audio, _letterSoundAudio));
                    StateManager.WaitFor(audio1);
                    break;
                }
                case 3:
                {
                    // The lights graphic is placed only after the instructions finish, and the
                    // one-second delay that follows is awaited.
                    _iconLightsGraphic.Location = new Point(308, 0);
                        
                    var delay = Delay(1000);
                    StateManager.WaitFor(delay);
                    break;
                }
                // Play letter sound again
                case 4:
                {
                    var audio = AudioManager.Play(_letterSoundAudio);
                    StateManager.WaitFor(audio);
                    break;
                }
                // On the first dataset, proceed to the introduction.
                // Otherwise, skip the introduction.
                case 5:
                    // Only dataset 1 gets the bumper walkthrough. Every other dataset goes
                    // straight to the syllable reveal.
                    StateManager.GoToState(DataSet == 1 ? PlayIntroSequenceState : EndIntroductionState);
                    break;
                default:
                    // Any interaction number without a case repeats itself, so the state idles
                    // here instead of running past its last step.
                    StateManager.RepeatInteraction();
                    break;
            }
        }   

        /// <summary>
        /// This state walks through the five bumpers in order, lighting one bumper and speaking its
        /// vowel on each pass through cases 2 to 5.
        /// </summary>
        [State(PlayIntroSequenceState)]
        public void PlayIntroSequence_State()
        {
            switch (StateManager.Interaction)
            {
                // Create the bumper highlight graphics.
                case 0:
                    // The order a, e, i, o, u must match BumperLocations and the index-to-vowel
                    // table in ConvertIntToVowel.
                    _bumperHiGraphics    = new IGraphic[5];
                    _bumperHiGraphics[0] = InitializeGraphic("a_bumper_hi");
                    _bumperHiGraphics[1] = InitializeGraphic("e_bumper_hi");
                    _bumperHiGraphics[2] = InitializeGraphic("i_bumper_hi");
                    _bumperHiGraphics[3] = InitializeGraphic("o_bumper_hi");
                    _bumperHiGraphics[4] = InitializeGraphic("u_bumper_hi");
                    _instruct3Audio      = InitializeAudio("RDS_3_esp");

                    _currentBumperIndex  = 0;
                    break;
                // Play the first instruction.
                case 1:
                {
                    var audio = AudioManager.PlayInstruction(_instruct3Audio);
                    StateManager.WaitFor(audio);
                    break;
                }
                // Position the bumper highlight graphic, load the next vowel
                case 2:
                {
                    // This runs on every loop pass, not only the first. It re-hides and re-places
                    // all five highlights before case 3 lights the next one.
                    for (var i = 0; i < _bumperHiGraphics.Length; ++i)
                    {
                        _bumperHiGraphics[i].Visible  = false;
                        _bumperHiGraphics[i].Location = BumperLocations[i];
                        _bumperHiGraphics[i].ZIndex   = PinballMachineZIndex;
                    }

                    // The audio name is built from _currentBumperIndex before case 3 increments
                    // it, so the clip matches the bumper about to be lit: pass 1 uses index 0,
                    // giving "RDS_a_esp" outside datasets 10 and 11.
                    _vowelAudio = InitializeAudio(string.Format("RDS_{0}_esp", ConvertIntToVowel(_currentBumperIndex)), AudioType.DynamicAudio);
                    break;
                }
                // Highlight the next bumper.
                case 3:
                {
                    HideBumperHighlightGraphics();
                    // The post-increment lights bumper k and leaves the index at k+1 for the test
                    // in case 5.
                    _bumperHiGraphics[_currentBumperIndex++].Visible = true;
                    break;
                }
                // Play the vowel
                case 4:
                {
                    var audio = AudioManager.Play(_vowelAudio);
                    StateManager.WaitFor(audio);
                    break;
                }
                case 5:
                    // After the fifth pass the index is 5, so the test fails and the state falls
                    // through to case 6, which hides the highlights and moves on.
                    if (_currentBumperIndex < 5)
                    {
                        StateManager.GoToInteraction(HighlightBumperInteraction);
                    }
                    break;
                case 6:
                    HideBumperHighlightGraphics();
                    StateManager.GoToState(EndIntroductionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This hides every bumper highlight. Case 3 calls it so that only one bumper is lit at a
        /// time.
        /// </summary>
        private void HideBumperHighlightGraphics()
        {
            for (var i = 0; i < _bumperHiGraphics.Length; ++i)
            {
                _bumperHiGraphics[i].Visible = false;
            }
        }

        /// <summary>
        /// Maps a position to a vowel letter using a table chosen by DataSet. Datasets 10 and 11
        /// map 1 to "o", 2 to "u" and anything else to "a". Other datasets map 1 to 4 to "e", "i",
        /// "o", "u" and anything else to "a". In dataset 10, input 3 therefore gives "a". Callers
        /// pass a bumper index, a word index or a prize box index.
        /// </summary>
        private string ConvertIntToVowel(int input)
        {
            switch (DataSet)
            {
                case 10:
                case 11:
                    switch (input)
                    {
                        case 1:
                            return "o";
                        case 2:
                            return "u";
                        default:
                            return "a";
                    }
                default:
                    switch (input)
                    {
                        case 1:
                            return "e";
                        case 2:
                            return "i";
                        case 3:
                            return "o";
                        case 4:
                            return "u";
                        default:
                            return "a";
                    }
            }
        }

        /// <summary>
        /// This state reveals each word's syllable in turn (cases 2 to 6), creates the pinball
        /// round assets (case 8) and arms the plunger (cases 9 to 11).
        /// </summary>
        [State(EndIntroductionState)]
        public void EndIntroduction_State()
        {

            switch (StateManager.Interaction)
            {
                // Create more stuff.
                case 0:
                    _instruct4Audio              = InitializeAudio("RDS_4_esp");
                    _instruct5Audio              = InitializeAudio("RDS_5_esp");
                    _instruct6Audio              = InitializeAudio("RDS_6_esp");
                    _instruct7Audio              = InitializeAudio("RDS_7_esp");
                    _instruct12Audio             = InitializeAudio("RDS_12_esp");

                    // instruct8 is created only on a first-ever run. PlayPinball case 12 plays it
                    // under the same IsFirstTimeEver test, so it is never played unloaded.
                    if (IsFirstTimeEver)
                    {
                        _instruct8Audio          = InitializeAudio("RDS_8_esp");
                    }

                    // Create the syllable list
                    _smallSyllables = new IText[_data.Words.Count];
                    // There is one small text per word, placed at that word's slot and hidden
                    // until the loop below or a pinball round reveals it.
                    for (var i = 0; i < _smallSyllables.Length; ++i)
                    {
                        _smallSyllables[i]           = InitializeText(_data.Words[i].Syllable);
                        _smallSyllables[i].FontSize  = SmallFontSize;
                        _smallSyllables[i].Location  = SmallSyllableLocations[i];
                        _smallSyllables[i].ZIndex    = SyllableZIndex;
                        _smallSyllables[i].Visible   = false;
                    }

                    // The reveal loop starts at the first word.
                    _currentSmallSyllableIndex   = 0;
                    break;
                // Play instruction audio
                case 1:
                {
                    var instructAudio = AudioManager.PlayInstruction(_instruct4Audio);
                    StateManager.WaitFor(instructAudio);
                    break;
                }
                // Play a syllable
                case 2:
                    // The word's syllable is shown in the large text, and its clip is named by the
                    // 1-based position: index 0 loads "syllable1".
                    _targetSyllable.SetText(_data.Words[_currentSmallSyllableIndex].Syllable);
                    _syllableAudio = InitializeAudio(string.Format("syllable{0}", _currentSmallSyllableIndex + 1), AudioType.DynamicAudio);
                    break;
                case 3:
                {
                    var audio = AudioManager.Play(_syllableAudio);
                    StateManager.WaitFor(audio);
                    break;
                }
                case 4:
                    // The large text returns to the target letter, and the syllable just spoken
                    // appears in the side list.
                    _targetSyllable.SetText(_data.TargetLetter);
                    _smallSyllables[_currentSmallSyllableIndex].Visible = true;
                    break;
                case 5:
                {
                    var delay = Delay(1000);
                    StateManager.WaitFor(delay);
                    break;
                }
                // The pre-increment makes the test use the next index. With 3 words, index 2
                // becomes 3, the test fails, and the state continues to case 7 instead of looping
                // to case 2.
                case 6:
                    // Play and increment until we hit the last one
                    if (++_currentSmallSyllableIndex < _smallSyllables.Length)
                    {
                        StateManager.GoToInteraction(SmallSyllableInteraction);
                    }
                    break;
                case 7:
                {
                    var delay = Delay(1000);
                    StateManager.WaitFor(delay);
                    break;
                }
                // Create more stuff
                case 8:
                    // The cursor is reset so that the first pinball round plays word 0.
                    _currentSmallSyllableIndex     = 0;

                    _rewardSparkleAnimation        = InitializeAnimation("rewardSparkle");
                    _ballResetAnimation            = InitializeAnimation("ballReset");
                    // The word text starts empty. PlayPinball case 0 fills it with each round's
                    // word.
                    _targetWordText                = InitializeText(string.Empty);
                    // This sets the color that HighlightText in PlayPinball case 7 uses to mark
                    // the syllable inside the word.
                    _targetWordText.SetHighlightColor(Colors.Red);
                    _targetWordText.Width          = 300;
                    _targetWordText.TextAlignment  = TextAlignment.Center;
                    _targetWordText.ZIndex         = SyllableZIndex;
                    _targetWordText.Location       = new Point(285, 138);
                    _targetWordText.FontSize       = TargetWordFontSize;
                    _targetWordText.Visible        = false;

                    // All tickets start stacked at dispense slot 0 and hidden. PlayPinball case 10
                    // reveals one per round and moves the stack.
                    _ticketGraphics                = new IGraphic[_data.Words.Count];
                    for (var i = 0; i < _data.Words.Count; ++i)
                    {
                        const string graphicName = "ticket";

                        var graphic                    = InitializeGraphic(graphicName);
                        // The highlight graphic is created with the ticket as its second argument
                        // and becomes the ticket's HighlightSprite, offset by
                        // TicketHighlightRegPoint.
                        var graphicHi                  = InitializeGraphic(graphicName + "_hi", graphic);

                        graphic.HighlightSprite        = graphicHi;
                        graphic.HighlightSprite.RegPoint = TicketHighlightRegPoint;

                        graphic.Location               = TicketDispenseLocations[0];
                        graphic.ZIndex                 = TicketZIndex;
                        graphic.Visible                = false;

                        _ticketGraphics[i]             = graphic;
                    }

                    // The syllables revealed during the walkthrough are hidden again so that each
                    // pinball round can reveal its own.
                    HideSmallSyllables();

                    var instructAudio1 = AudioManager.PlayInstruction(_instruct5Audio);
                    StateManager.WaitFor(instructAudio1);
                    break;
                case 9:
                {
                    // While instruct6 plays, AudioManager_AudioStarted highlights the plunger.
                    // When the letter name ends in this state, AudioManager_AudioStopped switches
                    // it to flashing.
                    var instructAudio2 = AudioManager.PlayInstruction(new AudioSequence(_instruct6Audio,
                                                                                        _letterNameAudio));
                    StateManager.WaitFor(instructAudio2);
                    // This is the first round's bumper animation, chosen by Words[0].Vowel because
                    // the cursor was reset in case 8.
                    _bumperAnimation = InitializeAnimation(string.Format("{0}Bumper", _data.Words[_currentSmallSyllableIndex].Vowel));
                    break;
                }
                // Make the plunger flash first
                case 10:
                    _plunger.StartFlashing();
                    var audio3 = AudioManager.Play(_instruct7Audio);
                    StateManager.WaitFor(audio3);

                    // This is the first round's goal animation. Later rounds get theirs from
                    // PlayPinball case 13.
                    _goalAnimation = InitializeAnimation(string.Format("{0}Goal", _data.Words[_currentSmallSyllableIndex].Vowel));
                    break;
                case 11:
                    // The state now idles in repeated interactions until PlungerPressed sends it
                    // to PlayPinballState.
                    _plunger.Enable();

                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This hides every syllable in the side list without disposing any of them.
        /// </summary>
        private void HideSmallSyllables()
        {
            for (var i = 0; i < _smallSyllables.Length; ++i)
            {
                _smallSyllables[i].Visible = false;
            }
        }

        /// <summary>
        /// The plunger's flashing and highlight are cleared, then the activity jumps to
        /// PlayPinballState, whose first step disables user input and interrupts any audio still
        /// playing.
        /// </summary>
        private void PlungerPressed(object sender, PressEventArgs args)
        {
            _plunger.StopFlashing();
            _plunger.Unhighlight();

            StateManager.GoToState(PlayPinballState);
        }

        /// <summary>
        /// Plays one round for the word at _currentSmallSyllableIndex. The round runs the bumper
        /// and goal animations, speaks the vowel, syllable and word, and dispenses a ticket. It
        /// then either re-arms the plunger for the next word or goes to the prize center after the
        /// last one.
        /// </summary>
        [State(PlayPinballState)]
        public void PlayPinball_State()
        {
            switch (StateManager.Interaction)
            {
                // Create stuff.
                case 0:
                    // User input is disabled and all audio interrupted, which stops any
                    // instruction still playing when the plunger was pressed.
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();

                    // The word's own vowel picks the sound effect names below. _vowelAudio, by
                    // contrast, is chosen by ConvertIntToVowel from the word's position.
                    _vowel = _data.Words[_currentSmallSyllableIndex].Vowel;

                    // Asset names are 1-based: word index 0 uses "targetword1" and "syllable1".
                    var targetWordGraphicName = string.Format("targetword{0}", _currentSmallSyllableIndex + 1);

                    _targetGraphic            = InitializeGraphic(targetWordGraphicName);

                    _bumperAudio              = InitializeAudio(string.Format("{0}BumperSfx", _vowel), AudioType.DynamicSfx);
                    _goalAudio                = InitializeAudio(string.Format("{0}GoalSfx", _vowel), AudioType.DynamicSfx);
                    _rewardSparkleAudio       = InitializeAudio("rewardSparkleSfx", AudioType.DynamicSfx);
                    _ballResetAudio           = InitializeAudio("ballResetSfx", AudioType.DynamicSfx);

                    _vowelAudio               = InitializeAudio(string.Format("RDS_{0}_esp", ConvertIntToVowel(_currentSmallSyllableIndex)), AudioType.DynamicAudio);
                    _syllableAudio            = InitializeAudio(string.Format("syllable{0}", _currentSmallSyllableIndex + 1), AudioType.DynamicAudio);
                    _wordAudio                = InitializeAudio(string.Format("targetword{0}", _currentSmallSyllableIndex + 1), AudioType.DynamicAudio);
                    _goodJobAudio             = InitializeAudio(string.Format("RDS_{0}_esp", RandomFactory.Next(9, 12)));

                    _ticketAudio              = InitializeAudio("ticketSfx", AudioType.DynamicSfx);

                    _targetWordText.SetText(_data.Words[_currentSmallSyllableIndex].TargetWord);
                    break;
                case 1:
                    // Both animations were loaded before this round, so they are rewound here
                    // before they are placed and played.
                    _bumperAnimation.Seek(0);
                    _goalAnimation.Seek(0);

                    _bumperAnimation.Location  = Point.Origin;
                    _bumperAnimation.ZIndex    = PinballAnimationZIndex;

                    _goalAnimation.Location    = Point.Origin;
                    _goalAnimation.ZIndex      = PinballAnimationZIndex;
                    _goalAnimation.Visible     = false;
                    break;
                // BumperAnim with BumperSfx.
                case 2:
                    // The static bumpers and the plunger are hidden while the bumper animation
                    // covers the machine. Case 11 shows them again.
                    _pinballBumpersGraphic.Visible= false;
                    _plunger.Visible = false;
                    // The state advances only after both the animation and its sound effect
                    // finish.
                    var pass1 = new WaitEvent[2];
                    pass1[0] = _bumperAnimation.Play();
                    pass1[1] = AudioManager.PlaySfx(_bumperAudio);
                    StateManager.WaitFor(pass1);
                    break;
                // GoalAnim with GoalSfx, hide the bumperAnim, show the goalAnim (when the bumper is done).
                case 3:
                    // The vowel clip is not awaited, so it plays over the goal animation and
                    // effect.
                    AudioManager.Play(_vowelAudio);
                    // The large text goes from the vowel here to the full syllable in case 4, then
                    // back to the target letter in case 13.
                    _targetSyllable.SetText(_data.Words[_currentSmallSyllableIndex].Vowel);
                    _goalAnimation.Visible = true;
                    _bumperAnimation.Visible = false;

                    var pass2 = new WaitEvent[2];
                    pass2[0] = _goalAnimation.Play();
                    pass2[1] = AudioManager.PlaySfx(_goalAudio);
                    StateManager.WaitFor(pass2);
                    break;
                // Play and wait for syllableX.
                case 4:
                    _targetSyllable.SetText(_data.Words[_currentSmallSyllableIndex].Syllable);
                    var syllAudio = AudioManager.Play(_syllableAudio);
                    StateManager.WaitFor(syllAudio);
                    break;
                // RewardSparkleAnim with RewardSparkleSfx, dispose the bumperAnim, show the smallSyllable.
                case 5:
                    // The bumper animation is disposed once its round is done. Case 10 loads the
                    // next word's animation into the same field.
                    _bumperAnimation.Dispose();
                    // The side list reveals the syllable just earned.
                    _smallSyllables[_currentSmallSyllableIndex].Visible = true;

                    _rewardSparkleAnimation.Seek(0);

                    _rewardSparkleAnimation.Location   = Point.Origin;
                    _rewardSparkleAnimation.ZIndex     = PinballAnimationZIndex;
                    _rewardSparkleAnimation.Visible    = true;

                    var pass3 = new WaitEvent[2];
                    pass3[0] = _rewardSparkleAnimation.Play();
                    pass3[1] = AudioManager.PlaySfx(_rewardSparkleAudio);
                    StateManager.WaitFor(pass3);
                    break;
                // Pause for 750ms.
                case 6:
                {
                    var delayAudio = Delay(750);
                    StateManager.WaitFor(delayAudio);
                    break;
                }
                // Show the word target graphic, show the WordTargetWord.
                case 7:
                    // The large text is hidden while the whole word is shown with its syllable
                    // highlighted in red.
                    _targetSyllable.Visible = false;

                    _targetWordText.HighlightText(_data.Words[_currentSmallSyllableIndex].Syllable, 1);
                    _targetWordText.Visible = true;

                    // The word's graphic is placed at the syllable layer. Case 13 disposes it
                    // after the round.
                    _targetGraphic.Location = Point.Origin;
                    _targetGraphic.ZIndex   = SyllableZIndex;
                    
                    var wordAudio = AudioManager.Play(_wordAudio);
                    StateManager.WaitFor(wordAudio);
                    
                    break;
                // RewardSparkleAnim with RewardSparkleSfx
                case 8:
                    _rewardSparkleAnimation.Seek(0);

                    var pass4= new WaitEvent[2];
                    pass4[0] = _rewardSparkleAnimation.Play();
                    pass4[1] = AudioManager.PlaySfx(_rewardSparkleAudio);
                    StateManager.WaitFor(pass4);
                    break;
                 // Show ballResetAnim, play BallResetSfx
                case 9:
                    // The shared ball-reset animation is rewound because it plays once per round.
                    _ballResetAnimation.Seek(0);

                    _ballResetAnimation.Location = Point.Origin;
                    _ballResetAnimation.ZIndex   = PinballAnimationZIndex;
                    _ballResetAnimation.Visible  = true;

                    var pass5 = new WaitEvent[2];
                    pass5[0] = _ballResetAnimation.Play();
                    pass5[1] = AudioManager.PlaySfx(_ballResetAudio);
                    StateManager.WaitFor(pass5);
                    break;
                // Show the new ticket, move the tickets.
                case 10:
                    // With 3 words this is true only when the index is 2.
                    _onLastVowel                 = _currentSmallSyllableIndex == _data.Words.Count - 1;

                    if (!_onLastVowel)
                    {
                        // The next word's bumper animation is preloaded. This is skipped on the
                        // last word because Words[index + 1] would be out of range.
                        _bumperAnimation             = InitializeAnimation(string.Format("{0}Bumper", _data.Words[_currentSmallSyllableIndex + 1].Vowel));
                    }

                    // The new ticket appears at slot 0, and the loop then pushes every earned
                    // ticket up one slot; see TicketDispenseLocations for a worked example.
                    _ticketGraphics[_currentSmallSyllableIndex].Visible = true;
                    for (var i = 0; i < _currentSmallSyllableIndex + 1; ++i)
                    {
                        // Ticket i goes to slot index+1-i. On round 0 the only ticket moves from
                        // slot 0 to slot 1.
                        var destination = TicketDispenseLocations[_currentSmallSyllableIndex + 1 - i];
                        var wEvent = _ticketGraphics[i].MoveTo(destination, 500, EaseType.SineOut);
                        StateManager.WaitFor(wEvent);
                    }
                    var ticketAudio = AudioManager.PlaySfx(_ticketAudio);
                    StateManager.WaitFor(ticketAudio);

                    break;
                // Show the plunger
                case 11:
                    // The machine graphics hidden in case 2 are restored, and the one-shot
                    // animations are hidden.
                    _pinballBumpersGraphic.Visible = true;
                    _plunger.Visible               = true;

                    _ballResetAnimation.Visible    = false;
                    _rewardSparkleAnimation.Visible = false;

                    break;
                // Dispose of the goalAnim, play instruct8 the first time ever
                case 12:
                    // The goal animation is disposed here. Case 13 loads the next word's animation
                    // into the same field.
                    _goalAnimation.Dispose();

                    // The extra instruction plays after the first round of a first-ever run only.
                    if (IsFirstTimeEver && !_hasPlayedInstruct8)
                    {
                        _hasPlayedInstruct8 = true;
                        var instruct8 = AudioManager.Play(_instruct8Audio);
                        StateManager.WaitFor(instruct8);
                    }
                    break;
                // Restore the target syllable, dispose of the TargetWordGraphic
                case 13:
                    // The large text and the word swap back, and this round's target graphic is
                    // released. Case 0 of the next round creates a new one.
                    _targetSyllable.SetText(_data.TargetLetter);
                    _targetSyllable.Visible = true;
                    _targetWordText.Visible = false;

                    _targetGraphic.Dispose();

                    if (!_onLastVowel)
                    {
                        // The next word's goal animation is preloaded, with the same last-word
                        // guard as case 10.
                        _goalAnimation = InitializeAnimation(string.Format("{0}Goal", _data.Words[_currentSmallSyllableIndex+1].Vowel));
                    }

                    break;
                 // The cursor advances here. With 3 words, after the third round it becomes 3 and
                 // the activity goes to the prize center; otherwise a good-job clip is played and
                 // awaited.
                 case 14:
                    // Replay
                    if (++_currentSmallSyllableIndex >= _data.Words.Count)
                    {
                        StateManager.GoToState(PrizeCenterState);
                    }
                    else
                    {
                        var goodJobway = AudioManager.Play(_goodJobAudio);
                        StateManager.WaitFor(goodJobway);
                    }
                    break;
                case 15:
                    // instruct12 is played as an instruction the first time. On later rounds it is
                    // only registered as the last instruction, without being played.
                    if (!_hasPlayedInstruct12)
                    {
                        _hasPlayedInstruct12              = true;
                        AudioManager.PlayInstruction(_instruct12Audio);
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(_instruct12Audio);
                    }
                    // The plunger flashes, and case 16 re-enables input. The next press restarts
                    // this state at case 0 with the advanced cursor.
                    _plunger.StartFlashing();
                    break;
                case 16:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This state handles the prize center.
        /// </summary>
        [State(PrizeCenterState)]
        public void PrizeCenter_State()
        {
            // This state tears down the pinball screen, builds one prize box per word, makes the
            // earned tickets draggable along the bottom, and gives the instruction.
            switch (StateManager.Interaction)
            {
                // Disable user input, create instruct 13 and 14 audios
                case 0:
                    DisableUserInput(true);

                    _instruct13Audio  = InitializeAudio("RDS_13_esp");
                    _instruct14Audio  = InitializeAudio("RDS_14_esp");
                    break;

                // Play Instruction 13.
                case 1:
                {
                    var audio = AudioManager.Play(_instruct13Audio);
                    StateManager.WaitFor(audio);
                    break;
                }
                // Create initial prizes and graphics
                case 2:
                {
                    // The pinball sprites are disposed before the prize screen is built. The
                    // tickets are kept because they become the draggable tokens.
                    CleanupPinballMachine();

                    // Box positions come from the data provider for this dataset and must have at
                    // least Words.Count entries.
                    _prizeBoxLocations            = _dataProvider.GetPrizeBoxLocations(DataSet);

                    _prizeCenterBackgroundGraphic = InitializeGraphic("prize_center_background");

                    // The fifteen names are shuffled and box i takes name i, so the boxes get
                    // distinct random prizes as long as there are at most fifteen words.
                    _prizeStrings                 = new string[15];
                    for (var i = 0; i < 15; ++i)
                    {
                        _prizeStrings[i]          = string.Format("prize{0}", i + 1);
                    }

                    _prizeStrings.Shuffle(RandomFactory);

                    // Box i is built from Words[i], so its index matches the word's position,
                    // which OpenPrizeBox uses to pick the vowel and syllable audio.
                    _prizeBoxes = new ReboteDeSilabasPrizeBox[_data.Words.Count];
                    for (var i = 0; i < _prizeBoxes.Length; ++i)
                    {
                        _prizeBoxes[i] = new ReboteDeSilabasPrizeBox(this)
                                            {
                                                Location     = _prizeBoxLocations[i],
                                                Prize        = InitializeGraphic(_prizeStrings[i]),
                                                Vowel        = InitializeText(_data.Words[i].Vowel),
                                                Syllable     = InitializeText(_data.Words[i].Syllable)
                                            };

                        // The loop runs once per word, which is also the ticket count, so every
                        // ticket gets the three drag handlers and is enabled.
                        _ticketGraphics[i].PressBegan   += TicketPressBegan;
                        _ticketGraphics[i].PressMoved   += TicketPressMoved;
                        _ticketGraphics[i].PressEnded   += TicketPressEnded;
                        _ticketGraphics[i].Dragging.IsEnabled = true;
                        _ticketGraphics[i].Enable();
                    }

                    // The tickets are spread along y 505 between x 0 and x 800, replacing their
                    // pinball stack positions.
                    _ticketGraphics.EvenlyDistribute(new Point(0, 505), new Point(800, 505));

                    break;
                }
                // Position stuff
                case 3:
                    _prizeCenterBackgroundGraphic.Location = Point.Origin;

                    for (var i = 0; i < _prizeBoxes.Length; ++i)
                    {
                        _prizeBoxes[i].Location            = _prizeBoxLocations[i];
                    }

                    // The counters are reset before any drop can occur.
                    _chosenPrizeBoxIndex   = 0;
                    _numberOfPrizesChosen  = 0;
                    break;
                // Instructions
                case 4:
                {
                    // When instruct14 starts, the audio handlers highlight the visible tickets,
                    // and when it stops they switch them to flashing.
                    var instructAudio = AudioManager.PlayInstruction(_instruct14Audio);
                    StateManager.WaitFor(instructAudio);
                    break;
                }
                case 5:
                    StateManager.GoToState(PrizeSelectionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The pinball-screen sprites are disposed. The bumper and goal animations and the target
        /// graphic were already disposed at the end of the last round, and _ticketGraphics is left
        /// intact.
        /// </summary>
        private void CleanupPinballMachine()
        {
            _backgroundGraphic.Dispose();
            _pinballBackgroundGraphic.Dispose();
            _pinballFrameGraphic.Dispose();
            _pinballBumpersGraphic.Dispose();
            _plunger.Dispose();
            _iconLightsGraphic.Dispose();
            _rewardSparkleAnimation.Dispose();
            _ballResetAnimation.Dispose();
            _targetSyllable.Dispose();
            _targetWordText.Dispose();

            for (var i = 0; i < _smallSyllables.Length; ++i)
            {
                _smallSyllables[i].Dispose();
            }
        }

        /// <summary>
        /// The drag start clears ticket cues, remembers where the ticket was and lifts it above
        /// every layer.
        /// </summary>
        private void TicketPressBegan(object sender, PressEventArgs args)
        {
            var graphic = sender as IGraphic;
            if (graphic == null)
            {
                return;
            }

            for (var i = 0; i < _ticketGraphics.Length; i++)
            {
                _ticketGraphics[i].StopFlashing();
                _ticketGraphics[i].Unhighlight();
            }

            // TicketPressEnded reads this saved location to slide a missed ticket back, so a press
            // must begin before it ends.
            graphic.Vars["location"] = graphic.Location;
            graphic.ZIndex = 100;

            // In PrizeSelectionState this clip's start also clears ticket highlights through
            // AudioManager_AudioStarted.
            AudioManager.Play(_letterSoundAudio);
        }

        /// <summary>
        /// While dragging, each box is highlighted if it overlaps the ticket. Overlapping boxes can
        /// be lit together.
        /// </summary>
        private void TicketPressMoved(object sender, PressEventArgs args)
        {
            var graphic = sender as IGraphic;
            if (graphic == null)
            {
                return;
            }

            for (var i = 0; i < _prizeBoxes.Length; i++)
            {
                if (_prizeBoxes[i].IsCollidingWithTicket(graphic))
                {
                    _prizeBoxes[i].Highlight();
                }
                else
                {
                    _prizeBoxes[i].Unhighlight();
                }
            }
        }

        /// <summary>
        /// On release, the first colliding box in index order takes the ticket. The ticket is
        /// hidden, which also keeps later highlighting and flashing off it, and the activity opens
        /// that box.
        /// </summary>
        private void TicketPressEnded(object sender, PressEventArgs args)
        {
            var graphic = sender as IGraphic;
            if (graphic == null)
            {
                return;
            }

            for (var i = 0; i < _prizeBoxes.Length; i++)
            {
                if (!_prizeBoxes[i].IsCollidingWithTicket(graphic))
                {
                    continue;
                }

                _chosenPrizeBoxIndex = i;
                _prizeBoxes[i].Unhighlight();
                graphic.Visible = false;
                StateManager.GoToState(OpenPrizeBoxState);
                return;
            }

            // On a miss, the ticket drops back to the ticket layer and slides to where the drag
            // started.
            graphic.ZIndex = 1;
            graphic.MoveTo((Point)graphic.Vars["location"], 500, EaseType.QuarticOut);
        }

        /// <summary>
        /// The activity re-enters this state after every opened box. Case 0 ends the game once the
        /// drop count reaches Words.Count; otherwise case 1 enables input and the state waits for a
        /// drop.
        /// </summary>
        [State(PrizeSelectionState)]
        public void PrizeSelection_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_numberOfPrizesChosen >= _data.Words.Count)
                    {
                        StateManager.GoToState(WrapUpState);
                    }
                    break;
                case 1:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This state opens the chosen box: it speaks the vowel, swaps the vowel for the syllable
        /// while the lid plays, speaks the syllable, and then returns to prize selection.
        /// </summary>
        [State(OpenPrizeBoxState)]
        public void OpenPrizeBox_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    // The audio is picked by the box index, which equals the word index. Box 0
                    // loads "syllable1" and the vowel ConvertIntToVowel gives for position 0.
                    _vowelAudio       = InitializeAudio(string.Format("RDS_{0}_esp", ConvertIntToVowel(_chosenPrizeBoxIndex)), AudioType.DynamicAudio);
                    _syllableAudio    = InitializeAudio(string.Format("syllable{0}", _chosenPrizeBoxIndex + 1), AudioType.DynamicAudio);
                    _congratsAudio    = InitializeAudio(string.Format("RDS_{0}_esp", RandomFactory.Next(16, 19)));
                    _instruct19Audio  = InitializeAudio("RDS_19_esp");
                    _openBoxSfx       = InitializeAudio("openBoxSfx", AudioType.DynamicSfx);
                    break;
                // Play vowel audio
                case 1:
                {
                    // The count is incremented before case 5 and PrizeSelection test it, so both
                    // include this box.
                    _numberOfPrizesChosen++;

                    var laPlaySave = AudioManager.Play(_vowelAudio);
                    StateManager.WaitFor(laPlaySave);
                    break;
                }
                // Show syllable, open box, play box sfx
                case 2:
                    // The box's vowel text is hidden and its syllable shown as the lid animation
                    // and sound play together.
                    _prizeBoxes[_chosenPrizeBoxIndex].Vowel.Visible      = false;
                    _prizeBoxes[_chosenPrizeBoxIndex].Syllable.Visible   = true;

                    var pass = new WaitEvent[2];
                    pass[0] = _prizeBoxes[_chosenPrizeBoxIndex].Lid.Play();
                    pass[1] = AudioManager.PlaySfx(_openBoxSfx);
                    StateManager.WaitFor(pass);
                    
                    break;
                // Play syllable audio
                case 3:
                {
                    var audio   = AudioManager.Play(_syllableAudio);
                    StateManager.WaitFor(audio);
                    break;
                }
                // Play congrats audio if not yet played
                case 4:
                    // Only the first opened box in the activity gets the congratulation clip.
                    if (!_hasPlayedCongrats)
                    {
                        _hasPlayedCongrats = true;
                        var audio = AudioManager.Play(_congratsAudio);
                        StateManager.WaitFor(audio);
                    }
                    break;
                // Play instruct19 audio
                case 5:
                    // The prompt plays only while tickets remain. With 5 words, after the fifth
                    // drop the count is 5 and it is skipped.
                    if (_numberOfPrizesChosen < _data.Words.Count)
                    {
                        AudioManager.PlayInstruction(_instruct19Audio);
                    }
                    break;
                case 6:
                    StateManager.GoToState(PrizeSelectionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This state ends the activity: it gives the closing instructions, hides the nav bar, and
        /// leaves input enabled.
        /// </summary>
        [State(WrapUpState)]
        public void WrapUp_State()
        {
            switch (StateManager.Interaction)
            {
                // Create instruct20-21 audios
                case 0:
                    DisableUserInput(true);

                    _instruct20Audio  = InitializeAudio("RDS_20_esp");
                    _instruct21Audio  = InitializeAudio("RDS_21_esp");
                    break;
                // Play instruct 20
                case 1:
                {
                    var audio = AudioManager.PlayInstruction(_instruct20Audio);
                    StateManager.WaitFor(audio);
                    break;
                }
                // Disable forward, hide nav bar, play instruct 21
                case 2:
                    // The Forward button is disabled and the nav bar hidden before the last
                    // instruction. The audio handlers highlight and unhighlight Forward around
                    // that clip.
                    NavBar.EnableButton(NavBarButton.Forward, false);
                    NavBar.LegacyShow(false, false);
                    var lastInst = AudioManager.PlayInstruction(_instruct21Audio);
                    StateManager.WaitFor(lastInst);
                    break;
                case 3:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Visual cues are tied to when specific clips begin. Each clip is matched by reference, so
        /// a field still null for an audio never created simply fails to match.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Highlight the plunger
            if (e.Audio == _instruct6Audio)
            {
                _plunger.StopFlashing();
                _plunger.Highlight();
            }

            // Highlight the visible prize stubs/tickets
            else if (e.Audio == _instruct14Audio || e.Audio == _instruct19Audio)
            {
                // When a ticket prompt starts, all ticket cues are cleared and only tickets still
                // visible, meaning not yet dropped on a box, are highlighted.
                for (var i = 0; i < _ticketGraphics.Length; ++i)
                {
                    _ticketGraphics[i].StopFlashing();
                    _ticketGraphics[i].Unhighlight();

                    if (_ticketGraphics[i].Visible)
                    {
                        _ticketGraphics[i].Highlight();
                    }
                }
            }
            else if (e.Audio == _letterSoundAudio && StateManager.State == PrizeSelectionState)
            {
                // The state check keeps this branch out of the introduction, where the same letter
                // sound plays before _ticketGraphics exists.
                for (var i = 0; i < _ticketGraphics.Length; ++i)
                {
                    _ticketGraphics[i].StopFlashing();
                    _ticketGraphics[i].Unhighlight();
                }
            }

            // Highlight the forward button
            else if (e.Audio == _instruct21Audio)
            {
                NavBar.Highlight(NavBarButton.Forward);
            }
        }

        /// <summary>
        /// When a clip ends, the handler turns the highlight it started into flashing or removes
        /// it.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Unhighlight the plunger and start flashing it
            if (e.Audio == _letterNameAudio && StateManager.State == EndIntroductionState)
            {
                // The letter name also ends the Introduction sequence, so the state check limits
                // this to the instruct6 sequence in EndIntroduction.
                if (_plunger != null)
                {
                    _plunger.Unhighlight();
                    _plunger.StartFlashing();
                }
            }

            // Start flashing the visible prize stubs/tickets
            else if (e.Audio == _instruct14Audio || e.Audio == _instruct19Audio)
            {
                // Once a ticket prompt ends, the visible tickets switch from a steady highlight to
                // flashing, which TicketPressBegan clears on the next drag.
                for (var i = 0; i < _ticketGraphics.Length; ++i)
                {
                    _ticketGraphics[i].StopFlashing();
                    _ticketGraphics[i].Unhighlight();

                    if (_ticketGraphics[i].Visible)
                    {
                        _ticketGraphics[i].StartFlashing();
                    }
                }
            }

            // Stop highlighting the forward button
            else if (e.Audio == _instruct21Audio)
            {
                // The Forward highlight set when instruct21 started is removed when the clip ends.
                NavBar.Unhighlight(NavBarButton.Forward);
            }
        }
    }
}
