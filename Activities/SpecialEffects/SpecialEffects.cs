/*
 * Drives a cause-and-effect reading activity as numbered states that a state manager steps through
 * one interaction at a time. State numbers are grouped by hundreds: 101 is the shared splash,
 * 301–320 belong to the third-grade path, and 401–411 belong to the fourth- and fifth-grade path.
 * The splash state loads shared art and sound effects, plays the splash video, and disposes of it.
 * It then reads DataSet to jump to the first state of the matching path, or throws. Fields marked
 * _3 and _4 belong to the two paths, and the protected Test_ accessors expose private fields and
 * tables to derived classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SpecialEffects
{
    /// <summary>
    ///     This activity requires the reader to identify the effect in a cause/effect passage,
    ///     then the cause and the signal word.
    /// </summary>
    [ActivityVisibilityAttribute(ReleaseLevel.Level4, ReleaseVisibility.GoldenMaster)]
    public partial class SpecialEffects : Activity
    {
        #region Constants

        #region Shared between states 3 and 4
        /// <summary>
        /// These two constants are 400 apart. The splash state gives BACKGROUND_Z (-200) to the
        /// background copy and FADE_COVER_Z (200) to the fade copy of the same art, so the two
        /// copies sit at opposite ends of that z range.
        /// </summary>
        private const int BACKGROUND_Z = -200;
        private const int FADE_COVER_Z = 200;

        /// <summary>
        /// FADE_TIME is a float and FADE_DELAY is an int even though both hold 500, so they are not
        /// interchangeable where a method expects one type or the other.
        /// </summary>
        private const float FADE_TIME = 500f;
        private const int FADE_DELAY = 500;
        #endregion Shared between states 3 and 4

        #region Timeout
        /// <summary>
        /// The four timeout lengths step up from 5000 to 10000 (double), to 20000 (double again),
        /// and to 30000 (one and a half times). Changing one does not rescale the others.
        /// </summary>
        private const int TINY_TIMEOUT = 5000;
        private const int SHORT_TIMEOUT = 10000;
        private const int MEDIUM_TIMEOUT = 20000;
        private const int LONG_TIMEOUT = 30000;
        #endregion Timeout

        #region Data Set Indices
        /// <summary>
        /// These values are matched against DataSet in SharedSplashState. A value of 1 starts the
        /// third-grade path at 301, 2 or 3 starts the shared fourth/fifth path at 401, and any
        /// other value, such as 0 or 4, throws ArgumentException there.
        /// </summary>
        private const int THIRD_GRADE_DATA_SET = 1;
        private const int FOURTH_GRADE_DATA_SET = 2;
        private const int FIFTH_GRADE_DATA_SET = 3;
        #endregion Data Set Indices

        #region Skills
        /// <summary>
        /// There are three skill keys, one each for effect, cause and signal word. These strings
        /// are plain text with no compile-time link to any dictionary key, so a typo in one only
        /// shows up as a mismatch at run time.
        /// </summary>
        private const string EFFECT_SKILL_NAME = "identify_effect";
        private const string CAUSE_SKILL_NAME = "identify_cause";
        private const string SIGNAL_SKILL_NAME = "identify_signal_word";
        #endregion Skills

        #endregion Constants

        #region Fonts {Accessibility}
        /// <summary>
        /// This is a const of an enum type, so its value is fixed at compile time and cannot be
        /// switched per reader at run time without changing the code.
        /// </summary>
        private const FontFamily CLEAN_FONT = FontFamily.OpenDyslexic;
        #endregion Fonts

        #region Shared Member Variables (both states 3 and 4)
        #region Sprites
        /// <summary>
        /// These three sprites are shared by both paths. They are created in case 0 of the splash
        /// state and positioned in case 1, so they are null before the splash state's first
        /// interaction has run.
        /// </summary>
        private IVideo _splashVideo;
        private IGraphic _backgroundGraphic;
        private IGraphic _fadeGraphic;

        #region Audio Sprites
        private IAudio _clickSfx;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        /// <summary>
        /// Only the array itself is readonly. Its three slots start as null and can be reassigned
        /// later, while the field always points at this same three-element array.
        /// </summary>
        private readonly IAudio[] _randomPositives = new IAudio[3];
        #endregion Audio Sprites
        #endregion Sprites

        /// <summary>
        /// State ids are protected so derived classes can refer to them. The hundreds digit marks
        /// the group: 1xx is shared, 3xx is third grade, and 4xx is fourth/fifth grade. A new state
        /// must take a number that is not used in any group.
        /// </summary>
        protected const int SHARED_SPLASH_STATE = 101;
        #endregion Shared Member Variables (both states 3 and 4)

        #region Color Variables {Accessibility}
        /// <summary>
        /// The color is built from four fractional components. Because it is static readonly rather
        /// than const, it is created once per type when the class is first used.
        /// </summary>
        private static readonly Color TEXT_HIGHLIGHT_COLOR = new Color(0.908, 0.808, 0.000, 1.0);
        #endregion Color Variables

        #region Accessibility

        #endregion Accessibility

        #region State 3 Variables

        #region Constants

        #region Text Intro Screen
        /// <summary>
        /// The opening clause matches TEXT_AFTER_3 word for word. Only the underscore run is
        /// replaced by the effect clause, so editing the shared opening in one constant means
        /// editing it in the other.
        /// </summary>
        private const string TEXT_BEFORE_3 = "Because David kicked a soccer ball through the open cafeteria window, ________________________";
        /// <summary>
        /// The third-grade states are numbered one after another from 301 (INTRO_1_STATE_3) to 320
        /// (OUTRO_STATE_3), with the intro, signal, practice, swap and question groups laid out in
        /// that order.
        /// </summary>
        protected const int INTRO_1_STATE_3 = 301;

        /// <summary>
        /// This is the finished form of TEXT_BEFORE_3. The three literals are joined with no
        /// separator, so the trailing space inside each piece is what keeps the words apart.
        /// </summary>
        private const string TEXT_AFTER_3 = "Because David kicked a soccer ball " +
                                            "through the open cafeteria window, " +
                                            "the soccer ball landed in my pizza!";
        protected const int INTRO_2_STATE_3 = 302;

        protected const int EXPLAIN_INTRO_STATE_3 = 303;

        protected const int INTRO_3_STATE_3 = 304;
        protected const int INTRO_4_STATE_3 = 305;

        protected const int INTRO_CLEAN_STATE_3 = 306;

        /// <summary>
        /// FLY_TIME_3 and FLY_TIME_4 are separate constants that both hold 500, so the two paths
        /// can be timed on their own.
        /// </summary>
        private const int FLY_TIME_3 = 500;
        #endregion Text Intro Screen

        #region Signal Practice Screen
        protected const int SIGNAL_SETUP_STATE_3 = 307;
        protected const int CLEAN_SIGNAL_STATE_3 = 308;
        #endregion Signal Practice Screen

        #region Car Window Screen

        /// <summary>
        /// This string equals the two entries of CAR_WINDOW_TEXT_PARTS_3 joined by a single space:
        /// "The car window was open," + " " + "so Abe's backpack got wet from the rain." Editing
        /// one copy means editing the other.
        /// </summary>
        private const string CAR_WINDOW_TEXT_3 = "The car window was open, " +
                                               "so Abe's backpack got wet from the rain.";
        #endregion Car Window Screen

        #region Practice 1 (Double) Screen
        protected const int PRACTICE_1_EFFECT_STATE_3 = 309;
        protected const int PRACTICE_1_CAUSE_STATE_3 = 310;
        protected const int PRACTICE_1_SIGNAL_STATE_3 = 311;
        protected const int PRACTICE_1_CLEAN_STATE_3 = 312;
        #endregion Practice 1 Screen

        #region Swap Screen
        protected const int SWAP_1_STATE_3 = 313;
        protected const int SWAP_2_STATE_3 = 314;

        /// <summary>
        /// This string equals the two SWAPPABLE_STRINGS_BEFORE_3 entries joined by a single space.
        /// It holds the same two facts as CAR_WINDOW_TEXT_3, but puts the effect clause first and
        /// uses "since" instead of "so".
        /// </summary>
        private const string CAR_WINDOW_SWAPPED_TEXT_3 = "Abe's backpack got wet " +
                                                       "from the rain, since the car window was open.";
        protected const int SWAP_3_STATE_3 = 315;
        protected const int SWAP_CLEAN_STATE_3 = 316;
        #endregion Swap Screen

        #region Passage & Question Screen
        /// <summary>
        /// The passage has three sentences. The third one holds both the cause and the effect after
        /// the signal word "Because", and it is the only place where the three SELECTABLES_*_3
        /// answers below appear.
        /// </summary>
        private const string PASSAGE_3 = "I went to the carnival with my family. " +
                                       "While I was there, I played a game where I had to knock over the bottles. " +
                                       "Because I won the carnival game, I got a free goldfish!";

        /// <summary>
        /// Inside PASSAGE_3 the cause is followed by a comma and the effect starts with a lowercase
        /// "I", while these answer strings end in a period. They therefore do not occur verbatim in
        /// the passage. Both also appear in SELECTABLES_3, at index 2 (cause) and index 6 (effect).
        /// </summary>
        private const string SELECTABLES_CAUSE_3 = "I won the carnival game.";
        private const string SELECTABLES_EFFECT_3 = "I got a free goldfish!";
        private const string SELECTABLES_SIGNALS_CORRECT_3 = "Because";

        protected const int QUESTION_EFFECT_STATE_3 = 317;
        protected const int QUESTION_CAUSE_STATE_3 = 318;
        protected const int QUESTION_SIGNAL_STATE_3 = 319;
        protected const int OUTRO_STATE_3 = 320;
        #endregion Passage & Question Screen
        #endregion Constants

        #region Text {Accessibility}
        /// <summary>
        /// This array has four entries, which matches the four-slot sprite arrays of this path.
        /// Each SIGNAL_TEXTS_AFTER_3 entry is the label at the same index rewritten as a lowercase
        /// clause led by a signal word. For example, "The cafeteria window was open." becomes
        /// "because the cafeteria window was open." SIGNAL_TEXTS_BEFORE_3 and
        /// CAR_WINDOW_TEXT_PARTS_3 follow the same index pattern.
        /// </summary>
        private static readonly string[] SOCCER_LABELS_3 =
        {
            "The cafeteria window was open.",
            "I was pouring milk into my glass while I was sitting at a table",
            "David kicked a soccer ball.",
            "The soccer ball landed in my pizza."
        };

        // INCOMPLETE SENTENCE PARTS
        private static readonly string[] SIGNAL_TEXTS_AFTER_3 =
        {
            "because the cafeteria window was open.",
            "since I was pouring milk into my glass while I was sitting at a table.",
            "since David kicked a soccer ball.",
            "since the soccer ball landed in my pizza."
        };

        // INCOMPLETE SENTENCE PARTS
        private static readonly string[] SIGNAL_TEXTS_BEFORE_3 =
        {
            "Because",
            "Since",
            "Because",
            "Since"
        };

        // COMPLETE SENTENCE: These are the sentences before the swap, and after the first swap.
        private static readonly string[] CAR_WINDOW_TEXT_PARTS_3 =
        {
            "The car window was open,",
            "so Abe's backpack got wet from the rain."
        };
        #endregion Text {Accessibility}

        #region Intro

        /// <summary>
        /// Each Test_ property returns the private field it wraps, so a derived class sees the same
        /// object, or null if the sprite has not been created yet.
        /// </summary>
        protected Imagine.Interface.Sprites.IButtonSprite Test_clickHereButton_3
        {
            get { return _clickHereButton_3; }
        }

        protected Imagine.Interface.Sprites.IButtonSprite Test_causeLabelGraphic_3
        {
            get { return _causeLabelGraphic_3; }
        }

        protected Imagine.Interface.Sprites.IButtonSprite Test_effectLabelGraphic_3
        {
            get { return _effectLabelGraphic_3; }
        }

        /// <summary>
        /// The arrays are returned directly rather than copied, so a caller that writes into an
        /// element changes the sprite array this class holds.
        /// </summary>
        protected Imagine.Interface.Sprites.IGraphic[] Test_soccerBalls_3
        {
            get { return _soccerBalls_3; }
        }

        protected Imagine.Interface.Sprites.IGraphic[] Test_soccerPlates_3
        {
            get { return _soccerPlates_3; }
        }

        protected Imagine.Interface.Sprites.IGraphic Test_textBackdropGraphic_3
        {
            get { return _textBackdropGraphic_3; }
        }

        #region Sprites
        /// <summary>
        /// This path's intro sprites. They start as null until something creates them.
        /// </summary>
        private IButtonSprite _clickHereButton_3;
        private IGraphic _textBackdropGraphic_3;
        private IAnimation _comic1Animation_3;
        private IText _causeEffectText_3;

        /// <summary>
        /// These four arrays each have four slots, matching the four entries of SOCCER_LABELS_3 and
        /// the two SIGNAL_TEXTS_*_3 arrays. The readonly modifier fixes their length at four, but
        /// not their contents.
        /// </summary>
        private readonly IGraphic[] _soccerBalls_3 = new IGraphic[4];
        private readonly IGraphic[] _soccerPlates_3 = new IGraphic[4];
        private readonly IText[] _soccerLabels_3 = new IText[4];
        private readonly IText[] _signalTexts_3 = new IText[4];

        #region Audio Sprites
        private IAudio _causeSoccerAudio_3;
        private IAudio _clickHereAudio_3;
        private IAnimation _comic2Animation_3;
        private IAudio _effectSoccerAudio_3;
        #endregion Audio Sprites
        #endregion Sprites

        #region Accessibility
        #endregion Accessibility
        #endregion Intro

        #region Signal Practice

        #region Sprites
        /// <summary>
        /// The cause and effect labels are button sprites rather than plain graphics, and they are
        /// exposed through Test_causeLabelGraphic_3 and Test_effectLabelGraphic_3.
        /// </summary>
        private IButtonSprite _causeLabelGraphic_3;
        private IButtonSprite _effectLabelGraphic_3;

        #region Focal Videos
        private IVideo _explainIntroVideo_3;
        #endregion Focal Video

        #region Audio Sprites
        private IAudio _explainCauseAudio_3;
        private IAudio _clickCauseAudio_3;
        private IAudio _explainEffectAudio_3;
        private IAudio _clickEffectAudio_3;


        /// <summary>
        /// This array holds three instruction audio slots, while the soccer label and sentence
        /// arrays of this path hold four, so the two cannot share a 0–3 loop index.
        /// </summary>
        private readonly IAudio[] _signalInstructAudios_3 = new IAudio[3];
        #endregion Audio Sprites
        #endregion Sprites

        #region Accessibility
        #endregion Accessibility
        #endregion Signal Practice

        #region Car Window

        #region Sprites
        private IText _signalTextHeader_3;
        /// <summary>
        /// There are four sentence audio slots, the same count as SOCCER_LABELS_3.
        /// </summary>
        private readonly IAudio[] _soccerSentences_3 = new IAudio[4];

        #region Audio Sprites
        private IAudio _nowYouTryAudio_3;
        private IAudio _dragEffectAudio_3;
        private IAudio _carBackpackPassageAudio_3;
        private IAudio _areYouSureAudio_3;
        private IAudio _yesEffectIsAudio_3;
        private IAudio _backpackWetAudio_3;
        private IAudio _tryEffectAgainAudio_3;
        private IAudio _dragEffectTimeoutAudio_3;
        private IAudio _selectEffectTimeoutAudio_3;

        #endregion Audio Sprites
        #endregion Sprites
        #endregion Car Window

        #region Practice 1

        #region Sprites
        /// <summary>
        /// Box and DraggableBox are referred to as SpecialEffects.Box in the Test_ properties, so
        /// they are nested types of this class.
        /// </summary>
        private Box _causeBox_3;
        private Box _effectBox_3;
        private DraggableBox _draggable_3;
        private IGraphic _carPictureGraphic_3;
        private IGraphic _backpackPictureGraphic_3;
        private ISelectableText _selectCauseEffectText_3;
        
        #region Audio Sprites
        private IAudio _dragCauseAudio_3;
        private IAudio _yesCauseIsAudio_3;
        private IAudio _carWindowOpenAudio_3;
        private IAudio _tryCauseAgainAudio_3;
        private IAudio _dragCauseTimeoutAudio_3;
        private IAudio _selectCauseTimeoutAudio_3;

        private IAudio _clickSignalAudio_3;
        private IAudio _yesSignalIsSoAudio_3;
        private IAudio _trySignalAgainAudio_3;
        private IAudio _clickSignalTimeoutAudio_3;
        #endregion Audio Sprites
        #endregion Sprites

        #region Accessibility
        /// <summary>
        /// This counter is separate from _signalAttempts_3, so the two signal-word counts can be
        /// changed independently.
        /// </summary>
        private int _signalWordAttempts_3;

        /// <summary>
        /// The attempt counters are ints that start at 0. These getters only read them.
        /// </summary>
        protected int Test_effectAttempts_3
        {
            get { return _effectAttempts_3; }
        }
        protected int Test_causeAttempts_3
        {
            get { return _causeAttempts_3; }
        }
        protected SpecialEffects.Box Test_causeBox_3
        {
            get { return _causeBox_3; }
        }
        protected SpecialEffects.Box Test_effectBox_3
        {
            get { return _effectBox_3; }
        }
        protected ISelectableText Test_selectCauseEffectText_3
        {
            get { return _selectCauseEffectText_3; }
        }
        #endregion Accessibility
        #endregion Practice 1

        #region Swap

        #region Constants

        #region Text {Accessibility}
        /// <summary>
        /// Despite the BEFORE name, this array holds the effect-first wording. Its entries joined
        /// by a space give CAR_WINDOW_SWAPPED_TEXT_3.
        /// </summary>
        private static readonly string[] SWAPPABLE_STRINGS_BEFORE_3 =
        {
            "Abe's backpack got wet from the rain,",
            "since the car window was open."
        };

        /// <summary>
        /// Despite the AFTER name, this array holds the cause-first wording. It matches
        /// CAR_WINDOW_TEXT_PARTS_3 entry for entry, so the two arrays must be kept in step.
        /// </summary>
        private static readonly string[] SWAPPABLE_STRINGS_AFTER_3 =
        {
            "The car window was open,",
            "so Abe's backpack got wet from the rain."
        };
        #endregion Text {Accessibility}

        #endregion Constants

        #region Sprites
        /// <summary>
        /// There are six slots, which is enough for three two-part sentences such as the ones built
        /// from the two-entry swap and car-window arrays above.
        /// </summary>
        private readonly IText[] _swappableTexts_3 = new IText[6];
        private IAudio _effectFirstAudio_3;
        private IAudio _clickSentenceForSwapAudio_3;

        #region Audio Sprites
        private IAudio _carBackpackSwappedPassageAudio_3;
        private IAudio _selectSignalAudio_3;
        private IAudio _explainSignalAudio_3;
        #endregion Audio Sprites
        #endregion Sprites

        #region Accessibility
        /// <summary>
        /// This is a second ISelectableText, separate from _selectCauseEffectText_3, and each is
        /// exposed through its own Test_ property.
        /// </summary>
        private ISelectableText _selectSignalInSwapping_3;

        /// <summary>
        ///     Tracks the number of times the reader can attempt a selection in
        ///     the remembering the effect exercise. They can attempt three times
        ///     for the effect before an automatic answer is shown to move on.
        /// </summary>
        private int _effectAttempts_3;

        protected ISelectableText Test_selectSignalInSwapping_3
        {
            get { return _selectSignalInSwapping_3; }
        }
        #endregion Accessibility
        #endregion Swap

        #region Passage & Questions

        #region Sprites
        private ISelectableText _passageText_3;
        private IProgressDots _progressDots_3;

        /// <summary>
        /// Scores are keyed by string. A Dictionary keeps one entry per key, so Add with an
        /// existing key throws, while the indexer setter overwrites the old value.
        /// </summary>
        private readonly Dictionary<string, ActivityPercentageData> _scores_3 = new Dictionary<string, ActivityPercentageData>();
        /// <summary>
        /// This is a list of pairs rather than a dictionary, so it keeps insertion order and allows
        /// the same key more than once.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _selectablesPairs_3 = new List<KeyValuePair<string, string>>();

        #region Audio Sprites
        private IAudio _readPassageAudio_3;
        private IAudio _clickAndDragEffectAudio_3;
        private IAudio _passageAudio_3;
        private IAudio _selectAndDragEffectTimeoutAudio_3;
        private IAudio _effectSecondIncorrectAudio_3;
        /// <summary>
        /// The end-of-step feedback for effect, cause and signal is held as AudioSequence objects
        /// rather than single IAudio clips.
        /// </summary>
        private AudioSequence _endEffectSequence_3;

        private IAudio _clickAndDragCauseAudio_3;
        private IAudio _selectAndDragCauseTimeoutAudio_3;
        private AudioSequence _endCauseSequence_3;

        private IAudio _instructSignalAudio_3;
        private IAudio _signalTimeoutAudio_3;
        private IAudio _yesSignalIsBecauseAudio_3;
        private AudioSequence _endSignalSequence_3;

        private IVideo _outroVideo_3;
        private IAudio _clickLetsGoAudio_3;
        #endregion Audio Sprites
        #endregion Sprites

        #region Text {Accessibility}

        /// <summary>
        /// There are eight candidate sentences. The cause answer SELECTABLES_CAUSE_3 is at index 2
        /// and the effect answer SELECTABLES_EFFECT_3 is at index 6.
        /// </summary>
        private static readonly string[] SELECTABLES_3 =
        {
            "David was handing two books to the librarian while he was there.",
            "David kicked a soccer ball while he was outside for recess.",
            "I won the carnival game.",
            "David was apologizing for his bad shot and offering to buy more pizza.",
            "I was bringing pizza to the table and saw the soccer ball coming through the window.",
            "Only David's dad used the kitchen door.",
            "I got a free goldfish!",
            "David kicked a soccer ball hard!"
        };

        /// <summary>
        /// This array has the same eight positions as SELECTABLES_3. It differs only at index 1
        /// (the kick now goes through the open cafeteria window) and index 4 (pouring milk instead
        /// of bringing pizza). The other six entries are identical, so the indices line up one to
        /// one.
        /// </summary>
        private static readonly string[] SELECTABLES_CORRECTED_3 =
        {
            "David was handing two books to the librarian while he was there.",
            "David kicked a soccer ball through the open cafeteria window.",
            "I won the carnival game.",
            "David was apologizing for his bad shot and offering to buy more pizza.",
            "I was pouring milk into my glass while I was sitting at a table.",
            "Only David's dad used the kitchen door.",
            "I got a free goldfish!",
            "David kicked a soccer ball hard!"
        };

        /// <summary>
        /// There are four signal word options. "Because" appears twice, and the expected answer
        /// SELECTABLES_SIGNALS_CORRECT_3 is also "Because".
        /// </summary>
        private static readonly string[] SELECTABLES_SIGNALS_3 =
        {
            "Because",
            "Since",
            "Since",
            "Because"
        };
        #endregion Text {Accessibility}

        #region Accessibility
        /// <summary>
        /// These counters start at 0 as int fields. They are separate from the _effectAttempts_3
        /// counter above.
        /// </summary>
        private int _causeAttempts_3;
        private int _signalAttempts_3;

        protected ISelectableText Test_passageText_3
        {
            get { return _passageText_3; }
        }
        protected IText[] Test_swappableText_3
        {
            get { return _swappableTexts_3; }
        }
        protected DraggableBox Test_draggable_3
        {
            get { return _draggable_3; }
        }
        /// <summary>
        /// This returns the static array itself. Readonly stops the field from being reassigned but
        /// not its elements from being replaced, so a write through this property changes the table
        /// for every instance.
        /// </summary>
        protected string[] Test_SELECTABLES_3
        {
            get { return SELECTABLES_3; }
        }
        protected string[] Test_SELECTABLES_SIGNALS_3
        {
            get { return SELECTABLES_SIGNALS_3; }
        }
        #endregion Accessibility
        #endregion Passage & Questions

        #region Helper Objects (to allow for C# version 3 functionality) {3.10}
        /// <summary>
        /// Both factories are readonly, so only the constructor can set them. They are stored
        /// exactly as passed in.
        /// </summary>
        private readonly ISelectableTextFactory _selectableTextFactory;
        private readonly IProgressDotsFactory _progressDotsFactory;
        #endregion Helper Objects (to allow for C# version 3 functionality) 3.10
        #endregion State 3 Variables

        #region State 4 Variables
        #region Constants

        #region Review Screen
        /// <summary>
        /// The fourth/fifth-grade states run from 401 to 411 with no gaps: four review states, two
        /// signal states, then the explanation, three question states and the outro.
        /// </summary>
        protected const int CAUSE_EFFECT_REVIEW_1_STATE_4 = 401;
        protected const int CAUSE_EFFECT_REVIEW_2_STATE_4 = 402;
        protected const int CAUSE_EFFECT_REVIEW_3_STATE_4 = 403;
        protected const int CAUSE_EFFECT_REVIEW_CLEAN_STATE_4 = 404;
        private const int FLY_TIME_4 = 500;

        /// <summary>
        /// There are eight labels. Two of them embed Environment.NewLine to break onto a second
        /// line, and that break is "\r\n" on Windows and "\n" elsewhere. The paired four-slot
        /// sprite arrays of this path hold four items at a time.
        /// </summary>
        private static readonly string[] SOCCER_LABELS_4 =
        {
            "David kicked a soccer ball.",
            "David was kicking a soccer ball instead of doing his chores.",
            "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.",
            "The pizza stand was just inside the kitchen door.",
            "David didn't ever kick soccer balls inside the house.",
            "It was cold outside, " + System.Environment.NewLine + "so David wanted to stay inside and play soccer.",
            "The soccer ball hit Jose's pizza, " + System.Environment.NewLine + "so Jose had to start preparing a new pizza.",
            "Many children were waiting in the pizza line."
        };
        #endregion Review Screen

        #region Signal Identification Screen
        protected const int SIGNAL_SETUP_STATE_4 = 405;
        protected const int CLEAN_SIGNAL_STATE_4 = 406;
        #endregion Signal Identification Screen

        #region Multiple Effects Passage and Question Screen
        /// <summary>
        /// States 407–411 form the multiple-effects block that follows CLEAN_SIGNAL_STATE_4 (406).
        /// </summary>
        protected const int EXPLAIN_MULTI_EFFECT_STATE_4 = 407;

        protected const int QUESTION_EFFECT_STATE_4 = 408;
        protected const int QUESTION_CAUSE_STATE_4 = 409;
        protected const int QUESTION_SIGNAL_STATE_4 = 410;
        protected const int OUTRO_STATE_4 = 411;
        #endregion Multiple Effects Passage and Question Screen

        #region Text
        // INCOMPLETE SENTENCE PARTS
        private static readonly string[] SIGNAL_TEXTS_AFTER_4 =
        {
            "because David was kicking a soccer ball instead of doing his chores.",
            "since the soccer ball hit Jose's pizza.",
            "since it was cold outside.",
            "since the pizza stand was just inside the kitchen door.",
            "because many children were waiting in the pizza line.",
            "since David didn't ever kick soccer balls inside the house.",
            "because David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.",
            "since David wanted to stay inside and play soccer."
        };

        // INCOMPLETE SENTENCE PARTS
        private static readonly string[] SIGNAL_TEXTS_BEFORE_4 =
        {
            "Because",
            "Since",
            "Because",
            "Since",
            "Since",
            "Since",
            "Because",
            "Since"
        };
        #endregion Text {Accessibility}

        #region Accessibility

        /// <summary>
        /// Both fields start at 0. For a 0-based index, 0 picks the first outer group of each
        /// [2][..][..] table below, and any value other than 0 or 1 would be out of range for them.
        /// </summary>
        private int _effectsFound_4;
        private int _dataSetIndex;

        /// <summary>
        ///     Tracks the number of times the reader can attempt a selection in
        ///     the remembering the effect exercise. They can attempt three times
        ///     for the effect before an automatic answer is shown to move on.
        /// </summary>
        private int _effectAttempts_4;

        /// <summary>
        /// These getters read counters and the data-set index and do not change them.
        /// </summary>
        protected int Test_effectAttempts_4
        {
            get { return _effectAttempts_4; }
        }
        protected int Test_causeAttempts_4
        {
            get { return _causeAttempts_4; }
        }
        protected int Test_dataSetIndex
        {
            get { return _dataSetIndex; }
        }
        #endregion Accessibility
        #endregion Constants

        #region Multiple Effects

        #region Sprites
        /// <summary>
        /// This path's sprites. They are null until something assigns them.
        /// </summary>
        private IVideo _reviewCauseEffectVideo_4;
        private IVideo _explainMultiEffectVideo_4;
        private IButtonSprite _causeLabel_4;
        private IButtonSprite _effectLabel_4;
        private IAnimation _comic1Animation_4;
        private IAnimation _comic2Animation_4;
        private IText _signalTextHeader_4;

        /// <summary>
        /// These are the same four-slot layout as the _3 arrays, used for the fourth/fifth-grade
        /// path.
        /// </summary>
        private readonly IGraphic[] _soccerBalls_4 = new IGraphic[4];
        private readonly IGraphic[] _soccerPlates_4 = new IGraphic[4];
        private readonly IText[] _soccerLabels_4 = new IText[4];
        private readonly IText[] _signalTexts_4 = new IText[4];

        #region Audio Sprites
        private IAudio _rememberCauseAudio_4;
        private IAudio _clickCauseAudio_4;
        private IAudio _rememberEffectAudio_4;
        private IAudio _clickEffectAudio_4;

        /// <summary>
        /// This holds three instruction slots next to four sentence slots, the same three-to-four
        /// split as in the third-grade path.
        /// </summary>
        private readonly IAudio[] _signalInstructAudios_4 = new IAudio[3];
        private readonly IAudio[] _soccerSentences_4 = new IAudio[4];
        #endregion Audio Sprites
        #endregion Sprites

        #region Accessibility
        /// <summary>
        /// The counter starts at -1, which is not a valid index into any array. Adding 1 once gives
        /// 0, the first question.
        /// </summary>
        private int _questionNumber_4 = -1;
        /// <summary>
        /// These are growable lists rather than fixed arrays, so their length depends on how many
        /// items are added. They are readonly references that are never replaced.
        /// </summary>
        private readonly List<IAudio> _instructEffectAudios_4 = new List<IAudio>();
        private readonly List<Box> _causeBoxes_4 = new List<Box>();
        private readonly List<Box> _effectBoxes_4 = new List<Box>();
        protected int Test_questionNumber_4
        {
            get { return _questionNumber_4; }
        }
        protected Imagine.Interface.Sprites.IButtonSprite Test_causeLabel_4
        {
            get { return _causeLabel_4; }
        }
        protected Imagine.Interface.Sprites.IButtonSprite Test_effectLabel_4
        {
            get { return _effectLabel_4; }
        }
        protected Imagine.Interface.Sprites.IGraphic[] Test_soccerBalls_4
        {
            get { return _soccerBalls_4; }
        }
        protected Imagine.Interface.Sprites.IGraphic[] Test_soccerPlates_4
        {
            get { return _soccerPlates_4; }
        }
        protected System.Collections.Generic.List<SpecialEffects.Box> Test_causeBoxes_4
        {
            get { return _causeBoxes_4; }
        }
        protected System.Collections.Generic.List<SpecialEffects.Box> Test_effectBoxes_4
        {
            get { return _effectBoxes_4; }
        }
        #endregion Accessibility
        #endregion Multiple Effects

        #region Passage & Questions

        #region Sprites
        private IGraphic _passageBackdrop_4;
        private IButtonSprite _listenButton_4;
        /// <summary>
        /// This is a separate score dictionary from _scores_3 with the same duplicate-key rules:
        /// Add throws on an existing key and the indexer overwrites.
        /// </summary>
        private readonly Dictionary<string, ActivityPercentageData> _scores_4 = new Dictionary<string, ActivityPercentageData>();
        /// <summary>
        /// Like _selectablesPairs_3, this keeps pairs in insertion order and allows repeated keys.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _selectablesPairs_4 = new List<KeyValuePair<string, string>>();

        #region Audio Sprites
        private IAudio _areYouSureAudio_4;
        private IAudio _tryEffectAgainAudio_4;
        private IAudio _dragEffectTimeoutAudio_4;

        /// <summary>
        /// This is a growable list of cause instruction clips, in contrast to the fixed three-slot
        /// signal instruction array.
        /// </summary>
        private readonly List<IAudio> _instructCauseAudios_4 = new List<IAudio>();
        private IAudio _listenInstructAudio_4;
        private IAudio _passageAudio_4;
        private AudioSequence _endEffectSequence_4;

        private IAudio _tryCauseAgainAudio_4;
        private IAudio _dragCauseTimeoutAudio_4;
        private AudioSequence _endCauseSequence_4;

        private IAudio _instructSignalAudio_4;
        private IAudio _trySignalAgainAudio_4;
        private IAudio _signalTimeoutAudio_4;
        private IAudio _doubleIncorrectSignalAudio_4;
        private AudioSequence _endSignalSequence_4;

        private IVideo _outroVideo_4;
        private IAudio _clickLetsGoAudio_4;
        #endregion Audio Sprites
        #endregion Sprites

        #region Accessibility
        /// <summary>
        /// These sprites are exposed through the Test_draggable_4, Test_passageText_4 and related
        /// getters below.
        /// </summary>
        private DraggableBox _draggable_4;
        private ISelectableText _passageText_4;
        private IProgressDots _progressDots_4;
        protected Imagine.Interface.Sprites.IGraphic Test_passageBackdrop_4
        {
            get { return _passageBackdrop_4; }
        }
        protected Imagine.Interface.Sprites.IButtonSprite Test_listenButton_4
        {
            get { return _listenButton_4; }
        }
        protected SpecialEffects.DraggableBox Test_draggable_4
        {
            get { return _draggable_4; }
        }
        protected Imagine.Interface.Components.ISelectableText Test_passageText_4
        {
            get { return _passageText_4; }
        }
        protected System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> Test_selectablesPairs_4
        {
            get { return _selectablesPairs_4; }
        }
        /// <summary>
        /// These return the static jagged tables themselves. Indexing them goes outer group, then
        /// inner group, then entry, so a derived class reading [0][1][5] gets the sixth string of
        /// the second list in the first group.
        /// </summary>
        protected string[][][] Test_SELECTABLES_CAUSES_4
        {
            get { return SELECTABLES_CAUSES_4; }
        }
        protected string[][][] Test_SELECTABLES_EFFECTS_4
        {
            get { return SELECTABLES_EFFECTS_4; }
        }
        protected string[][][] Test_SELECTABLES_SIGNALS_CORRECT_4
        {
            get { return SELECTABLES_SIGNALS_CORRECT_4; }
        }
        protected string[][][] Test_SELECTABLES_4
        {
            get { return SELECTABLES_4; }
        }
        protected string[][][] Test_SELECTABLES_SIGNALS_4
        {
            get { return SELECTABLES_SIGNALS_4; }
        }
        protected string[][][] Test_SELECTABLES_CORRECTED_4
        {
            get { return SELECTABLES_CORRECTED_4; }
        }
        #endregion Accessibility

        #region Text {Accessibility}

        /// <summary>
        /// The two groups each hold four passages. Every sentence is joined with
        /// Environment.NewLine through String.Format's {0}, so group 0 passages have three lines
        /// and group 1 passages have six. Character offsets differ by platform because the newline
        /// is "\r\n" on Windows and "\n" elsewhere.
        /// </summary>
        private static readonly string[][] PASSAGES_4 =
        {
            new []
            {
                String.Format("David kicked a soccer ball instead of doing his chores.{0}" + 
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.{0}" + 
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.", System.Environment.NewLine),

                String.Format("David kicked a soccer ball instead of doing his chores.{0}" + 
                    "It was cold outside, so David wanted to stay inside and play soccer.{0}" +
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.", System.Environment.NewLine),

                String.Format("David didn't ever kick soccer balls inside the house.{0}" + 
                    "The pizza stand was just inside the kitchen door.{0}" + 
                    "Many children were waiting in the pizza line.", System.Environment.NewLine),
                
                String.Format("David didn't ever kick soccer balls inside the house.{0}" + 
                    "It was cold outside, so David wanted to stay inside and play soccer.{0}" +
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.", System.Environment.NewLine)
            },
            new[]
            {
                String.Format("Only David's dad used the kitchen door.{0}" + 
                    "David kicked a soccer ball while he was outside for recess.{0}" + 
                    "David was kicking a soccer ball instead of doing his chores.{0}" + 
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.{0}" + 
                    "The pizza stand was just inside the kitchen door.{0}" + 
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.", System.Environment.NewLine),


                String.Format("Only David's dad used the kitchen door.{0}" + 
                    "David kicked a soccer ball while he was outside for recess.{0}" + 
                    "David was kicking a soccer ball instead of doing his chores.{0}" + 
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.{0}" + 
                    "It was cold outside, so David wanted to stay inside and play soccer.{0}" + 
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.", System.Environment.NewLine),
                                            

                String.Format("Only David's dad used the kitchen door.{0}" + 
                    "David kicked a soccer ball while he was outside for recess.{0}" + 
                    "David didn't ever kick soccer balls inside the house.{0}" + 
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.{0}" + 
                    "The pizza stand was just inside the kitchen door.{0}" + 
                    "Many children were waiting in the pizza line.", System.Environment.NewLine),
                

                String.Format("Only David's dad used the kitchen door.{0}" + 
                    "David kicked a soccer ball while he was outside for recess.{0}" + 
                    "David didn't ever kick soccer balls inside the house.{0}" + 
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.{0}" + 
                    "It was cold outside, so David wanted to stay inside and play soccer.{0}" + 
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.", System.Environment.NewLine)
            },
        };

        #region Passages
        #region Passage 1
        // Grade 4, Data Set 2.
        private static readonly string[][][] SELECTABLES_4 =
        {
            new[]
            {
                new [] // David kicked a soccer ball instead of doing his chores.
                {
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.",
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "I just bought the book that Erika asked for.",
                    "I hit the ball while I was playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "My mom hit the brakes when an SUV backed out of the driveway right in front of us.",
                    "I won the carnival game.",
                    "Only David's dad used the kitchen door.",
                    "The soccer ball missed the plate so later David got a new pizza."
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "David walked in frustration over to Jose's pizza and said he would pay for a new pizza.",
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "I just bought the book that Erika asked for.",
                    "I hit the ball while I was playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "It was cold outside.",
                    "I got a free goldfish!",
                    "The pizza stand was just inside the front door.",
                    "Many children were waiting in the pizza line."
                },
                new [] // The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.
                {
                    "David was kicking a soccer ball instead of doing his chores.",
                    "David kicked a soccer ball instead of doing his chores.",
                    "David opened the window and saw a soccer ball flying toward Jose's pizza.",
                    "David didn't ever kick soccer balls inside the house.",
                    "The pizza stand was just inside the kitchen door.",
                    "It was cold outside so David wanted to stay inside and play soccer.",
                    "David fell backwards over his bicycle when he was riding it.",
                    "Jose tapped the bell on the window to let David know he wasn't supposed to be kicking a ball toward the pizza stand.",
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza."
                }
            },
            new[]
            {
                new [] // David kicked a soccer ball instead of doing his chores.
                {
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.",
                    "I just bought the book that Erika asked for.",
                    "I hit the ball while I was playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "My mom hit the brakes when an SUV backed out of the driveway right in front of us.",
                    "I won the carnival game.",
                    "Only David's dad used the kitchen door.",
                    "The soccer ball missed the plate so later David got a new pizza."
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "David walked in frustration over to Jose's pizza and said he would pay for a new pizza.",
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "I just bought the book that Erika asked for.",
                    "I hit the ball while I was playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "It was cold outside.",
                    "I got a free goldfish!",
                    "The pizza stand was just inside the front door.",
                    "Many children were waiting in the pizza line."
                },
                new [] // The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.
                {
                    "David was kicking a soccer ball instead of doing his chores.",
                    "David kicked a soccer ball instead of doing his chores.",
                    "David opened the window and saw a soccer ball flying toward Jose's pizza.",
                    "David didn't ever kick soccer balls inside the house.",
                    "The pizza stand was just inside the kitchen door.",
                    "It was cold outside so David wanted to stay inside and play soccer.",
                    "David fell backwards over his bicycle when he was riding it.",
                    "Jose tapped the bell on the window to let David know he wasn't supposed to be kicking a ball toward the pizza stand.",
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza."
                }
            }
        };
        /// <summary>
        /// This table has the same [2][3][9] shape as SELECTABLES_4 and the same text at every
        /// position except two in each group. In the second list, "front door" becomes "kitchen
        /// door", and in the third list, "opened the window" becomes "opened the kitchen door". All
        /// other positions match index for index.
        /// </summary>
        private static readonly string[][][] SELECTABLES_CORRECTED_4 =
        {
            new[]
            {
                new [] // David kicked a soccer ball instead of doing his chores.
                {
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.",
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "I just bought the book that Erika asked for.",
                    "I hit the ball while I was playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "My mom hit the brakes when an SUV backed out of the driveway right in front of us.",
                    "I won the carnival game.",
                    "Only David's dad used the kitchen door.",
                    "The soccer ball missed the plate so later David got a new pizza."
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "David walked in frustration over to Jose's pizza and said he would pay for a new pizza.",
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "I just bought the book that Erika asked for.",
                    "I hit the ball while I was playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "It was cold outside.",
                    "I got a free goldfish!",
                    "The pizza stand was just inside the kitchen door.",
                    "Many children were waiting in the pizza line."
                },
                new [] // The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.
                {
                    "David was kicking a soccer ball instead of doing his chores.",
                    "David kicked a soccer ball instead of doing his chores.",
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.",
                    "David didn't ever kick soccer balls inside the house.",
                    "The pizza stand was just inside the kitchen door.",
                    "It was cold outside so David wanted to stay inside and play soccer.",
                    "David fell backwards over his bicycle when he was riding it.",
                    "Jose tapped the bell on the window to let David know he wasn't supposed to be kicking a ball toward the pizza stand.",
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza."
                }
            },
            new[]
            {
                new [] // David kicked a soccer ball instead of doing his chores.
                {
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.",
                    "I just bought the book that Erika asked for.",
                    "I hit the ball while I was playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "My mom hit the brakes when an SUV backed out of the driveway right in front of us.",
                    "I won the carnival game.",
                    "Only David's dad used the kitchen door.",
                    "The soccer ball missed the plate so later David got a new pizza."
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "David walked in frustration over to Jose's pizza and said he would pay for a new pizza.",
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "I just bought the book that Erika asked for.",
                    "I hit the ball while I was playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "It was cold outside.",
                    "I got a free goldfish!",
                    "The pizza stand was just inside the kitchen door.",
                    "Many children were waiting in the pizza line."
                },
                new [] // The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.
                {
                    "David was kicking a soccer ball instead of doing his chores.",
                    "David kicked a soccer ball instead of doing his chores.",
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.",
                    "David didn't ever kick soccer balls inside the house.",
                    "The pizza stand was just inside the kitchen door.",
                    "It was cold outside so David wanted to stay inside and play soccer.",
                    "David fell backwards over his bicycle when he was riding it.",
                    "Jose tapped the bell on the window to let David know he wasn't supposed to be kicking a ball toward the pizza stand.",
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza."
                }
            }
        };
        #endregion Passage 1

        #region Passage 2
        // Grade 5, Data Set 3.
        private static readonly string[][][] SELECTABLES_CAUSES_4 =
        {
            new[]
            {
                new [] // David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.
                {
                    "David kicked a soccer ball instead of doing his chores.",
                    "Only David's dad used the kitchen door.",
                    "Last week, I had bought Erika a book for her birthday.",
                    "I hit the ball while playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "My mom hit the brakes when an SUV backed out of the driveway right in front of us."
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "There usually aren't many children waiting in line.",
                    "It was cold outside.",
                    "Last week, I had bought Erika a book for her birthday.",
                    "I hit the ball while playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "My mom hit the brakes when an SUV backed out of the driveway right in front of us."
                },
                new [] // The soccer ball hit Jose's pizza.
                {
                    "David kicked a soccer ball bad.",
                    "Jose had to bring out more markers so everybody could tip.",
                    "The pizza stand wasn't inside.",
                    "David kept on kicking the ball instead of play with Spencer.",
                    "The walking wasn't fast enough,.",
                    "David said that he would buy more pizza."
                }
            },
            new[]
            {
                new [] // David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.
                {
                    "Every time David kicked the ball, it hit the window.",
                    "Erika was worn out from the game.",
                    "Last week, I had bought Erika a book for her birthday.",
                    "I hit the ball while playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "My mom hit the brakes when an SUV backed out of the driveway right in front of us."
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "There usually aren't many children waiting in line.",
                    "It was cold outside.",
                    "Last week, I had bought Erika a book for her birthday.",
                    "I hit the ball while playing baseball.",
                    "I had broken most of the bottles before Abe tried.",
                    "My mom hit the brakes when an SUV backed out of the driveway right in front of us."
                },
                new [] // The soccer ball hit Jose's pizza.
                {
                    "Spencer got worn out from playing so long.",
                    "Jose tapped the bell on the window to let David know he wasn't supposed to be kicking toward the stand.",
                    "The pizza stand wasn't inside.",
                    "David kept on kicking the ball instead of play with Spencer.",
                    "The walking wasn't fast enough,.",
                    "David said that he would buy more pizza."
                }
            }
        };
        /// <summary>
        /// The effects table has the shape [2][3][5], while SELECTABLES_CAUSES_4 above has
        /// [2][3][6]. The two groups of each table differ only in some entries of the first and
        /// third lists, and the middle list is the same in both groups.
        /// </summary>
        private static readonly string[][][] SELECTABLES_EFFECTS_4 =
        {
            new[]
            {
                new [] // David kicked a soccer ball instead of doing his chores.
                {
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "David kicked a soccer ball bad.",
                    "Jose had to bring out more markers so everybody could tip.",
                    "The pizza stand wasn't inside.",
                    "David kept on kicking the ball instead of play with Spencer."
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "Jose had said he wasn't taking any more orders due to kids waiting at the stand all day.",
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "I had bought Erika a book for her birthday.",
                    "Not too many children were waiting at the stand.",
                    "I caught the soccer ball in a mitt when Erika threw it to me."
                },
                new [] // The soccer ball hit Jose's pizza.
                {
                    "David kicked a soccer ball instead of doing his chores.",
                    "David saw a soccer ball flying toward Jose's pizza.",
                    "There wasn't anyone waiting in line.",
                    "David started walking toward Jose.",
                    "Jose ran inside to get a new pizza."
                }
            },
            new[]
            {
                new [] // David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.
                {
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "David kicked a soccer ball bad.",
                    "Jose had to bring out more markers so everybody could tip.",
                    "The pizza stand wasn't inside.",
                    "Erika didn't want to play anymore."
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "Jose had said he wasn't taking any more orders due to kids waiting at the stand all day.",
                    "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza.",
                    "I had bought Erika a book for her birthday.",
                    "Not too many children were waiting at the stand.",
                    "I caught the soccer ball in a mitt when Erika threw it to me."
                },
                new [] // The soccer ball hit Jose's pizza.
                {
                    "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.",
                    "Every time David kicked the ball, it hit the window.",
                    "There wasn't anyone waiting in line.",
                    "David started walking toward Jose.",
                    "Jose hurriedly ran inside to get another uncooked pizza."
                }
            }
        };
        
        #region Signals
        /// <summary>
        /// The signal answer lists have 6, 6 and 5 entries in both groups, and group 1 repeats
        /// group 0 exactly.
        /// </summary>
        private static readonly string[][][] SELECTABLES_SIGNALS_CORRECT_4 =
        {
            new[]
            {
                new [] // David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.
                {
                    "Because",
                    "Because",
                    "Because",
                    "Because",
                    "Since",
                    "Since"
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "Because",
                    "Because",
                    "Since",
                    "Since",
                    "Since",
                    "Since"
                },
                new [] // The soccer ball hit Jose's pizza.
                {
                    "Since",
                    "Because",
                    "Since",
                    "Since",
                    "Since"
                }
            },
            new[]
            {
                new [] // David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.
                {
                    "Because",
                    "Because",
                    "Because",
                    "Because",
                    "Since",
                    "Since"
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "Because",
                    "Because",
                    "Since",
                    "Since",
                    "Since",
                    "Since"
                },
                new [] // The soccer ball hit Jose's pizza.
                {
                    "Since",
                    "Because",
                    "Since",
                    "Since",
                    "Since"
                }
            }
        };
        

        /// <summary>
        /// The signal option lists have 8, 9 and 8 entries, and the two groups are identical. Each
        /// entry is either "Because" or "Since".
        /// </summary>
        private static readonly string[][][] SELECTABLES_SIGNALS_4 =
        {
            new[]
            {
                new [] // David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.
                {
                    "Because",
                    "Since",
                    "Because",
                    "Since",
                    "Since",
                    "Because",
                    "Since",
                    "Since"
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "Since",
                    "Because",
                    "Because",
                    "Since",
                    "Since",
                    "Since",
                    "Since",
                    "Because",
                    "Since"
                },
                new [] // The soccer ball hit Jose's pizza.
                {
                    "Because",
                    "Since",
                    "Since",
                    "Since",
                    "Since",
                    "Because",
                    "Since",
                    "Since"
                }
            },
            new[]
            {
                new [] // David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.
                {
                    "Because",
                    "Since",
                    "Because",
                    "Since",
                    "Since",
                    "Because",
                    "Since",
                    "Since"
                },
                new [] // It was cold outside, so David wanted to stay inside and play soccer.
                {
                    "Since",
                    "Because",
                    "Because",
                    "Since",
                    "Since",
                    "Since",
                    "Since",
                    "Because",
                    "Since"
                },
                new [] // The soccer ball hit Jose's pizza.
                {
                    "Because",
                    "Since",
                    "Since",
                    "Since",
                    "Since",
                    "Because",
                    "Since",
                    "Since"
                }
            }
        };
        
        /// <summary>
        /// This is a jagged int table with two groups: the first holds 0 through 4 and the second
        /// holds only 5.
        /// </summary>
        private static readonly int[][] CAUSES_4 = { new[] { 0, 1, 2, 3, 4 }, new[] { 5 } };
        /// <summary>
        /// This field has no initializer. Because it is static readonly, only a static initializer
        /// or static constructor of this class can assign it, and until then it is null.
        /// </summary>
        private static readonly int[][] EFFECTS_4;
        #endregion Signals

        /// <summary>
        /// These three strings match, word for word, the three lines of PASSAGES_4[0][0], in the
        /// same order. Any edit to one of those passage lines has to be repeated here for the text
        /// to still match.
        /// </summary>
        private static readonly string[] NO_HI_LIST_4 =
        {
            // Sentences that are normally highlighted in the player's default color for audio word sync,
            // but that the first passage of data set one should NOT be highlighted.
            "David kicked a soccer ball instead of doing his chores.",
            "David opened the kitchen door and saw a soccer ball flying toward Jose's pizza.",
            "The soccer ball hit Jose's pizza, so Jose had to start preparing a new pizza."
        };
        #endregion Passage 2
        #endregion Passages
        #endregion Text {Accessibility}

        #region Accessibility
        /// <summary>
        /// These are int counters that start at 0 and are separate from the _effectsFound_4 and
        /// _effectAttempts_4 fields declared earlier.
        /// </summary>
        private int _causesFound_4;
        private int _causeAttempts_4;
        private int _signalAttempts_4;
        #endregion Accessibility
        #endregion Passage & Questions

        #region Helper
        /// <summary>
        /// The factory is readonly and comes from the constructor, while _highlighter is a plain
        /// field that starts as null and can be assigned later.
        /// </summary>
        private readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        private IAudioSyncHighlighter _highlighter;
        #endregion Helper
        #endregion State 4 Variables
        #region State 3 Activity Contents

        #region Shared Splash

        #region Constructor
        /// <summary>
        ///     Initializes the SpecialEffects class, providing the opportunity for a student to learn about cause
        ///     effect relationships. (It helps the reader understand how the causal signal word and cause are
        ///     related to the effect).
        /// </summary>
        /// <param name="dependencies">The basic sprites that this activity will need to perform its tasks.</param>
        /// <param name="selectableTextFactory">The dependency injection for creating ISelectableText objects.</param>
        /// <param name="progressDotsFactory">The dependency injection for creating IProgressDots objects.</param>
        /// <param name="audioSyncHighlighterFactory">
        ///     The dependency injection for creating an IAudioSyncHighlighter object.
        /// </param>
        public SpecialEffects(
            ActivityDependencies dependencies,
            ISelectableTextFactory selectableTextFactory,
            IProgressDotsFactory progressDotsFactory,
            IAudioSyncHighlighterFactory audioSyncHighlighterFactory)
            : base(dependencies)
        {
            // Instance variables for dependency injection.
            _selectableTextFactory = selectableTextFactory;
            // The three factories are assigned only here, because they are readonly.
            // base(dependencies) runs before these assignments.
            _progressDotsFactory = progressDotsFactory;

            // Instance variables for dependency injection.
            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
        }
        #endregion Constructor

        /// <summary>
        ///     Displays the opening splash screen and prepares the appropriate variables.
        /// </summary>
        [State(SHARED_SPLASH_STATE)]
        public void SharedSplashState()
        {
            // Each call handles one step chosen by StateManager.Interaction. Steps 0–3 are setup,
            // display, the FadeOutElements(0) call and cleanup, and any other value falls to the
            // default case.
            switch (StateManager.Interaction)
            {
                #region Setup
                // Step 0 only creates sprites and does not position them. The Location, ZIndex and
                // Opacity settings in step 1 rely on these objects already existing.
                case 0:
                    // Access visible graphics from the library.
                    _splashVideo = InitializeVideo("splash");
                    _backgroundGraphic = InitializeGraphic("background");
                    // This requests the same "background" asset a second time, giving a separate
                    // object that step 1 places at FADE_COVER_Z with opacity 0.
                    _fadeGraphic = InitializeGraphic("background");

                    // Access audio objects sfx from the library.
                    _clickSfx = InitializeAudio("clickSFX");
                    _correctSfx = InitializeAudio("correctSFX");
                    _incorrectSfx = InitializeAudio("incorrectSFX");
                    // This is called once per run of step 0, after the three sound effects have
                    // been created.
                    InitializeRandomPositives();
                    break;
                #endregion Setup

                #region Displaying
                // The splash video is placed at the origin and its Play() result is passed to
                // StateManager.WaitFor. No step is skipped here, so step 2 runs on the next
                // interaction.
                case 1:
                    _splashVideo.Location = new Point(0, 0);
                    // What Play() returns is handed straight to WaitFor. The background and fade
                    // settings below run in the same step as this call.
                    StateManager.WaitFor(_splashVideo.Play());

                    _backgroundGraphic.Location = new Point(0, 0);
                    _backgroundGraphic.ZIndex = BACKGROUND_Z;

                    // Opacity 0 keeps the front copy at FADE_COVER_Z invisible, so only the
                    // background copy at BACKGROUND_Z shows until the opacity is raised.
                    _fadeGraphic.Location = new Point(0, 0);
                    _fadeGraphic.ZIndex = FADE_COVER_Z;
                    _fadeGraphic.Opacity = 0;

                    // Next interaction.
                    break;
                #endregion Displaying

                #region Watch Snippet Audio.
                // Step 2 does nothing except call FadeOutElements with an argument of 0.
                case 2:
                    FadeOutElements(0);
                    break;
                #endregion Watching Snippet Audio

                #region Cleanup & Transition
                // The splash video is released before the state changes, so nothing after this
                // step should use _splashVideo.
                case 3:
                    _splashVideo.SafeDispose();

                    // For example, DataSet 1 goes to state 301, while DataSet 2 and DataSet 3 both
                    // go to state 401 because their cases fall through to the same GoToState call.
                    switch (DataSet)
                    {
                        // Third grade (activities 3.10 - 3.20)
                        case THIRD_GRADE_DATA_SET:
                            GoToState(INTRO_1_STATE_3);
                            break;

                        // Fourth and Fifth grades (activities 4.10 - 5.20)
                        case FOURTH_GRADE_DATA_SET:
                        case FIFTH_GRADE_DATA_SET:
                            GoToState(CAUSE_EFFECT_REVIEW_1_STATE_4);
                            break;

                        // Levels other than 3, 4, and 5.
                        default:
                            // For DataSet 4 the message reads "...data set 4 does not map to any
                            // grade." The exception is thrown inside step 3, so no GoToState call
                            // is made.
                            throw new ArgumentException(String.Format(
                                "Specific data sets map to specific grades, and data set {0} " +
                                "does not map to any grade.",
                                DataSet));
                    }
                    break;
                #endregion Cleanup and Transition

                #region Undefined States
                // Any interaction number other than 0 to 3 asks the state manager to repeat the
                // interaction instead of throwing.
                default:
                    StateManager.RepeatInteraction();
                    break;
                #endregion Undefined States
            }
        }
        #endregion Shared Splash
        #endregion State 3 Activity Contents
    }
}
