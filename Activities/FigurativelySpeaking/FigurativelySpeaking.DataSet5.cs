/*
 * Holds one step-driven lesson state per method for the FigurativelySpeaking activity. Each method
 * switches on StateManager.Interaction, so each call runs one step: it loads clips and visuals,
 * places them, plays audio or video through StateManager.WaitFor, then calls GoToState. One chain
 * runs from the wrong-answer feedback through the metaphor wrap-up video and the two-kinds
 * summary, and from MetaphorsOtherForms to EndState. A second chain runs from the intro video to
 * the simile-and-metaphor recap and then to SimileDragAndDropState. States share fields such as
 * _scrollGraphic, _video4, _video5 and the word texts, so one state often creates an object and a
 * later state disposes it.
 */
using Imagine.Activities.Media;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Entities;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Globalization;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Remote;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FigurativelySpeaking
{
    // Simile and Metaphor IntroMetaphorAndSimile
    public partial class FigurativelySpeaking : Activity
    {
        /// <summary>
        /// Runs when Check is pressed with a wrong metaphor answer; the spoken correction names
        /// option B as the answer.
        /// </summary>
        [State(MetaphorQuizIncorrect2State)]
        public void MetaphorQuizIncorrect2()
        {
            //Each time the user presses Check and is incorrect
            switch (StateManager.Interaction)
            {
                case 0:
                    #region init

                    // The ?? keeps clips loaded by an earlier pass, so repeated wrong answers
                    // reuse them instead of loading new ones.
                    _actuallyAudio = _actuallyAudio ?? InitializeAudio("Actually");
                    _meansAudio = _meansAudio ?? InitializeAudio("Means");
                    _chooseThisOneAudio = _chooseThisOneAudio ?? InitializeAudio("ChooseThisOne");

                    #endregion

                    break;
                case 1:
                    // Options A, C and D are dimmed to half opacity; B keeps full opacity because
                    // it is the one highlighted in step 3.
                    _quizAText.Opacity = .5;
                    _quizCText.Opacity = .5;
                    _quizDText.Opacity = .5;

                    // The handlers are detached before the options are disabled, so presses during
                    // the correction reach neither MetaphorQuizChoiceClicked nor
                    // CheckMetaphorQuizClicked.
                    _quizAText.Pressed -= MetaphorQuizChoiceClicked;
                    _quizCText.Pressed -= MetaphorQuizChoiceClicked;
                    _quizDText.Pressed -= MetaphorQuizChoiceClicked;
                    _checkButtonGraphic.Pressed -= CheckMetaphorQuizClicked;

                    _quizAText.Disable();
                    _quizCText.Disable();
                    _quizDText.Disable();

                    // The correction plays in this order: the incorrect sound, "actually", the
                    // sentence clip, "means", option B's clip, then "choose this one". The step
                    // does not advance until the whole sequence ends.
                    AudioSequence mqis = InitializeAudioSequence(_incorrectSfx2Audio, _actuallyAudio, _ourClassroomWasAFreezerAudio, _meansAudio, _quizBAudio, _chooseThisOneAudio);
                    StateManager.WaitFor(AudioManager.Play(mqis));
                    break;
                case 2:
                    // The prompt is recorded as the last instruction only after the sequence that
                    // spoke it has finished.
                    AudioManager.SetLastInstruction(_chooseThisOneAudio);
                    break;
                case 3:
                    // Option B and its bullet are highlighted as the only cue left before input is
                    // enabled again.
                    _quizBText.Highlight();
                    _bulletBGraphic.Highlight();
                    EnableUserInput(20000, false);
                    break;
                // Any Interaction past the last case calls RepeatInteraction instead of running a
                // new step.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays Video4 full-screen, then removes the quiz visuals and moves to
        /// TwoKindsOfFigurativeLanguage. _video4 itself stays alive here; the next state disposes
        /// it.
        /// </summary>
        [State(MetaphorWrapUpState)]
        public void MetaphorWrapUp()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _video4 = InitializeVideo("Video4");
                    break;
                case 1:
                    _video4.Location = new Point(0, 0);
                    StateManager.WaitFor(_video4.Play());
                    break;
                case 2:
                    // The disposals come after the video step, so the quiz elements are removed
                    // only once playback has ended.
                    _quizQuestionText.Dispose();
                    _checkButtonGraphic.Dispose();
                    _scrollGraphic.Dispose();
                    _quizAText.Dispose();
                    _quizBText.Dispose();
                    _quizCText.Dispose();
                    _quizDText.Dispose();
                    break;
                case 3:
                    StateManager.GoToState(TwoKindsOfFigurativeLanguageState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Sums up similes and metaphors on a new scroll in two spoken halves, then waits for the
        /// learner to press the Metaphors word, which is handled by SelectMetaphor.
        /// </summary>
        [State(TwoKindsOfFigurativeLanguageState)]
        public void TwoKindsOfFigurativeLanguage()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _video4.Dispose();
                    _youNowKnowtwoKindsOfFlAudio = InitializeAudio("YouNowKnowtwoKindsOfFl");
                    _similesAudio = InitializeAudio("Similes");
                    _thatUseTheWordsLikeAudio = InitializeAudio("ThatUseTheWordsLike");
                    _orAsAudio = InitializeAudio("OrAs");
                    _andAudio = InitializeAudio("And");
                    _metaphorsAudio = InitializeAudio("Metaphors");
                    _thatSayOneThingIsAudio = InitializeAudio("ThatSayOneThingIs");
                    _somethingElseAudio = InitializeAudio("SomethingElse");
                    _selectHereAudio = InitializeAudio("SelectHere");

                    // A new scroll is created because MetaphorWrapUp disposed the previous one;
                    // all five word texts are parented to it.
                    _scrollGraphic = InitializeGraphic("Scroll", _backgroundGraphic, false, true);
                    _simileText = InitializeText("Similes", _scrollGraphic);
                    _likeText = InitializeText("like", _scrollGraphic);
                    _asText = InitializeText("as", _scrollGraphic);

                    _metaphorText = InitializeText("Metaphors", _scrollGraphic);
                    _isText = InitializeText("is", _scrollGraphic);
                    break;
                case 1:
                    _scrollGraphic.Location = new Point(0, 0);
                    _video4.Dispose();

                    // Both headings start at size 122; the metaphor heading is moved and shrunk
                    // later by the audio handlers.
                    _metaphorText.SetHighlightColor(_defaultHighlightColor);
                    _simileText.FontSize = 122;
                    _simileText.Location = new Point(210, 100);
                    _metaphorText.FontSize = 122;
                    _metaphorText.Location = new Point(95, 275);

                    // When the Similes clip starts, the metaphor heading is parked off-screen at
                    // (-500, -500). When the Metaphors clip starts, it returns at (225, 60) with
                    // size 72, so it is hidden during the simile half.
                    _similesAudio.Started += (sender, args) => _metaphorText.Location = new Point(-500, -500);
                    _metaphorsAudio.Started += (sender, args) => _metaphorText.Location = new Point(225, 60);
                    _metaphorsAudio.Started += (sender, args) => _metaphorText.FontSize = 72;

                    // These cue-point handlers show "like", "as" and "is" at marked moments inside
                    // their clips, not when each clip starts.
                    _thatUseTheWordsLikeAudio.CuePointReached += ShowLike;
                    _orAsAudio.CuePointReached += ShowAs;
                    _thatSayOneThingIsAudio.CuePointReached += ShowIs;

                    // The highlight appears the moment the "select here" prompt begins.
                    _selectHereAudio.Started += (sender, args) => _metaphorText.Highlight();
                    break;
                case 2:
                    // The summary is split into two sequences so the simile words can fade out
                    // between them in step 3.
                    AudioSequence asq = InitializeAudioSequence(_youNowKnowtwoKindsOfFlAudio, _similesAudio, _thatUseTheWordsLikeAudio, _orAsAudio);
                    StateManager.WaitFor(AudioManager.Play(asq));
                    break;
                case 3:
                    // All three fades last 1000 and start together, and they are passed to a
                    // single WaitFor.
                    StateManager.WaitFor(_simileText.FadeOut(1000), _likeText.FadeOut(1000), _asText.FadeOut(1000));
                    break;
                case 4:
                    AudioSequence asq2 = InitializeAudioSequence(_andAudio, _metaphorsAudio, _thatSayOneThingIsAudio, _somethingElseAudio);
                    StateManager.WaitFor(AudioManager.Play(asq2));
                    break;
                case 5:
                    // The prompt is played through PlayInstruction, not the plain Play used for
                    // the narration.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_selectHereAudio));
                    break;
                case 6:
                    // SelectMetaphor is attached only after the prompt has played, so pressing the
                    // word earlier has no effect.
                    _metaphorText.Pressed += SelectMetaphor;
                    _metaphorText.Enable();
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Adds am, are, was and were beside the "is" text left over from the previous state. It
        /// highlights them as the narration names them and then goes to EndState.
        /// </summary>
        [State(MetaphorsOtherFormsState)]
        public void MetaphorsOtherForms()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The simile words are removed, but _metaphorText, _isText and _scrollGraphic
                    // are kept from TwoKindsOfFigurativeLanguage.
                    _simileText.Dispose();
                    _likeText.Dispose();
                    _asText.Dispose();

                    _metaphorAudio = InitializeAudio("Metaphor");
                    _otherFormsOfThisAudio = InitializeAudio("OtherFormsOfThis");
                    _verbAreAudio = InitializeAudio("VerbAre");
                    _amAudio = InitializeAudio("Am");
                    _areAudio = InitializeAudio("Are");
                    _wasAudio = InitializeAudio("Was");
                    _wereAudio = InitializeAudio("Were");
                    _anyOfTheseAudio = InitializeAudio("AnyOfThese");
                    _canBeUsedToMakeAudio = InitializeAudio("CanBeUsedToMakeA");

                    _amText = InitializeText("am", _scrollGraphic);
                    _areText = InitializeText("are", _scrollGraphic);
                    _wasText = InitializeText("was", _scrollGraphic);
                    _wereText = InitializeText("were", _scrollGraphic);
                    break;
                case 1:
                    // The four verb texts get size 48 now. Each one is placed only when its clip
                    // starts, forming a column at y 235, 295, 355 and 415 (steps of 60) with x
                    // between 355 and 375.
                    _amText.FontSize = 48;
                    _areText.FontSize = 48;
                    _wasText.FontSize = 48;
                    _wereText.FontSize = 48;

                    _isText.SetHighlightColor(_defaultHighlightColor);
                    _amText.SetHighlightColor(_defaultHighlightColor);
                    _areText.SetHighlightColor(_defaultHighlightColor);
                    _wasText.SetHighlightColor(_defaultHighlightColor);
                    _wereText.SetHighlightColor(_defaultHighlightColor);

                    // "is" stays highlighted from the start of "other forms of this" until the
                    // "verb are" clip stops.
                    _otherFormsOfThisAudio.Started += (sender, args) => _isText.Highlight();
                    _verbAreAudio.Stopped += (sender, args) => _isText.Unhighlight();
                    _amAudio.Started += (sender, args) => _amText.Location = new Point(375, 235);
                    _areAudio.Started += (sender, args) => _areText.Location = new Point(375, 295);
                    _wasAudio.Started += (sender, args) => _wasText.Location = new Point(368, 355);
                    _wereAudio.Started += (sender, args) => _wereText.Location = new Point(355, 415);
                    break;
                case 2:
                    // All five verb forms light up together when "any of these" starts.
                    _anyOfTheseAudio.Started += (sender, args) => _isText.Highlight();
                    _anyOfTheseAudio.Started += (sender, args) => _amText.Highlight();
                    _anyOfTheseAudio.Started += (sender, args) => _areText.Highlight();
                    _anyOfTheseAudio.Started += (sender, args) => _wasText.Highlight();
                    _anyOfTheseAudio.Started += (sender, args) => _wereText.Highlight();

                    // The unhighlight handlers hang on a clip in the second sequence, so the five
                    // words stay lit through the delay step and until that clip ends.
                    _canBeUsedToMakeAudio.Stopped += (sender, args) => _isText.Unhighlight();
                    _canBeUsedToMakeAudio.Stopped += (sender, args) => _amText.Unhighlight();
                    _canBeUsedToMakeAudio.Stopped += (sender, args) => _areText.Unhighlight();
                    _canBeUsedToMakeAudio.Stopped += (sender, args) => _wasText.Unhighlight();
                    _canBeUsedToMakeAudio.Stopped += (sender, args) => _wereText.Unhighlight();

                    // The sequence ends on "any of these", so the words are still highlighted when
                    // step 3 begins.
                    AudioSequence mosq = InitializeAudioSequence(_clickSfxAudio, _otherFormsOfThisAudio, _verbAreAudio, _amAudio, _areAudio, _wasAudio, _wereAudio, _anyOfTheseAudio);
                    StateManager.WaitFor(AudioManager.Play(mosq));
                    break;
                case 3:
                    // A delay step sits between the two sequences, so the highlighted words are
                    // held on screen before the closing clips.
                    StateManager.WaitFor(Delay(EndState));
                    break;
                case 4:
                    // The second sequence finishes the sentence, which ends on the word
                    // "metaphor".
                    AudioSequence mosq2 = InitializeAudioSequence(_canBeUsedToMakeAudio, _metaphorAudio);
                    StateManager.WaitFor(AudioManager.Play(mosq2));
                    break;
                case 5:
                    StateManager.GoToState(EndState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Removes the splash screen and loads Video5, places it in a separate step, plays it
        /// full-screen and then goes to SimileAndMetaphore.
        /// </summary>
        [State(IntroMetaphorAndSimileState)]
        public void IntroMetaphorAndSimile()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _splashScreen.Dispose();
                    _video5 = InitializeVideo("Video5");
                    break;
                case 1:
                    // Placing the video and playing it are two steps, so the video is already at
                    // (0, 0) before Play is called.
                    _video5.Location = new Point(0, 0);
                    break;
                case 2:
                    StateManager.WaitFor(_video5.Play());
                    break;
                case 3:
                    StateManager.GoToState(SimileAndMetaphoreState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SimileAndMetaphoreState)]
        public void SimileAndMetaphore()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region init

                    // Video5 is disposed at the start of the next state, after playback has
                    // finished.
                    _video5.Dispose();
                    _learnedAboutSimilesAudio = InitializeAudio("LearnedAboutSimiles");
                    // "AndMetaphorsEnd" and "AndMetaphorsBegin" are separate clips stored in
                    // different fields, and each has its own cue handler.
                    _andMetaphorsAudio = InitializeAudio("AndMetaphorsEnd");
                    _similesMetaphorsComparisonsAudio = InitializeAudio("SimilesAndMetaphorsAreComparisons");
                    _similiesUseLikeAudio = InitializeAudio("SimilesUseTheWordsLike");
                    _orAsAudio = InitializeAudio("OrAs");
                    _andMetaphors2Audio = InitializeAudio("AndMetaphorsBegin");
                    _sayThatOneThingAudio = InitializeAudio("SayThatOneThingIs");
                    _somethingElseAudio = InitializeAudio("SomethingElse");
                    _makeMentalImageToHelpUnderstandAudio = InitializeAudio("MakeAMentalImage");

                    // _scrollGraphic is not created in this state, so it must already hold a live
                    // graphic when this step parents the texts to it.
                    _simileText = InitializeText("Similes", _scrollGraphic);
                    _metaphorText = InitializeText("Metaphors", _scrollGraphic);
                    _likeText = InitializeText("like", _scrollGraphic);
                    _asText = InitializeText("as", _scrollGraphic);
                    _isText = InitializeText("is", _scrollGraphic);

                    #endregion

                    break;
                case 1:
                    _backgroundGraphic.Location = new Point(0, 0);
                    _scrollGraphic.Location = new Point(0, 0);

                    // Each cue handler reveals or swaps words at a marked point inside its clip,
                    // keeping the text in step with the narration.
                    _learnedAboutSimilesAudio.CuePointReached += ShowSimiles;
                    _andMetaphorsAudio.CuePointReached += ShowMetaphors;
                    // The metaphor heading is hidden when the comparisons clip stops, before the
                    // simile words appear.
                    _similesMetaphorsComparisonsAudio.Stopped += (sender, args) => _metaphorText.Visible = false;
                    _similiesUseLikeAudio.CuePointReached += ShowLike;
                    _orAsAudio.CuePointReached += ShowAs;
                    _andMetaphors2Audio.CuePointReached += SwitchSimileWithMetaphor;
                    _sayThatOneThingAudio.CuePointReached += ShowIsDatasetFive;
                    break;
                case 2:
                    #region SimileExpectedSequence

                    // One nine-clip sequence covers the whole recap, so the state waits for all of
                    // it before moving on.
                    AudioSequence seasq = InitializeAudioSequence(_learnedAboutSimilesAudio, _andMetaphorsAudio, _similesMetaphorsComparisonsAudio,
                                          _similiesUseLikeAudio, _orAsAudio, _andMetaphors2Audio, _sayThatOneThingAudio, _somethingElseAudio, _makeMentalImageToHelpUnderstandAudio);
                    StateManager.WaitFor(AudioManager.Play(seasq));

                    #endregion

                    break;
                case 3:
                    // The scroll is disposed here, before the state changes to
                    // SimileDragAndDropState.
                    _scrollGraphic.Dispose();
                    StateManager.GoToState(SimileDragAndDropState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
