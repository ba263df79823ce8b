/*
 * Runs the second half of a simile lesson and its follow-up quiz as a chain of states. Each state
 * is a method that switches on StateManager.Interaction, so each numbered case is one step and any
 * later value calls RepeatInteraction. The passage state builds a four-clause paragraph, reads it
 * aloud with the spoken clause highlighted, and then enables clicks; its correct state marks the
 * simile and moves on to the quiz, and its incorrect states give hints and reopen input. The quiz
 * state builds four answer texts with bullets, and its incorrect states narrow the choices. All
 * states share fields for clips, sprites and the _secondTry/_finalTry flags, so later states
 * depend on objects that earlier ones created.
 */
#region using

using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
#endregion

namespace Imagine.Activities.FigurativelySpeaking
{
	public partial class FigurativelySpeaking : Activity
	{
		/// <summary>
		/// Disposes the object when there is one.
		/// </summary>
		private static void DisposeObject(System.IDisposable disposable)
		{
			// The null guard lets states pass fields that were never assigned on the current path
			// without checking them first.
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}


        /// <summary>
        /// Passage step: case 0 loads and builds, case 1 lays out and gives instructions, case 2
        /// reads the passage, case 3 gives the selection prompt, and case 5 opens input.
        /// </summary>
        [State(SimileSecondHalfState)]
        public void SimileSecondHalf()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The splash screen is released before the passage content is built on the
                    // same scroll.
                    DisposeObject(_splashScreen);
                    //START AUDIO VARIABLES

                    //SFX AUDIO
                    _clickSfxAudio =
                        InitializeAudio("ClickSFX", AudioType.Instruction);

                    //DIRECT INSTRUCTION CAPTURE AUDIO
                    _lookForSimilesPassageAudio =
                        InitializeAudio("LookForSimilesPassage", AudioType.Sentence);

                    // The four passage clips below are played in order in case 2, one per clause
                    // of the paragraph.
                    _onlySimileComparesTwoAudio =
                        InitializeAudio("OnlySimileComparesTwo", AudioType.Sentence);

                    _myDogWasLyingAudio =
                        InitializeAudio("MyDogWasLying", AudioType.Sentence);
                    _sheLookedGentleLambAudio =
                        InitializeAudio("SheLookedGentleLamb", AudioType.Sentence);
                    _thenSomeoneKnockedAudio =
                        InitializeAudio("ThenSomeoneKnocked", AudioType.Sentence);
                    _startedBarkingAudio =
                        InitializeAudio("StartedBarking", AudioType.Sentence);
                    _selectSimilePassageAudio =
                        InitializeAudio("SelectSimilePassage", AudioType.Sentence);

                    //END AUDIO VARIABLES

                    //START TEXT OBJECT

                    //PARAGRAPH TEXT
                    _secondHalfText =
                        _paragraphTextFactory.Create("My dog was lying on the floor. She looked as gentle as a lamb. Then someone knocked on the door, and she started barking wildly.");

                    // Each clause becomes its own choice, so a click can land on any of the four
                    // clauses, not only the simile.
                    _secondHalfText.AddChoice("My dog was lying on the floor", 1, true,false);
                    _secondHalfText.AddChoice("She looked as gentle as a lamb", 1, true,false);
                    _secondHalfText.AddChoice("Then someone knocked on the door", 1, true,false);
                    _secondHalfText.AddChoice("and she started barking wildly", 1, true,false);

                    // The text becomes a child of the scroll, so its Location in case 1 is set
                    // with the scroll as parent.
                    _secondHalfText.TextObject.ChangeParentTo(_scrollGraphic, false);

                    //END TEXT OBJECT

                    //START GRAPHIC OBJECTS


                    //CHECK BUTTON
                    _checkButtonGraphic =
                        InitializeGraphic("CheckButton", _scrollGraphic, false, true);

                    // The highlight image is a child of the button it highlights. The button
                    // itself stays alive after this state and is reused by the quiz incorrect
                    // state.
                    _checkButtonHiGraphic =
                        InitializeGraphic("CheckButton_hi", _checkButtonGraphic, false, true);

                    // Linking the highlight sprite lets the button's own Highlight calls use this
                    // image.
                    _checkButtonGraphic.HighlightSprite = _checkButtonHiGraphic;

