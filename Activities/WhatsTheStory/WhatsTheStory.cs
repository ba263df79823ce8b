/*
 * Runs a reading activity as a numbered state machine. It plays an intro video and a story-map
 * introduction, then shows a title page of glossary words the student clicks. Next comes a
 * narrated book with word-by-word highlighting, where bolded words open a glossary box. It ends
 * with four drag-and-drop questions that fill in a story map, followed by a closing prompt. Each
 * [State] method switches on StateManager.Interaction, and control passes between states through
 * GoToState, GoToInteraction and press handlers attached inside the states. Most assets are
 * created lazily in the states and kept in fields, so later states depend on earlier ones:
 * InitializeBook fills _dictWords and _book before the glossary and reading states use them, and
 * _numTimesVisitedState6 is the shared index that picks each story-map part, its audio and its
 * answers. An even or odd dataset number switches between a two-map layout with a completed
 * example and a single map taught part by part.
 */
using Imagine.Activities.Extensions;
using Imagine.Activities.Passage;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Interface.Enum;
using Imagine.Interface.Static;

namespace Imagine.Activities.WhatsTheStory {
    /// <summary>
    /// The constructor only loads the dataset data. The sprites, audio and handlers are created
    /// later by the state methods, starting with IntroductionState interaction 0 and InitializeBook
    /// in interaction 13.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.INTERNAL, ReleaseVisibility.ON)]
    [ProductFeature(Product.UNLEASH)]
    public class WhatsTheStory : Activity {
        /// <summary>
        /// One glossary entry on the title page. NotLocked is true until the word is clicked, and
        /// HasBeenClicked marks that its definition was heard.
        /// </summary>
        protected class GlossaryWord {
            /// <summary>
            /// Played just before DefinitionAudio in GlossaryWordsState. It is also handed to the
            /// glossary box as its WordAudio when the matching bolded word is clicked in the book.
            /// </summary>
            public IAudio WordAudio {
                get;
                private set;
            }

            /// <summary>
            /// Its Started, Stopped and CuePointReached events are hooked in
            /// SetupGlossaryWordEvents to drive the word-by-word highlighting of the Definition
            /// text while it plays.
            /// </summary>
            public IAudio DefinitionAudio {
                get;
                private set;
            }

            /// <summary>
            /// Null unless Student.L1 differs from Student.L2. The value, null included, is passed
            /// to the glossary box unchanged.
            /// </summary>
            public IAudio TranslatedAudio {
                get;
                private set;
            }

            /// <summary>
            /// Shown on the title page in introduction interaction 15. Pressing it stores this
            /// entry in _clicked and enters GLOSSARY_WORDS_STATE.
            /// </summary>
            public IText Word {
                get;
                private set;
            }

            /// <summary>
            /// Hidden at setup and made visible only by the word's Pressed handler, so definitions
            /// appear one at a time as the student clicks.
            /// </summary>
            public IText Definition {
                get;
                private set;
            }

            /// <summary>
            /// Read by EnableGlossaryWords and by the glos_click audio handlers. Only words where
            /// it is still true are flashed and highlighted.
            /// </summary>
            public bool NotLocked {
                get;
                set;
            }

            /// <summary>
            /// AllGlossaryWordsClicked combines this flag over every word to decide when the book
            /// can be read.
            /// </summary>
            public bool HasBeenClicked {
                get;
                set;
            }

            /// <summary>
            /// Both flags start in their unclicked setting. translatedAudio may be null; the other
            /// arguments are stored as given.
            /// </summary>
            public GlossaryWord(IText word, IAudio wordAudio, IAudio translatedAudio, IText definition, IAudio definitionAudio) {
                NotLocked = true;
                HasBeenClicked = false;

                Word = word;
                WordAudio = wordAudio;
                DefinitionAudio = definitionAudio;
                Definition = definition;
                TranslatedAudio = translatedAudio;
                // The highlight is dropped while the word is held down and restored on release.
                Word.PressBegan += (s, e) => Word.Unhighlight();
                Word.PressEnded += (s, e) => Word.Highlight();
            }
        }

        /// <summary>
        /// One draggable answer card with its text and narration. Locked marks a wrong choice that
        /// cannot be used again for this question.
        /// </summary>
        protected class StoryMapButton {
            /// <summary>
            /// The draggable card graphic. During a drag it is detached from its parent, and it is
            /// reattached to _detailBg when the press ends.
            /// </summary>
            public IGraphic Button {
                get;
                private set;
            }

            /// <summary>
            /// Created with the card as its parent, so it moves with the card. Its text is compared
            /// with _correct to judge a drop and to find the correct card.
            /// </summary>
            public IText IText {
                get;
                private set;
            }

            /// <summary>
            /// The narration for this choice, taken from _choiceAudio by the card's text and played
            /// on a plain press without a drag.
            /// </summary>
            public IAudio IAudio {
                get;
                private set;
            }

            /// <summary>
            /// Set after a wrong drop and after the correct drop. FirstIncorrectState and
            /// SecondIncorrectState re-enable only cards where it is still false.
            /// </summary>
            public bool Locked {
                get;
                set;
            }

            /// <summary>
            /// A new card starts unlocked. MultipleChoiceState builds three new instances for every
            /// question.
            /// </summary>
            public StoryMapButton(IGraphic button, IText text, IAudio audio) {
                Button = button;
                IText = text;
                IAudio = audio;
                Locked = false;
            }

            /// <summary>
            /// Shows or hides the card graphic and its text together, as the flag says.
            /// </summary>
            public void Visible(bool visibility) {
                if (visibility) {
                    Button.Visible = true;
                    IText.Visible = true;
                } else {
                    Button.Visible = false;
                    IText.Visible = false;
                }
            }
        }

        /// <summary>
        /// The three highlight colours are equal. The first is the glow on the story-map close-ups,
        /// the second colours title-page words and answer card texts, and the third colours
        /// narrated page words.
        /// </summary>
        private readonly Color MULTIPLE_CHOICE_BOX_HIGHLIGHT_COLOR = Colors.DarkOrange;
        private readonly Color GLOSSARY_TEXT_HIGHLIGHT_COLOR = Colors.DarkOrange;
        private readonly Color PAGE_TEXT_HIGHLIGHT_COLOR = Colors.DarkOrange;

        /// <summary>
        /// State ids used in the State attributes and GoToState calls. ODD_DATASET_FINALE_STATE and
        /// EVEN_DATASET_FINALE_STATE also serve as interaction numbers 11 and 12 inside
        /// IntroductionState, so changing their values changes those jumps too.
        /// </summary>
        protected const int INTRODUCTION_STATE = 1;
        protected const int GLOSSARY_WORDS_STATE = 2;
        protected const int READ_BOOK_STATE = 3;
        protected const int END_BOOK_STATE = 4;
        protected const int SHOW_GLOSSARY_BOX_STATE = 5;
        protected const int STORYMAP_STATE = 6;
        protected const int MULTIPLE_CHOICE_STATE = 7;
        protected const int FIRST_INCORRECT_STATE = 8;
        protected const int SECOND_INCORRECT_STATE = 9;
        protected const int CORRECT_CHOICE_STATE = 10;
        protected const int ODD_DATASET_FINALE_STATE = 11;
        protected const int EVEN_DATASET_FINALE_STATE = 12;

        /// <summary>
        /// Shared drawing order for page text, the title, illustrations, dataset-9 click boxes and
        /// the large correct-answer text.
        /// </summary>
        private const int TEXT_AND_GRAPHICS_ZINDEX = 10;
        private readonly Point ORIGIN = new Point(0, 0);

        /// <summary>
        /// Built once in the constructor from the dataset number. The book pages, glossary entries
        /// and story-map answers all come from it.
        /// </summary>
        private readonly WhatsTheStoryDatasetData _data;
        private IText _title;
        private IGraphic _background;
        private IGraphic _storymapBg;
        private IGraphic _setGraphic;
        private IGraphic _charGraphic;
        private IGraphic _probGraphic;
        private IGraphic _solGraphic;
        private IVideo _intro;
        private IText _titleComplete;
        private IText _setComplete;
        private IText _charComplete;
        private IText _probComplete;
        private IText _solComplete;
        private IAudio _final2;
        private IAudio _letsGo;
        private IAudio _introAudio;
        private IAudio _introSet;
        private IAudio _introChar;
        private IAudio _introProb;
        private IAudio _introSol;
        private IAudio _introPractice;
        private IGraphic _flourish;
        private IGraphic _titlepage;
        private IAudio _glosIntro;
        private IAudio _glosClick;
        private IGraphic _openBook;
        private IGraphic _pageButton;
        /// <summary>
        /// The story-map part currently asked about. It is chosen in StoryMapState interaction 0
        /// and then flashed, highlighted, enabled and disabled by later states and by the
        /// click_here audio handlers.
        /// </summary>
        private IGraphic _currentRegion;
        /// <summary>
        /// Where the dragged card was when its press began. It snaps the card back after a miss and
        /// after a wrong or correct drop.
        /// </summary>
        private Point _lastBoxPoint;
        /// <summary>
        /// Text of the card being dragged, set on PressBegan. PressEnded compares it with _correct.
        /// </summary>
        private IText _currentTextBox;
        /// <summary>
        /// The card text holding the correct answer for the current question. It flashes while
        /// try_this_one plays.
        /// </summary>
        private IText _correctTextBox;
        private IGraphic _arrows;
        private IGraphic _detailBg;
        private IGraphic _detailGraphic;
        private IGraphic _button1;
        private IGraphic _button2;
        private IGraphic _button3;
        private IText _setText;
        private IText _charText;
        private IText _probText;
        private IText _solText;
        private IText _correctText;
        private IText _text1;
        private IText _text2;
        private IText _text3;
        private IAudio _moveon;
        private IAudio _clickBold;
        private IAudio _clickHere;
        private IAudio _smReady;
        private IAudio _question;
        private IAudio _timeout;
        private IAudio _feedback;
        private IAudio _congrats;
        private IAudio _clickX;
        private IAudio _correctAudio;
        private IAudio _incorrectAudio;
        /// <summary>
        /// Built in SecondIncorrectState from the sorry and try_this_one clips, played as one
        /// instruction.
        /// </summary>
        private AudioSequence _sorry;
        /// <summary>
        /// The instruction remembered when the glossary opens, and put back by
        /// CloseGlossaryButtonPressed.
        /// </summary>
        private AudioSequence _lastInstructionAudio;

        /// <summary>
        /// The title-page glossary word pressed last. GlossaryWordsState plays its word and
        /// definition audio.
        /// </summary>
        private GlossaryWord _clicked;
        private IRectangleSprite _grayBackground;
        /// <summary>
        /// The card pressed last. The incorrect and correct states gray it, lock it and move it
        /// back.
        /// </summary>
        private StoryMapButton _clickedButton;
        private SimplePassageBook _book;
        private SmallPassageGlossary _glossaryBox;

        /// <summary>
        /// Title-page glossary entries keyed by the word text from GetGlossaryWords. Book clicks
        /// reach an entry through GetGlossaryWordFromClickableWord.
        /// </summary>
        private Dictionary<string, GlossaryWord> _dictWords;
        /// <summary>
        /// Answer text to narration for the current question, rebuilt each question.
        /// </summary>
        private Dictionary<string, IAudio> _choiceAudio;
        /// <summary>
        /// Occurrence counts per spoken word. Page narration and definition narration share it, and
        /// each clears it when its audio starts.
        /// </summary>
        private Dictionary<string, int> _wordInstances;
        /// <summary>
        /// Maps a single word to the full multi-word clickable phrase it belongs to; filled in
        /// InitializeClickableWordDictionaries.
        /// </summary>
        private Dictionary<string, string> _wordToPhrase;
        /// <summary>
        /// Dataset 9 only: maps each click box to the clickable word it opens.
        /// </summary>
        private Dictionary<IRectangleSprite, string> _clickBoxToWord;

