/*
 * Runs a touch-driven lesson on three kinds of evidence (fact, quote and statistic) as a chain of
 * numbered states. Each state is a method stepped through by StateManager.Interaction, and it is
 * left through GoToState, either at its last step or from a press handler. Play goes from the
 * splash and intro videos to a type picker. The picked type is explained, then its two questions
 * are asked in turn, and each answer is checked on a yes/no overlay whose outcome picks one of
 * four follow-up states. The question in play is held as a raw definition in _currentQuestionRaw
 * and as loaded media in _currentQuestionMedia; once all three type banners are gray, the outro
 * grants a reward and ends through OnLetsGoButton, which unhooks every press handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;

namespace Imagine.Activities.TypesOfEvidence
{
    /// <summary>
    /// The activity is tagged with the Hyperstation release level and AdminOnly visibility; the
    /// code that reads the attribute decides what these do.
    /// </summary>
    [ActivityVisibilityAttribute(ReleaseLevel.Hyperstation, ReleaseVisibility.AdminOnly)]
    public class TypesOfEvidence : Activity
    {
        /// <summary>
        /// Text-only definition of one question. Each string is an asset name handed to the graphic
        /// and audio factories, except ExplanationText and the two option texts, which are shown on
        /// screen. Because this is a struct, two definitions are equal when all their fields match,
        /// and the Contains and IndexOf lookups in CorrectYesState rely on that.
        /// </summary>
        private struct TOE_Question_Raw
        {
            public string TitleGraphic;
            public string ExplanationText;
            public string ExplanationAudio;
            public string PromptAudio;
            public string TimeoutAudio;
            public string CheckGraphic;
            public string CheckAudio;
            public string Option1Text;
            public string Option1Audio;
            public string Option1YesAudio;
            public string Option1NoAudio;
            public string Option2Text;
            public string Option2Audio;
            public string Option2YesAudio;
            public string Option2NoAudio;
            /// <summary>
            /// Only the value 1 is tested for; any other value makes the option-2 audios count as
            /// the correct ones in the four Get methods of TOE_Question_Media.
            /// </summary>
            public int CorrectOption;
        }

        /// <summary>
        /// Loads and owns the sprites and audio named by one TOE_Question_Raw. It is built in the
        /// explain states or when a type moves to its second question. Its Download result is
        /// handed to StateManager.WaitFor so the state waits on every component, and Dispose
        /// releases it when the question is replaced.
        /// </summary>
        private class TOE_Question_Media : IDisposable
        {
            /// <summary>
            /// Kept so later steps can read the option texts, the explanation text and
            /// CorrectOption of the question these media belong to.
            /// </summary>
            public TOE_Question_Raw RawData;
            public IGraphic TitleGraphic;
            public IGraphic CheckGraphic;
            public IAudio ExplanationAudio;
            public IAudio PromptAudio;
            public IAudio TimeoutAudio;
            public IAudio CheckAudio;
            public IAudio Option1Audio;
            public IAudio Option2Audio;
            /// <summary>
            /// The yes/no reply audios stay private; callers reach them only through the four Get
            /// methods, which choose by CorrectOption rather than by option number.
            /// </summary>
            private IAudio _option1YesAudio;
            private IAudio _option1NoAudio;
            private IAudio _option2YesAudio;
            private IAudio _option2NoAudio;

            /// <summary>
            /// Creates one component per asset name in the raw definition, every audio as a
            /// Required instruction, and keeps a copy of the definition in RawData.
            /// </summary>
            public TOE_Question_Media(IMediaSet mediaSet, IFactory componentFactory, TOE_Question_Raw rawData)
            {
                RawData = rawData;
                TitleGraphic = componentFactory.GraphicFactory.Create(mediaSet, rawData.TitleGraphic);
                CheckGraphic = componentFactory.GraphicFactory.Create(mediaSet, rawData.CheckGraphic);
                ExplanationAudio = componentFactory.AudioFactory.Create(mediaSet, rawData.ExplanationAudio, AudioType.Instruction, AudioRequirement.Required);
                PromptAudio = componentFactory.AudioFactory.Create(mediaSet, rawData.PromptAudio, AudioType.Instruction, AudioRequirement.Required);
                TimeoutAudio = componentFactory.AudioFactory.Create(mediaSet, rawData.TimeoutAudio, AudioType.Instruction, AudioRequirement.Required);
                CheckAudio = componentFactory.AudioFactory.Create(mediaSet, rawData.CheckAudio, AudioType.Instruction, AudioRequirement.Required);
                Option1Audio = componentFactory.AudioFactory.Create(mediaSet, rawData.Option1Audio, AudioType.Instruction, AudioRequirement.Required);
                _option1YesAudio = componentFactory.AudioFactory.Create(mediaSet, rawData.Option1YesAudio, AudioType.Instruction, AudioRequirement.Required);
                _option1NoAudio = componentFactory.AudioFactory.Create(mediaSet, rawData.Option1NoAudio, AudioType.Instruction, AudioRequirement.Required);
                Option2Audio = componentFactory.AudioFactory.Create(mediaSet, rawData.Option2Audio, AudioType.Instruction, AudioRequirement.Required);
                _option2YesAudio = componentFactory.AudioFactory.Create(mediaSet, rawData.Option2YesAudio, AudioType.Instruction, AudioRequirement.Required);
                _option2NoAudio = componentFactory.AudioFactory.Create(mediaSet, rawData.Option2NoAudio, AudioType.Instruction, AudioRequirement.Required);
            }

            ~TOE_Question_Media()
            {
                // Managed sprites are not touched from the finalizer thread; Dispose releases them.
            }

            /// <summary>
            /// Returns one WaitEvent per component, twelve in all: two graphics and ten audios. A
            /// component added to the class also has to be added here and in Dispose.
            /// </summary>
            public WaitEvent[] Download()
            {
                return new WaitEvent[]
                {
                    TitleGraphic.Download(),
                    CheckGraphic.Download(),
                    ExplanationAudio.Download(),
                    PromptAudio.Download(),
                    TimeoutAudio.Download(),
                    CheckAudio.Download(),
                    Option1Audio.Download(),
                    _option1YesAudio.Download(),
                    _option1NoAudio.Download(),
                    Option2Audio.Download(),
                    _option2YesAudio.Download(),
                    _option2NoAudio.Download()
                };
            }

            /// <summary>
            /// Releases every component and then nulls the fields, so after this call the object
            /// holds no media and must not be read again; callers build a fresh instance for the
            /// next question.
            /// </summary>
            public void Dispose()
            {
                TitleGraphic.SafeDispose();
                CheckGraphic.SafeDispose();
                ExplanationAudio.SafeDispose();
                PromptAudio.SafeDispose();
                TimeoutAudio.SafeDispose();
                CheckAudio.SafeDispose();
                Option1Audio.SafeDispose();
                _option1YesAudio.SafeDispose();
                _option1NoAudio.SafeDispose();
                Option2Audio.SafeDispose();
                _option2YesAudio.SafeDispose();
                _option2NoAudio.SafeDispose();

                TitleGraphic = null;
                CheckGraphic = null;
                ExplanationAudio = null;
                PromptAudio = null;
                TimeoutAudio = null;
                CheckAudio = null;
                Option1Audio = null;
                _option1YesAudio = null;
                _option1NoAudio = null;
                Option2Audio = null;
                _option2YesAudio = null;
                _option2NoAudio = null;
            }

            /// <summary>
            /// Reply played when the user says yes to the right option. Example:
            /// FACT_QUESTION_RAW_1 has CorrectOption 2, so this returns the component built from
            /// orange_op_2_yes.
            /// </summary>
            public IAudio GetCorrectYesAudio()
            {
                return RawData.CorrectOption == 1 ? _option1YesAudio : _option2YesAudio;
            }

            /// <summary>
            /// Reply for saying no to the right option; used by CorrectNoState.
            /// </summary>
            public IAudio GetCorrectNoAudio()
            {
                return RawData.CorrectOption == 1 ? _option1NoAudio : _option2NoAudio;
            }

            /// <summary>
            /// Reply for saying yes to the wrong option; used by IncorrectYesState. With
            /// CorrectOption 1 it returns option 2's yes audio.
            /// </summary>
            public IAudio GetIncorrectYesAudio()
            {
                return RawData.CorrectOption == 1 ? _option2YesAudio : _option1YesAudio;
            }

            /// <summary>
            /// Reply for saying no to the wrong option; used by IncorrectNoState.
            /// </summary>
            public IAudio GetIncorrectNoAudio()
            {
                return RawData.CorrectOption == 1 ? _option2NoAudio : _option1NoAudio;
            }
        }

        /// <summary>
        /// A blank box graphic with text on it, used to show one explanation line as a card; the
        /// Visible setter hides or shows both parts together.
        /// </summary>
        private class PaperLabel : IDisposable
        {
            private IText _text;
            private IGraphic _paper;

            public PaperLabel(IMediaSet mediaSet, IFactory componentFactory, string labelText)
            {
                _paper = componentFactory.GraphicFactory.Create(mediaSet, "blank_box");
                _text = componentFactory.TextFactory.Create(labelText, _paper);
                _text.FontSize = 40;
                _text.Width = 400;
                // Font size and width are set before FitTextToHeight(190), so the fit starts from
                // a 40-point, 400-wide layout.
                _text.FitTextToHeight(190);
                _text.Location = new Point(40, 20);
            }

            ~PaperLabel()
            {
                // Managed sprites are not touched from the finalizer thread; Dispose releases them.
            }

            /// <summary>
            /// Reads and writes the paper's location only; the explain states place each card
            /// through this property.
            /// </summary>
            public Point Location
            {
                get { return _paper.Location; }
                set { _paper.Location = value; }
            }

            /// <summary>
            /// Write-only: it sets the same flag on the paper and the text so neither is left
            /// showing alone. QuestionState uses it to hide every card.
            /// </summary>
            public bool Visible
            {
                set { _paper.Visible = _text.Visible = value; }
            }

            /// <summary>
            /// Only the paper graphic gets a WaitEvent here; the text is not downloaded through
            /// this method.
            /// </summary>
            public WaitEvent[] Download()
            {
                return new WaitEvent[] { _paper.Download() };
            }

            /// <summary>
            /// Releases the text before the paper and nulls both. The label cannot be used
            /// afterwards, which is why the explain states dispose and clear the whole list before
            /// adding new labels.
            /// </summary>
            public void Dispose()
            {
                _text.SafeDispose();
                _paper.SafeDispose();

                _text = null;
                _paper = null;
            }
        }

        /// <summary>
        /// Backgrounds get -10 and the yes/no buttons get 10, so the buttons sit above the
        /// backgrounds; this class sets no z-index on any other sprite.
        /// </summary>
        private const int BACKGROUND_ZINDEX = -10;
        private const int BUTTON_ZINDEX = 10;

        /// <summary>
        /// The sprites and sounds below are created lazily with ?? the first time a state needs
        /// them, then reused when the state is entered again. Many stay null until their state
        /// first runs, which is why OnLetsGoButton checks for null and SetVisibility skips nulls.
        /// </summary>
        private IText       _optionText1;
        private IText       _optionText2;
        private IGraphic    _backgroundHorizontalGraphic;
        private IGraphic    _backgroundVerticalGraphic;
        private IGraphic    _backgroundQuestionGraphic;
        private IGraphic    _pickTypeBannerFact;
        private IGraphic    _pickTypeBannerQuote;
        private IGraphic    _pickTypeBannerStat;
        private IGraphic    _optionSpeak1;
        private IGraphic    _optionSpeak2;
        private IButtonSprite _yesButton;
        private IButtonSprite _noButton;
        private IVideo      _splashVideo;
        private IAudio      _types1Audio;
        private IAudio      _types2Audio;
        private IAudio      _types3Audio;
        private IAudio      _selectTypeFirst;
        private IAudio      _selectTypeNext;
        private IAudio      _yesOrNoAudio;
        private IAudio      _cardStack1Sfx;
        private IAudio      _cardStack2Sfx;
        private IAudio      _correctSfx;
        private IAudio      _incorrectSfx;
        private IAudio      _clickSfx;
        private IAudio      _yesNoSelectSfx;
        private IVideo      _introVideo;
        private IVideo      _outroVideo;

        /// <summary>
        /// Definition of the question in play. OnPickType sets it to the picked type's first
        /// question and CorrectYesState sets it to that type's second question.
        /// </summary>
        private TOE_Question_Raw _currentQuestionRaw;
        /// <summary>
        /// Media built from _currentQuestionRaw. It is replaced, with the old one disposed first,
        /// in both explain states and in CorrectYesState, and it is disposed when the picker is
        /// shown again.
        /// </summary>
        private TOE_Question_Media _currentQuestionMedia;
        /// <summary>
        /// Holds 1 or 2, set by OnOptionPressed to the option text last pressed; it is 0 until the
        /// first press. OnYesNoPressed compares it with CorrectOption.
        /// </summary>
        private int _selectedOption;

        /// <summary>
        /// Cards for the current explanation: one card for fact and quote, one per text line for
        /// statistics. The list is disposed and rebuilt in each explain state and hidden in
        /// QuestionState.
        /// </summary>
        private readonly List<PaperLabel> _explanationLabels = new List<PaperLabel>();

        /// <summary>
        /// Both flags start true and are cleared after the first pass. Only the first visit waits
        /// for the full introduction or prompt audio; later visits play a shorter cue, or the
        /// prompt, without waiting.
        /// </summary>
        private bool _firstTimePickType = true;
        private bool _firstTimeQuestion = true;

        /// <summary>
        /// This is replaced by the result of splitting the explanation text, so its length follows
        /// the number of lines in that text, not the 4 given here.
        /// </summary>
        private string[] _statExplainSubstrings = new string[4];
        /// <summary>
        /// Four slots, matching the four card steps in ExplainStatTypeState; each slot is filled
        /// once and reused on later visits.
        /// </summary>
        private readonly IAudio[] _statExplainAudios = new IAudio[4];

        #region STATE FIELDS

        /// <summary>
        /// State ids used by the [State] attributes, by GoToState and by the switch in TimedOut.
        /// They are all distinct and should stay so, because those places tell the states apart by
        /// these values.
        /// </summary>
        protected const int SPLASH_STATE = 1;
        protected const int INTRO_STATE = 2;
        protected const int PICK_TYPE_STATE = 3;
        protected const int EXPLAIN_TYPE_STATE = 4;
        protected const int EXPLAIN_STAT_TYPE_STATE = 45;
        protected const int QUESTION_STATE = 5;
        protected const int CHECK_STATE = 6;
        protected const int CORRECT_YES_STATE = 7;
        protected const int CORRECT_NO_STATE = 8;
        protected const int INCORRECT_YES_STATE = 9;
        protected const int INCORRECT_NO_STATE = 10;
        protected const int OUTRO_STATE = 11;

        #endregion

        #region QUESTIONS

        /// <summary>
        /// Each type has two questions that share the banner, explanation and check assets and
        /// differ in the prompt and the two options. The TimeoutAudio of the second fact and quote
        /// questions points back to the first question's prompt.
        /// </summary>
        private static readonly TOE_Question_Raw FACT_QUESTION_RAW_1 = new TOE_Question_Raw()
        {
            TitleGraphic = "banner_fact",
            ExplanationText = "Pieces of information that are always true and are NOT opinions.",
            ExplanationAudio = "fact_explain",
            PromptAudio = "fact_prompt_1",
            TimeoutAudio = "fact_prompt_1",
            CheckGraphic = "check_fact",
            CheckAudio = "fact_check",
            Option1Text = "Oranges are the best fruit.",
            Option1Audio = "orange_op_1",
            Option1YesAudio = "orange_op_1_yes",
            Option1NoAudio = "orange_op_1_no",
            Option2Text = "Oranges are a source of vitamin C.",
            Option2Audio = "orange_op_2",
            Option2YesAudio = "orange_op_2_yes",
            Option2NoAudio = "orange_op_2_no",
            CorrectOption = 2
        };

        private static readonly TOE_Question_Raw FACT_QUESTION_RAW_2 = new TOE_Question_Raw()
        {
            TitleGraphic = "banner_fact",
            ExplanationText = "Pieces of information that are always true and are NOT opinions.",
            ExplanationAudio = "fact_explain",
            PromptAudio = "fact_prompt_2",
            TimeoutAudio = "fact_prompt_1",
            CheckGraphic = "check_fact",
            CheckAudio = "fact_check",
            Option1Text = "Horses have hooves.",
            Option1Audio = "horse_op_1",
            Option1YesAudio = "horse_op_1_yes",
            Option1NoAudio = "horse_op_1_no",
            Option2Text = "Horses are beautiful.",
            Option2Audio = "horse_op_2",
            Option2YesAudio = "horse_op_2_yes",
            Option2NoAudio = "horse_op_2_no",
            CorrectOption = 1
        };

        private static readonly TOE_Question_Raw QUOTE_QUESTION_RAW_1 = new TOE_Question_Raw()
        {
            TitleGraphic = "banner_quote",
            ExplanationText = "When the author repeats the words of someone who knows a lot about a topic.",
            ExplanationAudio = "quote_explain",
            PromptAudio = "quote_prompt_1",
            TimeoutAudio = "quote_prompt_1",
            CheckGraphic = "check_quote",
            CheckAudio = "quote_check",
            Option1Text = "The pilot said, \"It takes hundreds of hours of practice to fly a plane well.\"",
            Option1Audio = "pilot_op_1",
            Option1YesAudio = "pilot_op_1_yes",
            Option1NoAudio = "pilot_op_1_no",
            Option2Text = "The words to our school song should be, \"O Maple Grove Academy! I will ever be glad of thee!\"",
            Option2Audio = "pilot_op_2",
            Option2YesAudio = "pilot_op_2_yes",
            Option2NoAudio = "pilot_op_2_no",
            CorrectOption = 1
        };

        private static readonly TOE_Question_Raw QUOTE_QUESTION_RAW_2 = new TOE_Question_Raw()
        {
            TitleGraphic = "banner_quote",
            ExplanationText = "When the author repeats the words of someone who knows a lot about a topic.",
            ExplanationAudio = "quote_explain",
            PromptAudio = "quote_prompt_2",
            TimeoutAudio = "quote_prompt_1",
            CheckGraphic = "check_quote",
            CheckAudio = "quote_check",
            Option1Text = "\"The bridge was badly made and should have fallen down long ago,\" the bridge engineer admitted.",
            Option1Audio = "bridge_op_1",
            Option1YesAudio = "bridge_op_1_yes",
            Option1NoAudio = "bridge_op_1_no",
            Option2Text = "The advertisement seemed to say, \"If you're not drinking our juice you're not very smart.\"",
            Option2Audio = "bridge_op_2",
            Option2YesAudio = "bridge_op_2_yes",
            Option2NoAudio = "bridge_op_2_no",
            CorrectOption = 1
        };

        /// <summary>
        /// The statistic explanation holds four lines separated by \n. ExplainStatTypeState turns
        /// each line into a card and plays stat_explain_1 to stat_explain_4 with them, so the text
        /// has to keep at least four lines.
        /// </summary>
        private static readonly TOE_Question_Raw STAT_QUESTION_RAW_1 = new TOE_Question_Raw()
        {
            TitleGraphic = "banner_stat",
            ExplanationText = "Information shown through numbers, for example:\n412 penguins were observed on the beach.\n53% of the penguins were male.\nOne out of every three penguins was sitting on an egg.",
            ExplanationAudio = "stat_explain",
            PromptAudio = "stat_prompt",
            TimeoutAudio = "stat_prompt",
            CheckGraphic = "check_stat",
            CheckAudio = "stat_check",
            Option1Text = "She lives at 4200 East 3rd Street.",
            Option1Audio = "street_op_1",
            Option1YesAudio = "street_op_1_yes",
            Option1NoAudio = "street_op_1_no",
            Option2Text = "There are 842 students in this school.",
            Option2Audio = "street_op_2",
            Option2YesAudio = "street_op_2_yes",
            Option2NoAudio = "street_op_2_no",
            CorrectOption = 2
        };

        private static readonly TOE_Question_Raw STAT_QUESTION_RAW_2 = new TOE_Question_Raw()
        {
            TitleGraphic = "banner_stat",
            ExplanationText = "Information shown through numbers, for example:\n412 penguins were observed on the beach.\n53% of the penguins were male.\nOne out of every three penguins was sitting on an egg.",
            ExplanationAudio = "stat_explain",
            PromptAudio = "stat_prompt",
            TimeoutAudio = "stat_prompt",
            CheckGraphic = "check_stat",
            CheckAudio = "stat_check",
            Option1Text = "Four out of five parents supported the new homework rule.",
            Option1Audio = "homework_op_1",
            Option1YesAudio = "homework_op_1_yes",
            Option1NoAudio = "homework_op_1_no",
            Option2Text = "The best movie of all time came out in 1977.",
            Option2Audio = "homework_op_2",
            Option2YesAudio = "homework_op_2_yes",
            Option2NoAudio = "homework_op_2_no",
            CorrectOption = 1
        };

        /// <summary>
        /// FIRST_QUESTIONS and SECOND_QUESTIONS run parallel by index in the order fact, quote,
        /// stat. CorrectYesState finds the current question in the first array and takes the entry
        /// at the same index in the second, so the two orders must match.
        /// </summary>
        private static readonly TOE_Question_Raw[] FIRST_QUESTIONS =
        {
            FACT_QUESTION_RAW_1,
            QUOTE_QUESTION_RAW_1,
            STAT_QUESTION_RAW_1
        };

        private static readonly TOE_Question_Raw[] SECOND_QUESTIONS =
        {
            FACT_QUESTION_RAW_2,
            QUOTE_QUESTION_RAW_2,
            STAT_QUESTION_RAW_2
        };

        private static readonly TOE_Question_Raw[] ALL_QUESTIONS =
        {
            FACT_QUESTION_RAW_1,
            FACT_QUESTION_RAW_2,
            QUOTE_QUESTION_RAW_1,
            QUOTE_QUESTION_RAW_2,
            STAT_QUESTION_RAW_1,
            STAT_QUESTION_RAW_2
        };

        #endregion

        /// <summary>
        /// Nothing is set up here; the states create every sprite and sound as they first run.
        /// </summary>
        public TypesOfEvidence(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        #region UNIT TEST GETTERS

        /// <summary>
        /// Protected read-only access to the internal sprites and answer values, grouped under the
        /// unit test getters so a subclass can inspect the activity.
        /// </summary>
        protected IText Test_optionText1
        {
            get { return _optionText1; }
        }

        protected IText Test_optionText2
        {
            get { return _optionText2; }
        }

        protected IGraphic Test_optionSpeak1
        {
            get { return _optionSpeak1; }
        }

        protected IGraphic Test_optionSpeak2
        {
            get { return _optionSpeak2; }
        }

        protected IGraphic Test_pickTypeBannerFact
        {
            get { return _pickTypeBannerFact; }
        }

        protected IGraphic Test_pickTypeBannerQuote
        {
            get { return _pickTypeBannerQuote; }
        }

        protected IGraphic Test_pickTypeBannerStat
        {
            get { return _pickTypeBannerStat; }
        }

        protected IButtonSprite Test_yesButton
        {
            get { return _yesButton; }
        }

        protected IButtonSprite Test_noButton
        {
            get { return _noButton; }
        }

        protected int Test_seletedOption
        {
            get { return _selectedOption; }
        }

        /// <summary>
        /// Reads CorrectOption from _currentQuestionRaw, which matches the media's RawData once the
        /// media have been built from it.
        /// </summary>
        protected int Test_correctOption
        {
            get { return _currentQuestionRaw.CorrectOption; }
        }

        #endregion

        #region ACTIVITY STATES

        /// <summary>
        /// Step 0 creates the splash video, step 1 plays it and waits, and step 2 disposes it and
        /// opens the intro. Steps past the last call RepeatInteraction, as in every state below.
        /// </summary>
        [State(SPLASH_STATE)]
        public void SplashState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _splashVideo = _splashVideo ?? InitializeVideo("splash");
                    break;
                case 1:
                    _splashVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(_splashVideo.Play());

                    // The shared sound effects are created while the splash video plays, so they
                    // are ready for the picker, the explanations and the answer checks. Unlike the
                    // other components, they are created unconditionally rather than with ??.
                    _cardStack1Sfx = InitializeAudio ("cardStack1", AudioType.Sfx, AudioRequirement.Required);
                    _cardStack2Sfx = InitializeAudio ("cardStack2", AudioType.Sfx, AudioRequirement.Required);
                    _correctSfx = InitializeAudio ("correct", AudioType.Sfx, AudioRequirement.Required);
                    _incorrectSfx = InitializeAudio ("incorrect", AudioType.Sfx, AudioRequirement.Required);
                    _clickSfx = InitializeAudio ("click", AudioType.Sfx, AudioRequirement.Required);
                    _yesNoSelectSfx = InitializeAudio ("yesNoSelect", AudioType.Sfx, AudioRequirement.Required);
                    break;
                case 2:
                    _splashVideo.SafeDispose();
                    StateManager.GoToState(INTRO_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Works like the splash state but adds a one-second Delay after the intro video, before
        /// disposing it and opening the type picker.
        /// </summary>
        [State(INTRO_STATE)]
        public void IntroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _introVideo = _introVideo ?? InitializeVideo("intro");
                    break;
                case 1:
                    _introVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(_introVideo.Play());
                    break;
                case 2:
                    StateManager.WaitFor(Delay(1000, true));
                    break;
                case 3:
                    _introVideo.SafeDispose();
                    StateManager.GoToState(PICK_TYPE_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows the three type banners on the vertical background. Step 0 prepares audio and
        /// banners, step 1 lays out and voices the page, and step 2 opens input; the state is then
        /// left only when a banner press raises OnPickType.
        /// </summary>
        [State(PICK_TYPE_STATE)]
        public void PickTypeState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _types1Audio = _types1Audio ?? InitializeAudio("types_1", type:AudioType.Instruction);
                    _types2Audio = _types2Audio ?? InitializeAudio("types_2", type: AudioType.Instruction);
                    _types3Audio = _types3Audio ?? InitializeAudio("types_3", type: AudioType.Instruction);
                    _selectTypeFirst = _selectTypeFirst ?? InitializeAudio("select_type_first", type: AudioType.Instruction);
                    _selectTypeNext = _selectTypeNext ?? InitializeAudio("select_type_next", type: AudioType.Instruction);

                    _backgroundVerticalGraphic = _backgroundVerticalGraphic ?? InitializeGraphic("background_vertical");
                    _backgroundVerticalGraphic.ZIndex = BACKGROUND_ZINDEX;

                    _pickTypeBannerFact = _pickTypeBannerFact ?? InitializeGraphic("banner_fact");
                    _pickTypeBannerQuote = _pickTypeBannerQuote ?? InitializeGraphic("banner_quote");
                    _pickTypeBannerStat = _pickTypeBannerStat ?? InitializeGraphic("banner_stat");

                    // Grayed banners belong to types that were already explained. They are not
                    // enabled again, so each type can be picked only once.
                    foreach (var banner in new[] { _pickTypeBannerFact, _pickTypeBannerQuote, _pickTypeBannerStat })
                    {
                        if (!banner.IsGrayed)
                        {
                            banner.Enable();
                        }

                        // Removing the handler before adding it keeps one OnPickType subscription
                        // per banner, however many times the picker is shown; every press handler
                        // below uses the same pattern.
                        banner.Pressed -= OnPickType;
                        banner.Pressed += OnPickType;
                    }

                    // The last question's media are released before a new type is picked; the
                    // explain state builds fresh ones.
                    _currentQuestionMedia.SafeDispose();
                    break;
                case 1:
                    // Hide the question sprites
                    SetVisibility(false, _backgroundQuestionGraphic, _optionText1, _optionText2, _optionSpeak1, _optionSpeak2);

                    _backgroundVerticalGraphic.Location = new Point(0, 0);
                    // Banners are centred on x = 475, so a 300-wide banner goes to x = 325. They
                    // are stacked at y = 100, 200 and 300.
                    _pickTypeBannerFact.Location = new Point(475 - _pickTypeBannerFact.Width / 2, 100);
                    _pickTypeBannerQuote.Location = new Point(475 - _pickTypeBannerQuote.Width / 2, 200);
                    _pickTypeBannerStat.Location = new Point(475 - _pickTypeBannerStat.Width / 2, 300);

                    // Show the type page
                    SetVisibility(true, _backgroundVerticalGraphic, _pickTypeBannerFact, _pickTypeBannerQuote, _pickTypeBannerStat);

                    // The first visit waits for the full introduction and sets select_type_first
                    // as the instruction to repeat; later visits play the shorter select_type_next
                    // instead.
                    if (_firstTimePickType)
                    {
                        WaitForAudio(_types1Audio, _types2Audio, _types3Audio, _selectTypeFirst);
                        AudioManager.SetLastInstruction(_selectTypeFirst);
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_selectTypeNext);
                    }
                    break;
                case 2:
                    _firstTimePickType = false;
                    // Input opens with a 15000 timeout argument. TimedOut has no case for this
                    // state, so only the base handling applies here.
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Explains the fact or quote type with one card. Step 0 builds and downloads the question
        /// media and the card, step 1 shows them with the explanation audio, step 2 pauses, and
        /// step 3 goes to QuestionState.
        /// </summary>
        [State(EXPLAIN_TYPE_STATE)]
        public void ExplainTypeState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _currentQuestionMedia.SafeDispose();
                    // The old media are disposed before the replacements are created from the
                    // newly picked definition.
                    _currentQuestionMedia = new TOE_Question_Media(MediaSet, Factory, _currentQuestionRaw);
                    // The state waits on all twelve media downloads, the one-second delay and the
                    // card download queued in this step.
                    StateManager.WaitFor(_currentQuestionMedia.Download());

                    _backgroundHorizontalGraphic = _backgroundHorizontalGraphic ?? InitializeGraphic("background_horizontal");
                    _backgroundHorizontalGraphic.ZIndex = BACKGROUND_ZINDEX;

                    // Old cards, which can be four from a statistic explanation, are disposed and
                    // the list is emptied before the single new card is added, so index 0 is this
                    // type's card.
                    _explanationLabels.ForEach(x => x.SafeDispose());
                    _explanationLabels.Clear();
                    _explanationLabels.Add(new PaperLabel(MediaSet, Factory, _currentQuestionMedia.RawData.ExplanationText));

                    StateManager.WaitFor(Delay(1000, true));
                    StateManager.WaitFor(_explanationLabels[0].Download());
                    break;
                case 1:
                    // nuke anything left on screen
                    SetVisibility(false, _backgroundVerticalGraphic, _pickTypeBannerFact, _pickTypeBannerQuote, _pickTypeBannerStat);

                    // gray out the title of the type we're showing
                    if (_currentQuestionRaw.TitleGraphic == FACT_QUESTION_RAW_1.TitleGraphic)
                    {
                        // Graying marks the type as done: PickTypeState will not enable it again,
                        // and CorrectYesState goes to the outro once all three are gray.
                        _pickTypeBannerFact.Gray();
                    }
                    else if (_currentQuestionRaw.TitleGraphic == QUOTE_QUESTION_RAW_1.TitleGraphic)
                    {
                        _pickTypeBannerQuote.Gray();
                    }

                    // Titles are compared as strings with the first question of each type, which
                    // shares its banner name with the second question.
                    if (_currentQuestionRaw.TitleGraphic == STAT_QUESTION_RAW_1.TitleGraphic)
                    {
                        _pickTypeBannerStat.Gray();
                    }

                    // Set up and show the type definition
                    _backgroundHorizontalGraphic.Location = new Point(0, 0);
                    _backgroundHorizontalGraphic.Visible = true;
                    // The title goes to (200, 20), the same point OnPickType slides the picked
                    // banner to, so the banner's movement ends where the title is drawn.
                    _currentQuestionMedia.TitleGraphic.Location = new Point(200, 20);
                    _explanationLabels[0].Location = new Point(160, 210);

                    WaitForAudio(_currentQuestionMedia.ExplanationAudio);
                    // One of the two card-stack effects is chosen at random and played at 0.5
                    // volume as the card appears.
                    AudioManager.PlaySfx(Random(2) == 0 ? _cardStack1Sfx : _cardStack2Sfx, 0.5f);

                    break;
                case 2:
                    StateManager.WaitFor(Delay(1000, true));
                    break;
                case 3:
                    StateManager.GoToState(QUESTION_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Statistic version of the explanation. The text is split into lines, each line becomes a
        /// card, and steps 1 to 4 lay the cards out one at a time, each with its own audio; steps 5
        /// and 6 pause and then go to QuestionState.
        /// </summary>
        [State(EXPLAIN_STAT_TYPE_STATE)]
        public void ExplainStatTypeState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _currentQuestionMedia.SafeDispose();
                    _currentQuestionMedia = new TOE_Question_Media(MediaSet, Factory, _currentQuestionRaw);
                    StateManager.WaitFor(_currentQuestionMedia.Download());

                    // Audio names are built from ExplanationAudio plus a suffix counted from 1, so
                    // stat_explain becomes stat_explain_1 through stat_explain_4.
                    for (var i = 0; i < _statExplainAudios.Count(); i++)
                    {
                        _statExplainAudios[i] = _statExplainAudios[i] ??
                            InitializeAudio(_currentQuestionMedia.RawData.ExplanationAudio + "_" + (i + 1), type: AudioType.Instruction);
                    }

                    // Steps 1 to 4 index cards 0 to 3, so the split must give at least four lines;
                    // the statistic text gives exactly four.
                    _statExplainSubstrings = _currentQuestionMedia.RawData.ExplanationText.Split(new[] { '\n' });

                    _backgroundHorizontalGraphic = _backgroundHorizontalGraphic ?? InitializeGraphic("background_horizontal");
                    _backgroundHorizontalGraphic.ZIndex = BACKGROUND_ZINDEX;

                    _explanationLabels.ForEach(x => x.SafeDispose());
                    _explanationLabels.Clear();
                    foreach (var substring in _statExplainSubstrings)
                    {
                        _explanationLabels.Add(new PaperLabel(MediaSet, Factory, substring));
                    }

                    StateManager.WaitFor(Delay(1000, true));
                    // A WaitFor is queued for every card's download, after the one-second delay.
                    _explanationLabels.ForEach(x => StateManager.WaitFor(x.Download()));
                    break;
                case 1:
                    // nuke anything left on screen
                    SetVisibility(false, _backgroundVerticalGraphic, _pickTypeBannerFact, _pickTypeBannerQuote, _pickTypeBannerStat);

                    // gray out the title of the type we're showing
                    if (_currentQuestionRaw.TitleGraphic == FACT_QUESTION_RAW_1.TitleGraphic)
                    {
                        _pickTypeBannerFact.Gray();
                    }
                    else if (_currentQuestionRaw.TitleGraphic == QUOTE_QUESTION_RAW_1.TitleGraphic)
                    {
                        _pickTypeBannerQuote.Gray();
                    }

                    if (_currentQuestionRaw.TitleGraphic == STAT_QUESTION_RAW_1.TitleGraphic)
                    {
                        _pickTypeBannerStat.Gray();
                    }

                    // Set up and show the type definition
                    _backgroundHorizontalGraphic.Location = new Point(0, 0);
                    _backgroundHorizontalGraphic.Visible = true;
                    _currentQuestionMedia.TitleGraphic.Location = new Point(200, 20);
                    // The first card sits at (160, 210), and each later step places the next card
                    // 20 right and 20 down from the one before, giving (180, 230), (200, 250) and
                    // (220, 270).
                    _explanationLabels[0].Location = new Point(160, 210);

                    WaitForAudio(_statExplainAudios[0]);
                    AudioManager.PlaySfx(Random(2) == 0 ? _cardStack1Sfx : _cardStack2Sfx, 0.5f);
                    break;
                case 2:
                    // Each step waits for its own line's audio before the next step places the
                    // following card.
                    _explanationLabels[1].Location = _explanationLabels[0].Location + new Point(20, 20);

                    WaitForAudio(_statExplainAudios[1]);
                    AudioManager.PlaySfx(Random(2) == 0 ? _cardStack1Sfx : _cardStack2Sfx, 0.5f);
                    break;
                case 3:
                    _explanationLabels[2].Location = _explanationLabels[1].Location + new Point(20, 20);

                    WaitForAudio(_statExplainAudios[2]);
                    AudioManager.PlaySfx(Random(2) == 0 ? _cardStack1Sfx : _cardStack2Sfx, 0.5f);
                    break;
                case 4:
                    _explanationLabels[3].Location = _explanationLabels[2].Location + new Point(20, 20);

                    WaitForAudio(_statExplainAudios[3]);
                    AudioManager.PlaySfx(Random(2) == 0 ? _cardStack1Sfx : _cardStack2Sfx, 0.5f);
                    break;
                case 5:
                    StateManager.WaitFor(Delay(1000, true));
                    break;
                case 6:
                    StateManager.GoToState(QUESTION_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows the current question's two options with speaker buttons. Step 0 creates and fills
        /// the sprites, step 1 lays them out and plays the prompt, and step 2 opens input;
        /// OnOptionPressed leaves the state.
        /// </summary>
        [State(QUESTION_STATE)]
        public void QuestionState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _backgroundQuestionGraphic = _backgroundQuestionGraphic ?? InitializeGraphic("background_question");
                    _backgroundQuestionGraphic.ZIndex = BACKGROUND_ZINDEX;

                    // The text sprite is created once, and for each question its text is replaced
                    // and fitted into a 290 by 180 box.
                    _optionText1 = _optionText1 ?? InitializeText();
                    _optionText1.SetText(_currentQuestionMedia.RawData.Option1Text);
                    _optionText1.Width = 290;
                    _optionText1.Height = 180;
                    _optionText1.FitTextToHeight(180);
                    // Enabled again here because CheckState disables both option texts and
                    // IncorrectNoState disables one of them.
                    _optionText1.Enable();
                    _optionText1.Pressed -= OnOptionPressed;
                    _optionText1.Pressed += OnOptionPressed;

                    _optionText2 = _optionText2 ?? InitializeText();
                    _optionText2.SetText(_currentQuestionMedia.RawData.Option2Text);
                    _optionText2.Width = 290;
                    _optionText2.Height = 180;
                    _optionText2.FitTextToHeight(180);
                    _optionText2.Enable();
                    _optionText2.Pressed -= OnOptionPressed;
                    _optionText2.Pressed += OnOptionPressed;

                    // Both speaker buttons use the same speak graphic; OnSpeakPressed tells them
                    // apart by sender.
                    _optionSpeak1 = _optionSpeak1 ?? InitializeGraphic("speak");
                    _optionSpeak1.Enable();
                    _optionSpeak1.Pressed -= OnSpeakPressed;
                    _optionSpeak1.Pressed += OnSpeakPressed;

                    _optionSpeak2 = _optionSpeak2 ?? InitializeGraphic("speak");
                    _optionSpeak2.Enable();
                    _optionSpeak2.Pressed -= OnSpeakPressed;
                    _optionSpeak2.Pressed += OnSpeakPressed;
                    break;
                case 1:
                    // The horizontal background and all cards are hidden; the title graphic stays
                    // and is moved to its place in the question layout.
                    SetVisibility(false, _backgroundHorizontalGraphic);

                    // reset all the explanation labels, they'll get turned back on in later states (if needed)
                    _explanationLabels.ForEach(x => { x.Visible = false; });

                    _backgroundQuestionGraphic.Location = new Point(0, 0);
                    _currentQuestionMedia.TitleGraphic.Location = new Point(200, 20);
                    // The options sit side by side at x = 50 and x = 450, each with its speaker
                    // button below it at y = 442.
                    _optionText1.Location = new Point(50, 250);
                    _optionText2.Location = new Point(450, 250);
                    _optionSpeak1.Location = new Point(155, 442);
                    _optionSpeak2.Location = new Point(557, 442);

                    SetVisibility(true, _backgroundQuestionGraphic, _optionText1, _optionText2, _optionSpeak1, _optionSpeak2);
                    // Only the first question of the run waits for its prompt. Later ones,
                    // including a second question reached from CorrectYesState, play the prompt
                    // without waiting.
                    if (_firstTimeQuestion)
                    {
                        WaitForAudio(_currentQuestionMedia.PromptAudio);
                        _firstTimeQuestion = false;
                    }
                    else
                    {
                        AudioManager.Play(_currentQuestionMedia.PromptAudio);
                    }
                    // The timeout audio set here can differ from the prompt: the second fact and
                    // quote questions use their first question's prompt.
                    AudioManager.SetLastInstruction(_currentQuestionMedia.TimeoutAudio);
                    break;
                case 2:
                    // Input opens with a 15000 timeout argument; the state waits here until an
                    // option text is pressed.
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Asks whether the selected option is an example of the type. Step 0 prepares the yes/no
        /// buttons, step 1 shows the check overlay with its audio, and step 2 plays the yes-or-no
        /// cue and opens input; OnYesNoPressed leaves the state.
        /// </summary>
        [State(CHECK_STATE)]
        public void CheckState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _yesOrNoAudio = _yesOrNoAudio ?? InitializeAudio("yes_or_no", type: AudioType.Instruction);

                    // Each button has normal, highlight and dim frames. ShowNormal resets any
                    // depressed or highlighted look left from an earlier answer, and Enable undoes
                    // a Disable from CorrectNoState or IncorrectYesState.
                    _yesButton = _yesButton ?? InitializeButtonSprite("yes", "yes_highlight", "yes_dim");
                    _yesButton.ShowNormal();
                    _yesButton.ZIndex = BUTTON_ZINDEX;
                    _yesButton.Enable();
                    _yesButton.Pressed -= OnYesNoPressed;
                    _yesButton.Pressed += OnYesNoPressed;

                    _noButton = _noButton ?? InitializeButtonSprite("no", "no_highlight", "no_dim");
                    _noButton.ShowNormal();
                    _noButton.ZIndex = BUTTON_ZINDEX;
                    _noButton.Enable();
                    _noButton.Pressed -= OnYesNoPressed;
                    _noButton.Pressed += OnYesNoPressed;
                    break;
                case 1:
                    // Release the page from the surly grasp of the button text boxes.
                    SetEnabled(false, _optionText1, _optionText2);

                    // There's a transparent portion of the check graphic, we want the crisp
                    // edges of the page and any explanation labels to still be onscreen.
                    _currentQuestionMedia.TitleGraphic.Visible = false;
                    // The check graphic is placed at (160, 0), with the buttons on it at (190,
                    // 130) and (445, 130).
                    _currentQuestionMedia.CheckGraphic.Location = new Point(160, 0);
                    _yesButton.Location = new Point(190, 130);
                    _noButton.Location = new Point(445, 130);

                    SetVisibility(true, _currentQuestionMedia.CheckGraphic, _yesButton, _noButton);

                    // The check audio is waited on, so step 2 plays the yes/no cue only after it.
                    WaitForAudio(_currentQuestionMedia.CheckAudio);
                    break;
                case 2:
                    AudioManager.PlayInstruction(_yesOrNoAudio);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The user said yes to the right option. This state plays the correct effect and the
        /// reply, then either loads the type's second question or returns to the picker or goes to
        /// the outro.
        /// </summary>
        [State(CORRECT_YES_STATE)]
        public void CorrectYesState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    WaitForAudio(_correctSfx);

                    // Bring back the page, hide the check buttons.
                    SetVisibility(false, _currentQuestionMedia.CheckGraphic, _yesButton, _noButton);
                    SetVisibility(true, _currentQuestionMedia.TitleGraphic);
                    break;
                case 1:
                    WaitForAudio(_currentQuestionMedia.GetCorrectYesAudio());
                    break;
                case 2:
                    // Struct equality compares every field, so Contains finds the current
                    // definition in FIRST_QUESTIONS only while the first question of a type is
                    // being played.
                    if (FIRST_QUESTIONS.Contains(_currentQuestionMedia.RawData))
                    {
                        // Example: with QUOTE_QUESTION_RAW_1 in play, IndexOf gives 1, and
                        // SECOND_QUESTIONS[1] is QUOTE_QUESTION_RAW_2.
                        _currentQuestionMedia.SafeDispose();

                        // - Copy questions definition to a list.
                        // - Find the position of our current question in the "first questions" list.
                        // - Dig out the corresponding question in the "second question" list.
                        _currentQuestionRaw = SECOND_QUESTIONS[FIRST_QUESTIONS.ToList().IndexOf(_currentQuestionRaw)];

                        // The second question skips the explain states, so its media are built and
                        // downloaded here before QuestionState shows it.
                        _currentQuestionMedia = new TOE_Question_Media(MediaSet, Factory, _currentQuestionRaw);
                        StateManager.WaitFor(_currentQuestionMedia.Download());

                        StateManager.GoToState(QUESTION_STATE);
                    }
                    else
                    {
                        // go back to the type picker if any banners are enabled
                        if (!_pickTypeBannerFact.IsGrayed || !_pickTypeBannerQuote.IsGrayed || !_pickTypeBannerStat.IsGrayed)
                        {
                            // A banner that is not yet gray means a type is still unexplained, so
                            // the picker is shown again; once all three are gray, the run ends in
                            // the outro.
                            StateManager.GoToState(PICK_TYPE_STATE);
                        }
                        else
                        {
                            StateManager.GoToState(OUTRO_STATE);
                        }
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The user said no to the right option. The no button is disabled and shown pressed, and
        /// yes is highlighted, so the only way on is to press yes, which OnYesNoPressed sends to
        /// CorrectYesState.
        /// </summary>
        [State(CORRECT_NO_STATE)]
        public void CorrectNoState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    break;
                case 1:
                    _noButton.Disable();
                    _noButton.ShowDepressed();
                    _yesButton.ShowHighlight();
                    WaitForInstruction(_currentQuestionMedia.GetCorrectNoAudio());
                    break;
                case 2:
                    // Input opens with 30000 rather than the usual 15000; if it runs out, TimedOut
                    // makes the yes button flash.
                    EnableUserInput(30000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The user said yes to the wrong option. Yes is disabled and no is highlighted, so the
        /// next press is no, which leads to IncorrectNoState because the selection is still wrong.
        /// </summary>
        [State(INCORRECT_YES_STATE)]
        public void IncorrectYesState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    WaitForAudio(_incorrectSfx);
                    _yesButton.Disable();
                    _yesButton.ShowDepressed();
                    _noButton.ShowHighlight();
                    break;
                case 1:
                    WaitForInstruction(_currentQuestionMedia.GetIncorrectYesAudio());
                    break;
                case 2:
                    // As in CorrectNoState, input opens with 30000, and TimedOut flashes the
                    // remaining button, here no.
                    EnableUserInput(30000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The user said no to the wrong option. The check overlay is removed, the wrong option is
        /// grayed and locked, and the other option is enabled; the user picks again, which leads
        /// back through CheckState.
        /// </summary>
        [State(INCORRECT_NO_STATE)]
        public void IncorrectNoState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    break;
                case 1:
                    SetVisibility(false, _currentQuestionMedia.CheckGraphic, _yesButton, _noButton);
                    SetVisibility(true, _currentQuestionMedia.TitleGraphic);

                    // gray out the answer text box of the originally selected option (incorrect)
                    var original = _selectedOption == 1 ? _optionText1 : _optionText2;
                    // Disabling the wrong option leaves only the other option text to press.
                    original.Disable();

                    // highlight ALL the text of the answer of the originally selected option (incorrect)
                    // even though highlighting the answer wasn't enabled at the start this state
                    var highlightedOption = original.GetHighlightColor();
                    // The highlight color is swapped to the gray color only for this call and then
                    // restored, so the wrong option shows a gray highlight while later highlights
                    // keep the normal color.
                    original.SetHighlightColor(original.GetGrayColor());
                    original.HighlightAllText();
                    original.SetHighlightColor(highlightedOption);

                    // re-enable the other option
                    var cold = _selectedOption != 1 ? _optionText1 : _optionText2;
                    // Only the other option is enabled again; CheckState had disabled both texts.
                    cold.Enable();

                    WaitForAudio(_currentQuestionMedia.GetIncorrectNoAudio());
                    // The timeout audio is set as the last instruction, as in QuestionState,
                    // because the user is back to picking an option.
                    AudioManager.SetLastInstruction(_currentQuestionMedia.TimeoutAudio);
                    break;
                case 2:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Step 0 creates the outro video. Step 1 hides the question page, plays the video and
        /// grants one booster bit, step 2 disposes the video and opens input, and step 3 ends the
        /// activity.
        /// </summary>
        [State(OUTRO_STATE)]
        public void OutroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // DisableUserInput is passed true here, unlike in every other state.
                    DisableUserInput(true);
                    _outroVideo = _outroVideo ?? InitializeVideo("outro");
                    break;
                case 1:
                    // Release all sprites
                    SetVisibility(false, _currentQuestionMedia.TitleGraphic, _backgroundQuestionGraphic, _optionText1, _optionText2, _optionSpeak1, _optionSpeak2);
                    _outroVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(_outroVideo.Play());

                    // The reward is added in the step that starts the outro video, one bit each
                    // time this step runs.
                    RewardManager.AddOrangeBoosterBit(1);
                    break;
                case 2:
                    _outroVideo.SafeDispose();
                    EnableUserInput(15000);
                    break;
                case 3:
                    // Ends the activity the way the lets-go button does, including unhooking the
                    // press handlers.
                    OnLetsGoButton();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Press handler for the three banners. It sets the picked type's first question, disables
        /// the banner so it can't be pressed again, slides it over 1000 with easing to the title
        /// spot (200, 20), and opens the explain state; statistics use their own multi-card explain
        /// state.
        /// </summary>
        private void OnPickType(object sender, PressEventArgs pressEventArgs)
        {
            if (sender == _pickTypeBannerFact)
            {
                _currentQuestionRaw = FACT_QUESTION_RAW_1;
                _pickTypeBannerFact.Disable();
                _pickTypeBannerFact.MoveTo(new Point(200, 20), 1000, EaseType.EaseInOutAll);
                StateManager.GoToState(EXPLAIN_TYPE_STATE);
                AudioManager.PlaySfx(_clickSfx, 0.5f);
            }
            else if (sender == _pickTypeBannerQuote)
            {
                _currentQuestionRaw = QUOTE_QUESTION_RAW_1;
                _pickTypeBannerQuote.Disable();
                _pickTypeBannerQuote.MoveTo(new Point(200, 20), 1000, EaseType.EaseInOutAll);
                StateManager.GoToState(EXPLAIN_TYPE_STATE);
                AudioManager.PlaySfx(_clickSfx, 0.5f);
            }
            else if (sender == _pickTypeBannerStat)
            {
                _currentQuestionRaw = STAT_QUESTION_RAW_1;
                _pickTypeBannerStat.Disable();
                _pickTypeBannerStat.MoveTo(new Point(200, 20), 1000, EaseType.EaseInOutAll);
                StateManager.GoToState(EXPLAIN_STAT_TYPE_STATE);
                AudioManager.PlaySfx(_clickSfx, 0.5f);
            }
            else
            {
                // Only the three banners subscribe this handler, so any other sender is treated as
                // an error and throws.
                throw new Exception("Reached OnPickType event from an object other than the three pick type buttons, which should be impossible.");
            }
        }

        /// <summary>
        /// Press handler for the option texts. It highlights the pressed option, stores 1 or 2 in
        /// _selectedOption and opens the check; an unknown sender throws before the state changes.
        /// </summary>
        private void OnOptionPressed(object sender, PressEventArgs e)
        {
            if (sender == _optionText1)
            {
                _optionText1.HighlightAllText();
                _selectedOption = 1;

                AudioManager.PlaySfx(_clickSfx, 0.5f);
            }
            else if (sender == _optionText2)
            {
                _optionText2.HighlightAllText();
                _selectedOption = 2;

                AudioManager.PlaySfx(_clickSfx, 0.5f);
            }
            else
            {
                throw new Exception("OnOptionPressed reached from neither option");
            }

            StateManager.GoToState(CHECK_STATE);
        }

        /// <summary>
        /// Reads an option aloud from the current question media. The state does not change, so it
        /// can be pressed any number of times while QuestionState waits.
        /// </summary>
        private void OnSpeakPressed(object sender, PressEventArgs e)
        {
            if (sender == _optionSpeak1)
            {
                AudioManager.Play(_currentQuestionMedia.Option1Audio);
            }
            else if (sender == _optionSpeak2)
            {
                AudioManager.Play(_currentQuestionMedia.Option2Audio);
            }
            else
            {
                throw new Exception("OnSpeakPressed reached from neither speaker button");
            }
        }

        /// <summary>
        /// Turns the selection and the yes/no answer into one of four states. Example:
        /// FACT_QUESTION_RAW_1 has CorrectOption 2, so selecting option 1 and pressing no gives
        /// INCORRECT_NO_STATE, while selecting option 2 and pressing no gives CORRECT_NO_STATE.
        /// </summary>
        private void OnYesNoPressed(object sender, PressEventArgs e)
        {
            // Flashing started by TimedOut is stopped on any press, before the sender is checked.
            _yesButton.StopFlashing();
            _noButton.StopFlashing();

            if (sender == _yesButton)
            {
                AudioManager.PlaySfx(_yesNoSelectSfx, 0.5f);
                StateManager.GoToState(_selectedOption == _currentQuestionMedia.RawData.CorrectOption ? CORRECT_YES_STATE : INCORRECT_YES_STATE);
            }
            else if (sender == _noButton)
            {
                AudioManager.PlaySfx(_yesNoSelectSfx, 0.5f);
                StateManager.GoToState(_selectedOption == _currentQuestionMedia.RawData.CorrectOption ? CORRECT_NO_STATE : INCORRECT_NO_STATE);
            }
            else
            {
                throw new Exception("OnYesNoPressed reached from neither button");
            }
        }

        /// <summary>
        /// Sets the visibility of one or more visible components
        /// </summary>
        /// <param name="visibility">Make the sprite visible?</param>
        /// <param name="sprites">Variable sized list of IVisbileComponents</param>
        private static void SetVisibility(bool visibility, params IVisibleComponent[] sprites)
        {
            // Null entries are skipped, so sprites whose state has not run yet can be passed. The
            // first time the picker runs, QuestionState's sprites are still null and are passed
            // this way.
            foreach (var sprite in sprites.Where(sprite => sprite != null))
            {
                sprite.Visible = visibility;
            }
        }

        /// <summary>
        /// Sets the enabled state of one or more sprites
        /// </summary>
        /// <param name="enabled">Enable the sprite?</param>
        /// <param name="sprites">Variable sized list of ISprites</param>
        private static void SetEnabled(bool enabled, params ISprite[] sprites)
        {
            // Null entries are skipped as in SetVisibility; each remaining sprite gets Enable or
            // Disable.
            foreach (var sprite in sprites.Where(sprite => sprite != null))
            {
                if (enabled)
                {
                    sprite.Enable();
                }
                else
                {
                    sprite.Disable();
                }
            }
        }

        #region ACTIVITY EXTENSION OVERRIDES

        /// <summary>
        /// Unhooks every press handler this class subscribed, checking each sprite for null because
        /// it exists only if its state ran, then calls the base implementation.
        /// </summary>
        public override void OnLetsGoButton()
        {
            if (_pickTypeBannerFact != null)
            {
                _pickTypeBannerFact.Pressed -= OnPickType;
            }

            if (_pickTypeBannerQuote != null)
            {
                _pickTypeBannerQuote.Pressed -= OnPickType;
            }

            if (_pickTypeBannerStat != null)
            {
                _pickTypeBannerStat.Pressed -= OnPickType;
            }

            if (_optionText1 != null)
            {
                _optionText1.Pressed -= OnOptionPressed;
            }

            if (_optionText2 != null)
            {
                _optionText2.Pressed -= OnOptionPressed;
            }

            if (_optionSpeak1 != null)
            {
                _optionSpeak1.Pressed -= OnSpeakPressed;
            }

            if (_optionSpeak2 != null)
            {
                _optionSpeak2.Pressed -= OnSpeakPressed;
            }

            if (_yesButton != null)
            {
                _yesButton.Pressed -= OnYesNoPressed;
            }

            if (_noButton != null)
            {
                _noButton.Pressed -= OnYesNoPressed;
            }

            base.OnLetsGoButton();
        }

        /// <summary>
        /// On an input timeout in CorrectNoState or IncorrectYesState, the one button left to press
        /// starts flashing until OnYesNoPressed stops it. Every state then gets the base handling.
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {
            switch (StateManager.State)
            {
                case CORRECT_NO_STATE:
                    _yesButton.StartFlashing();
                    break;
                case INCORRECT_YES_STATE:
                    _noButton.StartFlashing();
                    break;
            }

            base.TimedOut(timedOutTimes);
        }

        #endregion

        #endregion
    }
}
