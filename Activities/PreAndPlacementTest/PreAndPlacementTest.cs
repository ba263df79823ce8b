/*
 * Runs a test section as an activity, one question at a time. Init builds the question list from
 * the previous activity's placement section or from the data provider, may shuffle it, restores
 * saved progress by dropping questions already answered, and wraps the list with instructional
 * questions for the test type. The PlayTestState handler steps through interactions that build a
 * player for the current question, wait for it, set it up and play it. The player's Answered event
 * advances the index, saves progress, and returns to PlayTestState or moves to ExitState, which
 * saves end data and calls LetsGo. The finale data set skips normal loading and plays an island
 * walk followed by a finale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Activities.PreAndPlacementTest;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Entities;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.WireEntities;



namespace Imagine.Activities.PreAndPlacementTest
{
	[ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.Media)]
	[ProductFeature(Product.Island)]
	public class PreAndPlacementTest : Activity
	{
		/// <summary>
		/// When DataSet equals this value, Init plays only the island walk and finale screens, and
		/// the exit code clears the saved visited locations and intro flag.
		/// </summary>
		private const int FinaleDataSetNumber = 30000;
		/// <summary>
		/// For this data set the exit code clears the saved visited locations and intro flag, the
		/// same as for the finale.
		/// </summary>
		private const int GrowthTestIntroDataSetNumber = 10001;
		/// <summary>
		/// State numbers matched by the State attributes below and passed to
		/// StateManager.GoToState.
		/// </summary>
		protected const int PlayTestState = 1;
		protected const int ExitState = 2;

		private readonly IDateTime _dateTime;
		private readonly IPreviousActivityData _previousActivityData;
		private readonly IVerticalScrollPaneFactory _verticalScrollPaneFactory;
		private readonly ISelectableTextFactory _selectableTextFactory;
		private readonly IDragToOrderFactory _dragToOrderFactory;
		/// <summary>
		/// Played in order by _currentQuestionNum. Init removes resumed questions that were already
		/// answered and adds instructional questions at the front and back, so indexes here are
		/// positions in the final list.
		/// </summary>
		private List<TestQuestion> _testQuestions;
		private PreAndPlacementTestDataProvider _data;	
		private TestQuestionPlayer _currentPlayer;
		/// <summary>
		/// Holds the player that was just answered until the next player has been set up. RunTest
		/// and ActivityEndSaveData release it.
		/// </summary>
		private TestQuestionPlayer _previousPlayer;
		private TestType _testType;
		private int _currentQuestionNum;
		private TestResultsManager _testResults;
		private double _minimumPortion;
		private LocationManager _locationManager;
		private IProtectedKeysManager _protectedKeysManager;
        /// <summary>
        /// Protected read-only views of private state for derived classes.
        /// </summary>
        protected PreAndPlacementTestDataProvider test_data
        {
		    get { return _data; }
        }

        protected List<TestQuestion> test_testQuestions
        {
		    get { return _testQuestions; }
        }

        /// <summary>
        /// Reads from _currentPlayer, so this throws NullReferenceException until RunTest has
        /// created the first player.
        /// </summary>
        protected List<Imagine.Interface.Sprites.ISprite> test_currentPlayer
        {
		    get { return _currentPlayer.test_Options; }
        }

        protected Imagine.Interface.Sprites.IButtonSprite test_CheckButton
        {
		    get { return _currentPlayer.test_CheckButton; }
        }

        /// <summary>
        /// Returns null unless the current player is a LexileTestsQuestionPlayer.
        /// </summary>
        protected Imagine.Interface.Sprites.IButtonSprite test_popUpClose
        {
		    get
		    {
		        if (_currentPlayer is LexileTestsQuestionPlayer)
		        {
		            return (_currentPlayer as LexileTestsQuestionPlayer).test_popUpClose;
		        }
		        return null;
		    }
        }

        protected TestType test_testType
        {
		    get { return _testType; }
        }

        protected int test_currentQuestionNum
        {
		    get { return _currentQuestionNum; }
        }

        protected TestResultsManager test_testResults
        {
		    get { return _testResults; }
        }

	    private bool _shouldRandomize;
		private List<string> _testFeedbackStrings;
		/// <summary>
		/// Filled only for Unit and Lexile tests. GetQuestionPlayer hands it to players only for
		/// those types.
		/// </summary>
		private Dictionary<string, int> _progressBarDict;
		private QuestionPlayerDependencies _dependencies;
		/// <summary>
		/// Keys for activity-specific saved data. The first three are written after every answer so
		/// that a later session can resume. IntroKey set to anything other than "true" stops the
		/// tutorial from being inserted.
		/// </summary>
		private const string TestSectionInstanceKey = "TestSectionInstance";
		private const string QuestionsCorrectKey = "QuestionsCorrect";
		private const string VisitedLocationsKey = "VisitedLocations";
		private const string IntroKey = "intro";

		/// <summary>
		/// Stores collaborators only. All loading happens in Init.
		/// </summary>
		public PreAndPlacementTest(ActivityDependencies dependencies, IDateTime dateTime,
			IPreviousActivityData previousActivityData, IVerticalScrollPaneFactory scrollPaneFactory, ISelectableTextFactory selectableTextFactory, IDragToOrderFactory dragToOrderFactory)
			: base(dependencies)
		{
			_dateTime = dateTime;
			_previousActivityData = previousActivityData;
			_protectedKeysManager = dependencies.ProtectedKeysManager;
			_verticalScrollPaneFactory = scrollPaneFactory;
			_selectableTextFactory = selectableTextFactory;
			_dragToOrderFactory = dragToOrderFactory;
		}

		/// <summary>
		/// If any step throws, including the ArgumentOutOfRangeException from
		/// AddInstructionalQuestions, the error is logged and LetsGo() ends the activity without
		/// building skipped results.
		/// </summary>
		protected override void Init()
		{
			try
			{
				if (DataSet == FinaleDataSetNumber)
				{
					DoFinaleInit();
					return;
				}

				_data = new PreAndPlacementTestDataProvider(DynamicDataProvider, DataSet);
				// A section passed on by the previous activity takes precedence over the data
				// provider. _data is still created because skill, unit number, the progress
				// dictionary and the fallback instance id come from it.
				if (_previousActivityData.PlacementTestSection != null)
				{
					_minimumPortion = _previousActivityData.PlacementTestSection.MinimumPortion;
					_testType = _previousActivityData.PlacementTestSection.GetTestTypeEnum();
					_testQuestions = _previousActivityData.PlacementTestSection.TestQuestions.ToList();
				}
				else
				{
					_minimumPortion = _data.GetMinimumPortion();
					_testType = _data.GetTestType();
					_testQuestions = _data.GetTestQuestions();
				}

				if (_testType == TestType.Unit || _testType == TestType.Lexile)
				{
					// Index 0 is the skill and index 1 is the unit number as text. Both are used
					// for the progress lookup and by the TestSectionFeedback player.
					_testFeedbackStrings = new List<string> { _data.GetSkill(), _data.GetUnitNumber().ToString() };
					_progressBarDict = _data.GetProgressDict(DataSet, _testFeedbackStrings[1]);
				}

				// Shuffling is on by default. Any saved value other than exactly "true" turns it
				// off.
				_shouldRandomize = GetActivitySpecific("Randomize", "true") == "true";
				if (_shouldRandomize)
				{
					// Randomize the order of test questions.
					var randomizer = new TestRandomizer {
						RandomizationOptions = new TestRandomizationOptions {
							SubsectionsForType = new Dictionary<ClientTestFormatType, Func<TestQuestion, string>> { // Choose passage or audio to shuffle by based on testQuestion format type
								{ClientTestFormatType.MultipleChoiceBeginningBook, question => question.TestPassage.Text},
								{ClientTestFormatType.MultipleChoiceBeginningBookAudio, question => question.TestPassage.Text},
								{ClientTestFormatType.MultipleChoiceLeveledBook, question => question.TestPassage.Text},
								{ClientTestFormatType.MultipleChoiceListeningCompAudio, question => question.TestPassage.MediaItems.GetAudioNames().First()},
							},
							UnshufflableTypes = new[] { // These test question types do not shuffle (either because they are instructional or order matters)
								ClientTestFormatType.MultipleChoiceLexileNative,
								ClientTestFormatType.AudioPictureMatch,
								ClientTestFormatType.IdentifyAudio,
								ClientTestFormatType.IdentifyLettersFromSound,
								ClientTestFormatType.IdentifySoundLocation,
								ClientTestFormatType.IdentifyWords,
								ClientTestFormatType.SelectLetters,
								ClientTestFormatType.SyllableCount,
								ClientTestFormatType.PassageComprehension,
                                ClientTestFormatType.PassageComprehensionDragToOrder,
                                ClientTestFormatType.PassageComprehensionMultCorrect,
								ClientTestFormatType.PassageComprehensionSelectText,
								ClientTestFormatType.PassageComprehensionCompareContrast
							}
						}
					};

					// The shuffle runs before answered questions are removed and before
					// instructional questions are added, so intros and outros keep their fixed
					// positions.
					_testQuestions = randomizer.ShuffleQuestionInstances(RandomFactory, _testQuestions);
				}

				_currentQuestionNum = 0;
				// Restores visited locations from the saved string. Init and DoFinaleInit both
				// build the manager this way.
				_locationManager = new LocationManager(GetActivitySpecific(VisitedLocationsKey, string.Empty), RandomFactory);
				// May remove already answered questions from _testQuestions in place. It must run
				// before AddInstructionalQuestions, which checks AnsweredQuestionIds to choose
				// between first-time and returning intros.
				_testResults = CreateTestResultsManager(_testQuestions, _dateTime);

				AddInstructionalQuestions();
				AddSkipControls();
			}
			catch (Exception ex)
			{
				LoggingManager.ErrorFormat("PreAndPlacementTest: Init failed. Error: {0}, Stack: {1}", ex.Message, ex.StackTrace);
				LetsGo();
			}
		}

		/// <summary>
		/// Resumes from saved data only when both saved keys are non-empty and the saved instance
		/// id equals the current placement section's id. On a match, answered questions are removed
		/// from the passed list. A mismatch, or any exception (including one from a null
		/// PlacementTestSection), falls through to a fresh manager.
		/// </summary>
		private TestResultsManager CreateTestResultsManager(List<TestQuestion> testQuestions, IDateTime dateTime)
		{
			var savedSectionInstance = GetActivitySpecific(TestSectionInstanceKey, string.Empty);
			var savedQuestionsCorrect = GetActivitySpecific(QuestionsCorrectKey, string.Empty);
			if (!string.IsNullOrEmpty(savedSectionInstance) && !string.IsNullOrEmpty(savedQuestionsCorrect))
			{
				try
				{
					var tenativeResults = new TestResultsManager(savedSectionInstance, savedQuestionsCorrect, _previousActivityData.PlacementTestSection.ServerDateTime, dateTime, DynamicDataProvider);
					if (tenativeResults.ResultsData.TestSectionInstanceId != _previousActivityData.PlacementTestSection.TestSectionInstanceId)
					{
						LoggingManager.WarnFormat("PreAndPlacementTest: Saved TestSectionResults ID ({0}) does not match engine results ID ({1}). Throwing away saved data",
							tenativeResults.ResultsData.TestSectionInstanceId,
							_previousActivityData.PlacementTestSection.TestSectionInstanceId);
					}
					else
					{
						// Question ids are compared as strings against the answered ids.
						testQuestions.RemoveAll(q => tenativeResults.AnsweredQuestionIds.Contains(q.TestQuestionId.ToString()));
						return tenativeResults;
					}
				}
				catch (Exception ex)
				{
					LoggingManager.WarnFormat("PreAndPlacementTest: Failed to create TestResultsManager from serialized test section instance data. Error: {0}, Stack: {1}", ex.Message, ex.StackTrace);
				}
			}

			return CreateNewTestResultsManager(dateTime);
		}

		/// <summary>
		/// Prefers the placement section's instance id and server time. Without a section it uses
		/// the data provider's instance id and the local current time.
		/// </summary>
		private TestResultsManager CreateNewTestResultsManager(IDateTime dateTime)
		{
			if (_previousActivityData.PlacementTestSection != null)
			{
				return new TestResultsManager(_previousActivityData.PlacementTestSection.TestSectionInstanceId,
					_previousActivityData.PlacementTestSection.ServerDateTime, dateTime, DynamicDataProvider);
			}
			return new TestResultsManager(_data.GetTestSectionInstanceId(), dateTime.Now, dateTime, DynamicDataProvider);
		}

		/// <summary>
		/// No results manager is created here and _testResults stays null. For this reason
		/// QuestionPlayer_Answered sends no progress and ActivityEndSaveData publishes no results.
		/// Skip controls and instructional questions are not added either, because Init returns
		/// right after this call.
		/// </summary>
		private void DoFinaleInit()
		{
			_locationManager = new LocationManager(GetActivitySpecific(VisitedLocationsKey, string.Empty), RandomFactory);
			_locationManager.GoToFinale();
			_testQuestions = new List<TestQuestion>();
			_testType = TestType.Finale;
			_currentQuestionNum = 0;

			// Inserting into the empty list and then appending gives [IslandWalk, Finale]. The id
			// "-1" marks screens that LetsGo leaves out of skipped results.
			_testQuestions.Insert(0,
				new TestQuestion
				{
					Layout = ClientTestFormatType.PlacementTestIslandWalk.ToString(),
					TestQuestionId = "-1",
					TestQuestionTestOptions = new List<TestQuestionTestOption>()
				});

			_testQuestions.Add(
				new TestQuestion
				{
					Layout = ClientTestFormatType.PlacementTestFinale.ToString(),
					TestQuestionId = "-1",
					TestQuestionTestOptions = new List<TestQuestionTestOption>()
				});
		}

		/// <summary>
		/// Each interaction is one step, and the whole sequence repeats for every question.
		/// Interaction 0 checks whether to end, 1 creates the player and waits for it, 2 waits for
		/// audio, 3 sets up, and 4 plays. The default case idles until Answered changes the state.
		/// </summary>
		[State(PlayTestState)]
		public void RunTest()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(false);
					// With no questions at all, the test goes straight to exit.
					if (_testQuestions.Count <= 0)
					{
						StateManager.GoToState(ExitState);
						return;
					}

					// Ends early when only the instructional wrapper is left. That means one
					// question left for tests that don't behave like pretests (the finale
					// excepted), or two left for pretest-like tests, which are the intro and the
					// conclusion. Example: a resumed Pre test with every question answered is
					// [PretestIntroduction, PretestConclusion], count 2, so it exits.
					if (_testType != TestType.None
						&& ((!_testType.BehavesLikePretest() && DataSet != FinaleDataSetNumber && _testQuestions.Count == 1)
							|| (_testType.BehavesLikePretest() && _testQuestions.Count == 2)))
					{
						// The warning is skipped for DataSet values 350 through 354. The exit
						// happens regardless.
						if (!Enumerable.Range(350, 5).Contains(DataSet))
							LoggingManager.Warning("All questions in this test section already answered. Ending test and sending results to engine.");
						StateManager.GoToState(ExitState);
						return;
					}
					// Videos of the previous player are released before the next player is built.
					// The player itself is disposed later, in interaction 4.
					if (_previousPlayer != null)
					{
						_previousPlayer.DisposeVideos();
					}
					break;
				case 1:
					// The player is chosen from the current question's layout, and subscribing
					// before Initialize means an early answer still advances the test.
					_currentPlayer = GetQuestionPlayer(_testQuestions[_currentQuestionNum].GetClientLayoutEnum());
					_currentPlayer.Answered += QuestionPlayer_Answered;
					StateManager.WaitFor(_currentPlayer.Initialize());
					break;
				case 2:
					// Repeats this interaction until audio finishes, so setup does not start while
					// audio is still playing.
					if (!AudioManager.IsFinished)
					{
						StateManager.RepeatInteraction();
					}
					break;
				case 3:
					_currentPlayer.SetUp();
					break;
				case 4:
					if (_previousPlayer != null)
					{
						// The previous player is disposed only here, after the new one has been
						// initialized and set up.
						_previousPlayer.Dispose();
					}
					_currentPlayer.Play();
					break;
				default:
					// After Play the state stays here until QuestionPlayer_Answered calls
					// GoToState.
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Interaction 0 saves end data from the live results, and interaction 1 ends the activity.
		/// LetsGo() passes no skip type, so nothing is saved twice.
		/// </summary>
		[State(ExitState)]
		public void ExitTest()
		{
			LoggingManager.InfoFormat("PreAndPlacementTest: ExitTest: interaction {0}.{1}", StateManager.State, StateManager.Interaction);
			switch (StateManager.Interaction)
			{
				case 0:
					ActivityEndSaveData(_testResults);
					break;
				case 1:
					LetsGo();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}


		/// <summary>
		/// Unsubscribes so the same player cannot advance the test twice. Example: with 5
		/// questions, answering index 4 makes the count 5, which is not less than 5, so the state
		/// becomes ExitState.
		/// </summary>
		private void QuestionPlayer_Answered(object sender, EventArgs e)
		{
			var player = sender as TestQuestionPlayer;
			player.Answered -= QuestionPlayer_Answered;
			_previousPlayer = player;
			_currentQuestionNum++;

			// Progress is sent after every answer except in the finale, where _testResults is
			// null.
			if (_testResults != null)
			{
				SendActivityProgressInformation(new Dictionary<string, string>
				{
					{ TestSectionInstanceKey, _testResults.GetSerializedResults() },
					{ QuestionsCorrectKey, _testResults.NumberCorrect.ToString() },
					{ VisitedLocationsKey, _locationManager.UsedWraparoundsString }
				});
			}

			StateManager.GoToState(_currentQuestionNum < _testQuestions.Count 
									? PlayTestState 
									: ExitState);
		}

		/// <summary>
		/// Computes whether this is the first question of its layout and of its passage, refreshes
		/// the shared dependencies, and maps the layout to a player.
		/// </summary>
		private TestQuestionPlayer GetQuestionPlayer(ClientTestFormatType formatType)
		{
			var currQuestion = _testQuestions[_currentQuestionNum];
			var prevQuestion = _currentQuestionNum != 0 ? _testQuestions[_currentQuestionNum - 1] : null;

			// A new passage starts when there is no previous question, either question lacks a
			// passage, the layouts differ, the passage texts differ, or the first audio names
			// differ.
			var isFirstPassage = prevQuestion == null
			                     || prevQuestion.TestPassage == null
			                     || currQuestion.TestPassage == null
			                     || currQuestion.Layout != prevQuestion.Layout
			                     || currQuestion.TestPassage.Text != prevQuestion.TestPassage.Text
			                     || currQuestion.TestPassage.MediaItems.GetAudioNames().FirstOrDefault() != prevQuestion.TestPassage.MediaItems.GetAudioNames().FirstOrDefault();

			// True when this question's id matches the first question in the list with the same
			// layout.
			var isFirstQuestion = currQuestion.TestQuestionId == _testQuestions.First(q => q.Layout == currQuestion.Layout).TestQuestionId;

			// A single dependencies object is built on the first call and reused for every player.
			// QuestionToQuestionData therefore carries values across questions, and TestType,
			// TestResults and LocationManager are captured only once.
			_dependencies = _dependencies ?? new QuestionPlayerDependencies
			                                 {
			                                 	Activity = this,
			                                 	RandomFactory = RandomFactory,
			                                 	TestType = _testType,
			                                 	TestResults = _testResults,
			                                 	LocationManager = _locationManager,
			                                 	LoggingManager = LoggingManager,
			                                 	Randomize = _shouldRandomize,
			                                 	QuestionToQuestionData = new Dictionary<string, string>() // For questions to pass data to each other in sequence
			                                 };
			if (prevQuestion != null && prevQuestion.TestPassage != null)
			{
				// Overwritten whenever the previous question has a passage. When it has none, the
				// last value stays in place.
				_dependencies.QuestionToQuestionData["previousQuestionPassageID"] = prevQuestion.TestPassage.PassageId; // Used for compare/contrast test
			}

			if (_testType == TestType.Unit || _testType == TestType.Lexile)
			{
				_dependencies.ProgressBarData = _progressBarDict;
			}
			// These per-question fields are reset on every call because the dependencies object is
			// shared.
			_dependencies.IsFirstQuestionOfLayout = isFirstQuestion;
			_dependencies.IsFirstQuestionOfPassage = isFirstPassage;

			_dependencies.TestQuestion = _testQuestions[_currentQuestionNum];
			switch (formatType)
			{
				case ClientTestFormatType.MultipleChoiceAcademicVocabVideo:
					return new AcademicVocabularyVideoPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceAcademicVocabGraphic:
					return new AcademicVocabularyGraphicPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceAcademicVocabAudio:
					return new AcademicVocabularyAudioPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceBasicVocabAudio:
					return new BasicVocabularyPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceListeningCompGraphic:
					return new ListeningComprehensionGraphicPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceListeningCompAudio:
					return new ListeningComprehensionAudioPlayer(_dependencies);
				case ClientTestFormatType.YesNoGrammarAudio:
					return new YesNoGrammarAudioPlayer(_dependencies);
				case ClientTestFormatType.YesNoGrammarGraphic:
					return new YesNoGrammarGraphicPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceGrammarAudio:
					return new GrammarAudioPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceGrammarText:
					return new GrammarTextPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceLetterRecognition:
					return new LetterRecognitionPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceWordRecognition:
					return new WordRecognitionPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceLeveledBook:
					return new LeveledBookPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceBeginningBookAudio:
					return new BeginningBookAudioPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceBeginningBook:
					return new BeginningBookPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceGrammarSubject:
					return new GrammarSubjectPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceOSRSentenceCompletion:
					return new OlderStrugglingReaderSentenceCompletionPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceOSRWordRecognition:
					return new OlderStrugglingReaderWordRecognitionPlayer(_dependencies);
				case ClientTestFormatType.MultipleChoiceLexileNative:
					return new LexileTestsQuestionPlayer(_dependencies, _verticalScrollPaneFactory);
				case ClientTestFormatType.PlacementTestIntroduction:
					return new PlacementTestIntroduction(_dependencies, _testType);
				case ClientTestFormatType.PlacementTestIslandWalk:
					return new PlacementTestIslandWalk(_dependencies);
				case ClientTestFormatType.PlacementTestFinale:
					return new PlacementTestFinale(_dependencies);
				case ClientTestFormatType.PretestConclusion:
					// PretestConclusion reads the layout of the question before it and
					// PretestIntroduction the one after it. Both depend on
					// AddInstructionalQuestions placing the intro first and the conclusion last.
					return new PretestConclusion(_dependencies, _testQuestions[_currentQuestionNum - 1].GetClientLayoutEnum(), _minimumPortion);
				case ClientTestFormatType.PretestIntroduction:
					return new PretestIntroduction(_dependencies, _testQuestions[_currentQuestionNum + 1].GetClientLayoutEnum());
				case ClientTestFormatType.LexileVideo:
					return new LexileTestsVideoPlayer(_dependencies);
				case ClientTestFormatType.LexileFeedback:
					return new LexileTestsQuestionWithFeedbackPlayer(_dependencies, _verticalScrollPaneFactory);
				case ClientTestFormatType.LexileReminder:
					return new LexileTestsReminderPlayer(_dependencies);
				case ClientTestFormatType.SelectLetters:
					return new SelectLettersPlayer(_dependencies);
				case ClientTestFormatType.IdentifyLettersFromSound:
					return new IdentifyLettersFromSoundPlayer(_dependencies);
				case ClientTestFormatType.IdentifyWords:
					return new IdentifyWordsPlayer(_dependencies);
				case ClientTestFormatType.IdentifyAudio:
					return new IdentifyAudioPlayer(_dependencies);
				case ClientTestFormatType.AudioPictureMatch:
					return new AudioPictureMatchPlayer(_dependencies);
				case ClientTestFormatType.PassageComprehension:
					return new PassageComprehensionPlayer(_dependencies, _verticalScrollPaneFactory);
				case ClientTestFormatType.SyllableCount:
					return new SyllableCountPlayer(_dependencies);
				case ClientTestFormatType.UnitTestsVideoPlayer:
					return new UnitTestsVideoPlayer(_dependencies);
				case ClientTestFormatType.TestSectionFeedback:
					// _testFeedbackStrings is set only for Unit and Lexile tests.
					return new TestSectionFeedbackPlayer(_dependencies, _testFeedbackStrings[0],
						_testFeedbackStrings[1]);
				case ClientTestFormatType.IdentifySoundLocation:
					return new IdentifySoundLocationPlayer(_dependencies);
				case ClientTestFormatType.PassageComprehensionMultCorrect:
					return new PassageComprehensionMultCorrect(_dependencies, _verticalScrollPaneFactory);
				case ClientTestFormatType.PassageComprehensionSelectText:
					return new PassageComprehensionSelectText(_dependencies, _selectableTextFactory, _verticalScrollPaneFactory);
				case ClientTestFormatType.PassageComprehensionDragToOrder:
					return new PassageComprehensionDragToOrder(_dependencies, _verticalScrollPaneFactory, _dragToOrderFactory);
				case ClientTestFormatType.PassageComprehensionCompareContrast:
					return new PassageComprehensionCompareContrast(_dependencies, _verticalScrollPaneFactory);
				case ClientTestFormatType.SentenceCompletion:
					return new SentenceCompletionPlayer(_dependencies);
				case ClientTestFormatType.WordMeaning:
					return new WordMeaningPlayer(_dependencies);
				case ClientTestFormatType.TestIntro:
					return new TestIntro(_dependencies);
				// Layouts not listed here produce no player.
				default:
					return null;
			}
		}

		/// <summary>
		/// Wraps the list with type-specific intro and outro questions. It runs after resumed
		/// answers have been removed and after any shuffle.
		/// </summary>
		private void AddInstructionalQuestions()
		{
			switch (_testType)
			{
				case TestType.Finale:
				case TestType.IslandPlacement:
				case TestType.IslandWalkFinale:
				case TestType.IslandPlacementTemplate:
				{
					// Splitting an empty string gives one element, so only two or more saved
					// entries select the wraparound question. Example: "a,b" has 2 entries, so the
					// wraparound question plays. Otherwise the tutorial is inserted unless the
					// intro key was saved as something other than "true".
					var usedWraparounds = _locationManager.UsedWraparoundsString.Split(',');
					if (usedWraparounds.Count() > 1)
					{
						_testQuestions.Insert(0, InstructionalQuestions.PlacementTestWraparoundQuestion);
					}
					else if (GetActivitySpecific(IntroKey, "true") == "true") // don't auto play intro if we are skipping ^^
					{
						_testQuestions.Insert(0, InstructionalQuestions.PlacementTestTutorialQuestion);
					}
					break;
				}
				case TestType.Pre:
				case TestType.Post:
					// RunTest's check for a count of 2 relies on exactly these two questions
					// surrounding a Pre or Post test.
					_testQuestions.Insert(0, InstructionalQuestions.PretestIntroductionQuestion);
					_testQuestions.Add(InstructionalQuestions.PretestConclusionQuestion);
					break;
				case TestType.Lexile:
					//This is a hack to make sure fill in questions are after Let's try questions
					if (!_testResults.AnsweredQuestionIds.Any())
					{
						// Lexile questions are handled in blocks of up to four starting at i*4. Each
						// block is shuffled only within itself, by swapping position j with a
						// random index from 0 to j inside the block.
						for (var i = 0; i*4 < _testQuestions.Count; i++)
						{
							// The last block may be shorter. Example: 10 questions form blocks of
							// 4, 4 and 2.
							var blockSize = Math.Min(4, _testQuestions.Count - i*4);
							for (var j = blockSize - 1; j > 0; j--)
							{
								var k = Random(j + 1) + i*4;
								var temp = _testQuestions[j + i*4];
								_testQuestions[j + i*4] = _testQuestions[k];
								_testQuestions[k] = temp;
							}
							// Moves a question without a passage ahead of a question with one.
							// Setting j to 0 restarts the pass at 1, so passes repeat until no
							// such pair is left in the block. Example: [P,P,N] becomes [P,N,P],
							// then [N,P,P].
							for (var j = 1; j < blockSize; j++)
							{
								var index = j + i*4;
								if (_testQuestions[index - 1].TestPassage != null
									&& _testQuestions[index].TestPassage == null)
								{
									var temp = _testQuestions[index];
									_testQuestions[index] = _testQuestions[index - 1];
									_testQuestions[index - 1] = temp;
									j = 0;
								}
							}
						}
					}

					// Returning students get the returning video and a reminder. First-time
					// students get the first-time video, a sample feedback question and the
					// reminder. Either way an outro video is appended after all questions.
					_testQuestions.InsertRange(0, _testResults.AnsweredQuestionIds.Any()
						? new[] {
							InstructionalQuestions.LexileVideoQuestion("LT_returning"),
							InstructionalQuestions.LexileReminderQuestion
						}
						: new[] {
							InstructionalQuestions.LexileVideoQuestion("LT_firstTime"),
							InstructionalQuestions.LexileFeedbackQuestion(LexileTestsQuestionWithFeedbackPlayer.SAMPLE_QUESTION),
							InstructionalQuestions.LexileReminderQuestion
						});
					_testQuestions.Add(InstructionalQuestions.LexileVideoQuestion("LT_outro"));
					break;

				case TestType.Unit:
					// The feedback question is appended before the outro video, so it plays just
					// ahead of the outro.
					_testQuestions.Add(InstructionalQuestions.BlankQuestionOfType(ClientTestFormatType.TestSectionFeedback));
					var test = UnitTestEnum.Posttest;
					switch (test)
					{
						case UnitTestEnum.Pretest:
							if (_testResults.AnsweredQuestionIds.Any())
							{
								InstructionalQuestions.UnitTestVideoQuestion("PPT_pre_resume");
							}
							else
							{
								InstructionalQuestions.UnitTestVideoQuestion("PPT_pre_intro");
							}
							_testQuestions.Add(InstructionalQuestions.UnitTestVideoQuestion("PPT_pre_outro"));
							break;

						case UnitTestEnum.Posttest:
						case UnitTestEnum.Retention:
							// A resume video plays when answers were restored. Otherwise the intro
							// plays.
							if (_testResults.AnsweredQuestionIds.Any())
							{
								_testQuestions.Insert(0,
									InstructionalQuestions.UnitTestVideoQuestion("PPT_post_retention_resume"));
							}
							else if (test == UnitTestEnum.Posttest)
							{
								_testQuestions.Insert(0, InstructionalQuestions.UnitTestVideoQuestion("PPT_post_intro"));
							}
							else
							{
								_testQuestions.Insert(0,
									InstructionalQuestions.UnitTestVideoQuestion("PPT_retention_intro"));
							}
							_testQuestions.Add(InstructionalQuestions.UnitTestVideoQuestion("PPT_post_retention_outro"));
							break;
					}
					break;

				case TestType.None:
					break;

				default:
					// Any other test type throws, and Init catches and logs it before calling
					// LetsGo().
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Adds two 50×50 press regions at z-index 100. The one at (0,550) forces a correct answer
		/// and the one at (0,0) forces an incorrect one. Both are enabled only while the protected
		/// keys manager is enabled, and Toggled keeps them in step with it.
		/// </summary>
		private void AddSkipControls()
		{
			var correctRegion = InitializeRectangleSprite();
			correctRegion.Width = 50;
			correctRegion.Height = 50;
			correctRegion.Location = new QuaviTix.Point(0, 550);
			correctRegion.SetColor(new QuaviTix.Color(255, 255, 255, 0));
			correctRegion.ZIndex = 100;
			// _currentPlayer is read when the press happens, so the region always acts on
			// whichever question is showing.
			correctRegion.Pressed += (s, e) => _currentPlayer.ForceAnswer(true);

			var incorrectRegion = InitializeRectangleSprite();
			incorrectRegion.Width = 50;
			incorrectRegion.Height = 50;
			incorrectRegion.Location = new QuaviTix.Point(0, 0);
			incorrectRegion.SetColor(new QuaviTix.Color(255, 255, 255, 0));
			incorrectRegion.ZIndex = 100;
			incorrectRegion.Pressed += (s, e) => _currentPlayer.ForceAnswer(false);

			if (_protectedKeysManager.IsEnabled)
			{
				correctRegion.Enable();
				incorrectRegion.Enable();
			}
			else
			{
				correctRegion.Disable();
				incorrectRegion.Disable();
			}
			_protectedKeysManager.Toggled += (s, e) =>
				{
					if (e.NewValue)
					{
						correctRegion.Enable();
						incorrectRegion.Enable();
					}
					else
					{
						correctRegion.Disable();
						incorrectRegion.Disable();
					}
				};
		}

		/// <summary>
		/// Releases the last player, advances to the next location for regular tests, and saves
		/// empty resume keys so the next run starts fresh. It also passes the results to the
		/// previous-activity data.
		/// </summary>
		private void ActivityEndSaveData(TestResultsManager testResults)
		{
			if (_previousPlayer != null)
			{
				_previousPlayer.DisposeVideos();
				_previousPlayer.Dispose();
			}

			if (!_testType.BehavesLikePretest() && DataSet != FinaleDataSetNumber)
			{
				_locationManager.PickNextLocation();
			}

			var savedData = new Dictionary<string, string> 
			{ 
				{ TestSectionInstanceKey, string.Empty},
				{ QuestionsCorrectKey, string.Empty },
				{ VisitedLocationsKey, _locationManager.UsedWraparoundsString }
			};
			// If the list starts with an introduction question, intro is saved as "false" so that
			// AddInstructionalQuestions will not insert the tutorial next time.
			if (_testQuestions != null && _testQuestions.Count > 0 && _testQuestions[0].GetClientLayoutEnum() == ClientTestFormatType.PlacementTestIntroduction)
			{
				savedData.Add(IntroKey, "false");
			}

			if (DataSet == FinaleDataSetNumber || DataSet == GrowthTestIntroDataSetNumber)
			{
				savedData[VisitedLocationsKey] = string.Empty;
				// The indexer adds or replaces the value, so this works whether or not IntroKey
				// was added above.
				savedData[IntroKey] = string.Empty;
			}
			SetSavedData(savedData);

			// Results are published only in student mode and only when a manager exists, which is
			// never the case for the finale.
			if (IsStudentMode && _previousActivityData != null && testResults != null)
			{
				_previousActivityData.TestResults = testResults.ResultsData;
			}
		}

		public override void TimedOut(int timedOutTimes)
		{
			// The current player decides how to handle the timeout and calls back into the base
			// behavior through the delegate. _currentPlayer must already exist.
			_currentPlayer.TimeOutQuestion(timedOutTimes, () => CallBaseTimeout(timedOutTimes));
		}

		//We have to have this because Anonymous Methods can't call base classes
		public void CallBaseTimeout(int timedOutTimes)
		{
			base.TimedOut(timedOutTimes);
		}
		//End of methods used for calling base class methods from anonymous

		public override void OnMoveOnButton()
		{
			// The current player decides what happens and gets the base behavior as a callback.
			_currentPlayer.MoveOnButton(CallBaseOnMoveOnButton);
		}

		//We have to have this because Anonymous Methods can't call base classes
		public void CallBaseOnMoveOnButton()
		{
			base.OnMoveOnButton();
		}

		public override void LetsGo()
		{
			// A null skip type skips building skipped results and goes straight to the base
			// LetsGo.
			LetsGo(null);
		}

		/// <summary>
		/// Marks all questions in this test section as skipped.
		/// </summary>
		/// <param name="skippedType">The type of skipping. This should determine if we should mark the question as right or wrong.</param>
		public override void LetsGo(SkipType? skippedType)
		{
			// Input is disabled first so that no answer can arrive while skipped results are
			// recorded.
			DisableUserInput(true);

			if (skippedType.HasValue &&
				_previousActivityData != null &&
				_previousActivityData.PlacementTestSection != null)
			{
				// Starts from saved or fresh results. The empty list means nothing is removed from
				// _testQuestions.
				var testResults = CreateTestResultsManager(new List<TestQuestion>(), _dateTime);
				// Questions with id "-1" (instructional and island screens) are left out of the
				// results.
				foreach (var question in _testQuestions.Where(q => q.TestQuestionId != "-1"))
				{
					testResults.StartQuestion(question.TestQuestionId, false);
					foreach (var option in question.TestQuestionTestOptions)
					{
						testResults.AddOption(option.TestOptionId);
					}


					var correct = skippedType == SkipType.Correct;
					// Picks the first option whose Target equals the wanted correctness. A
					// question with no such option makes First throw.
					var pickedOption = question.TestQuestionTestOptions.First(opt => opt.Target == correct);
					testResults.PickOption(pickedOption.TestOptionId, pickedOption.Target);

					testResults.EndQuestion();
				}

				// Saves the skipped results before base.LetsGo ends the activity.
				ActivityEndSaveData(testResults);
				LoggingManager.InfoFormat("PreAndPlacementTest: Skipping test for dataset {0}, skip type: {1}", DataSet, skippedType);
			}

			base.LetsGo(skippedType);
		}
	}
}
