/*
 * Drives the later steps of a narrated story-map activity as a set of state methods. Each state
 * method carries a State attribute and switches on StateManager.Interaction, so one call runs one
 * step. Steps that call GoToState jump to a named state, steps without GoToState leave the next
 * step to StateManager, and any Interaction value without a case calls RepeatInteraction. The flow
 * runs from the third question's answers through the fourth part: an intro video, piece
 * explanations, a story narrated with word highlighting, piece-by-piece answers, a multiple-choice
 * question and a closing video. Shared fields such as _selectedIndex, _explained, _answered,
 * _video and the answer bubbles carry state between these methods, and HighlightCuePoint with
 * GetHighlightWord turns audio cue points into word highlights during narration.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Attributes;
using Imagine.Interface.Common;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using Imagine.Activities;
using Point = QuaviTix.Point;

namespace Imagine.Activities.MapItOut
{
	public partial class MapItOut : Activity
	{
		/// <summary>
		/// Prompts the pick on the third question: the first step plays the instruction and waits
		/// for it, and the second opens input with the same arguments every input step in this file
		/// uses.
		/// </summary>
		[State(ISMQ3_WAIT_FOR_ANSWER_ANOTHER)]
		public void WaitForAnswerAnother3()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[41]));
					break;
				case QuaviTix.Constant.SECOND:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Handles a wrong pick on the third question. It locks input and the decision button,
		/// plays the incorrect sound and two fixed clips, and replays three story lines, each with
		/// its sentence highlighted. It then leaves _answerBubble1 as the only enabled, flashing
		/// choice, which is the bubble CorrectAnother3 stops flashing.
		/// </summary>
		[State(ISMQ3_INCORRECT_ANOTHER)]
		public void IncorrectAnother3()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					DisableUserInput(true);
					Disable(_decisionButton);
					StateManager.WaitFor(AudioManager.Play(_incorrectSound));
					break;
				case QuaviTix.Constant.SECOND:
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[46]));
					break;
				case QuaviTix.Constant.THIRD:
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[63]));
					break;
				// Case labels mix named constants with literals; since a switch's labels must be
				// distinct, the named constants used in a switch cannot equal the literals beside
				// them.
				case 3:
					_paragraph3.SetHighlightColor(255, 165, 0);
					_paragraph3.HighlightText("I retied my shoes and jumped up.", 1, false, true, true, 0);
					StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine7));
					break;
				case 4:
					// Each sentence step first clears the previous highlight and then resets the
					// colour, so only the sentence being narrated is marked. The 1 passed to
					// HighlightText sits where HighlightCuePoint passes an occurrence count.
					_paragraph3.UnHighlightAllText();
					_paragraph3.SetHighlightColor(255, 165, 0);
					_paragraph3.HighlightText("I would have to really move if I wanted to retake the lead.", 1, false, true, true, 0);
					StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine8));
					break;
				case 5:
					_paragraph3.UnHighlightAllText();
					_paragraph3.SetHighlightColor(255, 165, 0);
					_paragraph3.HighlightText("I ran like the wind, passing one kid and then another.", 1, false, true, true, 0);
					StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine9));
					break;
				case 6:
					// Highlighting is cleared before the instruction, so no sentence stays marked
					// while the learner chooses.
					_paragraph3.UnHighlightAllText();
					StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[48]));
					_answerBubble1.StartFlashing();
					Disable(_answerBubble2, true);
					Disable(_answerBubble3, true);
					_answerBubble1.Enable();
					break;
				case 7:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Confirms the right answer on the third question. It stops the flashing started in
		/// IncorrectAnother3, marks the bubble, hides the decision button and plays feedback. It
		/// then hides the question, all three answers and the story before jumping to LETS_GO3.
		/// </summary>
		[State(ISMQ3_CORRECT_ANOTHER)]
		public void CorrectAnother3()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					_answerBubble1.StopFlashing();
					_answerBubble1.Highlight();
					DisableUserInput(true);
					Hide(_decisionButton);
					StateManager.WaitFor(AudioManager.Play(_correctSound));
					break;
				case QuaviTix.Constant.SECOND:
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[65]));
					break;
				case QuaviTix.Constant.THIRD:
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[122]));
					break;
				case 3:
					Hide(_answerBubble1);
					Hide(_answerBubble2);
					Hide(_answerBubble3);
					Hide(_questionBubble);
					HideStoryScreen();
					break;
				case 4:
					StateManager.GoToState(LETS_GO3);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Plays the closing video at the screen origin and disposes it once it has played. It ends
		/// on an instruction prompt followed by open input; AudioManager_AudioStarted highlights
		/// the Help button when a clip named ISMQ_67 starts.
		/// </summary>
		[State(LETS_GO3)]
		public void LetsGoState3()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					_video = InitializeVideo("Alex3", null, true);
					DisposeEventHandlers();
					break;
				case QuaviTix.Constant.SECOND:
					_video.Location = QuaviTix.Point.Origin;
					StateManager.WaitFor(_video.Play());
					break;
				case QuaviTix.Constant.THIRD:
					_video.Dispose();
					NavBar.EnableButton(NavBarButton.Help, false);
					NavBar.LegacyShow(false);
					StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[67]));
					break;
				case QuaviTix.Constant.FOURTH:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Starts the fourth part. It loads and configures the ISMQ media and plays the intro video
		/// centred, then plays a second video from the origin at Z_VIDEO. It places the pieces
		/// before moving on to choosing a piece to explain.
		/// </summary>
		[State(ISMQ4_INTRO)]
		public void State1_4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					DisableUserInput(true);
					LoadMediaISMQ();
					_video = InitializeVideo("ISMQ_intro");
					_video.Visible = true;
					break;
				case QuaviTix.Constant.SECOND:
					_decisionButton.GraySprite = InitializeGraphic("DecisionButtonGray", _decisionButton);
					ConfigureMediaISMQ();
					_video.Resize(768, 422, true);
					// The reg point is set after Resize so it reads the new size. With integer
					// division, if Resize leaves the video at 768 by 422, the point is (384, 211),
					// and the next line puts that centre at (400, 300).
					_video.RegPoint = new Point(_video.Width / 2, _video.Height / 2);
					_video.Location = new Point(400, 300);
					StateManager.WaitFor(_video.Play());
					break;
				case QuaviTix.Constant.THIRD:
					// The intro video is disposed before _video is pointed at the next one,
					// because after reassignment the old instance can no longer be reached through
					// the field.
					_video.Dispose();
					_video = InitializeVideo("Alex1");
					Show(_background);
					break;
				case QuaviTix.Constant.FOURTH:
					_video.Location = QuaviTix.Point.Origin;
					_video.ZIndex = Z_VIDEO;
					StateManager.WaitFor(_video.Play());
					break;
				case 4:
					// Pieces are placed before the video is disposed and the state changes, so
					// they are in place when ClickAPiece4 starts.
					PlacePieces();
					_video.Dispose();
					StateManager.GoToState(ISMQ4_CHOOSE_PIECE_TO_EXPLAIN);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Prompts for a piece to explain. Once any piece has been explained, it plays a waited
		/// prompt. On the first visit nothing is played; the first-visit prompt is only stored as
		/// the last instruction.
		/// </summary>
		[State(ISMQ4_CHOOSE_PIECE_TO_EXPLAIN)]
		public void ClickAPiece4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					if (AnyPiecesExplained())
					{
						StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[14]));
					}
					else
						AudioManager.SetLastInstruction(_ismqAudios[1]);
					break;
				case QuaviTix.Constant.SECOND:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Explains the piece at _selectedIndex, which this state reads but does not set. Every
		/// array it indexes must therefore hold an entry for that index: _explained, _largePieces,
		/// _largeIllustrations, _pieceNames, _pieceExplanations and _smallIllustrations. It shows
		/// the piece large over a dim screen with its name, then its illustration with the
		/// explanation, and finally leaves its small illustration in place.
		/// </summary>
		[State(ISMQ4_EXPLAIN_PIECE)]
		public void ExplainPiece4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					DisableUserInput(true);

					// Flashing is stopped on every small piece, not only on the selected one.
					foreach (IGraphic pieceToFlashingStart in _smallPieces)
					{
						pieceToFlashingStart.StopFlashing();
					}

					// The piece is marked here, ahead of the checks in the third step, so it
					// counts in AllPiecesExplained now and in AnyPiecesExplained on the return to
					// ClickAPiece4.
					_explained[_selectedIndex] = true;

					Show(_dimScreen);
					Show(_largePieces[_selectedIndex]);
					StateManager.WaitFor(AudioManager.PlayInstruction(_pieceNames[_selectedIndex]));
					break;
				case QuaviTix.Constant.SECOND:
					Show(_largeIllustrations[_selectedIndex]);
					StateManager.WaitFor(AudioManager.PlayInstruction(_pieceExplanations[_selectedIndex]));
					break;
				case QuaviTix.Constant.THIRD:
					Hide(_dimScreen);
					Hide(_largePieces[_selectedIndex]);
					Hide(_largeIllustrations[_selectedIndex]);
					Show(_smallIllustrations[_selectedIndex]);

					// Flow loops back to choosing until every piece has been marked in a first
					// step, then goes on to ISMQ4_EXPLORE_MORE.
					if (!AllPiecesExplained())
					{
						StateManager.GoToState(ISMQ4_CHOOSE_PIECE_TO_EXPLAIN);
					}
					else
					{
						StateManager.GoToState(ISMQ4_EXPLORE_MORE);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Lets the learner revisit pieces after all of them have been explained. The
		/// _exploreMoreExplained flag makes the explanatory clip play only on the first entry.
		/// Later entries skip straight to enabling every small piece, then set the repeatable
		/// instruction in the second step.
		/// </summary>
		[State(ISMQ4_EXPLORE_MORE)]
		public void ExploreMore4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					NavBar.EnableButton(NavBarButton.AudioLeftEar, false);
					NavBar.LegacyShow(false);
					if (!_exploreMoreExplained)
					{
						StateManager.WaitFor(AudioManager.Play(_ismqAudios[12]));
						_exploreMoreExplained = true;
					}

					foreach (IGraphic pieceToEnable in _smallPieces)
						pieceToEnable.Enable();
					break;
				case QuaviTix.Constant.SECOND:
					EnableUserInput(15000, false);
					AudioManager.SetLastInstruction(_ismqAudios[13]);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Plays the recap video: it is created in the first step, placed at the origin with the
		/// explain screen hidden in the second, and disposed in the third before the story is read.
		/// </summary>
		[State(ISMQ4_EXPLANATION_RECAP)]
		public void ExplanationRecap4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					DisableUserInput(true);
					_video = InitializeVideo("Alex2");
					break;
				case QuaviTix.Constant.SECOND:
					_video.Location = QuaviTix.Point.Origin;

					HideExplainScreen();
					StateManager.WaitFor(_video.Play());
					break;
				case QuaviTix.Constant.THIRD:
					_video.Dispose();

					StateManager.GoToState(ISMQ4_READ_STORY);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(ISMQ4_READ_STORY)]
		public void ReadStory4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					ShowOldDogStory();
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[15]));
					break;
				case QuaviTix.Constant.SECOND:
					PrepareToHighlight(_title);
					// The occurrence counts are created here once, before the title is read, and
					// no later step in this state resets _occurrenceTracker.
					_cuePointParagraph = _title;
					_occurrenceTracker = new Dictionary<string, int>();
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogTitle));
					break;
				case QuaviTix.Constant.THIRD:
					PrepareToHighlight(_paragraph1);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine1));
					break;
				case 3:
					PrepareToHighlight(_paragraph1);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine2));
					break;
				case 4:
					PrepareToHighlight(_paragraph1);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine3));
					break;
				case 5:
					PrepareToHighlight(_paragraph2);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine4));
					break;
				case 6:
					PrepareToHighlight(_paragraph2);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine5));
					break;
				case 7:
					PrepareToHighlight(_paragraph2);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine6));
					break;
				case 8:
					PrepareToHighlight(_paragraph3);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine7));
					break;
				case 9:
					PrepareToHighlight(_paragraph3);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine8));
					break;
				case 10:
					PrepareToHighlight(_paragraph4);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine9));
					break;
				case 11:
					PrepareToHighlight(_paragraph4);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine10));
					break;
				case 12:
					PrepareToHighlight(_paragraph4);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine11));
					break;
				case 13:
					PrepareToHighlight(_paragraph4);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine12));
					break;
				case 14:
					// Clears whatever the last cue left highlighted before the closing clip plays.
					_cuePointParagraph.UnHighlightAllText();
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[16]));
					break;
				case 15:
					// The story map icon is moved, and the ISMQ0 media are disposed and the ISMQ1
					// media loaded, before input opens in the next step.
					_storyMapIcon.Location = new Point(5, 57);
					DisposeMediaISMQ0();
					LoadMediaISMQ1();
					break;
				case 16:
					EnableUserInput(15000, false);
					// Input opens together with the prompt. If that clip is named ISMQ_17,
					// AudioManager_AudioStarted starts the story map icon flashing, and
					// ChoosePieceToAnswer4 stops it.
					StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[17]));
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Stops the icon flashing, hides the icon and gives the choose prompt. Unlike most steps
		/// in this file, the prompt is not passed to WaitFor.
		/// </summary>
		[State(ISMQ4_CHOOSE_PIECE_TO_ANSWER)]
		public void ChoosePieceToAnswer4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					_storyMapIcon.StopFlashing();
					_storyMapIcon.Visible = false;

					DisableUserInput(true);
					AudioManager.PlayInstruction(_ismqAudios[18]);
					break;
				case QuaviTix.Constant.SECOND:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Prompts for the answer to the piece at _selectedIndex using the matching entry of
		/// _answerPiecePrompts. IncorrectPiece4 returns here, so the prompt replays after each
		/// wrong answer.
		/// </summary>
		[State(ISMQ4_WAIT_FOR_ANSWER_PIECE)]
		public void WaitForAnswerPiece4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					DisableUserInput(true);
					AudioManager.PlayInstruction(_answerPiecePrompts[_selectedIndex]);
					break;
				case QuaviTix.Constant.SECOND:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// A wrong answer only plays the incorrect sound and returns to the prompt; this state
		/// disables nothing, so the learner may simply try again.
		/// </summary>
		[State(ISMQ4_INCORRECT_PIECE)]
		public void IncorrectPiece4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					StateManager.WaitFor(AudioManager.Play(_incorrectSound));
					break;
				case QuaviTix.Constant.SECOND:
					StateManager.GoToState(ISMQ4_WAIT_FOR_ANSWER_PIECE);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Forces the right answer. It strips the press handlers from the selected text and from
		/// every other unanswered text, grays and disables those others, and blocks the close
		/// button. After the hint, it restores handlers on the selected text only and makes that
		/// text flash. Texts already answered are not touched by the loop.
		/// </summary>
		[State(ISMQ4_FORCE_CORRECT_PIECE)]
		public void ForceCorrectPiece4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					DisableUserInput(true);
					// The selected text's handlers are removed here and added back in the third
					// step, so presses are ignored during the feedback. With standard events, a
					// handler subscribed once before ends up subscribed once, not twice.
					_testText[_selectedIndex].PressBegan -= TestTextPressBegan;
					_testText[_selectedIndex].Pressed -= TestTextPressed;

					for (int textPosition = 0; textPosition < _testText.Length; textPosition++)
					{
						// The selected text is skipped because it is restored in the third step;
						// answered texts are skipped because _answered marks them done.
						if (!_answered[textPosition] && textPosition != _selectedIndex)
						{
							_testText[textPosition].PressBegan -= TestTextPressBegan;
							_testText[textPosition].Pressed -= TestTextPressed;
							_testText[textPosition]._Gray();
							_testText[textPosition].Disable();
						}
					}
					Disable(_closeButton, true);
					StateManager.WaitFor(AudioManager.Play(_incorrectSound));
					break;
				case QuaviTix.Constant.SECOND:
					StateManager.WaitFor(AudioManager.Play(_pieceHints[_selectedIndex]));
					break;
				case QuaviTix.Constant.THIRD:
					_testText[_selectedIndex].StartFlashing();
					_testText[_selectedIndex].PressBegan += TestTextPressBegan;
					_testText[_selectedIndex].Pressed += TestTextPressed;
					_testText[_selectedIndex]._Ungray();
					_testText[_selectedIndex].Enable();
					StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[75]));
					break;
				case QuaviTix.Constant.FOURTH:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Records a right answer at _selectedIndex and plays the correct sound, a shared clip and
		/// the piece's reinforcer. It then replaces the test screen with that piece's display text
		/// and picks the next state.
		/// </summary>
		[State(ISMQ4_CORRECT_PIECE)]
		public void CorrectPiece4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					DisableUserInput(true);

					// _answered is set first so AllAnswered in the fifth and sixth steps counts
					// this piece.
					_answered[_selectedIndex] = true;
					_testText[_selectedIndex].Highlight();

					StateManager.WaitFor(AudioManager.Play(_correctSound));
					break;
				case QuaviTix.Constant.SECOND:
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[29]));
					break;
				case QuaviTix.Constant.THIRD:
					StateManager.WaitFor(AudioManager.Play(_answerReinforcers[_selectedIndex]));
					break;
				case QuaviTix.Constant.FOURTH:
					HideTestPieceScreen();
					Show(_displayText[_selectedIndex]);
					_testText[_selectedIndex].Unhighlight();
					break;
				case QuaviTix.Constant.FIFTH:
					// When the last piece is answered, the ISMQ1 media are disposed and misc audio
					// set 2 is loaded one step before the state change.
					if (AllAnswered())
					{
						DisposeMediaISMQ1();
						LoadMiscAudio(GetMiscAudios(2));
					}
					break;
				case QuaviTix.Constant.SIXTH:
					if (AllAnswered())
					{
						StateManager.GoToState(ISMQ4_ANOTHER_TYPE_OF_QUESTION);
					}
					else
					{
						StateManager.GoToState(ISMQ4_CHOOSE_PIECE_TO_ANSWER);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Introduces the multiple-choice question over the story. It places and highlights the
		/// question bubble and then each answer bubble in turn, and each step unhighlights the
		/// previous one, so at most one is marked. It ends by showing the decision button disabled
		/// and going to wait for an answer.
		/// </summary>
		[State(ISMQ4_ANOTHER_TYPE_OF_QUESTION)]
		public void AnotherTypeOfQuestion4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					DisableUserInput(true);
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[129]));
					break;
				case QuaviTix.Constant.SECOND:
					HideChoosePieceToAnswerScreen();
					ShowOldDogStory();
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[36]));
					break;
				case QuaviTix.Constant.THIRD:
					_questionBubble.Location = new Point(116,26);
					_questionBubble.ZIndex = Z_VIDEO;
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[106]));
					// The bubble is highlighted in the same step that hands its narration to
					// WaitFor.
					_questionBubble.Highlight();
					break;
				case QuaviTix.Constant.FOURTH:
					_questionBubble.Unhighlight();
					// Answer bubbles sit at y 398 and x 34, 247 and 460, so they are 213 pixels
					// apart.
					_answerBubble1.Location = new Point(34, 398);
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[113]));
					_answerBubble1.Highlight();
					break;
				case 4:
					_answerBubble1.Unhighlight();
					_answerBubble2.Location = new Point(247, 398);
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[114]));
					_answerBubble2.Highlight();
					break;
				case 5:
					_answerBubble2.Unhighlight();
					_answerBubble3.Location = new Point(460, 398);
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[115]));
					_answerBubble3.Highlight();
					break;
				case 6:
					_answerBubble3.Unhighlight();
					Disable(_decisionButton);
					// The button is disabled before it is shown; no step in this state enables it.
					Show(_decisionButton);
					_decisionButton.Location = new Point(362, 485);
					StateManager.GoToState(ISMQ4_WAIT_FOR_ANSWER_ANOTHER);
                    break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Same steps as WaitForAnswerAnother3, for the fourth part's question.
		/// </summary>
		[State(ISMQ4_WAIT_FOR_ANSWER_ANOTHER)]
		public void WaitForAnswerAnother4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[41]));
					break;
				case QuaviTix.Constant.SECOND:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Same flow as IncorrectAnother3, but for the old-dog story. It replays one line from
		/// _paragraph1 and two from _paragraph3, and leaves _answerBubble3 as the only enabled,
		/// flashing choice.
		/// </summary>
		[State(ISMQ4_INCORRECT_ANOTHER)]
		public void IncorrectAnother4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					DisableUserInput(true);
					Disable(_decisionButton);
					StateManager.WaitFor(AudioManager.Play(_incorrectSound));
					break;
				case QuaviTix.Constant.SECOND:
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[46]));
					break;
				case QuaviTix.Constant.THIRD:
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[63]));
					break;
				case 3:
					_paragraph1.SetHighlightColor(255, 165, 0);
					_paragraph1.HighlightText("An old dog walked through a park, shivering with cold.", 1, false, true, true, 0);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine1));
					break;
				case 4:
					// The highlight moves to another paragraph here, so _paragraph1 is cleared
					// before _paragraph3 is coloured.
					_paragraph1.UnHighlightAllText();
					_paragraph3.SetHighlightColor(255, 165, 0);
					_paragraph3.HighlightText("On the other side of the gate, a boy was playing.", 1, false, true, true, 0);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine7));
					break;
				case 5:
					_paragraph3.UnHighlightAllText();
					_paragraph3.SetHighlightColor(255, 165, 0);
					_paragraph3.HighlightText("He opened the gate and took the dog to his home, where there was a warm fireplace and a soft rug.", 1, false, true, true, 0);
					StateManager.WaitFor(AudioManager.Play(_ismqOldDogLine8));
					break;
				case 6:
					_paragraph3.UnHighlightAllText();
					StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[48]));
					_answerBubble3.StartFlashing();
					Disable(_answerBubble1, true);
					Disable(_answerBubble2, true);
					_answerBubble3.Enable();
					break;
				case 7:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Mirrors CorrectAnother3 with _answerBubble3 and a different closing clip, then jumps to
		/// LETS_GO4.
		/// </summary>
		[State(ISMQ4_CORRECT_ANOTHER)]
		public void CorrectAnother4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					_answerBubble3.StopFlashing();
					_answerBubble3.Highlight();
					DisableUserInput(true);
					Hide(_decisionButton);
					StateManager.WaitFor(AudioManager.Play(_correctSound));
					break;
				case QuaviTix.Constant.SECOND:
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[65]));
					break;
				case QuaviTix.Constant.THIRD:
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[127]));
					break;
				case 3:
					Hide(_answerBubble1);
					Hide(_answerBubble2);
					Hide(_answerBubble3);
					Hide(_questionBubble);
					HideStoryScreen();
					break;
				case 4:
					StateManager.GoToState(LETS_GO4);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Same steps as LetsGoState3, reached from CorrectAnother4.
		/// </summary>
		[State(LETS_GO4)]
		public void LetsGoState4()
		{
			switch (StateManager.Interaction)
			{
				case QuaviTix.Constant.FIRST:
					_video = InitializeVideo("Alex3", null, true);
					DisposeEventHandlers();
					break;
				case QuaviTix.Constant.SECOND:
					_video.Location = QuaviTix.Point.Origin;
					StateManager.WaitFor(_video.Play());
					break;
				case QuaviTix.Constant.THIRD:
					_video.Dispose();
					NavBar.EnableButton(NavBarButton.Help, false);
					NavBar.LegacyShow(false);
					StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[67]));
					break;
				case QuaviTix.Constant.FOURTH:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#region Misc Methods

		#region Story Highlighting

		/// <summary>
		/// Handles a cue point in the narration. It clears the paragraph's highlight, maps the cue
		/// text to a word, and counts how often that word has come up since _occurrenceTracker was
		/// last created. It then highlights that occurrence; for example, the second cue that
		/// resolves to "the" highlights the second "the" in _cuePointParagraph.
		/// </summary>
		public void HighlightCuePoint(object sender, CuePointReachedEventArgs e)
		{
			_cuePointParagraph.UnHighlightAllText();
			// Lowercasing here makes both GetHighlightWord's cue check and the returned text
			// lowercase, so counts are not split by case.
			string word = GetHighlightWord(e.Text.ToLower());

			if (_occurrenceTracker.ContainsKey(word))
				_occurrenceTracker[word]++;
			else
				_occurrenceTracker.Add(word, 1);

			_cuePointParagraph.HighlightText(word, _occurrenceTracker[word], true, true, true, 0);
		}

		/// <summary>
		/// Resolves a cue's text to a word. Text that starts with "cue" and has a space or digit as
		/// its fourth character, such as "cue 3" or "cue3", advances _cueIndex to the next entry
		/// that SkipWord does not reject. That entry is returned lowercased, with commas, periods,
		/// ?, !, apostrophes and double quotes removed. Other text, such as "cued" or a bare "cue",
		/// is returned as given. Example: with _cueIndex 0 and words {"Hi", ",", "Bob."}, a cue
		/// moves to 1, skips "," to 2 and returns "bob".
		/// </summary>
		private string GetHighlightWord(string text)
		{
			if (text.StartsWith("cue") && text.Length > 3)
			{
				if ((text[3] == ' ') || (text[3] >= '0' && text[3] <= '9'))
				{
					// The index moves forward before it is read, so each cue takes the next word
					// and no word is used twice.
					_cueIndex++;
	
					while (_cueIndex < _wordsInLine.Length && SkipWord(_cueIndex))
						_cueIndex++;

					return _wordsInLine[_cueIndex].ToLower().Replace(",", "").Replace(".", "").Replace("?", "").Replace("!", "").Replace("'", "").Replace("\"", "");
				}
			}

			return text;
		}

		/// <summary>
		/// Rejects positions past the end of _wordsInLine and entries that are a substring of the
		/// punctuation string, such as "," or "!.", so standalone punctuation is not treated as a
		/// word.
		/// </summary>
		private bool SkipWord(int wordPosition)
		{
			if (wordPosition >= _wordsInLine.Length)
			{
				return true;
			}

			return ",'?\"!.".Contains((_wordsInLine[wordPosition]));
		}

		#endregion Story Highlighting

		/// <summary>
		/// Adds highlights when named clips start: the left-ear audio button for ISMQ_12 and
		/// ISMQ_13, the Help button for ISMQ_67, and flashing on the story map icon for ISMQ_17.
		/// The base handler runs after the switch for every clip, whether or not its name matched.
		/// </summary>
		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
		{
			switch (e.Audio.AudioName)
			{
				case "ISMQ_12":
				case "ISMQ_13":
					NavBar.Highlight(NavBarButton.AudioLeftEar);
					break;

				case "ISMQ_67":
					NavBar.Highlight(NavBarButton.Help);
					break;
				case "ISMQ_17":
					_storyMapIcon.StartFlashing();
					break;
			}

			base.AudioManager_AudioStarted( sender,  e);
		}

		#endregion Misc Methods
	}
}
