/*
 * Runs a tutoring activity as numbered states, each a switch over StateManager.Interaction. Case 0
 * loads media, later cases place sprites, and WaitFor holds a step until its audio, animation or
 * delay ends. Play moves from an introduction and optional background words to a dataset table
 * read cell by cell, then a snapshot screen, a three-answer question with an optional hint,
 * feedback with a review, and a dimmed finale. Press handlers switch states with GoToState, and
 * fields such as _currentTable, _screenShot and _answers carry sprites from one state to the next.
 * Audio start and stop overrides flash the control each instruction names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Exceptions;
using Imagine.Interface.Extensions;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Activities.TimeSeekers2;

namespace Imagine.Activities.TimeSeekers2
{
    /// <summary>
    /// Most sprites and clips are fields rather than locals because each is created in one
    /// interaction and used in later interactions or later states. A field stays null until the
    /// state that loads it has run, so code reading a field must only run after its loading state.
    /// </summary>
    [ProductFeatureAttribute(Product.Tutor)]
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.ActivityScheduler)]
    public class TimeSeekers2 : Activity
    {
        #region Constants
        #region States
        /// <summary>
        /// These numbers are identifiers, not the order of play. The two table readings and the
        /// answer-selection state use 11 to 13, while the rest of the flow uses 1 to 10. Each value
        /// is bound to one method through StateAttribute and passed to GoToState, so every value
        /// must stay unique.
        /// </summary>
        protected const int INTRODUCTION_STATE = 1;
        protected const int BACKGROUND_KNOWLEDGE_STATE = 2;
        protected const int TABLE_STATE = 3;
        protected const int HORIZONTAL_TABLE_STATE = 11;
        protected const int VERTICAL_TABLE_STATE = 12;
        protected const int SCREENSHOT_STATE = 4;
        protected const int ASK_QUESTION_WITH_HINT_STATE = 5;
        protected const int HINT_STATE = 6;
        protected const int ASK_QUESTION_WITHOUT_HINT_STATE = 7;
        protected const int SELECT_ANSWER_STATE = 13;
        protected const int INCORRECT_ANSWER_STATE = 8;
        protected const int CORRECT_ANSWER_STATE = 9;
        protected const int FINALE_STATE = 10;
        #endregion

        #region Interactions
        /// <summary>
        /// These are interaction indexes inside CorrectAnswer_State and must match its case labels.
        /// 9 starts one word's animation, 15 plays the 1b review audio, and 20 shows the next
        /// review item. Renumbering those cases without updating these values would send the
        /// GoToInteraction jumps to the wrong step and break both loops.
        /// </summary>
        private const int MORE_REVIEW_INTERACTION = 20;
        private const int MORE_ANIM_INTERACTION = 9;
        private const int NO_ANIM_INTERACTION = 15;
        #endregion

        #region SizesManager
        /// <summary>
        /// Table text starts at SMALL_TEXT_SIZE and SMALL_TEXT_WIDTH in TABLE_STATE.
        /// PlayWordInTable grows and shrinks entries with the literals 200/28 and 168/24, which
        /// equal the LARGE and SMALL pairs. A size change must therefore be made both here and in
        /// those literals to keep the resting and reading sizes consistent.
        /// </summary>
        private const int QUESTION_TEXT_SIZE = 20;
        private const int ANSWER_TEXT_SIZE = 20;
        private const int SMALL_TEXT_SIZE = 24;
        private const int LARGE_TEXT_SIZE = 28;
        private const int SMALL_TEXT_WIDTH = 168;
        private const int LARGE_TEXT_WIDTH = 200;
        #endregion

        #region ZIndices
        /// <summary>
        /// Larger values are drawn above smaller ones. Icons, answer boxes and text all share 3, so
        /// these constants set no order among them. The small snapshot border uses
        /// SCREENSHOT_ZINDEX + 1, which equals SCREENSHOT_BORDER_ZINDEX. TRANSITION_ZINDEX is the
        /// highest, so the lens flare and the finale's dimming rectangle cover everything else.
        /// </summary>
        private const int BACKGROUND_ZINDEX = 0;
        private const int LEO_ZINDEX = 1;
        private const int ICON_BG_ZINDEX = 2;
        private const int ICON_ZINDEX = 3;
        private const int ANSWER_BOX_ZINDEX = 3;
        private const int TEXT_ZINDEX = 3;
        private const int SCREENSHOT_ZINDEX = 4;
        private const int SCREENSHOT_BORDER_ZINDEX = 5;
        private const int HINT_ZINDEX = 6;
        private const int FEEDBACK_ZINDEX = 8;
        private const int SIGN_TEXT_ZINDEX = 9;
        private const int TRANSITION_ZINDEX = 10;
        #endregion

        #region ScaleFactors
        /// <summary>
        /// Both are absolute factors relative to the table at full size, where
        /// Screenshot.ScaleFactor is 1. Moving between them always goes through Screenshot.Scale,
        /// which remembers the current factor so that positions can be rescaled by the ratio.
        /// </summary>
        private const double SMALL_SCREENSHOT_SCALEFACTOR = 0.382;
        private const double LARGE_SCREENSHOT_SCALEFACTOR = 0.712;
        #endregion

        #region Colors
        /// <summary>
        /// RGB highlight colours. The background words, each table column, the question and
        /// answers, and the review items each use their own colour.
        /// </summary>
        private readonly QuaviTix.Color BACKGROUND_HIGHLIGHT_COLOR = new Color(31, 144, 240);
        private readonly QuaviTix.Color TABLE_HIGHLIGHT_1_COLOR = new Color(134, 77, 179);
        private readonly QuaviTix.Color TABLE_HIGHLIGHT_2_COLOR = new Color(207, 75, 14);
        private readonly QuaviTix.Color QUESTION_COLOR = new Color(156, 65, 228);
        private readonly QuaviTix.Color REVIEW_COLOR = new Color(254, 122, 4);
        #endregion

        #region Points
        private readonly Point TEXT_TO_ANIMATE_POINT = new Point(395.5, 284.5);
        /// <summary>
        /// Entries 0 to 3 are the four rows in column 1 and entries 4 to 7 the rows in column 2.
        /// The rows step down by about 111 to 113 pixels. Each text point sits 5 pixels above its
        /// icon border (75 against 80), and text x positions 162 and 445 sit to the right of the
        /// borders at 36 and 635.
        /// </summary>
        private readonly Point[] TABLE_ICON_BORDER_POINTS = new[] { new Point(36, 80), new Point(36, 191), new Point(36, 304), new Point(36, 417),
                                                                    new Point(635, 80), new Point(635, 191), new Point(635, 304), new Point(635, 417) };
        private readonly Point[] TABLE_TEXT_POINTS = new[] { new Point(162, 75), new Point(162, 186), new Point(162, 299), new Point(162, 412),
                                                             new Point(445, 75), new Point(445, 186), new Point(445, 299), new Point(445, 412) };
        private readonly Point[] QUESTION_POINTS = new[] { new Point(137, 300), new Point(160, 365), new Point(160, 422), new Point(160, 479) };
        /// <summary>
        /// These are screen slots, not answer identities. After the shuffle, slot i holds whichever
        /// answer landed at index i, so the correct answer can appear in any of the three. The
        /// slots are 68 and 67 pixels apart vertically.
        /// </summary>
        private readonly Point[] ANSWER_LETTERING_POINTS = new[] { new Point(154, 355), new Point(154, 423), new Point(154, 490) };
        /// <summary>
        /// Review item i uses entry i from each of these three arrays. The icon lies 29 pixels
        /// right of and 15 pixels below its border (153 − 124, 80 − 65), and the text starts at x
        /// 245 beside it.
        /// </summary>
        private readonly Point[] REVIEW_ICON_POINTS = new[] { new Point(153, 80), new Point(153, 198), new Point(153, 317), new Point(153, 435) };
        private readonly Point[] REVIEW_ICON_BORDER_POINTS = new[] { new Point(124, 65), new Point(124, 183), new Point(124, 302), new Point(124, 420) };
        private readonly Point[] REVIEW_TEXT_POINTS = new[] { new Point(245, 65), new Point(245, 183), new Point(245, 302), new Point(245, 420) };
        /// <summary>
        /// These six landing spots form a grid of two columns and three rows. Even indexes sit at x
        /// 150 and odd indexes at x 550, with rows at y 190, 260 and 330. Word k always goes to
        /// entry k.
        /// </summary>
        private readonly Point[] MOVE_TO_POINTS = new[] { new Point(150,190), new Point(550,190), new Point(150,260), new Point(550,260), new Point(150,330), new Point(550,330)};
        #endregion

        #region Strings
        /// <summary>
        /// The newline in the first entry splits it over two lines on the sign. UpdateLeoSignText
        /// fits whichever string is picked to the sign's box.
        /// </summary>
        private readonly string[] _leoFeedbackStrings = new string[] { "Good\nJob!", "Yay!", "Hooray!" };
        #endregion

        #region Effects
        /// <summary>
        /// The introduction colours the sign animation with this effect. The hint and correct
        /// states switch the same animation to _yellowEffect. Both act on the same band from 0.7 to
        /// 0.77 and differ in Shift, and only this one also sets SaturationOffset.
        /// </summary>
        private readonly ColorReplacementEffect _pinkEffect = new ColorReplacementEffect
        {
            LowerLimit = 0.7f,
            UpperLimit = 0.77f,
            SaturationOffset = -0.186f,
            Shift = -0.708f
        };

        private readonly ColorReplacementEffect _yellowEffect = new ColorReplacementEffect
        {
            LowerLimit = 0.7f,
            UpperLimit = 0.77f,
            Shift = -0.596f
        };
        #endregion
        #endregion

        #region Fields
        /// <summary>
        /// Loaded once in the constructor and read by every state. It supplies the sign texts, the
        /// background words, table rows, question, answers, highlight strings and the review
        /// counts.
        /// </summary>
        private readonly TimeSeekers2DatasetData _data;

        /// <summary>
        /// StartTransition replaces _transitionTimer on each call, and the interaction after each
        /// transition stops and disposes it. _displayStillLeo only exists during the hint state,
        /// between its start in case 2 and its disposal in case 3.
        /// </summary>
        private IActivityTimer _transitionTimer, _displayStillLeo;

        /// <summary>
        /// The introduction, hint and correct states share one sign animation and its text. Each
        /// state resets effect, z-index, opacity, playback position and text before reuse, because
        /// the previous user leaves them faded out or hidden.
        /// </summary>
        private IAnimation _leoSignAnim;
        private IText _leoSignText;
        private IVideo _introAnimation;
        private IGraphic _backgroundWatch;
        /// <summary>
        /// Several pairs of fields load the same clip name with different AudioType values, such as
        /// topic, bgWord1, bgWord2 and term. The second field of each pair is only played when
        /// Student.L1 is not English.
        /// </summary>
        private IAudio _samSubject, _translatedSubject, _signSfx, _instruct1, _instruct2;
        private IAudio _bgAudio1, _bgAudio2, _bgAudio3;
        private IAudio _bgWord1, _translatedBgWord1, _bgWord2, _translatedBgWord2, _bgWord3;
        private IAudio _instruct3;

        private IGraphic _backgroundLeo, _bgIconBorder1, _bgIconBorder2, _bgIcon1, _bgIcon2;
        private IText _bgWord1Text, _bgWord2Text;

        #region Table State

        /// <summary>
        /// TABLE_STATE builds this table and every later state reuses it. The Screenshot wraps this
        /// same object, so hiding, moving or scaling the snapshot changes these table sprites
        /// directly.
        /// </summary>
        private Table _currentTable;
        private IParticleSystem _transition;
        /// <summary>
        /// The caller sets these immediately before each StartTransition, and DoTransition swaps
        /// their visibility when the transition timer fires.
        /// </summary>
        private IGraphic _oldScreen, _newScreen;
        private IAudio _transitionSfx, _instruct4, _tableAudio1, _tableAudio2, _tableAudio3;

        #endregion

        #region Screenshot State

        private Screenshot _screenShot;

        #endregion

        #region Question State

        private IGraphic _watchQuestionBackground;
        private IButtonSprite _hintButton, _checkButton;
        private IAudio _instruct5, _clickHere;
        private IText _question;
        /// <summary>
        /// Holds the default value, with null sprites and IsCorrectAnswer false, until
        /// AnswerPressed first copies an entry into it.
        /// </summary>
        private Answer _selectedAnswer;
        private Answer[] _answers;

        #endregion

        #region Hint State

        private IAudio _instruct6, _instruct7, _instruct8;
        private IAudio _termAudio, _translatedTermAudio, _hintAudio, _questionAudio;
        private IAudio _leoHintSfx;

        #endregion

        #region Incorrect State

        private IAudio _instruct9, _instruct1_7, _incorrectSfx;

        #endregion

        #region Correct State

        private IGraphic _boxGraphic, _watchReviewBackground, _leoReview;
        private IAudio _instruct10, _instruct11, _correctSfx;
        private IAudio _reviewAudio1, _reviewAudio1b, _reviewAudio2;
        /// <summary>
        /// The dataset supplies _numToReview and _numToAnimate. _numReviewing and _numAnimating are
        /// loop indexes that CorrectAnswer_State resets in interaction 7 and advances in
        /// interactions 21 and 14.
        /// </summary>
        private int _numToReview, _numToAnimate, _numReviewing, _numAnimating;
        private IGraphic[] _reviewIconBorders, _reviewIcons;
        private IAudio[] _wordsToAnimateAudios, _reviewTextAudios;
        private IText[] _textToAnimate, _textToReview;
        private string[] _highlightTextToReview;

        #endregion

        #region Finale State

        private IRectangleSprite _dimRectangle;
        private IAudio _instruct12, _screenDimSfx;

        #endregion
        #endregion

        /// <summary>
        /// The provider wraps DynamicDataProvider and returns the data for the selected DataSet.
        /// Every state reads this result, so it is fetched here, before any state method runs.
        /// </summary>
        public TimeSeekers2(ActivityDependencies dependencies)
            : base(dependencies)
        {
            var provider = new TimeSeekers2DataProvider(DynamicDataProvider);
            _data = provider.GetDatasetData(DataSet);
        }

        #region Introduction State
        /// <summary>
        /// Plays the intro video, then shows the watch background and the pink sign with the
        /// dataset's sign text. It speaks the topic, adds the translation for a non-English L1,
        /// asks the closing instruction, fades the sign and picks the next state. Case 1 places
        /// every sprite hidden or transparent, so nothing shows over the video.
        /// </summary>
        [StateAttribute(INTRODUCTION_STATE)]
        public void Introduction_State()
        {
            switch (StateManager.Interaction)
            {
                #region Setup
                case 0:
                    _introAnimation = InitializeVideo("introAnimation");
                    _leoSignAnim = InitializeAnimation("GenericPurpleLeoSign");
                    // The sign text is created empty and transparent. Its 123×100 box and position
                    // are set before UpdateLeoSignText fills it, because the fitting loop there
                    // measures against Width and Height.
                    _leoSignText = InitializeText(string.Empty, 30);
                    _leoSignText.Opacity = 0;
                    _leoSignText.VerticalContentAlignment = VerticalContentAlignment.Center;
                    _leoSignText.TextAlignment = TextAlignment.Center;
                    _leoSignText.Width = 123;
                    _leoSignText.Height = 100;
                    // The registration point is centred before Location is set, so (273, 175) and
                    // the later rotation both refer to the centred point.
                    _leoSignText.CenterRegPoint();
                    _leoSignText.Location = new Point(273, 175);
                    _leoSignText.ZIndex = SIGN_TEXT_ZINDEX;
                    UpdateLeoSignText(_data.LeoAnimSignText);
                    _signSfx = InitializeAudio("signSfx", AudioType.Sfx);
                    _samSubject = InitializeAudio("topic", AudioType.Voice);
                    _translatedSubject = InitializeAudio("topic", AudioType.Instruction);
                    _instruct1 = InitializeAudio("instruct1", default(AudioType));
                    _instruct2 = InitializeAudio("instruct2", AudioType.Instruction);
                    _backgroundWatch = InitializeGraphic("backgroundWatch");
                    break;
                #endregion Setup

                case 1:
                    #region Setting Sprites

                    _introAnimation.Location = Point.Origin;
                    _introAnimation.ZIndex = BACKGROUND_ZINDEX;
                    _introAnimation.Visible = true;

                    _backgroundWatch.Location = Point.Origin;
                    _backgroundWatch.ZIndex = BACKGROUND_ZINDEX;
                    _backgroundWatch.Visible = false;

                    _leoSignAnim.Location = Point.Origin;
                    _leoSignAnim.Effect = _pinkEffect;
                    _leoSignAnim.ZIndex = LEO_ZINDEX;
                    _leoSignAnim.Opacity = 0;

                    #endregion
                    break;

                case 2:
                    #region Intro Animation
                    // The watch screen and the sign only appear after the whole video has played.
                    StateManager.WaitFor(_introAnimation.Play());
                    #endregion
                    break;

                case 3:
                    #region Show Watch Screen

                    // The video is disposed once it has played. No later state uses it.
                    _introAnimation.Dispose();
                    _backgroundWatch.Visible = true;
                    // The sign fades in while instruct1 plays. The step waits for the audio only.
                    _leoSignAnim.FadeIn(500);

                    #endregion

                    #region Instruct1

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));

                    #endregion
                    break;

                case 4:
                    #region Animate Lion

                    _leoSignAnim.Visible = true;
                    // The sound effect starts together with the animation. The step waits for the
                    // animation only.
                    StateManager.WaitFor(_leoSignAnim.Play());
                    AudioManager.Play(_signSfx);
                    #endregion
                    break;

                case 5:
                    #region Show Text

                    StateManager.WaitFor(_leoSignText.FadeIn(500));

                    #endregion
                    break;

                case 6:
                    #region Play topic

                    // The English topic always plays. The next step adds the translation when
                    // needed.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_samSubject));

                    #endregion
                    break;

                case 7:
                    #region Play translated topic if needed

                    // The translated topic is only played for students whose L1 is not English.
                    if (Student.L1 != Language.Eng)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_translatedSubject));

                    #endregion
                    break;

                case 8:
                    #region Query End

                    // This instruction closes the introduction. The fades in the next step only
                    // start once it has finished.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));

                    #endregion
                    break;

                case 9:
                    #region Fade Out

                    StateManager.WaitFor(_leoSignAnim.FadeOut(750));
                    StateManager.WaitFor(_leoSignText.FadeOut(750));

                    #endregion
                    break;

                case 10:
                    #region Next State

                    // Both sprites are hidden after their fades, so they are not drawn at zero
                    // opacity in later states until a state shows them again.
                    _leoSignAnim.Visible = false;
                    _leoSignText.Visible = false;
                    // Only the exact value "yes" turns on the background-knowledge state.
                    if (_data.BackgroundKnowledgeNeeded == "yes")
                        StateManager.GoToState(BACKGROUND_KNOWLEDGE_STATE);
                    else
                        StateManager.GoToState(TABLE_STATE);
                    #endregion
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion Introduction State

        #region Background Knowledge State
        /// <summary>
        /// Shows two background words, each with an icon, a highlight, its spoken word and an
        /// optional translation. It can add a third spoken word, then shows the navigation bar and
        /// waits for the student. It reads BackgroundKnowledgeWords[0] and [1], so the dataset must
        /// hold at least two entries whenever BackgroundKnowledgeNeeded is "yes".
        /// </summary>
        [StateAttribute(BACKGROUND_KNOWLEDGE_STATE)]
        public void BackgroundKnowledge_State()
        {
            switch (StateManager.Interaction)
            {
                #region Setup
                case 0:
                    _bgAudio1 = InitializeAudio("bgAudio1", AudioType.Instruction);
                    _bgAudio2 = InitializeAudio("bgAudio2", AudioType.Instruction);
                    _bgAudio3 = InitializeAudio("bgAudio3", AudioType.Instruction);
                    _bgWord1 = InitializeAudio("bgWord1", AudioType.Voice);
                    // Translated audio is only loaded for a non-English L1 when a clip exists.
                    // Cases 5 and 9 then check for null.
                    if (MediaSet.Audios.ContainsKey(new AudioLookup("bgWord1",Student.L1)) && Student.L1 != Language.Eng)
                        _translatedBgWord1 = InitializeAudio("bgWord1", AudioType.Instruction);
                    _bgWord2 = InitializeAudio("bgWord2", AudioType.Voice);
                    if (MediaSet.Audios.ContainsKey(new AudioLookup("bgWord2", Student.L1)) && Student.L1 != Language.Eng)
                        _translatedBgWord2 = InitializeAudio("bgWord2", AudioType.Instruction);
                    // bgWord3 is optional. Case 11 skips it when it is absent.
                    if (MediaSet.Audios.ContainsKey(new AudioLookup("bgWord3", Student.L2)))
                        _bgWord3 = InitializeAudio("bgWord3", AudioType.Voice);
                    _instruct3 = InitializeAudio("instruct3", default(AudioType));
                    _backgroundLeo = InitializeGraphic("background");
                    _bgIconBorder1 = InitializeGraphic("bgIconBorder");
                    _bgIconBorder2 = InitializeGraphic("bgIconBorder");
                    // Each icon is created with its border as parent. The (29.5, 14.5) location
                    // set in case 1 is therefore relative to the border, and the icon shows and
                    // moves with it.
                    _bgIcon1 = InitializeGraphic("bgIcon1", _bgIconBorder1);
                    _bgIcon2 = InitializeGraphic("bgIcon2", _bgIconBorder2);
                    break;
                #endregion Setup

                case 1:
                    #region Setting Sprites

                    _backgroundLeo.Location = Point.Origin;
                    _backgroundLeo.ZIndex = BACKGROUND_ZINDEX;
                    _backgroundLeo.Visible = true;
                    _backgroundLeo.Resize(0.85); //Temporary fix for graphic size

                    _bgIconBorder1.Location = new Point(603, 154);
                    _bgIconBorder1.ZIndex = ICON_BG_ZINDEX;
                    _bgIconBorder1.Visible = false;
                    _bgIcon1.Resize(75, 75); //Temporary fix for graphic size
                    _bgIcon1.Location = new Point(29.5, 14.5);
                    _bgIcon1.ZIndex = ICON_ZINDEX;
                    _bgIcon1.Visible = false;

                    _bgIconBorder2.Location = new Point(603, 302);
                    _bgIconBorder2.ZIndex = ICON_BG_ZINDEX;
                    _bgIconBorder2.Visible = false;
                    _bgIcon2.Resize(75, 75); //Temporary fix for graphic size
                    _bgIcon2.Location = new Point(29.5, 14.5);
                    _bgIcon2.ZIndex = ICON_ZINDEX;
                    _bgIcon2.Visible = false;

                    //Init text from DataProvider
                    _bgWord1Text = InitializeText(_data.BackgroundKnowledgeWords[0].Word, 48);
                    _bgWord1Text.FontFamily = FontFamily.Helvetica;
                    _bgWord1Text.Location = new Point(200, 180);
                    _bgWord1Text.Visible = false;

                    _bgWord2Text = InitializeText(_data.BackgroundKnowledgeWords[1].Word, 48);
                    _bgWord2Text.FontFamily = FontFamily.Helvetica;
                    _bgWord2Text.Location = new Point(200, 328);
                    _bgWord2Text.Visible = false;
                    #endregion Setting Sprites
                    break;

                case 2:
                    #region Instruct1

                    _backgroundLeo.Visible = true;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_bgAudio1));

                    #endregion Instruct1
                    break;

                case 3:
                    #region Show Background Word1

                    _bgWord1Text.Visible = true;
                    _bgIcon1.Visible = true;
                    _bgIconBorder1.Visible = true;
                    #endregion Show Background Word1
                    break;

                case 4:
                    #region Highlight Bg Word 1

                    var bgWord1 = _data.BackgroundKnowledgeWords[0].TextToHighlight;
                    // The default arguments mean instance 1 with partial matches allowed. The
                    // highlight is set before the spoken word so it is visible while the word
                    // plays.
                    HighlightWord(_bgWord1Text, bgWord1, BACKGROUND_HIGHLIGHT_COLOR);

                    #endregion Highlight Bg Word 1

                    #region Background Word 1

                    StateManager.WaitFor(AudioManager.PlayInstruction(_bgWord1));

                    #endregion Background Word 1
                    break;

                case 5:
                    #region Translated Background Word 1

                    if (_translatedBgWord1 != null && Student.L1 != Language.Eng)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_translatedBgWord1));

                    #endregion Translated Background Word 1
                    break;

                case 6:
                    #region Instruct2

                    StateManager.WaitFor(AudioManager.PlayInstruction(_bgAudio2));

                    #endregion Instruct2
                    break;

                case 7:
                    #region Show Background Word2

                    _bgWord2Text.Visible = true;
                    _bgIcon2.Visible = true;
                    _bgIconBorder2.Visible = true;
                    #endregion Show Background Word2
                    break;

                case 8:
                    #region Highlight Bg Word 2

                    var bgWord2 = _data.BackgroundKnowledgeWords[1].TextToHighlight;
                    HighlightWord(_bgWord2Text, bgWord2, BACKGROUND_HIGHLIGHT_COLOR);

                    #endregion Highlight Bg Word 2

                    #region Background Word 2

                    StateManager.WaitFor(AudioManager.PlayInstruction(_bgWord2));

                    #endregion Background Word 2
                    break;

                case 9:
                    #region Translated Background Word 2

                    if (_translatedBgWord2 != null && Student.L1 != Language.Eng)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_translatedBgWord2));

                    #endregion Translated Background Word 2
                    break;

                case 10:
                    #region Instruct3

                    StateManager.WaitFor(AudioManager.PlayInstruction(_bgAudio3));

                    #endregion Instruct3
                    break;

                case 11:
                    #region Background Word 3

                    if (_bgWord3 != null)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_bgWord3));

                    #endregion Background Word 3
                    break;

                case 12:
                    #region Instruct3

                    // The replay button and navigation bar are shown just before instruct3. Its
                    // start makes the replay button flash through AudioManager_AudioStarted.
                    NavBar.EnableButton(NavBarButton.Legacy_Replay, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));

                    #endregion Instruct3
                    break;

                // The state then waits for user input. Leaving it is handled by OnMoveOnButton.
                case 13:
                    // Input stays off until instruct3 has finished, so the Next button cannot skip
                    // the state while the words are still being presented. The 15000 ms timeout
                    // starts at the same time.
                    UserInput.Enable();
                    TimeOutManager.Start(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion Background Knowledge State

        #region Table State
        /// <summary>
        /// Hides every sprite of the background-knowledge state. The guard checks only _bgWord1Text
        /// because the other six fields are set no later than it in that state's cases 0 and 1.
        /// </summary>
        private void CleanScreen()
        {
            if (_bgWord1Text != null)
            {
                _bgWord1Text.Visible = false;
                _bgWord2Text.Visible = false;
                _backgroundLeo.Visible = false;
                _bgIcon1.Visible = false;
                _bgIcon2.Visible = false;
                _bgIconBorder1.Visible = false;
                _bgIconBorder2.Visible = false;
            }
        }

        [StateAttribute(TABLE_STATE)]
        public void Table_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Setup
                    // Replay is disabled and input blocked for the whole table build and reading.
                    // SCREENSHOT_STATE shows the bar again and re-enables input.
                    NavBar.DisableButton(NavBarButton.Legacy_Replay);
                    DisableUserInput();
                    // CleanScreen only hides the background-knowledge sprites if that state ran.
                    // When it was skipped, _bgWord1Text is null.
                    CleanScreen();
                    _transition = InitializeParticleSystem("LensFlare");
                    // The table background is the parent of every icon border and text created for
                    // the cells. Moving, hiding or resizing it carries them along, which the
                    // Screenshot class relies on.
                    _currentTable = new Table
                    {
                        Background = InitializeGraphic("watchTable"),
                        Rows = new List<TableRow>()
                    };
                    _transitionSfx = InitializeAudio("transitionSfx", AudioType.Sfx);
                    _instruct4 = InitializeAudio("instruct4", default(AudioType));
                    _tableAudio1 = InitializeAudio("tableAudio1", AudioType.Instruction);
                    _tableAudio2 = InitializeAudio("tableAudio2", AudioType.Instruction);
                    _tableAudio3 = InitializeAudio("tableAudio3", AudioType.Instruction);
                    #region Column Setup
                    // The number of rows follows the dataset's Table list. Graphic and clip names
                    // use 1-based row numbers after the column digit. Example: row index 2 loads
                    // tableIcon13 and tableAudio13 for column 1, and tableIcon23 and tableAudio23
                    // for column 2.
                    for (int i = 0; i < _data.Table.Count; i++)
                    {
                        var data = _data.Table[i];
                        var row = new TableRow
                        {
                            Column1 = new TableEntry(),
                            Column2 = new TableEntry()
                        };
                        _currentTable.Rows.Add(row);
                        // Icons and audio are only created for cells that have them. Text is
                        // created later in case 3, after the transition.
                        if (data.Column1Icon != null)
                        {
                            row.Column1.IconBorder = InitializeGraphic("tableIconBorder",
                                                                      _currentTable.Background);
                            row.Column1.Icon = InitializeGraphic("tableIcon1" + (i + 1),
                                                                  row.Column1.IconBorder);
                        }


                        if (data.Column1Audio != null)
                        {
                            // A cell without a clip keeps IAudio null. PlayWordInTable then
                            // highlights it without waiting.
                            row.Column1.IAudio = InitializeAudio("tableAudio1" + (i + 1), AudioType.Voice);
                        }

                        if (data.Column2Icon != null)
                        {
                            row.Column2.IconBorder = InitializeGraphic("tableIconBorder",
                                                                      _currentTable.Background);
                            row.Column2.Icon = InitializeGraphic("tableIcon2" + (i + 1),
                                                                  row.Column2.IconBorder);
                        }

                        if (data.Column2Audio != null)
                        {
                            row.Column2.IAudio = InitializeAudio("tableAudio2" + (i + 1), AudioType.Voice);
                        }
                    }
                    #endregion
                    #endregion Setup
                    break;

                case 1:
                    #region Setting Sprites
                    // The particle system sits at (400, 300), the centre of the 800×600 stage, on
                    // the top layer.
                    _transition.Location = new Point(400, 300);
                    _transition.ZIndex = TRANSITION_ZINDEX;
                    _currentTable.Background.Location = Point.Origin;
                    _currentTable.Background.ZIndex = BACKGROUND_ZINDEX;
                    // The background stays hidden until DoTransition shows it partway through the
                    // lens flare.
                    _currentTable.Background.Visible = false;


                    #region Column Setup
                    for (int i = 0; i < _currentTable.Rows.Count; i++)
                    {
                        TableRow row = _currentTable.Rows[i];
                        if (row.Column1.Icon != null)
                        {
                            // Column 1 uses slots 0–3 of the position tables and column 2 uses
                            // slots 4–7, so the table holds at most 4 rows.
                            row.Column1.IconBorder.Location = TABLE_ICON_BORDER_POINTS[i];
                            row.Column1.IconBorder.ZIndex = ICON_BG_ZINDEX;
                            row.Column1.IconBorder.Visible = false;
                            row.Column1.Icon.Resize(75, 75); //Temporary fix for graphic size.
                            // Icon locations are relative to their border, so (29.5, 14.5) places
                            // every icon at the same offset inside its frame.
                            row.Column1.Icon.Location = new Point(29.5, 14.5);
                            row.Column1.Icon.ZIndex = ICON_ZINDEX;
                            row.Column1.Icon.Visible = false;
                        }

                        if (row.Column2.Icon != null)
                        {
                            row.Column2.IconBorder.Location = TABLE_ICON_BORDER_POINTS[i + 4];
                            row.Column2.IconBorder.ZIndex = ICON_BG_ZINDEX;
                            row.Column2.IconBorder.Visible = false;
                            row.Column2.Icon.Resize(75, 75); //Temporary fix for graphic size.
                            row.Column2.Icon.Location = new Point(29.5, 14.5);
                            row.Column2.Icon.ZIndex = ICON_ZINDEX;
                            row.Column2.Icon.Visible = false;
                        }
                    }
                    #endregion
                    #endregion Setting Sprites
                    break;

                case 2:
                    #region Transition
                    // _backgroundWatch is the screen from the introduction. It is still showing
                    // here whether or not the background-knowledge state ran, because CleanScreen
                    // only hides that state's own sprites.
                    _oldScreen = _backgroundWatch;
                    _newScreen = _currentTable.Background;
                    StateManager.WaitFor(StartTransition());
                    #endregion Transition
                    break;

                case 3:
                    #region Show Table Background
                    // The transition timer from StartTransition is stopped and disposed here,
                    // after the wait that covers its 3000 ms.
                    _transitionTimer.Stop();
                    _transitionTimer.Dispose();
                    _currentTable.Background.Visible = true;
                    #region Column Text Setup
                    for (int i = 0; i < _currentTable.Rows.Count; i++)
                    {
                        // Rows were filled from _data.Table in the same order in case 0, so index
                        // i refers to the same dataset row in both lists.
                        var data = _data.Table[i];
                        var row = _currentTable.Rows[i];

                        if (data.Column1Text != null)
                        {
                            row.Column1.EntryText = InitializeText(data.Column1Text, SMALL_TEXT_SIZE, _currentTable.Background);
                            row.Column1.EntryText.FontFamily = FontFamily.Helvetica;
                            row.Column1.EntryText.Width = SMALL_TEXT_WIDTH;
                            // A height of 108 with centred content fills one cell, since rows are
                            // about 111 to 113 pixels apart. The text location is relative to the
                            // background, so TABLE_TEXT_POINTS are in table coordinates.
                            row.Column1.EntryText.Height = 108;
                            row.Column1.EntryText.VerticalContentAlignment = VerticalContentAlignment.Center;
                            row.Column1.EntryText.Location = TABLE_TEXT_POINTS[i];
                            row.Column1.EntryText.ZIndex = TEXT_ZINDEX;
                        }

                        if (data.Column2Text != null)
                        {
                            row.Column2.EntryText = InitializeText(data.Column2Text, SMALL_TEXT_SIZE, _currentTable.Background);
                            row.Column2.EntryText.FontFamily = FontFamily.Helvetica;
                            row.Column2.EntryText.Width = SMALL_TEXT_WIDTH;
                            row.Column2.EntryText.Height = 108;
                            row.Column2.EntryText.VerticalContentAlignment = VerticalContentAlignment.Center;
                            row.Column2.EntryText.Location = TABLE_TEXT_POINTS[i + 4];
                            row.Column2.EntryText.ZIndex = TEXT_ZINDEX;
                        }

                        if (row.Column1.Icon != null)
                        {
                            row.Column1.Icon.Visible = true;
                            row.Column1.IconBorder.Visible = true;
                        }

                        if (row.Column2.Icon != null)
                        {
                            row.Column2.Icon.Visible = true;
                            row.Column2.IconBorder.Visible = true;
                        }
                    }
                    #endregion
                    #endregion Show Table Background

                    #region Instruct1
                    // The cells appear and the first table instruction starts in the same step.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_tableAudio1));
                    #endregion
                    break;

                case 4:
                    #region Instruct2
                    StateManager.WaitFor(AudioManager.PlayInstruction(_tableAudio2));
                    #endregion
                    break;

                case 5:
                    #region Go To Correct Table
                    // Any TableType other than "horizontal" uses the vertical reading order.
                    StateManager.GoToState(_data.TableType == "horizontal" ? HORIZONTAL_TABLE_STATE : VERTICAL_TABLE_STATE);
                    #endregion
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region Horizontal Table
        /// <summary>
        /// Each case reads one cell. The final case only shrinks the last cell and then plays
        /// tableAudio3. The sequence is fixed at four rows. With three rows, step 6 only shrinks
        /// the row-2 column-2 cell, step 7 does nothing, and step 8 plays tableAudio3, because rows
        /// at or past Rows.Count are skipped without a wait.
        /// </summary>
        [StateAttribute(HORIZONTAL_TABLE_STATE)]
        public void HorizontalTable_State()
        {

            switch (StateManager.Interaction)
            {
                #region Column 1
                case 0:
                    // The order of these steps reads row by row, alternating between the two
                    // columns. Each call highlights the new entry and shrinks the one before it.
                    PlayWordInTable(-1, -1, 0, 0);
                    break;

                case 1:
                    PlayWordInTable(0, 0, 1, 0);
                    break;

                case 2:
                    PlayWordInTable(1, 0, 0, 1);
                    break;

                case 3:
                    PlayWordInTable(0, 1, 1, 1);
                    break;

                case 4:
                    PlayWordInTable(1, 1, 0, 2);
                    break;

                case 5:
                    PlayWordInTable(0, 2, 1, 2);
                    break;

                case 6:
                    PlayWordInTable(1, 2, 0, 3);
                    break;

                case 7:
                    PlayWordInTable(0, 3, 1, 3);
                    break;

                case 8:
                    PlayWordInTable(1, 3, -1, -1);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_tableAudio3));
                    break;

                #endregion
                case 9:
                    StateManager.GoToState(SCREENSHOT_STATE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// A previous or next position of -1 means none. This lets the first step only highlight
        /// and the last step only shrink. Rows at or beyond the table's row count are ignored.
        /// </summary>
        public void PlayWordInTable(int previousColumn, int previousRow, int column, int row)
        {
            TableRow rowPlaying = null;
            // The current cell is grown and highlighted before the previous one is shrunk. Neither
            // part runs when its row or column is -1.
            if (row > -1 && column > -1)
            {
                if (row < _currentTable.Rows.Count)
                {
                    rowPlaying = _currentTable.Rows[row];
                }
                if (rowPlaying != null)
                {
                    switch (column)
                    {
                        case 0:
                            if (rowPlaying.Column1 != null)
                            {
                                if (rowPlaying.Column1.EntryText != null)
                                {
                                    // The entry being read grows from 168/24 to 200/28, and the
                                    // previous entry is reset to 168/24 below.
                                    rowPlaying.Column1.EntryText.Width = 200;
                                    rowPlaying.Column1.EntryText.FontSize = 28;
                                    // Highlight data comes from _data by row. Column1TextInstance
                                    // says which occurrence to mark when the entry contains more
                                    // than the highlight string.
                                    var stringToHighlight = _data.Table[row].Column1TextToHighlight;
                                    if (stringToHighlight != null)
                                    {
                                        var instance = _data.Table[row].Column1TextInstance;

                                        // Each column uses its own colour, so column-1 and
                                        // column-2 highlights differ.
                                        rowPlaying.Column1.EntryText.SetHighlightColor(TABLE_HIGHLIGHT_1_COLOR);


                                        // When the whole entry is the highlight string, it is
                                        // highlighted as a whole. Otherwise the given occurrence
                                        // is highlighted.
                                        if (rowPlaying.Column1.EntryText.GetText() == stringToHighlight)
                                        {
                                            rowPlaying.Column1.EntryText.Highlight();
                                        }
                                        else//would be highlight, but can cause a race condition, so this is needed
                                        {
                                            rowPlaying.Column1.EntryText.HighlightText(stringToHighlight, instance, true, false);
                                        }
                                    }
                                    if (rowPlaying.Column1.IAudio != null)
                                    {
                                        // The wait is only set when the entry has audio. Otherwise
                                        // the step advances without pausing.
                                        StateManager.WaitFor(AudioManager.PlayInstruction(rowPlaying.Column1.IAudio));
                                    }

                                }
                            }
                            break;
                        case 1:
                            if (rowPlaying.Column2 != null)
                            {
                                if (rowPlaying.Column2.EntryText != null)
                                {
                                    rowPlaying.Column2.EntryText.Width = 200;
                                    rowPlaying.Column2.EntryText.FontSize = 28;
                                    var stringToHighlight = _data.Table[row].Column2TextToHighlight;
                                    if (stringToHighlight != null)
                                    {
                                        var instance = _data.Table[row].Column2TextInstance;

                                        rowPlaying.Column2.EntryText.SetHighlightColor(TABLE_HIGHLIGHT_2_COLOR);


                                        if (rowPlaying.Column2.EntryText.GetText() == stringToHighlight)
                                        {
                                            rowPlaying.Column2.EntryText.Highlight();
                                        }
                                        else//would be highlight, but can cause a race condition, so this is needed
                                        {
                                            rowPlaying.Column2.EntryText.HighlightText(stringToHighlight, instance, true, false);
                                        }
                                    }
                                    if (rowPlaying.Column2.IAudio != null)
                                    {
                                        StateManager.WaitFor(AudioManager.PlayInstruction(rowPlaying.Column2.IAudio));
                                    }
                                }
                            }
                            break;
                    }

                }
            }
            // The shrink only restores width and font size. Any highlight stays on the entry, so
            // cells that have been read keep their colour for the rest of the table reading.
            if (previousRow > -1 && previousColumn > -1)
            {
                TableRow previousRowPlaying = null;
                if (previousRow < _currentTable.Rows.Count)
                {
                    previousRowPlaying = _currentTable.Rows[previousRow];
                }
                if (previousRowPlaying != null)
                {
                    switch (previousColumn)
                    {
                        case 0:
                            if (previousRowPlaying.Column1 != null)
                            {
                                if (previousRowPlaying.Column1.EntryText != null)
                                {
                                    previousRowPlaying.Column1.EntryText.Width = 168;
                                    previousRowPlaying.Column1.EntryText.FontSize = 24;

                                }
                            }
                            break;
                        case 1:
                            if (previousRowPlaying.Column2 != null)
                            {
                                if (previousRowPlaying.Column2.EntryText != null)
                                {
                                    previousRowPlaying.Column2.EntryText.Width = 168;
                                    previousRowPlaying.Column2.EntryText.FontSize = 24;

                                }
                            }
                            break;
                    }
                }
            }
        }
        #endregion

        #region Vertical Table
        /// <summary>
        /// Reads down column 1, then down column 2. Step 4 shrinks the last column-1 cell (row 3)
        /// while it highlights the first column-2 cell. Missing rows pass through without a wait,
        /// as in the horizontal order.
        /// </summary>
        [StateAttribute(VERTICAL_TABLE_STATE)]
        public void VerticalTable_State()
        {

            switch (StateManager.Interaction)
            {
                #region Column 1
                case 0:
                    // The order of these steps reads down column 1, then down column 2.
                    PlayWordInTable(-1, -1, 0, 0);
                    break;

                case 1:
                    PlayWordInTable(0, 0, 0, 1);
                    break;

                case 2:
                    PlayWordInTable(0, 1, 0, 2);
                    break;

                case 3:
                    PlayWordInTable(0, 2, 0, 3);
                    break;
                #endregion

                #region Column 2
                case 4:
                    PlayWordInTable(0, 3, 1, 0);
                    break;

                case 5:
                    PlayWordInTable(1, 0, 1, 1);
                    break;

                case 6:
                    PlayWordInTable(1, 1, 1, 2);
                    break;

                case 7:
                    PlayWordInTable(1, 2, 1, 3);
                    break;

                case 8:
                    PlayWordInTable(1, 3, -1, -1);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_tableAudio3));
                    break;
                #endregion
                case 9:
                    StateManager.GoToState(SCREENSHOT_STATE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #endregion Table State

        #region Screenshot State
        /// <summary>
        /// Case 0 wraps _currentTable in a Screenshot at scale 1 and plays instruct4 with the
        /// navigation bar shown. Case 1 sizes the hidden click box over the whole 800×600 stage and
        /// waits for input. Nothing is scaled in this state, so the table stays full size until a
        /// question state shrinks it.
        /// </summary>
        [StateAttribute(SCREENSHOT_STATE)]
        public void Screenshot_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Setup
                    // The click box is a plain rectangle sprite. It only becomes visible and
                    // enabled while the snapshot is enlarged.
                    _screenShot = new Screenshot
                    {
                        ClickBox = InitializeRectangleSprite(),
                        Table = _currentTable,
                        ScaleFactor = 1
                    };

                    NavBar.EnableButton(NavBarButton.Legacy_Replay, false);
                    NavBar.LegacyShow(false, false);
                    #endregion

                    #region Instruct
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    #endregion

                    break;

                case 1:
                    #region Setting up screenshot clickbox
                    _screenShot.ClickBox.Visible = false;
                    _screenShot.ClickBox.Width = 800;
                    _screenShot.ClickBox.Height = 600;
                    _screenShot.ClickBox.Location = Point.Origin;
                    #endregion
                    // The state waits for input. OnMoveOnButton leads on to the question state
                    // without the hint introduction.
                    TimeOutManager.Start(15000);
                    UserInput.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion Screenshot State

        #region Ask Question With Hint State
        /// <summary>
        /// Hides the table cells and builds the snapshot's borders, close button and hint button.
        /// It transitions from the table to the question screen and runs ShowQuestion. It then
        /// speaks instruct6, instruct7, the question and instruct5, and finally enables the hint
        /// button, the snapshot's border sprites and input with a 15000 ms timeout.
        /// </summary>
        [StateAttribute(ASK_QUESTION_WITH_HINT_STATE)]
        public void AskQuestionWithHint_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Setup
                    // The cells stay hidden during the transition. They come back at the small
                    // scale when _screenShot.Visible is set in case 3.
                    foreach (TableRow row in _currentTable.Rows)
                    {
                        if (row.Column1.Icon != null)
                        {
                            row.Column1.Icon.Visible = false;
                            row.Column1.IconBorder.Visible = false;
                        }

                        if (row.Column1.EntryText != null)
                        {
                            row.Column1.EntryText.Visible = false;
                        }

                        if (row.Column2.Icon != null)
                        {
                            row.Column2.Icon.Visible = false;
                            row.Column2.IconBorder.Visible = false;
                        }

                        if (row.Column2.EntryText != null)
                        {
                            row.Column2.EntryText.Visible = false;
                        }
                    }

                    NavBar.DisableButton(NavBarButton.Legacy_Replay);
                    DisableUserInput();

                    _watchQuestionBackground = InitializeGraphic("watchQuestion");
                    // BigBorder and Border are parented to the table background, so they move and
                    // hide with the screenshot. CloseButton is in turn parented to BigBorder.
                    _screenShot.BigBorder = InitializeGraphic("questionIconBig", _screenShot.Table.Background);
                    _screenShot.Border = InitializeGraphic("questionIconBorder", _screenShot.Table.Background);
                    // The highlight is a child of the small border and becomes its HighlightSprite
                    // in case 1. The close highlight is attached to the close button the same way.
                    _screenShot.BorderHighlight = InitializeGraphic("questionIconHighlight", _screenShot.Border);
                    _screenShot.CloseButton = InitializeGraphic("close", _screenShot.BigBorder);
                    _screenShot.CloseButtonHighlight = InitializeGraphic("closeHighlight", _screenShot.CloseButton);
                    _hintButton = InitializeButtonSprite("hintButton", "hintHighlight", "hintDim");
                    _questionAudio = InitializeAudio("questionAudio", AudioType.Voice);
                    _clickHere = InitializeAudio("clickHere", AudioType.Voice);
                    _instruct5 = InitializeAudio("instruct5", default(AudioType));
                    _instruct6 = InitializeAudio("instruct6", default(AudioType));
                    _instruct7 = InitializeAudio("instruct7", default(AudioType));
                    #endregion
                    break;

                case 1:
                    #region Set Points and Z-Indices
                    _watchQuestionBackground.Location = Point.Origin;
                    _watchQuestionBackground.ZIndex = BACKGROUND_ZINDEX;
                    _watchQuestionBackground.Visible = false;

                    // The screenshot is shrunk before it is shown, so the full-size table from
                    // TABLE_STATE appears in the question screen as a small snapshot.
                    _screenShot.Scale(SMALL_SCREENSHOT_SCALEFACTOR);
                    // The small snapshot sits near the top of the stage at (248, 30).
                    // EnlargeScreenshot and ShrinkScreenshot later move it.
                    _screenShot.Location = new Point(248, 30);
                    _screenShot.ZIndex = SCREENSHOT_ZINDEX;
                    _screenShot.Visible = false;

                    // These registration points line the highlight and border artwork up with the
                    // scaled screenshot. They are tied to SMALL_SCREENSHOT_SCALEFACTOR and the art
                    // sizes.
                    _screenShot.BorderHighlight.RegPoint = new Point(-23.5, 0);
                    _screenShot.Border.HighlightSprite = _screenShot.BorderHighlight;
                    _screenShot.Border.Location = Point.Origin;
                    _screenShot.Border.RegPoint = new Point(24.45, 1.9);
                    _screenShot.Border.ZIndex = SCREENSHOT_ZINDEX + 1;
                    _screenShot.Border.Visible = false;

                    _screenShot.BigBorder.RegPoint = new Point(2.2, 3.9);
                    _screenShot.BigBorder.Location = Point.Origin;
                    _screenShot.BigBorder.ZIndex = SCREENSHOT_BORDER_ZINDEX;
                    _screenShot.BigBorder.Visible = false;

                    _screenShot.CloseButton.HighlightSprite = _screenShot.CloseButtonHighlight;
                    _screenShot.CloseButton.Visible = false;
                    _screenShot.CloseButton.Location = new Point(540, 8);
                    // The close button highlights while held and unhighlights on release. Its
                    // Pressed event then shrinks the snapshot.
                    _screenShot.CloseButton.PressBegan += (s, e) => ((IGraphic)s).Highlight();
                    _screenShot.CloseButton.PressEnded += (s, e) => ((IGraphic)s).Unhighlight();
                    _screenShot.CloseButton.Pressed += ShrinkScreenshot;

                    _hintButton.ButtonHighlight.RegPoint = new Point(1, 0);
                    _hintButton.Location = new Point(585, 108);
                    _hintButton.ZIndex = TEXT_ZINDEX;
                    _hintButton.Visible = false;
                    // Pressing the hint button cuts all audio and moves to HINT_STATE.
                    _hintButton.Pressed += HintButton_MouseLeftButtonClick;

                    // Enlarge Screenshot onClick
                    _screenShot.Border.Pressed += EnlargeScreenshot;
                    #endregion
                    break;

                case 2:
                    #region Screenshot Transition
                    _oldScreen = _currentTable.Background;
                    _newScreen = _watchQuestionBackground;
                    StateManager.WaitFor(StartTransition());
                    #endregion
                    break;

                case 3:
                    #region Setup Watch Screen
                    _transitionTimer.Stop();
                    _transitionTimer.Dispose();

                    // The table background is made visible again right after the transition,
                    // because DoTransition hid it as the old screen. It now serves as the small
                    // snapshot.
                    _currentTable.Background.Visible = true;
                    _watchQuestionBackground.Visible = true;

                    _screenShot.Visible = true;
                    _screenShot.Border.Visible = true;
                    _hintButton.Visible = true;

                    // ShowQuestion runs only after the transition, so the question and answers
                    // appear on the new screen. _answers, _question and _checkButton are null
                    // before this step.
                    ShowQuestion();
                    #endregion
                    break;

                case 4:
                    #region Instruct6
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
                    #endregion
                    break;

                case 5:
                    #region Highlight question
                    // Highlight uses QUESTION_COLOR, which ShowQuestion set on the question text.
                    _question.Highlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
                    #endregion
                    break;

                case 6:
                    #region Question Audio
                    StateManager.WaitFor(AudioManager.PlayInstruction(_questionAudio));
                    #endregion
                    break;

                case 7:
                    #region Highlight Question text
                    HighlightWord(_question, _data.QuestionTextToHighlight, QUESTION_COLOR, true);
                    #endregion
                    break;

                case 8:
                    #region Instruct5
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    #endregion
                    break;

                case 9:
                    #region Enable Buttons
                    _hintButton.Enable();
                    _screenShot.Border.Enable();
                    _screenShot.BigBorder.Enable();
                    _screenShot.CloseButton.Enable();
                    EnableUserInput(15000);
                    #endregion
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Creates the check button, three answers and the question text, then shuffles and lays
        /// out the answers and wires their press handlers. Each call makes new sprites and replaces
        /// _answers, _question and _checkButton. Each question state runs it once, in its case 3.
        /// </summary>
        private void ShowQuestion()
        {
            #region Setup Check Button
            _checkButton = InitializeButtonSprite("check", "checkHighlight",
                                                  "checkDim");
            _checkButton.ZIndex = TEXT_ZINDEX;
            _checkButton.Location = new Point(632, 413);
            // The check button starts disabled. SelectAnswer_State enables it once an answer has
            // been pressed.
            _checkButton.Disable();
            #endregion

            #region Setup Answers
            _answers = new Answer[3];
            for (int i = 0; i < 3; i++)
            {
                // Because Answer is a struct, array elements are assigned in place here. Assigning
                // to a local copy of the element instead would leave the array entry empty.
                _answers[i].AnswerBox = InitializeGraphic("answerBox");
                _answers[i].AnswerBoxHighlight = InitializeGraphic("answerBoxHighlight", _answers[i].AnswerBox);
                // The dim and highlight graphics are children of their box at the origin. They are
                // attached as its GraySprite and HighlightSprite, and the Gray and Highlight calls
                // in other states act on them.
                _answers[i].AnswerBox.GraySprite = InitializeGraphic("answerBoxDim", _answers[i].AnswerBox);
                _answers[i].AnswerBox.HighlightSprite = _answers[i].AnswerBoxHighlight;
                _answers[i].AnswerBoxHighlight.Location = Point.Origin;
                _answers[i].AnswerBox.GraySprite.Location = Point.Origin;
            }

            // The correct answer is always built at index 0 and the distractors at 1 and 2. The
            // shuffle below then randomises their on-screen order.
            _answers[0].IsCorrectAnswer = true;
            _answers[1].IsCorrectAnswer = false;
            _answers[2].IsCorrectAnswer = false;

            // Each text is 383×53 and is a child of its box. When the box's location is set after
            // the shuffle, the text moves with it.
            _answers[0].AnswerText = InitializeText(_data.CorrectAnswer, 383, 53, Point.Origin, _answers[0].AnswerBox, ANSWER_TEXT_SIZE);
            _answers[1].AnswerText = InitializeText(_data.Distractor1, 383, 53, Point.Origin, _answers[1].AnswerBox, ANSWER_TEXT_SIZE);
            _answers[2].AnswerText = InitializeText(_data.Distractor2, 383, 53, Point.Origin, _answers[2].AnswerBox, ANSWER_TEXT_SIZE);

            _answers[0].AnswerAudio = InitializeAudio("correctAnswer", AudioType.Voice);
            _answers[1].AnswerAudio = InitializeAudio("distractor1", AudioType.Voice);
            _answers[2].AnswerAudio = InitializeAudio("distractor2", AudioType.Voice);
            #endregion

            #region Setup Question
            _question = InitializeText(_data.Question, QUESTION_TEXT_SIZE);
            _question.VerticalContentAlignment = VerticalContentAlignment.Center;
            _question.FontFamily = FontFamily.Helvetica;
            _question.Width = 520;
            _question.Height = 50;
            _question.SetHighlightColor(QUESTION_COLOR);
            _question.ZIndex = TEXT_ZINDEX;
            _question.Visible = true;
            // The question text is 520×50 with centred content at the first entry of
            // QUESTION_POINTS. It is shown immediately, while the answers wait for their boxes to
            // be placed.
            _question.Location = QUESTION_POINTS[0];
            #endregion

            #region Shuffle Answers
            // Shuffle answers since they were added arbitrarily
            _answers.Shuffle(RandomFactory);
            #endregion

            #region Setup Answer Text/Boxes
            // This must run before the layout loop, because the offset used there depends on the
            // widest of all three texts.
            int maxAnswerWidth = 0;
            for (int i = 0; i < 3; i++)
            {
                if (_answers[i].AnswerText.NaturalWidth > maxAnswerWidth)
                {
                    maxAnswerWidth = _answers[i].AnswerText.NaturalWidth;
                }
            }

            for (int i = 0; i < 3; i++)
            {
                _answers[i].AnswerText.FontFamily = FontFamily.Helvetica;
                _answers[i].AnswerText.SetHighlightColor(QUESTION_COLOR);
                _answers[i].AnswerText.VerticalContentAlignment = VerticalContentAlignment.Center;
                _answers[i].AnswerText.ZIndex = TEXT_ZINDEX;
                // All three texts share the left offset of the widest text, so the answers line up
                // on one left edge. Example: if the widest NaturalWidth is 200, each text starts
                // at x = 230.5 - 100 = 130.5 inside its box.
                _answers[i].AnswerText.Location = new Point(230.5 - (maxAnswerWidth / 2.0), 2);
                _answers[i].AnswerBox.ZIndex = ANSWER_BOX_ZINDEX;
                _answers[i].AnswerBox.Location = ANSWER_LETTERING_POINTS[i];
                // On press the other boxes lose their highlight and the pressed one gains it. The
                // lambda reads _answers at press time, so it compares against the shuffled array
                // built in this call.
                _answers[i].AnswerBox.PressBegan += (s, e) =>
                                                    {
                                                        for (int j = 0; j < 3; j++)
                                                        {
                                                            if (_answers[j].AnswerBox != (s as IGraphic))
                                                            {
                                                                _answers[j].AnswerBox.Unhighlight();
                                                            }
                                                        }
                                                        (s as IGraphic).Highlight();
                                                    };
                // Releasing the box removes the press highlight. AnswerPressed highlights the
                // selected box itself.
                _answers[i].AnswerBox.PressEnded += (s, e) =>
                {
                    (s as IGraphic).Unhighlight();
                };
                _answers[i].AnswerBox.Pressed += AnswerPressed;
            }

            // Pressing the question plays its audio with all text highlighted. On release
            // HighlightWord clears that highlight and marks only the dataset's question highlight
            // again.
            _question.PressBegan += (s, e) =>
            {
                (s as IText).HighlightAllText();
                AudioManager.Play(_questionAudio);
            };

            _question.PressEnded += (s, e) =>
            {
                (s as IText).UnHighlightAllText();
                HighlightWord(s as IText, _data.QuestionTextToHighlight, QUESTION_COLOR, true);
            };
            #endregion

            // The check handler decides between correct and incorrect from _selectedAnswer.
            _checkButton.Pressed += CheckButtonPressed;
        }

        private void DisableQuestionAndAnswers()
        {
            if (_question != null)
            {
                // Each control remembers whether it was enabled, so EnableQuestionAndAnswers only
                // turns back on what was on before.
                _question.Vars["wasEnabled"] = _question.IsEnabled;
                _question.Disable();
            }

            if (_answers != null)
            {
                foreach (Answer answer in _answers)
                {
                    if (answer.AnswerText != null)
                    {
                        answer.AnswerText.Vars["wasEnabled"] = answer.AnswerText.IsEnabled;
                        answer.AnswerText.Disable();
                    }
                }
            }

            if (_checkButton != null)
            {
                _checkButton.Vars["wasEnabled"] = _checkButton.IsEnabled;
                // Flashing is stopped before the button is disabled, so a disabled button does not
                // keep flashing behind the enlarged snapshot.
                _checkButton.StopFlashing();
                _checkButton.Disable();
            }
        }

        private void EnableQuestionAndAnswers()
        {
            // The casts require DisableQuestionAndAnswers to have run on the same objects first,
            // so that "wasEnabled" exists.
            if (_question != null && (bool)_question.Vars["wasEnabled"])
            {
                _question.Enable();
            }

            if (_answers != null)
            {
                foreach (Answer answer in _answers)
                {
                    if (answer.AnswerText != null && (bool)answer.AnswerText.Vars["wasEnabled"])
                    {
                        answer.AnswerText.Enable();
                    }
                }
            }

            if (_checkButton != null && (bool)_checkButton.Vars["wasEnabled"])
            {
                // The check button only flashes again if it was enabled before, which means an
                // answer had already been picked.
                _checkButton.StartFlashing();
                _checkButton.Enable();
            }
        }

        /// <summary>
        /// This handler is wired to the small border's Pressed event. It swaps to the big border
        /// and close button, scales the table to LARGE_SCREENSHOT_SCALEFACTOR and moves it to x
        /// 115.5, which is 132.5 pixels left of the small position at 248.
        /// </summary>
        void EnlargeScreenshot(object sender, PressEventArgs args)
        {
            _screenShot.Border.Visible = false;
            _screenShot.ClickBox.Visible = true;
            _screenShot.Scale(LARGE_SCREENSHOT_SCALEFACTOR);
            _screenShot.Location = new Point(115.5, 30);
            _screenShot.BigBorder.Visible = true;
            _screenShot.CloseButton.Visible = true;
            // The hint button's previous enabled state is saved so that ShrinkScreenshot can
            // restore it, instead of always re-enabling a button the hint state may have greyed
            // out.
            _hintButton.Vars["wasEnabled"] = _hintButton.IsEnabled;
            _hintButton.Disable();
            _screenShot.ClickBox.Enable();
            // Question and answers are locked while the large snapshot covers them.
            // DisableQuestionAndAnswers records their state under "wasEnabled" for the restore.
            DisableQuestionAndAnswers();
            // The inactivity timeout is stopped while the enlarged snapshot is open.
            // ShrinkScreenshot restarts it with 15000 ms.
            TimeOutManager.Stop();

            // The play is not awaited. AudioManager_AudioStarted makes the close button flash
            // while this clip plays.
            AudioManager.PlayInstruction(_clickHere);
        }

        /// <summary>
        /// Reverses EnlargeScreenshot. It restores the small scale and border, the hint button's
        /// saved state, the question and answers, and the timeout.
        /// </summary>
        void ShrinkScreenshot(object sender, PressEventArgs args)
        {
            _screenShot.BigBorder.Visible = false;
            _screenShot.CloseButton.Visible = false;
            _screenShot.ClickBox.Visible = false;
            _screenShot.Scale(SMALL_SCREENSHOT_SCALEFACTOR);
            _screenShot.Location = new Point(247.5, 30);
            _screenShot.Border.Visible = true;
            // The cast requires EnlargeScreenshot to have stored "wasEnabled" first. The close
            // button is only visible after an enlarge, which guarantees that order.
            if ((bool) _hintButton.Vars["wasEnabled"])
            {
                _hintButton.Enable();
            }
            _screenShot.ClickBox.Disable();
            EnableQuestionAndAnswers();
            TimeOutManager.Start(15000);

            // Any clip still playing, such as clickHere, is cut before _instruct8 is set as the
            // clip to replay.
            AudioManager.InterruptAllAudio();
            // After shrinking, the replay button replays instruct8, the clip whose start makes the
            // answer texts flash.
            AudioManager.SetLastInstruction(_instruct8);
        }

        void AnswerPressed(object sender, PressEventArgs args)
        {
            for (int i = 0; i < _answers.Length; i++)
            {
                if (_answers[i].AnswerBox == (sender as IGraphic))
                {
                    // The loop leaves _selectedAnswer as a struct copy of the pressed entry. Its
                    // IsCorrectAnswer is then read by CheckButtonPressed. If no box matches, the
                    // previous selection is kept.
                    _selectedAnswer = _answers[i];
                }
            }
            // The highlight and audio run on the stored copy. Its AnswerBox is the same sprite as
            // in the array, so the highlight shows on screen.
            _selectedAnswer.AnswerBox.Highlight();
            AudioManager.Play(_selectedAnswer.AnswerAudio);

            // Every answer press enters SELECT_ANSWER_STATE again, so choosing a different answer
            // re-enables and restarts the check button.
            StateManager.GoToState(SELECT_ANSWER_STATE);
        }

        void CheckButtonPressed(object sender, PressEventArgs args)
        {
            (sender as IButtonSprite).StopFlashing();
            // This needs AnswerPressed to have run first. The check button stays disabled until
            // SelectAnswer_State enables it, so a selection always exists when it is pressed.
            StateManager.GoToState(_selectedAnswer.IsCorrectAnswer ? CORRECT_ANSWER_STATE : INCORRECT_ANSWER_STATE);
        }

        #endregion Ask Question With Hint State

        #region Hint State
        /// <summary>
        /// Locks the question screen and replays the sign animation in yellow with the English
        /// term. It speaks the term, its translation and the hint while the sign fades, then plays
        /// instruct8 and reopens the answers. HintButton_MouseLeftButtonClick leads here after
        /// cutting any audio.
        /// </summary>
        [StateAttribute(HINT_STATE)]
        public void Hint_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Setup
                    // The hint can be opened after an answer has been chosen, so flashing and
                    // highlights are cleared and the answers are locked during the hint.
                    if (_checkButton.IsFlashing)
                    {
                        _checkButton.StopFlashing();
                    }

                    for (int i = 0; i < 3; i++)
                    {
                        _answers[i].AnswerBox.Unhighlight();
                        _answers[i].AnswerBox.Disable();
                    }

                    _question.Disable();
                    _hintButton.Disable();
                    _hintButton.Gray();
                    DisableUserInput();
                    // The sign text is changed to the English term now, while the sign is still
                    // hidden, so it already shows the term when it reappears.
                    UpdateLeoSignText(_data.EnglishTerm);

                    _leoHintSfx = InitializeAudio("leoHintSfx", AudioType.Sfx);

                    // The term audio is optional. If there is no clip for the student's L2, the
                    // spoken term is skipped in case 3.
                    if (MediaSet.Audios.ContainsKey(new AudioLookup("term", Student.L2)))
                    {
                        _termAudio = InitializeAudio("term", AudioType.Voice);
                    }

                    if (MediaSet.Audios.ContainsKey(new AudioLookup("term", Student.L1)) && Student.L1 != Language.Eng)
                    {
                        _translatedTermAudio = InitializeAudio("term", AudioType.Instruction);
                    }

                    _hintAudio = InitializeAudio("hint", AudioType.Instruction);
                    // _instruct8 is loaded here for case 7. Its start makes all three answer texts
                    // flash.
                    _instruct8 = InitializeAudio("instruct8", default(AudioType));
                    #endregion
                    break;

                // The sign animation is reused from the introduction. It is moved above the hint
                // layer, rewound, and recoloured yellow before it plays again.
                case 1:
                    #region Set Sign Z-Index.
                    _leoSignAnim.ZIndex = HINT_ZINDEX;
                    _leoSignAnim.Stop();
                    _leoSignAnim.Opacity = 1;
                    // The animation was left at its end by the introduction. It is stopped and
                    // rewound to the start so that it plays in full again.
                    _leoSignAnim.Seek(0);
                    _leoSignAnim.Effect = _yellowEffect;

                    _leoSignText.Opacity = 0;
                    #endregion
                    break;

                case 2:
                    #region Animate Leo Sign
                    _leoSignAnim.Visible = true;
                    AudioManager.Play(_leoHintSfx);
                    // After 1180 ms, the still sign and its text are forced visible while the
                    // animation keeps playing. Case 3 stops and disposes this timer.
                    _displayStillLeo = InitializeActivityTimer(1180, DisplayStillLeo);
                    // The timer starts together with the animation, so its 1180 ms count runs from
                    // the start of the sign's play.
                    _displayStillLeo.Start();
                    StateManager.WaitFor(_leoSignAnim.Play());
                    #endregion
                    break;

                case 3:
                    #region Show Text
                    _displayStillLeo.Stop();
                    _displayStillLeo.Dispose();
                    _leoSignText.Visible = true;
                    StateManager.WaitFor(_leoSignText.FadeIn(500));

                    if (_termAudio != null)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_termAudio));
                    #endregion
                    break;

                case 4:
                    #region English Term

                    if (_translatedTermAudio != null && Student.L1 != Language.Eng)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_translatedTermAudio));

                    #endregion
                    break;

                case 5:
                    #region FadeOut text, play hint

                    StateManager.WaitFor(AudioManager.PlayInstruction(_hintAudio));
                    // Both fades are started without waiting, so they run during the hint audio
                    // that the step does wait for.
                    _leoSignAnim.FadeOut(1000);
                    _leoSignText.FadeOut(1000);
                    #endregion
                    break;

                case 6:
                    #region Hide Text
                    // The sign and text are hidden after their fades, so they are not drawn at
                    // zero opacity until the correct state uses them again.
                    _leoSignAnim.Visible = false;
                    _leoSignText.Visible = false;
                    #endregion
                    break;

                case 7:
                    #region Instruct8

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8));
                    #endregion
                    break;

                case 8:
                    #region Enable Buttons

                    // The check button stays disabled after the hint, even if an answer was chosen
                    // before, so a new answer must be picked before checking.
                    _checkButton.Disable();
                    // The question and all three boxes are enabled again after the hint disabled
                    // them in case 0. The hint button stays greyed and disabled.
                    _question.Enable();
                    for (int i = 0; i < 3; i++)
                    {
                        _answers[i].AnswerBox.Enable();
                    }
                    EnableUserInput(15000);
                    #endregion
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion Hint State

        #region Ask Question Without Hint State
        /// <summary>
        /// Sets up the same snapshot screen as the hinted variant and reaches it with the same
        /// transition. It then plays only the question audio and instruct8. It ends with the
        /// question, all three answer boxes and the hint button enabled and the check button
        /// disabled, so an answer must be chosen first.
        /// </summary>
        [StateAttribute(ASK_QUESTION_WITHOUT_HINT_STATE)]
        public void AskQuestionWithoutHint_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Setup
                    foreach (TableRow row in _currentTable.Rows)
                    {
                        if (row.Column1.Icon != null)
                        {
                            row.Column1.Icon.Visible = false;
                            row.Column1.IconBorder.Visible = false;
                        }

                        if (row.Column1.EntryText != null)
                        {
                            row.Column1.EntryText.Visible = false;
                        }

                        if (row.Column2.Icon != null)
                        {
                            row.Column2.Icon.Visible = false;
                            row.Column2.IconBorder.Visible = false;
                        }

                        if (row.Column2.EntryText != null)
                        {
                            row.Column2.EntryText.Visible = false;
                        }
                    }

                    NavBar.DisableButton(NavBarButton.Legacy_Replay);
                    // This variant starts with the navigation bar hidden and input off, because it
                    // is entered from the snapshot screen by the next button.
                    NavBar.LegacyHide(false);
                    UserInput.Disable();

                    _watchQuestionBackground = InitializeGraphic("watchQuestion");
                    _screenShot.BigBorder = InitializeGraphic("questionIconBig", _screenShot.Table.Background);
                    _screenShot.Border = InitializeGraphic("questionIconBorder", _screenShot.Table.Background);
                    _screenShot.BorderHighlight = InitializeGraphic("questionIconHighlight", _screenShot.Border);
                    _screenShot.CloseButton = InitializeGraphic("close", _screenShot.BigBorder);
                    _screenShot.CloseButtonHighlight = InitializeGraphic("closeHighlight", _screenShot.CloseButton);
                    _hintButton = InitializeButtonSprite("hintButton", "hintHighlight", "hintDim");
                    // Here clickHere is loaded with default(AudioType), where the hinted variant
                    // loads it as Voice.
                    _clickHere = InitializeAudio("clickHere", default(AudioType));
                    _instruct7 = InitializeAudio("instruct7", default(AudioType));
                    _instruct8 = InitializeAudio("instruct8", default(AudioType));
                    _questionAudio = InitializeAudio("questionAudio", AudioType.Voice);
                    #endregion
                    break;

                case 1:
                    #region Set Points and Z-Indices
                    _watchQuestionBackground.Location = Point.Origin;
                    _watchQuestionBackground.ZIndex = BACKGROUND_ZINDEX;
                    _watchQuestionBackground.Visible = false;

                    _screenShot.Scale(SMALL_SCREENSHOT_SCALEFACTOR);
                    _screenShot.Location = new Point(248, 30);
                    _screenShot.ZIndex = SCREENSHOT_ZINDEX;
                    _screenShot.Visible = false;

                    _screenShot.BorderHighlight.RegPoint = new Point(-23.5, 0);
                    _screenShot.Border.HighlightSprite = _screenShot.BorderHighlight;
                    _screenShot.Border.Location = Point.Origin;
                    _screenShot.Border.RegPoint = new Point(24.45, 1.9);
                    _screenShot.Border.ZIndex = SCREENSHOT_ZINDEX + 1;
                    _screenShot.Border.Visible = false;

                    _screenShot.BigBorder.RegPoint = new Point(2.2, 3.9);
                    _screenShot.BigBorder.Location = Point.Origin;
                    _screenShot.BigBorder.ZIndex = SCREENSHOT_BORDER_ZINDEX;
                    _screenShot.BigBorder.Visible = false;

                    _screenShot.CloseButton.HighlightSprite = _screenShot.CloseButtonHighlight;
                    _screenShot.CloseButton.Visible = false;
                    _screenShot.CloseButton.Location = new Point(540, 8);
                    _screenShot.CloseButton.PressBegan += (s, e) => ((IGraphic)s).Highlight();
                    _screenShot.CloseButton.PressEnded += (s, e) => ((IGraphic)s).Unhighlight();
                    _screenShot.CloseButton.Pressed += ShrinkScreenshot;

                    _hintButton.Location = new Point(585, 108);
                    _hintButton.ZIndex = TEXT_ZINDEX;
                    _hintButton.Visible = false;
                    _hintButton.Pressed += HintButton_MouseLeftButtonClick;

                    // Enlarge Screenshot onClick
                    _screenShot.Border.Pressed += EnlargeScreenshot;
                    #endregion
                    break;

                case 2:
                    #region Screenshot Transition
                    _oldScreen = _currentTable.Background;
                    _newScreen = _watchQuestionBackground;
                    // The table background is the old screen again. Case 3 shows it once more
                    // after DoTransition has hidden it.
                    StateManager.WaitFor(StartTransition());
                    #endregion
                    break;

                case 3:
                    #region Setup Watch Screen
                    _transitionTimer.Stop();
                    _transitionTimer.Dispose();

                    _currentTable.Background.Visible = true;
                    _watchQuestionBackground.Visible = true;

                    _screenShot.Visible = true;
                    _screenShot.Border.Visible = true;
                    _hintButton.Visible = true;

                    ShowQuestion();
                    #endregion
                    break;

                case 4:
                    #region Highlight Question
                    // The question is highlighted and its audio awaited in one step, without the
                    // instructions that come first in the hinted variant.
                    _question.Highlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_questionAudio));
                    #endregion
                    break;

                case 5:
                    #region Highlight Question Text
                    HighlightWord(_question, _data.QuestionTextToHighlight, QUESTION_COLOR, true);
                    #endregion
                    break;

                case 6:
                    #region Instruct8
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8));
                    #endregion
                    break;

                case 7:
                    #region Enable Buttons
                    _hintButton.Enable();
                    _screenShot.Border.Enable();
                    _screenShot.BigBorder.Enable();
                    _screenShot.CloseButton.Enable();
                    _question.Enable();
                    _checkButton.Disable();
                    for (int i = 0; i < 3; i++)
                    {
                        _answers[i].AnswerBox.Enable();
                    }
                    EnableUserInput(15000);
                    #endregion
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion Ask Question Without Hint State

        #region Select Answer State
        [StateAttribute(SELECT_ANSWER_STATE)]
        public void SelectAnswer_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The check button is enabled after a selection. From the second selection on,
                    // it is only made to flash again.
                    _checkButton.Enable();
                    break;

                case 1:
                    // The button keeps flashing until CheckButtonPressed, the hint state, the
                    // incorrect state or DisableQuestionAndAnswers stops it.
                    _checkButton.StartFlashing();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion Select Answer State

        #region Incorrect Answer State
        /// <summary>
        /// Runs after the check finds a wrong answer. It greys the hint button, the wrong answers
        /// and the check button, plays the incorrect sound and two instructions, and reopens input.
        /// From then on only the correct box can be pressed.
        /// </summary>
        [StateAttribute(INCORRECT_ANSWER_STATE)]
        public void IncorrectAnswer_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region Setup
                    DisableUserInput();
                    // The hint is not offered after a wrong answer, so the hint button is disabled
                    // and greyed for good.
                    _hintButton.Disable();
                    _hintButton.Gray();
                    _instruct9 = InitializeAudio("instruct9", AudioType.Instruction);
                    _instruct1_7 = InitializeAudio("instruct1_7", default(AudioType));
                    _incorrectSfx = InitializeAudio("incorrectSfx", AudioType.Sfx);

                    // The wrong answers are greyed and disabled, and only the correct box stays
                    // pressable.
                    for (int i = 0; i < 3; i++)
                    {
                        if (_answers[i].IsCorrectAnswer)
                        {
                            // The correct box is rewired so that pressing it skips the check
                            // button and goes straight to the correct-answer state. The handler is
                            // removed first so that a press does not also run AnswerPressed and
                            // jump to SELECT_ANSWER_STATE.
                            _answers[i].AnswerBox.Pressed -= AnswerPressed;
                            _answers[i].AnswerBox.Pressed += ForcedAnswerPressed;
                        }
                        else
                        {
                            _answers[i].AnswerBox.Unhighlight();
                            _answers[i].AnswerBox.Gray();
                            _answers[i].AnswerBox.Disable();
                        }
                    }

                    _checkButton.StopFlashing();
                    _checkButton.Disable();
                    // The check button is no longer needed, because the correct box now leads
                    // straight to CORRECT_ANSWER_STATE.
                    _checkButton.Gray();
                    #endregion
                    break;

                case 1:
                    #region Sfx
                    StateManager.WaitFor(AudioManager.Play(_incorrectSfx));
                    #endregion
                    break;

                case 2:
                    #region Instruct9
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9));
                    #endregion
                    break;

                case 3:
                    #region Instruct1_7
                    // While instruct1_7 plays, the correct answer's box flashes through
                    // AudioManager_AudioStarted, which shows the student which box to press.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1_7));
                    #endregion
                    break;

                case 4:
                    #region Repeat
                    // Input opens with a 15000 ms timeout. Only the correct box responds, through
                    // ForcedAnswerPressed.
                    EnableUserInput(15000);
                    #endregion
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This handler is only wired to the correct answer's box, and only after a wrong answer.
        /// It highlights the box and moves on directly.
        /// </summary>
        private void ForcedAnswerPressed(object sender, PressEventArgs args)
        {
            (sender as IGraphic).Highlight();
            StateManager.GoToState(CORRECT_ANSWER_STATE);
        }
        #endregion Incorrect Answer State

        #region Correct Answer State
        /// <summary>
        /// Sets up the review sprites and plays the correct sound and the yellow sign with a random
        /// cheer. It transitions from the question screen to the review screen and animates each
        /// word by growing, shrinking and moving it to its slot. It then shows the review items one
        /// at a time with highlighted text before instruct11 and the finale. Two loops use
        /// GoToInteraction: steps 9 to 14 over words and steps 20 to 22 over review items.
        /// </summary>
        [StateAttribute(CORRECT_ANSWER_STATE)]
        public void CorrectAnswer_State()
        {

            switch (StateManager.Interaction)
            {
                case 0:
                    #region Setup
                    DisableUserInput();

                    _numToReview = _data.NumberOfReviewItemsToDisplay;
                    _numToAnimate = _data.NumberOfWordsToAnimate;

                    _boxGraphic = InitializeGraphic("animBox");
                    _watchReviewBackground = InitializeGraphic("watchReview");
                    _leoReview = InitializeGraphic("reviewGraphic");
                    // Arrays are sized from the dataset. The position tables hold 4 review slots,
                    // so NumberOfReviewItemsToDisplay must not exceed 4.
                    _reviewIconBorders = new IGraphic[_numToReview];
                    _reviewIcons = new IGraphic[_numToReview];

                    for (int i = 0; i < _numToReview; i++)
                    {
                        _reviewIconBorders[i] = InitializeGraphic("reviewIconBorder");
                        // Review icons are loaded by 1-based number, such as reviewTextIcon1 for
                        // index 0. The review audios below use the same numbering.
                        _reviewIcons[i] = InitializeGraphic("reviewTextIcon" + (i + 1));
                    }

                    _instruct10 = InitializeAudio("instruct10", AudioType.Voice);
                    _instruct11 = InitializeAudio("instruct11", default(AudioType));
                    _correctSfx = InitializeAudio("correctSfx", AudioType.Sfx);
                    // review1 is optional. Case 6 skips it when no clip exists for the student's
                    // L1.
                    if(MediaSet.Audios.ContainsKey(new AudioLookup("review1",Student.L1)))
                        _reviewAudio1 = InitializeAudio("review1", AudioType.Instruction);
                    if (MediaSet.Audios.ContainsKey(new AudioLookup("review1b", Student.L1)) && Student.L1 != Language.Eng)
                        _reviewAudio1b = InitializeAudio("review1b", AudioType.Instruction);
                    _reviewAudio2 = InitializeAudio("review2", AudioType.Instruction);
                    _wordsToAnimateAudios = new IAudio[_numToAnimate];
                    _reviewTextAudios = new IAudio[_numToReview];

                    for (int i = 0; i < _numToAnimate; i++)
                    {
                        // Word clips word1, word2 and so on match TextToAnimate by index. The
                        // dataset must hold at least NumberOfWordsToAnimate texts.
                        _wordsToAnimateAudios[i] = InitializeAudio("word" + (i + 1), AudioType.Voice);
                    }

                    for (int i = 0; i < _numToReview; i++)
                    {
                        _reviewTextAudios[i] = InitializeAudio("reviewTextAudio" + (i + 1), AudioType.Voice);
                    }
                    #endregion
                    break;

                case 1:
                    #region Sprites
                    // The sign is reset for its third use. It moves to the feedback layer, becomes
                    // opaque but hidden, and is rewound so that case 3 plays it from the start.
                    _leoSignAnim.Effect = _yellowEffect;
                    _leoSignAnim.ZIndex = FEEDBACK_ZINDEX;
                    _leoSignAnim.Opacity = 1;
                    _leoSignAnim.Visible = false;
                    _leoSignAnim.Seek(0);

                    // One of the feedback strings is chosen at random. Random is assumed to return
                    // an index below the given length.
                    UpdateLeoSignText(_leoFeedbackStrings[Random(_leoFeedbackStrings.Length)]);
                    _leoSignText.Visible = true;
                    _leoSignText.Opacity = 0;

                    _boxGraphic.Location = Point.Origin;
                    _boxGraphic.ZIndex = ANSWER_BOX_ZINDEX;
                    _boxGraphic.Visible = false;

                    _watchReviewBackground.Location = Point.Origin;
                    _watchReviewBackground.ZIndex = BACKGROUND_ZINDEX;
                    _watchReviewBackground.Visible = false;

                    _leoReview.Location = new Point(23, 145);
                    // The review graphic sits one layer above the review background. It fades out
                    // before the first word animates, or at step 19 when there are no words.
                    _leoReview.ZIndex = BACKGROUND_ZINDEX + 1;
                    _leoReview.Visible = false;

                    for (int i = 0; i < _numToReview; i++)
                    {
                        _reviewIconBorders[i].Location = REVIEW_ICON_BORDER_POINTS[i];
                        _reviewIconBorders[i].ZIndex = ICON_BG_ZINDEX;
                        _reviewIconBorders[i].Visible = false;
                        _reviewIcons[i].Resize(75, 75); //Temporary fix for graphic size.
                        _reviewIcons[i].Location = REVIEW_ICON_POINTS[i];
                        _reviewIcons[i].ZIndex = ICON_ZINDEX;
                        _reviewIcons[i].Visible = false;
                    }

                    _textToAnimate = new IText[_numToAnimate]; //Set up review text
                    for (int i = 0; i < _numToAnimate; i++)
                    {
                        _textToAnimate[i] = InitializeText(_data.TextToAnimate[i], 30);
                        _textToAnimate[i].FontFamily = FontFamily.Helvetica;
                        _textToAnimate[i].ZIndex = TEXT_ZINDEX;
                        // The text is centred on TEXT_TO_ANIMATE_POINT by subtracting half its
                        // size. Example: a 100×40 text is placed at (345.5, 264.5).
                        _textToAnimate[i].Location = new Point(TEXT_TO_ANIMATE_POINT.X - (_textToAnimate[i].Width / 2),
                                                               TEXT_TO_ANIMATE_POINT.Y - (_textToAnimate[i].Height / 2));
                        _textToAnimate[i].Visible = false;
                    }

                    _textToReview = new IText[_numToReview];
                    _highlightTextToReview = new string[_numToReview];
                    for (int i = 0; i < _numToReview; i++)
                    {
                        // ReviewItems must hold at least _numToReview entries. The highlight
                        // strings are copied into their own array so that step 21 can index them
                        // alongside the texts.
                        _textToReview[i] = InitializeText(_data.ReviewItems[i].ReviewText, 30);
                        _textToReview[i].FontFamily = FontFamily.Helvetica;
                        _textToReview[i].Width = 400;
                        _textToReview[i].Height = 100;
                        _textToReview[i].VerticalContentAlignment = VerticalContentAlignment.Center;
                        _textToReview[i].ZIndex = TEXT_ZINDEX;
                        _textToReview[i].Location = REVIEW_TEXT_POINTS[i];
                        _textToReview[i].Visible = false;
                        _highlightTextToReview[i] = _data.ReviewItems[i].TextToHighlight;
                    }
                    #endregion
                    break;

                case 2:
                    #region Correct Sfx
                    StateManager.WaitFor(AudioManager.Play(_correctSfx));
                    #endregion
                    break;

                case 3:
                    #region Animate Leo Sign
                    _leoSignAnim.Visible = true;
                    StateManager.WaitFor(_leoSignAnim.Play());
                    // The sound effect starts with the animation. The step waits for the animation
                    // only.
                    AudioManager.Play(_signSfx);

                    #endregion
                    break;

                case 4:
                    #region Show Text

                    StateManager.WaitFor(_leoSignText.FadeIn(500));
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10));

                    #endregion
                    break;

                case 5:
                    #region Setup Review Background

                    _leoSignAnim.Visible = false;
                    _leoSignText.Visible = false;
                    // Every question-screen sprite is hidden before the flare, because
                    // DoTransition only swaps the two backgrounds.
                    _question.Visible = false;
                    for (int i = 0; i < 3; i++)
                    {
                        _answers[i].AnswerBox.Visible = false;
                        _answers[i].AnswerText.Visible = false;
                    }
                    _checkButton.Visible = false;
                    _screenShot.Visible = false;
                    _screenShot.Border.Visible = false;
                    _hintButton.Visible = false;

                    _oldScreen = _watchQuestionBackground;
                    _newScreen = _watchReviewBackground;
                    StateManager.WaitFor(StartTransition());
                    #endregion
                    break;

                case 6:
                    #region Animation Setup
                    _transitionTimer.Stop();
                    _transitionTimer.Dispose();
                    _watchReviewBackground.Visible = true;
                    _leoReview.Visible = true;
                    // review1 plays when a clip exists for the student's L1. Otherwise this step
                    // passes without a wait.
                    if (_reviewAudio1 != null)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_reviewAudio1));
                    }
                    #endregion
                    break;

                case 7:
                    #region Animation Variables
                    _numReviewing = 0;
                    _numAnimating = 0;
                    // With no words to animate, interactions 8 to 14 are skipped and the flow
                    // jumps to the 1b audio.
                    if (_data.NumberOfWordsToAnimate == 0)
                    {
                        StateManager.GoToInteraction(NO_ANIM_INTERACTION);
                    }
                    #endregion
                    break;

                #region Setup for Loop
                case 8:
                    // A fade is only started if the review graphic is still fully opaque. From the
                    // second loop pass on, the graphic is already faded and this step passes
                    // straight through.
                    if (_leoReview.Opacity == 1)
                    {
                        StateManager.WaitFor(_leoReview.FadeOut(1000));
                    }
                    break;

                case 9:
                    _boxGraphic.Visible = true;
                    // _numAnimating indexes both the text and its clip. The box graphic becomes
                    // visible on the first pass and stays visible until step 18.
                    _textToAnimate[_numAnimating].Visible = true;
                    // The word audio is not awaited, so it plays during the scale and move steps.
                    // Interaction 13 then holds the loop until the audio ends.
                    AudioManager.PlayInstruction(_wordsToAnimateAudios[_numAnimating]);
                    break;

                #region Animation Part 1
                case 10:
                    // The word grows to twice its size over 500 ms, and the next step returns it
                    // to 1. After the move in step 12 it stays at its slot in MOVE_TO_POINTS.
                    StateManager.WaitFor(_textToAnimate[_numAnimating].ScaleTo(2, 500));
                    break;
                #endregion

                #region Animation Part 2
                case 11:
                    StateManager.WaitFor(_textToAnimate[_numAnimating].ScaleTo(1, 500));
                    break;
                #endregion

                #region Animation part 3
                case 12:
                    // Each word moves to its own slot in MOVE_TO_POINTS, which has 6 entries.
                    // NumberOfWordsToAnimate must therefore not exceed 6.
                    StateManager.WaitFor(_textToAnimate[_numAnimating].MoveTo(MOVE_TO_POINTS[_numAnimating], 1000));
                    break;
                #endregion

                #region Loop
                case 13:
                    // RepeatInteraction polls here until the word audio started in step 9 has
                    // finished. This stops the next word's audio from cutting it off.
                    if (!AudioManager.IsFinished)
                    {
                        StateManager.RepeatInteraction();
                    }
                    break;

                case 14:
                    // The index moves to the next word and the flow loops back to step 9
                    // (MORE_ANIM_INTERACTION). After the last word it falls through to 15.
                    _numAnimating += 1;
                    // Example: with two words, the first pass raises the index to 1 and jumps to
                    // 9. The second pass raises it to 2, which is not below 2, so the flow
                    // continues to 15.
                    if (_numAnimating < _numToAnimate)
                    {
                        StateManager.GoToInteraction(MORE_ANIM_INTERACTION);
                    }
                    break;
                #endregion
                #endregion
                case 15:
                    #region Audio 1b

                    if (_reviewAudio1b != null)
                        StateManager.WaitFor(AudioManager.Play(_reviewAudio1b));

                    #endregion
                    break;

                // This default is placed among the cases, but a C# switch matches by value, so its
                // position does not change which interaction reaches it.
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 16:
                    #region Delay

                    // A one-second pause separates the 1b audio from review2.
                    StateManager.WaitFor(Delay(1000));

                    #endregion
                    break;

                case 17:
                    #region Audio 2

                    StateManager.WaitFor(AudioManager.PlayInstruction(_reviewAudio2));

                    #endregion
                    break;

                case 18:
                    #region Hide boxes and text

                    _boxGraphic.Visible = false;
                    // The box and every animated word are hidden before the review items appear.
                    for (int i = 0; i < _numToAnimate; i++)
                    {
                        _textToAnimate[i].Visible = false;
                    }
                    #endregion
                    break;

                case 19:
                    #region Loop Setup
                    // When words were animated, step 8 has already faded the graphic, so no fade
                    // starts here. When there were no words, steps 8 to 14 were skipped, the
                    // opacity is still 1, and this fade is the one that runs.
                    if (_leoReview.Opacity == 1)
                    {
                        StateManager.WaitFor(_leoReview.FadeOut(1000));
                    }
                    break;
                #endregion

                case 20:
                    // This guard matters on the first pass. Later passes only arrive from step 22
                    // with items left, so they always pass it.
                    if (_numReviewing >= _numToReview)
                    {
                        StateManager.GoToInteraction(23);
                        break;
                    }
                    _textToReview[_numReviewing].Visible = true;
                    _reviewIcons[_numReviewing].Visible = true;
                    _reviewIconBorders[_numReviewing].Visible = true;
                    break;

                #region Loop
                case 21:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_reviewTextAudios[_numReviewing]));
                    HighlightWord(_textToReview[_numReviewing], _highlightTextToReview[_numReviewing], REVIEW_COLOR);
                    // The index is advanced after the highlight, so step 22 compares the count of
                    // items already shown.
                    _numReviewing++;
                    break;

                case 22:
                    // The flow returns to step 20 (MORE_REVIEW_INTERACTION) for each remaining
                    // item. When the count is 0, step 20 skips the review items entirely.
                    if (_numReviewing < _numToReview)
                    {
                        StateManager.GoToInteraction(MORE_REVIEW_INTERACTION);
                    }
                    break;
                #endregion

                case 23:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11));
                    break;

                case 24:
                    // The correct state's sprites stay on screen here. Finale_State hides them in
                    // its case 0.
                    StateManager.GoToState(FINALE_STATE);
                    break;
            }
        }
        #endregion Correct Answer State

        #region Finale State
        /// <summary>
        /// Hides the review sprites and dims the stage with a black rectangle. It then shows the
        /// navigation bar with Next enabled, plays instruct12 and waits for input with a 15000 ms
        /// timeout.
        /// </summary>
        [StateAttribute(FINALE_STATE)]
        public void Finale_State()
        {
            switch (StateManager.Interaction)
            {
                #region Setup

                // The review sprites from the correct-answer state are hidden here, before the
                // screen is dimmed.
                case 0:
                    //Hide sprites that were used in correct state
                    _leoReview.Visible = false;
                    for (int i = 0; i < _numToReview; i++)
                    {
                        _reviewIconBorders[i].Visible = false;
                        _reviewIcons[i].Visible = false;
                    }
                    for (int i = 0; i < _numToReview; i++)
                    {
                        _textToReview[i].Visible = false;
                    }

                    DisableUserInput();

                    // The rectangle covers the full 800×600 stage on the transition layer, so it
                    // dims everything beneath it.
                    _dimRectangle = InitializeRectangleSprite(new Rect(0, 0, 800, 600));
                    _dimRectangle.SetColor(new Color (0, 0, 0));
                    _dimRectangle.Opacity = 0;
                    _dimRectangle.ZIndex = TRANSITION_ZINDEX;
                    _instruct12 = InitializeAudio("instruct12", default(AudioType));
                    _screenDimSfx = InitializeAudio("screenDimSfx", AudioType.Sfx);
                    #endregion
                    break;

                #region Dim Screen
                case 1:
                    // This fades to 50% black over 1500 ms.
                    StateManager.WaitFor(_dimRectangle.FadeTo(1500, 0.5f));
                    // The dimming sound starts once the fade has been queued. The step waits for
                    // the fade.
                    AudioManager.Play(_screenDimSfx);
                    break;
                #endregion

                case 2:
                    // Next is enabled for the student to leave the activity. The start of
                    // instruct12 makes it flash.
                    NavBar.EnableButton(NavBarButton.Legacy_Next, false);
                    NavBar.LegacyShow(false, false);
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct12));
                    break;

                case 4:
                    UserInput.Enable();
                    TimeOutManager.Start(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion Finale State

        #region Misc Methods
        private WaitEvent[] StartTransition()
        {
            // The timer fires DoTransition at 3000 ms, while the lens flare is at full brightness.
            // That swap needs _oldScreen and _newScreen to be set before this call.
            _transitionTimer = InitializeActivityTimer(3000, DoTransition);
            _transitionTimer.Start();
            // The flare particles start together with the timer, so the swap at 3000 ms happens at
            // a fixed point in the effect's play.
            _transition.Play();

            AudioWaitEvent wait = AudioManager.Play(_transitionSfx);
            // The caller waits for both the sound effect and a 3000 ms delay, so the next step
            // never starts before the screen swap. Every caller stops and disposes
            // _transitionTimer in the following interaction.
            return new WaitEvent[] { wait, Delay(3000) };
        }

        /// <summary>
        /// This is the transition timer's callback. It only swaps visibility of the two screens, so
        /// the calling state must show or hide any other sprite itself.
        /// </summary>
        public void DoTransition(object sender, ActivityTimerEventArgs e)
        {
            _oldScreen.Visible = false;
            _newScreen.Visible = true;
        }

        /// <summary>
        /// This is the callback of the hint state's 1180 ms timer. It forces the sign and its text
        /// visible during the animation.
        /// </summary>
        private void DisplayStillLeo(object sender, ActivityTimerEventArgs e)
        {
            _leoSignAnim.Visible = true;
            _leoSignText.Visible = true;
        }

        /// <summary>
        /// All audio is cut before the state change, so no instruction from the question screen
        /// plays over the hint.
        /// </summary>
        private void HintButton_MouseLeftButtonClick(object sender, PressEventArgs e)
        {
            AudioManager.InterruptAllAudio();
            StateManager.GoToState(HINT_STATE);
        }

        /// <summary>
        /// These cases map an instruction clip's name to the control it points at. The matching
        /// Stopped case below must undo each one.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Matching is by clip name, so a clip whose name changes no longer flashes its
            // control. "instruct6" and "hint" both flash the small snapshot border. "instruct1_7"
            // flashes only the box whose IsCorrectAnswer is true, wherever the shuffle placed it.
            switch (e.AudioRecord.Name)
            {
                case "instruct3":
                case "instruct4":
                    NavBar.StartFlashing(NavBarButton.Legacy_Replay);
                    break;

                case "instruct5":
                    _hintButton.StartFlashing();
                    break;

                case "instruct6":
                    _screenShot.Border.StartFlashing();
                    break;

                // _answers must already exist here. instruct8 only plays after ShowQuestion has
                // run.
                case "instruct8":
                    for (int i = 0; i < 3; i++)
                    {
                        _answers[i].AnswerText.StartFlashing();
                    }
                    break;
                case "instruct1_7":
                    for (int i = 0; i < 3; i++)
                    {
                        if (_answers[i].IsCorrectAnswer)
                        {
                            _answers[i].AnswerBox.StartFlashing();
                        }
                    }
                    break;
                case "instruct12":
                    NavBar.StartFlashing(NavBarButton.Legacy_Next);
                    break;
                case "hint":
                    _screenShot.Border.StartFlashing();
                    break;
                case "clickHere":
                    _screenShot.CloseButton.StartFlashing();
                    break;
            }
        }

        /// <summary>
        /// Each case stops the flashing that the same name started in AudioManager_AudioStarted, so
        /// a control never keeps flashing after its clip ends.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "instruct3":
                case "instruct4":
                    NavBar.StopFlashing(NavBarButton.Legacy_Replay);
                    break;

                case "instruct5":
                    _hintButton.StopFlashing();
                    break;

                case "instruct6":
                    _screenShot.Border.StopFlashing();
                    break;
                case "instruct8":
                    for (int i = 0; i < 3; i++)
                    {
                        _answers[i].AnswerText.StopFlashing();
                    }
                    break;
                case "instruct1_7":
                    for (int i = 0; i < 3; i++)
                    {
                        if (_answers[i].IsCorrectAnswer)
                        {
                            _answers[i].AnswerBox.StopFlashing();
                        }
                    }
                    break;
                case "instruct12":
                    NavBar.StopFlashing(NavBarButton.Legacy_Next);
                    break;
                case "hint":
                    _screenShot.Border.StopFlashing();
                    break;
                case "clickHere":
                    _screenShot.CloseButton.StopFlashing();
                    break;
            }
        }

        public override void OnMoveOnButton()
        {
            // The next button is skipped forward only from these two states. Skipping from the
            // snapshot goes to the question variant without the spoken introduction.
            if (StateManager.State == BACKGROUND_KNOWLEDGE_STATE)
                StateManager.GoToState(TABLE_STATE);
            if (StateManager.State == SCREENSHOT_STATE)
                StateManager.GoToState(ASK_QUESTION_WITHOUT_HINT_STATE);
            // The base handler runs after the state change in both cases, and in every other state
            // it runs alone.
            base.OnMoveOnButton();
        }

        private void UpdateLeoSignText(string signText)
        {
            // Rotation is reset before resizing, so width measurements are taken on unrotated
            // text. The -23° tilt is reapplied at the end on each call.
            _leoSignText.Rotation = 0;
            _leoSignText.FontSize = 30;
            _leoSignText.SetText(signText);

            // Fit text in height
            _leoSignText.FitTextToHeight(_leoSignText.Height);

            // Make sure text doesn't overflow the width at this font size
            while (_leoSignText.NaturalWidth > _leoSignText.Width && _leoSignText.FontSize >= 16)
            {
                // Starting from any size of 16 or more, the loop stops at the first fitting size
                // or at 14 or 15. Example: a text still too wide at 16 points steps to 14 and
                // stops there, because 14 is below 16.
                _leoSignText.FontSize = _leoSignText.FontSize - 2;
            }
            _leoSignText.Rotate(-23, true, Axis.Z);
        }

        private void HighlightWord(IText textToHighlight, string stringToHighlight, Color colorToHighlight, bool wholeWordOnly = false, int instance = 1)
        {
            // Earlier highlights are cleared first, so the method can be called again on the same
            // text (as the question's PressEnded does) without stacking highlights.
            textToHighlight.Unhighlight();
            textToHighlight.SetHighlightColor(colorToHighlight);

            string[] highlights;

            // stringToHighlight must not be null, since Contains is called on it. A ";" without a
            // following space leaves the string whole. Example: "past;future" is searched as one
            // piece.
            if (stringToHighlight.Contains(";"))
            {
                // Several highlights are listed in one string separated by "; " (semicolon then a
                // space). Example: "past; future" highlights "past" and then "future". Empty
                // pieces are dropped.
                highlights = stringToHighlight.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                highlights = new[] { stringToHighlight };
            }

            foreach (var word in highlights)
            {
                // For this branch only, the word "you" is matched at its second occurrence as a
                // whole word. Every other word uses the instance passed in.
                if (DataSet == NO_ANIM_INTERACTION && word == "you")
                    textToHighlight.HighlightText(word, 2, wholeWordOnly:true);
                else
                    textToHighlight.HighlightText(word, instance, wholeWordOnly: wholeWordOnly);
            }
        }
        #endregion
        #region Vars
        /// <summary>
        /// Wraps the shared Table so the question states can show, move, layer and scale the whole
        /// table in one call. It adds the click box and the border and close sprites, which callers
        /// show and hide separately, because Visible does not touch them.
        /// </summary>
        protected class Screenshot
        {
            /// <summary>
            /// A full-stage rectangle, 800×600, that is only visible and enabled while the snapshot
            /// is enlarged.
            /// </summary>
            public IRectangleSprite ClickBox { get; set; }

            #region Look

            public IGraphic BigBorder { get; set; }
            public IGraphic Border { get; set; }
            public IGraphic BorderHighlight { get; set; }
            public IGraphic CloseButton { get; set; }
            public IGraphic CloseButtonHighlight { get; set; }

            #endregion Look

            #region Logic

            public Table Table { get; set; }

            /// <summary>
            /// The current absolute scale. Scale needs the old value to compute the ratio for
            /// positions.
            /// </summary>
            public double ScaleFactor { get; set; }

            public int ZIndex
            {
                get
                {
                    // The screenshot has no sprite of its own. Its z-order, visibility and
                    // location all go through the table background, which parents the icon borders
                    // and texts.
                    return Table.Background.ZIndex;
                }
                set
                {
                    Table.Background.ZIndex = value;
                    // The click box sits one layer below the table background, so presses on the
                    // table still reach the screenshot's own sprites.
                    ClickBox.ZIndex = value - 1;
                }
            }

            public bool Visible
            {
                get
                {
                    return Table.Background.Visible;
                }
                set
                {
                    // Setting visibility must reach each row's icons and texts as well as the
                    // background. Entries that were never created stay null and are skipped.
                    ClickBox.Visible = value;
                    Table.Background.Visible = value;
                    foreach (TableRow row in Table.Rows)
                    {
                        if (row.Column1.Icon != null)
                        {
                            row.Column1.Icon.Visible = value;
                            row.Column1.IconBorder.Visible = value;
                        }

                        if (row.Column1.EntryText != null)
                        {
                            row.Column1.EntryText.Visible = value;
                        }

                        if (row.Column2.Icon != null)
                        {
                            row.Column2.Icon.Visible = value;
                            row.Column2.IconBorder.Visible = value;
                        }

                        if (row.Column2.EntryText != null)
                        {
                            row.Column2.EntryText.Visible = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Only the background moves. Children created with the background as parent keep their
            /// relative offsets.
            /// </summary>
            public Point Location
            {
                get
                {
                    return Table.Background.Location;
                }
                set
                {
                    Table.Background.Location = value;
                }
            }

            #endregion

            /// <summary>
            /// Example: the first call with 0.382 stores 0.382 and scales the table by 0.382 with
            /// positions multiplied by 0.382 / 1. A later call with 0.712 multiplies positions by
            /// 0.712 / 0.382.
            /// </summary>
            public void Scale(double newScaleFactor)
            {
                // ScaleFactor starts at 1 (set in Screenshot_State), so the first Scale call
                // divides by 1.
                double oldScalar = ScaleFactor;
                ScaleFactor = newScaleFactor;
                if (oldScalar != newScaleFactor)
                {
                    // Table.Scale divides by the old factor, so the scale is only applied when the
                    // factor changes. This also prevents a needless resize when the same factor is
                    // requested twice.
                    Table.Scale(newScaleFactor, oldScalar);
                }
            }
        }

        /// <summary>
        /// Holds the background and the rows. The background is the parent of every cell sprite
        /// created in TABLE_STATE, and scaling walks both.
        /// </summary>
        protected class Table
        {
            public IGraphic Background { get; set; }
            public List<TableRow> Rows { get; set; }

            public void Scale(double scalar, double oldScalar)
            {
                // Resize takes the absolute factor, while positions use the ratio. The false
                // argument is passed the same way for every child.
                Background.Resize(scalar, false);
                // Positions are rescaled by the ratio of the new factor to the old one rather than
                // by the absolute factor, because the stored locations are already at the old
                // scale. Example: going from 0.382 to 0.712 multiplies each coordinate by about
                // 1.864.
                Background.Location = Background.Location.Scale(scalar / oldScalar);

                foreach (TableRow row in Rows)
                {
                    row.Scale(scalar, oldScalar);
                }
            }
        }

        /// <summary>
        /// TABLE_STATE always creates both entries of a row, even for empty cells, so Scale and the
        /// visibility loops can reach Column1 and Column2 without null checks.
        /// </summary>
        protected class TableRow
        {
            public TableEntry Column1 { get; set; }
            public TableEntry Column2 { get; set; }

            public void Scale(double scalar, double oldScalar)
            {
                Column1.Scale(scalar, oldScalar);
                Column2.Scale(scalar, oldScalar);
            }
        }

        /// <summary>
        /// A field stays null when the dataset leaves that part of the cell empty. Scale and the
        /// Screenshot's Visible setter both check for null before touching it.
        /// </summary>
        protected class TableEntry
        {
            public IText EntryText { get; set; }
            public IGraphic Icon { get; set; }
            public IGraphic IconBorder { get; set; }
            public IAudio IAudio { get; set; }

            public void Scale(double scalar, double oldScalar)
            {
                if (EntryText != null)
                {
                    // Text is scaled through its Scale property with the absolute factor, not
                    // through Resize. At 0.382 an entry draws at about 0.382 of its full size.
                    EntryText.Scale = scalar;
                    EntryText.Location = EntryText.Location.Scale(scalar / oldScalar);
                }

                if (Icon != null)
                {
                    // Icons are drawn at 0.75 of the border's factor, so an icon stays inside its
                    // border at any scale. Example: at 0.712 the icon is resized by 0.534 and the
                    // border by 0.712.
                    Icon.Resize(scalar * 0.75, false);
                    Icon.Location = Icon.Location.Scale(scalar / oldScalar);
                    // IconBorder is only touched when Icon is set. The table setup always creates
                    // both together, so a row never has one without the other.
                    IconBorder.Resize(scalar, false);
                    IconBorder.Location = IconBorder.Location.Scale(scalar / oldScalar);
                }
            }
        }

        /// <summary>
        /// Answer is a struct, so every copy taken from _answers (such as _selectedAnswer, or a
        /// foreach variable) is a separate value. Changes to a copy's own fields do not reach the
        /// array. Changes made through the sprite references it holds are still shared, because
        /// those references point to the same objects.
        /// </summary>
        protected struct Answer
        {
            public IGraphic AnswerBox { get; set; }
            public IGraphic AnswerBoxHighlight { get; set; }
            public IText AnswerText { get; set; }
            public IAudio AnswerAudio { get; set; }
            /// <summary>
            /// This is set in ShowQuestion before the shuffle and moves with the struct, so it
            /// stays true for the correct answer in whichever slot it lands.
            /// </summary>
            public bool IsCorrectAnswer { get; set; }
        }
        #endregion
        #region Test-only code

        /// <summary>
        /// These protected read-only properties return the live fields, so any change made through
        /// them reaches the activity's own sprites and array.
        /// </summary>
        protected Screenshot test_screenShot
        {
            get
            {
                return _screenShot;
            }
        }

        protected IButtonSprite test_hintButton
        {
            get
            {
                return _hintButton;
            }
        }

        protected IButtonSprite test_checkButton
        {
            get
            {
                return _checkButton;
            }
        }

        protected Answer[] test_answers
        {
            get
            {
                return _answers;
            }
        }

        protected IText test_question
        {
            get
            {
                return _question;
            }
        }

        #endregion
    }
}