                    //END GRAPHIC OBJECTS

                    break;
                // Layout is applied one step after creation. It sets the sizes and positions of
                // the objects built in case 0, then plays the two instruction clips in sequence.
                case 1:
                    //START SPRITE INITIALIZATION

                    //START BACKGROUND SPRITE
                    _backgroundGraphic.Location = new Point(0, 0);
                    // The scroll is moved to the origin because the text and the check button are
                    // placed relative to it.
                    _scrollGraphic.Location = new Point(0, 0);
                    //END BACKGROUND SPRITE

                    //START PARAGRAPH TEXT
                    _secondHalfText.TextObject.FontSize = 45;
                    // Sets the highlight colour before any HighlightText call in case 2 uses it.
                    _secondHalfText.TextObject.SetHighlightColor(_defaultHighlightColor);
                    _secondHalfText.TextObject.Width = 500;
                    _secondHalfText.Location = new Point(165, 75);
                    // The paragraph is marked Toggle before clicks are enabled in case 5.
                    _secondHalfText.Toggle = true;
                    //END PARAGRAPH TEXT

                    //START AUDIO


                    //BUTTON LOCATION
                    _checkButtonGraphic.Location = new Point(655, 410);

                    //BEGIN INSTRUCTIONS
                    AudioSequence instructionAudio =
                        InitializeAudioSequence(_lookForSimilesPassageAudio, _onlySimileComparesTwoAudio);

                    // Holds this state on the instruction sequence before case 2 starts the
                    // passage reading.
                    StateManager.WaitFor(AudioManager.Play(instructionAudio));
                    //END INSTRUCTIONS
                    //END SPRITE INITILAIZATION
                    break;

                // Highlight handlers are added before the passage sequence starts. Each clip's
                // Started event highlights its own sentence and its Stopped event clears it, so
                // the highlight follows the voice clause by clause.
                case 2:
                    _myDogWasLyingAudio.Started += delegate(object sender, AudioEventArgs args)
                    {
                        // The highlighted string includes the sentence's full stop, while the
                        // choice added in case 0 does not.
                        _secondHalfText.TextObject.HighlightText("My dog was lying on the floor.", 1);
                    };

                    _myDogWasLyingAudio.Stopped += delegate(object sender, AudioEventArgs args)
                    {
                        _secondHalfText.TextObject.Unhighlight();
                    };

                    _sheLookedGentleLambAudio.Started += delegate(object sender, AudioEventArgs args)
                    {
                        _secondHalfText.TextObject.HighlightText("She looked as gentle as a lamb.", 1);
                    };

                    _sheLookedGentleLambAudio.Stopped += delegate(object sender, AudioEventArgs args)
                    {
                        _secondHalfText.TextObject.Unhighlight();
                    };

                    _thenSomeoneKnockedAudio.Started += delegate(object sender, AudioEventArgs args)
                    {
                        _secondHalfText.TextObject.HighlightText("Then someone knocked on the door,", 1);
                    };

                    _thenSomeoneKnockedAudio.Stopped += delegate(object sender, AudioEventArgs args)
                    {
                        _secondHalfText.TextObject.Unhighlight();
                    };

                    _startedBarkingAudio.Started += delegate(object sender, AudioEventArgs args)
                    {
                        _secondHalfText.TextObject.HighlightText("and she started barking wildly.", 1);
                    };

                    _startedBarkingAudio.Stopped += delegate(object sender, AudioEventArgs args)
                    {
                        _secondHalfText.TextObject.Unhighlight();
                    };

                    // The order of clips here sets the reading order, and it matches the order of
                    // the sentences in the paragraph.
                    AudioSequence passageAudio =
                        InitializeAudioSequence(_myDogWasLyingAudio, _sheLookedGentleLambAudio, _thenSomeoneKnockedAudio,_startedBarkingAudio);

                    // Waits until all four clips have played, so the prompt in case 3 does not
                    // overlap the reading.
                    StateManager.WaitFor(AudioManager.Play(passageAudio));

                    break;

                // The whole paragraph is lit while the prompt plays with PlayInstruction, which
                // differs from the Play calls used for the passage clips.
                case 3:
                    //START INSTRUCTIONS

