/*
 * Drives the MapItOut activity as a set of step-by-step states, one method per state, each bound
 * to a state constant through its State attribute. Inside each method, StateManager.Interaction
 * picks one step. A step either hands a playing audio or video to StateManager.WaitFor, changes
 * sprites, jumps with StateManager.GoToState, or reopens input with EnableUserInput. The states
 * share fields such as _selectedIndex, _answered, _explained, _setState, DataSet and the single
 * _video slot, so the field a state reads must be set by the time it is entered. Three flows meet
 * here: the ISMQ answer states and the TTC states both end in LETS_GO, and the ISMQ2 states run
 * from the intro through explaining pieces and reading the story to choosing a piece to answer.
 */
using System.Collections.Generic;
using Imagine.Interface;
using Imagine.Interface.AssetLibraries;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Interface.Exceptions;
using Imagine.Activities.Sprites;

namespace Imagine.Activities.MapItOut
{
	public partial class MapItOut : Activity
	{
        /// <summary>
        /// Forces the learner onto the piece at _selectedIndex. Step 0 dims every other unanswered
        /// test illustration and the close button and plays the incorrect sound. Step 1 plays that
        /// piece's hint. Step 2 flashes and enables only the selected illustration while an
        /// instruction plays. Step 3 reopens input so the selected piece is the one left to pick.
        /// </summary>
        [State(ISMQ_FORCE_CORRECT_PIECE)]
        public void ForceCorrectPiece()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        DisableUserInput(true);
                        //dim all the illustrations that don't belong to the problem
                        for (int i = 0; i < _testIllustrations.Length; i++)
                        {
                            // Pieces already answered and the selected piece are skipped, so only
                            // unanswered, unselected pieces are dimmed. For example, with
                            // _answered = {true, false, false} and _selectedIndex 2, only index 1
                            // is disabled.
                            if (!_answered[i] && i != _selectedIndex)
                                Disable(_testIllustrations[i], true);
                        }
                        Disable(_closeButton, true);
                        StateManager.WaitFor(AudioManager.Play(_incorrectSound));
                        break;
                    }
                case 1:
                    {
                        StateManager.WaitFor(AudioManager.Play(_pieceHints[_selectedIndex]));
                        break;
                    }
                case 2:
                    {
                        //Flash the correct answer
                        _testIllustrations[_selectedIndex].StartFlashing();
                        // The selected illustration is enabled here while the others stay disabled
                        // from step 0, which leaves it as the active choice.
                        Enable(_testIllustrations[_selectedIndex], false);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[75]));
                        break;
                    }
                case 3:
                    {
                        // The same EnableUserInput(15000, false) call closes each state in this
                        // file that waits for a learner's choice.
                        EnableUserInput(15000, false);
						break;
                    }
                // Any Interaction value past the last listed step falls to RepeatInteraction; this
                // default appears in every state here.
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Rewards a correct piece. It marks the piece answered, highlights it and plays the
        /// correct sound, then praise and the piece's own reinforcer audio. It then returns from
        /// the test piece screen to the map with the small illustration shown. When every piece is
        /// answered, it swaps media and moves on to ISMQ_ANOTHER_TYPE_OF_QUESTION; otherwise it
        /// goes back to ISMQ_CHOOSE_PIECE_TO_ANSWER.
        /// </summary>
        [State(ISMQ_CORRECT_PIECE)]
        public void CorrectPiece()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        DisableUserInput(true);
                        // The flag is set in step 0, so AllAnswered in steps 4 and 5 counts this
                        // piece. It also keeps ForceCorrectPiece from dimming this illustration on
                        // later passes.
                        _answered[_selectedIndex] = true;
                        _testIllustrations[_selectedIndex].Highlight();
                        StateManager.WaitFor(AudioManager.Play(_correctSound));
                        break;
                    }
                case 1:
                    {
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[29]));
                        break;
                    }
                case 2:
                    {

                        StateManager.WaitFor(AudioManager.Play(_answerReinforcers[_selectedIndex]));
                        break;
                    }
                case 3:
                    {
                        //clear the test piece screen
                        HideTestPieceScreen();
                        // The small illustration marks the piece as done on the map once the test
                        // piece screen is cleared, and the highlight on the test illustration is
                        // removed.
                        Show(_smallIllustrations[_selectedIndex]);
                        _testIllustrations[_selectedIndex].Unhighlight();
                        break;
                    }
                case 4:
                    {
                        // The ISMQ1 media is released and misc audio set 2 is loaded only once the
                        // last piece is answered, ahead of the next question type. Step 5 repeats
                        // the same AllAnswered check, so the two steps agree as long as _answered
                        // does not change between them.
                        if (AllAnswered())
                        {
                            DisposeMediaISMQ1();
                            LoadMiscAudio(GetMiscAudios(2));
                        }
                        break;
                    }
                case 5:
                    {
                        // Routing depends on the state of _answered after this piece was marked in
                        // step 0.
                        if (AllAnswered())
                            StateManager.GoToState(ISMQ_ANOTHER_TYPE_OF_QUESTION);
                        else
                            StateManager.GoToState(ISMQ_CHOOSE_PIECE_TO_ANSWER);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Switches from the map to the story screen, then introduces the question bubble and three
        /// answer bubbles one at a time. Each bubble is moved on screen, highlighted while its
        /// audio plays, and unhighlighted at the start of the next step, so exactly one bubble is
        /// lit at a time. The last step shows the decision button in its disabled state and hands
        /// off to ISMQ_WAIT_FOR_ANSWER_ANOTHER.
        /// </summary>
        [State(ISMQ_ANOTHER_TYPE_OF_QUESTION)]
        public void AnotherTypeOfQuestion()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        DisableUserInput(true);
                        
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[35]));
                        break;
                    }
                case 1:
                    {
                        HideChoosePieceToAnswerScreen();
                        ShowNotMiceStory();
                        
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[36]));
                        break;
                    }
                case 2:
                    {
                        // The question bubble is moved to (151, 26) and placed on the Z_VIDEO
                        // layer before its audio starts.
                        _questionBubble.Location = new Point(151, 26);
                        _questionBubble.ZIndex = Z_VIDEO;
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[37]));
                        // Highlight is called in the same step after the playback is handed to
                        // WaitFor, and the bubble stays lit until step 3 unhighlights it. The same
                        // pattern is used for each answer bubble.
                        _questionBubble.Highlight();
                        break;
                    }
                case 3:
                    {
                        _questionBubble.Unhighlight();
                        _answerBubble1.Location = new Point(34, 380);
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[38]));
                        _answerBubble1.Highlight();
                        break;
                    }
                case 4:
                    {
                        _answerBubble1.Unhighlight();
                        _answerBubble2.Location = new Point(243, 388);
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[39]));
                        _answerBubble2.Highlight();
                        break;
                    }
                case 5:
                    {
                        _answerBubble2.Unhighlight();
                        _answerBubble3.Location = new Point(449, 388);
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[40]));
                        _answerBubble3.Highlight();
                        break;
                    }
                case 6:
                    {
                        _answerBubble3.Unhighlight();
                        // The decision button is shown but disabled. IncorrectAnother disables it
                        // again and CorrectAnother hides it.
                        Disable(_decisionButton);
                        Show(_decisionButton);
                        _decisionButton.Location = new Point(362, 485);
                        StateManager.GoToState(ISMQ_WAIT_FOR_ANSWER_ANOTHER);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Plays the answer instruction through PlayInstruction, then reopens input so the learner
        /// can pick an answer bubble.
        /// </summary>
        [State(ISMQ_WAIT_FOR_ANSWER_ANOTHER)]
        public void WaitForAnswerAnother()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[41]));
                        break;
                    }
                case 1:
                    {
                        EnableUserInput(15000, false);
						break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles a wrong answer to the story question. It disables input and the decision button
        /// and plays the incorrect sound and a follow-up audio. It then highlights one sentence of
        /// _paragraph1 while its explanation plays. Finally it clears that highlight, leaves only
        /// the first answer bubble flashing and enabled, and reopens input.
        /// </summary>
        [State(ISMQ_INCORRECT_ANOTHER)]
        public void IncorrectAnother()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    DisableUserInput(true);
					Disable(_decisionButton);
                    StateManager.WaitFor(AudioManager.Play(_incorrectSound));
                    break;
                }
                case 1:
                {
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[46]));
                    break;
                }
                case 2:
                    {
                        break;
                    }
                case 3:
                    {
                        // The highlight colour is set before HighlightText so the sentence is
                        // drawn in orange (RGB 255, 165, 0).
                        _paragraph1.SetHighlightColor(255, 165, 0);
                        // The sentence is passed as literal text, so changing the story wording in
                        // _paragraph1 means changing this string too.
                        _paragraph1.HighlightText("He was not happy. Everywhere he looked, he saw mice.",1,false,true,true);
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[47]));
                        break;
                    }
                case 4:
                    {
						// All highlighting from step 3 is removed before the instruction plays.
						_paragraph1.UnHighlightAllText();
                        StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[48]));
						// Only _answerBubble1 flashes and is enabled while bubbles 2 and 3 are
						// disabled, so the first bubble is the one answer left to pick.
						// CorrectAnother stops this flashing.
						_answerBubble1.StartFlashing();
						Disable(_answerBubble2, true);
					    Disable(_answerBubble3, true);
						_answerBubble1.Enable();
                        break;
                    }
                case 5:
                    {

                        break;
                    }
                case 6:
                    {
                        EnableUserInput(15000, false);
						break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Closes the story question. It stops any flashing from IncorrectAnother, highlights the
        /// first answer bubble, hides the decision button and plays the correct sound and praise.
        /// It then hides all four bubbles and the story screen, and only in a separate last step
        /// moves to LETS_GO.
        /// </summary>
        [State(ISMQ_CORRECT_ANOTHER)]
        public void CorrectAnother()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    // Stops the flashing IncorrectAnother may have started before this bubble is
                    // highlighted as the right answer.
                    _answerBubble1.StopFlashing();
					_answerBubble1.Highlight();
                    DisableUserInput(true);
					Hide(_decisionButton);
                    StateManager.WaitFor(AudioManager.Play(_correctSound));
                    break;
                }
                case 1:
                    {
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[49]));
						break;
					}
                case 2:
                    {
						// All four bubbles are hidden here, since AnotherTypeOfQuestion showed
						// them over the story screen, which is hidden next.
						Hide(_answerBubble1);
						Hide(_answerBubble2);
						Hide(_answerBubble3);
						Hide(_questionBubble);
                        HideStoryScreen();
						break;
					}
                case 3:
                    {
						// The transition sits in its own step, so the hiding in step 2 runs before
						// LETS_GO begins.
						StateManager.GoToState(LETS_GO);
						break;
					}
				default:
					{
						StateManager.RepeatInteraction();
						break;
					}
			}
		}

        /// <summary>
        /// Shared ending for CorrectAnother and TTCCorrect. Step 0 loads the Alex3 video and
        /// releases the activity's event handlers. Step 1 plays the video full screen from the
        /// origin. Step 2 disposes it, sets the nav bar's LetsGo button and shows the nav bar, and
        /// plays an instruction. Step 3 reopens input.
        /// </summary>
        [State(LETS_GO)]
        public void LetsGoState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // The video is created one step before it is positioned and played, so
                        // initialization and playback fall in separate interactions.
                        _video = InitializeVideo("Alex3");
                        DisposeEventHandlers();
						break;
                    }
                case 1:
                    {
                        _video.Location = QuaviTix.Point.Origin;
                        StateManager.WaitFor(_video.Play());
                        break;
                    }
                case 2:
                    {
                        // The video is disposed right after playback. The _video field is reused
                        // by later states, which assign a new video to it each time.
                        _video.Dispose();
                        NavBar.EnableButton(NavBarButton.LetsGo, false);
                        NavBar.LegacyShow(false);

                        StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[67]));
                        break;
                    }
                case 3:
                    {
                        EnableUserInput(15000, false);
						break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        //***** TTC States *****

        [State(TTC_INTRO)]
        public void TTCIntro()
        {
            // Loads and configures the TTC media in two steps, plays an intro over the question
            // screen, then shows the book cover. The title, author and illustrator are each
            // highlighted while their audio plays. Steps 7 to 12 read pages 0 to 5 one per step.
            // Step 13 puts the book offscreen, releases the TTC media, loads misc audio set 0 and
            // shows the question screen with both arrows enabled. The question and three answers
            // are then read with highlights, followed by an instruction and reopened input.
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        DisableUserInput(true);
                        LoadMediaTTC();
						break;
                    }
                case 1:
                    {
                        // The gray sprite is given to the decision button before ConfigureMediaTTC
                        // runs in the same step; State1_2 follows the same order before
                        // ConfigureMediaISMQ.
                        _decisionButton.GraySprite = InitializeGraphic("DecisionButtonGray", _decisionButton);
                        
                        ConfigureMediaTTC();
                        break;
                    }
                case 2:
                    {
                        HideBookCoverTTC();
                        // ShowQuestionScreenTTC is called with false here and with true in step 13
                        // and in TTCSecondIncorrect.
                        ShowQuestionScreenTTC(false);
                        
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[51]));
                        break;
                    }
                case 3:
                    {
                        HideQuestionScreenTTC();
                        break;
                    }
                case 4:
                    {
                        ShowBookCoverTTC();
                        _titleTtc.Highlight();
                        StateManager.WaitFor(AudioManager.Play(_trickingTheCrocodiles));
                        break;
                    }
                case 5:
                    {
                        _titleTtc.Unhighlight();
                        _author.Highlight();
                        StateManager.WaitFor(AudioManager.Play(_retoldByClydieWakeField));
                        break;
                    }
                case 6:
                    {
                        _author.Unhighlight();
                        _illustratorArt.Highlight();
                        StateManager.WaitFor(AudioManager.Play(_illustrator));
                        break;
                    }
                case 7:
                    {
						
                        HideBookCoverTTC();
						// Each page's text is prepared for highlighting before readPage starts,
						// and the page index is Interaction minus 7. For example, step 9 prepares
						// and reads page 2.
						PrepareToHighlight(_ttc._pages[0].PageText);
                    	StateManager.WaitFor(_ttc.readPage(0));
                        break;
                    }
                case 8:
                    {
						PrepareToHighlight(_ttc._pages[1].PageText);
						StateManager.WaitFor(_ttc.readPage(1));
                        break;
                    }
                case 9:
                    {

                        PrepareToHighlight(_ttc._pages[2].PageText);
						StateManager.WaitFor(_ttc.readPage(2));
						break;
                    }
                case 10:
                    {
						PrepareToHighlight(_ttc._pages[3].PageText);
						StateManager.WaitFor(_ttc.readPage(3));
                        break;
                    }
                case 11:
                    {
						PrepareToHighlight(_ttc._pages[4].PageText);
						StateManager.WaitFor(_ttc.readPage(4));
                        break;
                    }
                case 12:
                    {
						PrepareToHighlight(_ttc._pages[5].PageText);
						StateManager.WaitFor(_ttc.readPage(5));
                        break;
                    }
                case 13:
                    {
						// The book is moved to the offscreen location rather than hidden.
						// TTCSecondIncorrect later moves it back to (39, 15) to reread a page.
						_ttc.Location = SpriteConstants.OffscreenLocation;
						DisposeMediaTTC();
						// Misc audio set 0 is loaded for the TTC question, while CorrectPiece
						// loads set 2 after the last ISMQ piece.
						LoadMiscAudio(GetMiscAudios(0));
                        ShowQuestionScreenTTC(true);
						_arrowLeft.Enable();
					    _arrowRight.Enable();
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[52]));
                        break;
                    }
                case 14:
                    {
                        // The question and each answer bubble are lit in turn, each unhighlighted
                        // at the start of the following step.
                        _questionText.Highlight();
                        StateManager.WaitFor(AudioManager.Play(GetTTCAudio(TTC_AUDIO.QUESTION)));
                        break;
                    }
                case 15:
                    {
                        _questionText.Unhighlight();
                        _answerBubble1.Highlight();
                        StateManager.WaitFor(AudioManager.Play(GetTTCAudio(TTC_AUDIO.ANSWER_A)));
                        break;
                    }
                case 16:
                    {
                        _answerBubble1.Unhighlight();
                        _answerBubble2.Highlight();
                        StateManager.WaitFor(AudioManager.Play(GetTTCAudio(TTC_AUDIO.ANSWER_B)));
                        break;
                    }
                case 17:
                    {
                        _answerBubble2.Unhighlight();
                        _answerBubble3.Highlight();
                        StateManager.WaitFor(AudioManager.Play(GetTTCAudio(TTC_AUDIO.ANSWER_C)));
                        break;
                    }
                case 18:
                    {
                        _answerBubble3.Unhighlight();
						// This is the same instruction WaitForAnswerAnother plays before it
						// reopens input.
						StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[41]));
                        break;
                    }
                case 19:
                    {
                        EnableUserInput(15000, false);
						break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// First wrong TTC answer. It plays the incorrect sound, then highlights a phrase of the
        /// question chosen by _setState while the TTC incorrect audio plays, removes that highlight
        /// while an instruction plays, and reopens input. A _setState of 4 uses one phrase, 6 and 8
        /// highlight nothing, and any other value uses the default phrase.
        /// </summary>
        [State(TTC_FIRST_INCORRECT)]
        public void TTCFirstIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        DisableUserInput(true);
                        StateManager.WaitFor(AudioManager.Play(_incorrectSound));
						break;
                    }
                case 1:
                    {
                        switch (_setState)
                        {
                            case 4:
                            {
                                // Steps 1 and 2 must name the same literal phrase for each
                                // _setState value, so that the unhighlight in step 2 clears what
                                // was lit here.
                                _questionText.HighlightText("line up across the river",1,true,true,true);
                                break;
                            }
                            case 6:
                            {
                                break;
                            }
                            case 8:
                            {
                                break;
                            }
                            default:
                            {
                                _questionText.HighlightText("Sang Kancil's problem",1,true,true,true);
                                 break;
                            }
                        }
                        // The incorrect audio plays for every _setState value, whether or not a
                        // phrase was highlighted.
                        StateManager.WaitFor(AudioManager.Play(GetTTCAudio(TTC_AUDIO.INCORRECT_1)));
                        break;
                    }
                case 2:
                    { 
                            switch (_setState)
                            {
                                case 4:
                                {
                                    _questionText.UnHighlightText("line up across the river",1,true,true);
                                    break;
                                }
                                case 6:
                                {
                                    break;
                                }
                                case 8:
                                {
                                    break;
                                }
                                default:
                                {
                                    _questionText.UnHighlightText("Sang Kancil's problem",1,true,true);
                                    break;
                                }
                            }
                        StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[61]));
                        break;
                    }
                    
                case 3:
                    {
                        EnableUserInput(15000, false);
						break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Second wrong TTC answer. After the incorrect sound and two audio clips, it hides the
        /// question screen and rereads the story page that holds the answer. For a _setState of 8
        /// it also rereads page 5. It then moves the book offscreen again, shows the question
        /// screen with the correct answer flashing, plays the show-answer audio and reopens input.
        /// </summary>
        [State(TTC_SECOND_INCORRECT)]
        public void TTCSecondIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.Play(_incorrectSound));
                    break;
                }
                case 1:
                    {
                       
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[46]));
                        break;
                    }
                case 2:
                    {
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[63]));
                        break;
                    }
                
                case 3:
                    {
                        // The page to reread follows _setState: 4 gives page 2, 6 gives page 1, 8
                        // gives page 4, and any other value gives page 0. For example, a _setState
                        // of 8 reads page 4 in this step and page 5 in step 4.
                        int pageNumber;
                        switch (_setState)
                        {
                            case 4:
                                {
                                    pageNumber = 2;
                                    break;
                                }
                            case 6:
                                {
                                    pageNumber = 1;
                                    break;
                                }
                          case 8:
                                {
                                    pageNumber = 4;
                                    break;
                                }
                          default:
                                {
                                    pageNumber = 0;
                                    break;
                                }
                        }
                         // Highlighting left on the page from the intro reading is cleared before
                         // the page is prepared and read again.
                         _ttc._pages[pageNumber].PageText.UnHighlightAllText();
						HideQuestionScreenTTC();
						_ttc.Location = new Point(39, 15);
						// The book is brought back to (39, 15) and its pages go to the Z_VIDEO
						// layer while the question screen is hidden.
						_ttc._PageZindex = Z_VIDEO;
						PrepareToHighlight(_ttc._pages[pageNumber].PageText);
                        StateManager.WaitFor(_ttc.readPage(pageNumber));
                        break;
                    }
                    
                case 4:
                    {
                        // Only a _setState of 8 needs a second page; for other values this step
                        // does nothing.
                        if (_setState == 8)
                        {
                            _ttc._pages[5].PageText.UnHighlightAllText();
							HideQuestionScreenTTC();
							_ttc.Location = new Point(39, 15);
							_ttc._PageZindex = Z_VIDEO;
							PrepareToHighlight(_ttc._pages[5].PageText);
                            StateManager.WaitFor(_ttc.readPage(5));
                        }
                        break;
                    }
                case 5:
                    {
						_ttc.Location = SpriteConstants.OffscreenLocation;
						ShowQuestionScreenTTC(true);
						// The flashing correct answer is the one TTCCorrect later highlights.
						_correctAnswer.StartFlashing();
                        StateManager.WaitFor(AudioManager.PlayInstruction(GetTTCAudio(TTC_AUDIO.SHOW_ANSWER)));
                        break;
                    }
                case 6:
                {
					// DataSet 2 skips this instruction, while TTCCorrect plays an extra clip only
					// for DataSet 2.
					if (DataSet != 2)
					    StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[48]));
                    break;
                }
                case 7:
                {
                    EnableUserInput(15000, false);
					break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                    }
            }
        }

        /// <summary>
        /// Correct TTC answer. It releases event handlers and disables input, plays the correct
        /// sound and highlights the answer. It adds one more clip for DataSet 2, plays the TTC
        /// correct audio, then hides the question screen and goes to LETS_GO.
        /// </summary>
        [State(TTC_CORRECT)]
        public void TTCCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Event handlers are released before input is disabled. LetsGoState calls
                        // DisposeEventHandlers again in its first step.
                        DisposeEventHandlers();
                        DisableUserInput(true);
                        StateManager.WaitFor(AudioManager.Play(_correctSound));
                        _correctAnswer.Highlight();
                        break;
                    }
                case 1:
                    {
                        if (DataSet == 2)
                        {
                            
                            StateManager.WaitFor(AudioManager.Play(_ismqAudios[65]));
                        }
                        break;
                        
                    }
                case 2:
                    {
						StateManager.WaitFor(AudioManager.Play(GetTTCAudio(TTC_AUDIO.CORRECT)));
                        break;
                    }
                case 3:
                    {
						HideQuestionScreenTTC();
							StateManager.GoToState(LETS_GO);
                        	break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }
        //***** ISMQ2 States *****
        [State(ISMQ2_INTRO)]
        public void State1_2()
        {
            // ISMQ2 intro. It loads the ISMQ media and the intro video, configures the media, and
            // plays the resized intro video centred on screen. It then swaps to the Alex1 video
            // over the shown background and plays it full screen. Finally it places the pieces,
            // disposes the video and goes to ISMQ2_CHOOSE_PIECE_TO_EXPLAIN.
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        DisableUserInput(true);
                        LoadMediaISMQ();
                        _video = InitializeVideo("ISMQ_intro");
                        _video.Visible = true;
                        break;
                    }
                case 1:
                    {
                        _decisionButton.GraySprite = InitializeGraphic("DecisionButtonGray", _decisionButton);
                        ConfigureMediaISMQ();
                        _video.Resize(768, 422, true);
                        // RegPoint is set to the video's centre, computed from its size after
                        // Resize, so Location (400, 300) refers to that centre. For example, a 768
                        // × 422 video gets RegPoint (384, 211).
                        _video.RegPoint = new QuaviTix.Point(_video.Width / 2, _video.Height / 2);
                        _video.Location = new QuaviTix.Point(400, 300);
                        StateManager.WaitFor(_video.Play());
                        break;
                    }
                case 2:
                    {
                        // The intro video is disposed before _video is reassigned, since the field
                        // holds one video at a time.
                        _video.Dispose();
                        _video = InitializeVideo("Alex1");
                        Show(_background);
                        break;
                    }
                case 3:
                    {
                        _video.Location = QuaviTix.Point.Origin;
                        _video.ZIndex = Z_VIDEO;
                        StateManager.WaitFor(_video.Play());
                        break;
                    }
                case 4:
                    {
                        // The pieces are placed after Alex1 has finished playing and before the
                        // video is disposed and the next state starts.
                        PlacePieces();
                        _video.Dispose();
                        
                        StateManager.GoToState(ISMQ2_CHOOSE_PIECE_TO_EXPLAIN);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Prompts for the next piece to explain. If any piece is already explained, it plays
        /// _ismqAudios[14] and waits for it. On a first visit, no playback is handed to WaitFor;
        /// _ismqAudios[1] is passed to SetLastInstruction instead. Step 1 reopens input.
        /// </summary>
        [State(ISMQ2_CHOOSE_PIECE_TO_EXPLAIN)]
        public void ClickAPiece2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        if (AnyPiecesExplained())
                            StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[14]));
                        else
                            AudioManager.SetLastInstruction(_ismqAudios[1]);
                        break;
                    }
                case 1:
                    {
                        EnableUserInput(15000, false);
						break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Explains the piece at _selectedIndex. It stops every small piece from flashing and marks
        /// the piece explained, then shows the large piece over a dim screen while its name plays.
        /// Next it adds the large illustration while the explanation plays. It then clears the
        /// overlay, shows the small illustration, and routes back to choosing or on to
        /// ISMQ2_EXPLORE_MORE.
        /// </summary>
        [State(ISMQ2_EXPLAIN_PIECE)]
        public void ExplainPiece2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        DisableUserInput(true);
                        foreach (Graphic piece in _smallPieces)
                            piece.StopFlashing();
                        // Marking in step 0 makes AllPiecesExplained in step 2 include this piece,
                        // and makes AnyPiecesExplained true on the next visit to
                        // ISMQ2_CHOOSE_PIECE_TO_EXPLAIN.
                        _explained[_selectedIndex] = true;
                        Show(_dimScreen);
                        Show(_largePieces[_selectedIndex]);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_pieceNames[_selectedIndex]));
                        break;
                    }
                case 1:
                    {
                        Show(_largeIllustrations[_selectedIndex]);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_pieceExplanations[_selectedIndex]));
                        break;
                    }
                case 2:
                    {
                        Hide(_dimScreen);
                        Hide(_largePieces[_selectedIndex]);
                        Hide(_largeIllustrations[_selectedIndex]);
                        // The small illustration stays on the map as a record of the explained
                        // piece after the large views are hidden.
                        Show(_smallIllustrations[_selectedIndex]);
                        if (!AllPiecesExplained())
                            StateManager.GoToState(ISMQ2_CHOOSE_PIECE_TO_EXPLAIN);
                        else
                            StateManager.GoToState(ISMQ2_EXPLORE_MORE);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Lets the learner revisit pieces once all are explained. It sets the Continue button on
        /// the nav bar and shows the nav bar, plays an explanation only on the first visit, and
        /// enables every small piece. Step 1 reopens input and records _ismqAudios[13] as the last
        /// instruction.
        /// </summary>
        [State(ISMQ2_EXPLORE_MORE)]
        public void ExploreMore2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        NavBar.EnableButton(NavBarButton.Continue, false);
                        NavBar.LegacyShow(false);
                        // _exploreMoreExplained is set as soon as the explanation starts, so later
                        // visits skip it. Nothing in this state clears the flag.
                        if (!_exploreMoreExplained)
                        {
                            StateManager.WaitFor(AudioManager.Play(_ismqAudios[12]));
                            _exploreMoreExplained = true;
                        }
                        foreach (Graphic c in _smallPieces)
                            c.Enable();
                        break;
                    }
                case 1:
                    {
                        EnableUserInput(15000, false);
                        AudioManager.SetLastInstruction(_ismqAudios[13]);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Plays the Alex2 video full screen after hiding the explain screen, then disposes it and
        /// goes to ISMQ2_READ_STORY. The video is created in step 0, one step before it is placed
        /// and played.
        /// </summary>
        [State(ISMQ2_EXPLANATION_RECAP)]
        public void ExplanationRecap2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        DisableUserInput(true);
                        _video = InitializeVideo("Alex2");
                        break;
                    }
                case 1:
                    {
                        _video.Location = QuaviTix.Point.Origin;
                        HideExplainScreen();

                        StateManager.WaitFor(_video.Play());
                        break;
                    }
                case 2:
                    {
                        _video.Dispose();
                        StateManager.GoToState(ISMQ2_READ_STORY);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads the story aloud. It shows the story and plays an intro, then reads the title and
        /// four paragraphs, each prepared for highlighting before its audio plays. It clears the
        /// highlight on _cuePointParagraph and plays a closing clip. Step 7 moves the story map
        /// icon and swaps the ISMQ0 media for ISMQ1. The last step reopens input while an
        /// instruction plays.
        /// </summary>
        [State(ISMQ2_READ_STORY)]
        public void ReadStory2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        
                        ShowNotMiceStory();
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[15]));
                        break;
                    }
                case 1:
                    {
                        PrepareToHighlight(_title);
						// _cuePointParagraph starts at the title, and a new empty dictionary
						// replaces any occurrence counts left from an earlier pass through this
						// state.
						_cuePointParagraph = _title;
						_occurrenceTracker = new Dictionary<string, int>();
						StateManager.WaitFor(AudioManager.Play(_ismqMiceTitle));
						break;
                    }
                case 2:
                    {
                        PrepareToHighlight(_paragraph1);
                        StateManager.WaitFor(AudioManager.Play(_ismqMiceLine1));
						break;
                    }
                case 3:
                    {
                        PrepareToHighlight(_paragraph2);
						StateManager.WaitFor(AudioManager.Play(_ismqMiceLine2));
                        break;
                    }
                case 4:
                    {
                        PrepareToHighlight(_paragraph3);
						StateManager.WaitFor(AudioManager.Play(_ismqMiceLine3));
                        break;
                    }
                case 5:
                    {
                        PrepareToHighlight(_paragraph4);
						StateManager.WaitFor(AudioManager.Play(_ismqMiceLine4));
                        break;
                    }
                case 6:
                    {
						// This unhighlights whatever paragraph _cuePointParagraph refers to when
						// the reading ends.
						_cuePointParagraph.UnHighlightAllText();
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[16]));
                        break;
                    }
                case 7:
                    {
                        // The story map icon is moved to (5, 57) before the media swap.
                        // ChoosePieceToAnswer2 later stops its flashing and hides it.
                        _storyMapIcon.Location = new Point (5,57);
						DisposeMediaISMQ0();
						LoadMediaISMQ1();
                        break;
                    }
                case 8:
                {
                    // Unlike most waiting steps, input is enabled in the same step that plays the
                    // instruction, so the learner can act while it plays.
                    EnableUserInput(15000, false);

                    StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[17]));

                    break;
                }    
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Starts answering. It stops the story map icon flashing and hides it, disables input and
        /// plays an instruction, then reopens input in step 1. The playback here is not passed to
        /// WaitFor, unlike most steps in this file.
        /// </summary>
        [State(ISMQ2_CHOOSE_PIECE_TO_ANSWER)]
        public void ChoosePieceToAnswer2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        _storyMapIcon.StopFlashing();
                        _storyMapIcon.Visible = false;
                        DisableUserInput(true);
                        AudioManager.PlayInstruction(_ismqAudios[18]);
                        break;
                    }
                case 1:
                    {
                        EnableUserInput(15000, false);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Plays the answer prompt for the piece at _selectedIndex, then reopens input.
        /// </summary>
        [State(ISMQ2_WAIT_FOR_ANSWER_PIECE)]
        public void WaitForAnswerPiece2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        DisableUserInput(true);
                        // _selectedIndex picks the prompt from _answerPiecePrompts, so it must
                        // hold a valid piece index before this state is entered. The same index
                        // also selects from the other per-piece arrays.
                        AudioManager.PlayInstruction(_answerPiecePrompts[_selectedIndex]);
                        break;
                    }
                case 1:
                    {
                        EnableUserInput(15000, false);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }
	}
}
