using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.WireEntities;
using Imagine.Interface.Media;

namespace Imagine.Activities.PreAndPlacementTest
{
    /// <summary>
    /// Implements the special UI look for Lexile Test questions.
    /// </summary>
    internal class LexileTestsQuestionPlayer : TestQuestionPlayer
    {
        /// <summary>
        /// The width of the whole visible area.
        /// </summary>
        private const int FULL_WIDTH = 758;

        /// <summary>
        /// The width of the panel.
        /// </summary>
        private const int PANEL_WIDTH = 379;

        /// <summary>
        /// The height of the panel.
        /// </summary>
        private const int PANEL_HEIGHT = 430;

        /// <summary>
        /// The offset (usually x) of the second panel.
        /// </summary>
        private const int PANEL_2_OFFSET = 382;

        /// <summary>
        /// The margin between the panel and the outside edge.
        /// </summary>
        private const int PANEL_OUTSIDE_MARGIN = 21;

        /// <summary>
        /// The margin between the panel border and the inner x edge.
        /// </summary>
        private const int PANEL_INSIDE_X_MARGIN = 31;

        /// <summary>
        /// The amount of space between the panel top and the question text; and between the panel and the buttons.
        /// </summary>
        private const int PANEL_INSIDE_Y_MARGIN = 50;

        /// <summary>
        /// The amount of offset margin when the answer is below the stem.
        /// </summary>
        private const int STEM_ANSWER_MARGIN = 50;

        /// <summary>
        /// The amount of offset margin in-between answer options.  Also applied to text and text scroll pane.
        /// </summary>
        private const int MID_ANSWER_MARGIN = 20;

        /// <summary>
        /// The size of the question text.
        /// </summary>
        private const int QUESTION_FONT_SIZE = 32;

        /// <summary>
        /// The size of the passage text.
        /// </summary>
        private const int PASSAGE_FONT_SIZE = 32;

        /// <summary>
        /// The family of the passage text.
        /// </summary>
        private const FontFamily FONT_FAMILY = FontFamily.Verdana;

        /// <summary>
        /// The background for the whole exercise view.
        /// </summary>
        private const string BACKGROUND = "LT_background";

        /// <summary>
        /// What appears to be the background of the question, and its check button, when there is no passage.
        /// </summary>
        private const string QUESTION_BACKDROP_1 = "LT_questionBackdrop1";

        /// <summary>
        /// What appears to be the background of the question, and its check button, when there is a passage.
        /// </summary>
        private const string QUESTION_BACKDROP_2 = "LT_questionBackdrop2";

        /// <summary>
        /// The click SFX for every time the student clicks a button.
        /// </summary>
        private const string CLICK_SFX = "LT_clickSFX";

        /// <summary>
        /// Timeout message when a student has a passage.
        /// </summary>
        private const string TIMEOUT_WITH_PASSAGE_AUDIO = "LT_timeoutWithParagraph";

        /// <summary>
        /// Timeout message when a student does not have a passage.
        /// </summary>
        private const string TIMEOUT_WITHOUT_PASSAGE_AUDIO = "LT_timeoutWithoutParagraph";

        /// <summary>
        /// The audio for the beginning of the sheet.
        /// </summary>
        private const string BEGIN_WORK_AUDIO = "LT_beginWorking";

        /// <summary>
        /// The unselected radio button mark.
        /// </summary>
        private const string UNSELECTED_MARK = "LT_emptyMark";

        /// <summary>
        /// The selected radio button mark.
        /// </summary>
        private const string SELECTED_MARK = "LT_selectedMark";

        /// <summary>
        /// The check icon for the check button.
        /// </summary>
        private const string CHECK = "LT_check";

        /// <summary>
        /// The do your best pop up image.
        /// </summary>
        private const string DO_YOUR_BEST = "LT_doYourBest";

        /// <summary>
        /// The close image and button on the do your best pop up.
        /// </summary>
        private const string DO_YOUR_BEST_CLOSE = "LT_doYourBestClose";

        /// <summary>
        /// The scroll up button on the passage.
        /// </summary>
        private const string SCROLL_UP = "LT_scrollUp";