        /// <summary>
        /// The three cards of the current question, in order button1, button2, button3. The drag
        /// handlers index into it by position.
        /// </summary>
        private List<StoryMapButton> _buttons;
        /// <summary>
        /// The four map parts in question order: setting, characters, problem, solution.
        /// </summary>
        private List<IGraphic> _storyMapParts;
        private List<IGraphic> _storyMapDetailGraphics;
        private List<IAudio> _storyMapDetailAudios;
        private List<IText> _storyMapText;
        /// <summary>
        /// The sprites that the introduction and the story map show or hide as a group. It grows as
        /// the introduction adds the completed texts and StoryMapState adds the title.
        /// </summary>
        private List<ISprite> _storyMap;
        /// <summary>
        /// Dataset 9 only: the click boxes placed for the current spread, disposed on each
        /// page-curl press.
        /// </summary>
        private List<IRectangleSprite> _clickBoxes;
        /// <summary>
        /// The three answer texts of the current question after shuffling. Index n feeds card n+1.
        /// </summary>
        private List<string> _texts;

        /// <summary>
        /// True for even dataset numbers. It is set at the start of the introduction and read as
        /// late as the finale.
        /// </summary>
        private bool _evenDataset;
        private bool _state3Visited;
        private bool _isMoveOnButtonEnabled;
        /// <summary>
        /// Number of two-page spreads in the data, not counting the title page.
        /// </summary>
        private int _numPages;
        /// <summary>
        /// The spread currently shown, from 1 to _numPages. It is compared with _numPages to detect
        /// the last spread.
        /// </summary>
        private int _pageNumber;
        /// <summary>
        /// Story-map questions started since the book was read, 1 to 4 during the questions. The
        /// part lists are indexed with this value minus 1.
        /// </summary>
        private int _numTimesVisitedState6;
        /// <summary>
        /// Wrong drops for the current question, reset to 0 when each question starts.
        /// </summary>
        private int _clickedIncorrect;
        /// <summary>
        /// State and interaction to return to when the glossary box closes.
        /// </summary>
        private int _previousState;
        private int _previousInteraction;
        /// <summary>
        /// Cue points reached since the current page audio started, compared with the left page's
        /// word count.
        /// </summary>
        private int _wordIndex;
        /// <summary>
        /// Audio name prefixes in part order. A prefix plus 1, 2 or 3 names a choice clip, for
        /// example set1.
        /// </summary>
        private string[] _prefix;
        /// <summary>
        /// Correct answer text for the current question.
        /// </summary>
        private string _correct;

        /// <summary>
        /// Protected getters that hand derived classes the private fields. Reference types come
        /// back as the live objects, so changes made through them reach the activity.
        /// </summary>
        protected WhatsTheStoryDatasetData Test_Data { get { return _data; } }
        protected IGraphic Test_SettingGraphic { get { return _setGraphic; } }
        protected IGraphic Test_CharactersGraphic { get { return _charGraphic; } }
        protected IGraphic Test_ProblemGraphic { get { return _probGraphic; } }
        protected IGraphic Test_SolutionGraphic { get { return _solGraphic; } }
        protected Dictionary<string, GlossaryWord> Test_DictionaryOfWords { get { return _dictWords; } }
        protected IGraphic Test_PageCurl { get { return _pageButton; } }
        protected SimplePassageBook Test_Book { get { return _book; } }
        protected ISprite Test_StoryMapBig { get { return _storymapBg; } }
        protected List<StoryMapButton> Test_Buttons { get { return _buttons; } }
        protected List<IRectangleSprite> Test_ClickBoxes { get { return _clickBoxes; } }
        protected List<IGraphic> Test_StoryMapDetailGraphics { get { return _storyMapDetailGraphics; } }
        protected SmallPassageGlossary Test_GlossaryBox { get { return _glossaryBox; } }
        protected int Test_numbPages { get { return _numPages; } }
        protected int Test_pageNumber { get { return _pageNumber; } }

        /// <summary>
        /// Wraps the DynamicDataProvider for this activity and builds the dataset data for DataSet.
        /// </summary>
        public WhatsTheStory(ActivityDependencies dependencies) : base(dependencies) {
            var dataProvider = new WhatsTheStoryDataProvider(DynamicDataProvider);
            _data = new WhatsTheStoryDatasetData(dataProvider, DataSet);
        }

        /// <summary>
        /// Interaction 0 builds the map, book and glossary assets, and 1 to 3 play the intro video.
        /// Interactions 4 to 10 teach the map parts on odd datasets, 11 shows the completed example
        /// on even ones, and 12 hides the map. Interactions 13 to 17 build the book and present the
        /// glossary words.
        /// </summary>
        [State(INTRODUCTION_STATE)]
        public void IntroductionState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    // Even datasets show a completed example map first, then reuse the second map
                    // for the student's answers. Odd datasets teach each part in turn on a single
                    // map.
                    _evenDataset = DataSet % 2 == 0;
                    _state3Visited = false;

                    // Loaded here, played in interaction 2 and disposed in interaction 3.
                    _intro = InitializeVideo("intro");

                    _data.GetNumberOfWords();

                    // Collects the map sprites so interactions 4, 11 and 12 and StoryMapState
                    // interaction 1 can toggle them with one loop.
                    _storyMap = new List<ISprite>();
                    _background = InitializeGraphic("background");
                    _background.Location = ORIGIN;
                    _background.Visible = false;
                    _storyMap.Add(_background);

                    // Played after a word's definition once every glossary word has been heard.
                    _clickBold = InitializeAudio("clickBold", AudioType.VOICE);
                    // Prompt that flashes the glossary close button while it plays.
                    _clickX = InitializeAudio("clickX", AudioType.SFX);

                    // Even layout. The parts sit on the right-hand map, and each has its own
                    // highlight sprite, used when that part is the current region.
                    if(_evenDataset) {
                        _storymapBg = InitializeGraphic("two_storymaps");
                        _storymapBg.Location = ORIGIN;
                        _storymapBg.Visible = false;
                        _setGraphic = InitializeGraphic("sm2_set");
                        _setGraphic.Location = new Point(598, 89);
                        _setGraphic.HighlightSprite = InitializeGraphic("sm2_set_hi");
                        _setGraphic.Visible = false;
                        _charGraphic = InitializeGraphic("sm2_char");
                        _charGraphic.Location = new Point(429, 89);
                        _charGraphic.HighlightSprite = InitializeGraphic("sm2_char_hi");
                        _charGraphic.Visible = false;
                        _probGraphic = InitializeGraphic("sm2_prob");
                        _probGraphic.Location = new Point(429, 240);
                        _probGraphic.HighlightSprite = InitializeGraphic("sm2_prob_hi");
                        _probGraphic.Visible = false;
                        _solGraphic = InitializeGraphic("sm2_sol");
                        _solGraphic.Location = new Point(429, 414);
                        _solGraphic.HighlightSprite = InitializeGraphic("sm2_sol_hi");
                        _solGraphic.Visible = false;
                        _storyMap.Add(_storymapBg);
                        _storyMap.Add(_setGraphic);
                        _storyMap.Add(_charGraphic);
                        _storyMap.Add(_probGraphic);
                        _storyMap.Add(_solGraphic);

                        // A missing completed-map field is shown as an empty box, not as null.
                        string titleComplete = _data.GetCompletedStoryMapTitle() ?? "";
                        string setComplete   = _data.GetCompletedStoryMapSetting() ?? "";
                        string charComplete  = _data.GetCompletedStoryMapCharacter() ?? "";
                        string probComplete  = _data.GetCompletedStoryMapProblem() ?? "";
                        string solComplete   = _data.GetCompletedStoryMapSolution() ?? "";

                        _titleComplete = InitializeText("");
                        _titleComplete.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        _titleComplete.FontSize = 18;
                        _titleComplete.Width = 258;
                        _titleComplete.Height = 49;
                        _titleComplete.SetText(titleComplete);
                        // SetText runs before the location so NaturalWidth reflects the real text.
                        // Centred on x 218, a NaturalWidth of 180 starts the box at x 128. The
                        // other completed texts centre the same way on their own x.
                        _titleComplete.Location = new Point(218 - _titleComplete.NaturalWidth / 2, 16.5);

                        _setComplete = InitializeText("");
                        _setComplete.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        _setComplete.FontSize = 18;
                        _setComplete.Width = 117;
                        _setComplete.Height = 85;
                        _setComplete.SetText(setComplete);
                        _setComplete.Location = new Point(302.5 - _setComplete.NaturalWidth / 2, 111);

                        _charComplete = InitializeText("");
                        _charComplete.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        _charComplete.FontSize = 18;
                        _charComplete.Width = 118;
                        _charComplete.Height = 85;
                        _charComplete.SetText(charComplete);
                        _charComplete.Location = new Point(133 - _charComplete.NaturalWidth / 2, 111);

                        _probComplete = InitializeText("");
                        _probComplete.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        _probComplete.FontSize = 18;
                        _probComplete.Width = 286;
                        _probComplete.Height = 111;
                        _probComplete.SetText(probComplete);
                        _probComplete.Location = new Point(217 - _probComplete.NaturalWidth / 2, 263);

                        _solComplete = InitializeText("");
                        _solComplete.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        _solComplete.FontSize = 18;
                        _solComplete.Width = 286;
                        _solComplete.Height = 110;
                        _solComplete.SetText(solComplete);
                        _solComplete.Location = new Point(218 - _solComplete.NaturalWidth / 2, 439);

                        // Kept hidden until interaction 11.
                        _titleComplete.Visible = false;
                        _setComplete.Visible = false;
                        _charComplete.Visible = false;
                        _probComplete.Visible = false;
                        _solComplete.Visible = false;

                        // On even datasets this narration plays in interaction 11 over the
                        // completed example.
                        _introAudio = InitializeAudio("intro_second", AudioType.NARRATION);
                    }
                    else {
                        // Odd layout. The map graphics are created with _background as the second
                        // argument, and an arrows graphic is added.
                        _storymapBg = InitializeGraphic("storymap_bg", _background);
                        _storymapBg.Location = ORIGIN;
                        _storymapBg.Visible = false;
                        _setGraphic = InitializeGraphic("sm_set", _background);
                        _setGraphic.Location = new Point(421, 93);
                        _setGraphic.HighlightSprite = InitializeGraphic("sm_set_hi");
                        _setGraphic.Visible = false;
                        _charGraphic = InitializeGraphic("sm_char", _background);
                        _charGraphic.Location = new Point(129, 93);
                        _charGraphic.HighlightSprite = InitializeGraphic("sm_char_hi");
                        _charGraphic.Visible = false;
                        _probGraphic = InitializeGraphic("sm_prob", _background);
                        _probGraphic.Location = new Point(68, 233);
                        _probGraphic.HighlightSprite = InitializeGraphic("sm_prob_hi");
                        _probGraphic.Visible = false;
                        _solGraphic = InitializeGraphic("sm_sol", _background);
                        _solGraphic.Location = new Point(68, 399);
                        _solGraphic.HighlightSprite = InitializeGraphic("sm_sol_hi");
                        _solGraphic.Visible = false;
                        _arrows = InitializeGraphic("arrows", _background);
                        _arrows.Location = ORIGIN;
                        _arrows.Visible = false;
                        _storyMap.Add(_storymapBg);
                        _storyMap.Add(_arrows);
                        _storyMap.Add(_setGraphic);
                        _storyMap.Add(_charGraphic);
                        _storyMap.Add(_probGraphic);
                        _storyMap.Add(_solGraphic);

                        // intro_already plays in interaction 4. intro_set, intro_char, intro_prob
                        // and intro_sol then play in 5 to 8 as their parts flash, and
                        // intro_practice follows in 9.
                        _introAudio = InitializeAudio("intro_already", AudioType.NARRATION);
                        _introSet = InitializeAudio("intro_set", AudioType.NARRATION);
                        _introChar = InitializeAudio("intro_char", AudioType.NARRATION);
                        _introProb = InitializeAudio("intro_prob", AudioType.NARRATION);
                        _introSol = InitializeAudio("intro_sol", AudioType.NARRATION);
                        _introPractice = InitializeAudio("intro_practice", AudioType.NARRATION);
                    }
                    // Title-page decoration. Its height also sets where the glossary word list
                    // starts.
                    _flourish = InitializeGraphic("flourish");
                    _titlepage = InitializeGraphic("titlepage");

                    _glosIntro = InitializeAudio("glos_intro", AudioType.NARRATION);
                    _glosClick = InitializeAudio("glos_click", AudioType.NARRATION);

                    // The open-book background, handed to the book in InitializeBookContents.
                    _openBook = InitializeGraphic("openbook");

