/*
 * Drives the word-test activity automatically for each automation test mode by overriding its
 * state handlers. Each handler first calls the base handler, then acts on the current interaction
 * number. Intro builds the answer plan, and Main finds the correct and distractor answer boxes and
 * then clicks one. Correct and Incorrect check the outcome against the mode, and End posts the
 * final result once. Every click goes through ClickSprite, a four-step press/release sequence
 * whose position is kept in switchClickSprite and reset before each question. Failures are kept in
 * _passed and checked against the expected state flow that SetFlow builds, or are flagged directly
 * on the automation object when an exception occurs.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using System;
using Imagine.Interface.Static;

namespace Imagine.Activities.Test_PruebaDePalabras
{
	[AutomationActivityTest]
	[AutomationMode(TestModes.AllCorrect, Language.English)]
	[AutomationMode(TestModes.AllIncorrect, Language.English)]
	[AutomationMode(TestModes.Default, Language.English)]
	[AutomationMode(TestModes.DriveThrough)]
	[AutomationMode(TestModes.IndividualInstruction_AllIncorrect)]
	[AutomationMode(TestModes.RandomPerformance)]

	public partial class Test_PruebaDePalabras : PruebaDePalabras.PruebaDePalabras
	{
		/// <summary>
		/// Used as a lookup key, not as a value: GetAnswerLocal falls back to the entry stored
		/// under this key when a question number has no entry of its own.
		/// </summary>
		private const string DEFAULT = "true";
		private readonly IAutomation _automation;
		private readonly ILogger _logger;
		/// <summary>
		/// Makes End post the final result only once; any later End interaction 5 hands control
		/// back to the automation instead.
		/// </summary>
		private bool _posted = false;
		private int _currentInteraction = -1;
		/// <summary>
		/// Starts true and is set to false by the mode checks in Correct and Incorrect; End passes
		/// it through VerifyFlowAtEnd before posting.
		/// </summary>
		private bool _passed = true;
		/// <summary>
		/// Set when the script clicks a distractor and cleared at Main interaction 6, so Correct
		/// can tell whether an incorrect answer came first in the AllIncorrect modes.
		/// </summary>
		private bool firstIncorrectSelection = false;
		/// <summary>
		/// Indices into test_answerBoxes found at Main interaction 2; if no box matches, they keep
		/// their previous value, which is 0 at the start.
		/// </summary>
		private int correctWordIndex = 0;
		private int incorrectWordIndex = 0;
		/// <summary>
		/// Step of the ClickSprite sequence, 0 to 4; at 4 further ClickSprite calls do nothing
		/// until it is reset.
		/// </summary>
		private int switchClickSprite = 0;
		/// <summary>
		/// Question number used as the key into the answer plan.
		/// </summary>
		private int questionCount = 0;
		/// <summary>
		/// Answer plan keyed by question number as a string, with values that GetAnswerLocal parses
		/// as booleans.
		/// </summary>
		Dictionary<string, object> listScriptString;
		Dictionary<string, object> answerKey;
		
		public Test_PruebaDePalabras(ActivityDependencies dependencies, 
		                             IProgressDotsFactory progressDotsFactory,
		                             ISpanishRewardScreenFactory spanishRewardScreenFactory,
		                             IAutomation auto)
			: base (dependencies, progressDotsFactory, spanishRewardScreenFactory)
		{
			_automation = auto;
			_logger = dependencies.Logger;
			_automation.SetupAutomation(this, true);
			_logger.Info("             @@@@@@@@@@@@@@@  Language = (" + Student.L1 + "), TestMode = (" + _automation.TestMode + ")  @@@@@@@@@@@@@@", false);
			// SetFlow runs after SetupAutomation and reads TestMode and DataSet to choose which
			// state keys are expected.
			SetFlow();
		}
		
		// Put the activity in a known state
		[State(StateType.Intro)]
		public void Intro_State() 
		
		
		{	if (_automation.CheckToEndActivity())    // always check for this FIRST.  always.
			{
				// When the automation says the activity should end, LetsGo moves on and the rest
				// of the handler is skipped; every handler starts with this same check.
				LetsGo();
				return;
			}
			// The inner try catches failures in the product's own state code, and the outer one
			// catches failures in this script; both mark the test failed and end it, but after an
			// inner failure the switch below still runs.
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.Intro_State();
				}
				catch (Exception ex)
				{
					_logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + ex.Message);
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						
						// The utility bar is disabled at the first Intro interaction.
						if (UtilBar.IsShowing == true) {
							_logger.Info ("**** DEBUG **** -- Disable the UtilBar!", false);
							UtilBar.Disable();
						}
						
						// Takes the answer plan from the automation script unless the test type
						// has the MouseData flag set.
						if (_automation.Script != null && (_automation.TestType & TestTypes.MouseData) != TestTypes.MouseData)
						{
							_logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL", false);
							listScriptString = _automation.Script;
						} else{
							_logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL", false);
						}
						
						// In Default and RandomPerformance modes a built-in plan replaces the
						// script: DataSet n marks questions 0 to n-1 correct and the rest
						// incorrect, so DataSet 3 answers questions 0, 1 and 2 correctly and 3 to
						// 9 incorrectly. Outside 1 to 9, the script value from above is kept.
						if(_automation.TestMode == TestModes.Default || _automation.TestMode == TestModes.RandomPerformance){
							if(DataSet == 1){
								listScriptString = ParseAnswerKeyString("0=true\r\n1=false\r\n2=false\r\n3=false\r\n4=false\r\n5=false\r\n6=false\r\n7=false\r\n8=false\r\n9=false");
							}
							if(DataSet == 2){
								listScriptString = ParseAnswerKeyString("0=true\r\n1=true\r\n2=false\r\n3=false\r\n4=false\r\n5=false\r\n6=false\r\n7=false\r\n8=false\r\n9=false");
							}
							if(DataSet == 3){
								listScriptString = ParseAnswerKeyString("0=true\r\n1=true\r\n2=true\r\n3=false\r\n4=false\r\n5=false\r\n6=false\r\n7=false\r\n8=false\r\n9=false");
							}
							if(DataSet == 4){
								listScriptString = ParseAnswerKeyString("0=true\r\n1=true\r\n2=true\r\n3=true\r\n4=false\r\n5=false\r\n6=false\r\n7=false\r\n8=false\r\n9=false");
							}
							if(DataSet == 5){
								listScriptString = ParseAnswerKeyString("0=true\r\n1=true\r\n2=true\r\n3=true\r\n4=true\r\n5=false\r\n6=false\r\n7=false\r\n8=false\r\n9=false");
							}
							if(DataSet == 6){
								listScriptString = ParseAnswerKeyString("0=true\r\n1=true\r\n2=true\r\n3=true\r\n4=true\r\n5=true\r\n6=false\r\n7=false\r\n8=false\r\n9=false");
							}
							if(DataSet == 7){
								listScriptString = ParseAnswerKeyString("0=true\r\n1=true\r\n2=true\r\n3=true\r\n4=true\r\n5=true\r\n6=true\r\n7=false\r\n8=false\r\n9=false");
							}
							if(DataSet == 8){
								listScriptString = ParseAnswerKeyString("0=true\r\n1=true\r\n2=true\r\n3=true\r\n4=true\r\n5=true\r\n6=true\r\n7=true\r\n8=false\r\n9=false");
							}
							if(DataSet == 9){
								listScriptString = ParseAnswerKeyString("0=true\r\n1=true\r\n2=true\r\n3=true\r\n4=true\r\n5=true\r\n6=true\r\n7=true\r\n8=true\r\n9=false");
							}
						}
						
						break;
					case 1:
						
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Script error in State: " + StateManager.State
					+ " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + ex.Message);
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}
		
		// Do what the student would do to get to next state for this activity
		[State(StateType.Main)]
		public void Main_State()
		{
			if (_automation.CheckToEndActivity())    // always check for this FIRST.  always.
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.Main_State();
				}
				catch (Exception ex)
				{
					_logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + ex.Message);
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 2:
						// figure out what the correct answer box index is					
						for (int i = 0; i < test_answerBoxes.Count; i++)
						{
							if (test_answerBoxes[i].Location == test_targetGraphicHolder.Location)
							{
								correctWordIndex = i;
							}
							else if (test_answerBoxes[i].Location == test_dis1GraphicHolder.Location || test_answerBoxes[i].Location == test_dis2GraphicHolder.Location)
							{
								incorrectWordIndex = i;
							}
						}
				
						break;
					case 6:
						
						// Resets the click sequence and the incorrect-first flag before each
						// question.
						switchClickSprite = 0;
						firstIncorrectSelection = false;
						// Derives the question number from test_start by integer division, so
						// test_start 6 or 7 gives 2, while zero or a negative value is used
						// unchanged.
						if(test_start > 0){
							questionCount = test_start / 3;
						}else{
							questionCount = test_start;
						}
						break;
					case 7:
						// The mode checks are separate ifs; a mode that matches none of them
						// clicks nothing here.
						if(_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.DriveThrough){
							ClickSprite(correctWordIndex);
						}
						if(_automation.TestMode == TestModes.AllIncorrect || _automation.TestMode == TestModes.IndividualInstruction_AllIncorrect){
							firstIncorrectSelection = true;
							ClickSprite(incorrectWordIndex);
						}
						if(_automation.TestMode == TestModes.IndividualInstruction){
							if (_automation.GetAnswer(questionCount.ToString())){
								ClickSprite(correctWordIndex);
							}else{
								firstIncorrectSelection = true;
								ClickSprite(incorrectWordIndex);
								// Guards against adding the same key twice, because an incorrect
								// click means the Incorrect state is now expected in the flow.
								if (!_automation.Flow.ContainsKey(4 + ".0"))
								{
										_automation.Flow.Add(4 + ".0", false);
								}
							}
						}
						
						if(_automation.TestMode == TestModes.Default || _automation.TestMode == TestModes.RandomPerformance){
							// With DataSet above 9 every question is answered correctly, which
							// matches SetFlow leaving the Incorrect key out for those data sets.
							if(DataSet <= 9){
								if(GetAnswerLocal(questionCount.ToString())){
									ClickSprite(correctWordIndex);
								}else{
									firstIncorrectSelection = true;
									ClickSprite(incorrectWordIndex);
									if (!_automation.Flow.ContainsKey(4 + ".0"))
									{
											_automation.Flow.Add(4 + ".0", false);
									}
								}
							} else {
								ClickSprite(correctWordIndex);
							}
						}
						
						
						break;
					case 1:
						break;
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Script error in State: " + StateManager.State
					+ " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + ex.Message);
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}
		[State(StateType.Correct)]
		public void Correct_State()
		{
			if (_automation.CheckToEndActivity())    // always check for this FIRST.  always.
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.Correct_State();
				}
				catch (Exception ex)
				{
					_logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + ex.Message);
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// In the AllIncorrect modes, reaching Correct without first selecting a
						// distractor fails the test, though the run continues.
						if((_automation.TestMode == TestModes.AllIncorrect && !firstIncorrectSelection) || (_automation.TestMode == TestModes.IndividualInstruction_AllIncorrect && !firstIncorrectSelection)){
							_passed = false;
							_logger.Warning("Test is AllIncorrect TestMode and a correct answer was selected before first selecting an incorrect answer.");
						}
						
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Script error in State: " + StateManager.State
					+ " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + ex.Message);
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}
		[State(StateType.Incorrect)]
		public void Incorrect_State()
		{
			
			if (_automation.CheckToEndActivity())    // always check for this FIRST.  always.
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.Incorrect_State();
				}
				catch (Exception ex)
				{
					_logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + ex.Message);
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 2:
						// Restarts the click sequence so that interaction 3 can click again.
						switchClickSprite = 0;
						break;
					case 3:
						// In AllCorrect and DriveThrough modes, reaching this interaction fails
						// the test; in every mode the script then clicks the correct answer to
						// move on.
						if(_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.DriveThrough){
							_passed = false;
							_logger.Warning("Test is AllCorrect TestMode and an incorrect answer was selected.");
						}
						ClickSprite(correctWordIndex);
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Script error in State: " + StateManager.State
					+ " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + ex.Message);
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}
		[State(StateType.End)]
		public void End_State()
		{
			if (_automation.CheckToEndActivity())    // always check for this FIRST.  always.
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.End_State();
				}
				catch (Exception ex)
				{
					_logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + ex.Message);
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 5:
						// The first call applies the flow check, logs and posts the result; any
						// later call only hands control back to the automation.
						if (!_posted)
						{
							_passed = _automation.VerifyFlowAtEnd(_passed);
							_posted = true;
							_logger.Info("Final Result = " + _passed + " -- Dataset = " + DataSet + " -- TestMode = " + _automation.TestMode + "", false);
							_automation.PostFinalResult(_passed);
						}
						else
						{
							_automation.AutomationLetsGo(this);
						}
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Script error in State: " + StateManager.State
					+ " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + ex.Message);
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}
		
		private void SetFlow()
		{
			// Builds the expected flow as keys made of the state number from the trailing comment
			// plus ".0", each starting false. The branches test different modes, so at most one of
			// them runs, and a mode with no branch adds no keys.
			if (_automation.TestMode == TestModes.AllCorrect  || _automation.TestMode == TestModes.DriveThrough)
			{
				_automation.Flow.Add(1 + ".0", false); // Intro
				_automation.Flow.Add(2 + ".0", false); // Main
				_automation.Flow.Add(3 + ".0", false); // Correct
				_automation.Flow.Add(5 + ".0", false); // End
			}
			if (_automation.TestMode == TestModes.AllIncorrect  || _automation.TestMode == TestModes.IndividualInstruction_AllIncorrect)
			{
				_automation.Flow.Add(1 + ".0", false); // Intro
				_automation.Flow.Add(2 + ".0", false); // Main
				_automation.Flow.Add(3 + ".0", false); // Correct
				_automation.Flow.Add(4 + ".0", false); // Incorrect
				_automation.Flow.Add(5 + ".0", false); // End
			}
			if(_automation.TestMode == TestModes.Default  || _automation.TestMode == TestModes.RandomPerformance){
				_automation.Flow.Add(1 + ".0", false); // Intro
				_automation.Flow.Add(2 + ".0", false); // Main
				_automation.Flow.Add(3 + ".0", false); // Correct
				if(DataSet <= 9) {
					_automation.Flow.Add(4 + ".0", false); // Incorrect
				}
				_automation.Flow.Add(5 + ".0", false); // End
			}
			if(_automation.TestMode == TestModes.IndividualInstruction){
				_automation.Flow.Add(1 + ".0", false); // Intro
				_automation.Flow.Add(2 + ".0", false); // Main
				_automation.Flow.Add(3 + ".0", false); // Correct
				_automation.Flow.Add(5 + ".0", false); // End
			}
		}
		
		//All automation methods that need to CLICK ON A SPRITES...
		private void ClickSprite(int spriteIndex)
		{

			// Each call performs a single step and then advances the step: press on the answer
			// box, release, press on the done sprite, release. Only step 0 uses spriteIndex, so
			// the box is chosen by the first call after a reset.
			switch (switchClickSprite)
			{
				case 0:
					_automation.Controller.ClickOnSprite(test_answerBoxes[spriteIndex], true, 0, 0, 0);
					switchClickSprite ++;
					break;
				case 1:
					_automation.Controller.ReleaseMouseButton(0, false); //TAP mouse  0 is the left mouse button. 1 is the right mouse button.
					switchClickSprite ++;
					break;
				case 2:
					_automation.Controller.ClickOnSprite(test_doneSprite, true, 0, 0, 0);
					switchClickSprite ++;
					break;
				case 3:
					_automation.Controller.ReleaseMouseButton(0, false); //TAP mouse  0 is the left mouse button. 1 is the right mouse button.
					switchClickSprite ++;
					break;
			}

		}
		
		private Dictionary<string, object> ParseAnswerKeyString(string script){
			
			// Replaces the answerKey field on every call and returns that same dictionary, which
			// the caller stores as listScriptString.
			answerKey = new Dictionary<string, object>();
			string[] arr;
			
			// Splits on CRLF only. Lines without "=" are skipped, a repeated key keeps the last
			// value, and for "a=b=c" the key is "a" and the value "b". Values stay strings, such
			// as "true".
			foreach(string line in Regex.Split(script, @"\r\n")){
				
				if(line.Contains("=")){
					arr = Regex.Split(line, "=");
					if(answerKey.ContainsKey(arr[0])){
						answerKey[arr[0]] = arr[1];
					}else{
						answerKey.Add(arr[0], arr[1]);
					}
				}
				
			}

			return answerKey;
		}
		
		//Method to get answer values for which Sprites to SELECT and which ones to DESELECT
		private bool GetAnswerLocal(string str)
		{
			// An entry for the question wins, so with DataSet 3 question "2" parses to true. A
			// missing question returns true unless there is an entry keyed "true", in which case
			// that entry's value is parsed instead.
			if (listScriptString.ContainsKey(str))
			{
				return bool.Parse(listScriptString[str].ToString());
			}
			
			return !listScriptString.ContainsKey(DEFAULT) || bool.Parse(listScriptString[DEFAULT].ToString());
		}
	}
}
