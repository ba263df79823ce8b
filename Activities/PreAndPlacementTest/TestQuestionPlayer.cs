/*
 * Runs one question screen of a placement or pre test, as an abstract base that subclasses extend
 * with their own option layout. Initialize loads the question, option and feedback audio, the
 * check button, and the optional progress bar and unit-test icon or speaker, and returns wait
 * events for all of them; SetUp then places these and starts the question in TestResults. Answer
 * presses highlight options and enable the check button. QuestionAnswered records the picks. In
 * pretest-like modes it then plays reward or corrective audio before raising Answered; otherwise
 * it raises Answered at once. Initialize must run before SetUp, and Dispose unhooks handlers
 * before disposing sprites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.UI;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
    /// <summary>
    /// Subclasses must fill Options with the answer sprites, because the press handlers,
    /// FlashCorrectAndDisableWrong, ForceAnswer and Dispose all read that list and the Vars that
    /// SetSpriteProperties stores on each sprite.
    /// </summary>
    internal abstract class TestQuestionPlayer : IDisposable
    {
        #region Things

        // The activity screen is 800 by 600.
        protected const int Width = 800;
        protected const int Height = 600;

        protected const int LetterFontSize = 95;
        protected const int OptionFontSize = 32;
        protected const int QuestionFontSize = 24;

        /// <summary>
        /// Drawing layers: background below the boxes, and boxes below option content and the check
        /// button, which SetUp and SetSpriteProperties put on ContentZIndex.
        /// </summary>
        protected const int BackgroundZIndex = -1;
        protected const int BoxZIndex = 1;
        protected const int ContentZIndex = 2;

        /// <summary>
        /// FrameDropShadowX and FrameDropShadowY are taken off a frame's size in
        /// GetIconPointInFrame, so that icons are centred on the visible frame and not on its
        /// shadow.
        /// </summary>
        protected const int FrameGraphicSize = 150;
        protected const int FrameDropShadowX = 7;
        protected const int FrameDropShadowY = 8;

        /// <summary>
        /// Inset used when options are placed inside frames, and negated to place the frame around
        /// the unit-test icon.
        /// </summary>
        protected const int WhiteBoxMargin = 15;

        /// <summary>
        /// Colors are red, green, blue, alpha; an alpha of 204 gives the boxes 80% opacity.
        /// </summary>
        protected readonly Color BoxBackgoundColor = new Color(255, 255, 255, 204);
        protected readonly Color HighlightBoxBackgoundColor = new Color(255, 255, 128, 204);
        protected readonly Color RegularColor = new Color(0, 0, 0, 255);
        protected readonly Color HighlightColor = new Color(0, 192, 255, 255);
        protected readonly Color DimColor = new Color(0, 0, 0, 103); //40%

        protected IFactory Factory;
        protected IMediaSet MediaSet;
        protected IAudioManager AudioManager;
        protected IRandomFactory RandomFactory;
        protected TestType TestType;
        protected INavBar NavBar;

        protected IRectangleSprite Background;

        protected IGraphic UnitTestBackground;

        /// <summary>
        /// Set only for PPT and PPTRetake; its keys NumOfSeparators and NumOfAnsweredQuestions
        /// drive the bar, and null means no progress bar is built.
        /// </summary>
        protected Dictionary<string, int> ProgressBarDict;
        private IGraphic _progressBarBase;
        private IGraphic _progressBar;
        private List<IGraphic> _progressBarSeparators;

        protected List<IGraphic> UnitTestFrames;
        protected List<IGraphic> UnitTestFramesHi;

        protected IGraphic UnitTestFrame;
        protected IGraphic UnitTestIcon;
        protected IButtonSprite UnitTestSpeaker;
        /// <summary>
        /// Read by Initialize and SetUp to decide which unit-test graphics are created, laid out
        /// and waited on; the icon layout also creates and places the speaker.
        /// </summary>
        protected bool SetUpUnitTestIcon;
        protected bool SetUpUnitTestSpeaker;

        protected readonly LocationManager LocationManager;

        protected List<ISprite> Options;
        public List<ISprite> test_Options { get { return Options; } }
        protected TestResultsManager TestResults;
        protected bool ShouldRecordResults;
        /// <summary>
        /// Chooses the press handler in SetSpriteProperties and whether picks are recorded as one
        /// multi pick or as single picks.
        /// </summary>
        protected bool AllowsMultipleCorrects;

        protected IButtonSprite CheckButton; public IButtonSprite test_CheckButton { get { return CheckButton; } }
        /// <summary>
        /// Created in SetUp and started on the first selection, so the check button starts flashing
        /// after 5000 ms if it is not pressed.
        /// </summary>
        protected IActivityTimer CheckButtonFlashTimer;

        private IAudio _correctAffirmation;
        private IAudio _noThatsNotRight;
        private IAudio _clickHere;
        private IAudio _thisIs;
        /// <summary>
        /// When set, wrong-answer feedback plays "this is", then this audio, then "click here"
        /// instead of the plain "not right, click here" pair.
        /// </summary>
        protected virtual IAudio TargetAudioName { get; set; }

        private readonly Activity _activity;
        private List<IAudio> _optionAudios;

        protected bool ShouldRandomize;

        /// <summary>
        /// Its option list may be reshuffled in Initialize, and ForceAnswer and
        /// GetTargetAmountForMultipleCorrect read it afterwards.
        /// </summary>
        protected TestQuestion Data { get; private set; }

        protected bool IsFirstTime { get; private set; }
        protected bool IsNewPassage { get; private set; }
        /// <summary>
        /// Everything added here is disposed in one pass in Dispose, after which the list is set to
        /// null.
        /// </summary>
        protected List<IDisposable> QuestionDisposables { get; set; }
        protected List<IAudio> QuestionAudios { get; set; }
        protected List<IVideo> Videos { get; set; }

        /// <summary>
        /// Kept from QuestionAnswered so that CorrectAffirmationStopped can unhighlight the same
        /// sprites once the reward audio ends.
        /// </summary>
        private ISprite[] _pickedOptions;

        protected ILogger LoggingManager { get; set; }

        /// <summary>
        /// Copies shared services and question data out of the dependencies; media is not created
        /// until Initialize.
        /// </summary>
        protected TestQuestionPlayer(QuestionPlayerDependencies dependencies)
        {
            Factory = dependencies.Activity.Factory;
            MediaSet = dependencies.Activity.MediaSet;
            AudioManager = dependencies.Activity.AudioManager;
            RandomFactory = dependencies.RandomFactory;
            TestType = dependencies.TestType;
            NavBar = dependencies.Activity.NavBar;

            IsFirstTime = dependencies.IsFirstQuestionOfLayout;
            IsNewPassage = dependencies.IsFirstQuestionOfPassage;
            Data = dependencies.TestQuestion;
            TestResults = dependencies.TestResults;
            LocationManager = dependencies.LocationManager;
            LoggingManager = dependencies.LoggingManager;

            QuestionDisposables = new List<IDisposable>();
            Videos = new List<IVideo>();

            // Defaults; a subclass can change these in its own constructor before SetUp and
            // SetSpriteProperties read them.
            ShouldRecordResults = true;
            AllowsMultipleCorrects = false;
            
            _activity = dependencies.Activity;
            ShouldRandomize = dependencies.Randomize;

            // Other test types leave ProgressBarDict null, which skips every progress-bar step in
            // Initialize and SetUp.
            if (TestType == TestType.PPT || TestType == TestType.PPTRetake)
                ProgressBarDict = dependencies.ProgressBarData;
        }

        #endregion

        #region Events

        public event EventHandler<EventArgs> Answered;

        /// <summary>
        /// Raises Answered through the RaiseEvent extension; every answer path (normal, after
        /// reward audio, or forced) ends here.
        /// </summary>
        public void FireAnswered(TestQuestionPlayer sender, EventArgs args)
        {
            Answered.RaiseEvent(sender, args);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The base version ignores times and runs the supplied default timeout action.
        /// </summary>
        public virtual void TimeOutQuestion(int times, Action baseTimeout)
        {
            baseTimeout();
        }

        public virtual void MoveOnButton(Action baseMoveOn)
        {
            baseMoveOn();
        }

        /// <summary>
        /// Passed to the activity each time input is enabled.
        /// </summary>
        protected virtual int TimeoutInterval { get { return 30000; } }

        /// <summary>
        /// Checks the global UserInput state, so a repeated call only logs instead of re-enabling.
        /// </summary>
        public void EnableUserInput()
        {
            if (!UserInput.IsEnabled)
                _activity.EnableUserInput(TimeoutInterval);
            else
                LoggingManager.Info("Tried to enable input while already enabled; ignoring.");
        }

        /// <summary>
        /// Diables user input.
        /// </summary>
        public void DisableUserInput()
        {
            if (UserInput.IsEnabled)
                _activity.DisableUserInput();
            else
                LoggingManager.Info("Tried to disable input while already disabled; ignoring.");
        }

        /// <summary>
        /// PPT uses check-mark artwork for the check button; every other test type uses the regular
        /// check button graphics.
        /// </summary>
        public virtual WaitEvent[] Initialize()
        {
            return TestType == TestType.PPT
                ? Initialize("PPT_check_mark", "PPT_check_mark_hi")
                : Initialize("check_button", "check_button_hi");
        }

        /// <summary>
        /// Creates all media for the question and returns one DownloadWaitEvent per item so the
        /// caller can wait until everything is loaded before SetUp.
        /// </summary>
        protected virtual WaitEvent[] Initialize(string checkButtonGraphicName, string checkButtonHighlightName)
        {
            // Shuffling happens before audio and sprites are built, so option audios and option
            // sprites both follow the shuffled order.
            if (ShouldRandomize)
            {
                var randomList = Data.TestQuestionTestOptions.ToList();
                randomList.Shuffle(RandomFactory);
                Data.TestQuestionTestOptions = randomList;
            }

            QuestionAudios = new List<IAudio>();
            foreach (string audioName in Data.MediaItems.GetAudioNames())
                QuestionAudios.Add(Factory.AudioFactory.Create(MediaSet, audioName, GetAudioTypeByAudioName(audioName)));

            _optionAudios = new List<IAudio>();
            // Option audios are loaded only if every option has audio; otherwise the list stays
            // empty and no option gets a PressAudio. Single requires each option to carry exactly
            // one audio name.
            if (Data.TestQuestionTestOptions.All(opt => opt.MediaItems.GetAudioNames().Any()))
                foreach (var option in Data.TestQuestionTestOptions)
                    if (option.MediaItems.GetAudioNames().Any())
                    {
                        string audioName = option.MediaItems.GetAudioNames().Single();
                        _optionAudios.Add(Factory.AudioFactory.Create(MediaSet, audioName, GetAudioTypeByAudioName(audioName)));
                    }

            // The reward clip name is built from a random number, so different questions can play
            // different affirmations.
            string correctAffirmAudio = "PT_reward_" + RandomFactory.Next(5, 8);
            _correctAffirmation = Factory.AudioFactory.Create(MediaSet, correctAffirmAudio, GetAudioTypeByAudioName(correctAffirmAudio));
            _noThatsNotRight = Factory.AudioFactory.Create(MediaSet, "PT_42", GetAudioTypeByAudioName("PT_42"));
            _clickHere = Factory.AudioFactory.Create(MediaSet, "PT_24", GetAudioTypeByAudioName("PT_24"));
            _thisIs = Factory.AudioFactory.Create(MediaSet, "PT_47", GetAudioTypeByAudioName("PT_47"));

            if (ProgressBarDict != null)
            {
                // The bar and its separators are created as children of the base graphic, so their
                // later locations are relative to it.
                _progressBarBase = Factory.GraphicFactory.Create(MediaSet, "PPT_progressbar_base");
                QuestionDisposables.Add(_progressBarBase);

                _progressBar = Factory.GraphicFactory.Create(MediaSet, "PPT_progressbar_pixel", _progressBarBase);
                QuestionDisposables.Add(_progressBar);

                _progressBarSeparators = new List<IGraphic>();
                for (int i = 0; i < ProgressBarDict["NumOfSeparators"]; i++)
                {
                    _progressBarSeparators.Add(Factory.GraphicFactory.Create(MediaSet, "PPT_progressbar_separator",
                        _progressBarBase));
                }
                foreach (IGraphic separator in _progressBarSeparators)
                {
                    QuestionDisposables.Add(separator);
                }
            }

            // Only PPT gets the unit-test background; the icon uses the first graphic name in the
            // question's media items.
            if (TestType == TestType.PPT)
            {
                UnitTestBackground = Factory.GraphicFactory.Create(MediaSet, "PPT_green_bkgnd");
                QuestionDisposables.Add(UnitTestBackground);
                if (SetUpUnitTestIcon)
                {
                    SetUpUnitTestIcon = true;

                    UnitTestIcon =
                        Factory.GraphicFactory.Create(MediaSet, Data.MediaItems.GetGraphicNames().First());
                    UnitTestFrame = Factory.GraphicFactory.Create(MediaSet, "PPT_icon_frame");
                    UnitTestSpeaker = Factory.ButtonFactory.Create(MediaSet, "PPT_speaker_button",
                        null, "PPT_speaker_button_hi");

                    QuestionDisposables.Add(UnitTestIcon);
                    QuestionDisposables.Add(UnitTestFrame);
                    QuestionDisposables.Add(UnitTestSpeaker);
                }

                // Speaker-only layout, where a speaker button sits at the top without an icon or
                // frame.
                if (SetUpUnitTestSpeaker)
                {
                    UnitTestSpeaker = Factory.ButtonFactory.Create(MediaSet, "PPT_speaker_button",
                        null, "PPT_speaker_button_hi");
                    QuestionDisposables.Add(UnitTestSpeaker);
                }
            }

            CheckButton = Factory.ButtonFactory.Create(MediaSet, checkButtonGraphicName, checkButtonHighlightName, checkButtonHighlightName);
            QuestionDisposables.Add(CheckButton);

            // Non-PPT: wait on question and option audio, the four feedback clips and the check
            // button, plus the progress bar pieces only when a bar was built.
            if (TestType != TestType.PPT)
            {
                return ProgressBarDict != null
                    ? QuestionAudios.Select(a => new DownloadWaitEvent(a))
                        .Concat(_optionAudios.Select(a => new DownloadWaitEvent(a)))
                        .Concat(new[]
                        {
                            new DownloadWaitEvent(_correctAffirmation),
                            new DownloadWaitEvent(_noThatsNotRight),
                            new DownloadWaitEvent(_clickHere),
                            new DownloadWaitEvent(_thisIs),
                            new DownloadWaitEvent(CheckButton),
                            new DownloadWaitEvent(_progressBarBase),
                            new DownloadWaitEvent(_progressBar)
                        }).Concat(_progressBarSeparators.Select(a => new DownloadWaitEvent(a)))
                        .ToArray()
                    : QuestionAudios.Select(a => new DownloadWaitEvent(a))
                        .Concat(_optionAudios.Select(a => new DownloadWaitEvent(a)))
                        .Concat(new[]
                        {
                            new DownloadWaitEvent(_correctAffirmation),
                            new DownloadWaitEvent(_noThatsNotRight),
                            new DownloadWaitEvent(_clickHere),
                            new DownloadWaitEvent(_thisIs),
                            new DownloadWaitEvent(CheckButton)
                        })
                        .ToArray();
            }

            // PPT: the same list plus the unit-test background, then the speaker or the icon,
            // frame and speaker, depending on the flags, followed by the progress bar pieces.
            return
                !SetUpUnitTestIcon
                    ? (!SetUpUnitTestSpeaker
                       ? QuestionAudios.Select(a => new DownloadWaitEvent(a))
                              .Concat(_optionAudios.Select(a => new DownloadWaitEvent(a)))
                              .Concat(new[]
                              {
                                  new DownloadWaitEvent(_correctAffirmation),
                                  new DownloadWaitEvent(_noThatsNotRight),
                                  new DownloadWaitEvent(_clickHere),
                                  new DownloadWaitEvent(_thisIs),
                                  new DownloadWaitEvent(CheckButton),

                                  new DownloadWaitEvent(UnitTestBackground),
                                  new DownloadWaitEvent(_progressBarBase),
                                  new DownloadWaitEvent(_progressBar)
                              }).Concat(_progressBarSeparators.Select(a => new DownloadWaitEvent(a)))
                              .ToArray()
                          : QuestionAudios.Select(a => new DownloadWaitEvent(a))
                                .Concat(_optionAudios.Select(a => new DownloadWaitEvent(a)))
                                .Concat(new[]
                                {
                                    new DownloadWaitEvent(_correctAffirmation),
                                    new DownloadWaitEvent(_noThatsNotRight),
                                    new DownloadWaitEvent(_clickHere),
                                    new DownloadWaitEvent(_thisIs),
                                    new DownloadWaitEvent(CheckButton),

                                    new DownloadWaitEvent(UnitTestBackground),
                                    new DownloadWaitEvent(UnitTestSpeaker),
                                    new DownloadWaitEvent(_progressBarBase),
                                    new DownloadWaitEvent(_progressBar)

                                }).Concat(_progressBarSeparators.Select(a => new DownloadWaitEvent(a)))
                                .ToArray())
                    : QuestionAudios.Select(a => new DownloadWaitEvent(a))
                          .Concat(_optionAudios.Select(a => new DownloadWaitEvent(a)))
                          .Concat(new[]
                          {
                              new DownloadWaitEvent(_correctAffirmation),
                              new DownloadWaitEvent(_noThatsNotRight),
                              new DownloadWaitEvent(_clickHere),
                              new DownloadWaitEvent(_thisIs),
                              new DownloadWaitEvent(CheckButton),

                              new DownloadWaitEvent(UnitTestBackground),
                              new DownloadWaitEvent(UnitTestIcon),
                              new DownloadWaitEvent(UnitTestFrame),
                              new DownloadWaitEvent(UnitTestSpeaker),
                              new DownloadWaitEvent(_progressBarBase),
                              new DownloadWaitEvent(_progressBar)
                          })
                          .Concat(_progressBarSeparators.Select(a => new DownloadWaitEvent(a)))
                          .ToArray();
        }

        /// <summary>
        /// Uses objects made in Initialize (CheckButton, UnitTestBackground, the progress bar), so
        /// it must be called after it.
        /// </summary>
        public virtual void SetUp()
        {
            // QuestionAnswered and ForceAnswer record picks only while
            // TestResults.HasStartedQuestion, which depends on this call.
            if (ShouldRecordResults)
                TestResults.StartQuestion(Data.TestQuestionId, AllowsMultipleCorrects);

            if (TestType != TestType.PPT)
            {
                // Non-PPT screens get a full-screen 800 by 600 light-blue rectangle behind
                // everything.
                Background = Factory.RectangleFactory.Create(new Rect(0, 0, 800, 600));
                Background.SetColor(new Color(230, 242, 255));
                Background.ZIndex = BackgroundZIndex;
                QuestionDisposables.Add(Background);
            }
            else
            {
                UnitTestBackground.Location = Point.Origin;
                UnitTestBackground.ZIndex = BackgroundZIndex;
                if (SetUpUnitTestIcon)
                    SetUpTheIcon();
                if (SetUpUnitTestSpeaker)
                    SetUpTheSpeaker();
            }

            // The check button starts grayed and is ungrayed on the first selection; the Pressed
            // handler attached here is removed in Dispose.
            CheckButton.Gray();
            CheckButton.ZIndex = ContentZIndex;
            CheckButton.Pressed += CheckButtonPressed;

            if (TestType != TestType.PPT)
            {
                // Subtracting the button's relative center turns the target center point (400,
                // 550) into a top-left location, so the button is centred horizontally.
                CheckButton.Location = new Point(400, 550) - CheckButton.ScreenRect.RelativeCenter;
                CheckButton.ButtonHighlight.Location = new Point(-4, -4);
            }
            else
                CheckButton.Location = new Point(400, 563) - CheckButton.ScreenRect.RelativeCenter;

            // The timer is created here but started only from SingleSelectionAnswerPressed.
            CheckButtonFlashTimer = Factory.ActivityTimerFactory.Create(5000, (s, e) => CheckButton.StartFlashing(), false);

            if (ProgressBarDict != null)
                SetUpProgressBar();
        }

        /// <summary>
        /// Places the bar and spaces the separators evenly, then fills the bar in proportion to how
        /// many questions have been answered.
        /// </summary>
        private void SetUpProgressBar()
        {
            _progressBarBase.Location = new Point(8, 552);
            // The base is raised to Z 12 only when the question has no videos.
            if (Videos.Count == 0)
            {
                _progressBarBase.ZIndex = 12;
            }

            // The base width minus 40 is split into NumOfSeparators + 1 equal steps; for example,
            // a 440-wide base with 3 separators gives a step of 100.
            double separatorPositionInc = (_progressBarBase.Width - 40) / (ProgressBarDict["NumOfSeparators"] + 1);

            // Earlier answers from ProgressBarDict plus those recorded in this session; with the
            // step of 100, 2 answers make the bar 200 wide.
            int numOfAnsweredQuestions = ProgressBarDict["NumOfAnsweredQuestions"] + TestResults.AnsweredQuestionIds.Count;
            _progressBar.Width = separatorPositionInc * numOfAnsweredQuestions;
            _progressBar.Location = new Point(22, 14);

            for (int i = 0; i < _progressBarSeparators.Count; i++)
            {
                // The first separator sits one step right of the bar start (22 + 100 = 122) and
                // each later one a step further (222, 322), all at y 12.
                _progressBarSeparators[i].Location = i == 0
                    ? new Point(_progressBar.X + separatorPositionInc, 12)
                    : new Point(_progressBarSeparators[i - 1].X + separatorPositionInc, 12);
            }
        }

        /// <summary>
        /// The base version only shows the nav bar; subclasses add their own playback.
        /// </summary>
        public virtual void Play()
        {
            NavBar.LegacyShow();
        }

        /// <summary>
        /// Handlers are detached before each option is disposed, and Options is cleared so later
        /// handler calls see no stale sprites. Videos are not disposed here; DisposeVideos does
        /// that.
        /// </summary>
        public virtual void Dispose()
        {
            if (Options != null)
            {
                foreach (ISprite option in Options)
                {
                    option.Pressed -= SingleSelectionAnswerPressed;
                    option.Pressed -= CheckButtonPressed;
                    option.Dispose();
                }
            }
            Options = null;

            if (UnitTestSpeaker != null)
                UnitTestSpeaker.Pressed -= OnUnitTestSpeakerPressed;

            if (CheckButtonFlashTimer != null)
                CheckButtonFlashTimer.Dispose();

            if (CheckButton != null)
            {
                CheckButton.Pressed -= CheckButtonPressed;
                CheckButton.Dispose();
            }

            if (QuestionDisposables != null)
                QuestionDisposables.ForEach(s => s.Dispose());
            QuestionDisposables = null;

            QuestionAudios = null;
        }

        /// <summary>
        /// Disposes each video but leaves the Videos list as it is.
        /// </summary>
        public void DisposeVideos()
        {
            foreach (IVideo video in Videos)
                video.Dispose();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Builds one text sprite per option with the regular, highlight and dim colors, then
        /// attaches option data and press handling through SetSpriteProperties.
        /// </summary>
        protected List<ISprite> SetUpAnswerTextBoxes(List<TestQuestionTestOption> options, int fontSize = OptionFontSize)
        {
            List<ISprite> sprites = new List<ISprite>();
            foreach (TestQuestionTestOption option in options)
            {
                IText sprite = Factory.TextFactory.Create(option.Text);
                sprite.FontSize = fontSize;
                sprite.SetColor(RegularColor);
                sprite.SetHighlightColor(HighlightColor);
                sprite.SetGrayColor(DimColor);

                SetSpriteProperties(option, sprite);

                sprites.Add(sprite);
            }

            return sprites;
        }

        /// <summary>
        /// Each option is matched to the one graphic that has a child whose MediaName equals the
        /// option's first graphic name; Single throws if none or more than one graphic matches.
        /// </summary>
        protected List<ISprite> SetUpAnswerGraphics(List<TestQuestionTestOption> options, List<IGraphic> graphics)
        {
            List<ISprite> sprites = new List<ISprite>();
            foreach (TestQuestionTestOption option in options)
            {
                IGraphic sprite = graphics.Single(graphic => graphic.Children.Select(child => child.MediaName).Contains(option.MediaItems.GetGraphicNames().First()));
                SetSpriteProperties(option, sprite);

                sprites.Add(sprite);
            }

            return sprites;
        }

        /// <summary>
        /// Stores OptionId, Correct and, when option audio exists, PressAudio in the sprite's Vars;
        /// the answer handlers and ForceAnswer read them back.
        /// </summary>
        protected void SetSpriteProperties(TestQuestionTestOption option, ISprite sprite)
        {
            sprite.Vars.Add("OptionId", option.TestOptionId);
            sprite.Vars.Add("Correct", option.Target);
            // Registers the option with the results before any pick can refer to it.
            if (ShouldRecordResults)
                TestResults.AddOption(option.TestOptionId);

            if (_optionAudios.Any())
                sprite.Vars.Add("PressAudio", _optionAudios.Single(a => a.AudioName == option.MediaItems.GetAudioNames().Single()));

            if (AllowsMultipleCorrects)
                sprite.Pressed += MultipleSelectionAnswerPressed;
            else
                sprite.Pressed += SingleSelectionAnswerPressed;

            sprite.ZIndex = ContentZIndex;
            sprite.Enable();
        }

        /// <summary>
        /// Toggles the pressed option. Unhighlighting the last highlighted option grays and
        /// disables the check button again, and the first highlight enables it.
        /// </summary>
        protected void MultipleSelectionAnswerPressed(object sender, PressEventArgs e)
        {
            IHighlightable s = sender as IHighlightable;
            if (s == null)
                return;

            if (s.IsHighlighted)
            {
                s.Unhighlight();
                if (!Options.OfType<IHighlightable>().Where(opt => opt.IsHighlighted).ToArray().Any())
                {
                    CheckButton.Gray();
                    CheckButton.Disable();
                }

            }
            else
            {
                s.Highlight();
                if (!CheckButton.IsGrayed)
                    return;

                CheckButton.Ungray();
                CheckButton.Enable();
            }
        }

        /// <summary>
        /// Radio-style selection: every option is unhighlighted, then only the pressed one is
        /// highlighted.
        /// </summary>
        protected void SingleSelectionAnswerPressed(object sender, PressEventArgs e)
        {
            foreach (ISprite option in Options)
            {
                IHighlightable highlightable = option as IHighlightable;
                if (highlightable != null)
                    highlightable.Unhighlight();
            }

            if (sender is IHighlightable)
                (sender as IHighlightable).Highlight();

            // The option's own audio plays only when PlayTheAttachedAudio is true and the sprite
            // has a PressAudio entry.
            if (PlayTheAttachedAudio && sender is ISprite && (sender as ISprite).Vars.ContainsKey("PressAudio"))
                AudioManager.Play((IAudio)(sender as ISprite).Vars["PressAudio"]);

            // Once the check button is enabled, later selections return here, so the flash timer
            // starts only on the first selection.
            if (!CheckButton.IsGrayed)
                return;

            CheckButtonFlashTimer.Start();
            CheckButton.Ungray();
            CheckButton.Enable();
        }

        /// <summary>
        /// Wired onto the correct options after a wrong pretest answer; pressing one stops its
        /// flashing and answers again with just that sprite, which then takes the correct branch in
        /// QuestionAnswered.
        /// </summary>
        private void AnswerPressedAsIntendedAnswer(object sender, PressEventArgs e)
        {
            if (sender is IHighlightable)
            {
                (sender as IHighlightable).StopFlashing();
                (sender as IHighlightable).Highlight();
            }
            QuestionAnswered(sender as ISprite);
        }

        /// <summary>
        /// Answers with every option that is highlighted at the moment of the press; in PPT any
        /// audio still playing is cut off.
        /// </summary>
        protected virtual void CheckButtonPressed(object sender, PressEventArgs e)
        {
            DisableCheckButton();
            QuestionAnswered(Options.Where(opt => opt is IHighlightable && (opt as IHighlightable).IsHighlighted).ToArray());
            if (TestType == TestType.PPT)
                AudioManager.InterruptAllAudio();
        }

        /// <summary>
        /// Also disposes the flash timer, so it cannot start flashing the button after an answer.
        /// </summary>
        protected void DisableCheckButton()
        {
            if (CheckButton.IsFlashing)
                CheckButton.StopFlashing();

            CheckButton.Gray();
            CheckButton.Disable();
            CheckButtonFlashTimer.Dispose();
        }

        /// <summary>
        /// Input is disabled first so nothing can be pressed while results are recorded and
        /// feedback audio plays.
        /// </summary>
        protected void QuestionAnswered(params ISprite[] pickedOptions)
        {
            DisableUserInput();

            _pickedOptions = pickedOptions;

            if (ShouldRecordResults && TestResults.HasStartedQuestion)
            {
                if (AllowsMultipleCorrects)
                {
                    // Multiple-correct questions record all picks together against the number of
                    // correct options, for example 2 when two options have Target set.
                    int target = GetTargetAmountForMultipleCorrect();
                    TestResults.PickMultiOptions(_pickedOptions, target);
                }
                else
                {
                    foreach (ISprite option in _pickedOptions)
                        TestResults.PickOption(option.Vars["OptionId"].ToString(), (bool)option.Vars["Correct"]);
                }
                TestResults.EndQuestion();
            }
            // Pretest-like modes give feedback. If all picks are correct, Answered waits until the
            // reward audio stops. Otherwise the correct option must be pressed, and Answered comes
            // only from that later press.
            if (TestTypeExtensions.BehavesLikePretest(TestType))
            {
                if (pickedOptions.All(option => (bool)option.Vars["Correct"]))
                {
                    _correctAffirmation.Stopped += CorrectAffirmationStopped;
                    AudioManager.Play(_correctAffirmation);
                    return;
                }

                ForceCorrectPressToMoveOn();

                // Corrective audio is either "not right, click here" or "this is, target audio,
                // click here".
                var audios = TargetAudioName == null
                    ? new AudioSequence(new[] { _noThatsNotRight, _clickHere })
                    : new AudioSequence(new[] { _thisIs, TargetAudioName, _clickHere });

                // The handler is attached to the first clip so that correct-option flashing and
                // input start together with the spoken correction.
                audios.Audios.First().Started += IncorrectAudioSequenceStarted;
                AudioManager.Play(audios);

                return;
            }

            FireAnswered(this, new EventArgs());
        }

        /// <summary>
        /// Clears highlights from the recorded picks before moving on to the next question.
        /// </summary>
        private void CorrectAffirmationStopped(object sender, AudioEventArgs audioEventArgs)
        {
            foreach (ISprite option in _pickedOptions)
                if (option is IHighlightable)
                    (option as IHighlightable).Unhighlight();

            FireAnswered(this, new EventArgs());
        }

        /// <summary>
        /// Detaches itself so that the correction setup runs once per hookup.
        /// </summary>
        private void IncorrectAudioSequenceStarted(object sender, AudioEventArgs audioEventArgs)
        {
            var target = (IAudio)sender;
            if(target != null)
                target.Started -= IncorrectAudioSequenceStarted;
            FlashCorrectAndDisableWrong();
            EnableUserInput();
        }

        /// <summary>
        /// Swaps the normal selection handlers on correct options for
        /// AnswerPressedAsIntendedAnswer, so pressing a correct option finishes the question
        /// directly.
        /// </summary>
        protected void ForceCorrectPressToMoveOn()
        {
            foreach (var option in Options)
                if ((bool)option.Vars["Correct"])
                {
                    option.Pressed -= SingleSelectionAnswerPressed;
                    option.Pressed -= MultipleSelectionAnswerPressed;
                    option.Pressed += AnswerPressedAsIntendedAnswer;
                }
        }

        /// <summary>
        /// Wrong options are unhighlighted, disabled and, when grayable, grayed along with their
        /// children; a correct option is then made to flash. If several are correct, the last one
        /// in Options flashes.
        /// </summary>
        protected void FlashCorrectAndDisableWrong()
        {
            ISprite correct = null;
            foreach (var option in Options)
            {
                if ((bool)option.Vars["Correct"])
                    correct = option;
                else
                {
                    if (option is IHighlightable)
                        (option as IHighlightable).Unhighlight();
                    option.Disable();

                    if (!(option is IGrayable))
                        continue;

                    (option as IGrayable).Gray();
                    foreach (IGrayable child in (option.Children))
                        child.Gray();
                }
            }

            if (correct is IHighlightable)
                (correct as IHighlightable).StartFlashing();
        }

        /// <summary>
        /// Each frame takes its option's position, the option becomes the frame's child inset by
        /// WhiteBoxMargin, and the frame drops one Z level below its previous value. Options and
        /// theFrameHighlights need at least as many entries as theFrames.
        /// </summary>
        protected void SetUpPicturesWithFrames(List<IGraphic> theFrames, List<IGraphic> theFrameHighlights)
        {
            for (int i = 0; i < theFrames.Count; i++)
            {
                theFrames[i].HighlightSprite = theFrameHighlights[i];
                theFrames[i].Location = Options[i].Location;
                Options[i].ChangeParentTo(theFrames[i]);
                Options[i].Location = new Point(WhiteBoxMargin, WhiteBoxMargin);

                IGraphic component = theFrames[i];
                component.ZIndex = component.ZIndex - 1;
            }
        }

        /// <summary>
        /// Makes the frame and speaker children of the icon. The frame is offset by minus the
        /// margin so that it surrounds the icon.
        /// </summary>
        private void SetUpTheIcon()
        {
            UnitTestFrame.ChangeParentTo(UnitTestIcon);
            UnitTestFrame.Location = new Point(-WhiteBoxMargin, -WhiteBoxMargin);

            IGraphic component = UnitTestFrame;
            component.ZIndex = component.ZIndex - 1;

            UnitTestSpeaker.ChangeParentTo(UnitTestIcon);
            // Centred horizontally on the icon and 40 above the frame's bottom edge; for example,
            // a 120-wide icon and a 40-wide speaker give x = 60 - 20 = 40.
            UnitTestSpeaker.Location = new Point(UnitTestIcon.Width / 2 - UnitTestSpeaker.Width / 2, UnitTestFrame.Height - 40);
            // The icon is centred at screen x 400, with its top at y 60.
            UnitTestIcon.Location = new Point(400 - (UnitTestIcon.Width / 2), 60);

            UnitTestSpeaker.Pressed += OnUnitTestSpeakerPressed;
            UnitTestSpeaker.Enable();
        }

        private void SetUpTheSpeaker()
        {
            UnitTestSpeaker.Location = new Point(400 - (UnitTestSpeaker.Width / 2), 50);

            UnitTestSpeaker.Pressed += OnUnitTestSpeakerPressed;
            UnitTestSpeaker.Enable();
        }

        /// <summary>
        /// Replays whatever instruction the audio manager last played.
        /// </summary>
        public virtual void OnUnitTestSpeakerPressed(object sender, PressEventArgs e)
        {
            AudioManager.Play(AudioManager.GetLastInstruction());
        }

        #endregion Protected Methods

        /// <summary>
        /// Records an answer without user input and raises Answered directly, without feedback
        /// audio. With multiple correct options all correct options are picked; otherwise the first
        /// option whose Target equals correct is picked, and First throws if none matches.
        /// </summary>
        public void ForceAnswer(bool correct)
        {
            if (ShouldRecordResults && TestResults.HasStartedQuestion)
            {
                if (AllowsMultipleCorrects)
                {

                    int target = GetTargetAmountForMultipleCorrect();
                    var pickedOptions = new List<ISprite>();
                    foreach(var option in Options)
                        if((bool)option.Vars["Correct"])
                            pickedOptions.Add(option);
                    TestResults.PickMultiOptions(pickedOptions.ToArray(), target);
                }
                else
                {
                    TestQuestionTestOption option = Data.TestQuestionTestOptions.First(opt => opt.Target == correct);
                    TestResults.PickOption(option.TestOptionId, option.Target);
                }
                TestResults.EndQuestion();
            }

            FireAnswered(this, new EventArgs());
        }

        /// <summary>
        /// Names in this list count as non-native pronunciation in GetAudioTypeByAudioName, even
        /// though they match the PT_ number pattern.
        /// </summary>
        private static readonly List<string> PlacementTestL2Audio = new List<string>
        {
            "PT_1","PT_2","PT_3","PT_4","PT_5","PT_6","PT_7","PT_8","PT_9","PT_10","PT_11",
            "PT_12", "PT_13", "PT_21", "PT_39", "PT_42", "PT_47", "PT_49", "PT_50", "PT_51"
        };

        /// <summary>
        /// Names ending in PT_ plus one or two digits, or starting with PPT_instruction or
        /// PPT_number, are native unless listed above. For example, PT_24 is native, PT_42 is
        /// non-native, and any other name is non-native.
        /// </summary>
        protected AudioType GetAudioTypeByAudioName(string audioName)
        {
            bool isL1 = Regex.Match(audioName, @"PT_[0-9]{1,2}\z").Success || audioName.StartsWith("PPT_instruction");
            bool isNumber = audioName.StartsWith("PPT_number");
            bool isL2 = PlacementTestL2Audio.Contains(audioName);

            if (isL1 || isNumber)
                return (isL2 ? AudioType.NonNativePronunciation : AudioType.NativePronunciation);

            return AudioType.NonNativePronunciation;
        }

        /// <summary>
        /// Outside PPT the drop shadow is removed before centring. For example, a 157 by 158 frame
        /// with a 100 by 100 icon gives (75 - 50, 75 - 50) = (25, 25).
        /// </summary>
        protected Point GetIconPointInFrame(IGraphic frame, IGraphic icon)
        {
            return TestType != TestType.PPT
                ? new Point((frame.Width - FrameDropShadowX) / 2 - icon.Width / 2, (frame.Height - FrameDropShadowY) / 2 - icon.Height / 2)
                : new Point(frame.Width / 2 - icon.Width / 2, frame.Height / 2 - icon.Height / 2);
        }

        protected Point GetOptionPointInFrame(IGraphic frame, ISprite option)
        {
            // Centres the option in the frame using the full frame size, with no shadow
            // adjustment.
            return new Point(frame.Width / 2 - option.Width / 2, frame.Height / 2 - option.Height / 2);
        }

        /// <summary>
        /// Counts the options with Target set; it is passed to PickMultiOptions as the number of
        /// correct answers expected.
        /// </summary>
        private int GetTargetAmountForMultipleCorrect()
        {
            int count = 0;
            foreach (var testQuestionOption in Data.TestQuestionTestOptions)
            {
                if (testQuestionOption.Target) count++;
            }

            return count;
        }

        /// <summary>
        /// Checked in SingleSelectionAnswerPressed before an option's PressAudio is played; a
        /// subclass can clear it to keep presses silent.
        /// </summary>
        protected bool PlayTheAttachedAudio = true;
    }
}
