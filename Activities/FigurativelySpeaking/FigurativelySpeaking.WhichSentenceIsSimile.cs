/*
 * Runs a two-question simile exercise as six states of the FigurativelySpeaking activity. Each
 * state method switches on StateManager.Interaction, and each case performs one step, often
 * handing StateManager.WaitFor an audio clip or sequence from AudioManager. The first question
 * loads its audio and text, shows a title, reads each sentence under a highlight, plays the
 * instruction, then attaches press handlers to both sentences. Its correct and incorrect states
 * detach those handlers, give feedback and highlight "I", the compared noun and the comparison
 * word, then move to the second question. The second question reuses the same two text objects
 * with new sentences, and its outcome states follow the same pattern before going to EndState.
 */
using Imagine.Activities.FigurativelySpeaking;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Collections;
using Imagine.Interface.Data.NarrativeProvider;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FigurativelySpeaking
{
    public partial class FigurativelySpeaking : Activity
    {
        #region States

        #region WhichSentenceIsSimile1

        /// <summary>
        /// Each call runs the step for the current StateManager.Interaction. Cases 0 to 5 load the
        /// assets, present the title and both sentences, play the instruction and finally open the
        /// two sentences to presses.
        /// </summary>
        [State(WhichSentenceIsSimile1State)]
        public void WhichSentenceIsSimile1()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    #region Interaction 1: Call Audio to Server
                    // Loads the clips for the first question and for its two outcome states. The
                    // like, bird, yes, actually and keep-trying clips are only played later, by
                    // the outcome states.
                    _thisSimileUsesLikeAudio = InitializeAudio("ThisSimileUsesLike");
                    _justBecauseLikeOrAsAudio = InitializeAudio("JustBecauseLikeOrAs");
                    _rememberAudio = InitializeAudio("Remember");
                    _similesAreComparisonsAudio = InitializeAudio("SimilesAreComparisons");
                    // Left and right follow screen position: the tacos clip goes with the sentence
                    // placed at x 90 and the bird clip with the sentence at x 450.
                    _leftFirstAudio = InitializeAudio("ILikeEatTacos");
                    _rightFirstAudio = InitializeAudio("IEatLikeABird");
                    _whichSentenceHasSimileAudio = InitializeAudio("WhichSentenceHasSimile");
                    _yesAudio = InitializeAudio("Yes!");
                    _isASimileComparingMyselfAudio = InitializeAudio("IsASimileComparingMyself");
                    _toABirdAudio = InitializeAudio("ToABird");
                    _actuallyAudio = InitializeAudio("Actually");
                    _keepTryingAudio = InitializeAudio("KeepTrying");

                    // The three texts and the divider are all given _scrollGraphic as their second
                    // argument, and the scroll is only made visible in interaction 1.
                    _whichSentenceText = InitializeText("Which sentence is a simile?", _scrollGraphic);
                    _incorrectSimileText = InitializeText("I like to eat tacos.", _scrollGraphic);
                    _correctSimileText = InitializeText("I eat like a bird.", _scrollGraphic);
                    _dividerGraphic = InitializeGraphic("Divider", _scrollGraphic);
                    #endregion
                    break;
                case 1:
                    #region Interaction 2: Display Title
                    // Reveals the scroll and sizes the question text. The audio sequence plays its
                    // three clips in array order, and the sequence is handed to
                    // StateManager.WaitFor.
                    _scrollGraphic.Visible = true;
                    _whichSentenceText.Width = 450;
                    _whichSentenceText.FontSize = 32;
                    _whichSentenceText.Location = new Point(185, 75);
                    var audioSequence = InitializeAudioSequence(new[]{_justBecauseLikeOrAsAudio, _rememberAudio, _similesAreComparisonsAudio});

                    StateManager.WaitFor(AudioManager.Play(audioSequence));
                    #endregion
                    break;
                case 2:
                    #region Interaction 3: Display Default Sentences
                    // The divider at x 385 sits between the left sentence at x 90 and the right
                    // one at x 450. With width 275 the left text ends at 90 + 275 = 365, which is
                    // short of the divider.
                    _dividerGraphic.Location = new Point(385, 155);

                    _incorrectSimileText.Width = 275;
                    _incorrectSimileText.FontSize = 48;
                    // Both sentences get _defaultHighlightColor here, and nothing in the second
                    // question sets it again.
                    _incorrectSimileText.SetHighlightColor(_defaultHighlightColor);
                    _incorrectSimileText.Location = new Point(90, 225);
                    _correctSimileText.Width = 275;
                    _correctSimileText.FontSize = 48;
                    _correctSimileText.SetHighlightColor(_defaultHighlightColor);
                    _correctSimileText.Location = new Point(450, 225);

                    // Highlights the left, non-simile sentence while its recording plays.
                    // Interaction 3 moves the highlight to the right sentence.
                    _incorrectSimileText.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_leftFirstAudio));
                    #endregion
                    break;
                case 3:
                    #region Interaction 4: Highlight Right Sentence
                    _incorrectSimileText.Unhighlight();
                    _correctSimileText.Highlight();

                    StateManager.WaitFor(AudioManager.Play(_rightFirstAudio));
                    #endregion
                    break;
                case 4:
                    #region Interaction 5: Wait for Instruction Audio

                    // Clears the highlight left from interaction 3, so the instruction starts with
                    // neither sentence highlighted.
                    _correctSimileText.Unhighlight();
                    // Four handlers are attached, two on Started and two on Stopped. When the
                    // instruction clip starts, both sentences are highlighted together, and when
                    // it stops, both are cleared.
                    _whichSentenceHasSimileAudio.Started += delegate
                    {
                        _incorrectSimileText.Highlight();
                    };
                    _whichSentenceHasSimileAudio.Stopped += delegate
                    {
                        _incorrectSimileText.Unhighlight();
                    };
                    _whichSentenceHasSimileAudio.Started += delegate
                    {
                        _correctSimileText.Highlight();
                    };
                    _whichSentenceHasSimileAudio.Stopped += delegate
                    {
                        _correctSimileText.Unhighlight();
                    };

                    // This is the only clip in this state played through PlayInstruction rather
                    // than Play.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_whichSentenceHasSimileAudio));

                    #endregion
                    break;
                case 5:
                    #region Interaction 6: Event Listeners
                    // Presses go to SimileLikeInCorrectClicked or SimileLikeCorrectClicked. Both
                    // outcome states detach these same two handlers in their interaction 1.
                    _incorrectSimileText.Pressed += SimileLikeInCorrectClicked;
                    _correctSimileText.Pressed += SimileLikeCorrectClicked;
                    _incorrectSimileText.Enable();
                    _correctSimileText.Enable();
                    // The matching DisableUserInput(true) runs in the final interaction of each
                    // outcome state.
                    EnableUserInput(15000);
                    #endregion
                    break;
                default:
                    // Any interaction number above 5 lands here and asks the state manager to
                    // repeat the interaction instead of running a new step.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region WhichSentenceIsSimile1Correct

        /// <summary>
        /// Interaction 0 does nothing. The later cases give feedback, walk through the parts of the
        /// bird simile, and move to the second question.
        /// </summary>
        [State(WhichSentenceIsSimile1CorrectState)]
        public void WhichSentenceIsSimile1Correct()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    break;

                case 1:
                    #region Interaction 2: Remove Event Listeners, Play Correct Audio
                    // Detaching both handlers first keeps further presses from reaching the
                    // first-question callbacks while the explanation plays.
                    _incorrectSimileText.Pressed -= SimileLikeInCorrectClicked;
                    _correctSimileText.Pressed -= SimileLikeCorrectClicked;

                    // Plays the feedback sound, then the "Yes!" clip, then the bird sentence read
                    // again.
                    var audioSequence = InitializeAudioSequence(new[] { _correctSfxAudio, _yesAudio, _rightFirstAudio });

                    StateManager.WaitFor(AudioManager.Play(audioSequence));
                    #endregion
                    break;
                case 2:
                    #region Interaction 3: First Letter
                    _correctSimileText.Unhighlight();
                    _correctSimileText.HighlightSubstring(0, 1);
                    StateManager.WaitFor(AudioManager.Play(_isASimileComparingMyselfAudio));

                    #endregion
                    break;
                case 3:
                    #region Interaction 4: Remove Highlight from First Letter
                    _correctSimileText.Unhighlight();
                    #endregion
                    break;
                case 4:
                    #region Interaction 5: Highlight "Bird" And Play "to a Bird"
                    // Positions 13 to 16 hold b, i, r, d, so (13, 4) selects "bird" and leaves out
                    // the period at 17.
                    _correctSimileText.HighlightSubstring(13, 4);
                    StateManager.WaitFor(AudioManager.Play(_toABirdAudio));
                    #endregion
                    break;
                case 5:
                    #region Interaction 6: Remove Highlight From "Bird"
                    _correctSimileText.Unhighlight();
                    #endregion
                    break;
                case 6:
                    #region Interaction 7: Highlight "Like", Play audio
                    // (6, 4) covers positions 6 to 9, "like", the comparison word, while the like
                    // clip plays.
                    _correctSimileText.HighlightSubstring(6, 4);
                    StateManager.WaitFor(AudioManager.Play(_thisSimileUsesLikeAudio));
                    #endregion
                    break;
                case 7:
                    #region Interaction 8: Remove Highlight from "like"
                    _correctSimileText.Unhighlight();  
                    #endregion
                    break;
                case 8:
                    #region Interaction 9: End
                    // Closes the input opened by EnableUserInput(15000), then moves to the second
                    // question.
                    DisableUserInput(true);
                    StateManager.GoToState(WhichSentenceIsSimile2State);
                    #endregion

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region WhichSentenceIsSimile1InCorrect

        /// <summary>
        /// Mirrors the correct outcome, using the second incorrect sound and "Actually" in place of
        /// "Yes!". It adds one keep-trying step, so it ends at interaction 9 instead of 8.
        /// </summary>
        [State(WhichSentenceIsSimile1IncorrectState)]
        public void WhichSentenceIsSimile1Incorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    break;

                case 1:
                    #region Interaction 2: Remove Event Listeners, Play Incorrect Audio
                    _incorrectSimileText.Pressed -= SimileLikeInCorrectClicked;
                    _correctSimileText.Pressed -= SimileLikeCorrectClicked;

                    var audioSequence = InitializeAudioSequence(new[] { _incorrectSfx2Audio, _actuallyAudio, _rightFirstAudio });
                    StateManager.WaitFor(AudioManager.Play(audioSequence));
                    #endregion
                    break;
                case 2:
                    #region Interaction 3: Highlight First Letter
                    // This clears the incorrect sentence's highlight, while the correct state
                    // clears the bird sentence. Either way, the bird sentence then gets its "I"
                    // highlight.
                    _incorrectSimileText.Unhighlight();
                    _correctSimileText.HighlightSubstring(0, 1);
                    StateManager.WaitFor(AudioManager.Play(_isASimileComparingMyselfAudio));

                    #endregion
                    break;
                case 3:
                    #region Interaction 4: Remove Highlight from "I"
                    _correctSimileText.Unhighlight();
                    break;
                #endregion
                case 4:
                    #region Interaction 5: Highlight "bird" and play audio
                    // Uses the same offsets as the correct outcome because the bird sentence is
                    // unchanged: (13, 4) is "bird" and (6, 4) is "like".
                    _correctSimileText.HighlightSubstring(13, 4);
                    StateManager.WaitFor(AudioManager.Play(_toABirdAudio));
                break;
                #endregion
                case 5:
                    #region Interaction 6: Remove Highlight from "bird"
                    _correctSimileText.Unhighlight();
                    #endregion
                    break;
                case 6:
                    #region Interaction 7: Highlight the word "like" and play audio
                    _correctSimileText.HighlightSubstring(6, 4);
                    StateManager.WaitFor(AudioManager.Play(_thisSimileUsesLikeAudio));
                break;
                #endregion
                case 7:
                    #region Interaction 8: Remove Highlight from "like"
                    _correctSimileText.Unhighlight();
                    #endregion
                    break;
                case 8:
                    #region Interaction 9: Play Keep Trying Audio
                    // This step runs only on the incorrect path of the first question.
                    StateManager.WaitFor(AudioManager.Play(_keepTryingAudio));
                    #endregion
                    break;
                case 9:
                    #region Interaction 10: End
                    // Both outcomes of the first question lead to WhichSentenceIsSimile2State.
                    DisableUserInput(true);
                    StateManager.GoToState(WhichSentenceIsSimile2State);
                    #endregion

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region WhichSentenceIsSimile2

        /// <summary>
        /// Reuses the first question's text objects. Their width of 275, font size of 48 and
        /// highlight colour are not set again here, so they carry over.
        /// </summary>
        [State(WhichSentenceIsSimile2State)]
	    public void WhichSentenceIsSimile2()
        {
            switch(StateManager.Interaction)
	        {
                case 0:
                    #region Interaction 1: Initialize Audio and Set Text

                    _simileUsesWordAsAudio = InitializeAudio("SimileUsesWordAs");
                    _toAMouseAudio = InitializeAudio("toAMouse");
                    _leftSecondAudio = InitializeAudio("MouseWasQuiet");
                    _rightSecondAudio = InitializeAudio("QuietAsMouse");
                    _chooseSentenceThatIsSimileAudio = InitializeAudio("ChooseSentenceThatIsSimile");

                    // The simile goes into _correctSimileText and the literal sentence into
                    // _incorrectSimileText. The press handlers and the highlight offsets in the
                    // outcome states depend on this assignment.
                    _correctSimileText.SetText("Walking down the hall, I was quiet as a mouse.");
                    _incorrectSimileText.SetText("The mouse was quiet as it crept across the floor.");

                    #endregion
                    break;
                case 1:
                    #region Interaction 2: Display Left Sentence
                    // WaitFor receives the clip before the sentences are moved and highlighted,
                    // and the lines after it still run within this same call.
                    StateManager.WaitFor(AudioManager.Play(_leftSecondAudio));
    
                    // Both sentences move up to y 150 from the first question's y 225. The left
                    // one is now at x 100 and the right one at x 455.
                    _incorrectSimileText.Location = new Point(100, 150);
                    _correctSimileText.Location = new Point(455, 150);
                    _incorrectSimileText.Highlight();
                    #endregion
                    break;
                case 2:
                    #region Interaction 3: Display Right Sentence
                    _incorrectSimileText.Unhighlight();
                    _correctSimileText.Highlight();

                    StateManager.WaitFor(AudioManager.Play(_rightSecondAudio));
                    #endregion
                    break;
		        case 3:
                    #region Interaction 4: Wait for Instruction Audio

                    _correctSimileText.Unhighlight();
                    // These handlers go on the new instruction clip, so the ones attached to
                    // _whichSentenceHasSimileAudio are not involved. As before, both sentences
                    // highlight on Started and clear on Stopped.
                    _chooseSentenceThatIsSimileAudio.Started += delegate
                    {
                        _incorrectSimileText.Highlight();
                    };
                    _chooseSentenceThatIsSimileAudio.Stopped += delegate
                    {
                        _incorrectSimileText.Unhighlight();
                    };
                    _chooseSentenceThatIsSimileAudio.Started += delegate
                    {
                        _correctSimileText.Highlight();
                    };
                    _chooseSentenceThatIsSimileAudio.Stopped += delegate
                    {
                        _correctSimileText.Unhighlight();
                    };

                    StateManager.WaitFor(AudioManager.PlayInstruction(_chooseSentenceThatIsSimileAudio));

                    #endregion
                    break;
                case 4:
                    #region Interaction 5: Event Listeners
                    // Uses a second pair of callbacks, separate from the first question's. The
                    // outcome states below detach exactly this pair.
                    _incorrectSimileText.Pressed += Simile2LikeInCorrectClicked;
                    _correctSimileText.Pressed += Simile2LikeCorrectClicked;
                    _incorrectSimileText.Enable();
                    _correctSimileText.Enable();
                    EnableUserInput(15000);
                    #endregion
                    break;
                default:
                    // Any interaction number above 4 asks the state manager to repeat the
                    // interaction.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region WhichSentenceIsSimile2Correct

        [State(WhichSentenceIsSimile2CorrectState)]
        public void WhichSentenceIsSimile2Correct()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    break;

                case 1:
                    #region Interaction 2: Remove Event Listeners, Play Correct Audio
                    _incorrectSimileText.Pressed -= Simile2LikeInCorrectClicked;
                    _correctSimileText.Pressed -= Simile2LikeCorrectClicked;

                    // The last clip re-reads the simile sentence, the one placed on the right.
                    var audioSequence = InitializeAudioSequence(new[] { _correctSfxAudio, _yesAudio, _rightSecondAudio });

                    StateManager.WaitFor(AudioManager.Play(audioSequence));
                    #endregion
                    break;
                case 2:
                    #region Interaction 3: First Letter
                    _correctSimileText.Unhighlight();
                    _correctSimileText.HighlightSubstring(23, 1);
                    StateManager.WaitFor(AudioManager.Play(_isASimileComparingMyselfAudio));
                    #endregion
                    break;
                case 3:
                    #region Interaction 4: Remove Highlight from First Letter
                    _correctSimileText.Unhighlight();
                    #endregion
                    break;
                case 4:
                    #region Interaction 5: Highlight "Mouse" And Play "to a Mouse"
                    // (40, 5) covers positions 40 to 44, "mouse", and stops before the period at
                    // 45.
                    _correctSimileText.HighlightSubstring(40, 5);
                    StateManager.WaitFor(AudioManager.Play(_toAMouseAudio));
                    #endregion
                    break;
                case 5:
                    #region Interaction 6: Remove Highlight From "Mouse"
                    _correctSimileText.Unhighlight();
                    #endregion
                    break;
                case 6:
                    #region Interaction 7: Highlight "as", Play audio
                    // (35, 2) selects the standalone word "as" at 35 and 36, not the "as" inside
                    // "was" at 26 and 27.
                    _correctSimileText.HighlightSubstring(35, 2);
                    StateManager.WaitFor(AudioManager.Play(_simileUsesWordAsAudio));
                    #endregion
                    break;
                case 7:
                    #region Interaction 8: Remove Highlight from "As"
                    _correctSimileText.Unhighlight();
                    #endregion
                    break;
                case 8:
                    #region Interaction 9: End
                    DisableUserInput(true);
                    // After the second question the flow moves to EndState instead of another
                    // question.
                    StateManager.GoToState(EndState);
                    #endregion

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region WhichSentenceIsSimile2InCorrect

        /// <summary>
        /// Same nine interactions and offsets as the correct outcome, with the incorrect sound and
        /// "Actually" clip. Unlike the first question's incorrect path, it has no keep-trying step.
        /// </summary>
        [State(WhichSentenceIsSimile2IncorrectState)]
        public void WhichSentenceIsSimile2InCorrect()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    break;

                case 1:
                    #region Interaction 2: Remove Event Listeners, Play Incorrect Audio
                    _incorrectSimileText.Pressed -= Simile2LikeInCorrectClicked;
                    _correctSimileText.Pressed -= Simile2LikeCorrectClicked;

                    var audioSequence = InitializeAudioSequence(new[] { _incorrectSfx2Audio, _actuallyAudio, _rightSecondAudio });

                    StateManager.WaitFor(AudioManager.Play(audioSequence));
                    #endregion
                    break;
                case 2:
                    #region Interaction 3: First Letter
                    // Clears the incorrect sentence's highlight before marking "I" at (23, 1) in
                    // the simile sentence.
                    _incorrectSimileText.Unhighlight();
                    _correctSimileText.HighlightSubstring(23, 1);
                    StateManager.WaitFor(AudioManager.Play(_isASimileComparingMyselfAudio));
                    #endregion
                    break;
                case 3:
                    #region Interaction 4: Remove Highlight from First Letter
                    _correctSimileText.Unhighlight();
                    #endregion
                    break;
                case 4:
                    #region Interaction 5: Highlight "Mouse" And Play "to a Mouse"
                    _correctSimileText.HighlightSubstring(40, 5);
                    StateManager.WaitFor(AudioManager.Play(_toAMouseAudio));
                    #endregion
                    break;
                case 5:
                    #region Interaction 6: Remove Highlight From "Mouse"
                    _correctSimileText.Unhighlight();
                    #endregion
                    break;
                case 6:
                    #region Interaction 7: Highlight "As", Play audio
                    _correctSimileText.HighlightSubstring(35, 2);
                    StateManager.WaitFor(AudioManager.Play(_simileUsesWordAsAudio));
                    #endregion
                    break;
                case 7:
                    #region Interaction 8: Remove Highlight from "As"
                    _correctSimileText.Unhighlight();
                    #endregion
                    break;
                case 8:
                    #region Interaction 9: End
                    // Closes input and ends at EndState, the same as the correct path.
                    DisableUserInput(true);
                    StateManager.GoToState(EndState);
                    #endregion

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #endregion
    }
}