                    // The page curl the student presses to turn pages. Its Pressed handler is
                    // attached in ReadBookState.
                    _pageButton = InitializeGraphic("pagecurl");
                    _pageButton.HighlightSprite = InitializeGraphic("pagecurl_hi", _pageButton);

                    // Filled in InitializeTitlePage during interaction 13. It is created empty
                    // here so it exists before the book is built.
                    _dictWords = new Dictionary<string, GlossaryWord>();

                break;
                #endregion
                #region Interaction 1
                case 1:
                    // The curl and its highlight stay hidden until the book takes them over.
                    _pageButton.Visible = false;
                    _pageButton.HighlightSprite.Visible = false;
                break;
                #endregion
                #region Interaction 2
                case 2:
                    _intro.Location = ORIGIN;
                    // The state waits for the video to end before interaction 3 disposes it.
                    StateManager.WaitFor(_intro.Play());
                break;
                #endregion
                #region Interaction 3
                case 3:
                    _intro.Dispose();
                    // Even datasets jump to interaction 11 (the value of ODD_DATASET_FINALE_STATE
                    // used here as an interaction index) to show the completed map. Odd datasets
                    // continue at 4 for the part-by-part introduction.
                    if(_evenDataset) {
                        StateManager.GoToInteraction(ODD_DATASET_FINALE_STATE);
                        break;
                    }
                break;
                #endregion
                #region Interaction 4
                case 4:
                    // On odd datasets this shows the background, map, arrows and the four parts.
                    foreach(ISprite s in _storyMap) {
                        s.Visible = true;
                    }
                    StateManager.WaitFor(AudioManager.Play(_introAudio));
                break;
                #endregion
                #region Interaction 5
                case 5:
                    StateManager.WaitFor(AudioManager.Play(_introSet));
                    // Flashing starts with the narration and stops at the start of the next
                    // interaction. Interactions 6 to 8 repeat this for the other parts.
                    _setGraphic.StartFlashing();
                break;
                #endregion
                #region Interaction 6
                case 6:
                    _setGraphic.StopFlashing();
                    StateManager.WaitFor(AudioManager.Play(_introChar));
                    _charGraphic.StartFlashing();
                break;
                #endregion
                #region Interaction 7
                case 7:
                    _charGraphic.StopFlashing();
                    StateManager.WaitFor(AudioManager.Play(_introProb));
                    _probGraphic.StartFlashing();
                break;
                #endregion
                #region Interaction 8
                case 8:
                    _probGraphic.StopFlashing();
                    StateManager.WaitFor(AudioManager.Play(_introSol));
                    _solGraphic.StartFlashing();
                break;
                #endregion
                #region Interaction 9
                case 9:
                    _solGraphic.StopFlashing();
                    // No part flashes during the practice prompt.
                    StateManager.WaitFor(AudioManager.Play(_introPractice));
                break;
                #endregion
                #region Interaction 10
                case 10:
                    // Ends the odd-dataset introduction by jumping to interaction 12 (the value of
                    // EVEN_DATASET_FINALE_STATE) to hide the map, skipping the even-only
                    // interaction 11.
                    StateManager.GoToInteraction(EVEN_DATASET_FINALE_STATE);
                break;
                #endregion
                #region Interaction 11
                case 11:
                    // Shows the two-map background and the parts, then the completed example texts
                    // are added and shown.
                    foreach(ISprite s in _storyMap) {
                        s.Visible = true;
                    }
                    // The completed-example texts are added to _storyMap only here, so the hide
                    // loop in interaction 12 covers them.
                    _storyMap.Add(_titleComplete);
                    _storyMap.Add(_setComplete);
                    _storyMap.Add(_charComplete);
                    _storyMap.Add(_probComplete);
                    _storyMap.Add(_solComplete);
                    // These texts stay in _storyMap, so StoryMapState interaction 1 shows them
                    // again and the example map stays visible beside the student's answers on even
                    // datasets.
                    _titleComplete.Visible = true;
                    _setComplete.Visible = true;
                    _charComplete.Visible = true;
                    _probComplete.Visible = true;
                    _solComplete.Visible = true;
                    StateManager.WaitFor(AudioManager.Play(_introAudio));
                break;
                #endregion
                #region Interaction 12
                case 12:
                    // Hides every sprite collected so far, for both layouts.
                    foreach(ISprite s in _storyMap) {
                        s.Visible = false;
                    }
                break;
                #endregion
                #region Interaction 13
                case 13:
                    // Must run before interaction 14, which uses _book, and before 15, which reads
                    // the filled _dictWords.
                    InitializeBook();
                break;
                #endregion
                #region Interaction 14
                case 14:
                    AudioWaitEvent wait = _book.PlayTitleAudio();
                    // The book may return no title audio; then there is nothing to wait for.
                    if(wait != null) {
                        StateManager.WaitFor(wait);
                    }
                break;
                #endregion
                #region Interaction 15
                case 15:
                    // Only the words appear here. Each definition stays hidden until its word is
                    // pressed.
                    foreach(GlossaryWord gw in _dictWords.Values) {
                        gw.Word.Visible = true;
                    }
                    StateManager.WaitFor(AudioManager.Play(_glosIntro));
                break;
                #endregion
                #region Interaction 16
                case 16:
                    // While glos_click plays, AudioManager_AudioStarted flashes the unclicked
                    // words. When it stops they stop flashing and stay highlighted.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_glosClick));
                break;
                #endregion
                #region Interaction 17
                case 17:
                    // Input stays on while the student clicks glossary words; each click leaves
                    // through GlossaryWordsState.
                    EnableUserInput();
                    EnableGlossaryWords();
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                    #endregion
            }
        }

        /// <summary>
        /// Entered from a title-page word's Pressed handler with _clicked set. It plays that word
        /// and its definition with the words disabled. Then it either starts the book once every
        /// word has been heard or returns to the introduction to wait for another click.
        /// </summary>
        [State(GLOSSARY_WORDS_STATE)]
        public void GlossaryWordsState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    // Stops current audio so a click during other narration does not overlap the
                    // word and definition.
                    AudioManager.InterruptAllAudio();
                    DisableUserInput();
                    // Words stay disabled during playback and are enabled again in interaction 2.
                    DisableGlossaryWords();
                    // Word audio then definition audio as one sequence. The definition's cue
                    // points highlight its text while it plays.
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_clicked.WordAudio, _clicked.DefinitionAudio)));
                break;
                #endregion
                #region Interaction 1
                case 1:
                    // The "click the bold words" prompt plays only once every glossary word has
                    // been heard.
                    if(AllGlossaryWordsClicked()) {
                        StateManager.WaitFor(AudioManager.Play(_clickBold));
                    }
                break;
                #endregion
                #region Interaction 2
                case 2:
                    EnableGlossaryWords();
                    EnableUserInput();
                    // Example: with three words and two heard, control returns to the
                    // introduction. The third click comes back here and moves on to
                    // READ_BOOK_STATE.
                    if(AllGlossaryWordsClicked()) {
                        StateManager.GoToState(READ_BOOK_STATE);
                    }
                    else {
                        // Not every word heard yet: returns to the introduction at an interaction
                        // past 17, where the default branch repeats and waits for the next click.
                        StateManager.GoToState(INTRODUCTION_STATE, 18);
                    }
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                    #endregion
            }
        }

        /// <summary>
        /// Interaction 0 sets up paging, 1 turns the page and 2 narrates the spread. Interaction 3
        /// adds the prompt and the dataset-9 click boxes, 4 enables the book, and 5 moves to
        /// END_BOOK_STATE on the last spread.
        /// </summary>
        [State(READ_BOOK_STATE)]
        public void ReadBookState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    DisableUserInput();
                    // The counter starts at 1 because interaction 1 turns from the title page to
                    // the first spread. With 6 spreads, five curl presses bring it to 6.
                    _pageNumber = 1;
                    _numPages = _data.GetNumberOfPages();
                    // The box collections exist only for dataset 9. Other datasets leave them
                    // null, and every user checks for null.
                    if(DataSet == 9) {
                        _clickBoxes = new List<IRectangleSprite>();
                        _clickBoxToWord = new Dictionary<IRectangleSprite, string>();
                    }
                    // Page-curl handler. It is ignored during interaction 1 so that a turn already
                    // in progress is not doubled. It disposes the current page's click boxes
                    // before turning, and it does nothing on the last page.
                    _pageButton.Pressed += (s, e) => {
                        if(StateManager.Interaction == 1) {
                            return;
                        }
                        if(_clickBoxes != null) {
                            foreach(IRectangleSprite box in _clickBoxes) {
                                box.Dispose();
                            }
                            _clickBoxes.Clear();
                            _clickBoxToWord.Clear();
                        }
                        // On the last page the curl does not advance; interaction 5 then moves to
                        // END_BOOK_STATE.
                        if(_pageNumber < _numPages) {
                            _pageNumber += 1;
                            StateManager.GoToInteraction(1);
                        }
                    };
                    // Records that reading has started. AudioManager_AudioStopped uses it to
                    // ignore "moveon" stops before _book exists.
                    _state3Visited = true;

                    _numTimesVisitedState6 = 0;

                    // Loaded here and reused by interaction 3 and by EndBookState.
                    _moveon = InitializeAudio("moveon", AudioType.SFX);
                break;
                #endregion
                #region Interaction 1
                case 1:
                    // Runs after setup and again after each curl press, which jumps back to this
                    // interaction.
                    _book.PageTurn(true);
                break;
                #endregion
                #region Interaction 2
                case 2:
                    // Input is switched off for each spread's narration, and interaction 4 turns
                    // it back on.
                    DisableUserInput();
                    // A null wait is skipped rather than passed to WaitFor.
                    AudioWaitEvent wait = _book.PlayParagraphs();
                    if(wait != null) {
                        StateManager.WaitFor(wait);
                    }
                break;
                #endregion    
                #region Interaction 3
                case 3:
                    // The "move on" prompt is skipped on the last page, where END_BOOK_STATE plays
                    // it to point at the advance button instead.
                    if(_pageNumber != _numPages) {
                        // The prompt is not passed to WaitFor. While it plays,
                        // AudioManager_AudioStarted flashes the book's right corner.
                        AudioManager.PlayInstruction(_moveon);
                    }
                    // Dataset 9 places click boxes by hand, keyed on the current left page number.
                    // Pages 8 and 10 have none, and page 11 has two boxes. The clickables indexes
                    // assume at least three clickable words.
                    if(DataSet == 9) {
                        // The click-box words come from the clickable list by fixed index: pages 7
                        // and 9 use entry 0, and page 11 uses entries 2 and 1.
                        List<string> clickables = _data.GetClickableWords();
                        switch(_book.CurrentLeftPage) {
                            case 8:
                            case 10:
                            break;
                            case 7: {
                                // A 75 x 30 box at (178, 381) sends its press to ClickBoxPressed.
                                // The mapping entry is added together with the box so the handler
                                // can find its word.
                                IRectangleSprite wordBox = InitializeRectangleSprite();
                                wordBox.Width = 75;
                                wordBox.Height = 30;
                                wordBox.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
                                wordBox.Location = new Point(178, 381);
                                wordBox.Pressed += ClickBoxPressed;
                                wordBox.Enable();
                                _clickBoxes.Add(wordBox);
                                _clickBoxToWord.Add(wordBox, clickables[0]);
                            break;
                            }
                            case 9: {
                                IRectangleSprite wordBox = InitializeRectangleSprite();
                                wordBox.Width = 75;
                                wordBox.Height = 30;
                                wordBox.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
                                wordBox.Location = new Point(127, 266);
                                wordBox.Pressed += ClickBoxPressed;
                                wordBox.Enable();
                                _clickBoxes.Add(wordBox);
                                _clickBoxToWord.Add(wordBox, clickables[0]);
                            break;
                            }
                            case 11: {
                                // The first box on page 11 maps to entry 2. The second, 120 px to
                                // its right, maps to entry 1.
                                IRectangleSprite wordBox = InitializeRectangleSprite();
                                wordBox.Width = 70;
                                wordBox.Height = 25;
                                wordBox.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
                                wordBox.Location = new Point(107, 195);
                                wordBox.Pressed += ClickBoxPressed;
                                wordBox.Enable();
                                _clickBoxes.Add(wordBox);
                                _clickBoxToWord.Add(wordBox, clickables[2]);
                                IRectangleSprite wordBox2 = InitializeRectangleSprite();
                                wordBox2.Width = 55;
                                wordBox2.Height = 25;
                                wordBox2.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
                                wordBox2.Location = new Point(227, 195);
                                wordBox2.Pressed += ClickBoxPressed;
                                wordBox2.Enable();
                                _clickBoxes.Add(wordBox2);
                                _clickBoxToWord.Add(wordBox2, clickables[1]);
                                break;
                            }
                        }
                    }
                break;
                #endregion
                #region Interaction 4
                case 4:
                    // The book and input come back on so the student can click bold words or the
                    // curl.
                    _book.Enable();
                    EnableUserInput();
                break;
                #endregion
                #region Interaction 5    
                case 5:
                    // On any other page the state stays here, repeating this interaction until a
                    // page-curl press sends it back to interaction 1.
                    if(_pageNumber == _numPages) {
                        // On the last spread the curl handler no longer advances, so this is the
                        // way out of reading.
                        StateManager.GoToState(END_BOOK_STATE);
                    }
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                    #endregion
            }
        }

        /// <summary>
        /// Enables the MoveOn button, shows the bar and plays moveon, which flashes MoveOn because
        /// _pageNumber equals _numPages. Pressing MoveOn calls OnMoveOnButton and starts the story
        /// map.
        /// </summary>
        [State(END_BOOK_STATE)]
        public void EndBookState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    DisableUserInput();
                break;
                #endregion
                #region Interaction 1
                case 1:
                    // MoveOn is enabled here, and input comes back in interaction 3 after the
                    // prompt.
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                    NavBar.LegacyShow(false, false);
                break;
                #endregion
                #region Interaction 2
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_moveon));
                break;
                #endregion
                #region Interaction 3
                case 3:
                    EnableUserInput();
                break;
                #endregion
                #region Default Interaction
                    default:
                    StateManager.RepeatInteraction();
                break;
                    #endregion
            }
        }

        /// <summary>
        /// Entered from GlossaryWordPressed or ClickBoxPressed after the box was filled and opened.
        /// It blocks the page and MoveOn, hooks the close handler and plays the word, then its
        /// definition, each highlighted in turn. It then prompts for the close button and waits for
        /// that press.
        /// </summary>
        [State(SHOW_GLOSSARY_BOX_STATE)]
        public void ShowGlossaryBoxState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    NavBar.LegacyHide(false);
                    // Remembers whether the advance button was on before the glossary opened, so
                    // closing the box restores it only in that case.
                    _isMoveOnButtonEnabled = NavBar.IsButtonEnabled(NavBarButton.MoveOn);
                    if(_isMoveOnButtonEnabled) {
                        NavBar.DisableButton(NavBarButton.MoveOn);
                    }
                    DisableUserInput();
                    // The book stays disabled until CloseGlossaryButtonPressed enables it again.
                    _book.Disable();
                break;
                #endregion
                #region Interaction 1
                case 1:
                    // Hooked on each opening and removed by the handler itself, so one close press
                    // runs it once.
                    _glossaryBox.GlossaryGraphics.CloseGlossaryButton.Pressed += CloseGlossaryButtonPressed;
                break;
                #endregion
                #region Interaction 2
                case 2:
                    // The word is highlighted while its audio plays. Interaction 3 moves the
                    // highlight to the definition.
                    _glossaryBox.HighlightWord();
                    _glossaryBox.PlayWord();
                break;
                #endregion
                #region Interaction 3
                case 3:
                    _glossaryBox.UnhighlightWord();
                    _glossaryBox.HighlightDefinition();
                    _glossaryBox.PlayDefinition();
                break;
                #endregion
                #region Interaction 4
                case 4:
                    _glossaryBox.UnhighlightDefinition();
                break;
                #endregion
                #region Interaction 5
                case 5:
                    // clickX makes AudioManager_AudioStarted flash the close button while it
                    // plays.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickX));
                break;
                #endregion
                #region Interaction 6
                case 6:
                    EnableUserInput();
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                    #endregion
            }
        }

        /// <summary>
        /// Restores input, the book and any click boxes, then returns to the saved state. The
        /// handler unhooks itself because ShowGlossaryBoxState adds it again on every opening.
        /// </summary>
        public void CloseGlossaryButtonPressed(object sender, PressEventArgs args) {
            // Only an IButtonSprite sender is handled. Any other sender returns before anything is
            // restored and leaves the handler hooked.
            var button = sender as IButtonSprite;
            if(button == null) {
                return;
            }

            if(_isMoveOnButtonEnabled) {
                NavBar.EnableButton(NavBarButton.MoveOn, false);
            }
            EnableUserInput();
            _book.Enable();
            if(_clickBoxes != null) {
                // Click boxes disabled when a box was pressed are turned back on here.
                foreach(IRectangleSprite clickBox in _clickBoxes.Where(clickBox => !Equals(clickBox, null))) {
                    clickBox.Enable();
                }
            }
            // Puts back the instruction saved when the glossary opened, because the box's own
            // prompts replaced it.
            AudioManager.SetLastInstruction(_lastInstructionAudio);
            // Example: opening from ReadBookState interaction 5 returns to state 3 at interaction
            // 5, so reading resumes where it paused.
            StateManager.GoToState(_previousState, _previousInteraction);

            button.Pressed -= CloseGlossaryButtonPressed;
        }

        /// <summary>
        /// Runs once per map part. OnMoveOnButton enters it for the first part and
        /// CorrectChoiceState for parts 2 to 4. Interaction 0 picks the part, 1 shows the map, 2
        /// and 3 play the prompts, and 4 arms the part so a press opens MultipleChoiceState.
        /// </summary>
        [State(STORYMAP_STATE)]
        public void StoryMapState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                // The first visit disposes the book and builds the answer texts and detail assets.
                // Every visit advances _numTimesVisitedState6 and picks the next region to click.
                case 0:
                    NavBar.DisableButton(NavBarButton.MoveOn);
                    DisableUserInput();

                    // _numTimesVisitedState6 is reset to 0 in ReadBookState, so the setup here
                    // runs once per reading of the book.
                    if(_numTimesVisitedState6 == 0) {
                        // The book is disposed before the map takes over the screen.
                        _book.Dispose();

                        _clickHere = InitializeAudio("click_here", AudioType.SFX);
                        _smReady = InitializeAudio("ready", AudioType.SFX);
                        _prefix = new string[] { "set", "char", "prob", "sol" };

                        _title = InitializeText("");
                        _title.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        _title.Height = 49;
                        _title.FontSize = 18;
                        _title.SetText(_data.GetBookTitle());

                        _setText = InitializeText("");
                        _charText = InitializeText("");
                        _probText = InitializeText("");
                        _solText = InitializeText("");

                        _setText.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        _charText.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        _probText.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        _solText.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        
                        // On even datasets the answer texts sit on the right-hand map of the
                        // two-map layout, at x offsets about 367 px to the right of the completed
                        // example.
                        if(_evenDataset) {
                            _title.Width = 258;
                            // Centers text on a fixed x: x = centre - NaturalWidth / 2. For
                            // example, width 100 at centre 585 gives x 535.
                            _title.Location = new Point(585 - _title.NaturalWidth / 2, 16.5);

                            _setText.FontSize = 18;
                            _setText.Width = 117;
                            _setText.Height = 85;
                            _setText.SetText(_data.GetSettingCorrectText());
                            _setText.Location = new Point(669.5 - _setText.NaturalWidth / 2, 111);

                            _charText.FontSize = 18;
                            _charText.Width = 118;
                            _charText.Height = 85;
                            _charText.SetText(_data.GetCharacterCorrectText());
                            _charText.Location = new Point(502 - _charText.NaturalWidth / 2, 111);

                            _probText.FontSize = 18;
                            _probText.Width = 286;
                            _probText.Height = 111;
                            _probText.SetText(_data.GetProblemCorrectText());
                            _probText.Location = new Point(586 - _probText.NaturalWidth / 2, 263);

                            _solText.FontSize = 18;
                            _solText.Width = 286;
                            _solText.Height = 110;
                            _solText.SetText(_data.GetSolutionCorrectText());
                            _solText.Location = new Point(586 - _solText.NaturalWidth / 2, 439);
                        }
                        else {
                            // Odd layout: wider boxes and font size 20 on the single map. The
                            // problem and solution boxes span 632 px, centred on x 394.
                            _title.Width = 389;
                            _title.Location = new Point(394.5 - _title.NaturalWidth / 2, 16);

                            _setText.FontSize = 20;
                            _setText.Width = 223;
                            _setText.Height = 87;
                            _setText.SetText(_data.GetSettingCorrectText());
                            _setText.Location = new Point(541.5 - _setText.NaturalWidth / 2, 115);

                            _charText.FontSize = 20;
                            _charText.Width = 223;
                            _charText.Height = 87;
                            _charText.SetText(_data.GetCharacterCorrectText());
                            _charText.Location = new Point(249.5 - _charText.NaturalWidth / 2, 115);

                            _probText.FontSize = 20;
                            _probText.Width = 632;
                            _probText.Height = 110;
                            _probText.SetText(_data.GetProblemCorrectText());
                            _probText.Location = new Point(394 - _probText.NaturalWidth / 2, 259);

                            _solText.FontSize = 20;
                            _solText.Width = 632;
                            _solText.Height = 110;
                            _solText.SetText(_data.GetSolutionCorrectText());
                            _solText.Location = new Point(394 - _solText.NaturalWidth / 2, 425);
                        }
                        // Adding the title to _storyMap lets interaction 1's visibility loop show
                        // it with the map.
                        _storyMap.Add(_title);

                        // One close-up graphic per part, hidden until MultipleChoiceState
                        // reparents and shows the one for the current question. It glows while a
                        // dragged card is over it.
                        IGraphic closeSet = InitializeGraphic("close_set");
                        closeSet.HighlightEffect = new GlowEffect {GlowColor = MULTIPLE_CHOICE_BOX_HIGHLIGHT_COLOR};
                        closeSet.Visible = false;
                        IGraphic closeChar = InitializeGraphic("close_char");
                        closeChar.HighlightEffect = new GlowEffect { GlowColor = MULTIPLE_CHOICE_BOX_HIGHLIGHT_COLOR };
                        closeChar.Visible = false;
                        IGraphic closeProb = InitializeGraphic("close_prob");
                        closeProb.HighlightEffect = new GlowEffect { GlowColor = MULTIPLE_CHOICE_BOX_HIGHLIGHT_COLOR };
                        closeProb.Visible = false;
                        IGraphic closeSol = InitializeGraphic("close_sol");
                        closeSol.HighlightEffect = new GlowEffect { GlowColor = MULTIPLE_CHOICE_BOX_HIGHLIGHT_COLOR };
                        closeSol.Visible = false;

                        // These four lists are index-aligned: 0 is setting, 1 characters, 2
                        // problem and 3 solution.
                        _storyMapParts = new List<IGraphic> { _setGraphic, _charGraphic, _probGraphic, _solGraphic };
                        _storyMapDetailGraphics = new List<IGraphic> { closeSet, closeChar, closeProb, closeSol };
                        _storyMapDetailAudios = new List<IAudio>
                        {
                            InitializeAudio("map_setting", AudioType.VOICE),
                            InitializeAudio("map_character", AudioType.VOICE),
                            InitializeAudio("map_problem", AudioType.VOICE),
                            InitializeAudio("map_solution", AudioType.VOICE)
                        };
                        // The answer texts are not in _storyMap, so interaction 1 leaves them
                        // hidden. CorrectChoiceState reveals each one when its part is solved.
                        _storyMapText = new List<IText> { _setText, _charText, _probText, _solText };
                        foreach(IText text in _storyMapText) {
                            text.Visible = false;
                        }
                    }
                    _numTimesVisitedState6 += 1;
                    // Example: the third visit sets the counter to 3 and picks _probGraphic at
                    // index 2. CorrectChoiceState goes to the finale after part 4, so it does not
                    // start a fifth visit.
                    _currentRegion = _storyMapParts.ElementAt(_numTimesVisitedState6 - 1);
                break;
                #endregion
                #region Interaction 1
                case 1:
                    // Shows the map and the title, plus the completed example texts kept in
                    // _storyMap on even datasets.
                    foreach(ISprite s in _storyMap) {
                        s.Visible = true;
                    }
                break;
                #endregion
                #region Interaction 2
                case 2:
                    // The ready prompt plays only before the first part.
                    if(_numTimesVisitedState6 == 1) {
                        StateManager.WaitFor(AudioManager.Play(_smReady));
                    }
                break;
                #endregion
                #region Interaction 3
                case 3:
                    // click_here flashes _currentRegion while it plays, and the region is
                    // highlighted when it stops.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickHere));
                break;
                #endregion
                #region Interaction 4
                case 4:
                    // The handlers go on the current region only. Pressing it opens the
                    // multiple-choice question for that part.
                    _currentRegion.PressBegan += (s, e) => _currentRegion.Unhighlight();
                    _currentRegion.PressEnded += (s, e) => _currentRegion.Highlight();
                    _currentRegion.Pressed += (s,e) => {
                        _currentRegion.Unhighlight();
                        StateManager.GoToState(MULTIPLE_CHOICE_STATE);
                    };
                    // The region is highlighted and enabled only after its handlers are in place.
                    _currentRegion.Highlight();
                    _currentRegion.Enable();
                    EnableUserInput();
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                    #endregion
            }
        }
        
        /// <summary>
        /// Shows the close-up of the current part over a gray overlay, with three shuffled answer
        /// cards below it. The student drags a card onto the close-up. PressEnded handlers judge
        /// each drop and send control to the correct or incorrect states.
        /// </summary>
        [State(MULTIPLE_CHOICE_STATE)]
        public void MultipleChoiceState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    DisableUserInput();
                    // Disabling the region keeps its Pressed handler from re-entering this state
                    // during the question.
                    _currentRegion.Disable();
                    // The overlay and its three draggable buttons are built on the first question
                    // only, and reused for the later ones.
                    if(_detailBg == null) {
                        // An 800 x 600 black layer at 0.65 opacity. _detailBg is created with it
                        // as the second argument, and CorrectChoiceState hides both.
                        _grayBackground = InitializeRectangleSprite();
                        _grayBackground.SetColor(Colors.Black);
                        _grayBackground.Opacity = 0.65;
                        _grayBackground.Width = 800;
                        _grayBackground.Height = 600;
                        _grayBackground.Location = new Point(0, 0);
                        _grayBackground.Visible = false;

                        _detailBg = InitializeGraphic("storymap_bg", _grayBackground);
                        _detailBg.Location = ORIGIN;

                        _buttons = new List<StoryMapButton>(3);
                        // Cards sit at x 40, 278 and 515 on y 387, at ZIndex 1 above the close-up,
                        // which uses 0.
                        _button1 = InitializeGraphic("sm_button", _detailBg, true);
                        _button1.ZIndex = 1;
                        _button1.Location = new Point(40, 387);
                        _button1.HighlightSprite = InitializeGraphic("sm_button_hi", _button1);
                        _button1.Dragging.IsEnabled = true;

                        _button2 = InitializeGraphic("sm_button", _detailBg, true);
                        _button2.ZIndex = 1;
                        _button2.Location = new Point(278, 387);
                        _button2.HighlightSprite = InitializeGraphic("sm_button_hi", _button2);
                        _button2.Dragging.IsEnabled = true;

                        _button3 = InitializeGraphic("sm_button", _detailBg, true);
                        _button3.ZIndex = 1;
                        _button3.Location = new Point(515, 387);
                        _button3.HighlightSprite = InitializeGraphic("sm_button_hi", _button3);
                        _button3.Dragging.IsEnabled = true;
                    }
                    // Reset per question, so the first wrong drop of every question gets that
                    // part's feedback.
                    _clickedIncorrect = 0;

                    _grayBackground.Visible = true;

                    // _numTimesVisitedState6 (1 to 4) selects the part: setting, characters,
                    // problem, then solution. The same index picks the detail graphic, question
                    // audio and choice audio.
                    _detailGraphic = _storyMapDetailGraphics[_numTimesVisitedState6 - 1];
                    // The close-up joins _detailBg for this question and sits under the cards.
                    _detailGraphic.ChangeParentTo(_detailBg, false);
                    _detailGraphic.ZIndex = 0;

                    _question = _storyMapDetailAudios[_numTimesVisitedState6 - 1];

                    // drag_answer flashes the close-up while it plays. The incorrect states also
                    // make it the last instruction.
                    _timeout = InitializeAudio("drag_answer", AudioType.SFX);

                    // Choice audio is keyed by answer text. A distractor equal to the correct
                    // text, or to the other distractor, makes the initializer throw on a duplicate
                    // key.
                    _choiceAudio = new Dictionary<string, IAudio>(3);
                    switch(_numTimesVisitedState6) {
                        // The case numbers follow the part order. The correct text's clip is
                        // prefix plus 1 and the distractors take 2 and 3, so the characters part
                        // uses char1, char2 and char3.
                        case 1:
                            _correct = _data.GetSettingCorrectText();
                            _texts = new List<string> { _data.GetSettingCorrectText(), _data.GetSettingDistractor1(), _data.GetSettingDistractor2() };
                            _choiceAudio = new Dictionary<string, IAudio>
                                               {
                                                   {_data.GetSettingCorrectText(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 1, AudioType.SFX)},
                                                   {_data.GetSettingDistractor1(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 2, AudioType.SFX)},
                                                   {_data.GetSettingDistractor2(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 3, AudioType.SFX)}
                                               };
                        break;
                        case 2:
                            _correct = _data.GetCharacterCorrectText();
                            _texts = new List<string> {_data.GetCharacterCorrectText(), _data.GetCharacterDistractor1(), _data.GetCharacterDistractor2()};
                            _choiceAudio = new Dictionary<string, IAudio> {
                                {_data.GetCharacterCorrectText(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 1, AudioType.SFX)}, 
                                {_data.GetCharacterDistractor1(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 2, AudioType.SFX)}, 
                                {_data.GetCharacterDistractor2(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 3, AudioType.SFX)}
                            };
                        break;
                        case 3:
                            _correct = _data.GetProblemCorrectText();
                            _texts = new List<string> {_data.GetProblemCorrectText(), _data.GetProblemDistractor1(), _data.GetProblemDistractor2() };
                            _choiceAudio = new Dictionary<string, IAudio> {
                                                                              {_data.GetProblemCorrectText(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 1, AudioType.SFX)}, 
                                                                              {_data.GetProblemDistractor1(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 2, AudioType.SFX)}, 
                                                                              {_data.GetProblemDistractor2(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 3, AudioType.SFX)}
                                                                          };
                        break;
                        case 4:
                            _correct = _data.GetSolutionCorrectText();
                            _texts = new List<string> {_data.GetSolutionCorrectText(), _data.GetSolutionDistractor1(), _data.GetSolutionDistractor2() };
                            _choiceAudio = new Dictionary<string, IAudio> {
                                {_data.GetSolutionCorrectText(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 1, AudioType.SFX)}, 
                                {_data.GetSolutionDistractor1(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 2, AudioType.SFX)}, 
                                {_data.GetSolutionDistractor2(), InitializeAudio(_prefix[_numTimesVisitedState6 - 1] + 3, AudioType.SFX)}
                            };
                        break;
                    }
                    // Shuffling happens after audio is keyed by text, so each button still finds
                    // its own audio through _choiceAudio[_texts[n]].
                    _texts.Shuffle(RandomFactory);

                    // Each card gets a fresh text created as its child and centred on x 121.5
                    // inside it. A NaturalWidth of 150 places it at x 46.5.
                    _text1 = InitializeText("", _button1);
                    _text1.SetHighlightColor(GLOSSARY_TEXT_HIGHLIGHT_COLOR);
                    _text1.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                    _text1.Width = 197;
                    _text1.Height = 123;
                    _text1.SetText(_texts[0]);
                    _text1.Location = new Point(121.5 - _text1.NaturalWidth / 2, 9.5);

                    _text2 = InitializeText("", _button2);
                    _text2.SetHighlightColor(GLOSSARY_TEXT_HIGHLIGHT_COLOR);
                    _text2.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                    _text2.Width = 197;
                    _text2.Height = 123;
                    _text2.SetText(_texts[1]);
                    _text2.Location = new Point(121.5 - _text2.NaturalWidth / 2, 9.5);

                    _text3 = InitializeText("", _button3);
                    _text3.SetHighlightColor(GLOSSARY_TEXT_HIGHLIGHT_COLOR);
                    _text3.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                    _text3.Width = 197;
                    _text3.Height = 123;
                    _text3.SetText(_texts[2]);
                    _text3.Location = new Point(121.5 - _text3.NaturalWidth / 2, 9.5);

                    // Rebuilt for each question, so the Locked flags from the previous question do
                    // not carry over.
                    _buttons.Clear();
                    // After a shuffle to [d2, correct, d1], card 2 holds the answer and still gets
                    // the correct text's clip through the dictionary.
                    _buttons.Add(new StoryMapButton(_button1, _text1, _choiceAudio[_texts[0]]));
                    _buttons.Add(new StoryMapButton(_button2, _text2, _choiceAudio[_texts[1]]));
                    _buttons.Add(new StoryMapButton(_button3, _text3, _choiceAudio[_texts[2]]));
                break;
                #endregion
                #region Interaction 1
                case 1:
                    // The close-up is placed at (81, 52) and shown, and the three cards are shown
                    // with their new texts.
                    _detailBg.Visible = true;
                    _detailGraphic.Location = new Point(81, 52);
                    _detailGraphic.Visible = true;
                    foreach(StoryMapButton b in _buttons) {
                        // Records which button holds the right answer; the "try_this_one" audio
                        // flashes it.
                        if(b.IText.GetText() == _correct) {
                            _correctTextBox = b.IText;
                        }
                        b.Visible(true);
                    }
                    StateManager.WaitFor(AudioManager.Play(_question));
                break;
                #endregion
                #region Interaction 2
                // Drag handlers are attached to the same three button sprites on the first
                // story-map part only, and find the current button by its position in _buttons.
                case 2:
                    foreach(StoryMapButton v in _buttons) {
                        // i is fixed for each card when its handlers are made. Example: in the
                        // third question, a drag of the second card reaches _buttons[1], the new
                        // StoryMapButton holding _text2.
                        int i = _buttons.IndexOf(v);
                        // From the second part on, the handlers added for the first part still
                        // run, so the cards are only re-enabled.
                        if(_numTimesVisitedState6 > 1) {
                            v.Button.Enable();
                            continue;
                        }
                        // While being dragged, the button leaves its parent and moves to ZIndex
                        // 100 to draw above everything. Its start point is kept so a miss can snap
                        // it back.
                        v.Button.PressBegan += (s, e) => {
                            _clickedButton = _buttons[i];
                            v.Button.ZIndex = 100;
                            // Detaching lets the card move above the overlay. On release it
                            // returns to _detailBg at ZIndex 1.
                            v.Button.ChangeParentTo(null, true);
                            v.Button.Highlight();
                            _lastBoxPoint = v.Button.Location;
                            _currentTextBox = _buttons[i].IText;
                        };
                        v.Button.PressEnded += (s, e) => {
                            v.Button.ZIndex = 1;
                            v.Button.ChangeParentTo(_detailBg, true);
                            v.Button.Unhighlight();
                            // A drop on the target decides the result by the dragged text. The
                            // first wrong answer gets feedback, and any later wrong answer gets
                            // "sorry, try this one".
                            if(this.IsButtonCollidingWithDetailGraphic(v.Button)) {
                                // The glow set by PressMoved is cleared before the drop is judged.
                                _detailGraphic.Unhighlight();
                                if(_currentTextBox.GetText() == _correct) {
                                    StateManager.GoToState(CORRECT_CHOICE_STATE);
                                }
                                else if(_clickedIncorrect == 0) {
                                    StateManager.GoToState(FIRST_INCORRECT_STATE);
                                }
                                else {
                                    StateManager.GoToState(SECOND_INCORRECT_STATE);
                                }
                            }
                            else {
                                // A drop outside the target returns the button to where the drag
                                // began.
                                v.Button.Location = _lastBoxPoint;
                            }
                        };
                        v.Button.PressMoved += (s,e) => {
                            // The close-up glows while the dragged card overlaps it and loses the
                            // glow once the card leaves.
                            if(this.IsButtonCollidingWithDetailGraphic(v.Button)) {
                                _detailGraphic.Highlight();
                            }
                            else if(_detailGraphic.IsHighlighted) {
                                _detailGraphic.Unhighlight();
                            }
                        };
                        // A press without a drag plays that choice's narration.
                        v.Button.Pressed += (s,e) => {
                            // Uses whichever card is at this position now, so the clip matches the
                            // current question's text.
                            AudioManager.Play(_buttons[i].IAudio);
                        };
                        v.Button.Enable();
                    }
                    // drag_answer is the prompt for the drag, and input is switched on in the same
                    // interaction.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_timeout));
                    EnableUserInput();
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                    #endregion
            }
        }

        /// <summary>
        /// Shrinks both rectangles before testing overlap. Only the inner part of the dragged
        /// button counts (offset 20 px and 84% x 74% of its size) against most of the target
        /// (offset 10 px and 97% x 94%). A barely touching drop therefore does not count.
        /// </summary>
        private bool IsButtonCollidingWithDetailGraphic(ISprite button) {
            // These numbers are the amount of the button and detailGraphic that we will test collision on
            // Without this modification collision is too tricky.
            var detailRect = new Rect(button.ScreenRect.X + 20, button.ScreenRect.Y + 20, button.ScreenRect.Width * 0.84, button.ScreenRect.Height * 0.74);
            // detailRect is built from the dragged card and overlapRect from the close-up.
            // Example: a 240 x 140 card at (100, 400) is tested as (120, 420) sized 201.6 x 103.6.
            var overlapRect = new Rect(_detailGraphic.ScreenRect.X + 10, _detailGraphic.ScreenRect.Y + 10, _detailGraphic.ScreenRect.Width * 0.97, _detailGraphic.ScreenRect.Height * 0.94);

            // True as soon as the two shrunken rectangles overlap at all.
            return overlapRect.IntersectsWith(detailRect);
        }

        /// <summary>
        /// Entered on the first wrong drop of a question. It plays a sting, grays and locks the
        /// card, plays the part's feedback, then re-enables the cards that are still unlocked.
        /// </summary>
        [State(FIRST_INCORRECT_STATE)]
        public void FirstIncorrectState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    DisableUserInput();
                    // The count of wrong drops decides whether the next wrong drop goes to the
                    // first or the second incorrect state.
                    _clickedIncorrect += 1;
                    _incorrectAudio = InitializeAudio("incorrect_sfx", AudioType.STING);
                    // Feedback is chosen by part, from 1 for setting to 4 for solution.
                    switch(_numTimesVisitedState6) {
                        case 1:
                            _feedback = InitializeAudio("feedb_setting", AudioType.SFX);
                        break;
                        case 2:
                            _feedback = InitializeAudio("feedb_character", AudioType.SFX);
                        break;
                        case 3:
                            _feedback = InitializeAudio("feedb_problem", AudioType.SFX);
                        break;
                        case 4:
                            _feedback = InitializeAudio("feedb_solution", AudioType.SFX);
                        break;
                    }
                break;
                #endregion
                #region Interaction 1
                case 1:
                    // The sting plays and a 600 ms wait is set for this interaction. The dropped
                    // card is grayed, made half transparent, locked and disabled.
                    AudioManager.PlaySfx(_incorrectAudio,0.5f);
                    StateManager.WaitFor(Delay(600));
                    _clickedButton.Button.Gray();
                    _clickedButton.Button.Opacity = 0.5;
                    _clickedButton.IText.Gray();
                    // A wrong choice is grayed, locked and disabled. Interaction 3 re-enables only
                    // unlocked buttons, so the student cannot pick it again.
                    _clickedButton.Locked = true;
                    _clickedButton.Button.Disable();

                    // The card returns to where its drag began.
                    _clickedButton.Button.Location = _lastBoxPoint;
                break;
                #endregion
                #region Interaction 2
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_feedback));
                    // The drag prompt becomes the last instruction again, replacing the feedback.
                    AudioManager.SetLastInstruction(_timeout);
                break;
                #endregion
                #region Interaction 3
                case 3:
                    EnableUserInput();
                    // Example: after a wrong drop of card 2, cards 1 and 3 come back on.
                    foreach(StoryMapButton v in _buttons.Where(v => !v.Locked)) {
                        v.Button.Enable();
                    }
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                #endregion
            }
        }

        /// <summary>
        /// Entered on a wrong drop after the first one. With three cards and two distractors, both
        /// wrong cards are locked after this state, so only the correct card is left. It plays
        /// sorry and then try_this_one, which flashes the correct card.
        /// </summary>
        [State(SECOND_INCORRECT_STATE)]
        public void SecondIncorrectState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    DisableUserInput();
                    _incorrectAudio = InitializeAudio("incorrect_sfx", AudioType.STING);
                    // The start of try_this_one is what flashes _correctTextBox, through
                    // AudioManager_AudioStarted.
                    _sorry = InitializeAudioSequence(InitializeAudio("sorry", AudioType.SFX), InitializeAudio("try_this_one", AudioType.SFX));
                break;
                #endregion
                #region Interaction 1
                case 1:
                    AudioManager.PlaySfx(_incorrectAudio, 0.5f);
                    StateManager.WaitFor(Delay(600));
                    _clickedButton.Button.Gray();
                    _clickedButton.Button.Opacity = 0.5;
                    _clickedButton.IText.Gray();
                    // _clickedIncorrect is not changed here, because no wrong card is left to
                    // drop.
                    _clickedButton.Locked = true;
                    _clickedButton.Button.Disable();

                    _clickedButton.Button.Location = _lastBoxPoint;
                break;
                #endregion
                #region Interaction 2
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sorry));
                    AudioManager.SetLastInstruction(_timeout);
                    // Re-enables the remaining choices during the hint audio; user input itself
                    // stays off until interaction 3.
                    foreach(StoryMapButton v in _buttons.Where(v => !v.Locked)) {
                        v.Button.Enable();
                    }
                break;
                #endregion
                #region Interaction 3
                case 3:
                    EnableUserInput();
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                #endregion
            }
        }

        /// <summary>
        /// Shows the correct answer in large text, plays a sting and a random congratulation, then
        /// clears the question and reveals the answer on the map. After part 4 it goes to
        /// ODD_DATASET_FINALE_STATE for both kinds of dataset; otherwise it goes back to
        /// STORYMAP_STATE.
        /// </summary>
        [State(CORRECT_CHOICE_STATE)]
        public void CorrectChoiceState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    DisableUserInput();
                    // A local Random, not RandomFactory, chooses the congratulation.
                    var rand = new Random();
                    // The large answer text is created once and only retargeted on later correct
                    // answers.
                    if(_correctText == null) {
                        _correctText = InitializeText("");
                        _correctText.VerticalContentAlignment = VerticalContentAlignment.MIDDLE;
                        _correctText.FontSize = 48;
                        _correctText.Width = 557;
                        _correctText.Height = 247;
                        _correctText.SetText(_correct);
                    }
                    else {
                        _correctText.SetText(_correct);
                    }
                    // Centred on x 399.5 after the text is set, so a NaturalWidth of 300 gives x
                    // 249.5.
                    _correctText.Location = new Point(399.5 - _correctText.NaturalWidth / 2, 105);
                    // Picks one of the files "congrats1" to "congrats7"; Random.Next excludes the
                    // upper bound 8.
                    _congrats = InitializeAudio("congrats" + rand.Next(1, 8), AudioType.SFX);
                    _correctAudio = InitializeAudio("correct_sfx", AudioType.STING);
                break;
                #endregion
                #region Interaction 1
                case 1:
                    AudioManager.PlaySfx(_correctAudio, 0.5f);
                    StateManager.WaitFor(Delay(600));
                    _correctText.Visible = true;
                    _correctText.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
                    // The dropped card's text is cleared and the card grayed, so the answer shows
                    // only in the large text.
                    _clickedButton.IText.SetText("");
                    _clickedButton.Button.Gray();
                    _clickedButton.Button.Opacity = 0.5;
                    _clickedButton.IText.Gray();
                    _clickedButton.Locked = true;
                    _clickedButton.Button.Disable();

                    _clickedButton.Button.Location = _lastBoxPoint;
                break;
                #endregion
                #region Interaction 2
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_congrats));
                break;
                #endregion
                #region Interaction 3
                case 3:
                    StateManager.WaitFor(Delay(750));
                break;
                #endregion
                #region Interaction 4
                case 4:
                    // Hides the question layer before the next part. _detailBg itself is kept for
                    // the next question.
                    _detailBg.Visible = false;
                    // The detail graphic for this part is used once and then disposed; each part
                    // has its own entry in _storyMapDetailGraphics.
                    _detailGraphic.Dispose();
                    _correctText.Visible = false;
                    // Cards are hidden and ungrayed so the next question starts with plain cards.
                    // Their Locked flags go away when _buttons is rebuilt.
                    foreach(StoryMapButton v in _buttons) {
                        v.Visible(false);
                        v.Button.Ungray();
                        v.Button.Opacity = 1;
                        v.IText.Ungray();
                    }
                    // Shows the answer on the story map in place of the part just solved.
                    _storyMapText[_numTimesVisitedState6 - 1].Visible = true;
                    _grayBackground.Visible = false;

                    // After the fourth part (solution) the activity goes to the finale, otherwise
                    // back to the story map for the next part.
                    StateManager.GoToState(_numTimesVisitedState6 == 4 ? ODD_DATASET_FINALE_STATE : STORYMAP_STATE);
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                #endregion
            }
        }

        /// <summary>
        /// Reached from CorrectChoiceState after the fourth answer, for either kind of dataset. It
        /// plays final1. Even datasets then move to EVEN_DATASET_FINALE_STATE, while odd datasets
        /// enable the LetsGo button and prompt for it.
        /// </summary>
        [State(ODD_DATASET_FINALE_STATE)]
        public void OddDatasetFinaleState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    DisableUserInput();
                    _congrats = InitializeAudio("final1", AudioType.SFX);
                    // _letsGo is loaded only here. EvenDatasetFinaleState plays it as well, so
                    // that state relies on this one having run first.
                    _letsGo = InitializeAudio("letsgo", AudioType.SFX);
                break;
                #endregion
                #region Interaction 1
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_congrats));
                break;
                #endregion
                #region Interaction 2
                case 2:
                    // Even datasets reach this state from the introduction and go on to their own
                    // finale. Odd datasets reach it after the fourth answer and finish here.
                    if(_evenDataset) {
                        StateManager.GoToState(EVEN_DATASET_FINALE_STATE);
                    }
                break;
                #endregion
                #region Interaction 3
                case 3:
                    // LetsGo is enabled before its prompt, and input returns in interaction 5.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                break;
                #endregion
                #region Interaction 4
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    NavBar.LegacyShow(false, false);
                break;
                #endregion
                #region Interaction 5
                case 5:
                    EnableUserInput();
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                #endregion
            }
        }

        /// <summary>
        /// Reached from OddDatasetFinaleState interaction 2 on even datasets. It plays final2 after
        /// final1, then enables LetsGo and prompts for it.
        /// </summary>
        [State(EVEN_DATASET_FINALE_STATE)]
        public void EvenDatasetFinaleState() {
            switch(StateManager.Interaction) {
                #region Interaction 0
                case 0:
                    DisableUserInput();
                    _final2 = InitializeAudio("final2", AudioType.SFX);
                break;
                #endregion
                #region Interaction 1
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_final2));
                break;
                #endregion
                #region Interaction 2
                case 2:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                break;
                #endregion
                #region Interaction 3
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    NavBar.LegacyShow(false, false);
                break;
                #endregion
                #region Interaction 4
                case 4:
                    EnableUserInput();
                break;
                #endregion
                #region Default Interaction
                default:
                    StateManager.RepeatInteraction();
                break;
                #endregion
            }
        }

        /// <summary>
        /// The order matters. The word dictionaries must exist before any page handler reads them.
        /// The title page fills _dictWords inside InitializeBookContents, and only then does
        /// SetupGlossaryWordEvents hook every entry in it.
        /// </summary>
        private void InitializeBook() {
            InitializeClickableWordDictionaries();
            InitializeGlossaryBox();
            InitializeBookContents();
            SetupGlossaryWordEvents();
        }

        /// <summary>
        /// Also creates _wordInstances for the cue handlers. Example: the phrase 'hot air balloon'
        /// adds hot, air and balloon, each pointing back to the phrase. A single-word entry adds
        /// nothing.
        /// </summary>
        private void InitializeClickableWordDictionaries() {
            _wordInstances = new Dictionary<string, int>();
            _wordToPhrase = new Dictionary<string, string>();
            foreach(string word in _data.GetClickableWords()) {
                // Only multi-word clickable phrases are indexed: each of their single words maps
                // back to the whole phrase. This lets a click on one word of a bolded phrase find
                // its glossary entry. Add throws if two phrases share a word.
                if(word.Contains(" ")) {
                    // RemoveEmptyEntries keeps double spaces from adding an empty key.
                    foreach(string singleWord in word.Split(new []{" "}, StringSplitOptions.RemoveEmptyEntries)) {
                        _wordToPhrase.Add(singleWord, word);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the glossary box art. The close and translate buttons are created with the
        /// background as their last argument and placed relative to it.
        /// </summary>
        private void InitializeGlossaryBox() {
            var glossaryBg = InitializeGraphic("glossary_box");
            glossaryBg.Location = new Point(55, 58.5);

            // This close button is the sender that CloseGlossaryButtonPressed casts to
            // IButtonSprite.
            IButtonSprite closeButton = InitializeButtonSprite("close_box", "close_box_hi", "close_box_depressed", glossaryBg);
            closeButton.Location = new Point(529, 8);
            IButtonSprite translateButton = InitializeButtonSprite("tButton", "tButton_hi", "tButton_depressed", glossaryBg);
            translateButton.Location = new Point(36, 368);

            var graphics = new SmallGlossaryBoxPassageGraphics {Glossary = glossaryBg, CloseGlossaryButton = closeButton, TranslateGlossaryButton = translateButton};

            // The box is initialised and its events set up before any page text can open it.
            _glossaryBox = new SmallPassageGlossary(this) {GlossaryGraphics = graphics};
            _glossaryBox.Initialize();
            _glossaryBox.SetUpEvents();
        }

        private void InitializeBookContents() {
            // The curl and its highlight, built in the introduction, become the book's right
            // corner. The highlight is cast to IGraphic because it was created with
            // InitializeGraphic.
            var graphics = new SimplePassageGraphics {FirstPageBkgd = _titlepage, TwoPageBkgd = _openBook, RightCornerCurl = _pageButton, RightCornerHighlight = (IGraphic)_pageButton.HighlightSprite};

            var pageAudios = new List<IAudio>();
            var pages = new List<PassagePage>();
            var data = new PassageData {OmitTitle = false};

            // The title page goes first, then one left and one right page per spread, with
            // pageAudios filled in step.
            InitializeTitlePage(pages, pageAudios, data);
            InitializeBookPages(pages, pageAudios, data);
            // The title clip is separate and is played by PlayTitleAudio in introduction
            // interaction 14.
            _book = new SimplePassageBook(this, _data.GetBookTitle(), pages, InitializeAudio("title", AudioType.SFX), pageAudios, graphics);
            _book.Initialize();
            _book.SetUpEvents();
        }

        /// <summary>
        /// Builds page 0 with the centred title, the flourish and a stacked list of glossary words
        /// and definitions, and creates a GlossaryWord for each word.
        /// </summary>
        private void InitializeTitlePage(ICollection<PassagePage> pages, ICollection<IAudio> pageAudios, PassageData data) {
            var title = new PassagePage(this, data, _data.GetBookTitle(), 0, true, false, true, "", TEXT_AND_GRAPHICS_ZINDEX, null);
            var titleBoxes = new List<IText>();
            var textBoxes = new List<IText>();
            IText titleBox = InitializeText("");
            titleBox.Width = 334;
            titleBox.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
            titleBox.SetText(_data.GetBookTitle());
            // Centred on x 587, so a NaturalWidth of 200 places the title at x 487.
            titleBox.Location = new Point(587 - titleBox.NaturalWidth / 2, 50);
            titleBoxes.Add(titleBox);
            title.TitleBoxes = titleBoxes;
            title.TextBoxes = textBoxes;
            title.Flourish = _flourish;

            // Words are stacked down the title page: each word, then its definition, then a 20 px
            // gap. Example: a 24 px word and a 60 px definition move the next word down 104 px.
            int numberOfWords = _data.GetNumberOfWords();
            // Example: a 30 px title and a 20 px flourish start the list at y 130.
            double currentY = 80 + titleBox.NaturalHeight + _flourish.Height;

            for(int i = 0; i < numberOfWords; i++) {
                // The glossary list must hold at least GetNumberOfWords() entries. A word listed
                // twice makes _dictWords.Add throw.
                string word = _data.GetGlossaryWords()[i];

                IText wordBox = InitializeText("");
                wordBox.SetHighlightColor(GLOSSARY_TEXT_HIGHLIGHT_COLOR);
                wordBox.FontSize = 20;
                wordBox.Location = new Point(420, currentY);
                wordBox.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
                wordBox.SetText(word);
                currentY += wordBox.NaturalHeight;

                IText definitionBox = InitializeText("");
                definitionBox.SetHighlightColor(GLOSSARY_TEXT_HIGHLIGHT_COLOR);
                definitionBox.FontFamily = FontFamily.Times;
                definitionBox.FontSize = 18;
                definitionBox.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
                definitionBox.Width = 334;
                definitionBox.Location = new Point(420, currentY);
                definitionBox.SetText(_data.GetGlossaryWordDefinition(word));
                currentY += definitionBox.NaturalHeight + 20;

                // Clips are numbered from 1 in glossary order, so the first word uses word1 and
                // word1_def.
                string wordAudioName = string.Format("word{0}", i + 1);
                IAudio translatedAudio = null;
                // A translated word audio is loaded only when the student's two languages differ;
                // otherwise TranslatedAudio stays null.
                if(Student.L1 != Student.L2) {
                    // The translated clip reuses the same word name, loaded as VOICE instead of
                    // SFX.
                    translatedAudio = this.InitializeAudio(wordAudioName, AudioType.VOICE);
                }
                var gWord = new GlossaryWord(wordBox, InitializeAudio(wordAudioName, AudioType.SFX), translatedAudio, definitionBox, InitializeAudio(string.Format("word{0}_def", i + 1), AudioType.SFX));
                // Keyed by the word text. Results of GetGlossaryWordFromClickableWord must match
                // these keys.
                _dictWords.Add(word, gWord);
                // Both boxes go on the title page's text list. SetupGlossaryWordEvents hides them
                // until interaction 15 and the word press.
                textBoxes.Add(wordBox);
                textBoxes.Add(definitionBox);
            }
            pages.Add(title);
            // The title page has no narration; the null keeps pageAudios aligned with pages.
            pageAudios.Add(null);
        }

        private void InitializeBookPages(ICollection<PassagePage> pages, ICollection<IAudio> pageAudios, PassageData data) {
            // Data pages are numbered from 1, and each gives one spread. Example: 3 data pages
            // produce pages 1 to 6, so with the title page there are 7 pages and 7 audio slots.
            for(int i = 0; i < _data.GetNumberOfPages(); i++) {
                var audio = InitializeAudio(string.Format("page{0}", i + 1), AudioType.SFX);
                pageAudios.Add(audio);

                // Each spread takes two audio slots: the page narration and a null for the right
                // page. This keeps pageAudios aligned one-to-one with pages, where the title page
                // also took one null.
                pageAudios.Add(null);

                // Page numbers run in pairs after the title page (0): spread i=0 gives pages 1 and
                // 2, and i=3 gives pages 7 and 8.
                int leftPageNum = i * 2 + 1;
                int rightPageNum = leftPageNum + 1;

                // The flag before the empty string is whether that side of the spread has text.
                var left = new PassagePage(this, data, _data.GetBookTitle(), leftPageNum, false, true, !string.IsNullOrEmpty(_data.GetPageLeftSideText(i + 1)), "", TEXT_AND_GRAPHICS_ZINDEX, null);
                var right = new PassagePage(this, data, _data.GetBookTitle(), rightPageNum, false, false, !string.IsNullOrEmpty(_data.GetPageRightSideText(i + 1)), "", TEXT_AND_GRAPHICS_ZINDEX, null);

                IGraphic illustration = null;
                // Dataset 4 pages 2 and 6 get no illustration, and Illustration stays null for
                // those spreads.
                if(!(DataSet == 4 && (i + 1 == 2 || i + 1 == 6))) {
                    illustration = this.InitializeGraphic(string.Format("page{0}", i + 1));
                    // The illustration belongs to the left page only. It is placed at the data's
                    // location and hidden until the book shows it.
                    illustration.Location = _data.GetPageIllustrationLocation(i + 1);
                    illustration.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
                    illustration.Visible = false;
                }


                // Set up Left Page for Book
                string currentLeftWord = _data.GetPageLeftSideText(i + 1);
                var leftPageText = InitializeText("");
                leftPageText.SetHighlightColor(PAGE_TEXT_HIGHLIGHT_COLOR);
                leftPageText.FontFamily = FontFamily.Times;
                leftPageText.FontSize = 18;
                leftPageText.Location = _data.GetPageLeftSideTextLocation(i + 1);
                leftPageText.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
                leftPageText.Width = 324;
                // Both page texts send presses to GlossaryWordPressed, which opens the glossary
                // only for bolded words.
                leftPageText.Pressed += GlossaryWordPressed;
                leftPageText.SetText(currentLeftWord);
                // Both sides get the same clickable list, because the data gives one list per data
                // page.
                BoldGlossaryWords(leftPageText, i + 1);
                leftPageText.Enable();

                // Set up Right Page for Book
                string currentRightWord = _data.GetPageRightSideText(i + 1);
                var rightPageText = InitializeText("");
                rightPageText.SetHighlightColor(PAGE_TEXT_HIGHLIGHT_COLOR);
                rightPageText.FontFamily = FontFamily.Times;
                rightPageText.FontSize = 18;
                rightPageText.Location = _data.GetPageRightSideTextLocation(i + 1);
                rightPageText.ZIndex = TEXT_AND_GRAPHICS_ZINDEX;
                rightPageText.Width = 324;
                rightPageText.Pressed += GlossaryWordPressed;
                rightPageText.SetText(currentRightWord);
                BoldGlossaryWords(rightPageText, i + 1);
                rightPageText.Enable();

                // Counts words on the left page with the same word pattern used to split cues; if
                // this count and the narration's cue count disagree, highlighting moves to the
                // right page at the wrong word.
                int leftPageWordCount = 0;
                // Example: "It's a well-known cat." gives 4 matches, because apostrophes and
                // hyphens stay inside a word.
                for(Match m = Regex.Match(leftPageText.GetText(), @"[\w'-]+"); m.Success; m = m.NextMatch()) {
                    leftPageWordCount++;
                }

                // Per-word highlight driven by narration cue points. _wordIndex counts cues since
                // the page audio started; cues past leftPageWordCount go to the right page.
                // Example: 40 words on the left, so cue 41 highlights on the right.
                audio.CuePointReached += (s, e) => {
                    _wordIndex += 1;
                    leftPageText.UnHighlightAllText();
                    rightPageText.UnHighlightAllText();
                    // Cue text is lowercased before counting and highlighting, so occurrence
                    // counts are the same whatever case the cue uses.
                    string text = e.Text.ToLowerInvariant();
                    int num = 0;
                    if(_wordInstances.ContainsKey(text)) {
                        num = _wordInstances[text];
                    }
                    // Counts how many times this word has been spoken so far, so HighlightText
                    // picks the matching occurrence. Example: the second "the" cue highlights the
                    // second "the" on the page.
                    _wordInstances[text] = ++num;
                    // Example: left text 'the cat ran' and right text 'the dog'. Cues 1 to 3
                    // highlight on the left, and the counts are cleared after cue 3, so cue 4
                    // 'the' highlights occurrence 1 on the right.
                    if(_wordIndex > leftPageWordCount) {
                        rightPageText.HighlightText(text, num, true, true, true);
                    }
                    else {
                        leftPageText.HighlightText(text, num, true, true, true);
                    }
                    // The occurrence counts restart when the narration crosses to the right page,
                    // because the right text box numbers its occurrences from its own start.
                    if(_wordIndex == leftPageWordCount) {
                        _wordInstances.Clear();
                    }
                };
                // Each page audio starts the cue counter and occurrence counts from zero, so a
                // replayed page highlights from the first word again.
                audio.Started += (s, e) => {
                    _wordIndex = 0;
                    _wordInstances.Clear();
                };
                // Any highlight left when the page narration stops is removed from both sides.
                audio.Stopped += (s, e) => {
                    leftPageText.UnHighlightAllText();
                    rightPageText.UnHighlightAllText();
                };

                // The left page carries the illustration and the left text; the right page carries
                // only its text.
                var leftList = new List<IText> { leftPageText };
                left.Illustration = illustration;
                left.TextBoxes = leftList;
                pages.Add(left);

                var rightList = new List<IText> { rightPageText };
                right.TextBoxes = rightList;
                pages.Add(right);
            }
        }

        /// <summary>
        /// Hides every title-page word and definition, then hooks each word's press and its
        /// definition narration.
        /// </summary>
        private void SetupGlossaryWordEvents() {
            foreach(GlossaryWord gWord in _dictWords.Values) {
                // Locals per word, so each lambda keeps the entry it was made for.
                var glossaryWordClosure = gWord;
                IText glossaryWordTextClosure = glossaryWordClosure.Word;
                IText glossaryWordDefinitionClosure = gWord.Definition;
                gWord.Word.Visible = false;
                gWord.Definition.Visible = false;
                // Clears occurrence counts left over from page narration so definition occurrences
                // start at 1.
                gWord.DefinitionAudio.Started += (s, e) => _wordInstances.Clear();
                gWord.DefinitionAudio.Stopped += (s, e) => glossaryWordDefinitionClosure.UnHighlightAllText();

                gWord.Word.Pressed += (s, e) => {
                    _clicked = glossaryWordClosure;
                    // Once clicked, a word stops flashing and highlighting on later prompts. The
                    // word is disabled so it cannot be clicked twice.
                    glossaryWordClosure.NotLocked = false;
                    glossaryWordClosure.HasBeenClicked = true;
                    glossaryWordTextClosure.Unhighlight();
                    // The definition appears on the title page at the moment of the press.
                    glossaryWordClosure.Definition.Visible = true;
                    glossaryWordTextClosure.Disable();
                    
                    StateManager.GoToState(GLOSSARY_WORDS_STATE);
                };
                // Definition narration highlights its own words the same way. The counts are
                // shared with page narration through _wordInstances, which is why they are cleared
                // when the definition audio starts.
                gWord.DefinitionAudio.CuePointReached += (s, e) => {
                    glossaryWordDefinitionClosure.UnHighlightAllText();
                    // Unlike page cues, the text is not lowercased here, so counts for 'The' and
                    // 'the' are kept apart.
                    string text = e.Text;
                    int num = 0;
                    if(_wordInstances.ContainsKey(text)) {
                        num = _wordInstances[text];
                    }
                    _wordInstances[text] = ++num;
                    glossaryWordDefinitionClosure.HighlightText(text, num, true, true, true);
                };
            }
        }

        private void EnableGlossaryWords() {
            foreach(GlossaryWord w in _dictWords.Values) {
                w.Word.Enable();
                // Only words not yet clicked get the highlight; clicked ones are enabled but shown
                // plain.
                if(w.NotLocked) {
                    w.Word.Highlight();
                }
            }
        }

        /// <summary>
        /// Turns off flashing, highlight and input for every word. EnableGlossaryWords turns input
        /// and highlight back on after playback.
        /// </summary>
        private void DisableGlossaryWords() {
            foreach(GlossaryWord w in _dictWords.Values) {
                w.Word.StopFlashing();
                w.Word.Unhighlight();
                w.Word.Disable();
            }
        }

        /// <summary>
        /// Opens the glossary for a bolded word clicked in the page text. It fills the glossary box
        /// from the data and the title-page entry, saves where to return, and enters
        /// SHOW_GLOSSARY_BOX_STATE.
        /// </summary>
        private void GlossaryWordPressed(object sender, PressEventArgs args) {
            var currentText = sender as IText;
            if(currentText == null) {
                return;
            }
            // The book is disabled first. It stays disabled on the glossary path until the close
            // handler enables it.
            _book.Disable();

            // The word under the press point decides the rest of the handler.
            TextInstance textInstance = currentText.GetTextInstanceAtPoint(args.Point);
            string clickableWord = textInstance.Text;
            // Only bolded words open the glossary; other clicks re-enable the book and do nothing
            // more.
            if(!currentText.IsBolded(clickableWord, textInstance.WholeInstance)) {
                //The word clicked is not bolded, so nothing happens.
                _book.Enable();
                return;
            }

            // Swaps a single word for its full phrase when it belongs to a multi-word clickable
            // phrase.
            if(_wordToPhrase.ContainsKey(clickableWord)) {
                // Example: a click on 'air' inside the bolded 'hot air balloon' becomes the full
                // phrase.
                clickableWord = _wordToPhrase[clickableWord];
            }

            // The data turns the clickable form into the glossary word that keys _dictWords.
            string sharedClickableWord = _data.GetGlossaryWordFromClickableWord(clickableWord);
            // Throws KeyNotFoundException if the data maps the clickable word to a glossary word
            // that was not loaded on the title page.
            GlossaryWord gWord = _dictWords[sharedClickableWord];

            // The definition and part of speech come from the data, and the three clips from the
            // title-page entry.
            _glossaryBox.GlossaryWord = new PassageGlossaryWord {
                Word = sharedClickableWord,
                Definition = _data.GetGlossaryWordDefinition(sharedClickableWord),
                PartOfSpeech = _data.GetGlossaryWordPartOfSpeech(sharedClickableWord),
                WordAudio = gWord.WordAudio,
                DefinitionAudio = gWord.DefinitionAudio,
                TranslatedAudio = gWord.TranslatedAudio
            };

            // Saves where the student was, and the last instruction, so that closing the glossary
            // returns to the same state and interaction and the repeat button replays the same
            // prompt.
            _previousState = StateManager.State;
            _previousInteraction = StateManager.Interaction;
            _lastInstructionAudio = AudioManager.GetLastInstruction();
            _glossaryBox.Open();

            StateManager.GoToState(SHOW_GLOSSARY_BOX_STATE);
        }

        /// <summary>
        /// Dataset 9 only: invisible rectangles over words on specific pages open the glossary. All
        /// boxes are disabled while the box is open, and they are re-enabled when it is closed.
        /// </summary>
        private void ClickBoxPressed(object sender, PressEventArgs args) {
            var clickBox = sender as IRectangleSprite;
            if(clickBox == null) {
                return;
            }
            // Disables every box while the glossary is open. CloseGlossaryButtonPressed enables
            // them again.
            foreach(IRectangleSprite otherBox in _clickBoxes.Where(otherBox => !Equals(otherBox, null))) {
                otherBox.Disable();
            }

            // The box is looked up by reference; the mapping is filled at the same time the box is
            // created in ReadBookState interaction 3.
            string clickableWord = _clickBoxToWord[clickBox];
            // From here on the steps match GlossaryWordPressed. The book is disabled when
            // ShowGlossaryBoxState starts.
            string sharedClickableWord = _data.GetGlossaryWordFromClickableWord(clickableWord);
            GlossaryWord gWord = _dictWords[sharedClickableWord];

            _glossaryBox.GlossaryWord = new PassageGlossaryWord {
                Word = sharedClickableWord,
                Definition = _data.GetGlossaryWordDefinition(sharedClickableWord),
                PartOfSpeech = _data.GetGlossaryWordPartOfSpeech(sharedClickableWord),
                WordAudio = gWord.WordAudio,
                DefinitionAudio = gWord.DefinitionAudio,
                TranslatedAudio = gWord.TranslatedAudio
            };

            _previousState = StateManager.State;
            _previousInteraction = StateManager.Interaction;
            _lastInstructionAudio = AudioManager.GetLastInstruction();
            _glossaryBox.Open();

            StateManager.GoToState(SHOW_GLOSSARY_BOX_STATE);
        }

        /// <summary>
        /// Bolds each clickable word of the data page in the given text. Bold is what
        /// GlossaryWordPressed checks before opening the glossary.
        /// </summary>
        private void BoldGlossaryWords(IText text, int pageNumber) {
            List<string> clickableWords = _data.GetPageClickableWords(pageNumber);

            // A page with no clickable words (null list) is left without bold.
            if(clickableWords == null) {
                return;
            }

            foreach(string clickableWord in clickableWords) {
                text.BoldText(clickableWord, 1, true);
            }
        }

        /// <summary>
        /// Example: three words with two heard gives false, and the third click makes it true.
        /// </summary>
        private bool AllGlossaryWordsClicked() {
            bool allClicked = true;
            foreach(GlossaryWord g in _dictWords.Values) {
                // Returns true when _dictWords is empty.
                allClicked = allClicked && g.HasBeenClicked;
            }
            return allClicked;
        }

        /// <summary>
        /// Starts the visual cue for each prompt by audio name: flashing words, the close-up, the
        /// correct card, the curl or MoveOn, the close button, the region or LetsGo. Other names
        /// fall through and are ignored.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e) {
            string audioName = e.AudioRecord.Name;
            switch(audioName) {
                case "glos_click":
                    // Only words not yet clicked flash.
                    foreach(GlossaryWord word in _dictWords.Values.Where(word => word.NotLocked)) {
                        word.Word.StartFlashing();
                    }
                return;
                case "drag_answer":
                    _detailGraphic.StartFlashing();
                return;
                case "try_this_one":
                    _correctTextBox.StartFlashing();
                return;
                // On the last page "moveon" points at the advance button, otherwise at the page
                // curl.
                case "moveon":
                    // Example: with 6 spreads, moveon on spread 6 flashes MoveOn, while on spread
                    // 3 it flashes the book's corner.
                    if(_pageNumber == _numPages) {
                        NavBar.StartFlashing(NavBarButton.MoveOn);
                        return;
                    }
                    _book.StartFlashingRightCorner();
                return;
                case "clickX":
                    _glossaryBox.StartFlashingClose();
                return;
                case "click_here":
                    _currentRegion.StartFlashing();
                return;
                case "letsgo":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                return;
            }
        }

        /// <summary>
        /// Undoes each flash started by AudioManager_AudioStarted. Some names also leave a
        /// highlight in place.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e) {
            string audioName = e.AudioRecord.Name;
            switch(audioName) {
                case "glos_click":
                    foreach(GlossaryWord word in _dictWords.Values.Where(word => word.NotLocked)) {
                        word.Word.StopFlashing();
                        // Unclicked words stay highlighted after flashing, which marks the words
                        // still left to click.
                        word.Word.Highlight();
                    }
                return;
                case "drag_answer":
                    _detailGraphic.StopFlashing();
                return;
                case "try_this_one":
                    _correctTextBox.StopFlashing();
                return;
                case "moveon":
                    // "moveon" can finish after the book is gone or before reading started.
                    // _state3Visited keeps the stop from reaching the book before ReadBookState
                    // ran.
                    if(_pageNumber == _numPages && _state3Visited) {
                        NavBar.StopFlashing(NavBarButton.MoveOn);
                        return;
                    }
                    if(!_state3Visited) {
                        return;
                    }
                    // Reached only after reading has started and before the last spread.
                    _book.StopFlashingRightCorner();
                return;
                case "clickX":
                    _glossaryBox.StopFlashingClose();
                return;
                case "click_here":
                    _currentRegion.StopFlashing();
                    // The region keeps a highlight after the prompt ends.
                    _currentRegion.Highlight();
                return;
                case "letsgo":
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                return;
            }
        }

        /// <summary>
        /// Advance from the last page leads into the story-map questions.
        /// </summary>
        public override void OnMoveOnButton() {
            // Stops the MoveOn flash and hides the bar before the first story-map part.
            NavBar.StopFlashing(NavBarButton.MoveOn);
            NavBar.LegacyHide(false);
            StateManager.GoToState(STORYMAP_STATE);
        }
    }
}