        /// <summary>
        /// The scroll down button on the passage.
        /// </summary>
        private const string SCROLL_DOWN = "LT_scrollDown";

        /// <summary>
        /// The scroll bar for the passage.
        /// </summary>
        private const string SCROLL_BAR = "LT_scrollBar";

        /// <summary>
        /// The scroll backdrop of the passage.
        /// </summary>
        private const string SCROLL_BACKDROP = "LT_scrollBackdrop";

        /// <summary>
        /// The scroll overlay of the passage.
        /// </summary>
        private const string SCROLL_OVERLAY = "LT_scrollOverlay";

        /// <summary>
        /// The tag for anything needing the highlighted state suffix attachment.  This is an assumption that all of those
        /// will have an "_hi" suffix in the media set file.
        /// </summary>
        private const string HI_SUFFIX = "_hi";

        /// <summary>
        /// The max number of Do Your Best pop ups.
        /// </summary>
        private const int POP_UP_COUNT_MAX = 2;

        /// <summary>
        /// The key in the question data map for how many pop ups the student has closed.
        /// </summary>
        private const string POP_UP_COUNT_KEY = "PopUpCount";

        /// <summary>
        /// The key in the question to answer map for if the first question has been played.  Used
        /// to prevent the begin audio to replay if the sheet is refreshed.
        /// </summary>
        private const string PLAYED_FIRST_QUESTION_KEY = "QuestionIndex";

        /// <summary>
        /// The background for the whole exercise.
        /// </summary>
        private IGraphic _background;

        /// <summary>
        /// The background for the question section.  Managed here so we can firmly plant it in a ZIndex
        /// beneath the question text.
        /// </summary>
        private IGraphic _containerSprite;

        /// <summary>
        /// The popup for a student's 1st and 2nd check.
        /// </summary>
        private IGraphic _popUp;

        /// <summary>
        /// The close button on the do your best pop up.
        /// </summary>
        private IButtonSprite _popUpClose;

        /// <summary>
        /// The scroll overlay for the passages scroll pane.
        /// </summary>
        private IGraphic _scrollOverlay;

        /// <summary>
        /// An event shield that prevents students from answering till the sound has played.
        /// </summary>
        private IRectangleSprite _eventShield;
        /// <summary>
        /// Used when scrolling a passage is necessary.
        /// </summary>
        private IVerticalScrollPane _scrollPane;

        /// <summary>
        /// The factory for creating scroll panes.
        /// </summary>
        private readonly IVerticalScrollPaneFactory _scrollPaneFactory;

        /// <summary>
        /// If this question has a passage.
        /// </summary>
        private bool _hasPassage;

        /// <summary>
        /// The audio prompt played at the beginning of the sheet.
        /// </summary>
        private IAudio _beginAudio;
        
        /// <summary>
        /// The audio prompt that accompanies a timeout.
        /// </summary>
        private IAudio _timeoutAudio;

        /// <summary>
        /// The audio for the click sound effect.
        /// </summary>
        protected IAudio ClickSfx;

        /// <summary>
        /// The timer to end events.
        /// </summary>
        private IActivityTimer _eventShieldTimer;

        /// <summary>
        /// The radio mark graphic for the students options.
        /// </summary>
        private readonly List<IGraphic> _radioMarks = new List<IGraphic>();

        /// <summary>
        /// A data map needed to determine if we're being refreshed.
        /// </summary>
        private readonly Dictionary<string, string> _questionToQuestionData;

        /// <summary>
        /// intiliazed call.
        /// </summary>
        /// <param name="dependencies"></param>
        /// <param name="scrollPaneFactory"></param>
         public LexileTestsQuestionPlayer(QuestionPlayerDependencies dependencies,
            IVerticalScrollPaneFactory scrollPaneFactory) : base (dependencies)
        {
            _scrollPaneFactory = scrollPaneFactory;
            _questionToQuestionData = dependencies.QuestionToQuestionData;
        }

