/*
 * Handles the learner's input for a simile and metaphor activity: dragging words into blanks,
 * picking pictures from a two-sided choice grid, selecting the figurative sentence in a passage,
 * and answering quiz bullets. _startPoint selects the content: values up to SimileSentenceMeaning
 * use the simile set, and values from MetaphorIdentify to MetaphorImage use the metaphor set. A
 * value outside both ranges falls through most branches without effect. Pickup handlers store the
 * dragged item and its start location, and the matching drop handlers then read those fields, so a
 * pickup must come before its drop. Results advance the activity through StateManager.GoToState,
 * and the check button is rebound to whichever grading handler the current step needs.
 */
using System;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Geometry;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FigurativelySpeaking
{
	public partial class FigurativelySpeaking : Activity
	{
		#region FIRST STAGE

		/// <summary>
		/// Runs when a drag begins and records the sprite and its position so the drop handlers can
		/// snap it back later.
		/// </summary>
		void OnItemPickedUp (object sender, PressEventArgs e)
		{
			// The cast throws InvalidCastException if the sender is not an ISprite, so this
			// handler may only be attached to sprite pickers.
			_currentWordSprite = (ISprite)sender;
			_currentWordlocation = _currentWordSprite.Location;

			// Plays the spoken phrase for the picked option and returns on the first match. The
			// same option slot speaks a different phrase in the simile and metaphor sets, and a
			// sprite that matches no option plays nothing.
			if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
				if (_currentWordSprite == _dragOptionOneText) {
					AudioManager.Play (_areFlatAudio, false);
					return;
				}
				if (_currentWordSprite == _dragOptionTwoText) {
					AudioManager.Play (_keepYouCoolAudio, false);
					return;
				}
				if (_currentWordSprite == _dragOptionThreeText) {
					AudioManager.Play (_showYourReflectionAudio, false);
					return;
				}
				if (_currentWordSprite == _dragOptionFourText) {
					AudioManager.Play (_areFluffyAudio, false);
					return;
				}
				if (_currentWordSprite == _dragOptionFiveText) {
					AudioManager.Play (_areSmoothAudio, false);
					return;
				}
			} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {

				if (_currentWordSprite == _dragOptionOneText) {
					AudioManager.Play (_keepYouCoolAudio, false);	
					return;
				}
				if (_currentWordSprite == _dragOptionTwoText) {
					AudioManager.Play (_makePeopleLaughAudio, false);	
					return;
				}
				if (_currentWordSprite == _dragOptionThreeText) {
					AudioManager.Play (_showYourReflectionAudio, false);
					return;
				}
				if (_currentWordSprite == _dragOptionFourText) {
					AudioManager.Play (_doTricksAudio, false);	
					return;
				}
				if (_currentWordSprite == _dragOptionFiveText) {
					AudioManager.Play (_areSillyAudio, false);
					return;
				}
			}
		}

		/// <summary>
		/// Drop handler for the fill-in-the-blank words. _slotsFull tracks which of the three
		/// blanks already hold a word.
		/// </summary>
		void DropCorrectWord (object sender, PressEventArgs e)
		{
			//collission detection
			if (!_slotsFull [0] || !_slotsFull [1] || !_slotsFull [2]) {

				// Blanks are tested in order 1, 2, 3, and the first empty one under the word is
				// filled. For example, with blank 1 full and the word overlapping blanks 1 and 2,
				// slot 2 is filled.
				if (_currentWordSprite.IsCollidingWith (_recBlankText1Sprite) && !_slotsFull [0]) {
					FillInWord (1); 
				} else if (_currentWordSprite.IsCollidingWith (_recBlankText2Sprite) && !_slotsFull [1]) {
					FillInWord (2); 
				} else if (_currentWordSprite.IsCollidingWith (_recBlankText3Sprite) && !_slotsFull [2]) {
					FillInWord (3); 
				} else {
					// The word was dropped outside every empty blank, so it returns to where it
					// was picked up.
					_currentWordSprite.Location = _currentWordlocation;
				}
			} else {
				// Reached only when all three blanks were already full as this drop arrived. The
				// stage is then torn down and input is locked before the next audio state.
				_backgroundGraphic.Dispose();
				// The two options disposed here are the ones DropIncorrectWord treats as wrong in
				// each mode, so they are the only options not already placed in a blank.
				if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					_dragOptionOneText.Dispose();
					_dragOptionThreeText.Dispose();
				} else {
					_dragOptionTwoText.Dispose();
					_dragOptionFourText.Dispose();
				}
				_dragDropText.Dispose ();
				DisableUserInput (true);

				if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
					StateManager.GoToState (LikeMirrorPlayAudioState);
				} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					StateManager.GoToState (LikeClownPlayAudioState);
				}
			}
		}

		/// <summary>
		/// Drop handler for the wrong options. Dropping one onto the banner counts as a mistake,
		/// and dropping it anywhere else just returns it without a sound.
		/// </summary>
		void DropIncorrectWord (object sender, PressEventArgs e)
		{
			//collission detection
			if (_currentWordSprite.IsCollidingWith (_bannerGraphic)) {

				AudioManager.Play (_incorrectSfx2Audio, false);

				// The word is always moved back and grayed on a banner hit, but it is disabled
				// only if it is one of the two wrong options for the current mode.
				_currentWordSprite.Location = _currentWordlocation;
				_currentWordSprite.SetColor (Colors.Gray);

				// Simile mode treats options Two and Four as wrong, and metaphor mode treats
				// options One and Three as wrong. These match the pairs disposed in
				// DropCorrectWord.
				if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
					if (_currentWordSprite == _dragOptionTwoText) {
						_dragOptionTwoText.Disable ();
					} else if (_currentWordSprite == _dragOptionFourText) {
						_dragOptionFourText.Disable ();

					}
				} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					if (_currentWordSprite == _dragOptionOneText) {
						_dragOptionOneText.Disable ();
					} else if (_currentWordSprite == _dragOptionThreeText) {
						_dragOptionThreeText.Disable ();
					}
				}
			} else {
				_currentWordSprite.Location = _currentWordlocation;
			}
		}

		#endregion

		#region SIMILE METAPHOR STAGE

		/// <summary>
		/// Picking up a word in the final stage reads the phrase aloud through ReadPhraseState, so
		/// the state change happens at pickup and not at drop.
		/// </summary>
		void OnItemPickedUpFinal (object sender, PressEventArgs e)
		{
			// This stage stores the word as IText in _currentWordText, but _currentWordlocation is
			// shared with the first stage.
			_currentWordText = (IText)sender;
			_currentWordlocation = _currentWordText.Location;

			StateManager.GoToState (ReadPhraseState);
		}

		/// <summary>
		/// A drop on the drag area builds the finished sentence by concatenation. For example, a
		/// word reading "purrs" gives "The car purrs.".
		/// </summary>
		void DropCorrectWordFinal (object sender, PressEventArgs e)
		{
			//collission detection
			if (_currentWordText.IsCollidingWith (_recDragAreaSprite)) {
				_dragDropText.SetText ("The car " + _currentWordText.GetText () + ".");

				// The word is hidden, and then its location and highlight are reset, so it sits in
				// its start position in an unhighlighted state.
				_currentWordText.Visible = false;

				_currentWordText.Location = _currentWordlocation;
				_currentWordText.Unhighlight ();

				// Uses the ordering of the state values: any state before MetaphorDragAndDropState
				// counts as the simile part of the stage.
				if (StateManager.State < MetaphorDragAndDropState) {
					StateManager.GoToState (SimileDragAndDropCorrectState);
				} else {
					StateManager.GoToState (MetaphorDragAndDropCorrectState);
				}

			} else {
				// A drop that misses the drag area returns the word and clears its highlight
				// without any state change.
				_currentWordText.Location = _currentWordlocation;
				_currentWordText.Unhighlight ();
			}
		}

		/// <summary>
		/// A wrong word sends the activity to the incorrect state wherever it is dropped, choosing
		/// simile or metaphor with the same state-order test.
		/// </summary>
		void DropIncorrectWordFinal (object sender, PressEventArgs e)
		{
			if (StateManager.State < MetaphorDragAndDropState) {
				StateManager.GoToState (SimileDragAndDropIncorrectState);
			} else {
				StateManager.GoToState (MetaphorDragAndDropIncorrectState);
			}
		}

		#endregion

		#region CHOICE GRID
	
		/// <summary>
		/// Click handler for the six choice tiles, three on the left and three on the right. Each
		/// click changes only the side it belongs to.
		/// </summary>
		void BannerChoiceclicked (object sender, PressEventArgs e)
		{
			IGraphic tempGraphic = (IGraphic)sender;

			AudioManager.Play (_clickSfxAudio, false);

			// stored for test grading
			if (tempGraphic == _leftChoice1Graphic || tempGraphic == _leftChoice2Graphic || tempGraphic == _leftChoice3Graphic) {
				_leftTestGraphic = tempGraphic;
			} else if (tempGraphic == _rightChoice1Graphic || tempGraphic == _rightChoice2Graphic || tempGraphic == _rightChoice3Graphic) {
				_rightTestGraphic = tempGraphic;
			}

			// Highlights only the clicked tile in its column and shows the one matching picture
			// out of three. The picture set is pond scenes for the simile and classroom scenes for
			// the metaphor.
			if (tempGraphic == _leftChoice1Graphic) {
				_currentLeftGraphic = _leftChoice1Graphic;

				_leftChoice1Graphic.Highlight ();
				_leftChoice2Graphic.Unhighlight ();
				_leftChoice3Graphic.Unhighlight ();

				if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
					_pondWavyGraphic.Visible = true;
					_pondIcyGraphic.Visible = false;
					_pondMirrorGraphic.Visible = false;
				} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					_classAttentionGraphic.Visible = true;
					_classWritingGraphic.Visible = false;
					_classLaughingGraphic.Visible = false;
				}
			} else if (tempGraphic == _leftChoice2Graphic) {
				_currentLeftGraphic = _leftChoice2Graphic;

				_leftChoice1Graphic.Unhighlight ();
				_leftChoice2Graphic.Highlight ();
				_leftChoice3Graphic.Unhighlight ();

				if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
					_pondWavyGraphic.Visible = false;
					_pondIcyGraphic.Visible = true;
					_pondMirrorGraphic.Visible = false;
				} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					_classAttentionGraphic.Visible = false;
					_classWritingGraphic.Visible = true;
					_classLaughingGraphic.Visible = false;
				}
			} else if (tempGraphic == _leftChoice3Graphic) {
				_currentLeftGraphic = _leftChoice3Graphic;

				_leftChoice1Graphic.Unhighlight ();
				_leftChoice2Graphic.Unhighlight ();
				_leftChoice3Graphic.Highlight ();

				if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
					_pondWavyGraphic.Visible = false;
					_pondIcyGraphic.Visible = false;
					_pondMirrorGraphic.Visible = true;
				} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					_classAttentionGraphic.Visible = false;
					_classWritingGraphic.Visible = false;
					_classLaughingGraphic.Visible = true;
				}
			}

			// Applies the same one-of-three rule to the right column, using sky scenes for the
			// simile and Paula scenes for the metaphor.
			if (tempGraphic == _rightChoice1Graphic) {
				_currentRightGraphic = _rightChoice1Graphic;

				_rightChoice1Graphic.Highlight ();
				_rightChoice2Graphic.Unhighlight ();
				_rightChoice3Graphic.Unhighlight ();

				if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
					_skySunnyGraphic.Visible = true;
					_skyWindyGraphic.Visible = false;
					_skyRainGraphic.Visible = false;
				} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					_paulaReadingGraphic.Visible = true;
					_paulaReportGraphic.Visible = false;
					_paulaSillyGraphic.Visible = false;
				}
			} else if (tempGraphic == _rightChoice2Graphic) {
				_currentRightGraphic = _rightChoice2Graphic;

				_rightChoice1Graphic.Unhighlight ();
				_rightChoice2Graphic.Highlight ();
				_rightChoice3Graphic.Unhighlight ();

				if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
					_skySunnyGraphic.Visible = false;
					_skyWindyGraphic.Visible = true;
					_skyRainGraphic.Visible = false;
				} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					_paulaReadingGraphic.Visible = false;
					_paulaReportGraphic.Visible = true;
					_paulaSillyGraphic.Visible = false;
				}
			} else if (tempGraphic == _rightChoice3Graphic) {
				_currentRightGraphic = _rightChoice3Graphic;

				_rightChoice1Graphic.Unhighlight ();
				_rightChoice2Graphic.Unhighlight ();
				_rightChoice3Graphic.Highlight ();

				if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
					_skySunnyGraphic.Visible = false;
					_skyWindyGraphic.Visible = false;
					_skyRainGraphic.Visible = true;
				} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					_paulaReadingGraphic.Visible = false;
					_paulaReportGraphic.Visible = false;
					_paulaSillyGraphic.Visible = true;
				}
			}

			// The check button becomes active only after both sides have a selection. Removing the
			// handler before adding it keeps repeated clicks from subscribing CheckButtonPressed
			// more than once, because removing an absent handler does nothing.
			if (_currentLeftGraphic != null && _currentRightGraphic != null) {
				_checkButtonGraphic.Highlight();
				_checkButtonGraphic.Pressed -= CheckButtonPressed;
				_checkButtonGraphic.Pressed += new EventHandler<PressEventArgs>(CheckButtonPressed);
				_checkButtonGraphic.Enable ();
			}
		}

		/// <summary>
		/// Grades each side on its own, so a correct side stays locked while only the wrong side is
		/// retried.
		/// </summary>
		void CheckButtonPressed (object sender, PressEventArgs e)
		{
			// The third tile is the correct left answer in both modes. When it is picked, the
			// other two tiles are grayed and all three are disabled.
			if (_leftTestGraphic == _leftChoice3Graphic) {
				_leftChoice1Graphic.Gray ();
				_leftChoice1Graphic.Disable ();

				_leftChoice2Graphic.Gray ();
				_leftChoice2Graphic.Disable ();

				_leftChoice3Graphic.Disable ();

				_leftCorrect = true;
			} else {
				// A wrong left pick grays and disables only that tile, leaving the other tiles
				// available for the next try.
				_leftTestGraphic.Gray ();
				_leftTestGraphic.Disable ();
			}

			// The correct right tile depends on the mode: tile 1 for the simile and tile 3 for the
			// metaphor. The tile that is not grayed is the correct one, and all three tiles are
			// disabled.
			if ((_rightTestGraphic == _rightChoice1Graphic && _startPoint <= (int)StartingPoint.SimileSentenceMeaning) || (_rightTestGraphic == _rightChoice3Graphic && _startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage)) {
				if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
					_rightChoice3Graphic.Gray ();
				} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					_rightChoice1Graphic.Gray ();
				}
				_rightChoice1Graphic.Disable ();

				_rightChoice2Graphic.Gray ();
				_rightChoice2Graphic.Disable ();

				_rightChoice3Graphic.Disable ();

				_rightCorrect = true;
			} else {
				_rightTestGraphic.Gray ();
				_rightTestGraphic.Disable ();
			}

			// _leftCorrect and _rightCorrect stay true once set, so a later check needs only the
			// side that is still wrong to be corrected before the picture-done state.
			if (_leftCorrect && _rightCorrect) {
				if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning) {
					StateManager.GoToState (DoneCreateSimilePictureState);	
				} else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage) {
					StateManager.GoToState (DoneCreateMetaphorPictureState);
				}
			} else {
				AudioManager.Play (_incorrectSfx2Audio, false);
			} 
		}

		#endregion

		#region SIMILE METAPHOR PASSAGES

		#region SIMILE

		/// <summary>
		/// The handlers below map a click on the correct or incorrect sentence to its state. The
		/// simile versions also highlight the clicked sentence, and the metaphor versions only
		/// change state.
		/// </summary>
		void SimileLikeCorrectClicked (object sender, PressEventArgs e)
		{
			_correctSimileText.Highlight ();
			StateManager.GoToState (WhichSentenceIsSimile1CorrectState);
		}

		void SimileLikeInCorrectClicked (object sender, PressEventArgs e)
		{
			_incorrectSimileText.Highlight ();
			StateManager.GoToState (WhichSentenceIsSimile1IncorrectState);
		}

		void MetaphorLikeCorrectClicked (object sender, PressEventArgs e)
		{
			StateManager.GoToState (WhichSentenceIsMetaphor1CorrectState);
		}

		void MetaphorLikeInCorrectClicked (object sender, PressEventArgs e)
		{
			StateManager.GoToState (WhichSentenceIsMetaphor1IncorrectState);
		}

		void Simile2LikeCorrectClicked (object sender, PressEventArgs e)
		{
			_correctSimileText.Highlight ();

			StateManager.GoToState (WhichSentenceIsSimile2CorrectState);
		}

		void Simile2LikeInCorrectClicked (object sender, PressEventArgs e)
		{
			_incorrectSimileText.Highlight ();

			StateManager.GoToState (WhichSentenceIsSimile2IncorrectState);
		}

		void Metaphor2LikeCorrectClicked (object sender, PressEventArgs e)
		{
			StateManager.GoToState (WhichSentenceIsMetaphor2CorrectState);
		}

		void Metaphor2LikeInCorrectClicked (object sender, PressEventArgs e)
		{
			StateManager.GoToState (WhichSentenceIsMetaphor2IncorrectState);
		}


		/// <summary>
		/// Runs on each click in the passage. Sentences recorded as wrong on an earlier check are
		/// grayed again each time, whatever is selected now.
		/// </summary>
		void SimileInPassageClicked (object sender, PressEventArgs e)
		{
			if (_inCorrectSentencesList.Any ()) {
				foreach (string element in _inCorrectSentencesList) {
					_secondHalfText.TextObject.GrayText (element, 1, false);
				}
			}

			// The check button is bound to the simile grader only once some sentence is selected.
			// Removing before adding keeps a single subscription across clicks.
			if (_secondHalfText.GetSelectedChoices().Any()) {
				AudioManager.Play (_clickSfxAudio, false);
				_checkButtonGraphic.Pressed -= SimileInPassageCheckButtonPressed;

				_checkButtonGraphic.Highlight ();
				_checkButtonGraphic.Pressed += new EventHandler<PressEventArgs>(SimileInPassageCheckButtonPressed);
				_checkButtonGraphic.Enable ();
			}
		}

		/// <summary>
		/// Both the passage and the check button are unbound and disabled before grading, so the
		/// next state decides how input resumes.
		/// </summary>
		void SimileInPassageCheckButtonPressed (object sender, PressEventArgs e)
		{
			_secondHalfText.TextObject.Pressed -= SimileInPassageClicked;
			_secondHalfText.Disable ();

			_checkButtonGraphic.Unhighlight ();
			_checkButtonGraphic.Pressed -= SimileInPassageCheckButtonPressed;
			_checkButtonGraphic.Disable ();

			DisableUserInput (true);

			// The answer is correct if the selection contains the simile sentence, even when other
			// sentences are selected too.
			if (_secondHalfText.GetSelectedChoices().Contains ("She looked as gentle as a lamb")) {
				DisableUserInput (true);
				_secondHalfText.TextObject.Unhighlight ();
				StateManager.GoToState (SimileSecondHalfCorrectState);
			} else {
				// On the first wrong check, only the first wrong sentence found in the order
				// listed is removed from the choices, recorded and grayed. The selection is
				// cleared so that the next attempt starts empty.
				if (!_secondTry) {
					DisableUserInput (true);

					if (_secondHalfText.GetSelectedChoices().Contains ("My dog was lying on the floor")) {
						_secondHalfText.RemoveChoice ("My dog was lying on the floor", 1);
						_secondHalfText.ClearSelections ();

						_inCorrectSentencesList.Add ("My dog was lying on the floor");
						_secondHalfText.TextObject.GrayText ("My dog was lying on the floor", 1, false);

					} else if (_secondHalfText.GetSelectedChoices().Contains ("Then someone knocked on the door")) {
						_secondHalfText.RemoveChoice ("Then someone knocked on the door", 1);
						_secondHalfText.ClearSelections ();

						// The stored and grayed text here carries the passage punctuation, while
						// RemoveChoice gets the text without it.
						_inCorrectSentencesList.Add ("Then someone knocked on the door,");
						_secondHalfText.TextObject.GrayText ("Then someone knocked on the door,", 1, false);


					} else if (_secondHalfText.GetSelectedChoices().Contains ("and she started barking wildly")) {
						_secondHalfText.RemoveChoice ("and she started barking wildly", 1);
						_secondHalfText.ClearSelections ();

						_inCorrectSentencesList.Add ("and she started barking wildly.");
						_secondHalfText.TextObject.GrayText ("and she started barking wildly.", 1, false);
					} 

					StateManager.GoToState (SimileSecondHalfIncorrect1State);
				} else {
					DisableUserInput (true);
					_secondHalfText.TextObject.Unhighlight ();
					StateManager.GoToState (SimileSecondHalfIncorrect2State);
				}
			}
		}

		/// <summary>
		/// Accepts only the correct sentence. Any other selection is ignored, and the passage is
		/// disposed before the quiz state is entered.
		/// </summary>
		void SimileInPassageClickedFinal (object sender, PressEventArgs e)
		{
			if (_secondHalfText.GetSelectedChoices().Contains ("She looked as gentle as a lamb")) {
				_secondHalfText.Dispose ();
				StateManager.GoToState (SimileQuizState);
			}
		}

		#endregion

		#region METAPHOR

		/// <summary>
		/// The metaphor passage follows the same click, check and retry flow as the simile passage,
		/// with its own sentences and states.
		/// </summary>
		void MetaphorInPassageClicked (object sender, PressEventArgs e)
		{
			if (_inCorrectSentencesList.Any ()) {
				foreach (string element in _inCorrectSentencesList) {
					_secondHalfText.TextObject.GrayText (element, 1, false);
				}
			}

			if (_secondHalfText.GetSelectedChoices().Any()) {
				AudioManager.Play (_clickSfxAudio, false);
				_checkButtonGraphic.Pressed -= MetaphorInPassageCheckButtonPressed;

				_checkButtonGraphic.Highlight ();
				_checkButtonGraphic.Pressed += new EventHandler<PressEventArgs>(MetaphorInPassageCheckButtonPressed);
				_checkButtonGraphic.Enable ();
			}
		}

		void MetaphorInPassageCheckButtonPressed (object sender, PressEventArgs e)
		{
			_secondHalfText.TextObject.Pressed -= MetaphorInPassageClicked;
			_secondHalfText.Disable ();

			_checkButtonGraphic.Unhighlight ();
			_checkButtonGraphic.Pressed -= MetaphorInPassageCheckButtonPressed;
			_checkButtonGraphic.Disable ();

			DisableUserInput (true);

			// The answer is correct if the selection contains the metaphor sentence.
			if (_secondHalfText.GetSelectedChoices().Contains ("Our classroom is a freezer")) {
				DisableUserInput (true);
				_secondHalfText.TextObject.Unhighlight ();
				StateManager.GoToState (MetaphorSecondHalfCorrectState);
			} else {
				if (!_secondTry) {
					DisableUserInput (true);

					if (_secondHalfText.GetSelectedChoices ().Contains ("This morning, my teacher said")) {
						_secondHalfText.RemoveChoice ("This morning, my teacher said", 1);
						_secondHalfText.ClearSelections ();

						_inCorrectSentencesList.Add ("This morning, my teacher said");
						_secondHalfText.TextObject.GrayText ("This morning, my teacher said", 1, false);

					} else if (_secondHalfText.GetSelectedChoices ().Contains ("The heater was broken")) {
						_secondHalfText.RemoveChoice ("The heater was broken", 1);
						_secondHalfText.ClearSelections ();

						_inCorrectSentencesList.Add ("The heater was broken");
						_secondHalfText.TextObject.GrayText ("The heater was broken", 1, false);


					} else if (_secondHalfText.GetSelectedChoices ().Contains ("The whole day I was so miserable")) {
						_secondHalfText.RemoveChoice ("The whole day I was so miserable", 1);
						_secondHalfText.ClearSelections ();

						_inCorrectSentencesList.Add ("The whole day I was so miserable");
						_secondHalfText.TextObject.GrayText ("The whole day I was so miserable", 1, false);
					} 

					StateManager.GoToState (MetaphorSecondHalfIncorrect1State);
				} else {
					DisableUserInput (true);
					_secondHalfText.TextObject.Unhighlight ();

					_secondHalfText.TextObject.GrayText ("This morning, my teacher said", 1, false);
					_secondHalfText.TextObject.GrayText ("The heater was broken", 1, false);
					_secondHalfText.TextObject.GrayText ("The whole day I was so miserable", 1, false);

					_secondHalfText.RemoveAllChoices ();

					StateManager.GoToState (MetaphorSecondHalfIncorrect2State);

				}
			}
		}

		/// <summary>
		/// Only the correct metaphor sentence disposes the passage and moves to the quiz state, and
		/// any other selection does nothing.
		/// </summary>
		void MetaphorInPassageClickedFinal (object sender, PressEventArgs e)
		{
			if (_secondHalfText.GetSelectedChoices().Contains ("Our classroom is a freezer")) {
				_secondHalfText.Dispose ();
				StateManager.GoToState (MetaphorQuizState);
			}
		}

		#endregion


		#endregion

		#region SIMILE METAPHOR QUIZ

		/// <summary>
		/// Turns a click on a quiz bullet into a click on its answer text by forwarding that text
		/// and the same event args, so both targets are graded alike. A sender that is not one of
		/// the four bullets is ignored.
		/// </summary>
		void SimileQuizChoiceBulletClicked (object sender, PressEventArgs e)
		{
			IGraphic tempGraphic = (IGraphic)sender;

			if (tempGraphic == _bulletAGraphic) {
				SimileQuizChoiceClicked (_quizAText, e);
			} else if (tempGraphic == _bulletBGraphic) {
				SimileQuizChoiceClicked (_quizBText, e);
			} else if (tempGraphic == _bulletCGraphic) {
				SimileQuizChoiceClicked (_quizCText, e);
			} else if (tempGraphic == _bulletDGraphic) {
				SimileQuizChoiceClicked (_quizDText, e);
			}
		}

		#endregion
	}
}
