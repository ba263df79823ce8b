/*
 * Runs the metaphor part of the activity as a set of state methods. Each is tagged with a State
 * attribute and stepped through by the value of StateManager.Interaction, and any value past its
 * last case calls StateManager.RepeatInteraction. MetaphorSecondHalf reads a short passage aloud
 * phrase by phrase and lets the learner pick the metaphor. Its correct and two incorrect states
 * give feedback, and the correct state moves on to MetaphorQuiz, which asks what the metaphor
 * means. MetaphorQuizCorrect moves on to the wrap-up, and MetaphorQuizIncorrect1 offers a retry
 * through the check button. Clips, text objects and attempt flags are shared fields of the partial
 * class, so later states rely on earlier ones having created them.
 */
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Components;

namespace Imagine.Activities.FigurativelySpeaking
{
    public partial class FigurativelySpeaking : Activity
    {
        #region States
        /// <summary>
        /// Case 0 creates every clip, the passage and the check button before anything is placed or
        /// played. Later cases only configure and play what it created, so the order of cases must
        /// be kept.
        /// </summary>
        [State(MetaphorSecondHalfState)]
        public void MetaphorSecondHalf()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Load and setup assets.
                    _splashScreen.Dispose();
                    _letsLookForMetaphorAudio       = InitializeAudio("LetsLookForMetaphor");
                    _youMightNoticeAudio            = InitializeAudio("YouMightNotice");
                    _selectMetaphorPassageAudio     = InitializeAudio("SelectTheMetaphorInThePassage");
                    _clickSfxAudio                  = InitializeAudio("ClickSFX", AudioType.Sfx);
                    _thisMorningTeacherSaidAudio    = InitializeAudio("ThisMorningTeacherSaid");
                    _ourClassroomIsFreezerAudio     = InitializeAudio("OurClassroomIsFreezer");
                    _theHeaterWasBrokenAudio        = InitializeAudio("TheHeaterWasBroken");
                    _theWholeDayWasMiserableAudio   = InitializeAudio("TheWholeDayWasMiserable");
                    // The passage is 117 characters long. The HighlightSubstring offsets in cases
                    // 2 to 5 and in MetaphorSecondHalfCorrect index into exactly this string, so
                    // any change to its wording needs matching offsets there.
                    _secondHalfText = _paragraphTextFactory.Create("This morning, my teacher said, \"Our classroom is a freezer.\" The heater was broken. The whole day I was so miserable.");
                    // Each of the four sentences is added with the same arguments, so the three
                    // non-metaphor sentences are set up exactly like the metaphor.
                    _secondHalfText.AddChoice("This morning, my teacher said", 1, true);
                    _secondHalfText.AddChoice("Our classroom is a freezer", 1, true);
                    _secondHalfText.AddChoice("The heater was broken", 1, true);
                    _secondHalfText.AddChoice("The whole day I was so miserable", 1, true);
                    // Puts the passage under the scroll graphic, the same parent the check button
                    // is given on the next line.
                    _secondHalfText.TextObject.ChangeParentTo(_scrollGraphic, false);
					_checkButtonGraphic             = InitializeGraphic("CheckButton", _scrollGraphic);
                    _checkButtonGraphic.HighlightSprite = InitializeGraphic("CheckButton_hi", _checkButtonGraphic);
                    break;
                case 1: // Set initial coordinates, play dialogue.
                    // Background and scroll are set back to the origin before the passage and
                    // button are placed at fixed points.
                    _backgroundGraphic.Location     = new Point(0, 0);
                    _scrollGraphic.Location         = new Point(0, 0);
                    _secondHalfText.TextObject.FontSize = 45;
                    _secondHalfText.TextObject.SetHighlightColor(_defaultHighlightColor);
                    _secondHalfText.TextObject.Width    = 500;
                    _secondHalfText.Location        = new Point(165, 75);
                    _secondHalfText.Toggle          = true;
                    _checkButtonGraphic.Location    = new Point(655, 410);
                    // Both intro clips are joined into one sequence, so a single WaitFor covers
                    // them.
                    var metaphorIntro = InitializeAudioSequence(
                            _letsLookForMetaphorAudio,
                            _youMightNoticeAudio);
                    StateManager.WaitFor(
                            AudioManager.Play(metaphorIntro));
                    break;
                case 2: // First bit of audio.
                    // Offset 0 with length 29 spans "This morning, my teacher said" and stops
                    // before the comma. The Started and Stopped handlers tie the highlight to the
                    // time this clip plays.
                    _thisMorningTeacherSaidAudio.Started += (sender, args) => _secondHalfText.TextObject.HighlightSubstring(0, 29);
                    _thisMorningTeacherSaidAudio.Stopped += (sender, args) => HighlightableHelperMethods.Unhighlight(_secondHalfText.TextObject);
                    StateManager.WaitFor(
                            AudioManager.Play(_thisMorningTeacherSaidAudio));
                    break;
                case 3: // Second bit of audio.
                    // Offset 32 skips the comma, space and opening quote at 29 to 31. Its 27
                    // characters cover "Our classroom is a freezer." including the period, ending
                    // at index 58 just before the closing quote.
                    _ourClassroomIsFreezerAudio.Started += (sender, args) => _secondHalfText.TextObject.HighlightSubstring(32, 27);
                    _ourClassroomIsFreezerAudio.Stopped += (sender, args) => HighlightableHelperMethods.Unhighlight(_secondHalfText.TextObject);
                    StateManager.WaitFor(
                            AudioManager.Play(_ourClassroomIsFreezerAudio));
                    break;
                case 4: // Third bit of audio.
                    // Offset 61 comes after the closing quote at 59 and the space at 60. Its 22
                    // characters cover "The heater was broken." through index 82.
                    _theHeaterWasBrokenAudio.Started += (sender, args) => _secondHalfText.TextObject.HighlightSubstring(61, 22);
                    _theHeaterWasBrokenAudio.Stopped += (sender, args) => HighlightableHelperMethods.Unhighlight(_secondHalfText.TextObject);
                    StateManager.WaitFor(
                            AudioManager.Play(_theHeaterWasBrokenAudio));
                    break;
                case 5: // Fourth bit of audio.
                    // Offset 84 follows the space at 83. Its 33 characters run to index 116, the
                    // last character of the 117-character passage.
                    _theWholeDayWasMiserableAudio.Started += (sender, args) => _secondHalfText.TextObject.HighlightSubstring(84, 33);
                    _theWholeDayWasMiserableAudio.Stopped += (sender, args) => HighlightableHelperMethods.Unhighlight(_secondHalfText.TextObject);
                    StateManager.WaitFor(
                            AudioManager.Play(_theWholeDayWasMiserableAudio));
                    break;
                case 6: // Prompt to pick correct metaphor from the text.
                    // The prompt goes through AudioManager.PlayInstruction, as the other
                    // instructions in this file do, rather than Play.
                    StateManager.WaitFor(
                            AudioManager.PlayInstruction(_selectMetaphorPassageAudio));
                    break;
                case 7: // Wait for UL.
                    // The click handler is attached and the passage enabled only in this last
                    // step, after the narration and the prompt have been waited on.
                    _secondHalfText.TextObject.Pressed += MetaphorInPassageClicked;
                    _secondHalfText.Enable();
					EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Gives feedback for picking the metaphor in the passage. The shared _correctSfxAudio
        /// plays first, followed by the two clips loaded in case 0.
        /// </summary>
        [State(MetaphorSecondHalfCorrectState)]
        public void MetaphorSecondHalfCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Initialize audio.
                    _yesAudio               = InitializeAudio("Yes!");
                    _thatsAMetaphorAudio    = InitializeAudio("ThatsAMetaphor");
                    break;
                case 1: // Play correct audio.
                    // Offset 36 with length 23 starts four characters after the "Our " that begins
                    // at 32, so it covers "classroom is a freezer." In contrast, the narration
                    // highlight in MetaphorSecondHalf covered 27 characters from 32.
                    _secondHalfText.TextObject.HighlightSubstring(36, 23);
                    var correctSequence = InitializeAudioSequence(
                            _correctSfxAudio,
                            _yesAudio,
                            _thatsAMetaphorAudio);
                    StateManager.WaitFor(
                            AudioManager.Play(correctSequence));
                    break;
                case 2: // Goto next state.
                    // The passage is disposed only after the feedback has played, because case 1
                    // still highlights it. The quiz then draws its own text on the same scroll.
                    _secondHalfText.Dispose();
                    StateManager.GoToState(MetaphorQuizState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles the first wrong pick in the passage. It plays a reminder, then arms the passage
        /// again for another try.
        /// </summary>
        [State(MetaphorSecondHalfIncorrect1State)]
        public void MetaphorSecondHalfIncorrect1()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Load assets.
                    _rememberAudio                          = InitializeAudio("Remember");
                    _metaphorsAreComparisonsThatSayAudio    = InitializeAudio("MetaphorsAreComparisonsThatSay");
                    _tryAgainAudio                          = InitializeAudio("TryAgain");
                    break;
                case 1: // First try incorrect audio.
                    var firstTrySequence = InitializeAudioSequence(
                            _incorrectSfx2Audio,
                            _rememberAudio,
                            _metaphorsAreComparisonsThatSayAudio,
                            _tryAgainAudio);
                    StateManager.WaitFor(
                            AudioManager.Play(firstTrySequence));
                    break;
                case 2: // Reset for second try.
                    // _secondTry marks that the learner is now on the retry; MetaphorQuiz clears
                    // it again.
                    _secondTry = true;
                    // Repeats case 7 of MetaphorSecondHalf: the same MetaphorInPassageClicked
                    // handler is added and the passage is enabled again.
                    _secondHalfText.TextObject.Pressed += MetaphorInPassageClicked;
                    _secondHalfText.Enable();
					EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles the second wrong pick. After the feedback and a "select here" instruction, case
        /// 3 highlights the metaphor choice and routes the next click to
        /// MetaphorInPassageClickedFinal.
        /// </summary>
        [State(MetaphorSecondHalfIncorrect2State)]
        public void MetaphorSecondHalfIncorrect2()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Initialize audio.
                    _oopsAudio      = InitializeAudio("Oops");
                    _selectHereAudio = InitializeAudio("SelectHere");
                    break;
                case 1: // Play oops audio.
                    var finalTrySequence = InitializeAudioSequence(
                            _incorrectSfx2Audio,
                            _oopsAudio);
                    StateManager.WaitFor(
                            AudioManager.Play(finalTrySequence));
                    break;
                case 2: // Play "Select here" audio.
                    StateManager.WaitFor(
                            AudioManager.PlayInstruction(_selectHereAudio));
                    break;
                case 3: // Highlight correct choice.
                    // The metaphor is added as a choice again, with the same text and arguments as
                    // in MetaphorSecondHalf, before HighlightChoice marks it.
                    _secondHalfText.AddChoice("Our classroom is a freezer", 1, true);
                    _secondHalfText.HighlightChoice("Our classroom is a freezer", 1);
                    // MetaphorInPassageClickedFinal, not MetaphorInPassageClicked, receives this
                    // click, so this last attempt is handled separately.
                    _secondHalfText.TextObject.Pressed += MetaphorInPassageClickedFinal;
                    _secondHalfText.Enable();
					EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            } 
        }
        #endregion