        /// <summary>
        /// How many pop ups a student has encountered.
        /// </summary>
        private int PopUpCount
        {
            get
            {
                // Assigning through the setter writes "0" into the map, so the lookup below always
                // finds the key.
                if (!_questionToQuestionData.ContainsKey(POP_UP_COUNT_KEY))
                    PopUpCount = 0;

                // Stored as a string in the shared question data map, so the count survives a
                // refresh of the sheet; the getter seeds 0 first so the parse never misses the
                // key.
                return int.Parse(_questionToQuestionData[POP_UP_COUNT_KEY]);
            }

            set { _questionToQuestionData[POP_UP_COUNT_KEY] = "" + value; }
        }

        /// <summary>
        /// Determines if the first question has been played.
        /// </summary>
        private bool PlayedFirstQuestion
        {
            // A missing key reads as false, so only the very first question of a sheet creates and
            // plays the begin audio.
            get { return _questionToQuestionData.ContainsKey(PLAYED_FIRST_QUESTION_KEY) && bool.Parse(_questionToQuestionData[PLAYED_FIRST_QUESTION_KEY]); }
            set { _questionToQuestionData[PLAYED_FIRST_QUESTION_KEY] = "" + value; }
        }

        /// <summary>
        /// Determines if this is a real question or not real question.  What's important here is that
        /// we have some way of determining the difference between a diagnostic (placement) exercise and
        /// a real question attempt.  Currently there is no difference between the two, at least according
        /// to the skill sheet.
        /// </summary>
        protected virtual bool IsRealQuestion
        {
            get { return true; }
        }

        /// <summary>
        /// The pop up close button.  Expose this since we're over the parent's timeout interval.
        /// </summary>
        public IButtonSprite test_popUpClose
        {
            get { return _popUpClose; }
        }

        /// <summary>
        /// The timeout interval for all LexileTest questions are 2 minutes.
        /// </summary>
        protected override int TimeoutInterval
        {
            // 120000 ms is 2 minutes.
            get { return 120000; }
        }

