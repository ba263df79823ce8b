/*
 * Runs a two-question metaphor quiz as a chain of state methods, each switching on
 * StateManager.Interaction to do one step per interaction. Question 1 and its two feedback states
 * share audio and text fields, and question 2 reuses those same text objects and the prompt clip
 * rather than creating new ones, so question 1's step 0 must run first. Each narration step
 * attaches Started/Stopped handlers that highlight text while a clip plays, then passes the
 * playback to StateManager.WaitFor. Both feedback states of question 1 go to
 * WhichSentenceIsMetaphor2State, and both of question 2 go to EndState.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FigurativelySpeaking
{
	public partial class FigurativelySpeaking : Activity
	{
		/// <summary>
		/// Question 1: loads assets in step 0, lays out the scroll in step 1, reads each sentence
		/// with a highlight in steps 2 and 3, prompts in step 4, and in step 5 makes both sentences
		/// pressable.
		/// </summary>
		[State(WhichSentenceIsMetaphor1State)]
		public void WhichSentenceIsMetaphor1()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_scrollGraphic.Visible = true;
					// These audio fields outlive this state: _leftFirstAudio is replayed in both
					// question 1 feedback states, and _whichSentenceIsMetaphorAudio is chained
					// again in question 2.
					_sayingIsDoesntMeanMetaphorAudio = InitializeAudio("SayingSomethingIsDoesntMeanMetaphor", audioType: AudioType.Effect);
					_rememberAudio = InitializeAudio("Remember", audioType: AudioType.Effect);
					_metaphorsAreComparisonsAudio = InitializeAudio("MetaphorsAreComparisons", audioType: AudioType.Effect);
					_leftFirstAudio = InitializeAudio("MyDogIsTornado", audioType: AudioType.Effect);
					_rightFirstAudio = InitializeAudio("MyDogNamedPeanut", audioType: AudioType.Effect);
					_whichSentenceIsMetaphorAudio = InitializeAudio("WhichSentenceMetaphor", audioType: AudioType.Effect);

					// The texts are created as children of _scrollGraphic; question 2 later
					// changes their strings with SetText instead of creating new ones.
					_whichSentenceText = InitializeText("Which sentence is a metaphor?", _scrollGraphic);
					_correctMetaphorText = InitializeText("My dog is a tornado.", _scrollGraphic);
					_incorrectMetaphorText = InitializeText("My dog is named Peanut.", _scrollGraphic);

					// Created here but positioned in step 2.
					_dividerGraphic = InitializeGraphic("Divider", _scrollGraphic, false, true);
					break;

				case 1:
					_scrollGraphic.Visible = true;
					_scrollGraphic.Location = new Point(0, 0);
					_whichSentenceText.Width = 700;
					_whichSentenceText.FontSize = 32;
					_whichSentenceText.Location = new Point(165, 75);

					var sentenceAndRememberAudioChainSequence = InitializeAudioSequence(new[]
					{ _sayingIsDoesntMeanMetaphorAudio, _rememberAudio, _metaphorsAreComparisonsAudio });
					StateManager.WaitFor(AudioManager.Play(sentenceAndRememberAudioChainSequence));
					break;

				case 2:
					// The divider sits at x 390, with the left choice at x 115 (width 235) and the
					// right choice at x 475 (width 225), both at y 200.
					_dividerGraphic.Location = new Point(390, 170);
					_correctMetaphorText.Width = 235;
					_correctMetaphorText.FontSize = 45;
					_correctMetaphorText.SetHighlightColor(_defaultHighlightColor);
					_correctMetaphorText.Location = new Point(115, 200);
					_incorrectMetaphorText.Width = 225;
					_incorrectMetaphorText.FontSize = 45;
					_incorrectMetaphorText.SetHighlightColor(_defaultHighlightColor);
					_incorrectMetaphorText.Location = new Point(475, 200);

					// The whole sentence is highlighted for as long as its clip plays. These
					// handlers stay attached after this step, so any later Started of this clip,
					// such as its replay in the feedback sequences, highlights the sentence again.
					_leftFirstAudio.Started += (sender, args) => HighlightableHelperMethods.Highlight(_correctMetaphorText);
					_leftFirstAudio.Stopped += (sender, args) => HighlightableHelperMethods.Unhighlight(_correctMetaphorText);
					StateManager.WaitFor(AudioManager.Play(_leftFirstAudio));
					break;

				case 3:
					_rightFirstAudio.Started += (sender, args) => HighlightableHelperMethods.Highlight(_incorrectMetaphorText);
					_rightFirstAudio.Stopped += (sender, args) => HighlightableHelperMethods.Unhighlight(_incorrectMetaphorText);
					StateManager.WaitFor(AudioManager.Play(_rightFirstAudio));
					break;

				case 4:
					StateManager.WaitFor(AudioManager.PlayInstruction(_whichSentenceIsMetaphorAudio));
					break;

				case 5:
					// Both sentences are highlighted and enabled at once; the Pressed handlers
					// added here are removed in step 1 of whichever question 1 feedback state
					// runs.
					HighlightableHelperMethods.Highlight(_incorrectMetaphorText);
					HighlightableHelperMethods.Highlight(_correctMetaphorText);
					_correctMetaphorText.Pressed += MetaphorLikeCorrectClicked;
					_incorrectMetaphorText.Pressed += MetaphorLikeInCorrectClicked;
					_correctMetaphorText.Enable();
					_incorrectMetaphorText.Enable();

					EnableUserInput(15000);
					break;

				default:
					// Any interaction past the last case repeats the current one, which keeps the
					// state parked after its final step.
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Feedback for a right answer to question 1: confirms, replays the metaphor, then
		/// highlights its two compared parts in turn.
		/// </summary>
		[State(WhichSentenceIsMetaphor1CorrectState)]
		public void WhichSentenceIsMetaphor1Correct()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Input is disabled in step 0, before any feedback plays, and the handlers are
					// removed one step later.
					DisableUserInput();
					_rightAudio = InitializeAudio("Right!", audioType: AudioType.Effect);
					_isMetaphorComparingDogAudio = InitializeAudio("IsMetaphorComparingDog", audioType: AudioType.Effect);
					_toATornadoAudio = InitializeAudio("ToATornado", audioType: AudioType.Effect);

					break;

				case 1:
					// Removes the same method groups added in question 1 step 5. This is needed
					// because question 2 reuses these text objects; left attached, a press in
					// question 2 would also run the question 1 handlers.
					_correctMetaphorText.Pressed -= MetaphorLikeCorrectClicked;
					_incorrectMetaphorText.Pressed -= MetaphorLikeInCorrectClicked;
					HighlightableHelperMethods.Unhighlight(_correctMetaphorText);
					HighlightableHelperMethods.Unhighlight(_incorrectMetaphorText);

					// _correctSfxAudio is set outside this method. The sequence ends with the left
					// sentence clip, whose handlers from question 1 step 2 highlight the sentence
					// again.
					var rightAndDogAudioChainSequence = InitializeAudioSequence(new[] { _correctSfxAudio, _rightAudio, _leftFirstAudio });
					StateManager.WaitFor(AudioManager.Play(rightAndDogAudioChainSequence));
					break;

				case 2:
					// Read as start index and length, (3, 3) picks "dog" in "My dog is a
					// tornado.": "M"=0, "y"=1, space=2, so "dog" spans 3 to 5.
					_isMetaphorComparingDogAudio.Started += (sender, args) => _correctMetaphorText.HighlightSubstring(3, 3);

					_isMetaphorComparingDogAudio.Stopped +=
						(sender, args) => HighlightableHelperMethods.Unhighlight(_correctMetaphorText);

					StateManager.WaitFor(AudioManager.Play(_isMetaphorComparingDogAudio));
					break;

				case 3:
					// (12, 7) picks "tornado": it starts after "My dog is a " (12 characters) and
					// is 7 letters long.
					_toATornadoAudio.Started += (sender, args) => _correctMetaphorText.HighlightSubstring(12, 7);

					_toATornadoAudio.Stopped +=
						(sender, args) => HighlightableHelperMethods.Unhighlight(_correctMetaphorText);

					StateManager.WaitFor(AudioManager.Play(_toATornadoAudio));
					break;

				case 4:
					// Question 1's right-answer path leads straight to question 2 with no retry.
					StateManager.GoToState(WhichSentenceIsMetaphor2State);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Feedback for a wrong answer to question 1: same explanation as the right-answer path,
		/// with a different opening sound and an extra "KeepTrying" step before moving on.
		/// </summary>
		[State(WhichSentenceIsMetaphor1IncorrectState)]
		public void WhichSentenceIsMetaphor1Incorrect()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_actuallyAudio = InitializeAudio("Actually", audioType: AudioType.Effect);
					_isMetaphorComparingDogAudio = InitializeAudio("IsMetaphorComparingDog", audioType: AudioType.Effect);
					_toATornadoAudio = InitializeAudio("ToATornado", audioType: AudioType.Effect);
					_keepTryingAudio = InitializeAudio("KeepTrying", audioType: AudioType.Effect);
					_isMetaphorComparingDogAudio = InitializeAudio("IsMetaphorComparingDog", audioType: AudioType.Effect);

					break;

				case 1:
					_correctMetaphorText.Pressed -= MetaphorLikeCorrectClicked;
					_incorrectMetaphorText.Pressed -= MetaphorLikeInCorrectClicked;
					HighlightableHelperMethods.Unhighlight(_correctMetaphorText);
					HighlightableHelperMethods.Unhighlight(_incorrectMetaphorText);

					// Plays the wrong-answer sound and "Actually", then the correct sentence,
					// which is highlighted again through the handlers from question 1 step 2.
					var actuallyAndDogAudioChainSequence =
						InitializeAudioSequence(new[] {_incorrectSfx2Audio, _actuallyAudio, _leftFirstAudio});

					StateManager.WaitFor(AudioManager.Play(actuallyAndDogAudioChainSequence));
					break;

				case 2:
					// Same highlight offsets as the right-answer path: "dog" here and "tornado" in
					// step 3.
					_isMetaphorComparingDogAudio.Started += (sender, args) => _correctMetaphorText.HighlightSubstring(3, 3);

					_isMetaphorComparingDogAudio.Stopped +=
						(sender, args) => HighlightableHelperMethods.Unhighlight(_correctMetaphorText);

					StateManager.WaitFor(AudioManager.Play(_isMetaphorComparingDogAudio));
					break;

				case 3:
					_toATornadoAudio.Started += (sender, args) => _correctMetaphorText.HighlightSubstring(12, 7);

					_toATornadoAudio.Stopped +=
						(sender, args) => HighlightableHelperMethods.Unhighlight(_correctMetaphorText);

					StateManager.WaitFor(AudioManager.Play(_toATornadoAudio));
					break;

				case 4:
					// This extra step is why the switch to question 2 falls in case 5 here rather
					// than case 4.
					StateManager.WaitFor(AudioManager.Play(_keepTryingAudio));
					break;

				case 5:
					StateManager.GoToState(WhichSentenceIsMetaphor2State);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Question 2 reuses question 1's text objects and layout: only the strings and y position
		/// change, then each sentence is read and the prompt is replayed before answering.
		/// </summary>
		[State(WhichSentenceIsMetaphor2State)]
		public void WhichSentenceIsMetaphor2()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_leftSecondAudio = InitializeAudio("BrianWasLightingRunning", audioType: AudioType.Effect);
					_rightSecondAudio = InitializeAudio("TheLightingWasBright", audioType: AudioType.Effect);
					_tolightingAudio = InitializeAudio("Tolighting", audioType: AudioType.Effect);
					_isMetaphorComparingBrian = InitializeAudio("IsMetaphorComparingBrian", audioType: AudioType.Effect);

					// Width and font size set in question 1 step 2 still apply; the y position
					// moves from 200 to 175 for both sentences.
					_correctMetaphorText.SetText("Brian was lightning running down the field.");
					_incorrectMetaphorText.SetText("The lightning was bright as it lit up the field.");
					_correctMetaphorText.Location = new Point(115, 175);
					_incorrectMetaphorText.Location = new Point(475, 175);
					break;

				case 1:
					// These handlers go on new clips, so the highlight follows only the question 2
					// sentences.
					_leftSecondAudio.Started += (sender, args) => HighlightableHelperMethods.Highlight(_correctMetaphorText);
					_leftSecondAudio.Stopped += (sender, args) => HighlightableHelperMethods.Unhighlight(_correctMetaphorText);

					StateManager.WaitFor(AudioManager.Play(_leftSecondAudio));
					break;

				case 2:
					_rightSecondAudio.Started += (sender, args) => HighlightableHelperMethods.Highlight(_incorrectMetaphorText);
					_rightSecondAudio.Stopped += (sender, args) => HighlightableHelperMethods.Unhighlight(_incorrectMetaphorText);

					// The prompt clip loaded in question 1 is chained after the right sentence
					// here, instead of having a step of its own.
					var rightAndWhichMetaphorAudioChainSequence =
						InitializeAudioSequence(new[] {_rightSecondAudio, _whichSentenceIsMetaphorAudio});

					StateManager.WaitFor(AudioManager.Play(rightAndWhichMetaphorAudioChainSequence));
					break;

				case 3:
					HighlightableHelperMethods.Highlight(_correctMetaphorText);
					HighlightableHelperMethods.Highlight(_incorrectMetaphorText);

					// These are separate handler methods from question 1's, and they are removed
					// in step 1 of the question 2 feedback states.
					_correctMetaphorText.Pressed += Metaphor2LikeCorrectClicked;
					_incorrectMetaphorText.Pressed += Metaphor2LikeInCorrectClicked;
					_correctMetaphorText.Enable();
					_incorrectMetaphorText.Enable();

					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Feedback for a right answer to question 2: confirms, replays the metaphor, highlights
		/// its compared parts and ends the activity.
		/// </summary>
		[State(WhichSentenceIsMetaphor2CorrectState)]
		public void WhichSentenceIsMetaphor2Correct()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_yesAudio = InitializeAudio("Yes!", audioType: AudioType.Effect);

					break;

				case 1:
					_correctMetaphorText.Pressed -= Metaphor2LikeCorrectClicked;
					_incorrectMetaphorText.Pressed -= Metaphor2LikeInCorrectClicked;
					HighlightableHelperMethods.Unhighlight(_correctMetaphorText);
					HighlightableHelperMethods.Unhighlight(_incorrectMetaphorText);

					var yesAndBrianAudioChainSequence = InitializeAudioSequence(new[] { _correctSfxAudio, _yesAudio, _leftSecondAudio });
					StateManager.WaitFor(AudioManager.Play(yesAndBrianAudioChainSequence));
					break;

				case 2:
					// (0, 5) picks "Brian" at the start of "Brian was lightning running down the
					// field."
					_isMetaphorComparingBrian.Started += (sender, args) => _correctMetaphorText.HighlightSubstring(0, 5);
					_isMetaphorComparingBrian.Stopped +=
						(sender, args) => HighlightableHelperMethods.Unhighlight(_correctMetaphorText);

					StateManager.WaitFor(AudioManager.Play(_isMetaphorComparingBrian));
					break;

				case 3:
					// (10, 9) picks "lightning": it starts after "Brian was " (10 characters) and
					// is 9 letters long.
					_tolightingAudio.Started += (sender, args) => _correctMetaphorText.HighlightSubstring(10, 9);
					_tolightingAudio.Stopped +=
						(sender, args) => HighlightableHelperMethods.Unhighlight(_correctMetaphorText);

					StateManager.WaitFor(AudioManager.Play(_tolightingAudio));
					break;

				case 4:
					// Both question 2 outcomes end at EndState, so neither answer leads to a
					// retry.
					StateManager.GoToState(EndState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Feedback for a wrong answer to question 2: the same explanation steps as the
		/// right-answer path, with no "KeepTrying" step before EndState.
		/// </summary>
		[State(WhichSentenceIsMetaphor2IncorrectState)]
		public void WhichSentenceIsMetaphor2Incorrect()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_actuallyAudio = InitializeAudio("Actually", audioType: AudioType.Effect);
					break;

				case 1:
					_correctMetaphorText.Pressed -= Metaphor2LikeCorrectClicked;
					_incorrectMetaphorText.Pressed -= Metaphor2LikeInCorrectClicked;
					HighlightableHelperMethods.Unhighlight(_correctMetaphorText);
					HighlightableHelperMethods.Unhighlight(_incorrectMetaphorText);

					// The sequence ends with the correct question 2 sentence, which is highlighted
					// through the handlers attached in question 2 step 1.
					var actuallyAndDogAudioChainSequence =
						InitializeAudioSequence(new[] {_incorrectSfx2Audio, _actuallyAudio, _leftSecondAudio});

					StateManager.WaitFor(AudioManager.Play(actuallyAndDogAudioChainSequence));
					break;

				case 2:
					_isMetaphorComparingBrian.Started += (sender, args) => _correctMetaphorText.HighlightSubstring(0, 5);
					_isMetaphorComparingBrian.Stopped +=
						(sender, args) => HighlightableHelperMethods.Unhighlight(_correctMetaphorText);

					StateManager.WaitFor(AudioManager.Play(_isMetaphorComparingBrian));
					break;

				case 3:
					_tolightingAudio.Started += (sender, args) => _correctMetaphorText.HighlightSubstring(10, 9);
					_tolightingAudio.Stopped +=
						(sender, args) => HighlightableHelperMethods.Unhighlight(_correctMetaphorText);

					StateManager.WaitFor(AudioManager.Play(_tolightingAudio));
					break;

				case 4:
					StateManager.GoToState(EndState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
	}
}
