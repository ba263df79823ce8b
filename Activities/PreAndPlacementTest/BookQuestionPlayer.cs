/*
 * Shows a reading-comprehension question in two phases: a passage phase that shows the passage,
 * its illustration and intro narration, and a question phase that shows the question text, answer
 * options and question audio. Initialize creates the sprites and audio and returns download waits.
 * SetUp then lays them out and builds the two audio sequences, and Play picks which phase starts.
 * The move-on button (MoveOnButton) switches from the passage phase to the question phase. For
 * passages with more than one page, arrow buttons turn pages and store the current page in the
 * dictionary supplied by the dependencies. A player built later with the same dictionary can then
 * reopen the passage at that page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.BaseClasses;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.WireEntities;
using Imagine.Interface.Entities;

namespace Imagine.Activities.PreAndPlacementTest
{
    /// <summary>
    /// Special QuestionPlayer to handle the unique Text parts of Comprehension Questions
    /// </summary>
    abstract class BookQuestionPlayer : TestQuestionPlayer
    {
        /// <summary>
        /// Dictionary key for the last page shown, stored as a decimal string so it can be parsed
        /// back in the constructor.
        /// </summary>
        private const string PREVIOUS_QUESTION_PAGE_NUM_KEY = "previousQuestionPageNum";
        /// <summary>
        /// Dictionary key read in the constructor; in unit-test passage mode, Play compares its
        /// value with the current passage id.
        /// </summary>
        private const string PREVIOUS_QUESTION_PASSAGE_ID_KEY = "previousQuestionPassageID";
        /// <summary>
        /// Page to open a multi-page passage at; it is 0 whenever the dictionary has no saved page
        /// or this is the first question of its passage.
        /// </summary>
        private readonly int _previousQuestionPageNum;
        
        protected IAudio ClickRightAnswer;
        protected AudioSequence QuestionAudioSequence;
        protected AudioSequence IntroAudioSequence;
        protected IGraphic PassageTextFrame;
        protected IText QuestionText;

        /// <summary>
        /// Set by a subclass during SetUp before SetUpForMultiPagePassage or the intro flashing
        /// handlers use it.
        /// </summary>
        protected PagedText PassageText;
        /// <summary>
        /// When false, PlayQuestionPart leaves the answer options hidden.
        /// </summary>
        protected bool SetUpAnswers = true;
        /// <summary>
        /// Selects the alternate media names, positions, highlight colour and passage-change rule.
        /// It must be set before Initialize runs, because Initialize already reads it.
        /// </summary>
        protected bool UnitTestPassageComp;

        /// <summary>
        /// Left edge of the question column; the question text and options take the screen width to
        /// the right of it, minus padding.
        /// </summary>
        private int QuestionAreaX = 470;
        private int ExternalBoxVerticalMargin = 60;
        private int ExternalBoxHorizontalMargin = 15;
        private int InternalBoxMargin = 10;
        private int OptionIndent = 25;
        private int OptionVerticalGap = 20;
        private IButtonSprite _leftArrow;
        private IButtonSprite _rightArrow;
        protected List<IGraphic> PassageIcons;
        private IGraphic _passageIconFrame;
        private IRectangleSprite _whiteBox;

        private IAudio _letsReadAnotherStory;
        private IAudio _letsReadOneMoreStory;
        private IAudio _nowWeAreGoingToReadStory;
        private IAudio _clickHereWhenReadyToTurnPage;
        private IAudio _whenYoureFinished;
        private IAudio _clickHereToTurnThePage;
        private int ButtonY = 265;
        /// <summary>
        /// Set once a second or later timeout has reached the base handling. After that, the
        /// move-on audio handlers no longer start or stop the move-on button flashing.
        /// </summary>
        private bool _navBarFlashing;
        /// <summary>
        /// Dictionary from the dependencies; the constructor reads it and each page turn writes to
        /// it.
        /// </summary>
        private readonly Dictionary<string, string> _questionToQuestionData;
        /// <summary>
        /// Stays null when the dictionary has no passage id; Play treats null as a new passage.
        /// </summary>
        private readonly string _previousQuestionPassageID;

        public BookQuestionPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
            _questionToQuestionData = dependencies.QuestionToQuestionData;
            // Resets the saved page for a new passage so the passage does not open at a page left
            // over from an earlier one.
            if (!_questionToQuestionData.ContainsKey(PREVIOUS_QUESTION_PAGE_NUM_KEY) || dependencies.IsFirstQuestionOfPassage)
            {
                _questionToQuestionData[PREVIOUS_QUESTION_PAGE_NUM_KEY] = "0";
            }
            // int.Parse throws if the stored value is not an integer string; this class only
            // writes "0" or a page number.
            _previousQuestionPageNum = int.Parse(_questionToQuestionData[PREVIOUS_QUESTION_PAGE_NUM_KEY]);

            if (_questionToQuestionData.ContainsKey(PREVIOUS_QUESTION_PASSAGE_ID_KEY))
            {
                _previousQuestionPassageID = _questionToQuestionData[PREVIOUS_QUESTION_PASSAGE_ID_KEY];
            }
        }
        


        public override WaitEvent[] Initialize()
        {
            var rebasedWaitEvents = base.Initialize();

            // The frame and media names depend on UnitTestPassageComp, so that flag must already
            // be set at this point.
            PassageTextFrame = Factory.GraphicFactory.Create(MediaSet, UnitTestPassageComp ? "PPT_passage_background" : "passage_frame");
            _passageIconFrame = Factory.GraphicFactory.Create(MediaSet, UnitTestPassageComp ? "PPT_spotillustration_frame" : "image_icon_frame");

            PassageIcons = new List<IGraphic>();
            // Creates one graphic for each graphic name of the passage, in the order they are
            // listed.
            foreach (var graphic in Data.TestPassage.MediaItems.GetGraphicNames().ToList())
            {
                PassageIcons.Add(Factory.GraphicFactory.Create(MediaSet, graphic));
            }
            

            _leftArrow = Factory.ButtonFactory.Create(MediaSet, "back_button", "back_button_hi");
            _rightArrow = Factory.ButtonFactory.Create(MediaSet, "forward_button", "forward_button_hi");

            // Registering the sprites in QuestionDisposables ties their lifetime to the question.
            QuestionDisposables.AddRange(new ISprite[] { PassageTextFrame, _passageIconFrame, _leftArrow, _rightArrow });
            foreach (var icon in PassageIcons)
            {
                QuestionDisposables.Add(icon);    
            }
            

            _letsReadAnotherStory = Factory.AudioFactory.Create(MediaSet, "PT_28", GetAudioTypeByAudioName("PT_28"));
            _letsReadOneMoreStory = Factory.AudioFactory.Create(MediaSet, "PT_29", GetAudioTypeByAudioName("PT_29"));
            _nowWeAreGoingToReadStory = UnitTestPassageComp ? Factory.AudioFactory.Create(MediaSet, "PPT_instruction_readpassage_audio", GetAudioTypeByAudioName("PPT_instruction_readpassage_audio")) :
                                            Factory.AudioFactory.Create(MediaSet, "PT_30", GetAudioTypeByAudioName("PT_30"));
            _clickHereWhenReadyToTurnPage = Factory.AudioFactory.Create(MediaSet, "PT_45", GetAudioTypeByAudioName("PT_45"));
            _whenYoureFinished = UnitTestPassageComp ? Factory.AudioFactory.Create(MediaSet, "PPT_instruction_finishedfirstquestion_audio", GetAudioTypeByAudioName("PPT_instruction_finishedfirstquestion_audio")) :
                                    Factory.AudioFactory.Create(MediaSet, "PT_31", GetAudioTypeByAudioName("PT_31"));
            // Loads PT_45 a second time as its own audio instance. This instance is the one
            // inserted into the intro sequence and given started and stopped handlers in
            // SetUpForMultiPagePassage.
            _clickHereToTurnThePage = Factory.AudioFactory.Create(MediaSet, "PT_45", GetAudioTypeByAudioName("PT_45"));
            ClickRightAnswer = UnitTestPassageComp ? Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickcorrectanswer_audio", GetAudioTypeByAudioName("PPT_instruction_clickcorrectanswer_audio")) :
                                Factory.AudioFactory.Create(MediaSet, "PT_33", GetAudioTypeByAudioName("PT_33"));

            // Only the first two icons get download waits when there are several. With exactly
            // one, Single is used, and Single throws if the passage has no graphics.
            if (PassageIcons.Count > 1)
            {
                return rebasedWaitEvents.Concat(new[]
                { 
                    new DownloadWaitEvent(PassageTextFrame),
                    new DownloadWaitEvent(_passageIconFrame),
                    new DownloadWaitEvent(PassageIcons[0]),
                    new DownloadWaitEvent(PassageIcons[1]),
                    new DownloadWaitEvent(_leftArrow),
                    new DownloadWaitEvent(_rightArrow),
                    new DownloadWaitEvent(_letsReadAnotherStory),
                    new DownloadWaitEvent(_letsReadOneMoreStory), 
                    new DownloadWaitEvent(_nowWeAreGoingToReadStory),
                    new DownloadWaitEvent(_clickHereWhenReadyToTurnPage),
                    new DownloadWaitEvent(_whenYoureFinished),
                    new DownloadWaitEvent(_clickHereToTurnThePage),
                    new DownloadWaitEvent(ClickRightAnswer)
                }).ToArray();
            }
            return rebasedWaitEvents.Concat(new[]
                { 
                    new DownloadWaitEvent(PassageTextFrame),
                    new DownloadWaitEvent(_passageIconFrame),
                    new DownloadWaitEvent(PassageIcons.Single()),
                    new DownloadWaitEvent(_leftArrow),
                    new DownloadWaitEvent(_rightArrow),
                    new DownloadWaitEvent(_letsReadAnotherStory),
                    new DownloadWaitEvent(_letsReadOneMoreStory), 
                    new DownloadWaitEvent(_nowWeAreGoingToReadStory),
                    new DownloadWaitEvent(_clickHereWhenReadyToTurnPage),
                    new DownloadWaitEvent(_whenYoureFinished),
                    new DownloadWaitEvent(_clickHereToTurnThePage),
                    new DownloadWaitEvent(ClickRightAnswer)
                }).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            PassageTextFrame.Location = UnitTestPassageComp ? new Point(20, 20) : new Point(41, 11);
            PassageTextFrame.ZIndex = 2;


            if (!UnitTestPassageComp)
            {
                // Places the check button 10 pixels right of the frame's bottom-right corner and
                // raises it by its own height, so its bottom edge lines up with the frame's
                // bottom.
                CheckButton.Location = PassageTextFrame.ScreenRect.BottomRight + new Point(10, -CheckButton.Height);
            }
            

            _passageIconFrame.ZIndex = UnitTestPassageComp ? 12 : 2;
            _passageIconFrame.Location = UnitTestPassageComp ? new Point(412, 290 - _passageIconFrame.Height / 2) : new Point(536, 300 - _passageIconFrame.Height/2);

            foreach (IGraphic passageIcon in PassageIcons)
            {
                // Reparenting to the frame means the location from GetIconPointInFrame is taken
                // relative to the frame, and the icons follow its visibility.
                passageIcon.ChangeParentTo(_passageIconFrame);
                if (TestType != TestType.Word)
                {
                    passageIcon.Resize(150, 150);
                }
                passageIcon.Location = GetIconPointInFrame(_passageIconFrame, passageIcon);
            }
            

            // With the default margins, the question area starts at Y = 60 + 10 = 70 and is padded
            // 15 + 10 = 25 on each side. The question text therefore starts at X = 470 + 25 = 495,
            // or 445 in unit-test mode, and is Width - 470 - 50 wide.
            int questionAreaY = ExternalBoxVerticalMargin + InternalBoxMargin;
            int questionAreaXPadding = ExternalBoxHorizontalMargin + InternalBoxMargin;

            QuestionText = Factory.TextFactory.Create(Data.Text);
            QuestionText.Location = UnitTestPassageComp ? new Point(QuestionAreaX + questionAreaXPadding - 50, questionAreaY) :
                new Point(QuestionAreaX + questionAreaXPadding, questionAreaY);
            QuestionText.ZIndex = 2;
            QuestionText.FontSize = 20;
            QuestionText.Width = Width - QuestionAreaX - 2 * questionAreaXPadding;
            QuestionText.SetHighlightColor(UnitTestPassageComp ? new Color(255, 140, 0) : HighlightColor);
            QuestionText.Visible = false;

            QuestionDisposables.Add(QuestionText);

            // The 18 is passed to SetUpAnswerTextBoxes; the options are hidden until
            // PlayQuestionPart shows them.
            Options = SetUpAnswerTextBoxes(Data.TestQuestionTestOptions.ToList(), 18);
            Options.ForEach(opt =>
            {
                opt.Width = Width - QuestionAreaX - 2 * questionAreaXPadding - OptionIndent;
                opt.Visible = false;
            });
            // Spreads the options from 20 pixels below the question text down to Height - 70, or
            // Height - 100 in unit-test mode, each indented 25 pixels.
            Options.EvenlyDistribute(new Point(QuestionText.X + OptionIndent, QuestionText.Y + QuestionText.Height + OptionVerticalGap),
                UnitTestPassageComp ? new Point(QuestionText.X + OptionIndent, (Height - questionAreaY - 30)) : new Point(QuestionText.X + OptionIndent, Height - questionAreaY)); 

            // The white box is the bounding rectangle of the question and all options plus a
            // 10-pixel margin, so it has to be built after they are positioned.
            _whiteBox = Factory.RectangleFactory.Create(Options.Concat<ISprite>(new[] { QuestionText }).BoundingRect(InternalBoxMargin));
            _whiteBox.SetColor(BoxBackgoundColor);
            _whiteBox.Visible = false;
            QuestionDisposables.Add(_whiteBox);
            
            IntroAudioSequence = new AudioSequence();
            // A new passage opens with the read-a-story line, otherwise with the
            // read-another-story line. The finished line always comes last, and
            // SetUpForMultiPagePassage may later insert the page-turn line at index 1, between
            // them.
            if (IsNewPassage)
            {
                IntroAudioSequence.Audios.Add(_nowWeAreGoingToReadStory);
            }
            else
            {
                IntroAudioSequence.Audios.Add(_letsReadAnotherStory);
            }
            IntroAudioSequence.Audios.Add(_whenYoureFinished);

            // Left empty here; if it stays empty, PlayQuestionPart enables input at once instead
            // of waiting for this sequence to stop.
            QuestionAudioSequence = new AudioSequence();

            _passageIconFrame.Visible = false;

            QuestionAudioSequence.Stopped +=QuestionSequenceStopped;
        }

        private void QuestionSequenceStopped(object s, AudioSequenceEventArgs e)
        {
            // In unit-test mode this records the sequence's first audio, so the sequence needs at
            // least one audio there; otherwise it records the click-the-right-answer line.
            AudioManager.SetLastInstruction(UnitTestPassageComp ? QuestionAudioSequence.Audios[0] : ClickRightAnswer);
            EnableUserInput();
        }

        protected void IntroSequenceStopped(object s, AudioSequenceEventArgs e)
        {
            PassageText.StopFlashing();
        }

        protected void IntroSequenceStarted(object s, AudioSequenceEventArgs e)
        {
            PassageText.StartFlashing();
        }

        /// <summary>
        /// Disables the move-on button and starts it flashing, unless repeated timeouts have
        /// already set it flashing.
        /// </summary>
        protected void MoveOnAudioStarted(object sender, AudioEventArgs args)
        {
            NavBar.EnableButton(NavBarButton.MoveOnButton, false);

            NavBar.LegacyShow(false);

            if (!_navBarFlashing)
            {
                NavBar.StartFlashing(NavBarButton.MoveOnButton);
            }
        }

        protected void MoveOnAudioStopped(object sender, AudioEventArgs args)
        {
            if (!_navBarFlashing)
            {
                NavBar.StopFlashing(NavBarButton.MoveOnButton);    
            }

            // Re-enables input only if it is disabled, so the user can act once this audio has
            // finished.
            if (!UserInput.IsEnabled)
            {
                EnableUserInput();
            }
        }


        public override void Play()
        {
            base.Play();
            if (!UnitTestPassageComp)
            {
                if (IsNewPassage)
                {
                    PlayPassagePart();
                }
                else
                {
                    PlayQuestionPart();
                }
            }
            else
            {
                string currentPassageId = Data.TestPassage.PassageId;

                // In unit-test mode a passage phase is played when the stored passage id is
                // missing or differs from the current one. For example, a null stored id with
                // current id "P1" takes the passage branch.
                if (_previousQuestionPassageID != currentPassageId || _previousQuestionPassageID == null)
                {
                    PlayPassagePart();
                }
                else
                {
                    PlayQuestionPart();
                }
            }
        }

        private void PlayPassagePart()
        {
            // Setting opacity to 0 hides the check button during the passage; PlayQuestionPart
            // checks for exactly 0 to decide whether to fade it back in.
            CheckButton.Opacity = 0;
            _passageIconFrame.Visible = true;
            AudioManager.PlayInstruction(IntroAudioSequence, false);
        }

        public virtual void PlayQuestionPart()
        {
            // Fades the check button in only if the passage phase hid it; it is already visible
            // when play starts directly with the question.
            if (CheckButton.Opacity == 0)
            {
                CheckButton.FadeIn(250);
            }
            _passageIconFrame.Visible = false;
            if (!UnitTestPassageComp)
            {
                _whiteBox.Visible = true;
            }
            QuestionText.Visible = true;

            if (SetUpAnswers)
            {
                Options.ForEach(opt => opt.Visible = true);
            }

            //Sound Stuff
            AudioManager.PlayInstruction(QuestionAudioSequence, false);
            // With no audio nothing is left to wait for, so input is enabled at once. Otherwise
            // input stays disabled until QuestionSequenceStopped enables it.
            if (QuestionAudioSequence.Audios.Count == 0)
            {
                EnableUserInput();
            }
            else
            {
                DisableUserInput();
            }
            NavBar.LegacyShow(false);
        }

        public override void Dispose()
        {
            // Detaches the handlers added here and in SetUpForMultiPagePassage and subclass SetUp,
            // so the audio and buttons no longer call back into this disposed player.
            IntroAudioSequence.Started -= IntroSequenceStarted;
            IntroAudioSequence.Stopped -= IntroSequenceStopped;
            QuestionAudioSequence.Stopped -= QuestionSequenceStopped;

            _clickHereToTurnThePage.Started -= ClickHereToTurnThePageOnStarted;
            _clickHereToTurnThePage.Stopped -= ClickHereToTurnThePageOnStopped;

            _leftArrow.Pressed -= LeftArrowOnPressed;
            _rightArrow.Pressed -= RightArrowOnPressed;
            base.Dispose();
        }

        public override void TimeOutQuestion(int times, Action baseTimeout)
        {
            // The first timeout only flashes the move-on button. Every later timeout runs the base
            // timeout handling and sets _navBarFlashing.
            switch (times)
            {
                case 1:
                    NavBar.StartFlashing(NavBarButton.MoveOnButton);
                    break;
                default:
                    base.TimeOutQuestion(times, baseTimeout);
                    _navBarFlashing = true;
                    break;
            }
        }

        public override void MoveOnButton(Action baseMoveOn)
        {
            // Ends the passage phase by showing the question; baseMoveOn is not invoked.
            NavBar.DisableButton(NavBarButton.MoveOnButton, true);
            NavBar.LegacyShow(false);
            PlayQuestionPart();
        }

        protected void SetUpForMultiPagePassage()
        {
            // Inserts the page-turn line after the opening line, making the intro read-story,
            // click-to-turn, then when-finished.
            IntroAudioSequence.Audios.Insert(1, _clickHereToTurnThePage);
            PassageText.GoToPage(_previousQuestionPageNum);
            _leftArrow.ZIndex = 2;
            // Puts the arrows just left and just right of the passage frame at Y = 265.
            _leftArrow.Location = new Point(PassageTextFrame.Location.X - _leftArrow.Width, ButtonY);
            _leftArrow.Enable();
            _rightArrow.ZIndex = 2;
            _rightArrow.Location = new Point(PassageTextFrame.Location.X + PassageTextFrame.Width, ButtonY);
            _rightArrow.Enable();
            UpdatePageButtons();
            _clickHereToTurnThePage.Started += ClickHereToTurnThePageOnStarted;
            _clickHereToTurnThePage.Stopped += ClickHereToTurnThePageOnStopped;
            _leftArrow.Pressed += LeftArrowOnPressed;
            _rightArrow.Pressed += RightArrowOnPressed;
        }

        void RightArrowOnPressed(object s, PressEventArgs e)
        {
            PassageText.PageForward();
            // Saves the new page into the dictionary so the passage can reopen there for the next
            // question of the same passage.
            _questionToQuestionData[PREVIOUS_QUESTION_PAGE_NUM_KEY] = "" + PassageText.CurrentPage;
            UpdatePageButtons();
        }

        void LeftArrowOnPressed(object s, PressEventArgs e)
        {
            PassageText.PageBackward();
            _questionToQuestionData[PREVIOUS_QUESTION_PAGE_NUM_KEY] = "" + PassageText.CurrentPage;
            UpdatePageButtons();
        }

        void ClickHereToTurnThePageOnStopped(object s, AudioEventArgs e)
        {
            _rightArrow.StopFlashing();
        }

        void ClickHereToTurnThePageOnStarted(object s, AudioEventArgs e)
        {
            _rightArrow.StartFlashing();
        }

        private void UpdatePageButtons()
        {
            // An arrow that cannot turn further is disabled and dimmed to 40% opacity, not hidden.
            if (PassageText.CanPageForward)
            {
                _rightArrow.Enable();
                _rightArrow.Opacity = 1.0;
            }
            else
            {
                _rightArrow.Disable();
                _rightArrow.Opacity = .4;
            }

            if (PassageText.CanPageBackward)
            {
                _leftArrow.Enable();
                _leftArrow.Opacity = 1.0;
            }
            else
            {
                _leftArrow.Disable();
                _leftArrow.Opacity = .4;
            }
        }
    }
}