        /// <summary>
        /// Initilize the view
        /// </summary>
        /// <returns></returns>
        public override WaitEvent[] Initialize()
        {
            // The check graphics are the normal and highlighted pair given to the base class; the
            // remaining download events are added to its list.
            var events = base.Initialize(CHECK, CHECK + HI_SUFFIX).ToList();
            // A passage that is null, empty or only whitespace counts as no passage, which picks
            // the single wide panel, the no-passage backdrop and the no-passage timeout prompt.
            _hasPassage = Data.TestPassage != null && !string.IsNullOrEmpty(Data.TestPassage.Text)
                          && !string.IsNullOrEmpty(Data.TestPassage.Text.Trim());

            _background = Factory.GraphicFactory.Create(MediaSet, BACKGROUND, null, false);
            _containerSprite = Factory.GraphicFactory.Create(MediaSet,
                _hasPassage ? QUESTION_BACKDROP_2 : QUESTION_BACKDROP_1, null, false);
            ClickSfx = Factory.AudioFactory.Create(MediaSet, CLICK_SFX, AudioType.Effect, AudioRequirement.Required);
            _timeoutAudio = Factory.AudioFactory.Create(MediaSet, _hasPassage ? TIMEOUT_WITH_PASSAGE_AUDIO : TIMEOUT_WITHOUT_PASSAGE_AUDIO,
                AudioType.Instruction, AudioRequirement.Required);

            List<IDownloadable> scrollBarstuff = new List<IDownloadable>();
            if (_hasPassage)
            {
                var scrollUp = Factory.ButtonFactory.Create(MediaSet, SCROLL_UP, null, SCROLL_UP + HI_SUFFIX, null);
                var scrollDown = Factory.ButtonFactory.Create(MediaSet, SCROLL_DOWN, null, SCROLL_DOWN + HI_SUFFIX, null);
                var scrollBar = Factory.ButtonFactory.Create(MediaSet, SCROLL_BAR, null, SCROLL_BAR + HI_SUFFIX, null);
                var scrollBackdrop = Factory.ButtonFactory.Create(MediaSet, SCROLL_BACKDROP, null, null, null);

                _scrollOverlay = Factory.GraphicFactory.Create(MediaSet, SCROLL_OVERLAY, null, false);
                // The pane is one panel wide less both inside margins, 379 - 62 = 317, and one
                // panel tall, 430.
                _scrollPane = _scrollPaneFactory.Create(
                    PANEL_WIDTH - PANEL_INSIDE_X_MARGIN * 2, PANEL_HEIGHT,
                    scrollUp, scrollDown, scrollBar, scrollBackdrop, false);
                // Parked far off screen until SetUp places it, so the pane is never seen at an
                // unfinished location.
                _scrollPane.Location = new Point(-10000, -10000);

                scrollBarstuff.AddRange(new IDownloadable[] { scrollUp, scrollDown, scrollBar, scrollBackdrop, _scrollOverlay });
            }

            if (IsRealQuestion)
            {
                // The flag is set whether or not the audio was created, so later questions and
                // refreshes skip the begin prompt.
                if (!PlayedFirstQuestion)
                    _beginAudio = Factory.AudioFactory.Create(MediaSet, BEGIN_WORK_AUDIO, AudioType.Instruction,
                        AudioRequirement.Required);
                PlayedFirstQuestion = true;
            }

            _popUp = Factory.GraphicFactory.Create(MediaSet, DO_YOUR_BEST, null, false);
            _popUpClose = Factory.ButtonFactory.Create(MediaSet, DO_YOUR_BEST_CLOSE, null, DO_YOUR_BEST_CLOSE + HI_SUFFIX,
                _popUp);
            _eventShield = Factory.RectangleFactory.Create(new Rect(0, 0, 800, 600),
                null);

            var passageLength = _hasPassage && Data.TestPassage != null ? Data.TestPassage.Text.Split(new[] { ' ' }).Length : 0;
            // Reading delay scales with the passage word count from splitting on single spaces:
            // under 20 words gives 1500 ms, 20 to 49 gives 5000 ms, 50 or more gives 10000 ms.
            // With no passage the count is 0, so the shield lifts after 1500 ms.
            var timerLength = passageLength < 20 ? 1500 : (passageLength < 50 ? 5000 : 10000);
            _eventShieldTimer = Factory.ActivityTimerFactory.Create(timerLength, OnTimerEnd, false);

            for (var i = 0; i < Data.TestQuestionTestOptions.Count; i++)
            {
                var radio = Factory.GraphicFactory.Create(MediaSet, UNSELECTED_MARK, null, false);
                radio.HighlightSprite = Factory.GraphicFactory.Create(MediaSet, SELECTED_MARK, null, false);
                _radioMarks.Add(radio);
            }

            // download everything else required
            events.AddRange(new[]
            {
                new DownloadWaitEvent(_background),
                new DownloadWaitEvent(_containerSprite),
                new DownloadWaitEvent(ClickSfx),
                new DownloadWaitEvent(_timeoutAudio),
                new DownloadWaitEvent(_popUp),
                new DownloadWaitEvent(_popUpClose)
            });

            events.AddRange(_radioMarks.Select(x => new DownloadWaitEvent(x)));
            // Highlight sprites are downloaded separately from their marks, so both the selected
            // and unselected states are ready before display.
            events.AddRange(_radioMarks.Select(x => new DownloadWaitEvent(x.HighlightSprite as IDownloadable)));

            if (_beginAudio != null) events.Add(new DownloadWaitEvent(_beginAudio));
            // Scroll parts exist only when there is a passage; otherwise this list is empty.
            if (_hasPassage) events.AddRange(scrollBarstuff.Select(x => new DownloadWaitEvent(x)));

            return events.Cast<WaitEvent>().ToArray();
        }

