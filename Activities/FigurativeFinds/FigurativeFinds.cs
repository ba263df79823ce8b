/*
 * Runs a figurative-language reading activity over three rounds. Each round shows a passage from
 * the dataset. The learner picks the sentence holding the figurative phrase, then picks its
 * meaning from four options, then removes one piece of a covering picture. Each [State] method
 * switches on Interaction and runs its cases in turn as waits finish, while GoToState jumps to
 * another state or to a given interaction. _timesThru indexes the current passage in _leData,
 * _selectingSentence tells which step is active and _timesIncorrect counts misses on that step;
 * Correct, Incorrect and scoring all branch on these. Per-skill responses build up in _choiceDict,
 * complete scores go to _answerDict and are submitted at the end, where prose passages can also be
 * paged through.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Achievements;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Error;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Activities.FigurativeFinds
{
   [ActivityVisibility(ReleaseLevel.Hidden)]
   [ProductFeature(Product.Fluent)]
   public class FigurativeFinds : Activity
   {
      /// <summary>
      /// These ids are passed to StateManager.GoToState. Read (8) is reached only from the
      /// read-to-me button in Intro, and it returns to FindSentence once every read-aloud audio has
      /// played.
      /// </summary>
      protected const int IntroState = 1;
      protected const int FindSentenceState = 2;
      protected const int SelectMeaningState = 3;
      protected const int CorrectState = 4;
      protected const int IncorrectState = 5;
      protected const int RevealPicState = 6;
      protected const int FinState = 7;
      protected const int ReadPassageState = 8;
      private FigurativeFindsDataProvider _dynamicDataProvider;
      /// <summary>
      /// Holds one passage record per round, and _timesThru selects the current one. Choices[0] and
      /// Meanings[0] are always taken as the correct answers.
      /// </summary>
      private List<FigurativePassage> _leData;
      /// <summary>
      /// Choices of the current passage, assigned by SetUpPassage; these are the sentences made
      /// selectable inside _thePassage.
      /// </summary>
      private List<string> _passageSelections = new List<string>();
      /// <summary>
      /// Sentences picked wrongly in the current passage, so re-highlighting can skip them and gray
      /// them; Fin replaces the list between rounds.
      /// </summary>
      private List<string> _wrongChoices = new List<string>();
      /// <summary>
      /// Vertical slots for the four meaning choices. Intro shuffles them each round, and meaning i
      /// is placed at _yPosList[i], so the on-screen order varies while _theMeanings keeps data
      /// order.
      /// </summary>
      private List<double> _yPosList = new List<double> { 350, 400, 450, 500 };
      /// <summary>
      /// An empty string means nothing has been picked yet; the meaning press handlers use it to
      /// detect the first pick.
      /// </summary>
      private string _selectedMeaning = "";
      private string _selectedSentence = "";
      /// <summary>
      /// Maps a skill name to the number of passages that list it. This is the count of responses
      /// expected before that skill's score is complete.
      /// </summary>
      private Dictionary<string, int> _skillDict = new Dictionary<string, int>();
      /// <summary>
      /// Maps a skill name to its recorded responses: 1 for a first-try correct answer, otherwise
      /// the 1-based index of the first wrong pick.
      /// </summary>
      private Dictionary<string, List<int>> _choiceDict = new Dictionary<string, List<int>>();
      /// <summary>
      /// Finished per-skill scores, each added once its response list reaches the expected count,
      /// and submitted in Fin.
      /// </summary>
      private Dictionary<string, ActivityPercentageData> _answerDict = new Dictionary<string, ActivityPercentageData>();
      private readonly IProgressDotsFactory _progressDotsFactory;
      private IProgressDots _progressBar;
      /// <summary>
      /// Arrays are indexed from 0, so _instructAudios[n] is the asset "Instruct" followed by n+1.
      /// Meaning and highlight audios follow the order of Meanings and Choices.
      /// </summary>
      private IAudio[] _instructAudios, _meaningAudios, _passageHighlightAudios, _readPassageAudios;
      private IAudio _readThePsgType, _findSentenceFeedback1, _findSentenceFeedback2, _currentFigLang, _chooseMeaningAudio,
         _understandFigLangAudio, _meansAudio, _currentComparison, _clickSFX, _correctSFX, _incorrectSFX;
      private IText[] _theMeanings;
      private IText _currentSelected, _author, _title;
      private List<IText> _finalParagraphs;
      private List<IGraphic> _picPieces;
      private IGraphic _background, _currentSelectedBg, _check, _thePic, _passageBg, _passageType, _readToMe, _finalPsgBg,
         _leftArrow, _rightArrow, _pennantPole;
      private IVideo _splashScreen;
      private ISelectableText _thePassage;
      private readonly ISelectableTextFactory _paragraphTextFactory;
      private string _correctSentence, _correctMeaning;
      /// <summary>
      /// _firstMeaningClicked is set only while _selectedMeaning is empty. _showFinalPassage is set
      /// when any passage is not a poem. _individualizedPsgs is true when any two adjacent passages
      /// have different titles.
      /// </summary>
      private bool _selectingSentence = true, _firstMeaningClicked, _showFinalPassage, _individualizedPsgs;
      /// <summary>
      /// _timesThru is the round (0 to 2), _timesIncorrect is the miss count on the current step
      /// and is reset to 0 on each step change, and _linesRead is the index of the next read-aloud
      /// audio.
      /// </summary>
      private int _timesIncorrect, _timesThru, _linesRead;
      
      public FigurativeFinds(ActivityDependencies dependencies, ISelectableTextFactory paragraphTextFactory, 
         IProgressDotsFactory progressDotsFactory) : base(dependencies)
      {
         _paragraphTextFactory = paragraphTextFactory;
         _progressDotsFactory = progressDotsFactory;
         // Loads the passage data during construction, so every state, including Intro's first
         // interaction, can index _leData.
         _dynamicDataProvider = new FigurativeFindsDataProvider(DynamicDataProvider);
         _leData = _dynamicDataProvider.GetDatasetData(DataSet);
      }
      #region Test Properties
      /// <summary>
      /// These read-only views expose private state to test subclasses and add no behavior.
      /// </summary>
      protected int test_timeThru { get { return _timesThru; } }
      protected int test_timesIncorrect { get { return _timesIncorrect; } }
      protected IGraphic test_passageBackground { get { return _passageBg; } }
      protected IGraphic test_check { get { return _check; } }
      protected IGraphic test_readToMe { get { return _readToMe; } }
      protected IGraphic test_leftArrow { get { return _leftArrow; } }
      protected IGraphic test_rightArrow { get { return _rightArrow; } }
      protected bool test_individualizedPassages { get { return _individualizedPsgs; } }
      protected ISelectableText test_thePassage { get { return _thePassage; } }
      protected string test_correctSentence { get { return _correctSentence; } }
      protected bool test_selectingSentence { get { return _selectingSentence; } }
      protected IText[] test_theMeanings { get { return _theMeanings; } }
      protected string test_correctMeaning { get { return _correctMeaning; } }
      protected List<IGraphic> test_picPieces { get { return _picPieces; } }
      protected List<FigurativePassage> test_leData { get { return _leData; } }
      #endregion
      #region States
      /// <summary>
      /// The full Intro runs once. Later rounds re-enter at interaction 2 from Fin, so cases 0 and
      /// 1 hold one-time setup such as skills, the progress bar, the splash video and the picture.
      /// </summary>
      [State(IntroState)]
      public void Intro_State1()
      {
         switch(Interaction)
         {
            case 0:
               // Skill counts are built first because scoring in later states looks up every skill
               // in _skillDict and _choiceDict.
               DetermineSkills();
               _background = InitializeGraphic("Background");
               _individualizedPsgs = DetermineIfPsgsAreSeparate();
               _splashScreen = InitializeVideo("Splash_Screen", null, true);
               _instructAudios = SetUpInstructs();
               SetUpPassage();
               _check = InitializeGraphic("Check_lo");
               _clickSFX = InitializeAudio("Click_SFX", AudioType.SFX);
               _correctSFX = InitializeAudio("Correct_SFX", AudioType.SFX);
               // Makes two dots per passage: dot 2*round for the sentence step and dot 2*round+1
               // for the meaning step. For example, three passages give six dots.
               _progressBar = _progressDotsFactory.Create(_leData.Count * 2, 3);
               SetUpPicture();
               StateManager.WaitFor(_progressBar.Download());
               break;
            case 1:
               _check.HighlightSprite = InitializeGraphic("Check_hi", _check, false, true);
               _background.Location = Point.Origin;
               _splashScreen.Location = Point.Origin;
               _progressBar.Initialize();
               StateManager.WaitFor(_splashScreen.Play());
               break;
            case 2:
               // Reshuffles the meaning slots every round so the correct meaning, always
               // _theMeanings[0], does not keep one position.
               _yPosList.Shuffle(RandomFactory);
               // Centers the check button on x 400.
               _check.Location = new Point(400 - (_check.Width / 2f), 535);
               // Round 0 uses the new-passage type audio directly. Later rounds rebuild the
               // passage, because Fin disposed the old one, and let DeterminePsgTypeAudio choose
               // the audio.
               if (_timesThru == 0)
               {
                  _splashScreen.Dispose();
                  _readThePsgType = _leData[_timesThru].PassageType == "Poem" ? _instructAudios[4] : _instructAudios[3];
               }
               else
               {
                  SetUpPassage();
                  _readThePsgType = DeterminePsgTypeAudio();
               }
               // The whole passage is highlighted while the type audio plays; interaction 5
               // removes the highlight.
               _readThePsgType.Started += (sender, args) =>
                  {
                     _thePassage.TextObject.HighlightAllText();
                  };
               break;
            case 3:
               PlacePassage();
               if (_timesThru == 0)
               {
                  // Round 0 plays two introductory instructions ahead of the type audio.
                  StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[1], _instructAudios[2], _readThePsgType)));
               }
               else
               {
                  StateManager.WaitFor(AudioManager.Play(_readThePsgType));
               }
               break;
            case 4:
               // The check highlight is hooked before instruction index 7 plays, and the 1.5
               // second delay spaces that instruction from the previous audio.
               _instructAudios[7].Started += (sender, args) =>
                  {
                     _check.Highlight();
                  };
               StateManager.WaitFor(Delay(1500));
               break;
            case 5:
               _thePassage.TextObject.Unhighlight();
               // Only round 0 plays instruction 7 here. Later rounds just store it so the learner
               // can replay it.
               if(_timesThru == 0)
               {
                  StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios[7]));
               }
               else
               {
                  AudioManager.SetLastInstruction(_instructAudios[7]);
               }
               break;
            case 6:
               // Cases 6 to 8 point out the read-to-me button on round 0 only. On later rounds
               // they start no wait and pass straight through.
               if(_timesThru == 0)
               {
                  _instructAudios[8].Started += (sender, args) =>
                     {
                        _readToMe.Highlight();
                     };
                  StateManager.WaitFor(Delay(1500));
               }
               break;
            case 7:
               if (_timesThru == 0)
               {
                  _check.Unhighlight();
                  StateManager.WaitFor(AudioManager.Play(_instructAudios[8]));
               }
               break;
            case 8:
               if (_timesThru == 0)
                  StateManager.WaitFor(Delay(1500));
               break;
            case 9:
               _readToMe.Unhighlight();
               _readToMe.Enable();
               // Pressing read-to-me leaves Intro for the Read state. That state goes on to
               // FindSentence and does not come back here.
               _readToMe.Pressed += (sender, args) => { StateManager.GoToState(ReadPassageState); };
               // The timeout starts at 23000; FindSentence later changes it to 15000.
               TimeOutManager.Start(23000);
               EnableUserInput(15000);
               StateManager.WaitFor(Delay(10000));
               break;
            case 10:
               _check.Highlight();
               _check.Enable();
               // Whenever instruction 7 is replayed, the check flashes during it and ends up
               // highlighted.
               _instructAudios[7].Started += (sender, args) => { _check.StartFlashing(); };
               _instructAudios[7].Stopped += (sender, args) => { _check.StopFlashing(); _check.Highlight(); };
               // The check press starts the sentence step; the read-to-me path reaches the same
               // state after the reading.
               _check.Pressed += (sender, args) => { StateManager.GoToState(FindSentenceState); };
               break;
            default:
               {
                  StateManager.RepeatInteraction();
               }
               break;
         }
      }

      [State(FindSentenceState)]
      public void Sentence_State2()
      {
         // Entered from Intro, from Read, and again at interaction 0 after a first wrong sentence.
         // For that reason, work meant only for the first entry per passage is guarded by
         // _timesIncorrect == 0.
         switch(Interaction)
         {
            case 0:
               {
                  _check.Unhighlight();
                  _check.Disable();
                  DisableUserInput(true);
                  TimeOutManager.ChangeInterval(15000);
                  // The correct sentence is always the first choice in the data.
                  _correctSentence = SetCorrectSentence();
                  _currentFigLang = InitializeAudio("Passage" + (_timesThru + 1) + "_FigLang", AudioType.VoiceOver);
                  if (_timesIncorrect == 0)
                  {
                     // Highlight audios and banner retraction run once per passage; on a retry the
                     // banners are already off screen.
                     _passageHighlightAudios = SetUpHighlightAudios();
                     StateManager.WaitFor(RetractBanners());
                  }
                  // The progress bar is moved on screen on round 0 only and stays there afterward.
                  if (_timesThru == 0)
                     _progressBar.Location = new Point(100, 560);
               }
               break;
            case 1:
               {
                  // Simile passages use instruction indexes 9 and 13 with 11 as the prompt; other
                  // types use 9 and 12 with 10. Round 0 plays the intro pair and stores the prompt
                  // as the repeatable instruction, while later rounds play the prompt itself.
                  if (_leData[_timesThru].FigurativeType == "Simile")
                  {
                     if (_timesThru == 0)
                     {
                        AudioManager.SetLastInstruction(_instructAudios[11]);
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[9], _instructAudios[13])));
                     }
                     else
                     {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios[11]));
                     }
                  }
                  else
                  {
                     if (_timesThru == 0)
                     {
                        AudioManager.SetLastInstruction(_instructAudios[10]);
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[9], _instructAudios[12])));
                     }
                     else
                     {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios[10]));
                     }
                  }
               }
               break;
            case 2:
               {
                  // Sentences already picked wrongly stay unhighlighted, so only the remaining
                  // candidates show as selectable.
                  foreach (var selection in _passageSelections)
                  {
                     if (!_wrongChoices.Contains(selection))
                        _thePassage.HighlightChoice(selection, 1);
                  }
                  _thePassage.Enable();
                  // Incorrect removes SentenceOnPressed before returning here, so this
                  // subscription is not doubled on a retry.
                  _thePassage.ChoicePressed += SentenceOnPressed;
                  // The check compares the picked text with Choices[0] to route to Correct or
                  // Incorrect.
                  _check.Pressed +=
                     (sender, args) => { StateManager.GoToState(_selectedSentence == _correctSentence ? CorrectState : IncorrectState); };
                  EnableUserInput(15000);
               }
               break;
            default:
               StateManager.RepeatInteraction();
               break;
         }
      }

      [State(SelectMeaningState)]
      public void Meaning_State3()
      {
         // Reached from Correct after the sentence step, and again at interaction 0 after a first
         // wrong meaning. The _timesIncorrect checks skip building and fading in the choices on
         // the retry, since they already exist with the wrong one grayed.
         switch(Interaction)
         {
            case 0:
               {
                  // From here on, Correct, Incorrect and scoring treat every answer as a meaning
                  // answer.
                  _selectingSentence = false;
                  if (_leData[_timesThru].FigurativeType == "Simile")
                  {
                     _chooseMeaningAudio = _instructAudios[15];
                     _understandFigLangAudio = InitializeAudio("Simile_Ques");
                  }
                  else
                  {
                     _chooseMeaningAudio = _instructAudios[14];
                     _understandFigLangAudio = InitializeAudio("Metaphor_Ques");
                  }
                  // Clears any word highlight and leaves only the correct sentence highlighted
                  // while its meaning is asked.
                  _thePassage.TextObject.UnHighlightAllText();
                  _thePassage.HighlightChoice(_correctSentence, 1);
                  _check.Unhighlight();
                  _check.Disable();
                  if (_timesIncorrect == 0)
                  {
                     // _theMeanings keeps the order of Meanings, so the correct text sits at index
                     // 0; only the y slots are shuffled.
                     _theMeanings = SetUpMeaningChoices();
                     _correctMeaning = SetCorrectMeaning();
                     _meaningAudios = SetUpMeaningAudios();
                     _meansAudio = InitializeAudio("Means");
                     // Fades out the selected-sentence banner and the pole before the meanings and
                     // the pole fade back in.
                     StateManager.WaitFor(_currentSelectedBg.FadeOut(500), _pennantPole.FadeOut(500));
                  }
               }
               break;
            case 1:
               {
                  if (_timesIncorrect == 0)
                  {
                     PlaceMeaningChoices();
                     // Only non-grayed choices light up during the prompt, so a meaning ruled out
                     // by an earlier miss stays dim.
                     _chooseMeaningAudio.Started += (sender, args) =>
                        {
                           foreach (var meaning in _theMeanings)
                           {
                              if (!meaning.IsGrayed)
                                 meaning.Highlight();
                           }
                        };
                     _chooseMeaningAudio.Stopped += (sender, args) =>
                        {
                           foreach (var meaning in _theMeanings)
                           {
                              if (!meaning.IsGrayed)
                                 meaning.Unhighlight();
                           }
                        };
                     StateManager.WaitFor(FadeInMeanings());
                  }
               }
               break;
            case 2:
               {
                  if (_timesIncorrect == 0)
                     StateManager.WaitFor(AudioManager.Play(new AudioSequence(_understandFigLangAudio, _chooseMeaningAudio)));
               }
               break;
            case 3:
               // The meaning prompt becomes the instruction the learner can replay.
               AudioManager.SetLastInstruction(_chooseMeaningAudio);
               // Both the text and its background child (Children[0]) are enabled, so pressing
               // either one counts.
               foreach (var meaning in _theMeanings)
               {
                  if (!meaning.IsGrayed)
                  {
                     meaning.Enable();
                     meaning.Children[0].Enable();
                  }
               }
               // Instruction 26 is the follow-up played after the first meaning pick, and the
               // check turns on when it starts.
               _instructAudios[26].Started += (sender, args) =>
                  {
                     _check.Enable();
                     _check.Highlight();
                  };
               break;
            case 4:
               // Removing each handler before adding it keeps a single handler per sprite when
               // this interaction runs again after a miss. Disabled choices get no handlers.
               foreach (var meaning in _theMeanings)
               {
                  if (meaning.IsEnabled)
                  {
                     meaning.Pressed -= MeaningOnPressed;
                     meaning.Children[0].Pressed -= MeaningBackgroundPressed;
                     meaning.Pressed += MeaningOnPressed;
                     meaning.Children[0].Pressed += MeaningBackgroundPressed;
                  }
               }
               // The check routes on whether the picked text equals Meanings[0].
               _check.Pressed += (sender, args) => { StateManager.GoToState(_selectedMeaning == _correctMeaning ? CorrectState : IncorrectState); };
               EnableUserInput(15000);
               break;
            default:
               StateManager.RepeatInteraction();
               break;
         }
      }

      [State(CorrectState)]
      public void Correct_State4()
      {
         // Rewards and scores a right answer for whichever step is active, then moves from the
         // sentence step to the meaning step, or from the meaning step to the picture.
         switch(Interaction)
         {
            case 0:
               {
                  DisableUserInput();
                  // Runs while _timesIncorrect still holds the miss count, so the booster and dot
                  // reflect 0, 1 or 2 misses.
                  BoosterBitAndProgressDotsWork();
                  // Records a response only for a first-try answer; after a miss, Incorrect has
                  // already recorded one.
                  DetermineIfScoringCorrect();
                  if (_selectingSentence)
                  {
                     _check.Unhighlight();
                     _check.Disable();
                     _thePassage.Disable();
                     if (_leData[_timesThru].FigurativeType == "Simile")
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_correctSFX, _instructAudios[35], _currentFigLang, _instructAudios[38])));
                     else
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_correctSFX, _instructAudios[35], _currentFigLang, _instructAudios[37])));
                  }
                  else
                  {
                     _check.Unhighlight();
                     _check.Disable();
                     // The correct meaning's audio is found by its index in Meanings, which is 0
                     // because the correct meaning is Meanings[0].
                     StateManager.WaitFor(AudioManager.Play(new AudioSequence(_correctSFX, _instructAudios[35], _currentFigLang, _meansAudio,
                                                                              _meaningAudios[System.Array.IndexOf(_leData[_timesThru].Meanings.ToArray(), _correctMeaning)])));
                  }
               }
               break;
            case 1:
               {
                  if(_selectingSentence)
                  {
                     // Reset so the meaning step starts its own miss count.
                     _timesIncorrect = 0;
                     StateManager.GoToState(SelectMeaningState);
                  }
                  else
                  {
                     // Meanings and the pole belong to this passage; next round
                     // SetUpMeaningChoices and SetUpPassage create new ones.
                     foreach (var meaning in _theMeanings)
                     {
                        meaning.Dispose();
                     }
                     _pennantPole.Dispose();
                     _timesIncorrect = 0;
                     StateManager.GoToState(RevealPicState);
                  }
               }
               break;
            default:
               StateManager.RepeatInteraction();
               break;
         }
      }

      [State(IncorrectState)]
      public void Incorrect_State5()
      {
         // Handles a wrong pick. The first miss records the score, gives feedback and replays the
         // step from its start. The second miss reveals the answer and accepts only that answer.
         switch(Interaction)
         {
            case 0:
               {
                  // Incremented first, so scoring and the branches below see 1 on the first miss
                  // and 2 on the second.
                  _timesIncorrect++;
                  DisableUserInput();
                  DetermineIfScoringIncorrect();
                  _incorrectSFX = InitializeAudio("Incorrect_SFX", AudioType.SFX);
                  if (_selectingSentence)
                  {
                     // The wrong sentence is grayed and removed as a choice so it cannot be picked
                     // again. The handler is dropped here and re-added either by FindSentence
                     // after a first miss or by interaction 2 below after a second miss.
                     _wrongChoices.Add(_selectedSentence);
                     _thePassage.ChoicePressed -= SentenceOnPressed;
                     _thePassage.TextObject.GrayText(_selectedSentence, 1);
                     _thePassage.RemoveChoice(_selectedSentence, 1);
                     // Empties the selected-sentence banner.
                     _currentSelected.SetText("");
                     if (_leData[_timesThru].FigurativeType == "Simile")
                     {
                        _findSentenceFeedback1 = _instructAudios[20];
                        _findSentenceFeedback2 = _instructAudios[24];
                     }
                     else
                     {
                        _findSentenceFeedback1 = _instructAudios[19];
                        _findSentenceFeedback2 = _instructAudios[23];
                     }
                  }
                  else
                  {
                     foreach (var meaning in _theMeanings)
                     {
                        if (meaning.GetText() == _selectedMeaning)
                        {
                           // The wrong meaning and its background are disabled, so only the
                           // remaining ones can be pressed.
                           meaning.Disable(true);
                           meaning.Children[0].Disable();
                        }
                     }
                     // The comparison audio is loaded only on the first miss, the only time the
                     // explanation plays.
                     if (_timesIncorrect == 1)
                        _currentComparison = InitializeAudio("Passage" + (_timesThru + 1) + "_Comparison", AudioType.VoiceOver);
                  }
               }
               break;
            case 1:
               {
                  if (_selectingSentence)
                  {
                     if (_timesIncorrect == 1)
                     {
                        // Marks the sentence dot as Background at once. After the retry, Correct
                        // sets it to Partial (one miss), or SentenceOnPressed sets it to
                        // Background again after a second miss.
                        _progressBar.SetStatus(ProgressDotStatus.Background, _timesThru * 2);
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_incorrectSFX, _findSentenceFeedback1, _findSentenceFeedback2)));
                     }
                     else
                     {
                        // On a second miss, the correct sentence is shown highlighted and the
                        // check is turned off, because pressing that sentence now advances
                        // directly in SentenceOnPressed.
                        _check.Unhighlight();
                        _check.Disable();
                        _thePassage.TextObject.UnHighlightAllText();
                        _thePassage.HighlightChoice(_correctSentence, 1);
                        AudioManager.SetLastInstruction(_instructAudios[25]);
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_incorrectSFX, _instructAudios[25])));
                     }
                  }
                  else
                  {
                     if(_timesIncorrect == 1)
                     {
                        // The comparison audio highlights ComparisonWord1 when it starts and
                        // ComparisonWord2 at its cue point, each at the occurrence
                        // DetermineWordOccurrence finds. When instruction 40 starts, the sentence
                        // highlight is removed so the two words stand out.
                        _currentComparison.CuePointReached +=
                           (sender, args) =>
                              {
                                 _thePassage.TextObject.HighlightText(_leData[_timesThru].ComparisonWord2,
                                                                      DetermineWordOccurrence(_leData[_timesThru].ComparisonWord2));
                              };
                        _instructAudios[40].Started += (sender, args) => { _thePassage.UnHighlightChoice(_correctSentence, 1); };
                        _currentComparison.Started +=
                           (sender, args) =>
                              {
                                 _thePassage.TextObject.HighlightText(_leData[_timesThru].ComparisonWord1,
                                                                      DetermineWordOccurrence(_leData[_timesThru].ComparisonWord1));
                              };
                        // The meaning dot is 2*round+1; for example, round 1 gives dot 3.
                        _progressBar.SetStatus(ProgressDotStatus.Background, _timesThru * 2 + 1);
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_incorrectSFX, _instructAudios[39], _currentFigLang, _instructAudios[40],
                                                                                 _currentComparison, _instructAudios[27])));
                     }
                     else
                     {
                        // On a second meaning miss, only the correct meaning stays enabled and
                        // highlighted, and every other one is grayed.
                        foreach (var meaning in _theMeanings)
                        {
                           if (meaning.GetText() == _correctMeaning)
                           {
                              meaning.Enable();
                              meaning.Highlight();
                              meaning.Children[0].Enable();
                           }
                           else
                           {
                              meaning.Disable(true);
                              meaning.Children[0].Disable();
                           }
                        }
                        AudioManager.SetLastInstruction(_instructAudios[25]);
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_incorrectSFX, _instructAudios[25])));
                     }
                  }
               }
               break;
            case 2:
               {
                  if(_selectingSentence)
                  {
                     // A first miss replays the sentence step from interaction 0, where the
                     // _timesIncorrect guard skips the one-time setup.
                     if (_timesIncorrect == 1)
                        StateManager.GoToState(FindSentenceState, 0);
                     else
                     {
                        _thePassage.HighlightChoice(_correctSentence, 1);
                        // Turning off highlight-on-select keeps the pre-highlighted correct
                        // sentence as it is while the learner presses choices.
                        _thePassage.HighlightChoiceWhenSelected = false;
                        _thePassage.ChoicePressed += SentenceOnPressed;
                        EnableUserInput(15000);
                     }
                  }
                  else
                  {
                     if(_timesIncorrect == 1)
                     {
                        // Clearing the pick lets the next meaning press count as a first pick,
                        // which replays the follow-up prompt and turns the check back on.
                        _selectedMeaning = "";
                        _thePassage.TextObject.UnHighlightAllText();
                        _thePassage.HighlightChoice(_correctSentence, 1);
                        StateManager.GoToState(SelectMeaningState, 0);
                     }
                     else
                     {
                        _check.Unhighlight();
                        _check.Disable();
                        foreach (var meaning in _theMeanings)
                        {
                           if (meaning.GetText() == _correctMeaning)
                           {
                              // After a second miss, pressing the correct meaning or its
                              // background goes straight to Correct. There, _timesIncorrect 2
                              // gives a red booster and a Background dot.
                              meaning.Pressed += (sender, args) => { StateManager.GoToState(CorrectState); };
                              meaning.Children[0].Pressed += (sender, args) => { StateManager.GoToState(CorrectState); };
                           }
                        }
                        EnableUserInput(15000);
                     }
                  }
               }
               break;
            default:
               StateManager.RepeatInteraction();
               break;
         }
      }

      [State(RevealPicState)]
      public void Reveal_State6()
      {
         // Lets the learner remove one covering piece of the picture each round; the piece press
         // ends the round through Fin.
         switch(Interaction)
         {
            case 0:
               // Hides the passage so the picture, brought back from off screen to the origin,
               // shows.
               _passageBg.Visible = false;
               _thePic.Location = new Point(0, 0);
               // Instruction 28 moves a flash along the pieces through PieceCueReached. When it
               // stops, each visible piece stops flashing and becomes pressable.
               _instructAudios[28].Started += (sender, args) => { _picPieces[0].StartFlashing(); };
               _instructAudios[28].CuePointReached += PieceCueReached;
               _instructAudios[28].Stopped += (sender, args) =>
                  {
                     foreach (var piece in _picPieces)
                     {
                        if (piece.Visible)
                        {
                           piece.StopFlashing();
                           piece.Enable();
                        }
                     }
                  };
               // Instruction 29 is used on the last round, when one piece is left, and flashes
               // every visible piece at once.
               _instructAudios[29].Started += (sender, args) =>
                  {
                     foreach (var piece in _picPieces)
                     {
                        if (piece.Visible)
                           piece.StartFlashing();
                     }
                  };
               _instructAudios[29].Stopped += (sender, args) =>
                  {
                     foreach (var piece in _picPieces)
                     {
                        if (piece.Visible)
                        {
                           piece.StopFlashing();
                           piece.Enable();
                        }
                     }
                  };
               break;
            case 1:
               foreach (var piece in _picPieces)
               {
                  // Handlers are removed before interaction 2 adds them, so each remaining piece
                  // keeps a single handler across rounds.
                  piece.Pressed -= PieceOnPressed;
               }
               // _timesThru == 2 is the third and last round.
               StateManager.WaitFor(_timesThru == 2
                                       ? AudioManager.PlayInstruction(_instructAudios[29])
                                       : AudioManager.PlayInstruction(_instructAudios[28]));
               break;
            case 2:
               foreach (var piece in _picPieces)
               {
                  // Only pieces enabled by the audio's Stopped handler receive the press handler.
                  if (piece.IsEnabled)
                     piece.Pressed += PieceOnPressed;
               }
               EnableUserInput(15000);
               break;
            default:
               StateManager.RepeatInteraction();
               break;
         }
      }

      [State(FinState)]
      public void Fin_State7()
      {
         // Ends a round. It waits, then either resets per-round state and restarts Intro at
         // interaction 2, or after the third round submits the scores and shows the finish screen.
         switch (Interaction)
         {
            case 0:
               {
                  DisableUserInput();
                  // Incremented before the check, so _timesThru < 3 means round 0 or 1 has just
                  // ended. Three rounds always run, so _leData needs at least three passages.
                  _timesThru++;
                  StateManager.WaitFor(Delay(5000));
               }
               break;
            case 1:
               {
                  if (_timesThru < 3)
                  {
                     _passageBg.Dispose();
                     _passageType.Dispose();
                     // Parks the picture off screen until Reveal moves it back.
                     _thePic.Location = new Point(-5000, 0);
                     _selectingSentence = true;
                     _selectedMeaning = "";
                     _selectedSentence = "";
                     // Per-round picks are cleared here; _timesIncorrect is already 0 because
                     // Correct reset it.
                     _wrongChoices = new List<string>();
                     StateManager.GoToState(IntroState, 2);
                  }
                  else
                  {
                     _progressBar.Hide();
                     StateManager.WaitFor(Delay(2000));
                  }
               }
               break;
            case 2:
               // The closing passage is built only when some passage is not a poem, as
               // DetermineIfPsgsAreSeparate found.
               if (_showFinalPassage)
               {
                  SetUpFinalPassage();
               }
               NavBar.EnableButton(NavBarButton.LetsGo, false);
               break;
            case 3:
               // Submits the scores collected in _answerDict. A skill appears there only if all of
               // its expected responses were recorded.
               SetPercentageScoresData(_answerDict);
               _instructAudios[31].Started += (sender, args) =>
                  {
                     NavBar.StartFlashing(NavBarButton.LetsGo);
                  };
               _instructAudios[31].Stopped += (sender, args) =>
                  {
                     NavBar.StopFlashing(NavBarButton.LetsGo);
                  };
               break;
            case 4:
               _progressBar.Dispose();
               NavBar.LegacyShow();
               if (!_showFinalPassage)
               {
                  StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios[31]));
               }
               else
               {
                  // The right arrow starts enabled, while the left one stays hidden until the
                  // learner pages forward.
                  PlaceFinalPassage();
                  _rightArrow.Enable();
                  _leftArrow.Pressed += ArrowOnPressed;
                  _rightArrow.Pressed += ArrowOnPressed;
                  StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[41], _instructAudios[42],
                                             _instructAudios[30], _instructAudios[43], _instructAudios[31])));
               }
               // Replaying the last instruction uses the two closing instructions whether or not
               // the closing passage was shown.
               AudioManager.SetLastInstruction(new AudioSequence(_instructAudios[43], _instructAudios[31]));
               EnableUserInput(15000);
               break;
            default:
               StateManager.RepeatInteraction();
               break;
         }
      }

      [State(ReadPassageState)]
      public void Read_State8()
      {
         // Reads the passage aloud one audio at a time by looping over interactions 1 and 2,
         // highlighting the matching title, author or line, then goes to FindSentence.
         switch (Interaction)
         {
            case 0:
               DisableUserInput();
               _check.Unhighlight();
               _readPassageAudios = GetReadPassageAudios();
               break;
            case 1:
               // With the title shown, the first three audios are the title, a connecting
               // instruction and the author, so audio i highlights TheLines[i - 3]. For example,
               // with 4 lines there are 7 audios, and audio 5 highlights TheLines[2].
               if (_title.Visible)
               {
                  if (_linesRead < 3)
                  {
                     if (_linesRead == 0)
                     {
                        // The title is lit only during audio 0; the author is lit from the start
                        // of audio 1 to the end of audio 2.
                        _readPassageAudios[_linesRead].Started += (sender, args) => { _title.Highlight(); };
                        _readPassageAudios[_linesRead].Stopped += (sender, args) => { _title.Unhighlight(); };
                     }
                     if (_linesRead == 1)
                        _readPassageAudios[_linesRead].Started += (sender, args) => { _author.Highlight(); };
                     if (_linesRead == 2)
                        _readPassageAudios[_linesRead].Stopped += (sender, args) => { _author.Unhighlight(); };
                  }
                  else
                  {
                     // The lambda reads _linesRead when the audio starts. That happens before
                     // interaction 2 increments it, so it still points at this audio's line.
                     _readPassageAudios[_linesRead].Started +=
                        (sender, args) => { _thePassage.TextObject.HighlightText(_leData[_timesThru].TheLines[_linesRead - 3], 1); };
                  }
               }
               else
               {
                  _readPassageAudios[_linesRead].Started +=
                     (sender, args) => { _thePassage.TextObject.HighlightText(_leData[_timesThru].TheLines[_linesRead], 1); };
               }
               StateManager.WaitFor(AudioManager.Play(_readPassageAudios[_linesRead]));
               break;
            case 2:
               _linesRead++;
               // After the last audio, the counter resets so a later reading starts over, and the
               // learner moves on to find the sentence.
               if(_linesRead == _readPassageAudios.Length)
               {
                  _linesRead = 0;
                  _thePassage.TextObject.UnHighlightAllText();
                  StateManager.GoToState(FindSentenceState);
               }
               else
               {
                  _thePassage.TextObject.UnHighlightAllText();
                  StateManager.GoToState(ReadPassageState, 1);
               }
               break;
            default:
               StateManager.RepeatInteraction();
               break;
         }
      }
      #endregion States
      #region Event Handlers

      private int DetermineWordOccurrence(string theWord)
      {
         int count = 0;
         for (int line = 0; line < _leData[_timesThru].TheLines.Count; line++)
         {
            if (!_leData[_timesThru].TheLines[line].Contains(_correctSentence))
            {
               var words = _leData[_timesThru].TheLines[line].Split(new[] { " ", ",", ".", "!" }, StringSplitOptions.None);
               for (int word = 0; word < words.Length; word++)
               {
                  if (words[word] == theWord)
                     count++;
               }
            }
            else
            {
               count++;
               break;
            }
         }
         return count;
      }

      /// <summary>
      /// Moves the flash along the pieces as cue points in instruction 28 are reached. In round 0
      /// all three pieces exist, and cues "One" and "Two" move it from piece 0 to 1 to 2. In later
      /// rounds one piece is gone, and cue "Three" moves it from 0 to 1. Any other cue text is
      /// ignored.
      /// </summary>
      private void PieceCueReached(object sender, CuePointReachedEventArgs e)
      {
         var action = e.Text;
         if (_timesThru == 0)
         {
            switch (action)
            {
               case "One":
                  _picPieces[0].StopFlashing();
                  _picPieces[1].StartFlashing();
                  break;
               case "Two":
                  _picPieces[1].StopFlashing();
                  _picPieces[2].StartFlashing();
                  break;
            }
         }
         else
         {
            if(action == "Three")
            {
               _picPieces[0].StopFlashing();
               _picPieces[1].StartFlashing();
            }
         }
      }

      /// <summary>
      /// Builds the read-aloud list. With a visible title, it starts with the title asset from
      /// GetThePassageTitle, instruction 36, and an asset named by the author's first word. It then
      /// adds one "Passage{round+1}_Line{n}" audio for each n from 1 to NumOfLines.
      /// </summary>
      private IAudio[] GetReadPassageAudios()
      {
         List<IAudio> audios = new List<IAudio>();
         int lines = Convert.ToInt32(_leData[_timesThru].NumOfLines);
         if (_title.Visible)
         {
            audios.Add(InitializeAudio(GetThePassageTitle(_leData[_timesThru].Title), AudioType.VoiceOver));
            audios.Add(_instructAudios[36]);
            audios.Add(InitializeAudio(_leData[_timesThru].Author.Split(' ')[0], AudioType.VoiceOver));
         }
         for (int line = 1; line < lines + 1; line++)
         {
            audios.Add(InitializeAudio("Passage" + (_timesThru + 1) + "_Line" + line, AudioType.VoiceOver));
         }
         return audios.ToArray();
      }

      /// <summary>
      /// Builds the closing page: one text per non-poem passage in data order, on a new background
      /// with two arrows. Title and author come from the first non-poem passage, and the _title and
      /// _author fields now refer to these closing-page texts.
      /// </summary>
      private void SetUpFinalPassage()
      {
         _finalPsgBg = InitializeGraphic("Passage_Bg");
         _leftArrow = InitializeGraphic("Arrow", _finalPsgBg, false);
         _leftArrow.HighlightSprite = InitializeGraphic("Arrow_hi", _leftArrow, false);
         _rightArrow = InitializeGraphic("Arrow", _finalPsgBg, false);
         _rightArrow.HighlightSprite = InitializeGraphic("Arrow_hi", _rightArrow, false);
         _finalParagraphs = new List<IText>();
         for (int i = 0; i < _leData.Count; i++)
         {
            if(_leData[i].PassageType != "Poem")
               _finalParagraphs.Add(InitializeText(_leData[i].Passage, _finalPsgBg));
         }
         for (int i = 0; i < _leData.Count; i++)
         {
            if(_leData[i].PassageType != "Poem")
            {
               _title = InitializeText(_leData[i].Title.Replace("_", " "), _finalPsgBg);
               _author = InitializeText("By " + _leData[i].Author, _finalPsgBg);
               break;
            }
         }
      }

      /// <summary>
      /// Lays out the closing page with only the first paragraph visible. The first paragraph sits
      /// at y -30, below the title and author, and the others at y -75 because those pages hide the
      /// title and author. The left arrow is flipped to point left and stays hidden until the
      /// learner pages forward.
      /// </summary>
      private void PlaceFinalPassage()
      {
         foreach (var paragraph in _finalParagraphs)
         {
            paragraph.CenterAndLeftJustifyOnParent();
         }
         _leftArrow.Resize(60, 45);
         _rightArrow.Resize(60, 45);
         _leftArrow.Location = new Point(130, 430);
         _leftArrow.Visible = false;
         _leftArrow.FlipHorizontally();
         _rightArrow.Location = new Point(600, 430);
         for (int i = 0; i < _finalParagraphs.Count; i++)
         {
            if (i != 0)
               _finalParagraphs[i].Visible = false;
            _finalParagraphs[i].Width = _finalPsgBg.Width - 100;
            _finalParagraphs[i].Location = i == 0 ? new Point(50, -30) : new Point(50, -75);
         }
         _title.CenterOnParent();
         _title.Location = new Point(_title.Location.X, -230);
         _author.CenterOnParent();
         _author.Location = new Point(_author.Location.X, -200);
         _author.FontSize = 22;
         _author.WordWrap = false;
         _finalPsgBg.Location = new Point(400 - (_finalPsgBg.Width / 2f), 10);
      }

      /// <summary>
      /// Pages the closing passage one paragraph at a time. It first finds the index of the visible
      /// paragraph. The right arrow does nothing when the last paragraph shows, and the left arrow
      /// does nothing on the first. Leaving page 0 hides the title and author and shows the left
      /// arrow; returning to page 0 restores them.
      /// </summary>
      private void ArrowOnPressed(object sender, PressEventArgs pressEventArgs)
      {
         var arrowPressed = (IGraphic) sender;
         if (arrowPressed == _rightArrow)
         {
            if (!_finalParagraphs[_finalParagraphs.Count - 1].Visible)
            {
               int currentIndex = 0;
               foreach (var paragraph in _finalParagraphs)
               {
                  if (paragraph.Visible)
                  {
                     currentIndex = Array.IndexOf(_finalParagraphs.ToArray(), paragraph);
                     break;
                  }
               }
               if (currentIndex == 0)
               {
                  _title.Visible = false;
                  _author.Visible = false;
                  _leftArrow.Visible = true;
                  _leftArrow.Enable();
                  // With two paragraphs, page 1 is the last, so the right arrow goes away
                  // immediately.
                  if (_finalParagraphs.Count < 3)
                  {
                     _rightArrow.Visible = false;
                     _rightArrow.Disable();
                  }
               }
               // Moving from page 1 to page 2 always hides the right arrow, so page 2 is the
               // furthest page the right arrow reaches.
               if (currentIndex == 1)
               {
                  _rightArrow.Visible = false;
                  _rightArrow.Disable();
               }
               _finalParagraphs[currentIndex].Visible = false;
               _finalParagraphs[currentIndex + 1].Visible = true;
            }
         }
         else
         {
            if (!_finalParagraphs[0].Visible)
            {
               int currentIndex = 0;
               foreach (var paragraph in _finalParagraphs)
               {
                  if (paragraph.Visible)
                  {
                     currentIndex = Array.IndexOf(_finalParagraphs.ToArray(), paragraph);
                     break;
                  }
               }
               if (currentIndex == 1)
               {
                  _title.Visible = true;
                  _author.Visible = true;
                  _leftArrow.Visible = false;
                  _leftArrow.Disable();
               }
               // Stepping back from the last page brings the right arrow back.
               if (currentIndex == _finalParagraphs.Count - 1)
               {
                  _rightArrow.Visible = true;
                  _rightArrow.Enable();
               }
               _finalParagraphs[currentIndex].Visible = false;
               _finalParagraphs[currentIndex - 1].Visible = true;
            }
         }
      }

      /// <summary>
      /// Chooses the passage-type audio for rounds after the first, reading the previous passage,
      /// so it is called only with _timesThru above 0. Indexes 4 and 3 (poem, other) are used when
      /// the title differs from the previous passage. Indexes 6 and 5 are used when the title is
      /// the same, or when no adjacent titles differ at all.
      /// </summary>
      private IAudio DeterminePsgTypeAudio()
      {
         IAudio theAudio;
         if (!_individualizedPsgs)
            theAudio = _leData[_timesThru].PassageType == "Poem" ? _instructAudios[6] : _instructAudios[5];
         else
         {
            if (_leData[_timesThru].Title == _leData[_timesThru - 1].Title)
               theAudio = _leData[_timesThru].PassageType == "Poem" ? _instructAudios[6] : _instructAudios[5];
            else
               theAudio = _leData[_timesThru].PassageType == "Poem" ? _instructAudios[4] : _instructAudios[3];
         }
         return theAudio;
      }

      /// <summary>
      /// Returns true when any two adjacent passages have different titles; titles A, A, B give
      /// true, and A, A, A give false. As a side effect, it sets _showFinalPassage when any passage
      /// is not a poem.
      /// </summary>
      private bool DetermineIfPsgsAreSeparate()
      {
         bool separatePsgs = false;
         for (int i = 1; i < _leData.Count; i++)
         {
            if (_leData[i].Title != _leData[i - 1].Title)
            {
               separatePsgs = true;
               break;
            }
         }
         foreach (var passage in _leData)
         {
            if(passage.PassageType != "Poem")
            {
               _showFinalPassage = true;
               break;
            }
         }
         return separatePsgs;
      }

      /// <summary>
      /// Ends the reveal. The pressed piece is hidden and removed from _picPieces, so index 0 in
      /// later rounds names the next remaining piece. The cue handler is removed because Reveal
      /// adds it again each round.
      /// </summary>
      private void PieceOnPressed(object sender, PressEventArgs pressEventArgs)
      {
         var piecePressed = (IGraphic) sender;
         piecePressed.Visible = false;
         _picPieces.Remove(piecePressed);
         _instructAudios[28].CuePointReached -= PieceCueReached;
         StateManager.GoToState(FinState, 0);
      }
      /// <summary>
      /// Loads Instruct1 through Instruct44 into indexes 0 through 43.
      /// </summary>
      private IAudio[] SetUpInstructs()
      {
         var instructs = new List<IAudio>();
         for (int i = 1; i < 45; i++)
            instructs.Add(InitializeAudio("Instruct" + i, AudioType.VoiceOver));
         return instructs.ToArray();
      }

      /// <summary>
      /// Loads four answer audios, where index i belongs to Meanings[i]. Names count from 1, so the
      /// round-0 audio at index 2 is "Passage1_Answer3".
      /// </summary>
      private IAudio[] SetUpMeaningAudios()
      {
         var answers = new List<IAudio>();
         for (int i = 1; i < 5; i++)
            answers.Add(InitializeAudio("Passage" + (_timesThru + 1) + "_Answer" + i, AudioType.VoiceOver));
         return answers.ToArray();
      }

      /// <summary>
      /// Loads four audios, where index i belongs to Choices[i]; SentenceOnPressed plays one per
      /// sentence pick.
      /// </summary>
      private IAudio[] SetUpHighlightAudios()
      {
         var answers = new List<IAudio>();
         for (int i = 1; i < 5; i++)
            answers.Add(InitializeAudio("Passage" + (_timesThru + 1) + "_Highlight" + i, AudioType.VoiceOver));
         return answers.ToArray();
      }

      /// <summary>
      /// Builds the current round's passage: selectable text with every choice added, the type
      /// banner, title and author, and the selected-sentence banner with its pole. Read-to-me is
      /// created only in round 0 and reused afterward.
      /// </summary>
      private void SetUpPassage()
      {
         _passageBg = InitializeGraphic("Passage_Bg");
         _thePassage = _paragraphTextFactory.Create(_leData[_timesThru].Passage);
         _passageSelections = _leData[_timesThru].Choices;
         // The type banner asset name is PassageType with its spaces removed.
         _passageType = InitializeGraphic(_leData[_timesThru].PassageType.Replace(" ", ""));
         if (_timesThru < 1)
         {
            _readToMe = InitializeGraphic("ReadPsg");
            _readToMe.HighlightSprite = InitializeGraphic("ReadPsg_hi", _readToMe);
         }
         for (int i = 0; i < _passageSelections.Count; i++)
         {
            _thePassage.AddChoice(_passageSelections[i], 1, false, false);
         }
         _thePassage.HighlightColor = new Color(65, 150, 225);
         _thePassage.Width = 400;
         _thePassage.Toggle = true;
         _thePassage.Disable();
         _title = InitializeText(_leData[_timesThru].Title, _passageBg);
         _author = InitializeText("By " + _leData[_timesThru].Author, _passageBg);
         _title.SetHighlightColor(new Color(65, 150, 225));
         _author.SetHighlightColor(new Color(65, 150, 225));
         // On later rounds, the title and author show only when the title differs from the
         // previous passage. Round 0 leaves their visibility as InitializeText set it.
         if(_timesThru != 0)
         {
            if(_leData[_timesThru].Title != _leData[_timesThru - 1].Title)
            {
               _title.Visible = true;
               _author.Visible = true;
            }
            else
            {
               _title.Visible = false;
               _author.Visible = false;
            }
         }
         _pennantPole = InitializeGraphic("Pennant_pole");
         _currentSelectedBg = InitializeGraphic("Choice_Bg");
         _currentSelected = InitializeText("", _currentSelectedBg);
      }

      /// <summary>
      /// Positions the round's passage. A fresh background from SetUpPassage is shrunk to 65% of
      /// its height, so the shrink does not compound across rounds.
      /// </summary>
      private void PlacePassage()
      {
         _passageBg.Resize(_passageBg.Width, _passageBg.Height * 0.65);
         _thePassage.ChangeParentTo(_passageBg);
         _thePassage.TextObject.Width = _passageBg.Width - 120;
         _thePassage.TextObject.CenterAndLeftJustifyOnParent();
         _thePassage.TextObject.FontSize = 20;
         if(_title.Visible)
         {
            _title.CenterOnParent();
            _title.Location = new Point(_title.Location.X, -140);
            _author.CenterOnParent();
            _author.Location = new Point(_author.Location.X, -110);
            _author.FontSize = 22;
            _author.WordWrap = false;
            // With the title shown, the text starts at y 0, or at y 10 and 11 further right when
            // it has more than 7 lines. Without the title it starts at y -70, or at y -40 and 11
            // right at 7 lines or more.
            _thePassage.TextObject.Location = _thePassage.TextObject.LineCount > 7
               ? new Point(_thePassage.TextObject.Location.X + 11, 10)
               : new Point(_thePassage.TextObject.Location.X, 0);
         }
         else
         {
            _thePassage.TextObject.CenterAndLeftJustifyOnParent();
            _thePassage.TextObject.Location = _thePassage.TextObject.LineCount >= 7
               ? new Point(_thePassage.TextObject.Location.X + 11, -40)
               : new Point(_thePassage.TextObject.Location.X, -70);
         }
         _currentSelected.CenterOnParent();
         _currentSelectedBg.Location = new Point(400 - (_currentSelectedBg.Width / 2f), 400);
         _pennantPole.Location = new Point(50, 300);
         // The pole and banner start transparent so RetractBanners can fade them in. The type
         // banner sits at the left edge and read-to-me against x 800.
         _pennantPole.Opacity = 0;
         _currentSelectedBg.Opacity = 0;
         _passageType.Location = new Point(0, 350);
         _readToMe.Location = new Point(800 - _readToMe.Width, 350);
         _passageBg.Location = new Point(400 - (_passageBg.Width / 2f), 0);
      }

      /// <summary>
      /// Handles a press on a sentence choice. After two misses the check is off, so only the
      /// correct sentence advances, going straight to the meaning step; any other press
      /// re-highlights the correct one.
      /// </summary>
      private void SentenceOnPressed(object sender, ChoicePressEventArgs e)
      {
         _selectedSentence = e.ChoicePressed;
         // Before the second miss, each press re-highlights the remaining choices and grays the
         // wrong ones, plays the click and the choice's audio, shows the text in the banner and
         // turns the check on.
         if (_timesIncorrect < 2)
         {
            foreach (var selection in _passageSelections)
            {
               if (!_wrongChoices.Contains(selection))
                  _thePassage.HighlightChoice(selection, 1);
            }
            if (_wrongChoices.Count > 0)
            {
               foreach (var wrongChoice in _wrongChoices)
               {
                  _thePassage.TextObject.GrayText(wrongChoice, 1);
               }
            }
            var highlightAudio = _passageHighlightAudios[System.Array.IndexOf(_leData[_timesThru].Choices.ToArray(), _selectedSentence)];
            // Instruction 18 follows only on the first pick of round 0, recognized by the check
            // not yet being highlighted.
            if (!_check.IsHighlighted && _timesThru == 0)
               AudioManager.Play(new AudioSequence(_clickSFX, highlightAudio, _instructAudios[18]));
            else
               AudioManager.Play(new AudioSequence(_clickSFX, highlightAudio));
            _currentSelected.SetText(_selectedSentence);
            _check.Enable();
            _check.Highlight();
         }
         else
         {
            if(_selectedSentence == _correctSentence)
            {
               _thePassage.Disable();
               // Scoring is skipped on this path. DetermineIfScoringCorrect would record nothing
               // because _timesIncorrect is not 0, and the first miss was already recorded. With
               // _timesIncorrect at 2, the booster is red and the dot is Background.
               BoosterBitAndProgressDotsWork();
               _timesIncorrect = 0;
               StateManager.GoToState(SelectMeaningState);
            }
            else
            {
               _thePassage.HighlightChoice(_correctSentence, 1);
            }
         }
      }

      /// <summary>
      /// Maps misses to a reward and a dot status: 0 gives green and Complete, 1 gives yellow and
      /// Partial, and 2 gives red and Background. The dot is 2*round for the sentence step and
      /// 2*round+1 for the meaning step; for example, round 2, meaning step, one miss gives yellow
      /// and dot 5 Partial. Any other count changes nothing.
      /// </summary>
      private void BoosterBitAndProgressDotsWork()
      {
         int currentDot = 0;
         if (_selectingSentence)
         {
            currentDot = _timesThru * 2;
         }
         else
         {
            currentDot = (_timesThru * 2) + 1;
         }
         switch (_timesIncorrect)
         {
            case 0:
               RewardManager.AddBoosterBit(BoosterBitColor.Green);
               _progressBar.SetStatus(ProgressDotStatus.Complete, currentDot);
               break;
            case 1:
               RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
               _progressBar.SetStatus(ProgressDotStatus.Partial, currentDot);
               break;
            case 2:
               RewardManager.AddBoosterBit(BoosterBitColor.Red);
               _progressBar.SetStatus(ProgressDotStatus.Background, currentDot);
               break;
         }
      }

      /// <summary>
      /// Highlights the pressed meaning, stores its text and plays its audio by the text's index in
      /// Meanings, so the displayed text must equal the data text. On the first pick since
      /// _selectedMeaning was cleared, instruction 26 follows and the check turns on. Other
      /// enabled, highlighted meanings are unhighlighted so only one stays lit.
      /// </summary>
      private void MeaningOnPressed(object sender, PressEventArgs e)
      {
         var meaningPressed = (IText) sender;
         meaningPressed.Highlight();
         if (_selectedMeaning == "")
         {
            _firstMeaningClicked = true;
         }
         _selectedMeaning = meaningPressed.GetText();
         var audio = _meaningAudios[System.Array.IndexOf(_leData[_timesThru].Meanings.ToArray(), _selectedMeaning)];
         if (_firstMeaningClicked)
         {
            AudioManager.Play(new AudioSequence(_clickSFX, audio, _instructAudios[26]));
            AudioManager.SetLastInstruction(_instructAudios[26]);
            _check.Enable();
            _check.Highlight();
            _firstMeaningClicked = false;
         }
         else
         {
            AudioManager.Play(new AudioSequence(_clickSFX, audio));
         }
         foreach (var meaning in _theMeanings)
         {
            if(meaning != meaningPressed && meaning.IsEnabled && meaning.IsHighlighted)
               meaning.Unhighlight();
         }
      }

      /// <summary>
      /// Handles a press on a meaning's background, a child graphic, the same way as
      /// MeaningOnPressed; the meaning text is reached through ParentSprite.
      /// </summary>
      private void MeaningBackgroundPressed(object sender, PressEventArgs e)
      {
         var background = (IGraphic) sender;
         var meaningPressed = (IText) background.ParentSprite;
         meaningPressed.Highlight();
         if (_selectedMeaning == "")
         {
            _firstMeaningClicked = true;
         }
         _selectedMeaning = meaningPressed.GetText();
         var audio = _meaningAudios[System.Array.IndexOf(_leData[_timesThru].Meanings.ToArray(), _selectedMeaning)];
         if (_firstMeaningClicked)
         {
            AudioManager.Play(new AudioSequence(_clickSFX, audio, _instructAudios[26]));
            AudioManager.SetLastInstruction(_instructAudios[26]);
            _check.Enable();
            _check.Highlight();
            _firstMeaningClicked = false;
         }
         else
         {
            AudioManager.Play(new AudioSequence(_clickSFX, audio));
         }
         foreach (var meaning in _theMeanings)
         {
            if(meaning != meaningPressed && meaning.IsEnabled && meaning.IsHighlighted)
               meaning.Unhighlight();
         }
      }
      #endregion Event Handlers
      #region Private Methods
      /// <summary>
      /// The first choice in the data is always the correct sentence.
      /// </summary>
      private string SetCorrectSentence()
      {
         string correctSentence = "";
         correctSentence = _leData[_timesThru].Choices[0];
         return correctSentence;
      }

      /// <summary>
      /// The first meaning in the data is always correct; PlaceMeaningChoices varies where it
      /// appears.
      /// </summary>
      private string SetCorrectMeaning()
      {
         string correctMeaning = "";
         correctMeaning = _leData[_timesThru].Meanings[0];
         return correctMeaning;
      }

      /// <summary>
      /// Makes four meaning texts from Meanings[0] to Meanings[3], so Meanings needs at least four
      /// entries. Each text gets a Choice_Bg graphic as Children[0] and starts transparent for
      /// FadeInMeanings.
      /// </summary>
      private IText[] SetUpMeaningChoices()
      {
         List<IText> meanings = new List<IText>();
         for (int i = 0; i < 4; i++)
         {
            meanings.Add(InitializeText(_leData[_timesThru].Meanings[i]));
            meanings[i].SetHighlightColor(new Color(65, 150, 225));
            InitializeGraphic("Choice_Bg", meanings[i]);
            meanings[i].Opacity = 0;
         }
         return meanings.ToArray();
      }

      /// <summary>
      /// Centers each text-and-background pair on x 450 using the background width, and puts
      /// meaning i at the shuffled slot _yPosList[i].
      /// </summary>
      private void PlaceMeaningChoices()
      {
         var textResize = DetermineIfTextNeedsResize();
         for (int i = 0; i < _theMeanings.Length; i++)
         {
            // Lowering the ZIndex draws the background behind its text.
            _theMeanings[i].Children[0].ZIndex -= 1;
            _theMeanings[i].Children[0].Location = new Point(-50, -10);
            _theMeanings[i].Location = new Point(450 - (_theMeanings[i].Children[0].Width / 2f), _yPosList[i]);
            if (textResize)
            {
               _theMeanings[i].FontSize = 20;
            }
         }
      }

      private bool DetermineIfTextNeedsResize()
      {
         bool resize = false;
         // If any one meaning is longer than 50 characters, all four drop to font size 20
         // together.
         int cutoff = 50;
         for (int i = 0; i < _theMeanings.Length; i++)
         {
            if (_theMeanings[i].GetText().Length > cutoff)
            {
               resize = true;
               break;
            }
         }
         return resize;
      }

      /// <summary>
      /// Builds the covering picture from three pieces. Piece 1 uses plain asset names, and pieces
      /// 2 and 3 share one random color suffix; for example, Random returning 3 gives "Piece2.3"
      /// and "Piece2.3_hi".
      /// </summary>
      private void SetUpPicture()
      {
         _thePic = InitializeGraphic("Pic");
         _picPieces = new List<IGraphic>();
         var colorNum = "." + Random(1, 4);
         for (int i = 0; i < 3; i++)
         {
            if (i != 0)
            {
               _picPieces.Add(InitializeGraphic("Piece" + (i + 1) + colorNum, _thePic, true));
               _picPieces[i].HighlightSprite = InitializeGraphic("Piece" + (i + 1) + colorNum + "_hi", _picPieces[i], true);
            }
            else
            {
               _picPieces.Add(InitializeGraphic("Piece" + (i + 1), _thePic, true));
               _picPieces[i].HighlightSprite = InitializeGraphic("Piece" + (i + 1) + "_hi", _picPieces[i], true);
            }
         }
      }

      /// <summary>
      /// Returns fade-ins for every meaning and the pole so they can be waited on together.
      /// </summary>
      private WaitEvent[] FadeInMeanings()
      {
         List<WaitEvent> fadeIns = new List<WaitEvent>();
         for (int i = 0; i < _theMeanings.Length; i++)
         {
            fadeIns.Add(_theMeanings[i].FadeIn(500));
         }
         fadeIns.Add(_pennantPole.FadeIn(500));
         return fadeIns.ToArray();
      }

      /// <summary>
      /// Slides the type banner off the left edge and read-to-me off the right, and fades in the
      /// pole and the selected-sentence banner, all over 500 ms.
      /// </summary>
      private WaitEvent[] RetractBanners()
      {
         List<WaitEvent> retract = new List<WaitEvent>
         {
            _passageType.MoveTo(new Point(-_passageType.Width, _passageType.Location.Y), 500),
            _readToMe.MoveTo(new Point(_readToMe.Location.X + _readToMe.Width, _readToMe.Location.Y), 500),
            _pennantPole.FadeIn(500),
            _currentSelectedBg.FadeIn(500)
         };
         return retract.ToArray();
      }

      /// <summary>
      /// Counts how many passages list each skill, with Skill holding names split on "; ". Each new
      /// skill also gets an empty response list. For example, skills "A; B", "C; B" and "A; B" give
      /// A 2, B 3 and C 1.
      /// </summary>
      private void DetermineSkills()
      {
         for (int i = 0; i < _leData.Count; i++)
         {
            var skills = _leData[i].Skill.Split(new []{"; "}, StringSplitOptions.None);
            for (int skill = 0; skill < skills.Length; skill++)
            {
               if (i != 0)
               {
                  if (_skillDict.ContainsKey(skills[skill]))
                     _skillDict[skills[skill]] += 1;
                  else
                  {
                     _skillDict.Add(skills[skill], 1);
                     _choiceDict.Add(skills[skill], new List<int>());
                  }
               }
               else
               {
                  // The first passage's skills are added without checking, so its names must be
                  // distinct, because Dictionary.Add throws on a repeated key.
                  _skillDict.Add(skills[skill], 1);
                  _choiceDict.Add(skills[skill], new List<int>());
               }
            }
         }
      }

      /// <summary>
      /// Counts responses equal to 1, which are first-try correct answers; for example, [1, 3, 1]
      /// gives 2.
      /// </summary>
      private short DetermineCorrect(List<int> responseList)
      {
         int count = 0;
         for (int i = 0; i < responseList.Count; i++)
         {
            if(responseList[i] == 1)
            {
               count++;
            }
         }
         return (short)count;
      }

      /// <summary>
      /// Creates one question per recorded response, numbered from 1 in recording order, with the
      /// response value as-is and attempt number 1.
      /// </summary>
      private List<ActivityQuestionInfo> SetResponses(List<int> responseList)
      {
         List<ActivityQuestionInfo> responses = new List<ActivityQuestionInfo>();
         for (int i = 0; i < responseList.Count; i++)
         {
            responses.Add(new ActivityQuestionInfo
                          {
                             AttemptNumber = 1,
                             QuestionNumber = (short) (i + 1),
                             Response = (short) (responseList[i])
                          });
         }
         return responses;
      }

      /// <summary>
      /// Returns the 1-based index of the current pick in Choices or Meanings. Because the correct
      /// answer is first, a wrong pick found in the list gives a value above 1, which
      /// DetermineCorrect never counts.
      /// </summary>
      private int DetermineChoice()
      {
         int theChoice = 1;
         if(_selectingSentence)
         {
            theChoice = System.Array.IndexOf(_leData[_timesThru].Choices.ToArray(), _selectedSentence) + 1;
         }
         else
         {
            theChoice = System.Array.IndexOf(_leData[_timesThru].Meanings.ToArray(), _selectedMeaning) + 1;
         }
         return theChoice;
      }

      /// <summary>
      /// Records a 1 for the active step's skill when the step is answered with no misses.
      /// </summary>
      private void DetermineIfScoringCorrect()
      {
         if(_timesIncorrect == 0)
         {
            string skillToUse = "";
            // The sentence step scores against the second skill in Skill and the meaning step
            // against the first, so each Skill string needs at least two entries.
            if (_selectingSentence)
               skillToUse = _leData[_timesThru].Skill.Split(new[] { "; " }, StringSplitOptions.None)[1];
            else
               skillToUse = _leData[_timesThru].Skill.Split(new[] { "; " }, StringSplitOptions.None)[0];
            _choiceDict[skillToUse].Add(1);
            // The list only grows by one at a time, so this equality holds once per skill, and the
            // Add into _answerDict runs once per skill.
            if (_choiceDict[skillToUse].Count == _skillDict[skillToUse])
            {
               _answerDict.Add(skillToUse, new ActivityPercentageData
                                           {
                                              NumCorrect = DetermineCorrect(_choiceDict[skillToUse]),
                                              NumPossible = (short)_skillDict[skillToUse],
                                              Responses = SetResponses(_choiceDict[skillToUse])
                                           });
            }
         }
      }

      /// <summary>
      /// Records the first wrong pick's 1-based index for the active step's skill, only on the
      /// first miss. Together with DetermineIfScoringCorrect, each step adds exactly one response.
      /// For example, picking the third meaning first records 3.
      /// </summary>
      private void DetermineIfScoringIncorrect()
      {
         if(_timesIncorrect == 1)
         {
            string skillToUse = "";
            if (_selectingSentence)
               skillToUse = _leData[_timesThru].Skill.Split(new[] { "; " }, StringSplitOptions.None)[1];
            else
               skillToUse = _leData[_timesThru].Skill.Split(new[] { "; " }, StringSplitOptions.None)[0];
            _choiceDict[skillToUse].Add(DetermineChoice());
            if(_choiceDict[skillToUse].Count == _skillDict[skillToUse])
            {
               _answerDict.Add(skillToUse, new ActivityPercentageData
                                           {
                                              NumCorrect = DetermineCorrect(_choiceDict[skillToUse]),
                                              NumPossible = (short)_skillDict[skillToUse],
                                              Responses = SetResponses(_choiceDict[skillToUse])
                                           });
            }
         }
      }

      /// <summary>
      /// Turns a title into its audio asset name by dropping apostrophes and replacing spaces with
      /// underscores; for example, "Ann's Kite" becomes "Anns_Kite".
      /// </summary>
      private string GetThePassageTitle(string theTitle)
      {
         string titleFormatted = theTitle;
         titleFormatted = titleFormatted.Replace("'", "");
         titleFormatted = titleFormatted.Replace(" ", "_");
         return titleFormatted;
      }
      #endregion Private Methods
   }
}