                    _secondHalfText.TextObject.Highlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_selectSimilePassageAudio));

                    //END INSTRUCTIONS
                    break;

                // Clears the prompt highlight as a step of its own, after the wait on the prompt
                // ends.
                case 4:
                    _secondHalfText.TextObject.Unhighlight();
                    break;

                // Unhighlight runs again before input opens, so no highlight is left when the
                // learner can click. The Pressed handler is attached before Enable.
                case 5:
                    //START INTERACTIVITY
                    _secondHalfText.TextObject.Unhighlight();
                    _secondHalfText.TextObject.Pressed += SimileInPassageClicked;
                    _secondHalfText.Enable();
                    // Input opens with the same arguments used by the other passage and quiz
                    // answer steps.
                    EnableUserInput(15000, false);
                    //END INTERACTIVTY

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Runs after a correct pick in the passage. It marks the simile, plays praise, then hands
        /// off to the quiz.
        /// </summary>
        [State(SimileSecondHalfCorrectState)]
        public void SimileSecondHalfCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //CORRECT RESPONSE
                    _yesAudio = InitializeAudio("Yes!", AudioType.Sentence);
                    _thatsASimileAudio = InitializeAudio("ThatsASimile", AudioType.Sentence);
                    
                    break;

                case 1:
                    // Assuming a zero-based start and a length: in the paragraph, "She" begins at
                    // index 31, so index 45 is the start of "gentle", and 16 characters cover
                    // "gentle as a lamb" (6 + 1 + 2 + 1 + 1 + 1 + 4).
                    _secondHalfText.TextObject.HighlightSubstring(45, 16);
                    AudioSequence correctAudio = InitializeAudioSequence(_correctSfxAudio, _yesAudio, _thatsASimileAudio);
                    StateManager.WaitFor(AudioManager.Play(correctAudio));
                    break;

                case 2:
                    // Only the paragraph is released here. The scroll and check button remain,
                    // because the quiz draws on the scroll and later uses the button.
                    DisposeObject(_secondHalfText);

                    //INITIALIZE QUIZ 
                    StateManager.GoToState(SimileQuizState);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First wrong pick in the passage. It plays a reminder of what a simile is, then reopens
        /// the same passage for a second attempt.
        /// </summary>
        [State(SimileSecondHalfIncorrect1State)]
        public void SimileSecondHalfIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //INCORRECT RESPONSE
                    _rememberAudio = InitializeAudio("Remember", AudioType.Sentence);
                    _similesAreComparisonsLikeAndAsAudio = 
                        InitializeAudio("SimilesAreComparisonsLikeAndAs", AudioType.Sentence);
                    _tryAgainAudio = InitializeAudio("TryAgain", AudioType.Sentence);
                    break;

                case 1:
                    AudioSequence incorrectResponse =
                        InitializeAudioSequence(_incorrectSfx2Audio, _rememberAudio, _similesAreComparisonsLikeAndAsAudio, _tryAgainAudio);
                    StateManager.WaitFor(AudioManager.Play(incorrectResponse));
                    break;

                case 2:
                    
                    // Sets the shared flag before input reopens, so it already holds true when the
                    // next click is handled.
                    _secondTry = true;

                    // SimileInPassageClicked is attached again here in the same way case 5 of the
                    // passage state attaches it.
                    _secondHalfText.TextObject.Pressed += SimileInPassageClicked;
                    _secondHalfText.Enable();
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second wrong pick in the passage. It plays a sound, then "Oops", then an instruction,
        /// each as its own waited step, and then points at the simile and waits for the final
        /// click.
        /// </summary>
        [State(SimileSecondHalfIncorrect2State)]
        public void SimileSecondHalfIncorrect2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //SIMILE SECOND HALF INCORRECT 2 RESPONSE
                    _oopsAudio = InitializeAudio("Oops", AudioType.Sentence);
                    _selectHereAudio = InitializeAudio("SelectHere", AudioType.Sentence);

                    StateManager.WaitFor(AudioManager.Play(_incorrectSfx2Audio));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_oopsAudio));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_selectHereAudio));
                    break;

                case 3:
                    // The simile clause is added again as a choice and highlighted, so the learner
                    // is shown where to press.
                    _secondHalfText.AddChoice("She looked as gentle as a lamb", 1, true,false);
                    _secondHalfText.HighlightChoice("She looked as gentle as a lamb", 1);
                    // This path attaches the final-attempt handler, not the handler used on
                    // earlier attempts.
                    _secondHalfText.TextObject.Pressed += SimileInPassageClickedFinal;
                    _secondHalfText.Enable();
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Quiz step: case 0 builds, case 1 lays out, cases 2 and 3 play the question and the
        /// instruction, case 4 lights all choices for a pause, and case 5 opens input.
        /// </summary>
        [State(SimileQuizState)]
        public void SimileQuiz()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //START AUDIO VARIABLES
                    _secondTry = false;
                    _finalTry = false;
                    _whatDoesSimileMeanAudio =
                        InitializeAudio("WhatDoesSimileMean", AudioType.Sentence);
                    _makeMentalImageAudio =
                        InitializeAudio("MakeMentalImage", AudioType.Sentence);
                    // A fresh clip without the passage highlight handlers, for the quiz feedback.
                    _sheLookedGentleLambAudio =
                        InitializeAudio("SheLookedGentleLamb", AudioType.Sentence);
                    //END AUDIO VARIABLES

                    //START MULTIPLE CHOICE TEXT
                    _whatDoesThisMeanText = InitializeText("What does this simile mean?", _scrollGraphic);
                    // Every quiz text takes the scroll as its parent, so the positions set in case
                    // 1 are in the scroll's space.
                    _quizQuestionText = InitializeText("\"She looked as gentle as a lamb.\"", _scrollGraphic);
                    _quizAText = InitializeText("kind and peaceful", _scrollGraphic);
                    _quizBText = InitializeText("angry and mean", _scrollGraphic);
                    _quizCText = InitializeText("silly and playful", _scrollGraphic);
                    _quizDText = InitializeText("tired and lazy", _scrollGraphic);
                    //END MULTIPLE CHOICE TEXT

                    _bulletAGraphic = InitializeGraphic("BulletPoint", _quizAText);
                    _bulletBGraphic = InitializeGraphic("BulletPoint", _quizBText);
                    _bulletCGraphic = InitializeGraphic("BulletPoint", _quizCText);
                    _bulletDGraphic = InitializeGraphic("BulletPoint", _quizDText);

                    // Each bullet's highlight image is a child of that bullet and is linked as its
                    // HighlightSprite, so Highlight and Unhighlight calls on a bullet switch this
                    // image.
                    _bulletAGraphic.HighlightSprite = InitializeGraphic("BulletPoint_hi", _bulletAGraphic);
                    _bulletBGraphic.HighlightSprite = InitializeGraphic("BulletPoint_hi", _bulletBGraphic);
                    _bulletCGraphic.HighlightSprite = InitializeGraphic("BulletPoint_hi", _bulletCGraphic);
                    _bulletDGraphic.HighlightSprite = InitializeGraphic("BulletPoint_hi", _bulletDGraphic);

                    break;

                case 1:

                    //START SPRITE INITIALIZATION
                    _whatDoesThisMeanText.Location = new Point(95, 75);
                    _whatDoesThisMeanText.SetHighlightColor(_defaultHighlightColor);

                    _quizQuestionText.FontSize = 38;
                    _quizQuestionText.Location = new Point(100, 120); 

                    _quizAText.FontSize = 32;
                    // The choices are spaced 65 apart vertically, at 195, 260, 325 and 390.
                    _quizAText.Location = new Point(100, 195);
                    _quizAText.SetHighlightColor(_defaultHighlightColor);

                    _quizBText.FontSize = 32;
                    _quizBText.Location = new Point(100, 260);
                    _quizBText.SetHighlightColor(_defaultHighlightColor);

                    _quizCText.FontSize = 32;
                    _quizCText.Location = new Point(100, 325);
                    _quizCText.SetHighlightColor(_defaultHighlightColor);

                    _quizDText.FontSize = 32;
                    _quizDText.Location = new Point(100, 390);
                    _quizDText.SetHighlightColor(_defaultHighlightColor);

                    // The offset (-35, 8) is relative to the parent text: for choice A it places
                    // the bullet 35 to the left of the label and 8 lower.
                    _bulletAGraphic.Location = new Point(-35, 8);
                    _bulletBGraphic.Location = new Point(-35, 8);
                    _bulletCGraphic.Location = new Point(-35, 8);
                    _bulletDGraphic.Location = new Point(-35, 8);

                    //END SPRITE INITIALIZATION
                    break;

                case 2:
                    // The question text is lit while its clip plays and is cleared at the start of
                    // the next step.
                    StateManager.WaitFor(AudioManager.Play(_whatDoesSimileMeanAudio));
                    _whatDoesThisMeanText.Highlight();
                    
                    break;

                case 3:
                    _whatDoesThisMeanText.Unhighlight();

                    StateManager.WaitFor(AudioManager.PlayInstruction(_makeMentalImageAudio));

                    break;

                case 4:
                    _quizAText.Highlight();
                    _quizBText.Highlight();
                    _quizCText.Highlight();
                    _quizDText.Highlight();
                    _bulletAGraphic.Highlight();
                    _bulletBGraphic.Highlight();
                    _bulletCGraphic.Highlight();
                    _bulletDGraphic.Highlight();
                    // All answers and bullets stay lit for a Delay(EndState) pause, so the learner
                    // sees the options before input opens.
                    StateManager.WaitFor(Delay(EndState));
                    break;

                case 5:
                    _quizAText.Unhighlight();
                    _quizBText.Unhighlight();
                    _quizCText.Unhighlight();
                    _quizDText.Unhighlight();
                    _bulletAGraphic.Unhighlight();
                    _bulletBGraphic.Unhighlight();
                    _bulletCGraphic.Unhighlight();
                    _bulletDGraphic.Unhighlight();

                    // Both the text and the bullet of each choice get a Pressed handler, so
                    // clicking either one answers. The handlers are attached before Enable.
                    _quizAText.Pressed += SimileQuizChoiceClicked;
                    _quizBText.Pressed += SimileQuizChoiceClicked;
                    _quizCText.Pressed += SimileQuizChoiceClicked;
                    _quizDText.Pressed += SimileQuizChoiceClicked;

                    _bulletAGraphic.Pressed += SimileQuizChoiceBulletClicked;
                    _bulletBGraphic.Pressed += SimileQuizChoiceBulletClicked;
                    _bulletCGraphic.Pressed += SimileQuizChoiceBulletClicked;
                    _bulletDGraphic.Pressed += SimileQuizChoiceBulletClicked;

                    _bulletAGraphic.Enable();
                    _bulletBGraphic.Enable();
                    _bulletCGraphic.Enable();
                    _bulletDGraphic.Enable();

                    _quizAText.Enable();
                    _quizBText.Enable();
                    _quizCText.Enable();
                    _quizDText.Enable();

                    EnableUserInput(15000, false);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct quiz answer. It plays the sound, "Right!", the simile, "Means" and the answer
        /// phrase, then goes to the wrap-up state.
        /// </summary>
        [State(SimileQuizCorrectState)]
        public void SimileQuizCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //CORRECT RESPONSE
                    _rightAudio = InitializeAudio("Right!", AudioType.Sentence);
                    _meansAudio = InitializeAudio("Means", AudioType.Sentence);
                    // This clip is reused by the second quiz incorrect state, which loads it only
                    // if it is still null.
                    _quizAAudio = InitializeAudio("KindAndPeaceful", AudioType.Sentence);

                    break;

                case 1:
                    // _sheLookedGentleLambAudio is loaded again in the quiz state to speak the
                    // simile inside the feedback.
                    AudioSequence correctAudio = InitializeAudioSequence(_correctSfxAudio, _rightAudio, _sheLookedGentleLambAudio, _meansAudio, _quizAAudio);
                    StateManager.WaitFor(AudioManager.Play(correctAudio));
                    break;

                case 2:
                    
                    StateManager.GoToState(SimileWrapUpState);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First wrong quiz answer. It plays a hint, pauses, prompts again, then waits on the check
        /// button.
        /// </summary>
        [State(SimileQuizIncorrect1State)]
        public void SimileQuizIncorrect1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //SIMILE QUIZ INCORRECT 1 RESPONSE/HIGHLIGHT
                    _weAreComparingDogLambAudio =
                        InitializeAudio("WeAreComparingDogLamb", AudioType.Sentence);
                    _thinkAboutHowLambAudio =
                        InitializeAudio("ThinkAboutHowLamb", AudioType.Sentence);
                    _makeMentalImageTryAgainAudio =
                        InitializeAudio("MakeMentalImageTryAgain", AudioType.Sentence);
                    // Loaded only if null, because this clip is created only on the second
                    // passage-incorrect path. A learner who skipped that path arrives here with
                    // the field unset.
                    _oopsAudio = _oopsAudio ?? InitializeAudio("Oops", AudioType.Sentence);
                    // Same reasoning: _rememberAudio is set only in the first passage-incorrect
                    // state.
                    _rememberAudio = _rememberAudio ?? InitializeAudio("Remember", AudioType.Sentence);

                    break;

                case 1:
                    AudioSequence incorrect1Audio =
                        InitializeAudioSequence(_incorrectSfx2Audio, _oopsAudio, _rememberAudio, _weAreComparingDogLambAudio, _thinkAboutHowLambAudio);

                    StateManager.WaitFor(AudioManager.Play(incorrect1Audio));

                    break;

                case 2:
                    // Pause between the hint sequence and the try-again prompt.
                    StateManager.WaitFor(Delay(EndState));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_makeMentalImageTryAgainAudio));
                    break;

                case 4:
                    // This relies on the check button built in the passage state, which the
                    // passage correct state does not dispose.
                    _checkButtonGraphic.Pressed += CheckSimileQuizClicked;
                    EnableUserInput(15000, false);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second wrong quiz answer. It leaves only the correct choice open, speaks the answer, and
        /// waits for that choice to be clicked.
        /// </summary>
        [State(SimileQuizIncorrect2State)]
        public void SimileQuizIncorrect2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //SIMILE QUIZ INCORRECT 2 RESPONSE/HIGHLIGHT
                    _actuallyAudio = _actuallyAudio ?? InitializeAudio("Actually", AudioType.Sentence);
                    // The quiz state has already reloaded this clip, so on the normal path the
                    // null check keeps that reloaded copy.
                    _sheLookedGentleLambAudio = _sheLookedGentleLambAudio ?? InitializeAudio("SheLookedGentleLamb", AudioType.Sentence);
                    _meansAudio = _meansAudio ?? InitializeAudio("Means", AudioType.Sentence);
                    _quizAAudio = _quizAAudio ?? InitializeAudio("KindAndPeaceful", AudioType.Sentence);
                    _chooseThisOneAudio = _chooseThisOneAudio ?? InitializeAudio("ChooseThisOne", AudioType.Sentence);

                    break;

                case 1:
                    //JUST REMOVE PRESSED EVENT FOR WRONG ANSWERS
                    _quizBText.Opacity = 0.5;
                    _quizCText.Opacity = 0.5;
                    _quizDText.Opacity = 0.5;

                    _quizBText.Pressed -= SimileQuizChoiceClicked;
                    _quizCText.Pressed -= SimileQuizChoiceClicked;
                    _quizDText.Pressed -= SimileQuizChoiceClicked;
                    // The check button handler added by the first quiz incorrect state is removed,
                    // so only the remaining choice can be answered.
                    _checkButtonGraphic.Pressed -= CheckSimileQuizClicked;

                    _quizBText.Disable();
                    _quizCText.Disable();
                    _quizDText.Disable();

                    AudioSequence incorrect2Audio =
                        InitializeAudioSequence(_incorrectSfx2Audio, _actuallyAudio, _sheLookedGentleLambAudio, _meansAudio, _quizAAudio, _chooseThisOneAudio);

                    StateManager.WaitFor(AudioManager.Play(incorrect2Audio));

                    break;

                case 2:
                    // Stores the "choose this one" clip as the latest instruction with
                    // AudioManager, after the feedback sequence has finished.
                    AudioManager.SetLastInstruction(_chooseThisOneAudio);
                    break;

                case 3:
                    _quizAText.Highlight();
                    _bulletAGraphic.Highlight();
                    // Choice A and its bullet are lit as the hint, and input opens with 20000
                    // here, where the other answer steps use 15000.
                    EnableUserInput(20000, false);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }            
     }
}