        /// <summary>
        /// Setup for the view.
        /// </summary>
        public override void SetUp()
        {
            base.SetUp();


            // Setup the overall screen panels and what not
            Background.ZIndex = -20;
            if (_beginAudio != null)
            {
                _beginAudio.Stopped += OnStopBeginAudio;
                QuestionDisposables.Add(_beginAudio);
            }
            QuestionDisposables.Add(_timeoutAudio);
            QuestionDisposables.Add(ClickSfx);

            // With a passage, the question sits in the second half-width panel: 379 - 2*31 = 317
            // wide, starting at x = 21 + 31 + 382 = 434. Without one it spans 758 - 62 = 696 wide,
            // starting at x = 52.
            var textWidth = (_hasPassage ? PANEL_WIDTH : FULL_WIDTH) - PANEL_INSIDE_X_MARGIN * 2;
            var textOffset = PANEL_OUTSIDE_MARGIN + PANEL_INSIDE_X_MARGIN + (_hasPassage ? PANEL_2_OFFSET : 0);
            _background.Location = new Point(0, 0);
            _background.ZIndex = -10;
            QuestionDisposables.Add(_background);

            _containerSprite.Location = new Point(PANEL_OUTSIDE_MARGIN, PANEL_OUTSIDE_MARGIN);
            _containerSprite.ZIndex = -9;
            QuestionDisposables.Add(_containerSprite);

            var stemText = Factory.TextFactory.Create(Data.Text, null);
            stemText.FontSize = QUESTION_FONT_SIZE;
            stemText.Width = textWidth;
            stemText.Location = new Point(textOffset, PANEL_OUTSIDE_MARGIN + PANEL_INSIDE_Y_MARGIN);
            QuestionDisposables.Add(stemText);

            // Setup the options.
            if (Options == null)
                Options = SetUpAnswerTextBoxes(Data.TestQuestionTestOptions.ToList(), QUESTION_FONT_SIZE);

            // Answers start 50 below the bottom of the stem text and are stacked with 20 between
            // each one, so this depends on the stem's height after its width is set.
            var offsetY = (int)(stemText.Y + stemText.Height + STEM_ANSWER_MARGIN);
            foreach (ISprite option in Options)
            {
                // Shifted right by one radio mark's width to leave room for the mark, which is
                // placed to the left of each option. First() needs at least one option.
                option.Location = new Point(textOffset + _radioMarks.First().Width, offsetY);
                offsetY += (int)(option.Height + MID_ANSWER_MARGIN);
            }
            Options.ForEach(x => x.Pressed += OnOptionPressed);

            // Relies on the radio marks being built one per entry of TestQuestionTestOptions, in
            // the same order as Options.
            for (var i = 0; i < _radioMarks.Count; i++)
            {
                // After reparenting, the mark's location is relative to its option and the mark
                // follows it; this is also what makes GetOptionFromRadio and GetRadioFromOption
                // work.
                _radioMarks[i].ChangeParentTo(Options[i], false);
                // The radio mark will track the option anyway once it changes parent.  In this case, we want the location
                // to the where its width, just off the parent's x boundary.
                _radioMarks[i].Location = new Point(-(_radioMarks[i].Width + 5), 8);
                _radioMarks[i].Enable();
                _radioMarks[i].Pressed += OnRadioPressed;
                QuestionDisposables.Add(_radioMarks[i]);
                QuestionDisposables.Add(_radioMarks[i].HighlightSprite);
            }

            // Setup the check button.
            // The check button is shifted because of the extra space added to the button.
            CheckButton.Location = new Point(375, 539);
            // A highlight placed at 0,0 covers the normal button art, so the check button always
            // shows its highlighted state.
            CheckButton.ButtonHighlight.Location = new Point(0, 0); // Means we're always showing the highlighted state.

            // Setup the scroll pane of the passage.
            if (_hasPassage)
            {
                _scrollPane.PaneBackgroundColor = new Color(255, 255, 255, 0);
                _scrollPane.ScrollIncrement = 50;
                _scrollPane.ZIndex = -8;
                _scrollPane.Location = new Point(PANEL_OUTSIDE_MARGIN + PANEL_INSIDE_X_MARGIN,
                    PANEL_OUTSIDE_MARGIN + PANEL_INSIDE_Y_MARGIN);

                _scrollOverlay.ZIndex = -7;
                _scrollOverlay.Location = new Point(_scrollPane.X, 0);

                var passageText = Factory.TextFactory.Create(Data.TestPassage.Text.Trim(), null);
                passageText.FontFamily = FONT_FAMILY;
                passageText.FontSize = PASSAGE_FONT_SIZE;
                passageText.Location = new Point(0, 0);

                _scrollPane.AddItem(passageText, 0, 0);
                // The width is set after adding the text to the pane, using the pane's visible
                // width, so the passage wraps inside the scroll area.
                passageText.Width = _scrollPane.VisibleWidth;

                QuestionDisposables.Add(_scrollPane);
                QuestionDisposables.Add(_scrollOverlay);
                QuestionDisposables.Add(passageText);
            }

            // The pop-up message telling the students that we need to click done again.
            _popUp.Location = new Point(19.5, 19.5);
            _popUp.ZIndex = 10;
            _popUp.Enable();
            // Keeps clicks on the pop-up from falling through to the shield or the options beneath
            // it.
            _popUp.PassthroughEvents = false;
            _popUp.Visible = false;

            // Set relative to the pop-up, its parent, so the close button sits near the pop-up's
            // top-right corner.
            _popUpClose.Location = new Point(750 - 30, -15);
            _popUpClose.Enable();
            _popUpClose.PassthroughEvents = false;
            _popUpClose.Pressed += OnPopUpClose;

            _eventShield.Location = new Point(0, 0);
            // Sits above the answers and scroll pane, with ZIndex -10 to -7, but below the pop-up
            // at 10, so early clicks hit the shield while the pop-up stays clickable.
            _eventShield.ZIndex = 5;
            _eventShield.Enable();
            // Without this the clicks would pass through to the options and the shield would not
            // block answering.
            _eventShield.PassthroughEvents = false;
            _eventShield.Pressed += OnEventShieldIntercept;

            QuestionDisposables.Add(_popUp);
            QuestionDisposables.Add(_popUpClose);
            QuestionDisposables.Add(_eventShield);
            QuestionDisposables.Add(_eventShieldTimer);
        }

