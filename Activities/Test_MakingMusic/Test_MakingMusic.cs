/*
 * Drives the MakingMusic activity as an automated test. Each overridden state runs the base state
 * first, then on chosen interaction numbers it clicks sprites or checks counters. State1 picks a
 * music type from DataSet, and State4 picks which sound to click according to the test mode.
 * States 5, 6 and 7 then check the activity's correct, first-wrong and second-wrong responses
 * against that choice, and State10 compares the correct-answer tally with the activity's record
 * before posting _passed. Every click goes through ClickItem, which needs two calls, so callers
 * keep a flag and call again on later passes until it returns true.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.ContextHelp;
using Imagine.Interface.Sprites;
using Imagine.Interface.Components;
using Imagine.Interface.UI;
using Imagine.Interface.Net;
using Imagine.Interface.Tutorials;
using Imagine.Interface.Config;
using Imagine.Interface.Framework;

using AutomationAttributes = Imagine.Interface.Attributes;

namespace Imagine.Activities.Test_MakingMusic
{
	/// <summary>
	/// Registers the class as an activity test enabled in Standard, Random and User modes; State4
	/// also has a branch for Scripting mode.
	/// </summary>
	[Imagine.Interface.Attributes.AutomationActivityTestAttribute]
	[Imagine.Interface.Attributes.AutomationMode(Imagine.Interface.Attributes.TestModes.Standard, true)]
	[Imagine.Interface.Attributes.AutomationMode(Imagine.Interface.Attributes.TestModes.Random, true)]
	[Imagine.Interface.Attributes.AutomationMode(Imagine.Interface.Attributes.TestModes.User, true)]
	
	public class Test_MakingMusic : MakingMusic.MakingMusic
	{
		/// <summary>
		/// Correct answers chosen by the test, compared in State10 with test_correctlyChosen; the
		/// decrement in State4 interaction 14 can take it to -1.
		/// </summary>
		private int currentRight;
		/// <summary>
		/// Index from 0 to 2 into test_chooseCorrectSound.Options that the next sound click uses.
		/// </summary>
		private int soundToClick;
		/// <summary>
		/// Set in State1 from DataSet and used as the index into test_chooseMusicType.Options.
		/// </summary>
		private int musicTypeToClick;
		/// <summary>
		/// Index of the option whose IsCorrect is set, found in State4 interaction 13.
		/// </summary>
		private int correctSoundOption;
		/// <summary>
		/// Must be 1 when State6 starts and 2 when State7 starts; State7 interaction 2 sets it back
		/// to 0.
		/// </summary>
		private int wrongAnswerCount;
		/// <summary>
		/// Position in test_currentScene.SpeakerButtons while State4 interaction 14 clicks each
		/// speaker in turn.
		/// </summary>
		private int speakerButtonCount;

		/// <summary>
		/// Click-done flags: each stays false until ClickItem returns true on its release call;
		/// only some are reset by other states so the click can repeat.
		/// </summary>
		private bool clickedMusicStyle;
		private bool clickedOnMouth;
		private bool clickedOnMouthAgain;
		private bool clickedOnSound;
		private bool clickedOnInstument;
		private bool clickedOnPlayMusic;
		private bool selectedAllSpeakersDone;
		
		private readonly IAutomation _automation;
		private readonly IAutomationDetector _automationDetector;
		private readonly ILogger _logger;
		
		/// <summary>
		/// Stays -1 until a state method copies StateManager.Interaction into it.
		/// </summary>
		private int _currentInteraction = -1;
		
		/// <summary>
		/// Set only in State1 interaction 6; if that never runs it stays -1, so Random mode in
		/// State4 always picks a wrong answer.
		/// </summary>
		private int numExpectedRight = -1;
		
		/// <summary>
		/// One press/release toggle shared by every ClickItem call, so two click sequences must not
		/// overlap.
		/// </summary>
		private bool _mouseReleased = true;
		/// <summary>
		/// Makes State10 interaction 17 post the result once and then only call AutomationLetsGo.
		/// </summary>
		private bool posted = false;
		
		/// <summary>
		/// Raised at the start of each question in State4 and used as the key for scripted answers.
		/// </summary>
		private int questionNumber = 0;
		private bool expectingCorrectAnswer = true;
		/// <summary>
		/// Starts true and is only set false by failed checks, apart from the value VerifyFlowAtEnd
		/// returns.
		/// </summary>
		private bool _passed = true;
		
		/// <summary>
		/// Stays null unless setupScripting copies the automation script into it.
		/// </summary>
		Dictionary<String,object> listScriptString;
		
		public Test_MakingMusic(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector)
			: base(dependencies)
		{
			_automation = auto;
			_automationDetector = automationDetector;
			
			_logger = dependencies.Logger;
			
			// Automation has to be set up for this activity before Flow entries are added.
			_automation.SetupAutomation(this, true);
			
			// Each entry key is "N.0", for example "1.0" for state 1, and starts false.
			_automation.Flow.Add(string.Format("{0}.0", 1), false);
			_automation.Flow.Add(string.Format("{0}.0", 2), false);
			_automation.Flow.Add(string.Format("{0}.0", 3), false);
			_automation.Flow.Add(string.Format("{0}.0", 4), false);
			_automation.Flow.Add(string.Format("{0}.0", 5), false);
			_automation.Flow.Add(string.Format("{0}.0", 9), false);
			_automation.Flow.Add(string.Format("{0}.0", 10), false);
			_automation.Flow.Add(string.Format("{0}.0", 11), false);
			_automation.Flow.Add(string.Format("{0}.0", 13), false);
			_automation.Flow.Add(string.Format("{0}.0", 14), false);
			// States 8 and 12 are the ones the Scripting branch of State4 adds for a correct
			// answer, so they are listed for the modes that answer correctly.
			if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.Standard || _automation.TestMode == Imagine.Interface.Attributes.TestModes.Random)
			{
				_automation.Flow.Add(string.Format("{0}.0", 8), false);
				_automation.Flow.Add(string.Format("{0}.0", 12), false);
			}
			// States 6 and 7 are the ones the Scripting branch adds for a wrong answer, so they
			// are listed for the modes that answer wrongly.
			if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.User || _automation.TestMode == Imagine.Interface.Attributes.TestModes.Random)
			{
				_automation.Flow.Add(string.Format("{0}.0", 6), false);
				_automation.Flow.Add(string.Format("{0}.0", 7), false);
			}
			
			setupScripting();
		}
		
		/// <summary>
		/// Each state first checks whether the run should end. Otherwise it records the
		/// interaction, runs the base state, and then performs the test step for that interaction.
		/// </summary>
		[Imagine.Interface.Attributes.State(1)]
		public new void State1()
		{
			// When the automation reports that the activity should end, all state work is skipped
			// and LetsGo is called.
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					// Errors from the base state are logged as activity errors and do not stop the
					// test steps below; errors from the test steps are logged as automation errors
					// by the outer catch.
					try
					{
						base.State1();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}
					
					switch (_currentInteraction) {
						case 0:
							// Interaction 0 of every state reports the current position through
							// VerifyFlow.
							_automation.VerifyFlow(StateManager.State, _currentInteraction);
							break;
						case 1:
							// The conditional operator binds more loosely than &&, so the trailing
							// && sits in the false branch; the test is true only when IsShowing
							// has a value and that value is true.
							if (UtilBar.IsShowing != null ? (bool)UtilBar.IsShowing : false && UtilBar.IsShowing != null) {
							    _logger.Info ("**** DEBUG **** -- Disable the UtilBar!");
							    UtilBar.Disable();
							}
							break;
						case 6:
							// DataSet under 6 picks option 0 and expects 1 right, over 5 and under
							// 11 picks option 1 and expects 2, and higher values pick option 2 and
							// expect 3. For example, DataSet 7 gives musicTypeToClick 1 and
							// numExpectedRight 2.
							if(DataSet < 6)
							{
								musicTypeToClick = 0;
								numExpectedRight = 1;
							}
							else if(DataSet > 5 && DataSet < 11)
							{
								musicTypeToClick = 1;
								numExpectedRight = 2;
							}
							else
							{
								musicTypeToClick = 2;
								numExpectedRight = 3;
							}
							
							// Clicking waits until the option's media is enabled; the press and
							// the release then take two calls.
							if(clickedMusicStyle == false && test_chooseMusicType.Options[musicTypeToClick].Media.IsEnabled)
							{
								clickedMusicStyle = ClickItem(test_chooseMusicType.Options[musicTypeToClick].Media);
							}
							
							break;
					}
					
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
				}
			}
		}
		
		[Imagine.Interface.Attributes.State(2)]
		public new void State2()
		{
			// State 2 has no test step, so the base state is handed to EmptyAutomationState
			// together with the current position.
			_automation.EmptyAutomationState(base.State2, StateManager.State, StateManager.Interaction);
		}
		
		[Imagine.Interface.Attributes.State(3)]
		public new void State3()
		{
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					try
					{
						base.State3();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}
					
					switch (_currentInteraction)
					{
						case 0:
							_automation.VerifyFlow(StateManager.State, _currentInteraction);
							break;
						case 1:
							// Resets the instrument flag so that State8 interaction 7 clicks the
							// instrument again on the next pass.
							clickedOnInstument = false;
							break;
						case 6:
							if(clickedOnMouth == false)
							{
								clickedOnMouth = ClickItem(test_miscGraphics.MouthStill);
							}
							break;
					}
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
				}
			}
		}

		[Imagine.Interface.Attributes.State(4)]
		public new void State4()
		{
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					try
					{
						base.State4();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}
					
					switch (_currentInteraction) {
						case 0:
							_automation.VerifyFlow(StateManager.State, _currentInteraction);
							
							// Each new question clears the mouth flag so State3 interaction 6 can
							// click the mouth again.
							clickedOnMouth = false;
							questionNumber++;
							
							break;
						case 13:
							_logger.Debug("@@@ Scripting @@@ question number: " + questionNumber);
							
							// Options 0 and 1 are checked directly and any other case falls to 2,
							// so there are assumed to be three options.
							if(test_chooseCorrectSound.Options[0].IsCorrect)
								correctSoundOption = 0;
							else if(test_chooseCorrectSound.Options[1].IsCorrect)
								correctSoundOption = 1;
							else
								correctSoundOption = 2;

							if(_automation.TestMode == Imagine.Interface.Attributes.TestModes.Standard)
							{
								soundToClick = correctSoundOption;
								expectingCorrectAnswer = true;
								currentRight++;
							}
							else if(_automation.TestMode == Imagine.Interface.Attributes.TestModes.User)
							{
								// A wrong answer is the next option in turn: 0 gives 1, 1 gives 2
								// and 2 gives 0.
								if (correctSoundOption == 0)
									soundToClick = 1;
								else if (correctSoundOption == 1)
									soundToClick = 2;
								else if (correctSoundOption == 2)
									soundToClick = 0;
								
								wrongAnswerCount++;
								expectingCorrectAnswer = false;
							}
							else if(_automation.TestMode == Imagine.Interface.Attributes.TestModes.Random) //Random
							{
								// Correct answers are given until numExpectedRight is reached.
								// With numExpectedRight 2, the first two questions are answered
								// correctly and later ones wrongly.
								if (currentRight < numExpectedRight)
								{
									soundToClick = correctSoundOption;
									currentRight++;
									expectingCorrectAnswer = true;
								}
								else
								{
									if (correctSoundOption == 0)
										soundToClick = 1;
									else if (correctSoundOption == 1)
										soundToClick = 2;
									else if (correctSoundOption == 2)
										soundToClick = 0;
									
									wrongAnswerCount++;
									expectingCorrectAnswer = false;
								}
							}
							else if(_automation.TestMode == Imagine.Interface.Attributes.TestModes.Scripting)
							{
								// The scripted answer for this question number decides whether the
								// correct or the wrong option is clicked.
								if(_automation.GetAnswer(questionNumber.ToString()))
								{
									_logger.Debug("@@@ Scripting @@@ Choosing correct answer");
									
									soundToClick = correctSoundOption;
									
									expectingCorrectAnswer = true;
									currentRight++;
									
									// The Flow entries for the matching response states are added
									// only if missing, so repeated questions do not add them
									// twice.
									if(!_automation.Flow.ContainsKey(string.Format("{0}.0", 8)))
										_automation.Flow.Add(string.Format("{0}.0", 8), false);
									if(!_automation.Flow.ContainsKey(string.Format("{0}.0", 12)))
										_automation.Flow.Add(string.Format("{0}.0", 12), false);
								}
								else
								{
									_logger.Debug("@@@ Scripting @@@ Choosing incorrect answer");
									
									if (correctSoundOption == 0)
										soundToClick = 1;
									else if (correctSoundOption == 1)
										soundToClick = 2;
									else if (correctSoundOption == 2)
										soundToClick = 0;
									
									_logger.Debug("@@@ Scripting @@@ pre-inc wrongAnswerCount: " + wrongAnswerCount);
									// Set to 1 rather than incremented, which is the value State6
									// requires on each scripted wrong answer.
									wrongAnswerCount = 1;
									_logger.Debug("@@@ Scripting @@@ post-inc wrongAnswerCount: " + wrongAnswerCount);
									expectingCorrectAnswer = false;
									
									if(!_automation.Flow.ContainsKey(string.Format("{0}.0", 6)))
										_automation.Flow.Add(string.Format("{0}.0", 6), false);
									if(!_automation.Flow.ContainsKey(string.Format("{0}.0", 7)))
										_automation.Flow.Add(string.Format("{0}.0", 7), false);
								}
							}
							else //If none of the test types meet the criteria then just select the correct answer
							{
								// This fallback clicks the correct option without raising
								// currentRight.
								soundToClick = correctSoundOption;
								expectingCorrectAnswer = true;
							}
							
							break;
						case 14:
							if(clickedOnMouthAgain == false)
							{
								// The second click on the mouth must finish before the speakers
								// and the sound are clicked.
								clickedOnMouthAgain = ClickItem(test_miscGraphics.MouthStill);
								
								if(clickedOnMouthAgain == true)
								{
									// currentRight is lowered in every mode except Scripting with
									// a wrong scripted answer. In User mode nothing was added at
									// interaction 13, so it can reach -1.
									if(_automation.TestMode != Imagine.Interface.Attributes.TestModes.Scripting || _automation.GetAnswer(questionNumber.ToString()))
										currentRight--;
									
									// wrongAnswerCount is lowered only in Standard and User modes.
									if(_automation.TestMode != Imagine.Interface.Attributes.TestModes.Random && _automation.TestMode != Imagine.Interface.Attributes.TestModes.Scripting)
										wrongAnswerCount--;
								}
							}
							else if(selectedAllSpeakersDone == false)
							{
								// Each completed click moves to the next speaker. The flag is
								// cleared again so the loop continues, and it is set for good once
								// every button has been clicked.
								if(speakerButtonCount < test_currentScene.SpeakerButtons.Length)
								{
									selectedAllSpeakersDone = ClickItem(test_currentScene.SpeakerButtons[speakerButtonCount]);
									if(selectedAllSpeakersDone == true)
									{
										speakerButtonCount++;
										selectedAllSpeakersDone = false;
									}
								}
								else
								{
									selectedAllSpeakersDone = true;
								}
							}
							else
							{
								// Once clickedOnMouthAgain and selectedAllSpeakersDone are set
								// they stay set in this class, so later questions go straight to
								// the sound click.
								speakerButtonCount = 0;
								
								if (clickedOnSound == false)
								{
									clickedOnSound = ClickItem (test_chooseCorrectSound.Options[soundToClick].Media);
								}
							}
							break;
					}
					
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
				}
			}
		}
		
		[Imagine.Interface.Attributes.State(5)]
		public new void State5()
		{
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					try
					{
						base.State5();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}
					
					switch (_currentInteraction) {
						case 0:
							_automation.VerifyFlow(StateManager.State, _currentInteraction);
							// Clearing clickedOnSound lets the next question's sound click start
							// over.
							clickedOnSound = false;
							// Reaching the correct-response state fails the test if the clicked
							// sound was not the correct one, or if Random mode meant to answer
							// wrongly.
							if(soundToClick != correctSoundOption || ( _automation.TestMode == Imagine.Interface.Attributes.TestModes.Random && expectingCorrectAnswer == false ) )
							{
								_logger.Error("**AUTOMATION TEST FAILED** - In correct response when the incorrect sound was clicked.  Clicked Sound (" + soundToClick + "), Correct Sound (" + correctSoundOption + ")");
								_passed = false;
							}
							break;
					}
					
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
				}
			}
		}
		
		[Imagine.Interface.Attributes.State(6)]
		public new void State6()
		{
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					try
					{
						base.State6();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}
					
					switch (_currentInteraction) {
						case 0:
							_automation.VerifyFlow(StateManager.State, _currentInteraction);
							clickedOnSound = false;
							// The first-wrong response is only valid after exactly one wrong
							// answer.
							if(wrongAnswerCount != 1)
							{
								_logger.Error("**AUTOMATION TEST FAILED** - In First Incorrect response when the incorrect answer count is (" + wrongAnswerCount + "), and should be (1).");
								_passed = false;
							}
							if ( _automation.TestMode == Imagine.Interface.Attributes.TestModes.Random && expectingCorrectAnswer == true )
							{
								_logger.Error("**AUTOMATION TEST FAILED** - In Incorrect response when the correct sound was clicked.  Clicked Sound (" + soundToClick + "), Correct Sound (" + correctSoundOption + ")");
								_passed = false;
							}
							break;
						case 9:
							wrongAnswerCount++;
							// The third option is chosen, the one neither correct nor just
							// clicked. For example, correct 0 and clicked 1 gives 2.
							if(correctSoundOption == 0 && soundToClick == 1 || correctSoundOption == 1 && soundToClick == 0)
							{
								soundToClick = 2;
							}
							else if(correctSoundOption == 0 && soundToClick == 2 || correctSoundOption == 2 && soundToClick == 0)
							{
								soundToClick = 1;
							}
							else if(correctSoundOption == 1 && soundToClick == 2 || correctSoundOption == 2 && soundToClick == 1)
							{
								soundToClick = 0;
							}
							break;
						case 10:
							if (clickedOnSound == false)
							{
								clickedOnSound = ClickItem (test_chooseCorrectSound.Options[soundToClick].Media);
							}
							break;
					}
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
				}
			}
		}
		
		[Imagine.Interface.Attributes.State(7)]
		public new void State7()
		{
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					try
					{
						base.State7();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}
					
					switch (_currentInteraction) {
						case 0:
							_automation.VerifyFlow(StateManager.State, _currentInteraction);
							clickedOnSound = false;
							// The second-wrong response needs the count raised to 2 by interaction
							// 9 of State6.
							if(wrongAnswerCount != 2)
							{
								_logger.Error("**AUTOMATION TEST FAILED** - In Second Incorrect response when the incorrect answer count is (" + wrongAnswerCount + "), and should be (2).");
								_passed = false;
							}
							if ( _automation.TestMode == Imagine.Interface.Attributes.TestModes.Random && expectingCorrectAnswer == true )
							{
								_logger.Error("**AUTOMATION TEST FAILED** - In Incorrect response when the correct sound was clicked.  Clicked Sound (" + soundToClick + "), Correct Sound (" + correctSoundOption + ")");
								_passed = false;
							}
							break;
						case 2:
							// After two wrong tries the count is reset and the correct option is
							// chosen for the next click at interaction 3.
							wrongAnswerCount = 0;
							soundToClick = correctSoundOption;
							expectingCorrectAnswer = true;
							break;
						case 3:
							if (clickedOnSound == false)
							{
								clickedOnSound = ClickItem (test_chooseCorrectSound.Options[soundToClick].Media);
							}
							break;
					}
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
				}
			}
		}
		
		[Imagine.Interface.Attributes.State(8)]
		public new void State8()
		{
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					try
					{
						base.State8();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}
					
					switch (_currentInteraction) {
						case 0:
							_automation.VerifyFlow(StateManager.State, _currentInteraction);
							break;
						case 7:
							if(clickedOnInstument == false)
							{
								// The flag is reset in State3 interaction 1.
								clickedOnInstument = ClickItem(test_mainInstrument.InstrumentType);
							}
							break;
					}
					
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
				}
			}
		}
		
		[Imagine.Interface.Attributes.State(9)]
		public new void State9()
		{
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					try
					{
						base.State9();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}
					
					switch (_currentInteraction) {
						case 0:
							_automation.VerifyFlow(StateManager.State, _currentInteraction);
							break;
						case 5:
							if(clickedOnPlayMusic == false)
							{
								clickedOnPlayMusic = ClickItem(test_playbackGraphics.OnButton);
							}
							break;
					}
					
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
				}
			}
		}
		
		[Imagine.Interface.Attributes.State(10)]
		public new void State10()
		{
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					try
					{
						base.State10();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}
					
					switch (_currentInteraction)
					{
						case 0:
							_automation.VerifyFlow(StateManager.State, _currentInteraction);
							// Optional audio is registered only when the base state is at
							// interaction 0.
							AccountForSpecialAudioFilesThatAreNotUsedYet();
							break;
						case 16:
							int totalRight = 0;
							// The activity's own correct count is the number of true entries in
							// test_correctlyChosen.
							for(int i=0; i<test_correctlyChosen.Length; i++)
							{
								if(test_correctlyChosen[i])
								{
									totalRight++;
								}
							}
							
							// Clamps the -1 that the decrement at State4 interaction 14 can leave,
							// so that no answers counts as 0.
							if(currentRight == -1)
							{
								currentRight = 0;
							}
							
							if(currentRight != totalRight)
							{
								_logger.Error("**AUTOMATION TEST FAILED** - Automation correct count is (" + currentRight + "), and should be (" + totalRight + ").");
								_passed = false;
							}
							break;
						case 17:
							// The first call checks the flow, folds its result into _passed and
							// posts it; later calls only end the run through AutomationLetsGo.
							if(posted == false)
							{
								_passed = _automation.VerifyFlowAtEnd(_passed);
								posted = true;
								_logger.Info("Automation Posting Final Results");
								_automation.PostFinalResult(_passed);
							}
							else
								_automation.AutomationLetsGo (this);
							break;
					}
					
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
				}
			}
		}
		
		[Imagine.Interface.Attributes.State(11)]
		public new void State11()
		{
			// The base state is handed to EmptyAutomationState with no test step of its own.
			_automation.EmptyAutomationState(base.State11, StateManager.State, StateManager.Interaction);
		}
		
		[Imagine.Interface.Attributes.State(12)]
		public new void State12()
		{
			_automation.EmptyAutomationState(base.State12, StateManager.State, StateManager.Interaction);
		}
		
		[Imagine.Interface.Attributes.State(13)]
		public new void State13()
		{
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					try
					{
						base.State13();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}
					
					switch (_currentInteraction) {
						case 0:
							_automation.VerifyFlow(StateManager.State, _currentInteraction);
							break;
						case 13:
							// The result is not stored, so successive calls alternate between
							// press and release.
							ClickItem(test_styleButton);
							break;
						}
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
				}
			}
		}
		
		[Imagine.Interface.Attributes.State(14)]
		public new void State14()
		{
			_automation.EmptyAutomationState(base.State14, StateManager.State, StateManager.Interaction);
		}
		
		
		/// <summary>
		/// Reward screen state; at interaction 43 the run ends through AutomationLetsGo.
		/// </summary>
		[Imagine.Interface.Attributes.State(-9999)]
		public new void RewardScreenState()
		{
			if(_automation.CheckToEndActivity())
			{
				LetsGo ();
			}
			else
			{
				try
				{
					_currentInteraction = StateManager.Interaction;
					
					try
					{
						base.RewardScreenState();
					}
					catch(Exception ex)
					{
						_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
					}

					if (_currentInteraction == 43)
					{
						_automation.AutomationLetsGo (this);
					}
				}
				catch(Exception ex)
				{
					_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
				}
			}
		}
		
		/// <summary>
		/// Copies the automation script when one exists and TestType does not include the Sequence
		/// flag, then logs whether a script was taken and how many entries it has.
		/// </summary>
		private void setupScripting()
		{
			if (_automation.Script != null && (_automation.TestType & Imagine.Automation.TestTypes.Sequence) != Imagine.Automation.TestTypes.Sequence)
			{
				_logger.Info ("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
				listScriptString = _automation.Script;
			}
			else
			{
				_logger.Info ("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL");
			}
			
			
			
			if (listScriptString != null)
			{
				if (listScriptString.Count >= 1)
				{
					_logger.Info("@@@@ DEBUG @@@@ - listScriptString.Count = (" + listScriptString.Count + ")");
				}
			}
			else
			{
				_logger.Info("**** DEBUG **** listScriptString = null");
			}
		}
		
		/// <summary>
		/// Two-phase click: the first call presses on the sprite and returns false, and the next
		/// call releases button 0 and returns true. Callers must call again until they get true.
		/// </summary>
		public bool ClickItem (ISprite currentSprite)
		{
			
			if (_mouseReleased == true)
			{
				_mouseReleased = false;
				_automation.Controller.ClickOnSprite (currentSprite);
				return false;
			}
			else
			{
				_mouseReleased = true;
				_automation.Controller.ReleaseMouseButton(0, false);
				return true;
			}
			
		} //ClickItem
		
		private void AccountForSpecialAudioFilesThatAreNotUsedYet()
		{
			// In GUI mode nothing is registered.
			if (!_automationDetector.IsGUIMode)
			{
				//Voice over files currently not being played, but should
				List<string> lilySounds = new List<string>
				{"Alligator","Bike","Bucket","Button","Chair", "Dinosaur", "Doll", "Envelope", "Faucet",
					"Fork","Fox","Iguana","Kite","Kitten","Marble","Newspaper","Ostrich",
					"Rooster","Sandwich","Shell","Ship","Thursday","Tiger","Tomato",
					"Violin","Walrus","Whistle","Yak","Yawn"};
				List<string> lamaSampleKeys = new List<string>
				{"backing1", "backing2", "backing3", "backing4",
					"bassline1", "bassline2", "bassline3", "bassline4",
					"lead1", "lead2", "lead3", "lead4",
					"perc1", "perc2", "perc3", "perc4"};
				List<string> boosterSounds = new List<string>
				{"coolMusic3", "coolMusic4"};
				
				string booster;
				// Names are built from prefix and key, such as "Booster_Alligator" as Sfx. The
				// backing, bassline, lead and perc keys are each registered with the club_, urban_
				// and rock_ prefixes as Attention, for example "club_backing1". Two "Lily_" names
				// are also registered as Sfx. All of these are Optional.
				for(int i=0; i<lilySounds.Count; i++)
				{
					booster = string.Format("Booster_{0}",lilySounds[i]);
					InitializeAudio(booster,AudioType.Sfx, AudioRequirement.Optional, true);
				}
				string club;
				string urban;
				string rock;
				for(int i=0; i<lamaSampleKeys.Count; i++)
				{
					club = string.Format("club_{0}",lamaSampleKeys[i]);
					urban = string.Format("urban_{0}",lamaSampleKeys[i]);
					rock = string.Format("rock_{0}",lamaSampleKeys[i]);
					InitializeAudio(club,AudioType.Attention, AudioRequirement.Optional, true);
					InitializeAudio(urban,AudioType.Attention, AudioRequirement.Optional, true);
					InitializeAudio(rock,AudioType.Attention, AudioRequirement.Optional, true);
				}
				string lilyInstrument;
				for(int i=0; i<boosterSounds.Count; i++)
				{
					lilyInstrument = string.Format("Lily_{0}", boosterSounds[i]);
					InitializeAudio(lilyInstrument, AudioType.Sfx, AudioRequirement.Optional, true);
				}
			}
		}
		
	}
	
}
