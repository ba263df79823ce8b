/*
 * Drives the NoteThis activity through an automated test run and checks that it reaches the
 * expected states. Each [State(n)] handler first asks the automation whether to end early. It then
 * runs the base activity's handler, logging any exception from it as an activity error, and acts
 * on the current interaction number. Interaction 0 reports the state to VerifyFlow. Other
 * interactions simulate mouse input as short sequences, using _automation.State as a step counter:
 * click a sprite, move the pointer, then release the button, which resets the counter to 0. Shared
 * fields record which note or word was aimed at and whether that choice was deliberately wrong.
 * Validation states compare these fields with the state the activity actually reached and clear
 * _passed on a mismatch, and State18 posts that result.
 */
using System;
using System.Xml.Serialization;
using Imagine.Activities.NoteThis;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Hosting;
using Imagine.Interface.Hosting.Events;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.StateManagement;
using Imagine.Interface.UI;
using UnityEngine;

namespace Imagine.Activities.Test_NoteThis
{
	[AutomationActivityTest]
	public class Test_NoteThis : NoteThis.NoteThis
	{
		/// <summary>
		/// Automation service that supplies the Controller for simulated input, the step counter,
		/// the expected Flow list and the error and result reporting calls.
		/// </summary>
		private readonly IAutomation _automation;
		private readonly ILogger _logger;
		private readonly IAutomationDetector _automationDetector;

		/// <summary>
		/// Reference time, set at construction, at State9 interaction 3 and at State17 interaction
		/// 1. State17 interaction 2 measures elapsed milliseconds from it.
		/// </summary>
		private DateTime _started;

		/// <summary>
		/// Clock supplied by the constructor's caller. All timing in this class reads it instead of
		/// DateTime.Now.
		/// </summary>
		private readonly IDateTime _dateTime;

		/// <summary>
		/// Holds -1 until a handler copies StateManager.Interaction into it. Each handler refreshes
		/// it before its switch.
		/// </summary>
		private int _currentInteraction = -1;
		/// <summary>
		/// Starts true, and every failed check sets it false. State18 passes it through
		/// VerifyFlowAtEnd and posts it as the final result.
		/// </summary>
		private bool _passed = true;

		/// <summary>
		/// Set true after State11 releases the dragged word and cleared at State11 interaction 2.
		/// It keeps the word from being dragged twice, and State12 requires it to be true.
		/// </summary>
		private bool spriteAlreadyDropped = false;
		/// <summary>
		/// Index into test_stickyNotes and the base index into test_dottedBoxes. State4 adds one
		/// after a correct placement, and State8 interaction 5 resets it to 0.
		/// </summary>
		private int stickyNoteIndex = 0;
		/// <summary>
		/// Either 0 or 1, added to stickyNoteIndex to pick the target dotted box. A value of 1 aims
		/// at the next box instead of the matching one.
		/// </summary>
		private int stickyNoteOffset = 0;
		private int waitTime = 1250;
		/// <summary>
		/// Passed as the last argument of ClickOnSprite in State16. It drops by 2 after each
		/// sticker release, so it goes 0, -2, -4 and so on.
		/// </summary>
		private int xOffSet = 0;
		/// <summary>
		/// Whether the last placement aimed at the matching box. State4 expects it to be true and
		/// State5 expects it to be false.
		/// </summary>
		private bool spellWordCorrect = true;
		/// <summary>
		/// True until State15 interaction 3 clears it. While it is true, State13 drags a word other
		/// than the correct one.
		/// </summary>
		private bool pickWrongWord = true;
		/// <summary>
		/// Index into test_myWords of the word being dragged in State13 or State15.
		/// </summary>
		private int currentWordSelection;
		/// <summary>
		/// False at start and after State8 interaction 5, and set true by State4. While it is false
		/// and the word has more than one letter, placements aim at the wrong box.
		/// </summary>
		private bool FirstLetterDone = false;
		/// <summary>
		/// Makes State18 post the final result only once. Later calls take the other branch.
		/// </summary>
		private bool posted = false;
		