        /// <summary>
        /// Play audio for the current question.
        /// </summary>
        public override void Play()
        {
            // When there is no begin audio the stop handler is called directly, so input is
            // enabled and the shield timer starts either way.
            if (_beginAudio != null)
                AudioManager.Play(_beginAudio, false);
            else
                OnStopBeginAudio(this, null);

            // Registers the timeout prompt that matches the passage state, so it is the one played
            // for this question's instruction.
            AudioManager.SetLastInstruction(_timeoutAudio);
        }

        /// <summary>
        /// Cleans up check button sfx and then forwards it on.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected override void CheckButtonPressed(object sender, PressEventArgs args)
        {
            // Plays the click at half volume, then the base class handles the check.
            AudioManager.PlaySfx(ClickSfx,.5f);
            base.CheckButtonPressed(sender, args);
        }

        /// <summary>
        /// dispose
        /// </summary>
        public override void Dispose()
        {
            if (_beginAudio != null)
                _beginAudio.Stopped -= OnStopBeginAudio;
            // Removes the handlers added in SetUp before the base dispose, so disposed sprites do
            // not call back into this instance.
            _radioMarks.ForEach(x => x.Pressed -= OnRadioPressed);
            _popUpClose.Pressed -= OnPopUpClose;
            _eventShield.Pressed -= OnEventShieldIntercept;
            _eventShieldTimer.ActivityTimerEventHandler -= OnTimerEnd;
            base.Dispose();
        }

        /// <summary>
        /// When the being audio stops, we wish to enable user interactivity.
        /// </summary>
        /// <param name="sender"></param>
        private void OnStopBeginAudio(object sender, AudioEventArgs audioEventArgs)
        {
            EnableUserInput();
            // Once the student has closed the pop-up the maximum number of times, the shield is
            // dropped at once instead of waiting for the reading delay. This check runs again on
            // every question because the count lives in the shared map.
            if (PopUpCount < POP_UP_COUNT_MAX)
                _eventShieldTimer.Start();
            else
                _eventShield.Visible = false;

            
            // The base prompt plays only after the begin audio has stopped, or at once when there
            // is no begin audio, so the two never overlap.
            base.Play();
        }

