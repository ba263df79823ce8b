/*
 * Runs a state-machine lesson that introduces fables and folktales: a splash screen and a yes/no
 * prompt, background pages, a paged book read aloud with synchronized text highlighting, a
 * four-answer multiple-choice question allowing two wrong tries, and a wrap-up on the lesson page.
 * Each [State] method is called by StateManager with an Interaction index, and each case starts
 * work and usually waits on the returned events before the next index is run. Button handlers,
 * AnswerHandler, OnMoveOnButton and TimedOut move control between states with GoToState.
 * InitGlobalMedia (Intro case 0) must run before any other state touches media, and InitBookMedia
 * (Background case 6) before the reading states. The page lists, the _currentPage/_nextPage pair
 * advanced by FadeInPage, and the per-page _audioSyncHighlighter are shared by the reading and
 * wrap-up states.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.IntroToFablesAndFolktales
{
    [ProductFeature(Product.Software)]
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Public)]
    public class IntroToFablesAndFolktales : Activity
    {
        //Constant values used for readability for StateMethod
		protected const int IntroState = 100;
		/// <summary>
		/// These ids are passed to the State attributes and to GoToState. Some are also reused as
		/// z-index values: BackgroundState (200) for the yes/no buttons, ReadTheBookState (300) for
		/// the small lesson icon and QuestionState (400) for page text.
		/// </summary>
		protected const int YesState = 101;
		protected const int NoState = 102;
		protected const int BackgroundState = 200;
		protected const int ReadTheTitleState = 250;
		protected const int ReadTheBookState = 300;
		protected const int QuestionState = 400;
		protected const int ReadAnswerState = 401;
		protected const int SelectedButtonState = 402;
		protected const int CorrectState = 403;
		protected const int FirstIncorrectState = 404;
		protected const int SecondIncorrectState = 405;
        protected const int QuestionWithComponent = 406;
        protected const int TimeOutWithoutInputState = 407;
		protected const int WrapUpState = 500;

        /// <summary>
        /// Loaded once in the constructor from the dataset; it supplies the page texts, the move-on
        /// flags and the question with its four answer texts.
        /// </summary>
        private readonly IntroToFablesAndFolktalesData _activityData;
        private readonly IAudioSyncHighlighterFactory _iAudioSyncHighlighterFactory;
        private readonly IMultipleChoiceFactory _multipleChoiceFactory;
        /// <summary>
        /// _pageTexts, _pageGraphics, _pageAudios and _shouldMoveOn are parallel lists indexed by
        /// page number and filled together by InitBookMedia. _pageGraphics holds null for pages
        /// without art, and several helpers branch on that null.
        /// </summary>
        private readonly List<IText> _pageTexts = new List<IText>();
        private readonly List<IGraphic> _pageGraphics = new List<IGraphic>();
        private readonly List<IAudio> _pageAudios = new List<IAudio>();
        /// <summary>
        /// Keys run from "Instruct1" to "Instruct30", created in InitGlobalMedia; answer audio
        /// names from the data are also looked up here.
        /// </summary>
        private readonly Dictionary<string, IAudio> _instructAudios = new Dictionary<string, IAudio>();
        private readonly List<bool> _shouldMoveOn = new List<bool>();
        private readonly Color _highlightColor = Colors.DarkOrange;

		private IRectangleSprite _textBackground;
		private IRectangleSprite _container;
		private IRectangleSprite _background;

        private IText _lessonText;
		
		/// <summary>
		/// _nextPage is the page being prepared and _currentPage the page on screen; FadeInPage
		/// copies the first into the second and then increments _nextPage.
		/// </summary>
		private int _nextPage;
		private int _currentPage;
		private int _selectedAnswer;
        /// <summary>
        /// Counts presses of the check button; CheckButtonHandler uses it to choose between the
        /// first and second incorrect states.
        /// </summary>
        private int _answerTries = 0;
		
		private const int ActivityHeight = 600;
		private const int ActivityWidth = 800;
		private const int DefaultFontSize = 30;
		private const int StartOfBook = 0;
		/// <summary>
		/// FadeOutDuration is used as the length of both fade-outs and fade-ins, and FadeInDelay as
		/// the start delay for both.
		/// </summary>
		private const int FadeOutDuration = 1000;
		private const int FadeInDelay = 0;
		private const int FadeInDuration = 1000;

		private IAudio _letsGoAudio;
		private IAudio _titleAudio;
		private IAudio _incorrectSfx;
		private IAudio _correctSfx;

        private IGraphic _oldBookGraphic;
        private IGraphic _momAndDaughterGraphic;
        private IGraphic _lessonIconGraphic;
        private IGraphic _storyTellerGraphic;
        private IGraphic _characterPageGraphic;
        private IGraphic _questionPanelGraphic;
        private IGraphic _splashScreen;
        private IGraphic _lessonIconGraphicSmall;

		private IButtonSprite _noButton;
		private IButtonSprite _yesButton;
        private IButtonSprite _checkButton;

        /// <summary>
        /// Set by AnswerHandler to the selected answer's audio name and used as the dictionary key
        /// in SelectedButton.
        /// </summary>
        private string _answerAudioToPlay;

        private IMultipleChoice _multipleChoice;
        /// <summary>
        /// Holds the asynchronous creation of the multiple-choice component; its Value is read only
        /// after QuestionComponent has waited on it.
        /// </summary>
        private TaskWaitEvent<IMultipleChoice> _multipleChoiceWaitEvent;
        private bool _isCorrectAnswerSelected;
        /// <summary>
        /// True from the start of ReadAnswers until AnswerHandler runs; TimedOut uses it to tell a
        /// silent learner from other timeouts.
        /// </summary>
        private bool _hasNotSelectedAnswer;

        private IAudioSyncHighlighter _audioSyncHighlighter;

        public IntroToFablesAndFolktales(ActivityDependencies dependencies, IAudioSyncHighlighterFactory iAudioSyncHighlighterFactory, IMultipleChoiceFactory multipleChoiceFactory)
			: base(dependencies)
		{
            _activityData = new IntroToFablesAndFolktalesDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _iAudioSyncHighlighterFactory = iAudioSyncHighlighterFactory;
            _multipleChoiceFactory = multipleChoiceFactory;
		}

        #region TestParameters

        /// <summary>
        /// Read-only accessors that expose private sprites and data to subclasses.
        /// </summary>
        protected IButtonSprite test_yesButton { get { return _yesButton; } }
        protected IButtonSprite test_noButton { get { return _noButton; } }
        protected IButtonSprite test_checkbutton { get { return _checkButton; } }
        protected IMultipleChoice test_multipleChoice { get { return _multipleChoice; } }
        protected IntroToFablesAndFolktalesData test_activityData { get { return _activityData; } }
        protected IGraphic test_questionPanelGraphic { get { return _questionPanelGraphic; } }

        #endregion

        #region SetupStateMethods


        //AARDVARC doc subsection = 5.3 Itemize actions that create or modify visual assets
        [State(IntroState)]
        public void Intro()
		{
			// Loads media, fades in the splash screen, plays the title, swaps to the character
			// page with the old book on it, then waits for a yes or no press.
			switch(StateManager.Interaction)
			{
				case 0: //Init Splash Screen
                    InitGlobalMedia();
					break;
				case 1:
					// A null fade-out sprite means only the splash screen fades in, from opacity 0
					// at the origin.
					StateManager.WaitFor(FadeToSprite(null, _splashScreen, Point.Origin));
                    break;
                case 2: //Play the title
                    StateManager.WaitFor(AudioManager.Play(_titleAudio));
                    break;
				case 3:
					// Parenting the old book to the character page lets it fade in with that page
					// and be positioned relative to it.
					_oldBookGraphic.ChangeParentTo(_characterPageGraphic);
                    _oldBookGraphic.Width = 697.5;
                    _oldBookGraphic.Height = 465;
                    _oldBookGraphic.Location = new Point(51, 34);
                    StateManager.WaitFor(FadeToSprite(_splashScreen, _characterPageGraphic, Point.Origin));
					break;
				case 4: //Instruction 1 and 2
                    // The splash screen has already faded out during case 3's wait, so it can be
                    // disposed here.
                    _splashScreen.Dispose();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct1"]));
                    break;
                case 5: //Change parents for yes and no buttons and set their locations.
                    _yesButton.ChangeParentTo(_characterPageGraphic);
                    _noButton.ChangeParentTo(_characterPageGraphic);
					_yesButton.Location = new Point(225, 502);
					_noButton.Location = new Point(425, 502);
					break;
                case 6: //Enabling buttons and waiting for player choice
					// Instruct2 is not waited on, so the buttons are active while it plays. Either
					// button leaves this state, and both routes end up in BackgroundState.
					AudioManager.PlayInstruction(_instructAudios["Instruct2"]);
					_yesButton.Enable();
					_noButton.Enable();
					EnableUserInput(15000);
					_yesButton.Pressed += delegate(object sender, PressEventArgs args)
					{
						StateManager.GoToState(YesState);
					};
					_noButton.Pressed += delegate(object sender, PressEventArgs args)
					{
						StateManager.GoToState(NoState);
					};
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
        }
        #endregion

        //AARDVARC doc subsection = 2.2 Handle the learner clicking the yes button to choose which tale to read
        #region YesAnswerChoice
        [State(YesState)]
        public void YesAnswerChoice()
        {
			// Disables input so the buttons cannot fire again, plays the yes response, then moves
			// on to the background.
			switch(StateManager.Interaction){
				case 0:
					DisableUserInput(true);
					StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct3"]));
					break;
				case 1:
					StateManager.GoToState(BackgroundState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion
		
        //AARDVARC doc subsection = 2.3 Handle the learner clicking the no button to chose which tale to read
        #region NoAnswerChoice
        [State(NoState)]
        public void NoAnswerChoice()
        {
			// Same as YesAnswerChoice except it plays Instruct4.
			switch(StateManager.Interaction){
				case 0:
					DisableUserInput(true);
					StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct4"]));
					break;
				case 1:
					StateManager.GoToState(BackgroundState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
        }
        #endregion

        #region BackgroundStates
        //AARDVARC Doc section 3 + subsections = Phase 2 Design and Development Guidelines (P2DDG, page 28)
        [State(BackgroundState)]
        public void Background()
        {
            // Replaces the choice page with the storyteller and mother-and-daughter pages, then
            // the lesson page with the Instruct8 highlighter, builds the book media, and ends on
            // the Move On prompt.
            switch (StateManager.Interaction)
            {
                case 0: //Instruction 5 - 6
                    // The yes/no buttons and the old book are no longer needed once a choice is
                    // made; the character page is hidden and reused later.
                    _characterPageGraphic.Visible = false;
                    _yesButton.Dispose();
                    _noButton.Dispose();
                    _oldBookGraphic.Dispose();
                    // This fade is not waited on, so it runs alongside Instruct5.
                    FadeToSprite(null, _storyTellerGraphic, Point.Origin);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct5"]));
                    break;
                case 1:
                    // Both waits are registered in one interaction, so the crossfade and Instruct6
                    // start together.
                    StateManager.WaitFor(FadeToSprite(_storyTellerGraphic, _momAndDaughterGraphic, Point.Origin));
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct6"]));
                    break;
                case 2: //Instruction 7-9
                    //AARDVARC doc subsection = 3.1 Initialize the visual components for the fable/folktale background page (P2DDG, page 29)
                    _storyTellerGraphic.Dispose();
                    // SetupCharacterPage attaches the lesson text to the character page and leaves
                    // the page at opacity 0, ready for the fade in case 3.
                    SetupCharacterPage();
                    
                    // The highlighter ties Instruct8 to the lesson text, so the text is
                    // highlighted while Instruct8 plays in case 4.
                    _audioSyncHighlighter = _iAudioSyncHighlighterFactory.Create(InitializeAudioSequence(_instructAudios["Instruct8"]), _lessonText);
                    break;
                case 3:
                    // The character page fades in while the large lesson icon fades to full
                    // opacity and Instruct7 plays.
                    StateManager.WaitFor(FadeToSprite(_storyTellerGraphic, _characterPageGraphic, Point.Origin));
                    StateManager.WaitFor(_lessonIconGraphic.FadeTo(FadeOutDuration, 1, FadeInDelay));
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct7"]));

                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct8"]));
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct9"]));
                    break;
                case 6: //Instruction 10
                    //AARDVARC doc subsection = 3.2 Initialize the visual components for the book page State
                    InitBookMedia();
                    break;
                case 7:
                    //AARDVARC doc subsection = 3.3 Play the final instruction of the background page, and let the learner move on
                    _audioSyncHighlighter.Dispose();
                    ShowNavBar("Instruct10");
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region ReadTheTitle
        //AARDVARC doc subsection = 4.1 Gets the learner into the book state ready to read the second page of the book (P2DDG, page 31)
        [State(ReadTheTitleState)]
        public void ReadTheTitle()
        {
            // Hides the lesson page, prepares and fades in page 0, plays its audio between two
            // instructions, then hands off to the reading loop.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    HideNavBar();
                    break;
                case 1:
                    // The mother-and-daughter graphic is no longer used; the character page and
                    // icon fade to 0 rather than being disposed, because WrapUp shows them again.
                    _momAndDaughterGraphic.Dispose();
                    StateManager.WaitFor(_characterPageGraphic.FadeTo(FadeOutDuration, 0, FadeInDelay));
                    StateManager.WaitFor(_lessonIconGraphic.FadeTo(FadeOutDuration, 0, FadeInDelay));
                    break;
                //AARDVARC doc subsection = 4.2 Read the title of the tale chosen by the learner (P2DDG, page 31)
                case 2:
                    // _nextPage is 0 here, so page 0 is prepared; FadeInPage in the next case sets
                    // _currentPage to 0 and _nextPage to 1.
                    ChangePage();
                    break;
                case 3:
                    StateManager.WaitFor(FadeInPage());
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct11"]));
                    break;
                case 5:
                    // The highlighter created in ChangePage follows this audio over page 0's text.
                    StateManager.WaitFor(AudioManager.Play(_pageAudios[_currentPage]));
                    break;
                //AARDVARC doc subsection = 4.3 Begin reading the tale chosen by the learner (P2DDG, page 31)
                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct12"]));
                    break;
                case 7:
                    // Disposed before ReadingState's ChangePage creates a new highlighter for the
                    // next page.
                    _audioSyncHighlighter.Dispose();
                    StateManager.GoToState(ReadTheBookState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region ActivityReadingState
        //AARDVARC doc subsection = 4 through 4.2.3 + Phase 2 Design and Development Guidelines (P2DDG, page 32)
        [State(ReadTheBookState)]
        public void ReadingState()
        {
            // Shows one page per pass: fade out the old page, prepare and fade in the next, play
            // its audio, then either wait for Move On or re-enter this state for the following
            // page.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    HideNavBar();
                    break;
                case 1:
                    // Only the first page has nothing to fade out; after ReadTheTitle, _nextPage
                    // is at least 1 here.
                    if (_nextPage != StartOfBook)
                    {
                        StateManager.WaitFor(FadeOutPage()); // Begin fading out the current page
                    }
                    break;
                case 2:
                    ChangePage();
                    break;
                case 3:
                    StateManager.WaitFor(FadeInPage());
                    break;
                //AARDVARC doc subsection = 4.2.3 Play instruction 13 then allows the learner to move on if necessary
                case 4:
                    // This interaction waits on both the 2000 delay and the page audio before case
                    // 5 runs.
                    StateManager.WaitFor(Delay(2000));
                    StateManager.WaitFor(AudioManager.Play(_pageAudios[_currentPage]));

                    break;
                case 5:
                    _audioSyncHighlighter.Dispose();
                    // The flag comes from the page data. If true, the learner must press Move On;
                    // if false, the state restarts and the next page follows without input.
                    if (_shouldMoveOn[_currentPage] == true)
                    {
                        ShowNavBar("Instruct13");
                    }
                    else
                    {
                        StateManager.GoToState(ReadTheBookState);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Question
        //AARDVARC doc subsection = 5  through 5.1.4 + (P2DDG, page 33)    
        [State(QuestionState)]
        public void QuestionComponent()
        {
			// Builds the question screen, creates and downloads the multiple-choice component,
			// lays it out, reads the question, highlights the lesson icon, then goes on to reading
			// the answers.
			switch(StateManager.Interaction)
			{
				case 0:
                    //AARDVARC doc subsection = 5 Initialize visual components for the question component (P2DDG, page 33)
					HideNavBar();
					// The book container fades out, so the last page is hidden behind the new
					// question screen; WrapUp fades it back in.
					InitQuestionMeida();
                    StateManager.WaitFor(_container.FadeTo(FadeOutDuration, 0, FadeInDelay));
					break;
				case 1:
                    //AARDVARC doc subsection = 5.1 Initialize the parts of the multiple choice component
                    Dictionary<string, Question> questionParts = new Dictionary<string, Question>
                                                                     {
                                                                         {
                                                                             "Question",
                                                                             new Question(
                                                                                 _activityData.Question.Question,
                                                                                 audioMediaName: "Instruct16"
                                                                                 )
                                                                             }
                                                                     };
					// The correct answer is at index 0, followed by the three distractors. Their
					// audio names (20, 18, 19, 21) match the index-to-audio switch in
					// HighlightAnswers.
					List<Answer> answers = new List<Answer>()
					{
						new Answer(
                            isCorrect: true, 
                            text: _activityData.Question.CorrectAnswer, 
                            audioMediaName: "Instruct20"
                            ),
						new Answer(
                            isCorrect: false, 
                            text: _activityData.Question.Distractor1,
                            audioMediaName: "Instruct18"
                            ),
						new Answer(
                            isCorrect: false, 
                            text: _activityData.Question.Distractor2,
                            audioMediaName: "Instruct19"
                            ),
						new Answer(
                            isCorrect: false, 
                            text: _activityData.Question.Distractor3,
                            audioMediaName: "Instruct21"
                            )
					};
					// Creation is asynchronous: this case waits on the event and case 2 reads its
					// Value.
					_multipleChoiceWaitEvent = InitMultipleChoiceComponent(questionParts, answers);
					StateManager.WaitFor(_multipleChoiceWaitEvent); 
					break;
				case 2:
					_multipleChoice = _multipleChoiceWaitEvent.Value;
					// Download is waited on before any layout properties are set in case 3.
					StateManager.WaitFor(_multipleChoice.Download());
					break;

				case 3:
					// Subscribed before ReadAnswers enables the answers, so the first selection is
					// already handled.
					_multipleChoice.AnswerSelected += AnswerHandler;

                    //AARDVARC doc subsection = 5.1.1 Values after multiple choice component is initialized
					_multipleChoice.Orientation = Orientation.Horizontal;
					// The question area sits at y 100 and is 25 high, so the answer area starting
					// at y 125 begins directly below it.
					_multipleChoice.QuestionBox.Width = 800;
					_multipleChoice.QuestionAreaHeight = 25;
					_multipleChoice.AnswerAreaHeight = 300;
					_multipleChoice.QuestionAreaLocation = new Point(0, 100);
					_multipleChoice.AnswerAreaLocation = new Point(0, 125);
					_multipleChoice.AnswerJustification = Justification.Center;
					_multipleChoice.QuestionJustification = Justification.Center;
					_multipleChoice.TextFontSize = DefaultFontSize;
					break;
				case 4:
					_multipleChoice.LayoutQuestionAndAnswers();
					break;
				case 5:
                    //AARDVARC doc subsection = 5.2 Cue the highlight of the lesson icon before reading the question (P2DDG, page 35)
					StateManager.WaitFor(_lessonIconGraphicSmall.FadeTo(FadeOutDuration, 1, FadeInDelay));
					StateManager.WaitFor(_background.FadeTo(FadeOutDuration, 1, FadeInDelay));
					// The question text appears while Instruct14 plays and the background and
					// small icon fade in.
					_multipleChoice.ShowQuestionArea();
					_multipleChoice.ShowQuestionPart("Question");
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct14"]));
					break;
				case 6:
                    // The small icon is highlighted only during Instruct15 and unhighlighted in
                    // case 7.
                    _lessonIconGraphicSmall.Highlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct15"]));
					break;
				case 7:
                    _lessonIconGraphicSmall.Unhighlight();
					StateManager.GoToState(ReadAnswerState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
        #endregion

        //AARDVARC doc subsection = 5.6 Play the question with series of highlights that alternate between the available answers (P2DDG, page 39)
        [State(ReadAnswerState)]
        public void ReadAnswers()
        {
            // Shows and enables the answers before any audio plays, so the learner can pick one at
            // any point; a pick goes through AnswerHandler to SelectedButtonState.
            switch (StateManager.Interaction)
            {
                case 0:
                    _multipleChoice.ShowAnswerArea();
                    EnableUserInput(15000);
                    _hasNotSelectedAnswer = true;
                    _multipleChoice.EnableAnswers();
                    // CheckButtonHandler reads the flags AnswerHandler stored; AnswerHandler is
                    // what enables the check button.
                    _checkButton.Pressed += CheckButtonHandler;
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct16"]));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct17"]));
                    break;
                case 3:
                    // Cases 3 to 6 step through display positions 0 to 3, highlighting each one
                    // while its answer audio plays.
                    StateManager.WaitFor(HighlightAnswers(0));
                    break;
                case 4:
                    StateManager.WaitFor(HighlightAnswers(1));
                    break;
                case 5:
                    StateManager.WaitFor(HighlightAnswers(2));
                    break;
                case 6:
                    StateManager.WaitFor(HighlightAnswers(3));
                    break;
                case 7:
                    // After the read-through, no answer is highlighted and input is re-enabled
                    // with the same 15000 value.
                    _multipleChoice.UnhighlightAnswers();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// index is a display position. RandomizedOrder maps it to the answer's index in the list
        /// built in QuestionComponent, and that index picks the audio recorded for that answer. For
        /// example, if position 1 holds original answer 0, position 1 is highlighted and Instruct20
        /// plays.
        /// </summary>
        private WaitEvent HighlightAnswers(int index)
        {
            _multipleChoice.UnhighlightAnswers();
            _multipleChoice.HighlightAnswer(index);
            int randomIndex = _multipleChoice.RandomizedOrder()[index];
            string audioToPlay = "";

            switch (randomIndex)
            {
                case 0:
                    audioToPlay = "Instruct20";
                    break;
                case 1:
                    audioToPlay = "Instruct18";
                    break;
                case 2:
                    audioToPlay = "Instruct19";
                    break;
                case 3:
                    audioToPlay = "Instruct21";
                    break;
            }
            return AudioManager.Play(_instructAudios[audioToPlay]);
        }

        //AARDVARC doc subsection = 5.7 Once the check button is selected, repeat the selected answer after showing which answer the learner selected (P2DDG, page 39)
        [State(SelectedButtonState)]
        public void SelectedButton()
        {
            // Replays the chosen answer's audio, then plays Instruct22 with the check button
            // flashing from its start to its stop.
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios[_answerAudioToPlay]));
                    break;
                case 1:
                    // These handlers are added every time this state runs, which is after each
                    // selection.
                    _instructAudios["Instruct22"].Started += delegate(object sender, AudioEventArgs args) {
                        _checkButton.StartFlashing();
                    };
                    _instructAudios["Instruct22"].Stopped += delegate (object sender, AudioEventArgs args) {
                        _checkButton.StopFlashing();
                    };
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct22"]));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        //AARDVARC doc subsection = 5.8 Play the sound to indicate the learner selected the correct answer (P2DDG, page 41)
        #region Correct
        [State(CorrectState)]
        public void Correct()
        {
			// Stops any audio still playing so the correct sound is heard alone, plays Instruct23,
			// then goes to the wrap-up.
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					AudioManager.InterruptAllAudio();
					StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx));
					break;
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct23"]));
					break;
				case 2:
					StateManager.GoToState(WrapUpState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}	
		}
		#endregion

        #region TimedOutWithoutInput
        /// <summary>
        /// Entered from TimedOut while no answer has been picked. It restarts input and replays
        /// Instruct17 with all answers highlighted for its duration.
        /// </summary>
        [State(TimeOutWithoutInputState)]
        public void TimedOutWithoutInput()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    EnableUserInput(15000);
                    _instructAudios["Instruct17"].Started += delegate(object sender, AudioEventArgs args) {
                        _multipleChoice.HighlightAnswers();
                    };
                    _instructAudios["Instruct17"].Stopped += delegate(object sender, AudioEventArgs args) {
                        _multipleChoice.UnhighlightAnswers();
                    };
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct17"]));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
		
        //AARDVARC doc subsection = 5.9 First wrong answer state (P2DDG, page 42)
        #region First_Incorrect
        [State(FirstIncorrectState)]
        public void First_Incorrect()
        {
            // Grays out and disables the wrong answer that was checked, so it cannot be picked
            // again while the others stay selectable.
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.InterruptAllAudio();
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx));
                    break;
                case 1:
                    _multipleChoice.UnhighlightAnswer(_selectedAnswer);
                    _multipleChoice.GrayAnswer(_selectedAnswer);
                    _multipleChoice.DisableAnswer(_selectedAnswer);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct24"]));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //AARDVARC doc subsection = 5.10 Second wrong answer state (P2DDG, page 42)
        #region Second_Incorrect
        [State(SecondIncorrectState)]
        public void Second_Incorrect()
        {
            // Grays and disables all four answers, then restores only the correct one and makes it
            // flash. Selecting it runs AnswerHandler, which stops the flashing.
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.InterruptAllAudio();
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx));
                    break;
                case 1:
                    _multipleChoice.UnhighlightAnswers();
                    _multipleChoice.GrayAnswer(0);
                    _multipleChoice.GrayAnswer(1);
                    _multipleChoice.GrayAnswer(2);
                    _multipleChoice.GrayAnswer(3);
                    _multipleChoice.DisableAnswers();
                    int correctAnswer = _multipleChoice.CorrectAnswer();
                    _multipleChoice.UngrayAnswer(correctAnswer);
                    _multipleChoice.EnableAnswer(correctAnswer);
                    _multipleChoice.StartFlashingAnswer(correctAnswer);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct25"]));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //AARDVARC Doc subsection 6+ = P2DDG, page 43
        #region WrapUp
        [State(WrapUpState)]
        public void WrapUp()
        {
            // Removes the question screen, fades the last book page back in and replays it with
            // highlighting, then shows the lesson page again and ends with the Let's Go button.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disposing the component removes the sprites it created.
                    _multipleChoice.Dispose(); //AARDVARC doc subsection = 5.11 Dispose of the unknown components that the multiple choice component created
                    StateManager.WaitFor(_background.FadeTo(FadeOutDuration, 0, FadeInDelay));
                    StateManager.WaitFor(_lessonIconGraphicSmall.FadeTo(FadeOutDuration, 0, FadeInDelay));
                    break;
                case 1:
                    // Not waited on, so the page reappears while Instruct26 plays.
                    _container.FadeTo(FadeOutDuration, 1, FadeInDelay);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct26"])); //AARDVARC doc subsection = 6.1 Highlight the main idea of the book (P2DDG, page 43)
                    // Highlighter for the last page, used by the audio in case 2 and disposed in
                    // case 4.
                    _audioSyncHighlighter = _iAudioSyncHighlighterFactory.Create(_pageAudios[_currentPage], _pageTexts[_currentPage]);
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_pageAudios[_currentPage]));
                    break;
                case 3: //AARDVARC doc subsection = 6.2 Reuse the character page graphic and remove the old book graphic (P2DDG, page 44)
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct27"]));
                    // The lesson text is replaced with a plural wording. SetupCharacterPage
                    // attaches the new text and resets the page to opacity 0 for case 5's fade.
                    _lessonText.Dispose();
                    _lessonText = InitializeText("What lessons did the characters learn?");
                    SetupCharacterPage();
                    break;
                case 4: //AARDVARC doc subsection = 6.3 Highlight the fables/folktales lessons character page
                    _audioSyncHighlighter.Dispose();
                    StateManager.WaitFor(_container.FadeTo(FadeOutDuration, 0, FadeInDelay));
                    break;
                case 5:
                    StateManager.WaitFor(_characterPageGraphic.FadeTo(FadeOutDuration, 1, FadeInDelay));
                    _lessonIconGraphic.FadeTo(FadeOutDuration, 1, FadeInDelay);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct14"]));
                    break;
                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios["Instruct30"]));
                    _lessonIconGraphic.Highlight();
                    break;
                case 7: //AARDVARC doc subsection = 6.4 Highlight the let’s go button and wait for user input to move on (P2DDG, page 44)
                    _lessonIconGraphic.Unhighlight();
                    EnableUserInput(15000);
                    // Instruct14 is reused in case 5; here Let's Go is enabled and flashing along
                    // with its audio.
                    AudioManager.PlayInstruction(_letsGoAudio);
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    NavBar.LegacyShow(false, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region EventMethods
        /// <summary>
        /// A correct answer always goes to CorrectState. Otherwise _answerTries picks the state: 0
        /// goes to the first incorrect state, 1 to the second. The counter also increases after a
        /// correct check.
        /// </summary>
        private void CheckButtonHandler(object sender, PressEventArgs e)
        {
            if(_isCorrectAnswerSelected)
            {
                StateManager.GoToState(CorrectState);
            }
            else
            {
                switch(_answerTries)
                {
                    case 0:
                        StateManager.GoToState(FirstIncorrectState);
                        break;
                    case 1:
                        StateManager.GoToState(SecondIncorrectState);
                        break;
                }
            }
            _answerTries++;
        }
        

        // AARDVARC doc subsection = 5.4 Handles the learner selecting an answer amongst the possible answers (P2DDG, page 38)
        public void AnswerHandler(object sender, AnswerSelectedEventArgs args)
        {
            // Clearing this flag means a later timeout goes to the base handling instead of
            // TimeOutWithoutInputState.
            _hasNotSelectedAnswer = false;
            _multipleChoice.UnhighlightAnswers();
            _multipleChoice.StopFlashingAnswer(args.Index); // AARDVARC Doc subsection = 5.7.1 If first or second wrong answer, make sure the answer doesn't flash anymore
            _multipleChoice.HighlightAnswer(args.Index);
            // The display index is kept so First_Incorrect can gray and disable exactly this
            // answer.
            _selectedAnswer = args.Index;
            _answerAudioToPlay = args.AnswerSelected.AudioMediaName;
            _isCorrectAnswerSelected = args.AnswerSelected.IsCorrect;
            _checkButton.Enable();
            StateManager.GoToState(SelectedButtonState);
        }
        #endregion

        //AARDVARC doc subsection = 3.1 Initialize the visual components for the fable/folktale background page (P2DDG, page 29)
        #region HelperMethods
        private void SetupCharacterPage()
        {
            // Used both in Background and in WrapUp. It leaves the page Visible but at opacity 0,
            // so a later FadeTo(…, 1, …) reveals it; the lesson icon is positioned but its opacity
            // is left unchanged.
            _characterPageGraphic.Location = Point.Origin;
            _lessonText.Location = new Point(130.0, 200.0);
            _lessonText.FontSize = DefaultFontSize;
            _lessonText.UnHighlightAllText();
            _lessonText.ChangeParentTo(_characterPageGraphic);
            _characterPageGraphic.Visible = true;
            _lessonText.Visible = true;
            _lessonText.SetHighlightColor(_highlightColor);
            _lessonIconGraphic.Location = new Point(275, 285);
            _characterPageGraphic.Opacity = 0;
        }

        //AARDVARC doc subsection = 4.4 + subsections = P2DDG, page 31
        private WaitEvent[] FadeOutPage()
        {
            // Chooses what to fade by whether the next page has art. With new art, ChangePage
            // builds a fresh container, so the whole old one fades out. Without art, only the
            // current text fades and the old art stays visible. For example, going from page 0
            // (art) to page 1 (no art), only page 0's text fades.
            List<WaitEvent> events = new List<WaitEvent>();
            //AARDVARC doc subsection = 4.4.1 if the page has art fade out the container the text and the art
			if(_pageGraphics[_nextPage] != null)
			{
            	events.Add(_container.FadeTo(FadeOutDuration, 0, FadeInDelay));
			}
			else
			{
            	events.Add(_pageTexts[_currentPage].FadeTo(FadeOutDuration, 0, FadeInDelay));
			}
			return events.ToArray();
        }    
        
        //AARDVARC doc subsection = 4.4.2 visual initializations when changing between pages page = P2DDG, page 32
        private void ChangePage()
        { 
			// Each call replaces _audioSyncHighlighter, so the previous one must already be
			// disposed, as the reading states do. When the next page has art, a new container is
			// built and the art is placed in it at z-index 100, below the text.
			_audioSyncHighlighter = _iAudioSyncHighlighterFactory.Create(_pageAudios[_nextPage], _pageTexts[_nextPage]);
            //AARDVARC doc subsection = 4.4.2.1 visual initializations for a graphic on the new page
			if(_pageGraphics[_nextPage] != null)
			{
	            _pageGraphics[_nextPage].Location = Point.Origin;
				SetupContainer();
	            _pageGraphics[_nextPage].ChangeParentTo(_container);
	            _pageGraphics[_nextPage].ZIndex = 100;
	            _pageGraphics[_nextPage].Opacity = 0;
			}

            //AARDVARC doc subsection = 4.4.2.2 visual initializations for the text on the new page
            SetupTextBox();
        }        
		
        //AARDVARC doc subsection = 4.4.3 fade in page page = P2DDG, page 32
        private WaitEvent[] FadeInPage(bool shouldForceFadeInPage = false)
        {
            // Fades in the new container when the page has art, because the whole container starts
            // at opacity 0. Otherwise only the new text fades in over the still-visible container.
            // Afterward _currentPage takes _nextPage and _nextPage increases by one: for example,
            // 0 and 1 become 1 and 2.
            List<WaitEvent> events = new List<WaitEvent>();
            if (_pageGraphics[_nextPage] != null || shouldForceFadeInPage)
            {
                events.Add(_container.FadeTo(FadeOutDuration, 1, FadeInDelay));
            }
            else 
            {
                events.Add(_pageTexts[_nextPage].FadeTo(FadeOutDuration, 1, FadeInDelay));
            }
            _currentPage = _nextPage;
            _nextPage++;
            return events.ToArray();
        }  
        
		//AARDVARC doc subsection = 4.4.2.1 visual initializations for a graphic on the new page
        private void SetupContainer()
        {
            // Each call creates a new full-screen rectangle at opacity 0 and replaces _container.
            // InitGlobalMedia calls it once so that _container exists before any page is built.
            _container = InitializeRectangleSprite();
            _container.Width = ActivityWidth;
            _container.Height = ActivityHeight;
            _container.Location = Point.Origin;
            _container.Opacity = 0;
        }     

        //AARDVARC doc subsection = 4.4.2.2 visual initializations for the text on the new page
        private void SetupTextBox()
        {
            //AARDVARC doc subsection = 4.4.2.2.a if there is no graphic for the new page dispose of the old text
            if (_pageGraphics[_nextPage] == null)
            {
                // With no new art the current container is reused, so the old text is disposed
                // rather than left underneath the new text.
                _pageTexts[_currentPage].Dispose();
            }
            // The text joins whatever container is current at opacity 0, so FadeInPage can reveal
            // it. Its z-index of 400 keeps it above page art at 100.
            _pageTexts[_nextPage].ChangeParentTo(_container);
            _pageTexts[_nextPage].Opacity = 0;
            _pageTexts[_nextPage].ZIndex = QuestionState;
            _pageTexts[_nextPage].FontSize = DefaultFontSize;
			_pageTexts[_nextPage].CenterAndLeftJustifyOnParent();
            // After centering, the x position set by centering is kept and y is fixed at 170.
            _pageTexts[_nextPage].Location = new Point(_pageTexts[_nextPage].X, 170);
            _pageTexts[_nextPage].SetHighlightColor(_highlightColor);
        }        
        


        private void ShowNavBar(string audioToPlay) // AARDVARC doc subsection = 4.2.3.1 Show the nav bar stuff with a flashing move on button
        {
            // The instruction is not waited on, so the nav bar appears and flashes Move On while
            // it plays.
            EnableUserInput(15000);
            AudioManager.PlayInstruction(_instructAudios[audioToPlay]);
            NavBar.EnableButton(NavBarButton.MoveOn);
            NavBar.StartFlashing(NavBarButton.MoveOn);
            NavBar.LegacyShow(false, false);
        }

        private void HideNavBar()
        {
            // Disables input and hides the nav bar, turning Move On off again.
            DisableUserInput(true);
            NavBar.LegacyHide(false);
            NavBar.DisableButton(NavBarButton.MoveOn,true);
           
        }
        /// <summary>
        /// Chooses the next state from the page on screen. Page 0 goes to the title sequence, a
        /// page before the last goes to reading, and the last page goes to the question. For
        /// example, with 8 pages and _currentPage 7, 7 is not less than 7, so QuestionState is
        /// chosen.
        /// </summary>
        public override void OnMoveOnButton()
        {
			if(_currentPage == 0)
			{
               StateManager.GoToState(ReadTheTitleState);
			}
			else if(_currentPage < _pageTexts.Count - 1){
				StateManager.GoToState(ReadTheBookState);
			}
			else{
                StateManager.GoToState(QuestionState);
            }
        }

        /// <summary>
        /// Only while an answer is still awaited does a timeout replay the prompt state; all other
        /// timeouts use the base behaviour.
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {

            if (_hasNotSelectedAnswer)
            {
                StateManager.GoToState(TimeOutWithoutInputState);
            }
            
            else
            {
                base.TimedOut(timedOutTimes);
            }
        }


        /// <summary>
        /// Returns one event per non-null sprite, so passing null for either side skips that fade.
        /// The incoming sprite is set to opacity 0 and moved before its fade starts. The
        /// fadeInDelay parameter applies only to the fade-in; the fade-out always uses FadeInDelay.
        /// </summary>
        public WaitEvent[] FadeToSprite(ISprite fadeOutSprite, ISprite fadeInSprite, Point fadeInPosition, int fadeInDelay = 0)
        {
            List<WaitEvent> events = new List<WaitEvent>();
            if (fadeOutSprite != null)
            {
                events.Add(fadeOutSprite.FadeTo(FadeOutDuration, 0, FadeInDelay));
            }
            if (fadeInSprite != null)
            {
                fadeInSprite.Opacity = 0;
                fadeInSprite.Location = fadeInPosition;
                events.Add(fadeInSprite.FadeTo(FadeOutDuration, 1, fadeInDelay));
            }

            return events.ToArray();
        }

        /// <summary>
        /// Loads every asset used before the book, including the highlight sprites for both lesson
        /// icons, and builds the first container.
        /// </summary>
        private void InitGlobalMedia()
        {
            _splashScreen = InitializeGraphic("SpalshScreen");
            _oldBookGraphic = InitializeGraphic("OldBook");
            _storyTellerGraphic = InitializeGraphic("StoryTeller");
            _momAndDaughterGraphic = InitializeGraphic("MomAndDaughter");
            _characterPageGraphic = InitializeGraphic("QuestionPage");
            _lessonIconGraphic = InitializeGraphic("LessonIcon");
            _lessonIconGraphic.HighlightSprite = InitializeGraphic("LessonIconHi");
            _lessonIconGraphicSmall = InitializeGraphic("LessonIconSm");
            _lessonIconGraphicSmall.HighlightSprite = InitializeGraphic("LessonIconSmHi");
            _lessonIconGraphic.Opacity = 0;
            _yesButton = InitializeButtonSprite("YesButton", "YesButton");
            _yesButton.ZIndex = BackgroundState;
            _noButton = InitializeButtonSprite("NoButton", "NoButton");
            _noButton.ZIndex = BackgroundState;
            _lessonText = InitializeText("What lesson did the characters learn?"); 
            SetupContainer();
			
			//AARDVARC doc subsection = 3 list of audio 
			for(int i = 1; i < 31; i++)
			{
				// The loop runs i from 1 to 30, creating Instruct1 through Instruct30 as mandatory
				// vocal audio.
				_instructAudios["Instruct" + i] = InitializeAudio("Instruct" + i, AudioType.Vocal, AudioRequirement.Mandatory);
			}
            _titleAudio = InitializeAudio("FFTitle");
			_letsGoAudio = InitializeAudio("LetsGo");
			_correctSfx = InitializeAudio("CorrectSfx", AudioType.Sfx);
			_incorrectSfx = InitializeAudio("IncorrectSfx", AudioType.Sfx);
        }

        /// <summary>
        /// Adds one entry per page to each parallel list, so all four lists share the same indices.
        /// </summary>
        private void InitBookMedia()
        {
            //AARDVARC doc subsection = 3.2.1.a initialize the pages to make up the book
            for (int i = 0; i < _activityData.Pages.Count; i++)
            {
                IntroToFablesAndFolktalesData.PageData pageData = _activityData.Pages[i];

                //AARDVARC doc subsection = 4.4.2.1 visual initializations for a graphic of a page (optional) + visual initializations for the text on the page
                switch (i)
                {
                    case 0:
                        _pageGraphics.Add(InitializeGraphic("PageArt" + (i + 1)));
                        break;
                    case 3:
                        _pageGraphics.Add(InitializeGraphic("PageArt" + (i + 1)));
                        break;
                    case 5:
                        _pageGraphics.Add(InitializeGraphic("PageArt" + (i + 1)));
                        break;
                    case 6:
                        _pageGraphics.Add(InitializeGraphic("PageArt" + (i + 1)));
                        break;
                    default:
                        _pageGraphics.Add(null);
                        break;

                }
                _pageTexts.Add(InitializeText(pageData.Text));
                _shouldMoveOn.Add(pageData.ShowMoveOn);
                // Page audio names are 1-based: page 0 uses PageAudio1.
                _pageAudios.Add(InitializeAudio("PageAudio" + (i + 1)));
            }
        }


        //AARDVARC doc subsection = 5 Initialize visual components for the question component (P2DDG, page 33)
        private void InitQuestionMeida()
        {
             //AARDVARC doc subsection = 5.3 Background for questions = P2DDG, pg 35
        	_background = InitializeRectangleSprite();
            // A full-screen sky-blue backdrop for the question screen; it starts at opacity 0 and
            // is faded in by QuestionComponent case 5.
            _background.Location = Point.Origin;
            _background.Width = ActivityWidth;
            _background.Height = ActivityHeight;
            _background.SetColor(Colors.SkyBlue);
            _background.Visible = true;

            //AARDVARC doc subsection = 5.4 Bottom Panel = P2DDG, pg 36
            _questionPanelGraphic = InitializeGraphic("QuestionPanel");
        	// The panel and the check button are nested under the background, so they fade with
        	// it.
        	_questionPanelGraphic.ChangeParentTo(_background);
        	_questionPanelGraphic.ZIndex = 0;
        	_checkButton = InitializeButtonSprite("CheckButton", "CheckButtonHi", "CheckButtonDown");
        	_checkButton.ChangeParentTo(_questionPanelGraphic);
        	// Subtracting half the button width from 400, the middle of the 800-wide activity,
        	// centers the button horizontally; the small icon is centered the same way.
        	_checkButton.Location = new Point(400 - _checkButton.Width/2, 465);
        	_lessonIconGraphicSmall.Location = new Point(400 - _lessonIconGraphicSmall.Width/2, 430);
        	_lessonIconGraphicSmall.Opacity = 0;
        	_lessonIconGraphicSmall.ZIndex = ReadTheBookState;
        	_questionPanelGraphic.Location = new Point(0, 68);
        	_background.Opacity = 0;
        }

		public TaskWaitEvent<IMultipleChoice> InitMultipleChoiceComponent(Dictionary<string, Question> questionParts, List<Answer> answers)
        {
            // Bundles the question parts and answers with the media set and the answer-box image
            // names, and returns the factory's pending event for the caller to wait on.
            TaskWaitEvent<IMultipleChoice> multipleChoice =  _multipleChoiceFactory.Create(new MultChoiceData(questionParts, answers)
            {
                MediaSet = MediaSet,
                AnswerBoxName = "AnswerBox" ,
                AnswerBoxHighlightName = "AnswerBoxHi" ,
                AnswerBoxDimName = "AnswerBoxDisabled" 
            });
            return multipleChoice;
        }
        #endregion
    }
}