		/// <summary>
		/// Records the start time, registers this activity with the automation and fills the
		/// expected flow list before any state runs.
		/// </summary>
		public Test_NoteThis(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector) : base(dependencies)
		{
			_dateTime = dateTime;
			_started = _dateTime.Now;
			_automation = auto;
			_logger = dependencies.Logger;
			_automationDetector = automationDetector;

			_automation.SetupAutomation(this, true);
			SetFlow();
		}

		/// <summary>
		/// Interaction 0 records the flow, hides the UtilBar if it is showing and, outside GUI
		/// mode, loads 56 sticker graphics: 7 backgrounds, 7 sticker sheets and 6 stickers for each
		/// of 7 themes. Any other interaction resets the step counter so later drags start from
		/// step 0.
		/// </summary>
		[State(1)]
		public void State1()
		{
			// When the automation says the run should end, LetsGo is called and the handler
			// returns before the base state runs.
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				// The inner try keeps a failure in the activity's own handler from skipping the
				// automation steps below. The outer catch logs failures in those steps as
				// automation errors.
				try
				{
					base.State1();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						if (UtilBar.IsShowing == true)
						{
							_logger.Info("**** DEBUG **** -- Disable the UtilBar!");
							UtilBar.Disable();
						}

						// Graphics are loaded only when not in GUI mode.
						if (!(_automationDetector.IsGUIMode))
						{

							// Load all the Sprites in the activity
							InitializeGraphic("sticker_background_desert");
							InitializeGraphic("sticker_background_forest");
							InitializeGraphic("sticker_background_ocean");
							InitializeGraphic("sticker_background_savana");
							InitializeGraphic("sticker_background_school");
							InitializeGraphic("sticker_background_snow");
							InitializeGraphic("sticker_background_space");
							InitializeGraphic("stickersheet_desert");
							InitializeGraphic("stickersheet_forest");
							InitializeGraphic("stickersheet_ocean");
							InitializeGraphic("stickersheet_savana");
							InitializeGraphic("stickersheet_school");
							InitializeGraphic("stickersheet_snow");
							InitializeGraphic("stickersheet_space");
							InitializeGraphic("sticker_desert_1");
							InitializeGraphic("sticker_desert_2");
							InitializeGraphic("sticker_desert_3");
							InitializeGraphic("sticker_desert_4");
							InitializeGraphic("sticker_desert_5");
							InitializeGraphic("sticker_desert_6");
							InitializeGraphic("sticker_forest_1");
							InitializeGraphic("sticker_forest_2");
							InitializeGraphic("sticker_forest_3");
							InitializeGraphic("sticker_forest_4");
							InitializeGraphic("sticker_forest_5");
							InitializeGraphic("sticker_forest_6");
							InitializeGraphic("sticker_ocean_1");
							InitializeGraphic("sticker_ocean_2");
							InitializeGraphic("sticker_ocean_3");
							InitializeGraphic("sticker_ocean_4");
							InitializeGraphic("sticker_ocean_5");
							InitializeGraphic("sticker_ocean_6");
							InitializeGraphic("sticker_savana_1");
							InitializeGraphic("sticker_savana_2");
							InitializeGraphic("sticker_savana_3");
							InitializeGraphic("sticker_savana_4");
							InitializeGraphic("sticker_savana_5");
							InitializeGraphic("sticker_savana_6");
							InitializeGraphic("sticker_school_1");
							InitializeGraphic("sticker_school_2");
							InitializeGraphic("sticker_school_3");
							InitializeGraphic("sticker_school_4");
							InitializeGraphic("sticker_school_5");
							InitializeGraphic("sticker_school_6");
							InitializeGraphic("sticker_snow_1");
							InitializeGraphic("sticker_snow_2");
							InitializeGraphic("sticker_snow_3");
							InitializeGraphic("sticker_snow_4");
							InitializeGraphic("sticker_snow_5");
							InitializeGraphic("sticker_snow_6");
							InitializeGraphic("sticker_space_1");
							InitializeGraphic("sticker_space_2");
							InitializeGraphic("sticker_space_3");
							InitializeGraphic("sticker_space_4");
							InitializeGraphic("sticker_space_5");
							InitializeGraphic("sticker_space_6");
						}
						break;
					default:
						// Clears the step counter so that a drag in a later state starts from its
						// first step.
						_automation.State = 0;
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// Splits the sticky-note drag across two interactions. Interaction 10 clicks the current
		/// note at step 0, and interaction 11 at step 1 moves the pointer onto a dotted box. A
		/// later call to interaction 11 in any other step resets the counter and releases the
		/// button, completing the drop.
		/// </summary>
		[State(2)]
		public void State2()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State2();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 10:
						if (_automation.State == 0)
						{
							_automation.State++;
							_automation.Controller.ClickOnSprite(test_stickyNotes[stickyNoteIndex]);
						}
						break;
					case 11:
						if (_automation.State == 1)
						{
							_automation.State++;
							// For a multi-letter word whose first letter is not yet done, the
							// target is the next box and the placement is marked wrong. Otherwise
							// it is the matching box. Example: stickyNoteIndex 0 with a
							// three-letter word targets box 1 and expects State5. A one-letter
							// word always targets box 0.
							if ((test_currWord.Length > 1) && !FirstLetterDone)
							{
								stickyNoteOffset = 1;
								spellWordCorrect = false;
							}
							else
							{
								spellWordCorrect = true;
								stickyNoteOffset = 0;
							}
							Point fitPoint = new Point();
							// Centre of the chosen box: its Location plus half its Height and
							// Width. Example: a box at (100, 200) sized 60 by 40 gives (130, 220).
							fitPoint.Y = test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Location.Y + (test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Height / 2);
							fitPoint.X = test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Location.X + (test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Width / 2);
							_automation.Controller.SetMousePosition(fitPoint);
						}
						else
						{
							_automation.State = 0;
							_automation.Controller.ReleaseMouseButton();
						}
						break;

				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//3.packDrop
		[State(3)]
		public void State3()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State3();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 1:
						if (_automation.State == 0)
						{
							_automation.State++;
							_automation.Controller.ClickOnSprite(test_stickyNotes[stickyNoteIndex]);
						}
						else if (_automation.State == 1)
						{
							_automation.State++;
							if ((test_currWord.Length > 1) && !FirstLetterDone)
							{
								stickyNoteOffset = 1;
								spellWordCorrect = false;
							}
							else
							{
								spellWordCorrect = true;
								stickyNoteOffset = 0;
							}
							Point fitPoint = new Point();
							fitPoint.Y = test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Location.Y + (test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Height / 2);
							fitPoint.X = test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Location.X + (test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Width / 2);
							_automation.Controller.SetMousePosition(fitPoint);
						}
						else if (_automation.State == 2)
						{
							_automation.State = 0;
							_automation.Controller.ReleaseMouseButton();
						}
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//4.Correct Validation
		[State(4)]
		public void State4()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State4();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// A correct validation moves on to the next sticky note and marks the
						// first letter done, so later placements aim at matching boxes. Reaching
						// this state after a deliberately wrong placement fails the test.
						stickyNoteIndex++;
						FirstLetterDone = true;
						if (!spellWordCorrect) { _logger.Error("**AUTOMATION TEST FAILED** - In Correct Answer state spelling the word incorrectly - (" + test_currWord + ")"); _passed = false; }
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//5.Wrong Validation
		[State(5)]
		public void State5()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State5();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// Reaching the wrong-answer state after a correct placement fails the
						// test.
						if (spellWordCorrect) {	_logger.Error("**AUTOMATION TEST FAILED** - In Wrong Answer state spelling the word correctly - (" + test_currWord + ")"); _passed = false; }
						break;
					case 1:
						if (_automation.State == 0)
						{
							_automation.State++;
							_automation.Controller.ClickOnSprite(test_stickyNotes[stickyNoteIndex]);
						}
						else if (_automation.State == 1)
						{
							_automation.State++;
							// Picks the box the same way as State3, except that the else branch
							// sets only the offset and leaves spellWordCorrect as it was.
							if ((test_currWord.Length > 1) && !FirstLetterDone)
							{
								stickyNoteOffset = 1;
								spellWordCorrect = false;
							}
							else
							{
								stickyNoteOffset = 0;
							}
							Point fitPoint = new Point();
							fitPoint.Y = test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Location.Y + (test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Height / 2);
							fitPoint.X = test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Location.X + (test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Width / 2);
							_automation.Controller.SetMousePosition(fitPoint);
						}
						else if (_automation.State == 2)
						{
							_automation.State = 0;
							_automation.Controller.ReleaseMouseButton();
						}
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//6.Try again validation
		[State(6)]
		public void State6()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State6();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 5:
						if (_automation.State == 0)
						{
							_automation.State++;
							_automation.Controller.ClickOnSprite(test_stickyNotes[stickyNoteIndex]);
						}
						else if (_automation.State == 1)
						{
							_automation.State++;
							// Try-again always aims at the matching box and marks the placement
							// correct.
							spellWordCorrect = true;
							stickyNoteOffset = 0;

							Point fitPoint = new Point();
							fitPoint.Y = test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Location.Y + (test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Height / 2);
							fitPoint.X = test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Location.X + (test_dottedBoxes[(stickyNoteIndex + stickyNoteOffset)].Width / 2);
							_automation.Controller.SetMousePosition(fitPoint);
						}
						else if (_automation.State == 2)
						{
							_automation.State = 0;
							_automation.Controller.ReleaseMouseButton();
						}
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//7.auto reset
		[State(7)]
		public void State7()
		{
			// Runs the base handler through EmptyAutomationState with the current state and
			// interaction, without adding any simulated input.
			_automation.EmptyAutomationState(base.State7, StateManager.State, StateManager.Interaction);
		}

		//8.start
		[State(8)]
		public void State8()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State8();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 5:
						// Starts a new round from the first note with the first letter not done.
						// Each call then either clicks the record sprite or releases a button that
						// is already pressed, so successive calls alternate between the two.
						stickyNoteIndex = 0;
						FirstLetterDone = false;

						if (!(_automation.Controller.IsMouseButtonPressed()))
						{
							_automation.Controller.ClickOnSprite(test_recordNormal);
						}
						else
						{
							_automation.Controller.ReleaseMouseButton();
						}
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//9.end
		[State(9)]
		public void State9()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State9();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 1:
						// Interaction 1 clicks the stop sprite. Interaction 3 restarts the timer
						// and releases the button.
						_automation.Controller.ClickOnSprite(test_stopNormal);
						break;
					case 3:
						_started = _dateTime.Now;
						_automation.Controller.ReleaseMouseButton();
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//10.Place Sticky
		[State(10)]
		public void State10()
		{
			// Like State7, it only wraps the base handler through EmptyAutomationState.
			_automation.EmptyAutomationState(base.State10, StateManager.State, StateManager.Interaction);
		}

		//11.Spell word
		[State(11)]
		public void State11()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State11();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 2:
						// Clears the drop flag so the new word can be dragged once at interaction
						// 6.
						spriteAlreadyDropped = false;
						break;
					case 5:
						// Releases any button still held from an earlier step before the word drag
						// starts.
						if (_automation.Controller.IsMouseButtonPressed())
						{
							_automation.Controller.ReleaseMouseButton();
						}
						break;
					case 6:
						// Step 0 runs only if the word has not been dropped yet, so the drag
						// happens once per word until interaction 2 clears the flag.
						if (((_automation.State == 0) && !(spriteAlreadyDropped)))
						{

							_automation.State++;
							_automation.Controller.ClickOnSprite(test_targetWord);
						}
						else if (_automation.State == 1)
						{
							  _automation.State++;
							Point fitPoint = new Point();
							// Target point: X is the sentence X plus the blank's X plus 0.5, and Y
							// is the sentence's vertical centre. Example: a sentence at (50, 300)
							// with height 40 and the blank at X 120 gives (170.5, 320).
							fitPoint.X = (test_blankSentence.X + test_blankLoc.X + .5);
							fitPoint.Y = (test_blankSentence.Y + (test_blankSentence.Height / 2));
							_automation.Controller.SetMousePosition(fitPoint);
						}
						else if (_automation.State == 2)
						{
							_automation.State = 0;
							spriteAlreadyDropped = true;
							_automation.Controller.ReleaseMouseButton();
						}
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//12.After Drop
		[State(12)]
		public void State12()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State12();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// This state must follow the drop done in State11. If the flag is still
						// false, the test fails.
						if (!spriteAlreadyDropped) { _logger.Error("**AUTOMATION TEST FAILED** - Word was not dropped yet, but code is in the dropped state 12 - (" + test_currWord + ")"); _passed = false; }
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//13.Word choice
		[State(13)]
		public void State13()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State13();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 4:
						// Drags a word onto the centre of the open notebook in three steps.
						if (_automation.State == 0)
						{
							_automation.State++;
							if (pickWrongWord)
							{
								// test_wordNum - 1 is the index of the correct word. The wrong
								// pick is the word before it, or index 1 when the correct word is
								// at index 0. Example: wordNum 3 picks index 1, and wordNum 1
								// picks index 1.
								if ((test_wordNum - 1) == 0)
								{
									currentWordSelection = (test_wordNum);
								}
								else
								{
									currentWordSelection = test_wordNum - 2;
								}
							}
							else
							{
								currentWordSelection = (test_wordNum - 1);
							}
							_automation.Controller.ClickOnSprite(test_myWords[currentWordSelection].ParentSprite);
						}
						else if (_automation.State == 1)
						{
							_automation.State++;
							Point fitPoint = new Point();
							// Centre of the notebook: its position plus half its width and half
							// its height.
							fitPoint.X = (test_notebookOpen2.X + (test_notebookOpen2.Width * .50));
							fitPoint.Y = (test_notebookOpen2.Y + (test_notebookOpen2.Height * .50));
							_automation.Controller.SetMousePosition(fitPoint);
						}
						else if (_automation.State == 2)
						{
							_automation.State = 0;
							_automation.Controller.ReleaseMouseButton();
						}
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//14.Correct Word
		[State(14)]
		public void State14()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State14();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// Reaching the correct-word state while a wrong word was being chosen
						// fails the test.
						if (pickWrongWord) { _logger.Error("**AUTOMATION TEST FAILED** - In Correct Word State 14 when wrong word was selected - (" + test_currWord + ")"); _passed = false; }
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//15.Wrong Word
		[State(15)]
		public void State15()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State15();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 3:
						// Reaching the wrong-word state fails only if the correct word had been
						// chosen. Clearing the flag afterwards makes later choices, including the
						// drag below, use the correct word.
						if (!pickWrongWord) { _logger.Error("**AUTOMATION TEST FAILED** - In Wrong Word State 15 when correct word was selected - (" + test_currWord + ")"); _passed = false; }
						pickWrongWord = false;
						break;
					case 4:
						if (_automation.State == 0)
						{
							_automation.State++;
							// Drags the correct word, at index test_wordNum - 1, onto the notebook
							// centre, in the same steps as State13.
							currentWordSelection = (test_wordNum - 1);
							_automation.Controller.ClickOnSprite(test_myWords[currentWordSelection].ParentSprite);
						}
						else if (_automation.State == 1)
						{
							_automation.State++;
							Point fitPoint = new Point();
							fitPoint.X = (test_notebookOpen2.X + (test_notebookOpen2.Width * .50));
							fitPoint.Y = (test_notebookOpen2.Y + (test_notebookOpen2.Height * .50));
							_automation.Controller.SetMousePosition(fitPoint);
						}
						else if (_automation.State == 2)
						{
							_automation.State = 0;
							_automation.Controller.ReleaseMouseButton();
						}
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//16.dismiss word choice
		[State(16)]
		public void State16()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State16();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 4:
						if (_automation.State == 0)
						{
							_automation.State++;
							int myNum = 0;

							// Maps DataSet to a sticker index from 0 to 5. DataSet 1 to 6 gives 0
							// to 5, and larger values wrap every 6. Examples: DataSet 8 gives 1,
							// and DataSet 12 gives 5.
							if (DataSet <= 6)
							{
								myNum = (DataSet - 1);
							}
							else if (((DataSet % 6) == 0))
							{
								myNum = 5;
							}
							else
							{
								myNum = ((DataSet % 6) - 1);
							}

							// Clicks the chosen sticker, passing true, 0 and the current xOffSet
							// to ClickOnSprite.
							_automation.Controller.ClickOnSprite(test_stickers[myNum], true, 0, xOffSet);
						}
						else if (_automation.State == 1)
						{
							_automation.State = 0;
							// The offset changes by -2 on each release, so the next sticker click
							// uses a different value.
							xOffSet = xOffSet - 2;
							_automation.Controller.ReleaseMouseButton();
						}
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//17.show reward
		[State(17)]
		public void State17()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State17();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// Interaction 1 starts the timer. Interaction 2 acts only between 10000 and
					// 10500 ms after that.
					case 1:
						_started = _dateTime.Now;
						break;
					case 2:
						if (((_dateTime.Now - _started).TotalMilliseconds > 10000) && ((_dateTime.Now - _started).TotalMilliseconds < 10500))
						{
							// Inside that window, a click still being processed is released,
							// passing 0 and true. Otherwise the centre of the sticker background
							// is clicked.
							if (_automation.Controller.IsProcessingClick)
							{
								_automation.Controller.ReleaseMouseButton(0, true);
							}
							else
							{
								_automation.Controller.ClickOnPoint(test_StickerBgCenter);
							}
						}
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		//18.Auto reload
		[State(18)]
		public void State18()
		{
			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State18();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 3:
						// The first call at interaction 3 folds the flow check into _passed, logs
						// the result with the DataSet, marks it posted and posts it. Later calls
						// hand the activity back through AutomationLetsGo.
						if (!posted)
						{
							_passed = _automation.VerifyFlowAtEnd(_passed);
							_logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
							posted = true;
							_automation.PostFinalResult(_passed);
						}
						else
						{
							_automation.AutomationLetsGo(this);
						}
						break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
		
		/// <summary>
		/// Registers the expected flow as the strings "1.0" through "18.0", in state order. Each
		/// entry is state number + "." + interaction 0, matching the VerifyFlow calls the handlers
		/// make at interaction 0.
		/// </summary>
		private void SetFlow()
		{
			_automation.Flow.Add((1 + "." + 0));
			_automation.Flow.Add((2 + "." + 0));
			_automation.Flow.Add((3 + "." + 0));
			_automation.Flow.Add((4 + "." + 0));
			_automation.Flow.Add((5 + "." + 0));
			_automation.Flow.Add((6 + "." + 0));
			_automation.Flow.Add((7 + "." + 0));
			_automation.Flow.Add((8 + "." + 0));
			_automation.Flow.Add((9 + "." + 0));
			_automation.Flow.Add((10 + "." + 0));
			_automation.Flow.Add((11 + "." + 0));
			_automation.Flow.Add((12 + "." + 0));
			_automation.Flow.Add((13 + "." + 0));
			_automation.Flow.Add((14 + "." + 0));
			_automation.Flow.Add((15 + "." + 0));
			_automation.Flow.Add((16 + "." + 0));
			_automation.Flow.Add((17 + "." + 0));
			_automation.Flow.Add((18 + "." + 0));
		}
	}
}