        /// <summary>
        /// Plays the click sound and marks the radio of the pressed option.  Makes sure
        /// we're only processing clicks on our options sprites.
        /// </summary>
        /// <param name="sender"></param>
        private void OnOptionPressed(object sender, PressEventArgs e)
        {
            var sprite = sender as ISprite;
            // Only our own option sprites are accepted; any other sender throws.
            if(sprite != null && Options.Contains(sprite))
            {
                AudioManager.PlaySfx(ClickSfx,.5f);
                // Clearing every mark before highlighting the pressed one keeps exactly one radio
                // selected.
                _radioMarks.ForEach(x => x.Unhighlight());
                GetRadioFromOption(sprite).Highlight();
            }
            else
            {
                throw new Exception("OnOptionPressed called from an invalid and/or non-sprite option.");
            }
        }

        /// <summary>
        /// Make sure that we're only processing clicks from our radio
        /// sprites.  If not in the list, we throw.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnRadioPressed(object sender, PressEventArgs args)
        {
            var graphic = sender as IGraphic;
            // Clicking a mark acts as if its parent option was clicked, including passing it to
            // the base single-selection handling.
            if (graphic != null && _radioMarks.Contains(graphic))
                SimulateOptionPress(GetOptionFromRadio(graphic));
            else
            {
                throw new Exception("OnRadioPressed called from an invalid and/or non-graphic option.");
            }
        }

        /// <summary>
        /// IF the student has not played the sound, then we display the do your best dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEventShieldIntercept(object sender, PressEventArgs e)
        {
            // Any click on the shield before the reading delay ends shows the encouragement pop-up
            // instead of reaching the answers beneath it.
            _popUp.Visible = true;
        }

        /// <summary>
        /// Closing the pop up should unprotect the answer area after the 2nd time.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPopUpClose(object sender, PressEventArgs e)
        {
            _popUp.Visible = false;
            // Each close counts toward the limit; on the second close the shield and its timer are
            // removed so the student can answer without waiting.
            PopUpCount++;
            if (PopUpCount >= POP_UP_COUNT_MAX)
            {
                _eventShield.Visible = false;
                _eventShieldTimer.Stop();
            }
        }

        /// <summary>
        /// The time has run out.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="activityTimerEventArgs"></param>
        private void OnTimerEnd(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            _eventShield.Visible = false;
        }

        /// <summary>
        /// Will not only send out option highlight state, but will also send it through the check button.
        /// </summary>
        /// <param name="option"></param>
        protected void SimulateOptionPress(ISprite option)
        {
            // Marks the radio first, then passes the press to the base single-selection logic.
            OnOptionPressed(option, new PressEventArgs());
            SingleSelectionAnswerPressed(option, new PressEventArgs());
        }

        /// <summary>
        /// Make sure to get our option graphic correctly.
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        protected IGraphic GetRadioFromOption(ISprite option)
        {
            // Throws if the option has no radio mark among its children.
            return option.Children.Select(x => x as IGraphic).First(x => _radioMarks.Contains(x));
        }

        /// <summary>
        /// Gets the option from the radio graphic.
        /// </summary>
        /// <param name="radio"></param>
        /// <returns></returns>
        protected ISprite GetOptionFromRadio(IGraphic radio)
        {
            return radio.ParentSprite;
        }

        /// <summary>
        /// The currently selected option.
        /// </summary>
        protected ISprite SelectedOption
        {
            // Throws unless exactly one option is highlighted, so it fails when nothing is
            // selected.
            get { return Options.Single(x => (x is IHighlightable) && (x as IHighlightable).IsHighlighted); }
        }

        /// <summary>
        /// The sprite that contains the correct tag.  It should only be one.
        /// </summary>
        protected ISprite CorrectOption
        {
            // Throws unless exactly one option has a "Correct" var, and casts that var to bool.
            get { return Options.Single(x => (bool) x.Vars["Correct"]); }
        }
    }
}
