/*
 * Runs a guided reading activity as a chain of numbered states, each stepping through its cases on
 * StateManager.Interaction. A title is typed into a mock search bar, the article is shown as a
 * scrollable web page, and a four-choice main-idea question follows, where wrong answers lead to
 * narrated rereading of the article. The constructor loads the dataset and, if saved progress
 * holds an earlier wrong choice, sets _skipFirstRead so that the search jumps straight to the
 * question and replays the first-incorrect flow. SetupHeaderBar, SetupScrollPane and SetupQuestion
 * build the sprites that the states later show, hide or move, so the states depend on running in
 * order. SubmitQuestionButtonOnPressed records each attempt in _percentageData and picks the next
 * state, and SaveActivityData clears the saved answer and reports the score.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;

#endregion

namespace Imagine.Activities.Newsbreak
{
    //All activity classes must extend the Activity base class in order to work properly
    //with the QAAS framework
    [ProductFeature(Product.Both)]
    [ActivityVisibility(ReleaseLevel.Level2, ReleaseVisibility.Developers)]
    public partial class Newsbreak : Activity
    {
        /// <summary>
        /// State ids used both by the State attributes on the handlers and by
        /// StateManager.GoToState. The usual path is 1, 2, 3, then 4, or 5 and possibly 6, and a
        /// correct submission always passes through 4 to reach 7.
        /// </summary>
        protected const int IntroductionState = 1;
        protected const int ReadArticleState = 2;
        protected const int MainIdeaQuestionState = 3;
        protected const int CorrectAnswerState = 4;
        protected const int FirstIncorrectAnswerState = 5;
        protected const int SecondIncorrectAnswerState = 6;
        protected const int LetsGoState = 7;

        //layout constants
        private const int ACTIVITY_WIDTH = 800;
        /// <summary>
        /// ACTIVITY_WIDTH and this height are the stage size in pixels, used for the background,
        /// the article scroll pane, centring and layout ratios.
        /// </summary>
        private const int ACTIVITY_HEIGHT = 600;

        /// <summary>
        /// During typing, the intro text is shifted once its width reaches 470 - 94 = 376 px,
        /// keeping it inside the bar.
        /// </summary>
        private const int SEARCH_BAR_WIDTH = 470;
        /// <summary>
        /// Pixel width the browser-tab title is clipped to in SetupHeaderBar.
        /// </summary>
        private const int TAB_WIDTH = 170;

        private const int TOP_MARGIN = 25;
        private const int LEFT_MARGIN = 40;

        /// <summary>
        /// The right column is derived from these margins: x = 410 + 40 + 25 = 475 and width = 800
        /// - (475 + 75) = 250.
        /// </summary>
        private const int ARTICLE_BODY_WIDTH = 410;
        private const int COL_MARGIN = 25;
        private const int RIGHT_MARGIN = 75;

        /// <summary>
        /// Spacing between the More World News items; it also bounds the random delay between typed
        /// characters in the intro.
        /// </summary>
        private const int NEWS_ITEM_MARGIN = 15;
        private const int MORE_NEWS_HEIGHT = 84;

        private const int QUESTION_COL_MARGIN = 20;
        /// <summary>
        /// Must match the four strings in _questionChoiceStrings; the constructor also uses it as
        /// the upper bound when checking a restored answer.
        /// </summary>
        private const int NUM_QUESTION_CHOICES = 4;
        private const int NUM_NEWS_ITEMS = 4;

        /// <summary>
        /// All durations are in milliseconds: cursor blink period, logo fly-in and each smooth
        /// scroll.
        /// </summary>
        private const int CURSOR_BLINK_INTERVAL = 450;
        private const int TITLE_FLY_TIME = 500;
        private const int SCROLL_TIME = 1000; //time in ms

        /// <summary>
        /// 120000 ms, the input window granted while the student reads the article.
        /// </summary>
        private const int READ_ARTICLE_TIMEOUT = 120000;

        /// <summary>
        /// Uniform scale factors for the search bar and its button, and for the scroll arrow
        /// buttons.
        /// </summary>
        private const double SEARCH_SCALE = 0.8;
        private const double SCROLL_BUTTON_SCALE = 0.5;

        //text style constants
        private const double SEARCH_BAR_FONT_SIZE = 20;
        private const double URL_TEXT_SIZE = 13.5;
        private const double TAB_FONT_SIZE = 11;
        private const double TITLE_FONT_SIZE = 23;
        private const double CAPTION_FONT_SIZE = 15;
        private const double HEADER_FONT_SIZE = 17;
        private const double ARTICLE_BODY_FONT_SIZE = 19;
        private const double PREVIOUS_TEXT_BODY_FONT_SIZE = 11;
        private const double QUESTION_CHOICE_FONT_SIZE = 14;

        /// <summary>
        /// Regular and semibold faces, used where the code names a default font instead of a
        /// specific family.
        /// </summary>
        private const FontFamily DEFAULT_FONT = FontFamily.OpenSans;
        private const FontFamily DEFAULT_FONT_BOLD = FontFamily.OpenSansSemibold;

        //key to get answer index done
        private const string PARAGRAPH_DELIMITER = "\n\n";
        /// <summary>
        /// Progress-data key holding the index of the first wrong choice.
        /// SubmitQuestionButtonOnPressed writes it, the constructor reads it back and
        /// SaveActivityData blanks it.
        /// </summary>
        private const string FIRST_ANSWER_KEY = "first_answer";

        /// <summary>
        /// Scrollbar track and slider colours, shared by the article pane and the question pane.
        /// </summary>
        private readonly Color _scrollBarColor = new Color(241, 241, 241);
        private readonly Color _scrollBarSliderColor = new Color(188, 188, 188);
        private readonly Color _scrollBarSliderPressedColor = new Color(141, 141, 141);

        /// <summary>
        /// Highlight colour for narrated article text and for the correct answer shown after a
        /// second miss.
        /// </summary>
        private readonly Color _orangeHighlightColor = new Color(236, 104, 0);
        private readonly Color _tabTextColor = new Color(60, 60, 60);

        private readonly Color _pairedTextColor = new Color(70, 70, 70);
        private readonly Color _pairedBorderColor = new Color(145, 145, 145);

        private readonly Color _questionPaneColor = new Color(250, 250, 250);
        private readonly Color _pairedTitleBgColor = new Color(225, 225, 225);

        /// <summary>
        /// Only the Y of this point is used; the X is computed by centring the scaled bar.
        /// </summary>
        private readonly Point _searchBarLocation = new Point(0, 140);
        private readonly Point _searchBarTextLocation = new Point(152, 405);
        private readonly Point _searchBarButtonLocation = new Point(547, 391.5);

        /// <summary>
        /// The logo starts off-stage to the left and flies in to a centred X during the intro.
        /// </summary>
        private readonly Point _titleLogoLocation = new Point(-640, 50);

        private readonly Point _tabLocation = new Point(92, 8);
        private readonly Point _urlLocation = new Point(164, 34);

        /// <summary>
        /// Creates both vertical scroll panes: the full article page and the narrower question-side
        /// article.
        /// </summary>
        private readonly IVerticalScrollPaneFactory _scrollPaneFactory;

        /// <summary>
        /// _scrollPane holds the whole article page during reading. _questionScrollPane holds the
        /// article text beside the question.
        /// </summary>
        private IVerticalScrollPane _scrollPane;
        private IVerticalScrollPane _questionScrollPane;

        private IGraphic _introLogo;
        private IGraphic _searchBar;
        private IGraphic _browserHeader;
        private IGraphic _articleImage;
        /// <summary>
        /// Thumbnails for the More World News strip, kept in the same order as _moreWorldNewsItems
        /// so they can be paired by index.
        /// </summary>
        private readonly List<IGraphic> _moreNewsImages;

        private IButtonSprite _upButton;
        private IButtonSprite _downButton;
        private IButtonSprite _downButtonQuestion;
        private IButtonSprite _searchBarButton;
        private IButtonSprite _checkButton;
        private IButtonSprite _submitQuestionButton;

        /// <summary>
        /// One marker per choice. Index i here, in _questionChoiceTexts and in
        /// _questionChoiceRectangles refers to _questionChoiceStrings[i], and index 0 is the
        /// correct answer.
        /// </summary>
        private readonly List<IButtonSprite> _questionMarkers;

        //audio files
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct3A;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _instruct12;
        private IAudio _instruct13;
        private IAudio _instruct14;
        private IAudio _instruct15;
        private IAudio _keyboardSFX;
        private IAudio _correctSFX;
        private IAudio _incorrectSFX;
        private IAudio _nextNarration;
        private IAudio _correctMainIdeaAudio;

        private IText _searchBarText;
        private IText _tabText;
        private IText _urlText;
        private IText _titleText;
        private IText _byLineText;
        private IText _publishedDateText;
        private IText _articleBodyText;
        private IText _copyrightText;
        private IText _photoCaptionText;
        private IText _pairedCaptionText;
        private IText _pairedTitleText;
        private IText _pairedAuthorText;
        private IText _pairedBodyText;
        private IText _moreNewsHeaderText;
        private IText _mainIdeaQuestionText;

        private readonly List<IText> _questionChoiceTexts;
        private readonly List<IText> _moreNewsTexts;

        /// <summary>
        /// One-pixel-wide text cursor that the cursor timer toggles on and off.
        /// </summary>
        private IRectangleSprite _searchCursor;

        private IRectangleSprite _backgroundRectangle;

        /// <summary>
        /// Parent of every sprite on the article page; SetupScrollPane adds it to _scrollPane as a
        /// single item.
        /// </summary>
        private IRectangleSprite _layoutRectangle;
        private IRectangleSprite _moreNewsTitleRectangle;

        private IRectangleSprite _pairedTextTitleRectangle;
        private IRectangleSprite _pairedTextBorderBg;
        private IRectangleSprite _pairedTextBorderFg;
        /// <summary>
        /// Click targets laid over the paired article and the news strip; pressing them plays a
        /// spoken hint.
        /// </summary>
        private IRectangleSprite _pairedTextClickRectangle;

        private IRectangleSprite _moreArticlesClickRectangle;

        private IRectangleSprite _questionLayout;
        private readonly List<IRectangleSprite> _questionChoiceRectangles;

        /// <summary>
        /// Blink timer, created in the constructor, started in the intro and disposed in
        /// DisposeIntro.
        /// </summary>
        private readonly IActivityTimer _cursorTimer;

        private readonly string _articleTitle;
        private readonly string _byLine;
        private readonly string _publishedDate;
        private readonly string _articleBody;
        private readonly string _copyright;
        private readonly string _photoCaption;
        private readonly string _pairedTitle;
        private readonly string _pairedAuthor;
        private readonly string _pairedBody;

        /// <summary>
        /// Key of the single entry in _percentageData.
        /// </summary>
        private readonly string _skillName;

        private readonly string _mainIdeaPrompt;

        /// <summary>
        /// The prefix of the article title typed so far in the intro.
        /// </summary>
        private string _curSearchText;
        /// <summary>
        /// Maps each narrated text sprite to its audio name. The null value marks the article body,
        /// which is narrated paragraph by paragraph.
        /// </summary>
        private Dictionary<IText, string> _narrationItems;

        /// <summary>
        /// Key is the news caption text, value is the image name loaded into _moreNewsImages.
        /// </summary>
        private readonly Dictionary<string, string> _moreWorldNewsItems;

        /// <summary>
        /// Fixed order: the correct answer at 0 and the distractors at 1 to 3. Only the on-screen
        /// positions are shuffled.
        /// </summary>
        private readonly List<string> _questionChoiceStrings;
        /// <summary>
        /// The sprite currently highlighted during narration, and the one that will be highlighted
        /// next.
        /// </summary>
        private IText _curNarrationText;
        private IText _nextNarrationText;

        /// <summary>
        /// -1 means no choice is selected, and the submit handler ignores presses in that case.
        /// </summary>
        private int _curChoiceIndex = -1;
        /// <summary>
        /// Start offset in _curSearchText of the part shown in the search bar.
        /// </summary>
        private int _curSearchIndex;
        /// <summary>
        /// Right-column X and width, computed in SetupScrollPane.
        /// </summary>
        private int _rightColX;
        private int _rightColWidth;

        /// <summary>
        /// Count of wrong submissions. It is preset to 1 when a saved wrong answer is restored,
        /// which also drops the first-attempt credit.
        /// </summary>
        private int _numIncorrectAnswers;
        /// <summary>
        /// Position in _narrationItems of the element being narrated.
        /// </summary>
        private int _curNarrationIndex;

        /// <summary>
        /// Paragraph number being narrated in the body, and the character offset in _articleBody
        /// where that paragraph starts.
        /// </summary>
        private int _curParagraphIndex;
        private int _curParagraphStringIndex;

        /// <summary>
        /// The choice that was wrong first; it stays disabled when the choices are re-enabled after
        /// the rereading.
        /// </summary>
        private int _firstIncorrectIndex;

        private readonly int _numParagraphs;

        /// <summary>
        /// Score data reported by SaveActivityData, with one possible point under _skillName.
        /// </summary>
        private Dictionary<string, ActivityPercentageData> _percentageData;

        private Dictionary<string, string> _dataToStore;

        /// <summary>
        /// True only when the constructor restored a valid saved wrong answer. It routes the search
        /// button to the question and shortens the first-incorrect audio.
        /// </summary>
        private readonly bool _skipFirstRead;

        /// <summary>
        /// The Test_ accessors expose private components to derived classes. Each is null until the
        /// state or setup method that creates it has run.
        /// </summary>
        protected IButtonSprite Test_searchBarButton
        {
            get { return _searchBarButton; }
        }

        protected IButtonSprite Test_checkButton
        {
            get { return _checkButton; }
        }

        protected IButtonSprite Test_submitQuestionButton
        {
            get { return _submitQuestionButton; }
        }

        protected IVerticalScrollPane Test_scrollPane
        {
            get { return _scrollPane; }
        }

        protected IVerticalScrollPane Test_questionScrollPane
        {
            get { return _questionScrollPane; }
        }

        protected List<IRectangleSprite> Test_questionChoiceRectangles
        {
            get { return _questionChoiceRectangles; }
        }

        /// <summary>
        ///     Create a new Newsbreak activity
        /// </summary>
        /// <param name="dependencies">Object that bundles dependencies for the activity.</param>
        public Newsbreak(ActivityDependencies dependencies, IVerticalScrollPaneFactory scrollPaneFactory)
            : base(dependencies)
        {
            // Both panes are built later from this factory, the article pane in SetupScrollPane
            // and the question pane in SetupQuestion.
            _scrollPaneFactory = scrollPaneFactory;

            // The timer is created here but only started in intro case 0.
            _cursorTimer = InitializeActivityTimer(CURSOR_BLINK_INTERVAL, BlinkCursor, true);

            //initialize data

            var dataProvider = new NewsbreakDataProvider(DynamicDataProvider);
            // The dataset is chosen by DataSet and RandomFactory and asked for NUM_NEWS_ITEMS news
            // stories.
            NewsbreakDataPOCOs d = dataProvider.GetDatasetData(DataSet, RandomFactory, NUM_NEWS_ITEMS);

            _articleTitle = d.ArticleTitle;
            _byLine = d.ArticleByline;
            _publishedDate = d.ArticlePublicationDate;
            _articleBody = d.ArticleText;
            _photoCaption = d.PhotoCaption;
            _pairedTitle = d.PairedTitle;
            _pairedAuthor = d.PairedAuthor;
            _pairedBody = d.PairedText;
            _moreWorldNewsItems = d.MoreNewsStories;
            _skillName = d.SkillName;
            _mainIdeaPrompt = d.QuestionPrompt;
            // This order fixes the correct answer at index 0, which SubmitQuestionButtonOnPressed
            // and DisableIncorrectAnswer rely on.
            _questionChoiceStrings = new List<string> {d.CorrectAnswer, d.Distractor1, d.Distractor2, d.Distractor3};

            // The year comes from the current clock each time the activity is built.
            _copyright = "Copyright " + DateTime.Now.Year +
                         " Associated Press. All rights reserved. This material may not be published, broadcast, rewritten, or redistributed.";

            // Counts paragraphs by delimiters, for example a body with two "\n\n" separators gives
            // 3. A body without a separator gives 1.
            _numParagraphs = _articleBody.NumberOfInstances(PARAGRAPH_DELIMITER) + 1;

            // NumCorrect starts at 0 and is set to 1 only by a correct answer with no earlier
            // miss.
            _percentageData = new Dictionary<string, ActivityPercentageData>
                                  {{_skillName, new ActivityPercentageData {NumCorrect = 0, NumPossible = 1}}};

            _moreNewsImages = new List<IGraphic>();
            _moreNewsTexts = new List<IText>();
            _questionChoiceRectangles = new List<IRectangleSprite>();
            _questionMarkers = new List<IButtonSprite>();
            _questionChoiceTexts = new List<IText>();

            // The article image name is built from the dataset, so each dataset has its own image.
            _articleImage = InitializeGraphic(MediaSet, "ArticleImage" + DataSet, null, false);
            _upButton = InitializeButtonSprite("up_button", null, "up_button_down", null);
            _downButton = InitializeButtonSprite("down_button", null, "down_button_down", null);
            _downButtonQuestion = InitializeButtonSprite("down_button_question", null, "down_button_question_down", null);

            // add more news graphics in order
            foreach (IGraphic graphic in _moreWorldNewsItems.Select(newsItemData => InitializeGraphic(
                MediaSet, newsItemData.Value)))
            {
                // Images are added in the dictionary's enumeration order; SetupScrollPane pairs
                // them with captions by index through ElementAt(i).
                _moreNewsImages.Add(graphic);
            }

            // setup previous data, if applicable
            // note that we don't check if the error is actually due to an incorrect answer
            // there's a very small chance that a server error might break this, but that chance is so small that it's not worth the lookup
                try
                {
                    // A missing or empty saved answer means a fresh start. The constructor returns
                    // here and _skipFirstRead stays false.
                    String answer = GetActivitySpecific(FIRST_ANSWER_KEY);
                    if(answer == null || answer.Equals(""))
                        return;

                    // Non-numeric text makes Convert.ToInt16 throw, which the catch below turns
                    // into a normal start. Only 1 to 3 are accepted, since only wrong choices are
                    // saved and 0 is the correct one.
                    short firstIncorrectIndex = Convert.ToInt16(answer);
                    if(firstIncorrectIndex <= 0 || firstIncorrectIndex >= NUM_QUESTION_CHOICES)
                        return;

                    // only saved since they made the error already - everything else is default correct
                    var percentageData = _percentageData[_skillName];
                    // Replays the saved wrong response as attempt 1, so the next submission is
                    // logged as attempt 2.
                    percentageData.Responses.Add(new ActivityQuestionInfo
                                                     {
                                                         AttemptNumber = 1,
                                                         QuestionNumber = 1,
                                                         Response = firstIncorrectIndex
                                                     });

                    _firstIncorrectIndex = firstIncorrectIndex;

                    _skipFirstRead = true;
                    _numIncorrectAnswers = 1;
                }
                catch
                {
                    _skipFirstRead = false;
                }
        }

        #region States

        [State(IntroductionState)]
        public void State_Introduction()
        { 
            // Intro: build the search page, fly in the logo, type the title one character per
            // pass, then wait for the search button.
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Input stays off until the typing starts in case 3.
                        DisableUserInput();
                        _backgroundRectangle = InitializeRectangleSprite();
                        _backgroundRectangle.Resize(ACTIVITY_WIDTH, ACTIVITY_HEIGHT);
                        _backgroundRectangle.Location = Point.Origin;
                        _backgroundRectangle.SetColor(Colors.White);
                        _backgroundRectangle.ZIndex = 0;

                        //intialize base objects
                        _searchBar = InitializeGraphic("search_bar");
                        _searchBarButton = InitializeButtonSprite("search_button", "search_button_hi", "search_button_down");
                        _searchBarButton.Location = _searchBarButtonLocation;
                        // The looping keyboard sound must be stopped before leaving. Restored
                        // sessions go straight to the question, others go to the article.
                        _searchBarButton.Pressed += (object sender, PressEventArgs args) =>
                        {
                            _keyboardSFX.SetLoop(false);
                            _keyboardSFX.Stop();
                            StateManager.GoToState(_skipFirstRead ? MainIdeaQuestionState : ReadArticleState);
                        };
                        _searchBarButton.Enable();

                        _introLogo = InitializeGraphic("title");
                        _introLogo.Location = _titleLogoLocation;

                        //intialize base words
                        _searchBarText = InitializeText("");
                        _searchBarText.FontSize = SEARCH_BAR_FONT_SIZE;
                        _searchBarText.FontFamily = FontFamily.OpenSans;
                        _curSearchText = "";

                        _searchBarText.Location = _searchBarTextLocation;

                        //initialize search cursor
                        _searchCursor = InitializeRectangleSprite();
                        _searchCursor.Resize(1, 26);
                        _searchCursor.SetColor(Colors.Black);

                        _instruct1 = InitializeAudio("Instruct1", AudioType.Instruction);
                        _instruct2 = InitializeAudio("Instruct2", AudioType.Instruction);

                        // The search button flashes only while instruct2 plays.
                        _instruct2.Started += (s, e) => _searchBarButton.StartFlashing();
                        _instruct2.Stopped += (s, e) => _searchBarButton.StopFlashing();
                        _cursorTimer.Start();

                        // The header is built now, though hidden, because SetupScrollPane and
                        // SetupQuestion size their panes from its height.
                        SetupHeaderBar();
                    }
                    break;

                case 1:
                    {
                        // Scale to 0.8, then centre horizontally, for example a 400 px wide bar
                        // gets x = (800 - 400) / 2 = 200.
                        _searchBar.Resize(SEARCH_SCALE, true);
                        _searchBar.Location = new Point((ACTIVITY_WIDTH - _searchBar.Width) / 2, _searchBarLocation.Y);

                        _searchBarButton.Resize(SEARCH_SCALE, true);

                        // Moves the logo to the centred X and keeps its Y, easing over 500 ms.
                        WaitFor(_introLogo.MoveTo(new Point((ACTIVITY_WIDTH - _introLogo.Width) / 2, _introLogo.Y),
                            TITLE_FLY_TIME, EaseType.EaseInCubic, 0));
                    }
                    break;
                case 2:
                    {
                        WaitFor(AudioManager.Play(_instruct1));

                        // Loaded here and started in case 3, once instruct1 has been waited on.
                        _keyboardSFX = InitializeAudio("KeyboardSFX", AudioType.SoundFX);
                        break;
                    }

                case 3:
                    {
                        // Input is enabled before typing so the search button can be pressed at
                        // any point during it.
                        EnableUserInput(15000, false);
                        
                        AudioManager.Play(_keyboardSFX);
                        // Looping continues until case 6, or a search-button press, stops it.
                        _keyboardSFX.SetLoop();
                    }
                    break;

                case 4:
                    {
                        // Draws the visible tail of the typed text, starting at _curSearchIndex.
                        _searchBarText.SetText(_curSearchText.Substring(_curSearchIndex));

                        //shift display text
                        while (_searchBarText.Width >= SEARCH_BAR_WIDTH - 94)
                        {
                            _curSearchIndex++;
                            _searchBarText.SetText(_curSearchText.Substring(_curSearchIndex));
                        }

                        // Keeps the cursor just after the last visible character.
                        _searchCursor.Location = new Point(_searchBarText.X + _searchBarText.Width,
                            _searchBarText.Y);

                        // A random pause between keystrokes, bounded by NEWS_ITEM_MARGIN
                        // milliseconds.
                        WaitFor(Delay(RandomFactory.Next(0, NEWS_ITEM_MARGIN)));
                    }
                    break;

                case 5:
                    {
                        // Adds one more character of the title and loops back to case 4. For
                        // example, a title "Storm" with "Sto" typed becomes "Stor". Once all five
                        // characters are typed, no jump is made and case 6 follows.
                        int curCharCount = _curSearchText.Length;

                        if (curCharCount < _articleTitle.Length)
                        {
                            _curSearchText = _articleTitle.Substring(0, curCharCount + 1);

                            StateManager.GoToInteraction(4);
                        }
                    }
                    break;

                case 6:
                    {
                        // Typing is finished, so the keyboard sound is stopped before the prompt
                        // to press search.
                        _keyboardSFX.SetLoop(false);
                        _keyboardSFX.Stop();

                        WaitFor(AudioManager.PlayInstruction(_instruct2));
                    }
                    break;

                default:
                    // Past the last case, the interaction repeats and the state waits for an event
                    // handler to call GoToState.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region ReadArticle

        [State(ReadArticleState)]
        public void State_ReadArticle()
        {

            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        _instruct3 = InitializeAudio("Instruct3", AudioType.Instruction);
                        break;
                    }

                case 1:
                    {
                        DisableUserInput();
                        
                        // Frees the intro sprites and blink timer, then builds the article page.
                        // The skip path does this instead in the MainIdeaQuestion state.
                        DisposeIntro();
                        SetupScrollPane();
                        _browserHeader.Visible = true;

                        //hide scrollbar since this part doesnt change the size of the content
                        _scrollPane.SliderButton.Visible = false;
                        _scrollPane.DownButton.Visible = false;
                        _scrollPane.UpButton.Visible = false;
                    }
                    break;

                case 2:
                    {
                        WaitFor(AudioManager.PlayInstruction(_instruct3));

                        break;
                    }

                case 3:
                    {
                        _instruct3A = InitializeAudio("Instruct3a", AudioType.Instruction);

                        // The check button flashes while instruct3A plays, after the page has
                        // scrolled down to show it.
                        _instruct3A.Started += (object sender, AudioEventArgs args) => _checkButton.StartFlashing();
                        _instruct3A.Stopped += (object sender, AudioEventArgs args) => _checkButton.StopFlashing();
                        // Scrolls to the bottom of the page: header height + page height - 600 is
                        // the offset where the page bottom meets the stage bottom, for example 80
                        // + 1500 - 600 = 980.
                        WaitFor(_scrollPane.SmoothScrollTo(_browserHeader.Height + _layoutRectangle.Height - ACTIVITY_HEIGHT,
                            SCROLL_TIME));
                        break;
                    }

                case 4:
                    {
                        WaitFor(AudioManager.PlayInstruction(_instruct3A));

                        break;
                    }

                case 5:
                    {
                        // Scrolls back to the top, passing the same bottom offset as the starting
                        // point.
                        WaitFor(_scrollPane.SmoothScrollTo(0, SCROLL_TIME,
                            _browserHeader.Height + _layoutRectangle.Height - ACTIVITY_HEIGHT));
                        break;
                    }

                case 6:
                    // Two minutes of reading with the scrollbar restored. The check button's
                    // PressEnded handler moves to the question.
                    EnableUserInput(READ_ARTICLE_TIMEOUT, false);

                    _scrollPane.SliderButton.Visible = true;
                    _scrollPane.DownButton.Visible = true;
                    _scrollPane.UpButton.Visible = true;
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        #endregion

        #region MainIdeaQuestion

        [State(MainIdeaQuestionState)]
        public void State_MainIdeaQuestion()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The skip path never ran ReadArticle, so the intro is disposed and the scroll
                    // buttons are scaled here. Otherwise the article pane is hidden because its
                    // text moves into the question pane.
                    if (_skipFirstRead)
                    {
                        SetupScrollButtons();
                        DisposeIntro();
                    }
                    else
                    {
                        _scrollPane.Visible = false;
                    }

                    // Needs _browserHeader, and on the normal path the text sprites already
                    // parented to _layoutRectangle.
                    SetupQuestion();

                    DisableUserInput();
                    _browserHeader.Visible = true;        
                    _questionLayout.Visible = true;            
                    _questionScrollPane.Visible = true;

                    // instruct6 is loaded only on the first entry; a restored session already has
                    // one miss and leaves in case 1.
                    if (_numIncorrectAnswers == 0)
                        _instruct6 = InitializeAudio("Instruct6", AudioType.Instruction); //instruction for first time entering question

                    break;

                case 1:
                    // Restored sessions jump straight to the rereading flow for the saved wrong
                    // answer, without asking again.
                    if (_skipFirstRead)
                    {
                        StateManager.GoToState(FirstIncorrectAnswerState);
                    }
                    break;

                case 2:
                    EnableUserInput(15000, false);
                    break;

                case 3:
                    if (_numIncorrectAnswers == 0)
                    {
                        //dont play sound after an incorrect answer
                        WaitFor(AudioManager.Play(_instruct6));
                    }

                    // Loaded here and played in case 4, after the optional instruct6.
                    _instruct7 = InitializeAudio("Instruct7", AudioType.Instruction); //instruction for picking an answer 
                    break;

                case 4:
                    WaitFor(AudioManager.PlayInstruction(_instruct7));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region CorrectAnswer
        [State(CorrectAnswerState)]
        public void State_CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct8 = InitializeAudio("Instruct8", AudioType.Instruction);
                    _instruct9 = InitializeAudio("Instruct9", AudioType.Instruction);
                    _correctSFX = InitializeAudio("CorrectSFX", AudioType.SoundFX);

                    // Locks the choices and the submit button so the answer cannot change during
                    // the feedback.
                    foreach (IRectangleSprite questionRect in _questionChoiceRectangles)
                    {
                        questionRect.Disable();
                    }
                    _submitQuestionButton.Unhighlight();
                    _submitQuestionButton.Disable();

                    break;

                case 1:
                    WaitFor(AudioManager.Play(InitializeAudioSequence(new[] {_correctSFX, _instruct8, _instruct9})));

                    break;

                case 2:
                    // After the feedback sequence, the activity moves to the closing state.
                    StateManager.GoToState(LetsGoState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }
        #endregion

        #region FirstIncorrectAnswer

            [State(FirstIncorrectAnswerState)]
            public void State_FirstIncorrectAnswer()
            {
                switch (StateManager.Interaction)
                    {
                        case 0:
                            DisableUserInput();

                            // Title, byline and date each have one audio clip. The body's null
                            // value makes case 4 load per-paragraph audio instead.
                            _narrationItems = new Dictionary<IText, string>
                                             {
                                                 {_titleText, "ArticleTitle"},
                                                 {_byLineText, "ArticleByline"},
                                                 {_publishedDateText, "ArticleDate"},
                                                 {_articleBodyText, null}
                                             }; //dialogue per element

                            // Narration starts with the title, and its audio is preloaded into
                            // _nextNarration for case 4.
                            KeyValuePair<IText, string> initPair = _narrationItems.ElementAt(0);
                            _curNarrationText = initPair.Key;

                            _instruct10 = InitializeAudio("Instruct10", AudioType.Instruction);
                            _instruct11 = InitializeAudio("Instruct11", AudioType.Instruction);
                            _instruct12 = InitializeAudio("Instruct12", AudioType.Instruction);
                            _incorrectSFX = InitializeAudio("IncorrectSFX", AudioType.SoundFX);
                            _nextNarration = InitializeAudio(initPair.Value, AudioType.Instruction);

                            // Greys out the question and shows every marker depressed while the
                            // article is reread.
                            _mainIdeaQuestionText.Gray();
                            foreach (IText choice in _questionChoiceTexts)
                            {
                                choice.Gray();
                            }

                            foreach (IButtonSprite questionMarks in _questionMarkers)
                            {
                                questionMarks.ShowDepressed();
                            }
                            break;

                        case 1:
                            
                            // A restored session skips the incorrect sound and instruct10, since
                            // that wrong answer was given earlier.
                            WaitFor(_skipFirstRead
                                        ? AudioManager.Play(_instruct11)
                                        : AudioManager.Play(InitializeAudioSequence(new[] {_incorrectSFX, _instruct10, _instruct11})));
                            break;

                                        
                            
                        case 2:
                            // Resets the question pane to the top before the highlighting starts.
                            if (_questionScrollPane.IsScrollbarVisible)
                                _questionScrollPane.SetScrollPercentage(0);
                            break;

                        case 3:
                            // Case 3 highlights the current element: a whole sprite for the title,
                            // byline and date.
                            if (_curNarrationText.Equals(_articleBodyText) == false)
                            {
                                _curNarrationText.HighlightAllText();
                            }
                            else
                            {
                                // For the body, the current paragraph is highlighted from
                                // _curParagraphStringIndex up to the next delimiter, or to the
                                // end. For example, "A\n\nBC" first highlights offset 0 with
                                // length 1, then offset 3 with length 2.
                                if (_curParagraphIndex < _numParagraphs)
                                {
                                    int nextParagraphStringEnd = _articleBody.IndexOf(PARAGRAPH_DELIMITER,
                                        _curParagraphStringIndex, StringComparison.Ordinal);
                                    int paragraphLength = nextParagraphStringEnd - _curParagraphStringIndex;

                                    if (nextParagraphStringEnd == -1)
                                        paragraphLength = _articleBody.Length - _curParagraphStringIndex;

                                    _articleBodyText.HighlightSubstring(_curParagraphStringIndex, paragraphLength);

                                    int curParagraphStringEnd = _curParagraphStringIndex;

                                    if (_questionScrollPane.IsScrollbarVisible && nextParagraphStringEnd == -1)
                                    {
                                        Point copyrightLoc =
                                            _copyrightText.Location.AddY((int)_copyrightText.Y); // uncorrect scroll
                                        _questionScrollPane.SetScrollByPosition(copyrightLoc.Y);
                                    }
                                    else
                                    {
                                        // Adding 2 skips the two delimiter characters, so the
                                        // offset points at the next paragraph's first character.
                                        _curParagraphStringIndex = nextParagraphStringEnd + 2;

                                        Point nextParagraphLoc =
                                            _articleBodyText.ConvertPositionToLocation(_curParagraphStringIndex);
                                        Point correctedNextParagraphLoc = nextParagraphLoc.AddY((int) _articleBodyText.Y); // uncorrect scroll
                                        // If the next paragraph would start below the pane's
                                        // height, the pane scrolls so the current paragraph's
                                        // start is brought into view.
                                        if (_questionScrollPane.IsScrollbarVisible &&
                                            correctedNextParagraphLoc.Y >
                                            _questionScrollPane.Height)
                                        {
                                            Point curParagraphLoc =
                                                _articleBodyText.ConvertPositionToLocation(curParagraphStringEnd)
                                                                .AddY((int) _articleBodyText.Y); // uncorrect scroll
                                            _questionScrollPane.SetScrollByPosition(curParagraphLoc.Y);
                                        }

                                    }
                                }
                                else
                                {
                                    // Once every paragraph has been narrated, the loop exits to
                                    // the closing step of this state.
                                    StateManager.GoToInteraction(6);
                                }
                            }
                            break;

                        case 4:

                            // Plays the clip prepared on the previous pass and first prepares the
                            // following one, so each clip is loaded one step ahead.
                            IAudio nextNarrationAudio = _nextNarration;

                            if (_curNarrationText.Equals(_articleBodyText) == false)
                            {
                                // Moves to the next non-body element. When the body is reached,
                                // its first clip is "Paragraph1".
                                _curNarrationIndex++;
                                KeyValuePair<IText, string> nextPair = _narrationItems.ElementAt(_curNarrationIndex);

                                _nextNarrationText = nextPair.Key;
                                string audioName = nextPair.Value;
                                if (audioName == null)
                                    audioName = "Paragraph1";

                                _nextNarration = InitializeAudio(audioName, AudioType.Instruction);
                            }
                            else
                            {
                                // Moves to the next paragraph and loads "Paragraph" + its 1-based
                                // number, for example index 1 loads "Paragraph2". Past the last
                                // paragraph nothing is loaded, and case 3 then jumps to case 6.
                                _curParagraphIndex++;
                                if (_curParagraphIndex < _numParagraphs)
                                    _nextNarration =
                                        InitializeAudio("Paragraph" + (_curParagraphIndex + 1), AudioType.Instruction);
                            }
                            WaitFor(AudioManager.Play(nextNarrationAudio));

                            break;

                        case 5:
                            // Once the body is current, _nextNarrationText stays the body, so each
                            // pass through case 3 handles its next paragraph.
                            _curNarrationText.UnHighlightAllText();
                            _curNarrationText = _nextNarrationText;

                            StateManager.GoToInteraction(3);
                            break;

                        case 6:
                            WaitFor(AudioManager.Play(_instruct12));
                            
                            // Restores every choice except the first wrong one, which is disabled
                            // instead.
                            for (int i = 0; i < _questionChoiceTexts.Count; i++)
                            {
                                //bring back text before dissappearing
                                if (i != _firstIncorrectIndex)
                                {
                                    _questionMarkers[i].ShowNormal();
                                    _questionChoiceTexts[i].Ungray();
                                }
                                else
                                {
                                    DisableIncorrectAnswer(i);
                                }
                            }

                            _mainIdeaQuestionText.Ungray();
                            EnableUserInput(15000, false);

                            // Clears the selection, so the submit button stays disabled until a
                            // new choice is pressed.
                            _curChoiceIndex = -1;
                            _submitQuestionButton.Disable();
                            break;

                        default:
                            StateManager.RepeatInteraction();
                            break;
                    }

            }
        #endregion

        #region SecondIncorrectAnswer

            [State(SecondIncorrectAnswerState)]
            public void State_SecondIncorrectAnswer()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
                        DisableUserInput();

                        _instruct13 = InitializeAudio("Instruct13", AudioType.Instruction);
                        _instruct14 = InitializeAudio("Instruct14", AudioType.Instruction);
                        _correctMainIdeaAudio = InitializeAudio("CorrectMainIdea", AudioType.Instruction);
                        
                        // The correct answer is always at index 0, wherever it sits on screen.
                        _questionChoiceTexts[0].SetHighlightColor(_orangeHighlightColor);

                        break;

                    case 1:
                        // Uses _incorrectSFX and _instruct10 loaded in FirstIncorrectAnswer case
                        // 0; a second miss can only follow a visit to that state.
                        WaitFor(AudioManager.Play(InitializeAudioSequence(new[] {_incorrectSFX, _instruct10, _instruct13})));

                        break;

                    case 2:
                        //hide other questions
                        for (int i = 1; i < _questionMarkers.Count; i++)
                        {
                            DisableIncorrectAnswer(i);
                        }

                        _questionChoiceTexts[0].HighlightAllText();
                        _questionChoiceTexts[0].BoldAllText();
                        _curChoiceIndex = -1;
                        // Marker 0 flashes while instruct14 asks the student to pick it.
                        _instruct14.Started += (sender, args) => _questionMarkers[0].StartFlashing();
                        _instruct14.Stopped += (sender, args) => _questionMarkers[0].StopFlashing();

                        WaitFor(AudioManager.Play(_correctMainIdeaAudio));

                        break;

                    case 3:
                        WaitFor(AudioManager.PlayInstruction(_instruct14));

                        // Input opens with the submit button disabled until the student presses
                        // the remaining choice.
                        EnableUserInput(15000, false);
                        _submitQuestionButton.Disable();
                        break;

                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }
            #endregion

        #region LetsGo

        [State(LetsGoState)]
        public void State7_LetsGo()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The menu button is disabled here, then flashes once instruct15 starts.
                    NavBar.EnableButton(NavBarButton.Menu, false);
                    _instruct15 = InitializeAudio("Instruct15", AudioType.Instruction);
                    break;

                case 1:
                    _instruct15.Started += (object sender, AudioEventArgs args) => NavBar.StartFlashing(NavBarButton.Menu);
                    // The audio is not waited on, so the data is saved while it plays.
                    AudioManager.PlayInstruction(_instruct15);
                    SaveActivityData();
                    break;

                case 2:
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        #endregion

        #region ComponentInitialization

        /// <summary>
        /// Called on each 450 ms tick of the cursor timer, toggling the cursor's visibility.
        /// </summary>
        private void BlinkCursor(object sender, ActivityTimerEventArgs e)
        {
            _searchCursor.Visible = !_searchCursor.Visible;
        }

        /// <summary>
        /// Builds the browser header with the tab title and address text, then hides it until the
        /// reading or question state shows it.
        /// </summary>
        private void SetupHeaderBar()
        {
            _browserHeader = InitializeGraphic("browser_header");
            // Stretches the header to the stage width and keeps its own height.
            _browserHeader.Resize(ACTIVITY_WIDTH, _browserHeader.Height);
            _browserHeader.Location = Point.Origin;
            _browserHeader.ZIndex = 100;

            _tabText = InitializeText(_articleTitle, _browserHeader);
            _tabText.Location = _tabLocation;
            _tabText.WordWrap = false;
            _tabText.Width = TAB_WIDTH;
            _tabText.FontFamily = FontFamily.OpenSansSemibold;
            _tabText.FontSize = TAB_FONT_SIZE;
            _tabText.SetColor(_tabTextColor);

            // Finds the character at the tab's right edge, stepping 1 px left while that point
            // gives -1. If the character is inside the text, the title is cut 3 characters earlier
            // and "..." is appended, so a hit at 25 keeps 22 characters plus "...".
            int charPos = -1;
            int charPosOffset = 0;
            while (charPos == -1)
            {
                charPos =
                    _tabText.ConvertLocationToCharacterPosition(new Point(TAB_WIDTH - charPosOffset, _tabText.ScreenY));
                if (charPos >= 0 && charPos < _tabText.GetText().Length)
                {
                    string tabTextCorrected = _tabText.GetText().Substring(0, charPos - 3);
                    tabTextCorrected = tabTextCorrected.Insert(tabTextCorrected.Length, "...");
                    _tabText.SetText(tabTextCorrected);
                }
                charPosOffset++;
                // Gives up after 11 positions, leaving the title unchanged.
                if (charPosOffset > 10)
                    break; //emergency stop if something goes wrong
            }


            _urlText = InitializeText("www.lanvanialearning.example/", _browserHeader);
            _urlText.Location = _urlLocation;
            _urlText.WordWrap = false;
            _urlText.FontFamily = FontFamily.OpenSans;
            _urlText.FontSize = URL_TEXT_SIZE;

            _browserHeader.Visible = false;
        }

        /// <summary>
        /// Frees the intro sprites and stops the cursor blink. It runs once, from ReadArticle on
        /// the normal path or from MainIdeaQuestion on the skip path.
        /// </summary>
        private void DisposeIntro()
        {
            _introLogo.Dispose();
            _searchBar.Dispose();

            _searchBarText.Dispose();
            _searchBarButton.Dispose();
            _cursorTimer.Dispose();
            _searchCursor.Dispose();
        }
        /// <summary>
        /// Scales the up button and the question pane's down button to half size, as shared by both
        /// panes.
        /// </summary>
        private void SetupScrollButtons()
        {
            _downButtonQuestion.Resize(SCROLL_BUTTON_SCALE, true);
            _upButton.Resize(SCROLL_BUTTON_SCALE, true);
        }

        private void SetupScrollPane()
        {
            SetupScrollButtons();

            _layoutRectangle = InitializeRectangleSprite();
            // The pane fills the stage below the header.
            _scrollPane = _scrollPaneFactory.Create(ACTIVITY_WIDTH, ACTIVITY_HEIGHT - _browserHeader.Height, _upButton,
                _downButton);

            _scrollPane.PaneBackgroundColor = Colors.White;
            _scrollPane.ScrollBarColor = _scrollBarColor;
            _scrollPane.SetSliderColor(_scrollBarSliderColor);
            _scrollPane.SetSliderPressedColor(_scrollBarSliderPressedColor);
            _scrollPane.SetSliderWidthOffset(4);

            _scrollPane.Location = new Point(0, _browserHeader.Height);
            // Drag scrolling is enabled only on touch screens.
            _scrollPane.TouchScrollEnabled = IsTouchScreen;

            InitArticleText();
            // Stacks the left column from the pane's top-left plus margins, with each item placed
            // under the previous one. The body gets an extra 20 px gap.
            _titleText.Location = new Point(_scrollPane.X + LEFT_MARGIN, _scrollPane.Y + TOP_MARGIN);
            _byLineText.Location = new Point(_scrollPane.X + LEFT_MARGIN, _titleText.Y + _titleText.Height);
            _publishedDateText.Location = new Point(_scrollPane.X + LEFT_MARGIN, _byLineText.Y + _byLineText.Height);
            _articleBodyText.Location = new Point(_scrollPane.X + LEFT_MARGIN,
                _publishedDateText.Y + _publishedDateText.Height + SEARCH_BAR_FONT_SIZE);
            _copyrightText.Location = new Point(_scrollPane.X + LEFT_MARGIN,
                _articleBodyText.Y + _articleBodyText.Height + 10);

            // x = 475 and width = 250, as worked out for the layout constants.
            _rightColX = ARTICLE_BODY_WIDTH + LEFT_MARGIN + COL_MARGIN;
            _rightColWidth = ACTIVITY_WIDTH - (_rightColX + RIGHT_MARGIN);

            // A zero height limit means the image is scaled to fit the 250 px column width only.
            ApplyImageSizeLimits(_articleImage, _rightColWidth, 0);
            _articleImage.Location = new Point(_scrollPane.X + _rightColX, _scrollPane.Y + TOP_MARGIN);

            _photoCaptionText = InitializeText(_photoCaption);
            _photoCaptionText.FontSize = CAPTION_FONT_SIZE;
            _photoCaptionText.FontFamily = FontFamily.OpenSans;
            _photoCaptionText.Width = _rightColWidth;
            _photoCaptionText.WordWrap = true;
            _photoCaptionText.Location = new Point(_scrollPane.X + _rightColX,
                _articleImage.Y + _articleImage.Height + 5);

            _pairedCaptionText = InitializeText("More from Lanvania Learning");
            _pairedCaptionText.FontSize = HEADER_FONT_SIZE;
            _pairedCaptionText.SetColor(_pairedTextColor);
            _pairedCaptionText.FontFamily = FontFamily.OpenSansSemibold;
            _pairedCaptionText.Location = new Point(_scrollPane.X + _rightColX,
                _photoCaptionText.Y + _photoCaptionText.Height + SEARCH_BAR_FONT_SIZE);

            _pairedTextTitleRectangle = InitializeRectangleSprite();
            _pairedTextTitleRectangle.SetColor(_pairedTitleBgColor);
            _pairedTextTitleRectangle.Resize(_rightColWidth + 8, _pairedCaptionText.Height);
            _pairedTextTitleRectangle.Location = _pairedCaptionText.Location.AddX(-4);
            // The rectangle takes the caption's current z-index, and the post-increment then
            // raises the caption by one so it sits above the rectangle.
            _pairedTextTitleRectangle.ZIndex = _pairedCaptionText.ZIndex++;

            _pairedTitleText = InitializeText(_pairedTitle);
            _pairedTitleText.FontFamily = FontFamily.OpenSans;
            _pairedTitleText.SetColor(_pairedTextColor);
            _pairedTitleText.FontSize = CAPTION_FONT_SIZE;
            _pairedTitleText.Width = _rightColWidth;
            _pairedTitleText.Location = new Point(_scrollPane.X + _rightColX,
                _pairedCaptionText.Y + _pairedCaptionText.Height + 5);

            _pairedAuthorText = InitializeText("by " + _pairedAuthor);
            _pairedAuthorText.FontFamily = FontFamily.OpenSans;
            _pairedAuthorText.SetColor(_pairedTextColor);
            _pairedAuthorText.FontSize = 12;
            _pairedAuthorText.Width = _rightColWidth;
            _pairedAuthorText.Location = new Point(_scrollPane.X + _rightColX,
                _pairedTitleText.Y + _pairedTitleText.Height + 2);

            string strippedPairedBody = _pairedBody.StripHtmlFormatting();
            _pairedBodyText = InitializeText(strippedPairedBody);
            _pairedBodyText.FontSize = 11;
            _pairedBodyText.SetColor(_pairedTextColor);
            _pairedBodyText.FontFamily = FontFamily.OpenSans;
            _pairedBodyText.Width = _rightColWidth;
            _pairedBodyText.Location = new Point(_scrollPane.X + _rightColX,
                _pairedAuthorText.Y + _pairedAuthorText.Height + 5);
            _pairedBodyText.SetText(_pairedBody);

            // Created as a child of _layoutRectangle. It is detached at 1103 and re-attached in
            // child order further down.
            _checkButton = InitializeButtonSprite("check_button", "check_button_hi", "check_button_down", _layoutRectangle);
            _checkButton.PressEnded += (object sender, PressEventArgs args) =>
            {
                StateManager.GoToState(MainIdeaQuestionState);
            };
            // Forwards wheel events to the pane, so scrolling still works while the pointer is
            // over the button.
            _checkButton.ScrollWheelMoved += (object sender, ScrollWheelEventArgs args) =>
            {
                _scrollPane.ScrollWheelMoved(sender, args);
            };
            _checkButton.Enable();

            double checkButtonY = _copyrightText.Y + _copyrightText.Height - _checkButton.Height;
            double pairedBodyEnd = _pairedBodyText.Y + _pairedBodyText.Height + 25;
            // The lower of the two candidates; the news header is placed 25 px below the button
            // height added to it.
            double checkButtonYMin = Math.Max(pairedBodyEnd, checkButtonY);

            //setup label and check button for main idea question
            //place check button under copyright info OR paired body text depending on which one is longer
            if (checkButtonY - pairedBodyEnd < _checkButton.Height + 25) //too close: max out
                checkButtonY = pairedBodyEnd;

            _checkButton.Location = new Point(ACTIVITY_WIDTH - RIGHT_MARGIN - _checkButton.Width,
                checkButtonY);

            Point checkButtonLoc = _checkButton.Location;
            // Converts to coordinates relative to _layoutRectangle, which is placed at the pane's
            // Y, for use once the button is re-added.
            Point checkButtonLocCorrected = checkButtonLoc.SubtractY((int) _scrollPane.Y); // uncorrect scroll

            _moreNewsHeaderText = InitializeText("More World News");
            _moreNewsHeaderText.FontSize = HEADER_FONT_SIZE;
            _moreNewsHeaderText.FontFamily = FontFamily.OpenSansSemibold;
            _moreNewsHeaderText.Location = new Point(_scrollPane.X + LEFT_MARGIN,
                checkButtonYMin + _checkButton.Height + 25);

            IRectangleSprite moreNewsRect = InitializeRectangleSprite();
            // The news strip spans both columns: 410 + 25 + 250 = 685 px wide and 159 px tall.
            moreNewsRect.Resize(ARTICLE_BODY_WIDTH + COL_MARGIN + _rightColWidth, 159);
            moreNewsRect.Location = new Point(_scrollPane.X + LEFT_MARGIN,
                _moreNewsHeaderText.Y + _moreNewsHeaderText.Height + 12);

            _moreNewsTitleRectangle = InitializeRectangleSprite();
            _moreNewsTitleRectangle.Resize(moreNewsRect.Width, _moreNewsHeaderText.Height);
            _moreNewsTitleRectangle.Location = _moreNewsHeaderText.Location.AddX(-5);
            _moreNewsTitleRectangle.SetColor(_pairedTitleBgColor);
            _moreNewsTitleRectangle.ZIndex = _moreNewsHeaderText.ZIndex++;

            // The layout sits at the pane's top. The check button is detached so it can be
            // re-added in child order below.
            _layoutRectangle.Location = new Point(0, _scrollPane.Y);
            _layoutRectangle.RemoveChild(_checkButton);

            // The page height runs from the layout top to the bottom of the news strip, then is
            // divided by the share of width left beside the scroll button. For example, a 20 px
            // button gives 780 / 800 = 0.975, and 1950 / 0.975 = 2000.
            double newLayoutHeight = moreNewsRect.ScreenY + moreNewsRect.Height - _layoutRectangle.ScreenY;
            double layoutWidthRatio = (ACTIVITY_WIDTH - _upButton.Width - _layoutRectangle.X)/ACTIVITY_WIDTH;

            _layoutRectangle.Resize(ACTIVITY_WIDTH, newLayoutHeight/layoutWidthRatio);

            int leftBorder = LEFT_MARGIN + NEWS_ITEM_MARGIN; //x loc of left boundary
            double newsItemY = _moreNewsHeaderText.Y + _moreNewsHeaderText.NaturalHeight + 12;
            int newsItemCount = _moreWorldNewsItems.Count;
            // Splits the strip into equal slots with margins. For four items, (685 - 15 × 5) / 4 =
            // 152 px, so the slots start at 55, 222, 389 and 556.
            int newsItemWidth = (ARTICLE_BODY_WIDTH + COL_MARGIN + _rightColWidth - NEWS_ITEM_MARGIN*(newsItemCount + 1))
                                /newsItemCount;

            for (int i = 0; i < newsItemCount; i++)
            {
                KeyValuePair<string, string> newsItemData = _moreWorldNewsItems.ElementAt(i);
                IGraphic curNewsItem = _moreNewsImages[i];

                //limit height and then width
                ApplyImageSizeLimits(curNewsItem, 0, MORE_NEWS_HEIGHT);
                // Centres the thumbnail horizontally in its slot.
                curNewsItem.Location = new Point(
                    leftBorder + (newsItemWidth - curNewsItem.Width)/2,
                    newsItemY);

                IText curNewsCaption = InitializeText(newsItemData.Key);
                curNewsCaption.FontFamily = FontFamily.OpenSans;
                curNewsCaption.FontSize = PREVIOUS_TEXT_BODY_FONT_SIZE;
                curNewsCaption.Width = newsItemWidth;
                // Centres the caption under the thumbnail using its natural width.
                curNewsCaption.Location = new Point(curNewsItem.X + (curNewsItem.Width - curNewsCaption.NaturalWidth)/2,
                    newsItemY + curNewsItem.Height);

                _moreNewsTexts.Add(curNewsCaption);

                leftBorder += newsItemWidth + NEWS_ITEM_MARGIN;
            }

            //creating wrapping rectangles
            _pairedTextBorderBg = InitializeRectangleSprite();
            // The grey background sits 1.5 px outside, and the white foreground 1.5 px inside it,
            // both below the paired title's z-index. Together they form a thin border around the
            // paired article.
            _pairedTextBorderBg.Location = new Point(_pairedTitleText.X - 1.5 - 6, _pairedTitleText.Y - 1.5);
            _pairedTextBorderBg.Resize(_rightColWidth + CAPTION_FONT_SIZE,
                _pairedBodyText.Y + _pairedBodyText.Height - _pairedTitleText.Y + 11);
            _pairedTextBorderBg.SetColor(_pairedBorderColor);
            _pairedTextBorderBg.ZIndex = _pairedTitleText.ZIndex - 2;

            _pairedTextBorderFg = InitializeRectangleSprite();
            _pairedTextBorderFg.Location = new Point(_pairedTextBorderBg.X + 1.5, _pairedTextBorderBg.Y + 1.5);
            _pairedTextBorderFg.Resize(_pairedTextBorderBg.Width - 3, _pairedTextBorderBg.Height - 3);
            _pairedTextBorderFg.SetColor(Colors.White);
            _pairedTextBorderFg.ZIndex = _pairedTitleText.ZIndex - 1;

            _instruct4 = InitializeAudio("Instruct4", AudioType.Instruction);
            _moreArticlesClickRectangle = InitializeRectangleSprite(_layoutRectangle);
            // The click targets are children of the layout, so the pane's Y is subtracted from
            // their stage positions.
            _moreArticlesClickRectangle.Location = moreNewsRect.Location.AddY((int)(_scrollPane.Y * -1));
            _moreArticlesClickRectangle.Resize(moreNewsRect.NaturalWidth, moreNewsRect.NaturalHeight);
            _moreArticlesClickRectangle.Enable();
            _moreArticlesClickRectangle.ScrollWheelMoved += (object sender, ScrollWheelEventArgs args) =>
            {
                _scrollPane.ScrollWheelMoved(sender, args);
            };
            _moreArticlesClickRectangle.Pressed += MoreArticlesClickRectangleOnPressed;

            _instruct5 = InitializeAudio("Instruct5", AudioType.Instruction);
            _pairedTextClickRectangle = InitializeRectangleSprite(_layoutRectangle);
            _pairedTextClickRectangle.Location = _pairedBodyText.Location.AddY((int)(_scrollPane.Y * -1));
            _pairedTextClickRectangle.Resize(_pairedBodyText.NaturalWidth, _pairedBodyText.NaturalHeight);
            _pairedTextClickRectangle.Enable();
            _pairedTextClickRectangle.ScrollWheelMoved += (object sender, ScrollWheelEventArgs args) =>
            {
                _scrollPane.ScrollWheelMoved(sender, args);
            };
            _pairedTextClickRectangle.Pressed += PairedTextClickRectangleOnPressed;

            //note: the order of children goes from greatest z-index to least
            _layoutRectangle.AddChild(_titleText);
            _layoutRectangle.AddChild(_byLineText);
            _layoutRectangle.AddChild(_publishedDateText);
            _layoutRectangle.AddChild(_articleBodyText);
            _layoutRectangle.AddChild(_copyrightText);
            _layoutRectangle.AddChild(_articleImage);
            _layoutRectangle.AddChild(_photoCaptionText);
            _layoutRectangle.AddChild(_pairedCaptionText);
            _layoutRectangle.AddChild(_pairedTextTitleRectangle);
            _layoutRectangle.AddChild(_pairedTitleText);
            _layoutRectangle.AddChild(_pairedAuthorText);
            _layoutRectangle.AddChild(_pairedBodyText);
            _layoutRectangle.AddChild(_pairedTextBorderBg);
            _layoutRectangle.AddChild(_pairedTextBorderFg);
            _layoutRectangle.AddChild(_checkButton);
            _layoutRectangle.AddChild(_moreNewsHeaderText);
            _layoutRectangle.AddChild(_moreNewsTitleRectangle);

            foreach (IGraphic newsItem in _moreNewsImages)
            {
                _layoutRectangle.AddChild(newsItem);
            }

            foreach (IText newsText in _moreNewsTexts)
            {
                _layoutRectangle.AddChild(newsText);
            }

            // Now that the button is parented again, it gets the layout-relative position computed
            // earlier.
            _checkButton.Location = checkButtonLocCorrected; //convert to corrected position

            // The whole page scrolls as one item.
            _scrollPane.AddItem(_layoutRectangle, 0, 0);

            // Raises the header above the scrolled page content.
            _browserHeader.ZIndex = 2000;
        }

        /// <summary>
        /// Plays the hint for the news strip each time its click target is pressed.
        /// </summary>
        private void MoreArticlesClickRectangleOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.Play(_instruct4);
        }

        /// <summary>
        /// Plays the hint for the paired article each time its click target is pressed.
        /// </summary>
        private void PairedTextClickRectangleOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.Play(_instruct5);
        }

        /**
         * Instantiates the text components of the webpage.
         */

        private void InitArticleText()
        {
            _titleText = InitializeText(_articleTitle);
            _titleText.FontSize = TITLE_FONT_SIZE;
            _titleText.FontFamily = FontFamily.OpenSansSemibold;
            _titleText.Width = ARTICLE_BODY_WIDTH;
            _titleText.SetHighlightColor(_orangeHighlightColor);

            _byLineText = InitializeText(_byLine);
            _byLineText.FontSize = CAPTION_FONT_SIZE;
            _byLineText.FontFamily = FontFamily.OpenSans;
            _byLineText.Width = ARTICLE_BODY_WIDTH;
            _byLineText.SetHighlightColor(_orangeHighlightColor);

            _publishedDateText = InitializeText(_publishedDate);
            _publishedDateText.FontSize = CAPTION_FONT_SIZE;
            _publishedDateText.FontFamily = FontFamily.OpenSans;
            _publishedDateText.Width = ARTICLE_BODY_WIDTH;
            _publishedDateText.SetHighlightColor(_orangeHighlightColor);

            _articleBodyText = InitializeText(_articleBody);
            _articleBodyText.FontSize = ARTICLE_BODY_FONT_SIZE;
            _articleBodyText.Width = ARTICLE_BODY_WIDTH;
            _articleBodyText.FontFamily = DEFAULT_FONT;
            _articleBodyText.SetHighlightColor(_orangeHighlightColor);

            _copyrightText = InitializeText(_copyright);
            _copyrightText.FontSize = CAPTION_FONT_SIZE;
            _copyrightText.Width = ARTICLE_BODY_WIDTH;
            _copyrightText.FontFamily = FontFamily.OpenSans;
        }

        private void SetupQuestion()
        {
            // The question pane is 410 px wide and reaches from the header to 25 px above the
            // stage bottom, with the normal up button and the question-specific down button.
            _questionScrollPane = _scrollPaneFactory.Create(ARTICLE_BODY_WIDTH,
                ACTIVITY_HEIGHT - _browserHeader.Height - TOP_MARGIN, _upButton, _downButtonQuestion, null, null,
                true);
            // TOP_MARGIN / 2 is integer division, so the pane starts 12 px below the header.
            _questionScrollPane.Location = new Point(TOP_MARGIN, _browserHeader.Height + TOP_MARGIN/2);

            _questionScrollPane.PaneBackgroundColor = _questionPaneColor;
            _questionScrollPane.ScrollBarColor = _scrollBarColor;
            _questionScrollPane.SetSliderColor(_scrollBarSliderColor);
            _questionScrollPane.SetSliderPressedColor(_scrollBarSliderPressedColor);
            _questionScrollPane.SetSliderWidthOffset(4);

            _questionScrollPane.TouchScrollEnabled = IsTouchScreen;

            // On the normal path the existing text sprites are moved from the article page into
            // this pane. On the skip path that page was never built, so fresh ones are created.
            if (!_skipFirstRead)
            {
                _layoutRectangle.RemoveChild(_titleText);
                _layoutRectangle.RemoveChild(_byLineText);
                _layoutRectangle.RemoveChild(_publishedDateText);
                _layoutRectangle.RemoveChild(_articleBodyText);
                _layoutRectangle.RemoveChild(_copyrightText);
            }
            else
            {
                InitArticleText();
            }
                

            _questionScrollPane.AddItem(_titleText, 0, 0);
            _questionScrollPane.AddItem(_byLineText, 0, 0);
            _questionScrollPane.AddItem(_publishedDateText, 0, 0);
            _questionScrollPane.AddItem(_articleBodyText, 0, ARTICLE_BODY_FONT_SIZE);
            _questionScrollPane.AddItem(_copyrightText, 0, ARTICLE_BODY_FONT_SIZE);

            // With a 410 px pane at x = 25, the question column starts at 25 + 410 + 20 = 455 and
            // is 800 - 455 - 20 = 325 px wide.
            double rightLayoutX = _questionScrollPane.X + _questionScrollPane.Width + SEARCH_BAR_FONT_SIZE;
            double rightLayoutWidth = ACTIVITY_WIDTH - rightLayoutX - SEARCH_BAR_FONT_SIZE;

            _questionLayout = InitializeRectangleSprite();
            _questionLayout.Resize(rightLayoutWidth, ACTIVITY_HEIGHT - _browserHeader.Height);
            _questionLayout.Location = new Point(rightLayoutX, _browserHeader.Height + TOP_MARGIN/2);


            _mainIdeaQuestionText = InitializeText(_mainIdeaPrompt, _questionLayout);
            _mainIdeaQuestionText.Location = Point.Origin;
            _mainIdeaQuestionText.FontSize = HEADER_FONT_SIZE;
            _mainIdeaQuestionText.FontFamily = DEFAULT_FONT_BOLD;

            // Row i is built from string i, so the indices of rectangles, markers and texts all
            // match the choice order.
            for (int i = 0; i < NUM_QUESTION_CHOICES; i++)
            {
                IRectangleSprite choiceRectangle = InitializeRectangleSprite(_questionLayout);
                choiceRectangle.Location = new Point(rightLayoutX, TOP_MARGIN);

                IButtonSprite markerSprite = InitializeButtonSprite("question_marker", "question_marker_selected",
                    "question_marker_gray", choiceRectangle);
                markerSprite.Location = Point.Origin;
                _questionMarkers.Add(markerSprite);

                IText choiceText = InitializeText(_questionChoiceStrings[i], choiceRectangle);
                choiceText.FontFamily = DEFAULT_FONT;
                choiceText.FontSize = QUESTION_CHOICE_FONT_SIZE;
                choiceText.Width = _questionLayout.Width - markerSprite.Width;
                choiceText.Location = new Point(markerSprite.Width + 5, 0);
                _questionChoiceTexts.Add(choiceText);

                // Each row's height is the larger of the marker height and the wrapped text
                // height.
                double maxLineHeight = markerSprite.Height;
                if (choiceText.Height > maxLineHeight)
                    maxLineHeight = choiceText.Height;

                // The marker is detached while the row is resized and attached again afterwards.
                choiceRectangle.RemoveChild(markerSprite);
                choiceRectangle.Resize(_questionLayout.Width, maxLineHeight);
                choiceRectangle.Enable();
                choiceRectangle.PressBegan += ChoiceRectangleOnPressBegan;

                choiceRectangle.AddChild(markerSprite);
                choiceText.Width = _questionLayout.Width - markerSprite.Width; //new text, must re-set width

                _questionChoiceRectangles.Add(choiceRectangle);
            }

            // Only the display order is randomised; list indices, and therefore the correct
            // answer's index, stay the same.
            int[] choiceIndices = {0, 1, 2, 3};
            choiceIndices.Shuffle(RandomFactory);

            for (int i = 0; i < NUM_QUESTION_CHOICES; i++)
            {
                IRectangleSprite curChoiceRect = _questionChoiceRectangles[choiceIndices[i]];

                // The first displayed row sits 20 px below the prompt, and each following row sits
                // 15 px below the previous one.
                double singlePadding = _mainIdeaQuestionText.Y + _mainIdeaQuestionText.Height + SEARCH_BAR_FONT_SIZE;
                if (i > 0)
                {
                    IRectangleSprite prevChoiceRect = _questionChoiceRectangles[choiceIndices[i - 1]];
                    singlePadding = prevChoiceRect.Y + prevChoiceRect.Height + CAPTION_FONT_SIZE;
                }
                curChoiceRect.Location = new Point(0, singlePadding);
            }

            // The submit button goes 10 px under whichever row is displayed last.
            IRectangleSprite lastRectangle = _questionChoiceRectangles[choiceIndices[NUM_QUESTION_CHOICES - 1]];

            _submitQuestionButton = InitializeButtonSprite("check_button", "check_button_hi", "check_button_down",
                _questionLayout);
            _submitQuestionButton.Location = new Point(_questionChoiceTexts[0].X, lastRectangle.Y + lastRectangle.Height + 10);
            _submitQuestionButton.PressEnded += SubmitQuestionButtonOnPressed;
        }

        /// <summary>
        /// Logs the selected choice, then routes to the correct-answer state or to one of the
        /// incorrect states, updating the score and the saved progress on the way.
        /// </summary>
        private void SubmitQuestionButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            if (_curChoiceIndex == -1)
                return; // do nothing if not selected

            //log attempt of question first before it gets changed
            var percentageData = _percentageData[_skillName];
            // The attempt number is the count of earlier responses plus one, including a restored
            // one.
            percentageData.Responses.Add(new ActivityQuestionInfo
                                             {
                                                 AttemptNumber = (short) (percentageData.Responses.Count + 1),
                                                 QuestionNumber = 1,
                                                 Response = (short) _curChoiceIndex
                                             });


            // Index 0 is correct because _questionChoiceStrings puts the correct answer first.
            if (_curChoiceIndex == 0)
                //correct
            {
                // if incorrect answers is not 0, set to 0
                // else, set to 1
                percentageData.NumCorrect = (short) (_numIncorrectAnswers != 0 ? 0 : 1);
                StateManager.GoToState(CorrectAnswerState);
            }
            else
            {
                _numIncorrectAnswers++;

                if (_numIncorrectAnswers == 1) // save first incorrect "error"
                {
                    // Sent so that a restarted activity can restore this miss through the
                    // constructor.
                    _firstIncorrectIndex = _curChoiceIndex;
                    SendActivityProgressInformation(new Dictionary<string, string>
                                                        {{
                                                             FIRST_ANSWER_KEY,
                                                             _curChoiceIndex.ToString(CultureInfo.InvariantCulture)
                                                         }});
                }
                    
                DisableIncorrectAnswer(_curChoiceIndex);
                _submitQuestionButton.Unhighlight();

                // The first miss goes to state 5, a second miss to state 6.
                StateManager.GoToState(_numIncorrectAnswers < 2 ? FirstIncorrectAnswerState : SecondIncorrectAnswerState);
            }
        }

        /// <summary>
        /// Greys and disables a wrong choice. Index 0, -1 and out-of-range values are ignored, so
        /// the correct choice is never disabled.
        /// </summary>
        private void DisableIncorrectAnswer(int choiceIndex)
        {
            if (choiceIndex <= 0 || choiceIndex >= _questionMarkers.Count)
                return;

            _questionMarkers[choiceIndex].Unhighlight();
            _questionMarkers[choiceIndex].ShowDepressed();
            _questionChoiceTexts[choiceIndex].Gray();
            _questionChoiceRectangles[choiceIndex].Disable();
        }

        /// <summary>
        /// Marks the pressed row as the selection and enables the submit button.
        /// </summary>
        private void ChoiceRectangleOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            var pressedRect = sender as IRectangleSprite;
            if (pressedRect == null)
                return;

            foreach(IButtonSprite marker in _questionMarkers)
            {
                marker.Unhighlight();
            }

            // This is the list index, which matches the choice string's index and not its
            // on-screen slot.
            _curChoiceIndex = _questionChoiceRectangles.IndexOf(pressedRect);

            _questionMarkers[_curChoiceIndex].Highlight();
            _submitQuestionButton.Enable();
            _submitQuestionButton.Highlight();

        }
        #endregion

        #region HelperMethods

        /// <summary>
        /// Scales an image uniformly to fit its limits, where a limit of 0 leaves that axis free:
        /// its ratio is 0, so the minimum is not positive and the other ratio is used. For example,
        /// maxWidth 250 with a 500×300 image gives 0.5. A zero-sized axis gives a ratio of 1.
        /// </summary>
        private void ApplyImageSizeLimits(ISprite image, int maxWidth, int maxHeight)
        {
            double widthRatio = image.Width == 0 ? 1 : maxWidth/(double) image.Width;
            double heightRatio = image.Height == 0 ? 1 : maxHeight/(double) image.Height;

            double scale = Math.Min(widthRatio, heightRatio);
            if (scale <= 0)
                scale = Math.Max(widthRatio, heightRatio); // take max if min was not valid
            image.Resize(scale, true);
        }

        /// <summary>
        /// Blanking the saved answer makes the constructor return early on the next launch, and the
        /// score is reported alongside.
        /// </summary>
        private void SaveActivityData()
        {
            var storedDataValues = new Dictionary<string, string> {{FIRST_ANSWER_KEY, ""}};
            SetSavedData(storedDataValues);
            SetPercentageScoresData(_percentageData);
        }
        #endregion
    }
}