        #region Metaphor Quiz
        /// <summary>
        /// Builds a four-answer question on the scroll and reads it aloud. It briefly lights every
        /// answer, then attaches press handlers and enables input.
        /// </summary>
        [State(MetaphorQuizState)]
        public void MetaphorQuiz()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Load assets.
                    // Both attempt flags are cleared because MetaphorSecondHalfIncorrect1 may have
                    // left _secondTry set to true. The quiz's attempts therefore start from the
                    // first try.
                    _secondTry                      = false;
                    _finalTry                       = false;
                    _whatDoesThisMetaphorMeanAudio  = InitializeAudio("WhatDoesThisMetaphorMean");
                    _makeMentalImageAudio           = InitializeAudio("MakeMentalImage");
                    _ourClassroomWasAFreezerAudio   = InitializeAudio("OurClassroomWasAFreezer");
                    // _quizBAudio holds the "TheRoomIsCold" clip, which matches the text of answer
                    // B. MetaphorQuizCorrect plays it as the meaning of the metaphor.
                    _quizBAudio                     = InitializeAudio("TheRoomIsCold");
                    _whatDoesThisMeanText           = InitializeText("What does this metaphor mean?", _scrollGraphic);
                    _quizQuestionText               = InitializeText("\"our classroom is a freezer\"", _scrollGraphic);
                    _quizAText                      = InitializeText("The room is made of ice", _scrollGraphic);
                    _quizBText                      = InitializeText("The room is cold", _scrollGraphic);
                    _quizCText                      = InitializeText("The room is a place for food", _scrollGraphic);
                    _quizDText                      = InitializeText("The room is making me sad", _scrollGraphic);
                    // Each bullet is created under its own answer text and given a highlight
                    // sprite, in the same way as the check button.
                    _bulletAGraphic                 = InitializeGraphic("BulletPoint", _quizAText);
                    _bulletBGraphic                 = InitializeGraphic("BulletPoint", _quizBText);
                    _bulletCGraphic                 = InitializeGraphic("BulletPoint", _quizCText);
                    _bulletDGraphic                 = InitializeGraphic("BulletPoint", _quizDText);
                    _bulletAGraphic.HighlightSprite = InitializeGraphic("BulletPoint_hi", _bulletAGraphic);
                    _bulletBGraphic.HighlightSprite = InitializeGraphic("BulletPoint_hi", _bulletBGraphic);
                    _bulletCGraphic.HighlightSprite = InitializeGraphic("BulletPoint_hi", _bulletCGraphic);
                    _bulletDGraphic.HighlightSprite = InitializeGraphic("BulletPoint_hi", _bulletDGraphic);
                    break;
                case 1: // Set initial activity visuals.
                    // The answers sit at x 100, spaced 65 apart from y 195 to 390, below the
                    // quoted metaphor at y 120.
                    _whatDoesThisMeanText.Location  = new Point(95, 75);
                    _whatDoesThisMeanText.SetHighlightColor(_defaultHighlightColor);
                    _quizQuestionText.FontSize      = 38;
                    _quizQuestionText.Location      = new Point(160, 120);
                    _quizQuestionText.SetHighlightColor(_defaultHighlightColor);
                    _quizAText.FontSize             = 32;
                    _quizAText.Location             = new Point(100, 195);
                    _quizAText.SetHighlightColor(_defaultHighlightColor);
                    _quizBText.FontSize             = 32;
                    _quizBText.Location             = new Point(100, 260);
                    _quizBText.SetHighlightColor(_defaultHighlightColor);
                    _quizCText.FontSize             = 32;
                    _quizCText.Location             = new Point(100, 325);
                    _quizCText.SetHighlightColor(_defaultHighlightColor);
                    _quizDText.FontSize             = 32;
                    _quizDText.Location             = new Point(100, 390);
                    _quizDText.SetHighlightColor(_defaultHighlightColor);
                    // Each bullet's parent is its own answer text, so the same offset (-35, 8)
                    // places every bullet beside a different answer.
                    _bulletAGraphic.Location        = new Point(-35, 8);               
                    _bulletBGraphic.Location        = new Point(-35, 8);
                    _bulletCGraphic.Location        = new Point(-35, 8);
                    _bulletDGraphic.Location        = new Point(-35, 8);
                    break;
                case 2: // Play metaphor quiz question.
                    // While the question clip plays, the quoted metaphor is highlighted rather
                    // than the "What does this metaphor mean?" heading.
                    _whatDoesThisMetaphorMeanAudio.Started += (sender, args) => HighlightableHelperMethods.Highlight(_quizQuestionText);
                    _whatDoesThisMetaphorMeanAudio.Stopped += (sender, args) => HighlightableHelperMethods.Unhighlight(_quizQuestionText);
                    StateManager.WaitFor(
                            AudioManager.Play(_whatDoesThisMetaphorMeanAudio));
                    break;
                case 3: // Play make a mental image audio.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_makeMentalImageAudio));
                    break;
                case 4: // Prelight answers.
                    // All four answers and their bullets are lit together and held for
                    // Delay(EndState) before case 5 clears them and opens input.
                    _quizAText.Highlight();
                    _quizBText.Highlight();
                    _quizCText.Highlight();
                    _quizDText.Highlight();
                    _bulletAGraphic.Highlight();
                    _bulletBGraphic.Highlight();
                    _bulletCGraphic.Highlight();
                    _bulletDGraphic.Highlight();
                    StateManager.WaitFor(Delay(EndState));
                    break;
                case 5: // Unhighlight/wait for choice selection.
                    _quizAText.Unhighlight();
                    _quizBText.Unhighlight();
                    _quizCText.Unhighlight();
                    _quizDText.Unhighlight();
                    _bulletAGraphic.Unhighlight();
                    _bulletBGraphic.Unhighlight();
                    _bulletCGraphic.Unhighlight();
                    _bulletDGraphic.Unhighlight();
                    // Presses on the text and presses on the bullets go to separate handlers,
                    // MetaphorQuizChoiceClicked and MetaphorQuizChoiceBullletClicked, so either
                    // part of an answer can be pressed.
                    _quizAText.Pressed += MetaphorQuizChoiceClicked;
                    _quizBText.Pressed += MetaphorQuizChoiceClicked;
                    _quizCText.Pressed += MetaphorQuizChoiceClicked;
                    _quizDText.Pressed += MetaphorQuizChoiceClicked;
                    _bulletAGraphic.Pressed += MetaphorQuizChoiceBullletClicked;
                    _bulletBGraphic.Pressed += MetaphorQuizChoiceBullletClicked;
                    _bulletCGraphic.Pressed += MetaphorQuizChoiceBullletClicked;
                    _bulletDGraphic.Pressed += MetaphorQuizChoiceBullletClicked;
                    _bulletAGraphic.Enable();
                    _bulletBGraphic.Enable();
                    _bulletCGraphic.Enable();
                    _bulletDGraphic.Enable();
                    _quizAText.Enable();
                    _quizBText.Enable();
                    _quizCText.Enable();
                    _quizDText.Enable();
					EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        
        /// <summary>
        /// Handles the correct quiz answer. The sequence replays the metaphor clip, then "Means",
        /// then answer B's clip, and the next step moves to MetaphorWrapUpState.
        /// </summary>
        [State(MetaphorQuizCorrectState)]
        public void MetaphorQuizCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Load assets.
                    _rightAudio     = InitializeAudio("Right!");
                    _meansAudio     = InitializeAudio("Means");
                    break;
                case 1: // Play correct audio.
                    // _ourClassroomWasAFreezerAudio and _quizBAudio were loaded in MetaphorQuiz,
                    // so this state depends on that state having run first.
                    var correctSequence = InitializeAudioSequence(
                            _correctSfxAudio,
                            _rightAudio,
                            _ourClassroomWasAFreezerAudio,
                            _meansAudio,
                            _quizBAudio);
                    StateManager.WaitFor(
                            AudioManager.Play(correctSequence));
                    break;
                case 2: // Goto next state.
                    StateManager.GoToState(MetaphorWrapUpState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            } 
        }

        /// <summary>
        /// Handles the first wrong quiz answer. It plays a hint about the comparison, pauses,
        /// prompts for a new mental image, then waits on the check button.
        /// </summary>
        [State(MetaphorQuizIncorrect1State)]
        public void MetaphorQuizIncorrect1()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Load assets.
                    // The ?? operator reuses the "Remember" clip if MetaphorSecondHalfIncorrect1
                    // already loaded it, and loads it here when the field is still null.
                    _rememberAudio               = _rememberAudio ?? InitializeAudio("Remember");
                    _weAreComparingTheClassroomAudio   = InitializeAudio("WeAreComparingTheClassroom");
                    _whatDoYouKnowAboutAFreezerAudio   = InitializeAudio("WhatDoYouKnowAboutAFreezer");
                    _makeMentalImageTryAgainAudio      = InitializeAudio("MakeMentalImageTryAgain");
                    break;
                case 1: // First try incorrect audio.
                    var firstTrySequence = InitializeAudioSequence(
                            _incorrectSfx2Audio,
                            _rememberAudio,
                            _weAreComparingTheClassroomAudio,
                            _whatDoYouKnowAboutAFreezerAudio);
                    StateManager.WaitFor(
                            AudioManager.Play(firstTrySequence));
                    break;
                case 2: // Wait for a bit.
                    // A Delay(EndState) pause separates the hint questions from the retry prompt.
                    StateManager.WaitFor(Delay(EndState));
                    break;
                case 3: // Play make the image more mental audio prompt.
                    StateManager.WaitFor(
                            AudioManager.Play(_makeMentalImageTryAgainAudio));
                    break;
                case 4: // Wait for check button press.
                    // The retry goes through CheckMetaphorQuizClicked on the check button created
                    // in MetaphorSecondHalf. This state does not itself enable the answer texts
                    // again.
                    _checkButtonGraphic.Pressed += CheckMetaphorQuizClicked;
					EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        #endregion
    }
}
