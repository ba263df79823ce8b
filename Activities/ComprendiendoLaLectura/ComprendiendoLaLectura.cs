/*
 * Runs a multiple-choice quiz tied to a browsable picture book, as a state machine. Each state
 * method branches on StateManager.Interaction to run its steps in order, and button, page, audio
 * and timer callbacks switch states. Every question shows a question box and three answer boxes
 * filled from the dataset. Option i always stays on _targetBoxes[i], so box 0 is always the right
 * answer and shuffling only changes where boxes sit. A first wrong answer opens a drop-down book
 * for a timed review before a retry, a second wrong answer flashes the correct box, and tries and
 * points build up into the progress dots, reward screen and per-skill mastery scores.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.ComprendiendoLaLectura {
  [ActivityVisibility(ReleaseLevel.Staging, ReleaseVisibility.Beta)]
  [ProductFeature(Product.Licensed)]
  public class ComprendiendoLaLectura : Activity {
    /// <summary>
    /// State ids used by the State attributes and by StateManager.GoToState; Intro does the
    /// one-time setup and ends by going to Question, and Correct goes to Reward after the last
    /// question.
    /// </summary>
    protected const int Intro = 1;
    protected const int Question = 2;
    protected const int Correct = 3;
    protected const int FirstIncorrect = 4;
    protected const int Review = 5;
    protected const int MovePageState = 6;
    protected const int TryAgain = 7;
    protected const int SecondIncorrect = 8;
    protected const int Reward = 9;
    /// <summary>
    /// Font size for the answer-box texts; the question text uses 30, set in SetUp.
    /// </summary>
    protected const int FontSize = 26;
    /// <summary>
    /// Duration in milliseconds for the question-box fade, the answer-box slide, the drop-down
    /// panel slide and the pauses in Review and TryAgain.
    /// </summary>
    private const int SlideInMillis = 1000;
    /// <summary>
    /// Review lengths in milliseconds: 60 s by default and 150 s for datasets 28, 41 and 44;
    /// dataset 11 adds 15 s to the default, giving 75 s.
    /// </summary>
    private const int ReviewTime = 60000;
    private const int LongReviewTime = 150000;

    private readonly Point _doneButtonPoint;
    private readonly Point _questionBoxPoint;
    /// <summary>
    /// Fixed left-to-right answer slots; Question_State reads the boxes aloud by finding which box
    /// sits at each slot, so this array must stay in order.
    /// </summary>
    private readonly Point[] _originalBoxPoints;
    /// <summary>
    /// Same slots as _originalBoxPoints, but ShuffleTargetBoxes shuffles this array in place to
    /// place the boxes for every question after the first.
    /// </summary>
    private readonly Point[] _targetBoxPoints;
    /// <summary>
    /// Off-screen starts lying exactly 800 px right of each slot; SetUp shuffles them and Intro
    /// slides each box 800 px left, so 1080 − 800 = 280 lands on the middle slot.
    /// </summary>
    private readonly Point[] _targetBoxStartingPoints;
    /// <summary>
    /// Minimized book layout: slot 0 holds pages before the visible pair, slots 1 and 2 are the
    /// visible left and right pages, and slot 3 holds pages after them.
    /// </summary>
    private readonly Point[] _minBookLocations;
    /// <summary>
    /// Enlarged book layout: slot 0 for earlier pages, slot 1 for the single enlarged page, slot 2
    /// for later pages.
    /// </summary>
    private readonly Point[] _maxBookLocations;

    private readonly ISpanishRewardScreenFactory _rewardScreenFactory;
    private ISpanishRewardScreen _rewardScreen;
    private readonly IProgressDotsFactory _progressDotsFactory;
    private IProgressDots _progressDots;

    private readonly ConectandoLaLecturaDatasetData _datasetData;
    /// <summary>
    /// Created again on each Review entry, then stopped and disposed in TryAgain.
    /// </summary>
    private IActivityTimer _reviewTimer;

    private IAudio _instruct1;
    private IAudio _instruct2;
    private IAudio _instruct3;
    private IAudio _questionAudio;
    private IAudio _incorrectAudio;
    private IAudio _answerAudio;
    private AudioSequence _rewardAudio;
    private AudioSequence _questionAudioSequence;
    private AudioSequence _instructAudios;

    private IGraphic _background;
    private IGraphic _dropDownBackground;
    private IButtonSprite _doneButton;
    private IButtonSprite _dimDoneButton;

    private IButtonSprite _questionBox;
    /// <summary>
    /// Box pressed most recently; DoneButtonOnPressed compares it by reference with
    /// _targetBoxes[0], the box holding the correct option.
    /// </summary>
    private IButtonSprite _lastClickedBox;
    /// <summary>
    /// Index i in the boxes, texts and option audios all refers to option i of the current
    /// question, whatever the box's screen position.
    /// </summary>
    private List<IButtonSprite> _targetBoxes;
    private List<IText> _targetText;

    private List<IAudio> _targetBoxAudios;
    /// <summary>
    /// One sequence per book page when page audio is on, and empty otherwise.
    /// </summary>
    private List<AudioSequence> _pageAudios;
    /// <summary>
    /// The cover at index 0, followed by page1 to page_numPages, so the count is _numPages + 1.
    /// </summary>
    private List<IGraphic> _bookPages;
    private string _questionBoxName;
    private string _questionBoxHiName;
    private string _targetBoxName;
    private string _targetBoxHiName;

    private int _numTotalQuestions;
    private int _currQuestion;
    /// <summary>
    /// Wrong answers on the current question: 0 on the first try, 1 after FirstIncorrect, 2 after
    /// SecondIncorrect; Question_State resets it.
    /// </summary>
    private int _numTries;
    private int _numPoints;
    private int _selectedAnswerIndex;

    private readonly int _numPages;
    /// <summary>
    /// Index of the left page of the visible minimized pair; the right page is this index plus one.
    /// </summary>
    private int _currPageMinimized;
    private int _currPageMaximized;

    private readonly bool _playPageAudios;
    private bool _isMaximized;
    /// <summary>
    /// Cleared on the first FirstIncorrect, so later reviews reset the book back to its opening
    /// layout.
    /// </summary>
    private bool _firstTimeInBook;

    private IText _questionText;

    private IButtonSprite _topArrow;
    private IButtonSprite _bottomArrow;
    private IButtonSprite _leftArrow;
    private IButtonSprite _rightArrow;

    /// <summary>
    /// Minimized location of the page that was enlarged, used to pick the visible pair when that
    /// page shrinks; paging while enlarged resets it to the origin.
    /// </summary>
    private Point _pagePrevLocation;

    /// <summary>
    /// Result per skill name; a later question with the same skill overwrites the earlier entry.
    /// </summary>
    private Dictionary<string, bool> _scoring;

    /// <summary>
    /// Protected read-only views of internal state for subclasses; the list properties hand out the
    /// live lists, not copies.
    /// </summary>
    protected List<IButtonSprite> test_targetBoxes {
      get { return _targetBoxes; }
    }

    protected List<IText> test_targetText {
      get { return _targetText; }
    }

    protected List<IGraphic> test_bookPages {
      get { return _bookPages; }
    }

    protected IButtonSprite test_topArrow {
      get { return _topArrow; }
    }

    protected IButtonSprite test_bottomArrow {
      get { return _bottomArrow; }
    }

    protected IButtonSprite test_leftArrow {
      get { return _leftArrow; }
    }

    protected IButtonSprite test_rightArrow {
      get { return _rightArrow; }
    }

    protected IButtonSprite test_doneButton {
      get { return _doneButton; }
    }

    protected IButtonSprite test_questionBox {
      get { return _questionBox; }
    }

    protected bool test_isMaximized {
      get { return _isMaximized; }
    }

    protected int TestCurrPageMinimized {
      get { return _currPageMinimized; }
    }

    protected int TestCurrPageMaximized {
      get { return _currPageMaximized; }
    }

    protected int test_numPages {
      get { return _numPages; }
    }

    protected int test_numTotalQuestions {
      get { return _numTotalQuestions; }
    }

    protected int test_currQuestion {
      get { return _currQuestion; }
    }

    public ComprendiendoLaLectura(
      ActivityDependencies dependencies,
      ISpanishRewardScreenFactory spanishRewardScreen,
      IProgressDotsFactory progressDots)
      : base(dependencies) {
      _doneButtonPoint = new Point(365, 475);

      _questionBoxPoint = new Point(30, 90);

      _originalBoxPoints = new[] {
                                  new Point(30, 250),
                                  new Point(280, 250),
                                  new Point(530, 250)
                                };

      _targetBoxPoints = new[] {
                                 new Point(30, 250),
                                 new Point(280, 250),
                                 new Point(530, 250)
                               };

      _targetBoxStartingPoints = new[] {
                                         new Point(830, 250),
                                         new Point(1080, 250),
                                         new Point(1330, 250)
                                       };

      _minBookLocations = new[] {
                                  new Point(-290, 175),
                                  new Point(100, 175),
                                  new Point(435, 175),
                                  new Point(810, 175)
                                };

      _maxBookLocations = new[] {
                                  new Point(-600, 50),
                                  new Point(100, 50),
                                  new Point(810, 50)
                                };

      // The questions, the page count and the page-audio flag for the current DataSet all come
      // through the ConectandoLaLectura data provider.
      var provider = new Imagine.Activities.ConectandoLaLectura.ConectandoLaLecturaDataProvider(base.DynamicDataProvider);
      _datasetData = provider.GetDatasetData(base.DataSet);

      _rewardScreenFactory = spanishRewardScreen;
      _progressDotsFactory = progressDots;

      _numPages = provider.GetNumPages(base.DataSet);
      _playPageAudios = provider.PlayPageAudio(base.DataSet);

      // The start waits on adding the media set named for the reward screen component, which
      // Reward_State shows.
      StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_SpanishRewardScreen"));
    }

    protected override void Init() {
      // Fixes the question count that drives the progress dots, the move to Reward and the final
      // score.
      _numTotalQuestions = _datasetData.Questions.Count;
      _targetBoxes = new List<IButtonSprite>();
      _targetText = new List<IText>();
      _targetBoxAudios = new List<IAudio>();
      _firstTimeInBook = true;

      _scoring = new Dictionary<string, bool>();
    }

    [State(Intro)]
    public void Intro_State() {
      // Step 0 loads media and wires Done, step 1 lays out the scene, steps 2 and 3 animate the
      // question and answers in, steps 4 and 5 build the book and play the opening instructions,
      // and step 6 moves to Question.
      switch (StateManager.Interaction) {
        case 0: {
            string folder;

            // Picks the theme from DataSet modulo 3: remainder 2 gives beach, 0 gives dino and 1
            // gives balloon, so DataSet 7 uses balloon; every asset name below takes this prefix.
            if (DataSet % 3 == 2) {
              folder = "beach";
            } else if (DataSet % 3 == 0) {
              folder = "dino";
            } else {
              folder = "balloon";
            }

            _background = InitializeGraphic(folder + "_bg");
            _dimDoneButton = InitializeButtonSprite(folder + "_btn_done_dim");
            _doneButton = InitializeButtonSprite(folder + "_btn_done", folder + "_btn_done_hi", folder + "_btn_done_hi");
            _targetBoxName = folder + "_targetbox";
            _targetBoxHiName = folder + "_targetbox_hi";

            _questionBoxName = folder + "_questionbox";
            _questionBoxHiName = folder + "_questionbox_hi";

            _dropDownBackground = InitializeGraphic(folder + "_bg2");
            // The top arrow is the handle that pulls the book panel down and the bottom arrow
            // sends it back up; SetUp chains them to the panel.
            _bottomArrow = InitializeButtonSprite(folder + "_tabup", folder + "_tabup_hi", folder + "_tabup_hi");
            _topArrow = InitializeButtonSprite(folder + "_tabdown", folder + "_tabdown_hi", folder + "_tabdown_hi");

            _leftArrow = InitializeButtonSprite(folder + "_btn_arrow_l", folder + "_btn_arrow_l_hi", folder + "_btn_arrow_l_hi");
            _rightArrow = InitializeButtonSprite(folder + "_btn_arrow_r", folder + "_btn_arrow_r_hi", folder + "_btn_arrow_r_hi");

            _questionBox = InitializeButtonSprite(_questionBoxName, _questionBoxHiName, _questionBoxHiName);
            _questionText = InitializeText("");
            // The boxes start with the first question's option texts because _currQuestion is
            // still 0; UpdateText refills them for later questions.
            for (int i = 0; i < 3; i++) {
              _targetBoxes.Add(InitializeButtonSprite(_targetBoxName, _targetBoxHiName, _targetBoxHiName));
              _targetText.Add(InitializeText(_datasetData.Questions[_currQuestion].Options[i].OptionText));
            }

            _instruct1 = InitializeAudio("CDMC_line_2");
            _instruct2 = InitializeAudio("CDMC_line_3");
            _incorrectAudio = InitializeAudio("incorrect_sfx", AudioType.Sfx);

            // Subscribed once here and removed in Reward_State.
            _doneButton.Pressed += DoneButtonOnPressed;
          }
          break;
        case 1:
          // UpdateText must run before the first reading, because it creates _targetBoxAudios,
          // which Question_State plays.
          UpdateText();
          SetUp();
          _progressDots = _progressDotsFactory.Create(_numTotalQuestions);
          StateManager.WaitFor(_progressDots.Download());
          break;
        case 2:
          StateManager.WaitFor(_questionBox.FadeIn(SlideInMillis));
          break;
        case 3:
          for (int i = 0; i < _targetBoxes.Count; i++) {
            // Slides each box to its start point minus 800 in x; for example, (830, 250) ends at
            // (30, 250), which is exactly slot 0 of _originalBoxPoints.
            StateManager.WaitFor(_targetBoxes[i].MoveTo(new Point(_targetBoxStartingPoints[i].X - 800, _targetBoxStartingPoints[i].Y), SlideInMillis, EaseType.BackOut));
          }
          break;
        case 4:
          // The book is built now, while the drop-down panel still sits above the screen.
          SetUpBook();
          _progressDots.Initialize();
          _progressDots.CenterOnScreenAtY(555);
          NavBar.LegacyShow(false, false);
          StateManager.WaitFor(AudioManager.Play(_instruct1));
          break;
        case 5:
          // The start and stop of CDMC_line_3 show and flash the Done button, then hide it again,
          // through AudioManager_AudioStarted and AudioManager_AudioStopped.
          StateManager.WaitFor(AudioManager.Play(_instruct2));
          break;
        case 6:
          StateManager.GoToState(Question);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    [State(Question)]
    public void Question_State() {
      switch (StateManager.Interaction) {
        case 0:
          // The first question already got its text and slide-in positions in Intro; later
          // questions reshuffle the boxes onto the slots, clear any gray marks and reload the
          // texts and audios.
          if (_currQuestion > 0) {
            ShuffleTargetBoxes();
            UpdateText();
          }

          _numTries = 0;
          _questionAudio = InitializeAudio(_datasetData.Questions[_currQuestion].QuestionAudio);
          // Option 0 is the correct answer, so its audio is reused as feedback in Correct_State;
          // it is optional media.
          _answerAudio = InitializeAudio(_datasetData.Questions[_currQuestion].Options[0].OptionAudio, AudioType.Dialog, AudioRequirement.Optional);
          _questionAudioSequence = InitializeAudioSequence(_questionAudio);
          _doneButton.Visible = false;

          break;
        case 1:
          // The sequence is rebuilt for each question, so the handlers go onto the new instance;
          // they keep the question box highlighted while it plays.
          _questionAudioSequence.Started += QuestionAudioSequenceOnStarted;
          _questionAudioSequence.Stopped += QuestionAudioSequenceOnStopped;
          break;
        case 2:
          _questionBox.Highlight();
          StateManager.WaitFor(AudioManager.PlayInstruction(_questionAudioSequence));
          break;
        case 3:
          _questionBox.Unhighlight();
          // Steps 3 to 5 read the answers in screen order by finding the box at each fixed slot,
          // so after a shuffle box 2 may be read first.
          for (int i = 0; i < _targetBoxes.Count; i++) {
            if (_targetBoxes[i].Location == _originalBoxPoints[0]) {
              _selectedAnswerIndex = i;
              break;
            }
          }

          _targetBoxes[_selectedAnswerIndex].Highlight();
          StateManager.WaitFor(AudioManager.Play(_targetBoxAudios[_selectedAnswerIndex]));
          break;
        case 4:
          _targetBoxes[_selectedAnswerIndex].Unhighlight();
          for (int i = 0; i < _targetBoxes.Count; i++) {
            if (_targetBoxes[i].Location == _originalBoxPoints[1]) {
              _selectedAnswerIndex = i;
              break;
            }
          }

          _targetBoxes[_selectedAnswerIndex].Highlight();
          StateManager.WaitFor(AudioManager.Play(_targetBoxAudios[_selectedAnswerIndex]));
          break;
        case 5:
          _targetBoxes[_selectedAnswerIndex].Unhighlight();
          for (int i = 0; i < _targetBoxes.Count; i++) {
            if (_targetBoxes[i].Location == _originalBoxPoints[2]) {
              _selectedAnswerIndex = i;
              break;
            }
          }

          _targetBoxes[_selectedAnswerIndex].Highlight();
          StateManager.WaitFor(AudioManager.Play(_targetBoxAudios[_selectedAnswerIndex]));
          break;
        case 6:
          _targetBoxes[_selectedAnswerIndex].Unhighlight();

          // The boxes and the question box become pressable only after all three readings.
          foreach (IButtonSprite targetBox in _targetBoxes) {
            targetBox.Enable();
          }

          _questionBox.Enable();
          EnableUserInput(15000);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    [State(Correct)]
    public void Correct_State() {
      switch (StateManager.Interaction) {
        case 0:
          // Locks input; box 0 is unhighlighted because it is the correct box, whether the learner
          // chose it or it was shown to them.
          DisableUserInput();
          _questionBox.Disable();
          _targetBoxes[0].Unhighlight();
          foreach (IButtonSprite targetBox in _targetBoxes) {
            targetBox.Disable();
          }
          // Credit depends on tries: a right answer on the first or second try scores a point,
          // with a different praise line and dot status for each. After two misses the learner
          // only hears the answer and the skill is marked false.
          if (_numTries == 0) {
            ++_numPoints;
            _progressDots.SetStatus(ProgressDotStatus.Correct, _currQuestion);
            _rewardAudio = InitializeAudioSequence(
                                                   InitializeAudio("CDMC_line_5"),
                                                   _answerAudio);

            _scoring[_datasetData.Questions[_currQuestion].SkillName] = true;
          } else if (_numTries == 1) {
            ++_numPoints;
            _progressDots.SetStatus(ProgressDotStatus.CorrectOnSecondTry, _currQuestion);
            _rewardAudio = InitializeAudioSequence(
                                                   InitializeAudio("CDMC_line_6"),
                                                   _answerAudio);

            _scoring[_datasetData.Questions[_currQuestion].SkillName] = true;
          } else {
            _rewardAudio = InitializeAudioSequence(_answerAudio);
            _scoring[_datasetData.Questions[_currQuestion].SkillName] = false;
          }
          break;
        case 1:
          StateManager.WaitFor(AudioManager.Play(_rewardAudio));
          break;
        case 2:
          // With 5 questions, finishing index 4 makes _currQuestion 5, which goes to Reward.
          ++_currQuestion;
          StateManager.GoToState(_currQuestion < _numTotalQuestions ? Question : Reward);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    [State(FirstIncorrect)]
    public void FirstIncorrect_State() {
      switch (StateManager.Interaction) {
        case 0: {
            // Skipped on the first entry, where SetUpBook's layout and the zeroed fields already
            // match; later entries put the book back to the minimized cover view.
            if (!_firstTimeInBook) {
              ResetBook();
            }

            _doneButton.Visible = false;
            _progressDots.SetStatus(ProgressDotStatus.Incorrect, _currQuestion);
            // _numTries becomes 1, so another wrong Done press goes to SecondIncorrect.
            _numTries++;
            DisableUserInput();
            foreach (IButtonSprite targetBox in _targetBoxes) {
              targetBox.Disable();
            }

            _questionBox.Disable();
            _instruct1 = InitializeAudio("CDMC_line_7");
            _instruct2 = InitializeAudio("CDMC_line_8");
            _instruct3 = InitializeAudio("CDMC_line_11");
            // Pressing the top arrow pulls the panel down and enters Review.
            _topArrow.Pressed += MoveArrowTop;
            _firstTimeInBook = false;

            break;
          }
        case 1:
          // Every page shrinks to thumbnail size and goes to the after slot, then the cover and
          // page1 become the visible pair, which matches a _currPageMinimized of 0.
          foreach (IGraphic bookPage in _bookPages) {
            bookPage.Resize(280, 210);
            bookPage.Location = _minBookLocations[3];
          }

          _bookPages[0].Location = _minBookLocations[1];
          _bookPages[1].Location = _minBookLocations[2];

          StateManager.WaitFor(AudioManager.Play(_instruct1));
          break;
        case 2:
          StateManager.WaitFor(AudioManager.Play(_instruct2));
          break;
        case 3:
          // Not passed to WaitFor; the start of CDMC_line_11 makes the top arrow flash through
          // AudioManager_AudioStarted.
          AudioManager.PlayInstruction(_instruct3);
          break;
        case 4:
          _topArrow.Enable();
          EnableUserInput(15000);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    [State(Review)]
    public void Review_State() {
      switch (StateManager.Interaction) {
        case 0: {
            _instruct1 = InitializeAudio("CDMC_line_12");
            _instruct2 = InitializeAudio("CDMC_line_13");
            _instructAudios = InitializeAudioSequence(_instruct1, _instruct2);

            int reviewTime = ReviewTime;
            // Sets the review length for the dataset: dataset 41 gets 150000 ms and dataset 11
            // gets 60000 + 15000 = 75000 ms.
            if (DataSet == 28 || DataSet == 41 || DataSet == 44) {
              reviewTime = LongReviewTime;
            } else if (DataSet == 11) {
              reviewTime += 15000;
            }

            // FinishReview fires when time runs out and goes to TryAgain, the same as pressing the
            // bottom arrow.
            _reviewTimer = InitializeActivityTimer(reviewTime, FinishReview, false);

            TimeOutManager.ChangeInterval(15000);

            break;
          }
        case 1:
          StateManager.WaitFor(Delay(SlideInMillis));
          break;
        case 2:
          // Datasets below 6 hear both review instructions; higher ones only get the pair
          // registered through SetLastInstruction, without playing it.
          if (DataSet < 6) {
            StateManager.WaitFor(AudioManager.Play(_instruct1));
          } else {
            AudioManager.SetLastInstruction(_instructAudios);
          }

          break;
        case 3:
          if (DataSet < 6) {
            AudioManager.PlayInstruction(_instruct2);
          }

          break;
        case 4:
          _leftArrow.Enable();
          _rightArrow.Enable();

          foreach (IGraphic bookPage in _bookPages) {
            bookPage.Enable();
          }

          // The timer starts only once browsing is enabled.
          _reviewTimer.Start();
          _bottomArrow.Enable();
          EnableUserInput(15000);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    [State(MovePageState)]
    public void MovePage_State() {
      switch (StateManager.Interaction) {
        case 0:
          // Waits out the 200 ms page slide started by PreviousPage or NextPage before input is
          // turned back on.
          StateManager.WaitFor(Delay(200));
          break;
        case 1:
          _leftArrow.ShowNormal();
          _rightArrow.ShowNormal();
          UserInput.Enable();

          if (_playPageAudios && _isMaximized) {
            // Dataset 1 gets no audio for book index 11, in step with the page SetUpBook skips.
            if (DataSet != 1 || _currPageMaximized != 11) {
              AudioManager.Play(_pageAudios[_currPageMaximized]);
            }
          }

          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    [State(TryAgain)]
    public void TryAgain_State() {
      switch (StateManager.Interaction) {
        case 0:
          // Ends the review by cutting page audio. The timer is disposed because Review makes a
          // new one on its next entry. Grayed boxes, the wrong picks, stay disabled.
          AudioManager.InterruptAllAudio();
          _reviewTimer.Stop();
          _reviewTimer.Dispose();
          foreach (IButtonSprite targetBox in _targetBoxes) {
            if (!targetBox.IsGrayed) {
              targetBox.Enable();
            }
          }

          _topArrow.Disable();
          StateManager.WaitFor(Delay(SlideInMillis));
          break;
        case 1:
          // Replays the question before the learner tries again.
          AudioManager.PlayInstruction(_questionAudioSequence);
          break;
        case 2:
          EnableUserInput(15000);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    [State(SecondIncorrect)]
    public void SecondIncorrect_State() {
      switch (StateManager.Interaction) {
        case 0:
          _doneButton.Visible = false;
          _doneButton.Disable();
          // _numTries becomes 2, which lets TargetBoxOnPressed go straight to Correct when box 0
          // is pressed, with no Done press.
          _numTries++;
          DisableUserInput();
          _instruct1 = InitializeAudio("CDMC_line_9");
          _instruct2 = InitializeAudio("CDMC_line_10");

          break;
        case 1:
          // Flashes box 0, the correct answer, to point the learner to it.
          _targetBoxes[0].StartFlashing();
          StateManager.WaitFor(AudioManager.Play(_instruct1));
          break;
        case 2:
          AudioManager.PlayInstruction(_instruct2);
          break;
        case 3:
          EnableUserInput(15000);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    [State(Reward)]
    public void Reward_State() {
      switch (StateManager.Interaction) {
        case 0:
          DisableUserInput();
          // Unhooked so that Done presses can no longer run the answer check.
          _doneButton.Pressed -= DoneButtonOnPressed;
          _instruct1 = InitializeAudio("CDMC_line_14");
          _instruct2 = InitializeAudio("CDMC_line_17");

          // Scores _numPoints out of _numTotalQuestions, for example 4 of 5 when one question took
          // three tries.
          _rewardScreen = _rewardScreenFactory.Create(MediaSet, _numPoints, _numTotalQuestions, true);
          StateManager.WaitFor(_rewardScreen.Download());
          break;
        case 1:
          StateManager.WaitFor(AudioManager.Play(_instruct1));
          break;
        case 2:
          _topArrow.Visible = false;
          _rewardScreen.Show();
          _progressDots.CenterOnScreenAtY(475);
          NavBar.LegacyShow(false, false);
          StateManager.WaitFor(AudioManager.Play(_rewardScreen.PlayAudio()));
          break;
        case 3:
          // Forward starts disabled; the start of CDMC_line_17 makes it flash through
          // AudioManager_AudioStarted.
          NavBar.EnableButton(NavBarButton.Forward, false);
          NavBar.LegacyShow(false, false);
          StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
          // Hands over the per-skill results gathered in Correct_State.
          SetMasteryScoresData(_scoring);

          break;
        case 4:
          EnableUserInput(15000);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #region Callbacks

    /// <summary>
    /// With the offsets from SetUp, moving the handle to y 599 drags the chained bottom arrow and
    /// background down as well: 599 − 49 − 550 = 0, so the panel's top meets the top of the screen.
    /// </summary>
    private void MoveArrowTop(object sender, PressEventArgs pressEventArgs) {
      AudioManager.InterruptAudioSequence();
      _topArrow.MoveTo(new Point(0, 599), SlideInMillis);
      StateManager.GoToState(Review);
    }

    /// <summary>
    /// Returns the panel to its hidden offset and ends the review early.
    /// </summary>
    private void MoveArrowBottom(object sender, PressEventArgs pressEventArgs) {
      AudioManager.InterruptAudioSequence();
      _topArrow.MoveTo(new Point(0, 0), SlideInMillis);
      StateManager.GoToState(TryAgain);
    }

    /// <summary>
    /// Highlights only the pressed box, records its index and shows Done. After two misses,
    /// pressing box 0 counts as correct at once; any other press just reads that option aloud.
    /// </summary>
    private void TargetBoxOnPressed(object sender, PressEventArgs pressEventArgs) {
      int i = 0;
      foreach (IButtonSprite targetBox in _targetBoxes) {
        targetBox.Unhighlight();
        if (sender == targetBox) {
          if (targetBox.IsFlashing) {
            targetBox.StopFlashing();
          }

          targetBox.Highlight();
          _selectedAnswerIndex = i;
          _doneButton.Visible = true;
          _doneButton.Enable();
          _lastClickedBox = targetBox;
        }

        i++;
      }

      if (_selectedAnswerIndex == 0 && _numTries == 2) {
        _doneButton.Visible = false;
        _doneButton.Disable();
        StateManager.GoToState(Correct);
      } else {
        AudioManager.Play(_targetBoxAudios[_selectedAnswerIndex]);
      }
    }

    /// <summary>
    /// Together with the Started handler below, this keeps the question box highlighted only while
    /// the question audio plays.
    /// </summary>
    private void QuestionAudioSequenceOnStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs) {
      _questionBox.Unhighlight();
    }

    private void QuestionAudioSequenceOnStarted(object sender, AudioSequenceEventArgs audioSequenceEventArgs) {
      _questionBox.Highlight();
    }

    /// <summary>
    /// Tapping the question box replays the question.
    /// </summary>
    private void QuestionBoxOnPressBegan(object sender, PressEventArgs pressEventArgs) {
      _questionBox.Highlight();
      AudioManager.Play(_questionAudioSequence);
    }

    /// <summary>
    /// Compares by reference with box 0, the correct option. A wrong pick is grayed and disabled
    /// until ShuffleTargetBoxes ungrays it for the next question; a _numTries of 1 then leads to
    /// SecondIncorrect, and 0 leads to FirstIncorrect.
    /// </summary>
    private void DoneButtonOnPressed(object sender, PressEventArgs pressEventArgs) {
      if (ReferenceEquals(_targetBoxes[0], _lastClickedBox)) {
        StateManager.GoToState(Correct);
      } else {
        _targetBoxes[_selectedAnswerIndex].Disable();
        _targetBoxes[_selectedAnswerIndex].Gray();
        AudioManager.PlaySfx(_incorrectAudio, 0.5f);
        StateManager.GoToState(_numTries == 1 ? SecondIncorrect : FirstIncorrect);
      }
    }

    /// <summary>
    /// Ties on-screen cues to specific instruction audios by name; AudioManager_AudioStopped undoes
    /// each cue.
    /// </summary>
    public override void AudioManager_AudioStarted(object sender, AudioEventArgs e) {
      var key = e.Audio.AudioName;
      if (key == "CDMC_line_3") {
        _doneButton.Visible = true;
        _doneButton.StartFlashing();
      } else if (key == "CDMC_line_11") {
        _topArrow.StartFlashing();
      } else if (key == "CDMC_line_13") {
        _bottomArrow.StartFlashing();
      } else if (key == "CDMC_line_12") {
        _rightArrow.StartFlashing();
        _leftArrow.StartFlashing();
      } else if (key == "CDMC_line_17") {
        NavBar.StartFlashing(NavBarButton.Forward);
      }
    }

    public override void AudioManager_AudioStopped(object sender, AudioEventArgs e) {
      var key = e.Audio.AudioName;
      if (key == "CDMC_line_3") {
        _doneButton.StopFlashing();
        _doneButton.Visible = false;
      } else if (key == "CDMC_line_11") {
        _topArrow.StopFlashing();
      } else if (key == "CDMC_line_13") {
        _bottomArrow.StopFlashing();
      } else if (key == "CDMC_line_12") {
        _rightArrow.StopFlashing();
        _leftArrow.StopFlashing();
      } else if (key == "CDMC_line_17") {
        NavBar.StopFlashing(NavBarButton.Forward);
      }
    }

    /// <summary>
    /// Toggles the pressed page between the thumbnail pair and the enlarged view; all audio is cut
    /// first so that a new page's audio does not overlap it.
    /// </summary>
    private void BookPageOnPressed(object sender, PressEventArgs pressEventArgs) {
      if (_bottomArrow.IsFlashing) {
        _bottomArrow.StopFlashing();
      }

      AudioManager.InterruptAllAudio();

      // Stays 0, the cover, if the sender is not one of the pages.
      int selectedPage = 0;
      for (int i = 0; i < _bookPages.Count; ++i) {
        if (sender == _bookPages[i]) {
          selectedPage = i;
          break;
        }
      }

      if (_isMaximized) {
        // A shrinking page stays visible: if it was the right page or the last page it becomes the
        // right page of the pair, so with 6 pages, shrinking index 5 shows 4 and 5; otherwise it
        // becomes the left page. The last-page rule keeps index + 1 in range.
        if (_pagePrevLocation == _minBookLocations[2] || _currPageMaximized == _bookPages.Count - 1) {
          _currPageMinimized = _currPageMaximized - 1;
        } else {
          _currPageMinimized = _currPageMaximized;
        }

        _isMaximized = false;

        foreach (IGraphic bookPage in _bookPages) {
          bookPage.Resize(280, 210);
        }

        _bookPages[_currPageMinimized].Location = _minBookLocations[1];
        _bookPages[_currPageMinimized + 1].Location = _minBookLocations[2];
        for (int i = 0; i < _currPageMinimized; ++i) {
          _bookPages[i].Location = _minBookLocations[0];
        }

        for (int i = _currPageMinimized + 2; i < _bookPages.Count; ++i) {
          _bookPages[i].Location = _minBookLocations[3];
        }
      } else {
        _isMaximized = true;
        foreach (IGraphic bookPage in _bookPages) {
          bookPage.Resize(600, 450);
        }

        // Remembered so the shrink branch can tell whether this page was the right page of the
        // pair.
        _pagePrevLocation = _bookPages[selectedPage].Location;
        _bookPages[selectedPage].Location = _maxBookLocations[1];
        _currPageMaximized = selectedPage;

        for (int i = 0; i < selectedPage; ++i) {
          _bookPages[i].Location = _maxBookLocations[0];
        }

        for (int i = selectedPage + 1; i < _bookPages.Count; ++i) {
          _bookPages[i].Location = _maxBookLocations[2];
        }

        if (_playPageAudios) {
          if (DataSet != 1 || selectedPage != 11) {
            AudioManager.Play(_pageAudios[selectedPage]);
          }
        }
      }
    }

    /// <summary>
    /// Paging resets _pagePrevLocation, so a page shrunk after paging goes to the left slot unless
    /// it is the last page.
    /// </summary>
    private void PreviousPage(object sender, PressEventArgs pressEventArgs) {
      _pagePrevLocation = Point.Origin;
      if (!_isMaximized) {
        // Moves the pair back one page: the earlier page enters the left slot, the left page moves
        // to the right slot and the right page leaves to the after slot. The other pages already
        // sit in slot 0 or 3 and need no move.
        if (_currPageMinimized > 0) {
          AudioManager.InterruptAllAudio();
          // Input stays off during the 200 ms slide until MovePage_State turns it back on.
          UserInput.Disable();
          _bookPages[_currPageMinimized - 1].MoveTo(_minBookLocations[1], 200);
          _bookPages[_currPageMinimized].MoveTo(_minBookLocations[2], 200);
          _bookPages[_currPageMinimized + 1].MoveTo(_minBookLocations[3], 200);
          --_currPageMinimized;
          StateManager.GoToState(MovePageState);
        }
      } else {
        if (_currPageMaximized > 0) {
          AudioManager.InterruptAllAudio();
          UserInput.Disable();
          // Enlarged view: the previous page slides to the center and the current page moves to
          // the later-pages slot.
          _bookPages[_currPageMaximized - 1].MoveTo(_maxBookLocations[1], 200);
          _bookPages[_currPageMaximized].MoveTo(_maxBookLocations[2], 200);
          --_currPageMaximized;
          StateManager.GoToState(MovePageState);
        }
      }
    }

    private void NextPage(object sender, PressEventArgs pressEventArgs) {
      _pagePrevLocation = Point.Origin;
      if (_bottomArrow.IsFlashing) {
        _bottomArrow.StopFlashing();
      }

      if (!_isMaximized) {
        // Requires a page after the current right page; with 6 pages the pair can start at index 4
        // at most.
        if (_currPageMinimized + 2 < _bookPages.Count) {
          AudioManager.InterruptAllAudio();
          UserInput.Disable();
          _bookPages[_currPageMinimized].MoveTo(_minBookLocations[0], 200);
          _bookPages[_currPageMinimized + 1].MoveTo(_minBookLocations[1], 200);
          _bookPages[_currPageMinimized + 2].MoveTo(_minBookLocations[2], 200);
          ++_currPageMinimized;
          StateManager.GoToState(MovePageState);
        }
      } else {
        // Enlarged view: moves only if a later page exists, sliding the current page off to the
        // earlier-pages slot.
        if (_currPageMaximized + 1 < _bookPages.Count) {
          AudioManager.InterruptAllAudio();
          UserInput.Disable();
          _bookPages[_currPageMaximized].MoveTo(_maxBookLocations[0], 200);
          _bookPages[_currPageMaximized + 1].MoveTo(_maxBookLocations[1], 200);
          ++_currPageMaximized;
          StateManager.GoToState(MovePageState);
        }
      }
    }

    /// <summary>
    /// Timer expiry lifts the panel back up, the same as pressing the bottom arrow.
    /// </summary>
    private void FinishReview(object sender, ActivityTimerEventArgs activityTimerEventArgs) {
      _topArrow.MoveTo(new Point(0, 0), SlideInMillis);
      StateManager.GoToState(TryAgain);
    }

    #endregion

    /// <summary>
    /// Rebuilds the option audios for _currQuestion, with index i of the texts and audios set to
    /// option i, which keeps option 0 on box 0. Each question needs at least three options.
    /// </summary>
    private void UpdateText() {
      _targetBoxAudios = new List<IAudio>();
      _questionText.SetText(_datasetData.Questions[_currQuestion].QuestionText);
      for (int i = 0; i < 3; i++) {
        _targetText[i].SetText(_datasetData.Questions[_currQuestion].Options[i].OptionText);
        _targetBoxAudios.Add(InitializeAudio(_datasetData.Questions[_currQuestion].Options[i].OptionAudio, AudioType.Dialog, AudioRequirement.Optional));
      }
    }

    /// <summary>
    /// Moves the boxes, not their contents: box i still holds option i and only its slot changes.
    /// The shuffle works in place, so each call starts from the previous order.
    /// </summary>
    private void ShuffleTargetBoxes() {
      _targetBoxPoints.Shuffle(RandomFactory);
      for (int i = 0; i < _targetBoxes.Count; i++) {
        _targetBoxes[i].Location = _targetBoxPoints[i];
        _targetBoxes[i].Ungray();
      }
    }

    /// <summary>
    /// Builds the drop-down chain of bottom arrow under top arrow, background under bottom arrow
    /// and side arrows under the background, so moving the top arrow moves the whole panel. The
    /// background sits 49 + 550 pixels above the handle.
    /// </summary>
    private void SetUp() {
      _background.Location = Point.Origin;

      _topArrow.Location = Point.Origin;
      _topArrow.ZIndex = 101;
      _bottomArrow.ChangeParentTo(_topArrow);
      _dropDownBackground.ChangeParentTo(_bottomArrow);
      _rightArrow.ChangeParentTo(_dropDownBackground);
      _leftArrow.ChangeParentTo(_dropDownBackground);
      _rightArrow.ZIndex = 2;
      _leftArrow.ZIndex = 2;

      _rightArrow.Location = new Point(725, 255);
      _leftArrow.Location = new Point(25, 255);
      _bottomArrow.Location = new Point(0, -49);
      _dropDownBackground.Location = new Point(0, -550);

      _doneButton.Location = _doneButtonPoint;
      _dimDoneButton.Location = _doneButtonPoint;
      _doneButton.Visible = false;

      _questionBox.Location = _questionBoxPoint;
      _questionBox.Pressed += QuestionBoxOnPressBegan;
      // Hidden until Intro step 2 fades the question box in.
      _questionBox.Opacity = 0;
      _questionText.Opacity = 0;

      _questionText.ChangeParentTo(_questionBox);
      _questionText.FontSize = 30;
      _questionText.CenterOnParent();

      // Gives the first question a random box order, since ShuffleTargetBoxes only runs for later
      // questions.
      _targetBoxStartingPoints.Shuffle(RandomFactory);
      for (int i = 0; i < _targetBoxes.Count; i++) {
        _targetBoxes[i].Location = _targetBoxStartingPoints[i];
        _targetBoxes[i].Pressed += TargetBoxOnPressed;
      }

      for (int i = 0; i < _targetText.Count; i++) {
        _targetText[i].FontSize = FontSize;
        _targetText[i].ChangeParentTo(_targetBoxes[i]);
        _targetText[i].WordWrap = true;
        // Centers a 220-wide text inside its box; a box 240 wide gives x = (240 − 220) / 2 = 10.
        _targetText[i].Location = new Point((_targetBoxes[i].Width - 220) / 2, 0);
        _targetText[i].Height = _targetText[i].ParentSprite.Height;
        _targetText[i].Width = 220;
        _targetText[i].TextAlignment = TextAlignment.Center;
        _targetText[i].VerticalContentAlignment = VerticalContentAlignment.Center;
      }

      // The side arrows react on PressBegan, as the pages do, while the panel handles react on
      // Pressed.
      _bottomArrow.Pressed += MoveArrowBottom;
      _rightArrow.PressBegan += NextPage;
      _leftArrow.PressBegan += PreviousPage;
    }

    /// <summary>
    /// Pages are parented to the drop-down background so they move with the panel; with page audio
    /// on, the cover gets an optional cover-and-author pair and each page gets its own sequence.
    /// </summary>
    private void SetUpBook() {
      _bookPages = new List<IGraphic>();
      _pageAudios = new List<AudioSequence>();

      IGraphic coverPage = InitializeGraphic("cover");
      coverPage.ChangeParentTo(_dropDownBackground);
      coverPage.PressBegan += BookPageOnPressed;
      _bookPages.Add(coverPage);

      if (_playPageAudios) {
        AudioSequence coverAuthorSequence = InitializeAudioSequence(
                                                                    InitializeAudio("coverAudio", AudioType.Dialog, AudioRequirement.Optional),
                                                                    InitializeAudio("authorAudio", AudioType.Dialog, AudioRequirement.Optional));
        _pageAudios.Add(coverAuthorSequence);
      }

      for (int i = 1; i <= _numPages; i++) {
        IGraphic extraPage = InitializeGraphic("page" + i);
        extraPage.ChangeParentTo(_dropDownBackground);
        extraPage.PressBegan += BookPageOnPressed;
        _bookPages.Add(extraPage);

        if (_playPageAudios) {
          // Dataset 1 gets no audio sequence for page11, so later entries in _pageAudios shift
          // down one place.
          if (DataSet != 1 || i != 11) {
            AudioSequence extraPageSequence = InitializeAudioSequence("page" + i + "Audio", AudioType.Dialog);
            _pageAudios.Add(extraPageSequence);
          }
        }
      }
    }

    /// <summary>
    /// Returns the book flags to the minimized cover view; FirstIncorrect step 1 moves the pages to
    /// match.
    /// </summary>
    private void ResetBook() {
      _isMaximized = false;
      _currPageMinimized = 0;
    }
  }
}
