/*
 * Drives the cause-and-effect lesson under automation by subclassing it and running one step per
 * call of each state method. Each [State] method runs the lesson's own state logic, then sends
 * mouse input through _automation.Controller for that state's working interaction. Interaction 0
 * records the state in the expected flow and resets the shared counters. The working interaction
 * runs a small step machine (release, click, release, drag) whose step index sits in a field, so
 * each call does one step. findKeyWord and the lesson's answer tables supply the targets, and the
 * test mode decides whether a wrong choice is tried before the right one. The constructor
 * registers the expected flow for the running DataSet, and the outro states check that flow and
 * post the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Activities.SpecialEffects;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Logic;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_SpecialEffects
{
	/// <summary>
	/// Test driver that subclasses the lesson itself: every [State] method hides the base state
	/// with "new", runs the base logic first, then drives input for that state's interaction
	/// number. One class covers both listed modes, and DataSet 1 takes the 3xx states while any
	/// other DataSet takes the 4xx states.
	/// </summary>
	[AutomationActivityTest, AutomationMode(TestModes.SpeedTest), AutomationMode(TestModes.KeyboardTest)]
	public class Test_SpecialEffects : Imagine.Activities.SpecialEffects.SpecialEffects
	{
		/// <summary>
		/// Attempt counter shared by the practice states; each state resets it to 1 on interaction
		/// 0. In keyboard mode attempt 1 aims at a wrong choice and later attempts aim at the right
		/// one, so the counter picks the target.
		/// </summary>
		int _clickAttempts = 1;
		/// <summary>
		/// Walk step passed to WalkToPoint for the grade 4 drags in states 408 and 409. Both states
		/// drop it to 3 when no GUI is present, and nothing raises it again afterwards.
		/// </summary>
		int _walkSpeed = 20;
		/// <summary>
		/// Added to the drop target's Y in state 408 and used as the walk step in state 310; states
		/// 310 and 408 lower or raise it when no GUI is present, and it is never reset afterwards.
		/// </summary>
		int _endPointDropLocationModifier = 10;
		/// <summary>
		/// Milliseconds to wait after _startTime before the grade 4 sentence click. States 408 and
		/// 409 set it on entry, and each click resets it to 8000 for the next round.
		/// </summary>
		int _walkToPointDelayTimer = 8500;
		/// <summary>
		/// Copy of StateManager.Interaction, taken before the base state runs. The switch in each
		/// state acts on the interaction the call began with, even if the base logic moves the
		/// lesson on during the same call.
		/// </summary>
		int _currentInteraction = -1;
		int _counter_grade4 = 1;
		int _counter_grade4_2 = 1;
		/// <summary>
		/// Step counters for the per-frame sub-machines. The steps are 0 release any held button, 1
		/// click the word, 2 release and count the attempt, 3 press and drag the box, 4 done.
		/// States share these counters, so every state that reuses one resets it on interaction 0.
		/// </summary>
		int _grade3SwitchCount_309 = 0;
		/// <summary>
		/// Step counter for the cause drag in state 310. States 313 and 318 reuse it for their own
		/// click cycles, so states 313, 315, 317 and 319 reset it to 0 on entry.
		/// </summary>
		int _grade3SwitchCount_310 = 0;
		/// <summary>
		/// Step counter for the signal-word clicks in states 311, 315 and 319. It only uses steps 0
		/// to 2, and states 313, 315, 317 and 318 reset it on entry.
		/// </summary>
		int _grade3SwitchCount_311 = 0;
		/// <summary>
		/// Step counter used by state 408's effect rounds and by state 410's signal clicks. State
		/// 408 sets it to 0 whenever it fixes a new target point. State 410 resets it on entry and
		/// after each release.
		/// </summary>
		int _grade4SwitchCount_1 = 0;
		/// <summary>
		/// Step counter for state 409's cause rounds. It is set to 0 whenever a new target point is
		/// fixed, and state 410 also zeroes it after each release.
		/// </summary>
		int _grade4SwitchCount_2 = 0;
		/// <summary>
		/// Number of finished cause drags in state 409, zeroed on entry. In speed mode, reaching
		/// the number of cause boxes stops new targets from being picked.
		/// </summary>
		int _causeAttempts;
		/// <summary>
		/// Number of finished effect drags in state 408, zeroed on entry. Step 4 compares it with
		/// the effect box count in speed mode.
		/// </summary>
		int _effectAttempts;
		Random rnd = new Random();

		/// <summary>
		/// Wrong choices already clicked in keyboard mode. findKeyWord adds each wrong word it
		/// picks and skips any word already listed, so successive calls move through the wrong
		/// choices in order. States 313, 317, 318 and 410 clear it on entry.
		/// </summary>
		List<string> _wrongSelectableWords = new List<string>();
		/// <summary>
		/// Maps each correct signal word of the current grade 4 question to whether keyboard mode
		/// has already clicked it. It is filled once per run, guarded by _useOnce.
		/// </summary>
		Dictionary<string, bool> _correctSignalWord = new Dictionary<string, bool>();

		/// <summary>
		/// Correct grade 3 signal word, which findKeyWord sets to "so", "since" or "Because"
		/// depending on the flags. States 311, 315 and 319 click it directly once _clickAttempts
		/// reaches 3. States 315, 317 and 410 clear it.
		/// </summary>
		string word = "";
		/// <summary>
		/// Last choice that findKeyWord matched or picked. States 315 and 319 print it in their
		/// debug logs, and states 315, 317 and 318 clear it on entry.
		/// </summary>
		string _testVar = "";
		/// <summary>
		/// Selectable key of the passage sentence to click in states 408 and 409. It is found by
		/// looking up the chosen sentence value in Test_selectablesPairs_4, then located in the
		/// passage text with GetCenterOfFirstWordWithin.
		/// </summary>
		string _text = "";
		/// <summary>
		/// Grade 4 signal word to click. It is the first entry of the current question's correct
		/// signal list, or, on the third keyboard attempt inside findKeyWord, the first entry not
		/// yet marked in _correctSignalWord. State 410 clears it after each release.
		/// </summary>
		string corrSignal = "";

		/// <summary>
		/// Injected clock used for every click delay and for restarting _startTime. CheckLetsGo is
		/// the one place that reads DateTime.Now directly.
		/// </summary>
		IDateTime _dateTime;
		DateTime _startTime;
		DateTime _listenTimer;
		/// <summary>
		/// Pointer position during a drag. ClickOnSprite returns the press point into it, and
		/// WalkToPoint moves it by ref toward _endPoint on each call until it arrives.
		/// </summary>
		Point _beginPoint;
		/// <summary>
		/// Drop point of the current drag. It is computed once, on the frame that presses the
		/// draggable, and kept unchanged while the walk runs.
		/// </summary>
		Point _endPoint;

		/// <summary>
		/// IsGUIMode decides several geometry values: the cause walk step in 310, the effect drop
		/// in 317, and the drop offset and walk step in 408 and 409 all differ when no GUI is
		/// present.
		/// </summary>
		readonly IAutomationDetector _automationDetector;
		/// <summary>
		/// Automation facade used throughout. The input controller, the flow table, the test mode,
		/// the result-posting step counter State, the activity timeout and the error logging all go
		/// through it.
		/// </summary>
		readonly IAutomation _automation;
		readonly ILogger _logger;
        /// <summary>
        /// Becomes false on a dataset mismatch or when VerifyFlowAtEnd reports a flow failure, and
        /// is posted as the final result.
        /// </summary>
        bool _passed = true;
		/// <summary>
		/// _runOnce generally means "recompute the click target on the next frame", but state 408
		/// uses it as "click the listen button first", and helpButton clears it once that click is
		/// released.
		/// </summary>
		bool _audioDone, _runOnce, _secondWord, _thirdWord, _tmpBool, _useOnce, _posted, _letsGo;
		/// <summary>
		/// Screen point of the next sentence or word click. Each driven state sets it before its
		/// click step, usually by adding the text object's ScreenLocation to a point that is
		/// relative to the text.
		/// </summary>
		Point _wordInSentence;
		/// <summary>
		/// When true, the constructor turns on verbose automation output with a grid and a mouse
		/// indicator, and the states write extra warning logs. It is false as written, so every
		/// block gated by it is skipped.
		/// </summary>
		bool printDebug = false;

        /// <summary>
        /// Index of the next soccer plate to click. States 307 and 405 share it.
        /// </summary>
        int _soccerPlateCounter = 0;

		/// <summary>
		/// Takes the lesson's own dependencies and factories, which pass straight to the base
		/// lesson. It also takes the services only the test needs: the automation driver, a clock
		/// and the GUI detector.
		/// </summary>
		public Test_SpecialEffects(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector, ISelectableTextFactory selectableTextFactory, IProgressDotsFactory progressDotsFactory, IAudioSyncHighlighterFactory audioSyncHighlighterFactory)
			: base(dependencies, selectableTextFactory, progressDotsFactory, audioSyncHighlighterFactory)
		{
			// _automation and _logger are assigned before SetupAutomation and setFlow run, because
			// both of those calls use them.
			_automation = auto;
			_automationDetector = automationDetector;
			_logger = dependencies.Logger;
			// The flag is passed on as given; what it does is up to the automation setup.
			_automation.SetupAutomation(this, true);
			// The debug grid and mouse indicator are created only after SetupAutomation has been
			// given this activity, and only when printDebug is on.
			if (printDebug)
			{
				_automation.Verbose = true;
				_automation.Controller.CreateGrid(this);
				_automation.Controller.CreateMouseIndicator(this);
			}
			// _automation.State is the step counter for the OutroState_3 result-posting sequence,
			// which runs 0 to 3.
			_automation.State = 0;
			// The clock is stored before _startTime reads from it on the next line.
			_dateTime = datetime;
			// _startTime also feeds CheckLetsGo's timeout, and every state that restarts a click
			// delay resets it. The timeout therefore measures time since the last reset, not since
			// construction.
			_startTime = _dateTime.Now;
			_listenTimer = datetime.Now;
			// Fills the expected state order that VerifyFlow ticks off and VerifyFlowAtEnd checks,
			// so it must run after DataSet is known.
			setFlow();
		}


		#region Grade 3
        #region State 301
		/// <summary>
		/// Each driven state follows the same order. It runs the end check, copies the interaction,
		/// runs the base state inside its own try, then acts on interaction 0 or on the state's
		/// working interaction. The outer catch logs any test error against the state and
		/// interaction, so one failing call does not stop the calls after it.
		/// </summary>
		[State(301)]
		public new void Intro1State_3()
		{
			// Every driven state checks for the end request first, so no further input is sent
			// once the activity is closing.
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				// Base state errors are logged and the test goes on, so the flow check still
				// records this state even when the lesson code throws.
				try{base.Intro1State_3();}
				catch (Exception e) 
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						// Interaction 0 is each state's entry frame. Flow is recorded here, and
						// per-state counters are reset here in the states that have them.
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;
					// Interaction 5 is the only other interaction this state acts on. The method
					// runs on every call, so the click below repeats for as long as the lesson
					// stays at interaction 5.
					case 5:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
						// This grade 3 state is only expected under DataSet 1; reaching it under
						// any other dataset marks the run failed but still goes on.
						if (this.DataSet != 1) { _logger.Error(string.Format("**AUTOMATION TEST FAILED** - Running Dataset ({1}) (State: {0}),  but running code for Dataset 1.", this.StateManager.State, this.DataSet)); _passed = false; }
						// clickOnASprite alternates between calls. A call that finds the button
						// down only releases it, and the next call clicks again if the sprite is
						// clickable. While the lesson waits at interaction 5, the click-here
						// button is therefore clicked on every other call.
						clickOnASprite(Test_clickHereButton_3);
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
        #endregion

        #region State 302
		/// <summary>
		/// States that need no input pass the base state method, the state and the interaction to
		/// EmptyAutomationState, and the test adds nothing of its own.
		/// </summary>
		[State(302)]
		public new void Intro2State_3()
		{ _automation.EmptyAutomationState(base.Intro2State_3, this.StateManager.State, this.StateManager.Interaction); }
        #endregion

        #region State 303
		/// <summary>
		/// Same hand-off as state 302, so no input is sent in this state.
		/// </summary>
		[State(303)]
		public new void ExplainIntroState_3()
		{ _automation.EmptyAutomationState(base.ExplainIntroState_3, this.StateManager.State, this.StateManager.Interaction); }
        #endregion


        #region State 304
		[State(304)]
		public new void Intro3State_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.Intro3State_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;
					// Interaction 4 is this state's working frame. The _startTime reset below runs
					// on every call at interaction 4, including calls where clickOnASprite only
					// releases. The 1 s gap in state 305 therefore counts from the last of those
					// calls.
					case 4:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
						clickOnASprite(Test_causeLabelGraphic_3);
						// Starts the 1000 ms gap that state 305 waits for before it clicks the
						// effect label.
						_startTime = _dateTime.Now;
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
        #endregion

        #region State 305
		[State(305)]
		public new void Intro4State_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.Intro4State_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;
					// Until the gap has passed, nothing is sent. After it, the effect label is
					// clicked. On the next call the button is released, and that release resets
					// _startTime, so the next click comes no sooner than 1 s after it.
					case 4:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
						// Waits at least 1 s after the cause label click made in state 304 before
						// it clicks the effect label.
						if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
						{ clickOnASprite(Test_effectLabelGraphic_3); }
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
        #endregion
        #region State 306
		[State(306)]
		public new void IntroCleanState_3()
		{ _automation.EmptyAutomationState(base.IntroCleanState_3, this.StateManager.State, this.StateManager.Interaction); }
        #endregion

        #region State 307
		/// <summary>
		/// Clicks the soccer plates one at a time during interaction 5, each after a delay.
		/// Interaction 0 starts the first delay.
		/// </summary>
		[State(307)]
		public new void SignalSetupState_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.SignalSetupState_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						// Starts the delay before the first soccer plate click.
						_startTime = _dateTime.Now;
						break;
					case 5:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));

						// clickOnPoint leaves the button held, so the release happens on a later
						// frame. The plate delay restarts from each release.
						if (_automation.Controller.IsMouseButtonPressed())
						{
                            if (printDebug) _logger.Warning(string.Format("  SIGNAL_SETUP_STATE_3 #=#=#=#=#=#=#=# Release the click for the soccer ball #=#=#=#=#=#=#=#\t"));
                            _automation.Controller.ReleaseMouseButton();
                            _startTime = _dateTime.Now;
                        }

                        // _soccerPlateCounter indexes the next plate to click. Once it equals the
                        // plate count nothing more is clicked here. State 402 resets it for grade
                        // 4, and state 307 never resets it.
                        int plateCounter = Test_soccerPlates_3.Count();

                        // The count test comes first, so the list is never indexed once every
                        // plate is clicked. IsClickable then holds the counter on a plate until
                        // the lesson lets it be clicked. For example, with three plates the
                        // counter goes 0, 1, 2, 3 and then stops at 3.
                        if (plateCounter != _soccerPlateCounter && Test_soccerPlates_3[_soccerPlateCounter].IsClickable)
                        {
                            if (printDebug) _logger.Warning(string.Format(" SIGNAL_SETUP_STATE_3 #=#=#=#=#=#=#=# Click on the soccerball :{0} #=#=#=#=#=#=#=#\t", _soccerPlateCounter));

                            // Each plate is clicked at least 2 s after the previous release (1 s
                            // in state 405), which keeps the clicks paced.
                            if ((_dateTime.Now - _startTime).TotalMilliseconds > 2000)
                            {
                                // A button still down after this click is released by the check at
                                // the top of this case on a later call, which also restarts the 2
                                // s gap.
                                _automation.Controller.ClickOnSprite(Test_soccerPlates_3[_soccerPlateCounter]);
                                _soccerPlateCounter++;
                            }
                        }

						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
        #endregion

        #region State 308
		/// <summary>
		/// Same hand-off as state 302.
		/// </summary>
		[State(308)]
		public new void CleanSignalState_3()
		{ _automation.EmptyAutomationState(base.CleanSignalState_3, this.StateManager.State, this.StateManager.Interaction); }
        #endregion

        #region State 309
		/// <summary>
		/// Effect practice: chooses a phrase in the cause/effect sentence, then drags the box to
		/// the effect box. In keyboard mode this runs twice. Choice 0 is clicked and dragged,
		/// _clickAttempts goes from 1 to 2 and the step returns to 0. Then choice 1 is clicked and
		/// dragged, which leaves _clickAttempts at 3 and the step parked at 4. Speed mode does one
		/// pass and parks at step 4 with _clickAttempts at 2.
		/// </summary>
		[State(309)]
		public new void Practice1EffectState_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.Practice1EffectState_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;
					// ElementAt throws if the sentence offers fewer choices than the index. The
					// outer catch logs that, and the same call pattern retries on the next frame.
					case 5:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));

						// Speed mode always aims at choice 1. Keyboard mode aims at choice 0 on
						// the first attempt and choice 1 afterwards, so a wrong pick is shown
						// before the right one.
						if (_automation.TestMode == TestModes.SpeedTest)
						{
							var item = this.Test_selectCauseEffectText_3.GetChoices().ElementAt(1);
							if (printDebug)
							{
								_logger.Warning(string.Format("   ==============================var x is: {0}", item));
								_logger.Warning(string.Format("   ---------------upper Left corner of sentence {0} ", Test_selectCauseEffectText_3.TextObject.ConvertPositionToLocation(Test_selectCauseEffectText_3.TextObject.GetText().IndexOf(item.ToString()))));
							}
							// GetCenterOfFirstWordWithin gives a point relative to the text
							// object; adding ScreenLocation turns it into screen coordinates for
							// the click.
							_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectCauseEffectText_3.TextObject, item, 1) + Test_selectCauseEffectText_3.TextObject.ScreenLocation;
						}
						if (_automation.TestMode == TestModes.KeyboardTest)
						{
							if (_clickAttempts == 1)
							{
								var item = this.Test_selectCauseEffectText_3.GetChoices().ElementAt(0);
								if (printDebug)
								{
									_logger.Warning(string.Format("   ==============================var x is: {0}", item));
									_logger.Warning(string.Format("   ==============================_clickAttempts: {0}", _clickAttempts));
									_logger.Warning(string.Format("   ---------------upper Left corner of sentence {0} ", Test_selectCauseEffectText_3.TextObject.ConvertPositionToLocation(Test_selectCauseEffectText_3.TextObject.GetText().IndexOf(item.ToString()))));
								}
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectCauseEffectText_3.TextObject, item, 1) + Test_selectCauseEffectText_3.TextObject.ScreenLocation;
							}
							else
							{
								var item = this.Test_selectCauseEffectText_3.GetChoices().ElementAt(1);
								if (printDebug)
								{
									_logger.Warning(string.Format("   ==============================var x is: {0}", item));
									_logger.Warning(string.Format("   ==============================Test_effectAttempts: {0}", Test_effectAttempts_3));
									_logger.Warning(string.Format("   ---------------upper Left corner of sentence {0} ", Test_selectCauseEffectText_3.TextObject.ConvertPositionToLocation(Test_selectCauseEffectText_3.TextObject.GetText().IndexOf(item.ToString()))));
								}
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectCauseEffectText_3.TextObject, item, 1) + Test_selectCauseEffectText_3.TextObject.ScreenLocation;
							}
						}

						// Target recomputation above runs every frame. This switch advances one
						// step per frame, so a click and its release always fall on different
						// frames.
						switch (_grade3SwitchCount_309)
						{
							// Step 0 lets a press left by an earlier state or step finish before
							// the first click. It moves to step 1 whether or not it had to
							// release.
							case 0
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_309 = 1;
								}
								else
								{
									_grade3SwitchCount_309 = 1;
								}
								break;
							// The click is sent once and the step moves on at once. The release
							// waits for step 2 on the next call.
							case 1
								: if (printDebug) _logger.Warning(string.Format("PRACTICE_1_EFFECT_STATE_3 ============ Click on the sentence\t"));
								if (printDebug) _logger.Warning(string.Format("   ---------------Sentence Screen Location {0}", Test_selectCauseEffectText_3.TextObject.ScreenLocation));
								if (printDebug) _logger.Warning(string.Format("   ---------------Sentence Height {0} ", Test_selectCauseEffectText_3.TextObject.Height));
								if (printDebug) _logger.Warning(string.Format("   ---------------Sentence Width {0} ", Test_selectCauseEffectText_3.TextObject.Width));

								clickOnPoint(_wordInSentence);
								_grade3SwitchCount_309 = 2;
								break;
							// _clickAttempts is counted here, after the click and before the drag.
							// That is why the keyboard check after the first drag sees 2.
							case 2
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_309 = 3;
									_clickAttempts++;
								}
								else
								{
									_grade3SwitchCount_309 = 3;
									_clickAttempts++;
								}
								break;
							// Step 3 works in two phases, keyed on the button. With the button up,
							// it presses the draggable and sets both walk points. With the button
							// down, it walks the pointer one step per call.
							case 3
								: if (printDebug) _logger.Warning(string.Format("PRACTICE_1_EFFECT_STATE_3 ============ Drag the box to the cause/effect location\t"));
								if (_automation.Controller.IsMouseButtonPressed())
								{
									// WalkToPoint moves _beginPoint toward _endPoint by the given
									// step each call (10 here) and returns true on arrival. The
									// button is released only after that.
									if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 10, true))
									{
										// This Info log is not gated by printDebug, so it appears
										// once for every finished drag.
										_logger.Info(string.Format("PRACTICE_1_EFFECT_STATE_3 ============ Release mouse after walk complete"));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box screen Location {0}", Test_draggable_3.ContainerSprite.ScreenLocation));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box destination upper left corner {0} ", Test_effectBox_3.Location));
										releaseMouse();
										_grade3SwitchCount_309 = 4;
										// Keyboard mode returns to step 0 after the first, wrong
										// drag (_clickAttempts is now 2) and tries again. Any
										// other case parks at step 4.
										if (_automation.TestMode == TestModes.KeyboardTest && _clickAttempts == 2)
										{
											_grade3SwitchCount_309 = 0;
										}
									}
									if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%%%%  Draggable box screen Location {0}", Test_draggable_3.ContainerSprite.ScreenLocation));
								}
								else
								{
									// Presses the draggable at 50% width and 90% height and keeps
									// the button down; the returned press point becomes the walk
									// start.
									_beginPoint = _automation.Controller.ClickOnSprite(Test_draggable_3.ContainerSprite, false, 0, (float)Test_draggable_3.Width * .5f, (float)Test_draggable_3.Height * .9f);
									// The drop X is the effect box's horizontal centre. Y is the
									// press Y plus 60% of the box height, so for example a press
									// at Y 400 with a 100 px box drops at Y 460.
									_endPoint = new Point(Test_effectBox_3.Location.X + (Test_effectBox_3.Width / 2), _beginPoint.Y + (Test_effectBox_3.Height * .6));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box screen Location {0}", Test_draggable_3.ContainerSprite.ScreenLocation));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box Height {0} ", Test_draggable_3.ContainerSprite.Height));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box Width {0} ", Test_draggable_3.ContainerSprite.Width));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box endpoint {0} ", _endPoint));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box destination upper left corner {0} ", Test_effectBox_3.Location));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box destination height {0} ", Test_effectBox_3.Height));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box destination width {0} ", Test_effectBox_3.Width));
								}
								break;
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion
		#region State 310
		/// <summary>
		/// Cause practice. In keyboard mode, attempt 1 clicks choice 1, which is wrong for the
		/// cause, and drags it. The check after the drag sees _clickAttempts at 2 and returns to
		/// step 1 with _runOnce set. Attempt 2 clicks choice 0 and drags it, and the run parks at
		/// step 4 with _clickAttempts at 3.
		/// </summary>
		[State(310)]
		public new void Practice1CauseState_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.Practice1CauseState_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						// Resets the attempt count for this state; state 309 left it at 2 or 3.
						_clickAttempts = 1;
						_runOnce = true;
						// Without a GUI the cause drop walks with a step of 2 instead of 10. The
						// field keeps that value for later states.
						if (!_automationDetector.IsGUIMode) { _endPointDropLocationModifier = 2; }
						break;
					// This state works on interaction 3, not 5 as in state 309.
					case 3:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
						// Clears the effect sub-machine each frame so that state 317, which reuses
						// _grade3SwitchCount_309, starts from step 0.
						_grade3SwitchCount_309 = 0;
						// Targets are computed only when _runOnce is set. The keyboard retry at
						// step 3 sets it again so the second attempt aims at choice 0.
						if (_runOnce)
						{
							if (_automation.TestMode == TestModes.SpeedTest)
							{
								var item = this.Test_selectCauseEffectText_3.GetChoices().ElementAt(0);
								if (printDebug) _logger.Warning(string.Format("   ================================ var x is: {0}", item));
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectCauseEffectText_3.TextObject, item, 1) + Test_selectCauseEffectText_3.TextObject.ScreenLocation;
							}
							if (_automation.TestMode == TestModes.KeyboardTest)
							{
								if (_clickAttempts == 1)
								{
									// On the first keyboard attempt ElementAt(_clickAttempts) is
									// ElementAt(1), a wrong choice for the cause.
									var item = this.Test_selectCauseEffectText_3.GetChoices().ElementAt(_clickAttempts);
									if (printDebug)
									{
										_logger.Warning(string.Format("   ========FIRST attempt ======================var x is: {0}", item));
										_logger.Warning(string.Format("   ==============================_clickAttempts: {0}", _clickAttempts));
										_logger.Warning(string.Format("   ---------------upper Left corner of sentence {0} ", Test_selectCauseEffectText_3.TextObject.ConvertPositionToLocation(Test_selectCauseEffectText_3.TextObject.GetText().IndexOf(item.ToString()))));
									}
									_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectCauseEffectText_3.TextObject, item, 1) + Test_selectCauseEffectText_3.TextObject.ScreenLocation;
								}
								else
								{
									var item = this.Test_selectCauseEffectText_3.GetChoices().ElementAt(0);
									if (printDebug)
									{
										_logger.Warning(string.Format("   =======SECOND (final) attempt =======================var x is: {0}", item));
										_logger.Warning(string.Format("   ---------------upper Left corner of sentence {0} ", Test_selectCauseEffectText_3.TextObject.ConvertPositionToLocation(Test_selectCauseEffectText_3.TextObject.GetText().IndexOf(item.ToString()))));
									}
									_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectCauseEffectText_3.TextObject, item, 1) + Test_selectCauseEffectText_3.TextObject.ScreenLocation;
								}
							}
							_runOnce = false;
						}

						// Same release, click, release, drag cycle as state 309. Here step 3 walks
						// with _endPointDropLocationModifier instead of a fixed 10, and the
						// keyboard retry goes back to step 1, not step 0.
						switch (_grade3SwitchCount_310)
						{
							case 0
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_310 = 1;
								}
								else
								{
									_grade3SwitchCount_310 = 1;
								}
								break;
							case 1
								: if (printDebug) _logger.Warning(string.Format("PRACTICE_1_CAUSE_STATE_3 ============ Click on the sentence\t"));
								clickOnPoint(_wordInSentence);
								_grade3SwitchCount_310 = 2;
								break;
							case 2
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_310 = 3;
									_clickAttempts++;
								}
								else
								{
									_grade3SwitchCount_310 = 3;
									_clickAttempts++;
								}
								break;
							case 3
								: if (printDebug) _logger.Warning(string.Format("PRACTICE_1_CAUSE_STATE_3 ============ Drag the box to the cause/effect location\t"));
								if (_automation.Controller.IsMouseButtonPressed())
								{
									if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, _endPointDropLocationModifier, true))
									{
                                        if (printDebug) _logger.Warning(string.Format("   >>>>>>>>>>>>>>>>>>>>>>>>>> Finished with the drag box to location <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< "));
										_logger.Info(string.Format("PRACTICE_1_CAUSE_STATE_3 ============ Release mouse after walk complete\t"));
										releaseMouse();
										_grade3SwitchCount_310 = 4;
										// After the first, wrong keyboard drag, go back to step 1
										// with a new target; the release at step 2 makes the next
										// attempt number 3.
										if (_automation.TestMode == TestModes.KeyboardTest && _clickAttempts == 2)
										{
											_grade3SwitchCount_310 = 1;
											_runOnce = true;
										}
									}
								}

								else
								{
									// Unlike state 309, the cause drop Y is measured from the top
									// of the cause box, not from the press point.
									_beginPoint = _automation.Controller.ClickOnSprite(Test_draggable_3.ContainerSprite, false, 0, (float)Test_draggable_3.Width * .5f, (float)Test_draggable_3.Height * .9f);
									// The cause drop lands at the box's horizontal centre and 70%
									// down its height. For example, a box at Y 200 with a height
									// of 100 drops at Y 270.
									_endPoint = new Point(Test_causeBox_3.Location.X + (Test_causeBox_3.Width / 2), Test_causeBox_3.Location.Y + (Test_causeBox_3.Height * .7));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable cause box screen Location {0}", Test_draggable_3.ContainerSprite.ScreenLocation));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable cause box Height {0} ", Test_draggable_3.ContainerSprite.Height));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable cause box Width {0} ", Test_draggable_3.ContainerSprite.Width));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable cause box endpoint {0} ", _endPoint));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable cause box destination upper left corner {0} ", Test_causeBox_3.Location));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable cause box destination height {0} ", Test_causeBox_3.Height));
									if (printDebug) _logger.Warning(string.Format("   ---------------Draggable cause box destination width {0} ", Test_causeBox_3.Width));
								}
								break;
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion
		#region State 311
		/// <summary>
		/// Signal practice: clicks a word in the practice sentence, with no drag. In speed mode
		/// findKeyWord aims at "so". The loop clicks it, releases with _clickAttempts at 2, clicks
		/// again, and holds at step 2 once _clickAttempts reaches 3. From then on the target comes
		/// from word. In keyboard mode wrong words are clicked first, and the loop keeps going
		/// after that.
		/// </summary>
		[State(311)]
		public new void Practice1SignalState_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.Practice1SignalState_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						_clickAttempts = 1;
						break;
					case 3:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
						// On the third attempt the stored signal word is clicked. Earlier,
						// findKeyWord picks the target each frame, so the keyboard path skips a
						// wrong word already listed in _wrongSelectableWords.
						if (_clickAttempts == 3)
						{
							_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectCauseEffectText_3.TextObject, word, 1) + Test_selectCauseEffectText_3.TextObject.ScreenLocation;
						}
						else { findKeyWord(); }

						switch (_grade3SwitchCount_311)
						{
							case 0
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_311 = 1;
								}
								else
								{
									_grade3SwitchCount_311 = 1;
								}
								break;
							case 1
								: if (printDebug) _logger.Warning(string.Format("PRACTICE_1_SIGNAL_STATE_3 ============ Click on the key word\t"));
								clickOnPoint(_wordInSentence);
								_grade3SwitchCount_311 = 2;
								break;
							// Step 2 has no branch for a released button. The step moves on only
							// on a call that still sees the button down. Otherwise the machine
							// stays at step 2.
							case 2
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_clickAttempts++;
									// Keyboard mode always loops back to step 1. Speed mode loops
									// only while _clickAttempts is not 3, and then holds at step 2
									// until the state changes.
									if (_automation.TestMode == TestModes.KeyboardTest || _clickAttempts != 3)
									{
										_grade3SwitchCount_311 = 1;
									}
								}
								break;
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion
		#region State 312
		[State(312)]
		public new void Practice1CleanState_3()
		{ _automation.EmptyAutomationState(base.Practice1CleanState_3, this.StateManager.State, this.StateManager.Interaction); }
		#endregion

		#region State 313
		/// <summary>
		/// Swap step: clicks the first swappable text. Step 2 here only releases and never
		/// advances, so the text is clicked once per entry into the state.
		/// </summary>
		[State(313)]
		public new void Swap1State_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.Swap1State_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						_startTime = _dateTime.Now;
						// Entry into the swap section resets every grade 3 sub-machine, the
						// attempt count and the wrong-word list, since earlier states left them
						// mid-cycle.
						_grade3SwitchCount_309 = 0;
						_grade3SwitchCount_310 = 0;
						_grade3SwitchCount_311 = 0;
						_clickAttempts = 1;
						_wrongSelectableWords.Clear();
						break;
					case 5:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));

						// The click goes on the first swappable text, pushed down a third of the
						// backdrop height, because only the top-left corner is known. With a 90 px
						// backdrop that is 30 px below the text's top.
						_wordInSentence = Test_swappableText_3[0].ScreenLocation;
						_wordInSentence.Y = _wordInSentence.Y + ((double)(Test_textBackdropGraphic_3.Height) / 3);
						// This reuses _grade3SwitchCount_310, which the entry code above reset to
						// 0.
						switch (_grade3SwitchCount_310)
						{
							case 0
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_310 = 1;
								}
								else
								{
									_grade3SwitchCount_310 = 1;
								}
								break;
							case 1
								: if (printDebug) _logger.Warning(string.Format("SWAP_1_STATE_3 ============ Click on the sentence\t"));
								clickOnPoint(_wordInSentence);
								_grade3SwitchCount_310 = 2;
								break;
							case 2
								: if (_automation.Controller.IsMouseButtonPressed())
                                {
                                    releaseMouse();
								}
								break;
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion
		#region State 314
		[State(314)]
		public new void Swap2State_3()
		{ _automation.EmptyAutomationState(base.Swap2State_3, this.StateManager.State, this.StateManager.Interaction); }
		#endregion
		#region State 315
		/// <summary>
		/// Signal click in the swapped sentence. _clickAttempts is not reset on entry. It still
		/// holds the 1 that state 313 set, because state 313 never counts attempts.
		/// </summary>
		[State(315)]
		public new void Swap3State_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.Swap3State_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						_grade3SwitchCount_310 = 0;
						_grade3SwitchCount_311 = 0;
						word = "";
						_testVar = "";
						// Makes findKeyWord search the swapping text for the signal word, not the
						// practice sentence.
						_secondWord = true;
						break;
					// If _runOnce arrives false, findKeyWord runs on the first call only. Keyboard
					// mode then clicks the same wrong word twice, because _runOnce blocks a new
					// pick, and clicks "since" once _clickAttempts reaches 3. Speed mode clicks
					// "since" both times.
					case 3:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));

						// findKeyWord runs only while _runOnce is false. It is set true right
						// after, so the target is picked once per entry and keeps _runOnce's value
						// from the earlier state.
						if (_clickAttempts == 3)
						{
							_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectSignalInSwapping_3.TextObject, word, 1) + Test_selectSignalInSwapping_3.TextObject.ScreenLocation;
						}
						else
						{ if (!_runOnce) { findKeyWord(); } }

						// Because _runOnce is set just above, the !_runOnce term is always false
						// here and the log depends only on printDebug.
						_runOnce = true;
						if (printDebug || !_runOnce)
						{
							_logger.Warning(string.Format("\t\t@@@@@@@@@@@@@@ _testVar = {0} \t", _testVar));
							_logger.Warning(string.Format("\t\t@@@@@@@@@@@@@@ word = {0} \t", word));
						}
						switch (_grade3SwitchCount_311)
						{
							case 0
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_311 = 1;
								}
								else
								{
									_grade3SwitchCount_311 = 1;
								}
								break;
							case 1
								: if (printDebug) _logger.Warning(string.Format("SWAP_3_STATE_3 ============ Click on the key word\t"));
								clickOnPoint(_wordInSentence);
								_grade3SwitchCount_311 = 2;
								break;
							case 2
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_clickAttempts++;
									if (_automation.TestMode == TestModes.KeyboardTest || _clickAttempts != 3)
									{
										_grade3SwitchCount_311 = 1;
									}
								}
								break;
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion
		#region State 316
		[State(316)]
		public new void SwapCleanState_3()
		{ _automation.EmptyAutomationState(base.SwapCleanState_3, this.StateManager.State, this.StateManager.Interaction); }
		#endregion

		#region State 317
		/// <summary>
		/// Effect question on the passage. In keyboard mode the drag cycle runs three times. Across
		/// the three step 2 visits, _clickAttempts goes 1 to 2, 2 to 3 and 3 to 4. The retry test
		/// after each drag passes for 2 and 3 and fails for 4, so the run then parks at step 4.
		/// Speed mode drags once and parks.
		/// </summary>
		[State(317)]
		public new void QuestionEffectState_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.QuestionEffectState_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						_grade3SwitchCount_310 = 0;
						_grade3SwitchCount_311 = 0;
						word = "";
						_testVar = "";
						// Forces the target to be computed on the first interaction 5 frame.
						_runOnce = true;
						_clickAttempts = 1;
						_wrongSelectableWords.Clear();
						break;
					case 5:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));

						if (_runOnce)
						{
							if (_automation.TestMode == TestModes.SpeedTest)
							{
								var item = this.Test_passageText_3.GetChoices().ElementAt(3);
								if (printDebug) _logger.Warning(string.Format("\t\t\t=======%%%%%% Var X (effect): {0}", item));
								// In speed mode the point is 4 characters into choice 3, moved
								// down a quarter of the passage height so it lands inside the line
								// and not on its top edge.
								_wordInSentence = Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf(item.ToString()) + 4) + Test_passageText_3.TextObject.ScreenLocation;
								// For example, if the choice starts at character 40 and the
								// passage is 120 high, the point is the location of character 44
								// moved down by 30.
								_wordInSentence.Y = _wordInSentence.Y + ((double)Test_passageText_3.TextObject.Height / 4);
							}

							if (_automation.TestMode == TestModes.KeyboardTest)
							{
								if (_clickAttempts == 1)
								{
									var item = this.Test_passageText_3.GetChoices().ElementAt(_clickAttempts);
									if (printDebug)
									{
										_logger.Warning(string.Format("   ====== INCORRECT ANSWER ==================var x is: {0}", item));
										_logger.Warning(string.Format("   ==============================_clickAttempts: {0}", _clickAttempts));
										_logger.Warning(string.Format("   ---------------upper Left corner of sentence {0} ", Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf(item.ToString()))));
									}
									_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_3.TextObject, item, 1) + Test_passageText_3.TextObject.ScreenLocation;
								}
								// This runs after the attempt 1 branch too, so while
								// _clickAttempts is at most 3 the target ends up as choice 0 and
								// the wrong pick above is overwritten.
								if (_clickAttempts <= 3)
								{
									var item = this.Test_passageText_3.GetChoices().ElementAt(0);
									if (printDebug)
									{
										_logger.Warning(string.Format("   ====== INCORRECT ANSWER ==================var x is: {0}", item));
										_logger.Warning(string.Format("   ==============================_clickAttempts: {0}", _clickAttempts));
										_logger.Warning(string.Format("   ---------------upper Left corner of sentence {0} ", Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf(item.ToString()))));
									}
									_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_3.TextObject, item, 1) + Test_passageText_3.TextObject.ScreenLocation;
								}
							}
							_runOnce = false;
						}
						// This state reuses _grade3SwitchCount_309, which states 310 and 319
						// reset. Step 4 is a parked state with nothing to do.
						switch (_grade3SwitchCount_309)
						{
							case 4: break;
							case 0
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_309 = 1;
								}
								else
								{
									_grade3SwitchCount_309 = 1;
								}
								break;
							case 1
								: if (printDebug) _logger.Warning(string.Format("QUESTION_EFFECT_STATE_3 ============ Click on the sentence\t"));
								if (printDebug) _logger.Warning(string.Format("   ---------------Sentence Screen Location {0}", Test_passageText_3.TextObject.ScreenLocation));
								if (printDebug) _logger.Warning(string.Format("   ---------------Sentence Height {0} ", Test_passageText_3.TextObject.Height));
								if (printDebug) _logger.Warning(string.Format("   ---------------Click point of sentence 'because' {0} ", this.Test_passageText_3.TextObject.ConvertPositionToLocation(this.Test_passageText_3.TextObject.GetText().IndexOf("Because")) + this.Test_passageText_3.TextObject.ScreenLocation));
								if (printDebug) _logger.Warning(string.Format("   ---------------Click point of sentence 'Goldfish' {0} ", this.Test_passageText_3.TextObject.ConvertPositionToLocation(this.Test_passageText_3.TextObject.GetText().IndexOf("goldfish")) + this.Test_passageText_3.TextObject.ScreenLocation));
								if (printDebug) _logger.Warning(string.Format("   ---------------Click point of sentence 'I got a free goldfish' {0} ", this.Test_passageText_3.TextObject.ConvertPositionToLocation(this.Test_passageText_3.TextObject.GetText().IndexOf("I got a free goldfish")) + this.Test_passageText_3.TextObject.ScreenLocation));

								clickOnPoint(_wordInSentence);
								_grade3SwitchCount_309 = 2;
								break;
							case 2
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_309 = 3;
									_clickAttempts++;
								}
								else
								{
									_grade3SwitchCount_309 = 3;
									_clickAttempts++;
								}
								break;
							case 3
								: if (printDebug) _logger.Warning(string.Format("QUESTION_EFFECT_STATE_3 ============ Drag the box to the cause/effect location\t"));
								if (_automation.Controller.IsMouseButtonPressed())
								{
									if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 10, true))
									{
										_logger.Info(string.Format("QUESTION_EFFECT_STATE_3 ============ Release mouse after walk complete"));
										if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Draggable box screen Location {0}", Test_draggable_3.ContainerSprite.ScreenLocation));
										if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Draggable box destination upper left corner {0} ", Test_effectBox_3.Location));
										if (printDebug) _logger.Warning(string.Format("   >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> Finished dragging the box <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< "));
										releaseMouse();
										_grade3SwitchCount_309 = 4;

										// Keyboard mode redoes the drag while attempts stay at or
										// below 3, restarting at step 1 with a new target.
										if (_automation.TestMode == TestModes.KeyboardTest && _clickAttempts <= 3)
										{
											_grade3SwitchCount_309 = 1;
											_runOnce = true;
										}
									}
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3%%%%%%%%%%%%%%%%%%%%%%  Draggable box screen Location {0}", Test_draggable_3.ContainerSprite.ScreenLocation));
								}
								else
								{
									_beginPoint = _automation.Controller.ClickOnSprite(Test_draggable_3.ContainerSprite, false, 0, (float)Test_draggable_3.Width * .5f, (float)Test_draggable_3.Height * .9f);
									// Without a GUI the effect drop aims a third of the way across
									// and two box heights below the press point, not at the centre
									// and 60% down.
									if (_automationDetector.IsGUIMode)
									{ _endPoint = new Point(Test_effectBox_3.Location.X + (Test_effectBox_3.Width / 2), _beginPoint.Y + (Test_effectBox_3.Height * .6)); }
									else { _endPoint = new Point(Test_effectBox_3.Location.X + (Test_effectBox_3.Width / 3), _beginPoint.Y + Test_effectBox_3.Height * 2); }
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Draggable box screen Location {0}", Test_draggable_3.ContainerSprite.ScreenLocation));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Draggable box Height {0} ", Test_draggable_3.ContainerSprite.Height));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Draggable box Width {0} ", Test_draggable_3.ContainerSprite.Width));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Draggable box endpoint {0} ", _endPoint));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Effect box upper left corner {0} ", Test_effectBox_3.Location));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Effect box height {0} ", Test_effectBox_3.Height));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Effect box width {0} ", Test_effectBox_3.Width));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Cause box left corner {0} ", Test_causeBox_3.Location));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Cause box height {0} ", Test_causeBox_3.Height));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_EFFECT_STATE_3---------------Cause box width {0} ", Test_causeBox_3.Width));
								}
								break;
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion
		#region State 318
		/// <summary>
		/// Cause question on the passage. It uses the same three-pass keyboard loop as state 317,
		/// but runs it on _grade3SwitchCount_310. It targets choice 2 in speed mode and drops on
		/// the cause box at 70% of the box height.
		/// </summary>
		[State(318)]
		public new void QuestionState_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.QuestionState_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						// Switches findKeyWord's search over to the passage text and its "Because"
						// entry for state 319.
						_secondWord = false;
						_thirdWord = true;
						_testVar = "";
						_grade3SwitchCount_311 = 0;
						_runOnce = true;
						_clickAttempts = 1;
						_wrongSelectableWords.Clear();
						break;
					case 3:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));

						if (_runOnce)
						{
							if (_automation.TestMode == TestModes.SpeedTest)
							{
								var item = this.Test_passageText_3.GetChoices().ElementAt(2);
								if (printDebug) _logger.Warning(string.Format("\t\t\t=======%%%%%% Var X (effect): {0}", item));
								_wordInSentence = Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf(item.ToString()) + 4) + Test_passageText_3.TextObject.ScreenLocation;
								_wordInSentence.Y = _wordInSentence.Y + ((double)Test_passageText_3.TextObject.Height / 4);

							}
							if (_automation.TestMode == TestModes.KeyboardTest)
							{
								if (_clickAttempts == 1)
								{
									var item = this.Test_passageText_3.GetChoices().ElementAt(_clickAttempts);
									if (printDebug)
									{
										_logger.Warning(string.Format("   ========= FIRST attempt =============== var x is: {0}", item));
										_logger.Warning(string.Format("   ============================== _clickAttempts: {0}", _clickAttempts));
										_logger.Warning(string.Format("   --------------- upper Left corner of sentence {0} ", Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf(item.ToString()))));
									}
									_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_3.TextObject, item, 1) + Test_passageText_3.TextObject.ScreenLocation;
								}
								if (_clickAttempts <= 3)
								{
									var item = this.Test_passageText_3.GetChoices().ElementAt(0);
									if (printDebug)
									{
										_logger.Warning(string.Format("   ======== SECOND attempt ================= var x is: {0}", item));
										_logger.Warning(string.Format("   ============================== _clickAttempts: {0}", _clickAttempts));
										_logger.Warning(string.Format("   --------------- upper Left corner of sentence {0} ", Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf(item.ToString()))));
									}
									_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_3.TextObject, item, 1) + Test_passageText_3.TextObject.ScreenLocation;
								}
							}
							_runOnce = false;
						}

						switch (_grade3SwitchCount_310)
						{
							case 0
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_310 = 1;
								}
								else
								{
									_grade3SwitchCount_310 = 1;
								}
								break;
							case 1
								: if (printDebug) _logger.Warning(string.Format("QUESTION_CAUSE_STATE_3(318) ============ Click on the sentence\t"));
								if (printDebug) _logger.Warning(string.Format("   ---------------Sentence Screen Location {0}", Test_passageText_3.TextObject.ScreenLocation));
								if (printDebug) _logger.Warning(string.Format("   ---------------Sentence Height {0} ", Test_passageText_3.TextObject.Height));
                                if (printDebug) _logger.Warning(string.Format("   ---------------Sentence Width {0} ", Test_passageText_3.TextObject.Width));
								if (printDebug) _logger.Warning(string.Format("   ---------------Click point of sentence 'knocked' {0} ", Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf("knocked")) + Test_passageText_3.TextObject.ScreenLocation));
								if (printDebug) _logger.Warning(string.Format("   ---------------Click point of sentence 'bottles!' {0} ", Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf("bottles!")) + Test_passageText_3.TextObject.ScreenLocation));
								if (printDebug) _logger.Warning(string.Format("   ---------------Click point of sentence 'I knocked over all the bottles' {0} ", Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf("I knocked over all the bottles")) + Test_passageText_3.TextObject.ScreenLocation));

								clickOnPoint(_wordInSentence);
								_grade3SwitchCount_310 = 2;
								break;
							case 2
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_310 = 3;
									_clickAttempts++;
								}
								else
								{
									_grade3SwitchCount_310 = 3;
									_clickAttempts++;
								}
								break;
							case 3
								: if (printDebug) _logger.Warning(string.Format("QUESTION_CAUSE_STATE_3(318) ============ Drag the box to the cause/effect location\t"));
								if (_automation.Controller.IsMouseButtonPressed())
								{
									if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 10, true))
									{
										_logger.Info(string.Format("QUESTION_CAUSE_STATE_3(318) ============ Release mouse after walk complete"));
										if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Draggable box screen Location {0}", Test_draggable_3.ContainerSprite.ScreenLocation));
										if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Draggable box destination upper left corner {0} ", Test_causeBox_3.Location));
										if (printDebug) _logger.Warning(string.Format("   >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> Finished dragging the box <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< "));
										releaseMouse();
										_grade3SwitchCount_310 = 4;

										if (_automation.TestMode == TestModes.KeyboardTest && _clickAttempts <= 3)
										{
											_grade3SwitchCount_310 = 1;
											_runOnce = true;
										}
									}
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)%%%%%%%%%%%%%%%%%%%%%%  Draggable box screen Location {0}", Test_draggable_3.ContainerSprite.ScreenLocation));
								}
								else
								{
									_beginPoint = _automation.Controller.ClickOnSprite(Test_draggable_3.ContainerSprite, false, 0, (float)this.Test_draggable_3.Width * .5f, (float)this.Test_draggable_3.Height * .9f);
									_endPoint = new Point(Test_causeBox_3.Location.X + (Test_causeBox_3.Width / 2), Test_causeBox_3.Location.Y + (Test_causeBox_3.Height * .7));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Draggable box screen Location {0}", Test_draggable_3.ContainerSprite.ScreenLocation));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Draggable box Height {0} ", Test_draggable_3.ContainerSprite.Height));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Draggable box Width {0} ", Test_draggable_3.ContainerSprite.Width));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Draggable box endpoint {0} ", _endPoint));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Effect box upper left corner {0} ", Test_causeBox_3.Location));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Effect box height {0} ", Test_causeBox_3.Height));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Effect box width {0} ", Test_causeBox_3.Width));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Cause box left corner {0} ", Test_causeBox_3.Location));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Cause box height {0} ", Test_causeBox_3.Height));
									if (printDebug) _logger.Warning(string.Format("   QUESTION_CAUSE_STATE_3(318)---------------Cause box width {0} ", Test_causeBox_3.Width));
								}
								break;
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion
		#region State 319
		/// <summary>
		/// Signal question on the passage. _thirdWord, set in state 318, makes findKeyWord aim at
		/// "Because". In speed mode the click runs three times. After the releases _clickAttempts
		/// is 2, 3 and 4, and the loop test passes for 2 and 3 only. The third click, made with
		/// _clickAttempts at 3, uses word directly.
		/// </summary>
		[State(319)]
		public new void QuestionSignalState_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.QuestionSignalState_3(); }
				catch (Exception e)
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						_grade3SwitchCount_309 = 0;
						_grade3SwitchCount_310 = 0;
						_clickAttempts = 1;
						break;
					case 3:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));

						// With _clickAttempts at 3 the stored signal word is clicked; before that
						// findKeyWord picks a wrong passage word in keyboard mode.
						if (_clickAttempts == 3)
						{
							_wordInSentence = _automation.GetCenterOfFirstWordWithin(this.Test_passageText_3.TextObject, word, 1) + this.Test_passageText_3.TextObject.ScreenLocation;
						}
						else
						{ findKeyWord(); }
						if (printDebug)
						{
							_logger.Warning(string.Format("\t\t@@@@@@@@@@@@@@ _testVar = {0} \t", _testVar));
							_logger.Warning(string.Format("\t\t@@@@@@@@@@@@@@ word = {0} \t", word));
                            _logger.Warning(string.Format("   ---------------Passage Screen Location {0}", Test_passageText_3.TextObject.ScreenLocation));
                            _logger.Warning(string.Format("   ---------------Passage Height {0} ", Test_passageText_3.TextObject.Height));
                            _logger.Warning(string.Format("   ---------------Passage Width {0} ", Test_passageText_3.TextObject.Width));
                            _logger.Warning(string.Format("   ---------------Click point of Word (no screen location){0} ", Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf(word))));
							_logger.Warning(string.Format("   ---------------Click point of Word {0} ", Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf(word)) + Test_passageText_3.TextObject.ScreenLocation));
							_logger.Warning(string.Format("   ---------------Click point of Word 'because' {0} ", Test_passageText_3.TextObject.ConvertPositionToLocation(Test_passageText_3.TextObject.GetText().IndexOf("Because")) + Test_passageText_3.TextObject.ScreenLocation));
							_logger.Warning(string.Format("   ---------------------------------------------------------------------------------------------------------"));
						}
						switch (_grade3SwitchCount_311)
						{
							case 0
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade3SwitchCount_311 = 1;
								}
								else
								{
									_grade3SwitchCount_311 = 1;
								}
								break;
							case 1
								: if (printDebug) _logger.Warning(string.Format("QUESTION_SIGNAL_STATE_3(319) ============ Click on the key word\t"));
								clickOnPoint(_wordInSentence);
								_grade3SwitchCount_311 = 2;
								break;
							case 2
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
                                    _clickAttempts++;
									// Unlike states 311 and 315, speed mode here loops while
									// attempts are at most 3, so it clicks up to three times.
									if (_automation.TestMode == TestModes.KeyboardTest || _clickAttempts <= 3)
									{
										_grade3SwitchCount_311 = 1;
									}
								}
								break;
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion

		#region State 320
		/// <summary>
		/// Grade 3 outro. After interaction 4 is reached, the result is posted over four calls, and
		/// every call after that hands control back through AutomationLetsGo.
		/// </summary>
		[State(320)]
		public new void OutroState_3()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				// Errors from the base outro go to LogActivityError here, not LogAutomationError
				// as in most other states.
				try { base.OutroState_3(); }
				catch (Exception e)
				{ _automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction); }
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;
					case 4:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
						// Result posting runs one step per frame: verify the flow, log, post, then
						// mark as posted. Later frames then hand off through AutomationLetsGo.
						if (!_posted)
						{
							// In this class _automation.State is set to 0 in the constructor and
							// advanced only here, so the posting sequence runs once per test.
							switch (_automation.State)
							{
								case 0
									: _passed = _automation.VerifyFlowAtEnd(_passed);
									_automation.State++;
									break;
								case 1
									: _logger.Info(string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]", _passed, this.DataSet, _automation.TestMode.ToString()));
									_automation.State++;
									break;
								case 2
									: _automation.PostFinalResult(_passed);
									_automation.State++;
									break;
								case 3
									: if (printDebug)
									{ _logger.Info(string.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) Interaction: ({1})", this.StateManager.State, this.StateManager.Interaction)); }
									// This step is reached on the fourth call. Setting _posted
									// switches every later call to the hand-off branch.
									_posted = true;
									break;
							}
						}
						else { _automation.AutomationLetsGo(this); }
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion

		#endregion

		#region Grade 4
		#region State 401
		/// <summary>
		/// Start of the grade 4 flow. This review state needs no input.
		/// </summary>
		[State(401)]
		public new void CauseEffectReview1State_4()
		{ _automation.EmptyAutomationState(base.CauseEffectReview1State_4, this.StateManager.State, this.StateManager.Interaction); }
		#endregion

		#region State 402
		/// <summary>
		/// Clicks the cause label on interaction 4, like state 304 does for grade 3. It restarts
		/// _startTime on each such call, which sets up the 1 s gap that state 403 waits for.
		/// </summary>
		[State(402)]
		public new void CauseEffectReview2State_4()
		{

			if (_automation.CheckToEndActivity()) { LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.CauseEffectReview2State_4(); }
				catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					// Lets findKeyWord reload the correct signal dictionary for the grade 4 run.
					case 0: _automation.VerifyFlow(this.StateManager.State, _currentInteraction); _useOnce = false; break;
					case 4:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
						clickOnASprite(Test_causeLabel_4);
						_startTime = _dateTime.Now;
						// Grade 4 plates start from index 0 even though state 307 may have left
						// the counter past 0.
						_soccerPlateCounter = 0;
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion

		#region State 403
		[State(403)]
		public new void CauseEffectReview3State_4()
		{

			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.CauseEffectReview3State_4(); }
				catch (Exception e) 
				{ _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;
					case 4:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
						// This uses the same gate as state 305. The effect label is clicked,
						// released on the next call, and clicked again no sooner than 1 s after
						// that release.
						if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
						{ clickOnASprite(Test_effectLabel_4); }
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion
		#region State 404
		[State(404)]
		public new void CauseEffectReviewCleanState_4()
		{ _automation.EmptyAutomationState(base.CauseEffectReviewCleanState_4, this.StateManager.State, this.StateManager.Interaction); }
		#endregion

		#region State 405
		/// <summary>
		/// Soccer plates for grade 4. It uses Test_soccerPlates_4, and the plate counter that state
		/// 402 reset to 0.
		/// </summary>
		[State(405)]
		public new void SignalSetupState_4()
		{

			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.SignalSetupState_4(); }
				catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						_startTime = _dateTime.Now;
						break;
					case 5:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));

						if (_automation.Controller.IsMouseButtonPressed())
						{
							if (printDebug) _logger.Warning(string.Format("  SIGNAL_SETUP_STATE_4 #=#=#=#=#=#=#=# Release the click for the soccer ball #=#=#=#=#=#=#=#\t"));
							_automation.Controller.ReleaseMouseButton();
							_startTime = _dateTime.Now;
						}

						int plateCounter = Test_soccerPlates_4.Count();

						// For example, with four plates the counter runs 0 to 4. At 4 the count
						// test fails first, so Test_soccerPlates_4[4] is never read.
						if (plateCounter != _soccerPlateCounter && Test_soccerPlates_4[_soccerPlateCounter].IsClickable)
						{
							if (printDebug) _logger.Warning(string.Format(" SIGNAL_SETUP_STATE_4 #=#=#=#=#=#=#=# Click on the soccerball :{0} #=#=#=#=#=#=#=#\t", _soccerPlateCounter));

							// The test here is >=, where state 307 uses >, so a release exactly
							// 1000 ms ago already allows the next click.
							if ((_dateTime.Now - _startTime).TotalMilliseconds >= 1000)
							{
								_automation.Controller.ClickOnSprite(Test_soccerPlates_4[_soccerPlateCounter]);
								_soccerPlateCounter++;
							}
						}

						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion

		#region State 406
		[State(406)]
		public new void CleanSignalState_4()
		{ _automation.EmptyAutomationState(base.CleanSignalState_4, this.StateManager.State, this.StateManager.Interaction); }
		#endregion

		#region State 407
		[State(407)]
		public new void ExplainMultiEffectState_4()
		{ _automation.EmptyAutomationState(base.ExplainMultiEffectState_4, this.StateManager.State, this.StateManager.Interaction); }
		#endregion

		#region State 408
		/// <summary>
		/// Effect question for grade 4. Each round fixes one passage sentence, waits out the delay,
		/// clicks the sentence and drags the draggable to the first empty effect box. The release
		/// comes one call after the walk arrives. _tmpBool marks a round in progress. _audioDone
		/// gates the whole round and is false only while the keyboard sentence lookup fails.
		/// </summary>
		[State(408)]
		public new void QuestionEffectState_4()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.QuestionEffectState_4(); }
				catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						// Entry starts a fresh round: attempts go back to 1, no round is in
						// progress, the lookup counts as done and no drags are counted yet.
						_clickAttempts = 1;
						_tmpBool = false;
						_audioDone = true;
						_effectAttempts = 0;

						// Keyboard mode first clicks the listen button (_runOnce) and waits out
						// the audio. The wait is longer for DataSet 3: 36 s on question 0 and 52 s
						// on other questions. Other datasets wait 23 s.
						if (_automation.TestMode == TestModes.KeyboardTest)
						{
							_runOnce = true;
							_audioDone = true;
							if (this.DataSet == 3)
							{
								if (this.Test_questionNumber_4 == 0)
									_walkToPointDelayTimer = 36000;
								else
									_walkToPointDelayTimer = 52000;
							}
							else
							{
								_walkToPointDelayTimer = 23000;
							}
							// Only the keyboard branch restarts _startTime. In speed mode the
							// first click waits for _walkToPointDelayTimer at whatever value it
							// had before: 8500 before any round, 8000 after one. That wait counts
							// from the last reset made by an earlier state.
							_startTime = _dateTime.Now;
						}
						else
						{ _runOnce = false; }
						if (printDebug)
						{
							_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
							_logger.Warning(string.Format("\t\t\t================== timer set to: [{0}]", _walkToPointDelayTimer));
							_logger.Warning(string.Format("\t\t\t================== Test_questionNumber: [{0}]", this.Test_questionNumber_4));
							_logger.Warning(string.Format("\t\t\t================== _tmpBool: [{0}]", _tmpBool));
							_logger.Warning(string.Format("\t\t\t================== _audioDone: [{0}]", _audioDone));
							if (_runOnce)
							{
								_logger.Warning(string.Format("\t=========================================================================="));
								_logger.Warning(string.Format("\t===================== Click on the help button!!!!! ======================"));
								_logger.Warning(string.Format("\t=========================================================================="));
							}
						}
						break;
					case 5:
						// The target is chosen per test mode first. The shared round below then
						// acts on it.
						switch (_automation.TestMode)
						{
							case TestModes.SpeedTest
								: if (!_tmpBool)
								{
									// The answer effects not yet shown in any effect box are
									// found; the first one is mapped back through the pairs to the
									// selectable key used as click text. Single throws if a value
									// has no pair or more than one pair.
									var selectableKeys = this.Test_effectBoxes_4.Where(x => { return !string.IsNullOrEmpty(x.GetText()); });

									var selectableVals = selectableKeys.Select(x => { return x.GetText(); }).ToList();

									// For example, if the question's effects are A, B and C and
									// one effect box already shows B, the available list is A and
									// C. A is then mapped back to its key.
									var availableSelectables = this.Test_SELECTABLES_EFFECTS_4[this.Test_dataSetIndex][this.Test_questionNumber_4].Except(selectableVals).ToList();

									var firstSen = availableSelectables.First();

									var toClick = this.Test_selectablesPairs_4.Single(x => x.Value == firstSen);

									_text = toClick.Key;
									_audioDone = true;
								}
								if (printDebug)
								{
									_logger.Warning(string.Format("   ***************** EFFECT text to click on(_text) = {0} *****************", _text));
									_logger.Warning(string.Format("\t\t\t================== Testmode: [{0}]", _automation.TestMode));
									_logger.Warning(string.Format("\t\t\t================== timer set to: [{0}]", _walkToPointDelayTimer));
									_logger.Warning(string.Format("\t\t\t================== Test_questionNumber: [{0}]", this.Test_questionNumber_4));
									_logger.Warning(string.Format("\t\t\t================== _tmpBool: [{0}]", _tmpBool));
									_logger.Warning(string.Format("\t\t\t================== _audioDone: [{0}]", _audioDone));

								}
								break;
							case TestModes.KeyboardTest
								: if (!_tmpBool)
								{
									// On the third keyboard attempt the correct answer is clicked.
									// Before that, a corrected but not yet answered sentence still
									// among the passage choices is picked.
									if (_clickAttempts == 3)
									{
										var selectableKeys = this.Test_effectBoxes_4.Where(x => { return !string.IsNullOrEmpty(x.GetText()); });

										var selectableVals = selectableKeys.Select(x => { return x.GetText(); }).ToList();

										var availableSelectables = this.Test_SELECTABLES_EFFECTS_4[this.Test_dataSetIndex][this.Test_questionNumber_4].Except(selectableVals).ToList();

										var firstSen = availableSelectables.First();

										var toClick = this.Test_selectablesPairs_4.Single(x => x.Value == firstSen);

										_text = toClick.Key;
									}
									else
									{
										try
										{
											// The wrong-answer pick takes sentences that are in
											// the corrected list but not among this question's
											// effects, and keeps only those the passage currently
											// offers as choices. For example, with corrected
											// sentences P, Q and R, effect P, and choices that map
											// to Q and S, the pick is Q.
											var usedSentences = this.Test_SELECTABLES_EFFECTS_4[this.Test_dataSetIndex][this.Test_questionNumber_4];
											var availableSentences = this.Test_SELECTABLES_CORRECTED_4[this.Test_dataSetIndex][this.Test_questionNumber_4].Except(usedSentences).ToList();
											var permSelectables = this.Test_SELECTABLES_4[this.Test_dataSetIndex][this.Test_questionNumber_4].ToList();
											var currentSelectables = this.Test_passageText_4.GetChoices().ToList();
											//Transform keys to values
											var onedSelectables = currentSelectables.Select(x => { return Test_selectablesPairs_4.Single(y => y.Key == x).Value; }).ToList();
											var sentenceList = availableSentences.Intersect(onedSelectables).ToList();

											// FirstOrDefault may give null, and the Single on the
											// next line then throws. The catch treats that as the
											// audio still playing and retries on the next frame.
											var sentence = sentenceList.FirstOrDefault();

											var toClick = this.Test_selectablesPairs_4.Single(x => x.Value == sentence);

											_text = toClick.Key;
											_audioDone = true;
										}
										catch (Exception)
										{
											_audioDone = false;
											_logger.Info(string.Format("   Audio still playing, [{0}] *****************", _dateTime.Now));
										}
									}
									if (printDebug)
									{
										_logger.Warning(string.Format("   ***************** EFFECT text to click on(_text) = {0} *****************", _text));
										_logger.Warning(string.Format("   @@ >>>>>>>>>>>>>>>>> Test_questionNumber_4 = {0} <<<<<<<<<<<<<<<<  @@", Test_questionNumber_4));
										_logger.Warning(string.Format("   @@ >>>>>>>>>>>>>>>>> Test_dataSetIndex = {0} <<<<<<<<<<<<<<<<  @@", Test_dataSetIndex));
									}
								}
								break;
						}
						// While the lookup keeps failing, no step runs. A held button is not
						// released during that time, and the delay keeps counting.
						if (_audioDone)
						{
							// The click point is fixed once per round. _tmpBool stays true until
							// step 4 finishes the drag.
							if (!_tmpBool)
							{
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_4.TextObject, _text, 1) + Test_passageText_4.TextObject.ScreenLocation;
								_tmpBool = true;
								_grade4SwitchCount_1 = 0;
							}

							// Steps 0 to 4 work as in grade 3, except that step 1 waits for the
							// delay and step 4 does the release apart from the walk.
							switch (_grade4SwitchCount_1)
							{
								case 0
									: if (_automation.Controller.IsMouseButtonPressed())
									{
										releaseMouse();
										_grade4SwitchCount_1 = 1;
									}
									else
									{
										_grade4SwitchCount_1 = 1;
									}
									break;
								// Keyboard mode reaches this step with _runOnce set. The listen
								// button is therefore clicked on the first call here and released
								// on the next, well inside the long first delay.
								case 1
									: if (_runOnce) { helpButton(); }

									// The sentence is clicked only after the delay has passed
									// since _startTime; the drag completion at step 3 restarts
									// that delay.
									if ((_dateTime.Now - _startTime).TotalMilliseconds > _walkToPointDelayTimer)
									{
										if (printDebug)
										{
											_logger.Warning(string.Format("QUESTION_EFFECT_STATE_4 ============ Click on the sentence: [{0}]\t", _text));
											_logger.Warning(string.Format("   ---------------Number of tries to click the effect: {0}", _clickAttempts));
											_logger.Warning(string.Format("   ---------------Backdrop Screen Location: {0}", this.Test_passageBackdrop_4.Location));
											_logger.Warning(string.Format("   ---------------Sentence Height {0}: ", Test_passageText_4.TextObject.Height));
											_logger.Warning(string.Format("   ---------------Sentence Width {0}: ", Test_passageText_4.TextObject.Width));
										}
										clickOnPoint(_wordInSentence);
										_grade4SwitchCount_1 = 2;
									}
									break;
								// _walkToPointDelayTimer drops to 8000 here, so only the first
								// round of each entry uses the long audio wait.
								case 2
									: if (_automation.Controller.IsMouseButtonPressed())
									{
										releaseMouse();
										_grade4SwitchCount_1 = 3;
										_walkToPointDelayTimer = 8000;
									}
									else
									{
										_grade4SwitchCount_1 = 3;
										_walkToPointDelayTimer = 8000;
									}
									break;
								case 3
									: if (printDebug) _logger.Warning(string.Format("QUESTION_EFFECT_STATE_4 ============ Drag the box to the cause/effect location\t"));

									// Without a GUI the drag walks in steps of 3 and drops 24 px
									// below the box top.
									if (!_automationDetector.IsGUIMode) { _walkSpeed = 3; _endPointDropLocationModifier = 24; }

									if (_automation.Controller.IsMouseButtonPressed())
									{
										if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, _walkSpeed, true))
										{
											if (printDebug) _logger.Warning(string.Format("   --------------- Draggable box screen Location {0}", Test_draggable_4.ContainerSprite.ScreenLocation));
											if (printDebug) _logger.Warning(string.Format("   --------------- Draggable box destination upper left corner {0} ", Test_draggable_4.Location));
											_startTime = _dateTime.Now;
											_grade4SwitchCount_1 = 4;
										}
										if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%%%%  Draggable box screen Location {0}", Test_draggable_4.ContainerSprite.ScreenLocation));
									}
									else
									{
										// The drop target is the first empty effect box. If every
										// box is filled this is null and the Location access
										// throws into the outer catch.
										var availableEffect = this.Test_effectBoxes_4.FirstOrDefault(x => { return string.IsNullOrEmpty(x.GetText()); });
										_beginPoint = _automation.Controller.ClickOnSprite(Test_draggable_4.ContainerSprite, false, 0, (float)Test_draggable_4.Width * .5f, (float)Test_draggable_4.Height * .9f);
										// For example, an empty box at X 500, Y 300 with a width
										// of 200 gives a drop at (600, 310) with the default
										// offset of 10. Without a GUI it gives (600, 324).
										_endPoint = new Point(availableEffect.Location.X + (availableEffect.Width / 2), availableEffect.Location.Y + _endPointDropLocationModifier);

										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box screen Location {0}", Test_draggable_4.ContainerSprite.ScreenLocation));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box Height {0} ", Test_draggable_4.ContainerSprite.Height));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box Width {0} ", Test_draggable_4.ContainerSprite.Width));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box endpoint {0} ", _endPoint));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box destination upper left corner {0} ", Test_draggable_4.Location));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box destination height {0} ", Test_draggable_4.Height));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box destination width {0} ", Test_draggable_4.Width));
									}
									break;
								// After step 4 the step is set to 1, and _tmpBool is cleared. The
								// next call therefore fixes a new point and sets the step back to
								// 0. In the speed-mode case where _tmpBool stays true, the round
								// goes on at step 1 with the old point.
								case 4:
									if (printDebug) _logger.Warning(string.Format("   >>>>>>>>>>>>>>>>>>>>>>>>>> Finished with the drag EFFECT box to location <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< "));
									releaseMouse();
									_tmpBool = false;
									_effectAttempts++;
									// Once every effect box has been dragged in speed mode,
									// _tmpBool stays true. That stops new targets, and the
									// sub-machine goes on cycling with the last point.
									if (_automation.TestMode == TestModes.SpeedTest && _effectAttempts >= this.Test_effectBoxes_4.Count())
									{ _tmpBool = true; }
									// Attempts run 1, 2, 3, then wrap back to 1, so every third
									// round uses the correct-answer path.
									if (_clickAttempts < 3)
									{
										_clickAttempts++;
										_grade4SwitchCount_1 = 1;
									}
									else
									{
										_clickAttempts = 1;
										_grade4SwitchCount_1 = 1;
									}
									break;
							}
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion

		#region State 409
		/// <summary>
		/// Cause question for grade 4. It uses the same round structure as state 408, on
		/// interaction 3 with _grade4SwitchCount_2, the cause boxes and Test_SELECTABLES_CAUSES_4.
		/// It has no listen button click and uses shorter waits.
		/// </summary>
		[State(409)]
		public new void QuestionState_4()
		{

			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.QuestionState_4(); }
				catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						if (_automation.TestMode == TestModes.KeyboardTest) { _runOnce = true; }
						_clickAttempts = 1;
						_tmpBool = false;
						_audioDone = true;
						_causeAttempts = 0;
						// Question 1 waits 10 s before the first cause click; the others wait 8 s.
						if (this.Test_questionNumber_4 == 1)
							_walkToPointDelayTimer = 10000;
						else
							_walkToPointDelayTimer = 8000;
						// Both modes restart the delay here, whereas state 408 restarts it only in
						// keyboard mode.
						_startTime = _dateTime.Now;
						break;
					case 3:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
						if (printDebug) _logger.Warning(string.Format("\t\t\t================== timer set to: [{0}]", _walkToPointDelayTimer));
						if (printDebug) _logger.Warning(string.Format("\t\t\t================== Test_questionNumber: [{0}]", this.Test_questionNumber_4));
						if (printDebug) _logger.Warning(string.Format("\t\t\t================== _tmpBool: [{0}]", _tmpBool));
						if (printDebug) _logger.Warning(string.Format("\t\t\t================== _audioDone: [{0}]", _audioDone));

						if (_automation.TestMode == TestModes.SpeedTest && !_tmpBool)
						{
							var selectableKeys = this.Test_causeBoxes_4.Where(x => { return !string.IsNullOrEmpty(x.GetText()); });

							var selectableVals = selectableKeys.Select(x => { return x.GetText(); }).ToList();

							// For example, with causes X and Y and X already shown in a cause box,
							// Y is the target.
							var availableSelectables = this.Test_SELECTABLES_CAUSES_4[this.Test_dataSetIndex][this.Test_questionNumber_4].Except(selectableVals).ToList();

							var firstSen = availableSelectables.First();

							var toClick = this.Test_selectablesPairs_4.Single(x => x.Value == firstSen);

							_text = toClick.Key;
							_audioDone = true;

							if (printDebug) _logger.Warning(string.Format("   ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^"));
							if (printDebug) _logger.Warning(string.Format("   ***************** CAUSE text to click on(z) = {0} *****************", _text));
							if (printDebug) _logger.Warning(string.Format("   ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^"));
							if (printDebug)
							{
								_logger.Warning(string.Format("\t\t\t"));
								_logger.Warning(string.Format("\t\t\t================== Testmode: [{0}]", _automation.TestMode));
								_logger.Warning(string.Format("\t\t\t================== timer set to: [{0}]", _walkToPointDelayTimer));
								_logger.Warning(string.Format("\t\t\t================== Test_questionNumber: [{0}]", this.Test_questionNumber_4));
								_logger.Warning(string.Format("\t\t\t================== _tmpBool: [{0}]", _tmpBool));
								_logger.Warning(string.Format("\t\t\t================== _audioDone: [{0}]", _audioDone));
							}
						}
						if (_automation.TestMode == TestModes.KeyboardTest && !_tmpBool)
						{
							if (_clickAttempts == 3)
							{
								var selectableKeys = this.Test_causeBoxes_4.Where(x => { return !string.IsNullOrEmpty(x.GetText()); });

								var selectableVals = selectableKeys.Select(x => { return x.GetText(); }).ToList();

								var availableSelectables = this.Test_SELECTABLES_CAUSES_4[this.Test_dataSetIndex][this.Test_questionNumber_4].Except(selectableVals).ToList();

								var firstSen = availableSelectables.First();

								var toClick = this.Test_selectablesPairs_4.Single(x => x.Value == firstSen);

								_text = toClick.Key;

							}
							else
							{
								try
								{
									// This wrong-answer lookup mirrors state 408, but excludes the
									// question's cause list instead of its effect list.
									var usedSentences = this.Test_SELECTABLES_CAUSES_4[this.Test_dataSetIndex][this.Test_questionNumber_4];
									var availableSentences = this.Test_SELECTABLES_CORRECTED_4[this.Test_dataSetIndex][this.Test_questionNumber_4].Except(usedSentences).ToList();
									var currentSelectables = this.Test_passageText_4.GetChoices().ToList();
									//Transform keys to values
									var onedSelectables = currentSelectables.Select(x => { return Test_selectablesPairs_4.Single(y => y.Key == x).Value; }).ToList();
									var sentenceList = availableSentences.Intersect(onedSelectables).ToList();

									var sentence = sentenceList.FirstOrDefault();

									var toClick = this.Test_selectablesPairs_4.Single(x => x.Value == sentence);

									_text = toClick.Key;
									_audioDone = true;
								}
								catch (Exception)
								{
									_audioDone = false;
									_logger.Info(string.Format("   Audio still playing, [{0}] *****************", _dateTime.Now));
								}
							}
							if (printDebug)
							{
								_logger.Warning(string.Format("   ***************** EFFECT text to click on(_text) = {0} *****************", _text));
								_logger.Warning(string.Format("   @@ >>>>>>>>>>>>>>>>> Test_questionNumber_4 = {0} <<<<<<<<<<<<<<<<  @@", Test_questionNumber_4));
								_logger.Warning(string.Format("   @@ >>>>>>>>>>>>>>>>> Test_dataSetIndex = {0} <<<<<<<<<<<<<<<<  @@", Test_dataSetIndex));
							}
						}
						if (_audioDone)
						{
							if (!_tmpBool)
							{
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_4.TextObject, _text, 1) + Test_passageText_4.TextObject.ScreenLocation;
								_tmpBool = true;
								_grade4SwitchCount_2 = 0;
							}
							switch (_grade4SwitchCount_2)
							{
								case 0
									: if (_automation.Controller.IsMouseButtonPressed())
									{
										releaseMouse();
										_grade4SwitchCount_2 = 1;
									}
									else
									{
										_grade4SwitchCount_2 = 1;
									}
									break;
								case 1
									: if (printDebug) _logger.Warning(string.Format("QUESTION_CAUSE_STATE_4 ============ Click on the sentence\t"));

									// Question 1 waits 10000 ms from entry and other questions
									// wait 8000 ms. After the first click, every round waits 8000
									// ms from the last drag completion.
									if ((_dateTime.Now - _startTime).TotalMilliseconds > _walkToPointDelayTimer)
									{
										if (printDebug)
										{
											_logger.Warning(string.Format("QUESTION_EFFECT_STATE_4 ============ Click on the sentence: [{0}]\t", _text));
											_logger.Warning(string.Format("   ---------------Number of tries to click the effect: {0}", _clickAttempts));
											_logger.Warning(string.Format("   ---------------Backdrop Screen Location: {0}", this.Test_passageBackdrop_4.Location));
											_logger.Warning(string.Format("   ---------------Sentence Height {0}: ", Test_passageText_4.TextObject.Height));
											_logger.Warning(string.Format("   ---------------Sentence Width {0}: ", Test_passageText_4.TextObject.Width));
										}
										clickOnPoint(_wordInSentence);
										_grade4SwitchCount_2 = 2;
									}
									break;
								case 2
									: if (_automation.Controller.IsMouseButtonPressed())
									{
										releaseMouse();
										_grade4SwitchCount_2 = 3;
										_walkToPointDelayTimer = 8000;
									}
									else
									{
										_grade4SwitchCount_2 = 3;
										_walkToPointDelayTimer = 8000;
									}
									break;
								case 3
									: if (printDebug) _logger.Warning(string.Format("QUESTION_CAUSE_STATE_4 ============ Drag the box to the cause/effect location\t"));

									// Unlike state 408, only the walk step changes when no GUI is
									// present. The cause drop offset stays fixed at 6.
									if (!_automationDetector.IsGUIMode) { _walkSpeed = 3; }

									if (_automation.Controller.IsMouseButtonPressed())
									{
										if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, _walkSpeed, true))
										{
											if (printDebug) _logger.Warning(string.Format("   --------------- Draggable box screen Location {0}", Test_draggable_4.ContainerSprite.ScreenLocation));
											if (printDebug) _logger.Warning(string.Format("   --------------- Draggable box destination upper left corner {0} ", Test_draggable_4.Location));
											_startTime = _dateTime.Now;
											_grade4SwitchCount_2 = 4;
										}
										if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%%%%  Draggable box screen Location {0}", Test_draggable_4.ContainerSprite.ScreenLocation));
									}
									else
									{
										// For example, an empty cause box at X 100, Y 250 with a
										// width of 160 gives a drop at (180, 256).
										var availableCause = this.Test_causeBoxes_4.FirstOrDefault(x => { return string.IsNullOrEmpty(x.GetText()); });
										_beginPoint = _automation.Controller.ClickOnSprite(Test_draggable_4.ContainerSprite, false, 0, (float)Test_draggable_4.Width * .5f, (float)Test_draggable_4.Height * .9f);
										// The cause drop goes 6 px below the top of the first
										// empty cause box; if none is empty this is null and
										// throws into the outer catch.
										_endPoint = new Point(availableCause.Location.X + (availableCause.Width / 2), availableCause.Location.Y + 6);

										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box screen Location {0}", Test_draggable_4.ContainerSprite.ScreenLocation));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box Height {0} ", Test_draggable_4.ContainerSprite.Height));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box Width {0} ", Test_draggable_4.ContainerSprite.Width));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box endpoint {0} ", _endPoint));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box destination upper left corner {0} ", Test_draggable_4.Location));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box destination height {0} ", Test_draggable_4.Height));
										if (printDebug) _logger.Warning(string.Format("   ---------------Draggable box destination width {0} ", Test_draggable_4.Width));
									}
									break;
								case 4:
									if (printDebug) _logger.Warning(string.Format("   >>>>>>>>>>>>>>>>>>>>>>>>>> Finished with the drag CAUSE box to location <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< "));
									// After the release, _clickAttempts cycles 1, 2, 3 as in state
									// 408. Speed mode stops picking new targets once every cause
									// box has received a drag.
									releaseMouse();
									_tmpBool = false;
									_causeAttempts++;
									if (_automation.TestMode == TestModes.SpeedTest && _causeAttempts >= Test_causeBoxes_4.Count)
									{ _tmpBool = true; }
									if (_clickAttempts < 3)
									{
										_clickAttempts++;
										_grade4SwitchCount_2 = 1;
									}
									else
									{
										_clickAttempts = 1;
										_grade4SwitchCount_2 = 1;
									}
									break;
							}
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion

		#region State 410
		/// <summary>
		/// Signal question for grade 4, with clicks only. In keyboard mode findKeyWord picks the
		/// first wrong signal and resets _startTime. The word is clicked after 1 s, and the release
		/// resets the round and loops to step 1. The second wrong signal follows. With
		/// _clickAttempts at 3 the first correct signal is set directly, after a stop at step 0,
		/// because the loop test fails for 3.
		/// </summary>
		[State(410)]
		public new void QuestionSignalState_4()
		{

			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.QuestionSignalState_4(); }
				catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						// With _runOnce false, findKeyWord runs on the first interaction 3 call.
						_runOnce = false;
						_grade4SwitchCount_1 = 0;
						_wrongSelectableWords.Clear();
						_clickAttempts = 1;
						break;
					case 3:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));

						if (_clickAttempts == 3)
						{
							// The third attempt clicks the first correct signal. Setting _runOnce
							// keeps findKeyWord from overwriting that target.
							corrSignal = this.Test_SELECTABLES_SIGNALS_CORRECT_4[this.Test_dataSetIndex][this.Test_questionNumber_4][0];
							_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_4.TextObject, corrSignal, 1) + Test_passageText_4.TextObject.ScreenLocation;
							_runOnce = true;
						}
						if (!_runOnce)
						{ findKeyWord(); }

						switch (_grade4SwitchCount_1)
						{
							case 0
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									_grade4SwitchCount_1 = 1;
								}
								else
								{
									_grade4SwitchCount_1 = 1;
								}
								break;
							case 1
								: if (printDebug) _logger.Warning(string.Format("QUESTION_SIGNAL_STATE_4 ============ Click on the key word\t"));
								if (printDebug) _logger.Warning(string.Format("\t\t\t============= _ClickAttempts: [{0}]\t", _clickAttempts));

								// The 1 s gap counts from the last _startTime reset. That is the
								// wrong-word pick in keyboard mode, the previous release here, or,
								// for the first speed-mode click, the last drag completion in
								// state 409.
								if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
								{
									clickOnPoint(_wordInSentence);
									_grade4SwitchCount_1 = 2;
								}
								break;
							// As in state 311, this step moves on only on a call that still sees
							// the button down.
							case 2
								: if (_automation.Controller.IsMouseButtonPressed())
								{
									releaseMouse();
									// Resets the grade 4 counters and flags so the next round
									// picks a new target after a 1 s delay.
									_counter_grade4_2 = 1;
									_counter_grade4 = 1;
									_grade4SwitchCount_1 = 0;
									_grade4SwitchCount_2 = 0;
									word = "";
									corrSignal = "";
									_tmpBool = false;
									_runOnce = false;
									_startTime = _dateTime.Now;
									_clickAttempts++;
									// Keyboard mode loops back to step 1 except on the third
									// attempt. Otherwise it stays at step 0, and step 0 moves on
									// to step 1 on the next frame anyway.
									if (_automation.TestMode == TestModes.KeyboardTest && _clickAttempts != 3)
									{
										_grade4SwitchCount_1 = 1;
									}
								}
								break;
						}
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion


		#region State 411
		/// <summary>
		/// Grade 4 outro. _posted is shared with OutroState_3, but setFlow lists only one of the
		/// two outros for a given DataSet, so each run posts one result.
		/// </summary>
		[State(411)]
		public new void OutroState_4()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				try { base.OutroState_4(); }
				catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;
					case 4:
						if (printDebug) _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", this.StateManager.State, this.StateManager.Interaction));
						if (!_posted)
						{
							// Unlike OutroState_3, verify, log and post all run in a single frame.
							_passed = _automation.VerifyFlowAtEnd(_passed);
							_posted = true;
							if (printDebug) _logger.Info(string.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) Interaction: ({1})", this.StateManager.State, this.StateManager.Interaction));
							_logger.Info(string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]", _passed, this.DataSet, _automation.TestMode.ToString()));
							_automation.PostFinalResult(_passed);
						}
						else { _automation.AutomationLetsGo(this); }
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion
		#endregion

		#region Grade-generic

		#region RewardScreenState
		/// <summary>
		/// -9999 is the reward screen's state id, shared by both grades; interaction 43 hands
		/// control back to the automation.
		/// </summary>
		[State(-9999)]
		public new void RewardScreenState()
		{
			if (_automation.CheckToEndActivity())
			{ LetsGo(); return; }

			try
			{
				_currentInteraction = this.StateManager.Interaction;
				// As in OutroState_3, base errors here go to LogActivityError.
				try{base.RewardScreenState();}
				catch (Exception e)
				{ _automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction); }

				// Every interaction other than 43 runs only the base reward screen logic.
				switch (_currentInteraction)
				{
					case 43: _automation.AutomationLetsGo(this); break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction); }
		}
		#endregion

		/// <summary>
		/// Registers the expected entry keys: 20 for DataSet 1 (states 301 to 320) and 11 for any
		/// other value (states 401 to 411). The reward screen is not listed, so its entry is not
		/// checked.
		/// </summary>
		private void setFlow()
		{
			_logger.Info(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow <<<<<<<<<<<<<<<<<<<<<<<<<<");
			// Keys are "<state>.0", one per state entry. Adding a key twice would throw, so this
			// runs once, from the constructor.
			if (this.DataSet == 1)
			{
				_automation.Flow.Add(string.Format("{0}.0", 301), false);
				_automation.Flow.Add(string.Format("{0}.0", 302), false);
				_automation.Flow.Add(string.Format("{0}.0", 303), false);
				_automation.Flow.Add(string.Format("{0}.0", 304), false);
				_automation.Flow.Add(string.Format("{0}.0", 305), false);
				_automation.Flow.Add(string.Format("{0}.0", 306), false);

				_automation.Flow.Add(string.Format("{0}.0", 307), false);
				_automation.Flow.Add(string.Format("{0}.0", 308), false);

				_automation.Flow.Add(string.Format("{0}.0", 309), false);
				_automation.Flow.Add(string.Format("{0}.0", 310), false);
				_automation.Flow.Add(string.Format("{0}.0", 311), false);
				_automation.Flow.Add(string.Format("{0}.0", 312), false);

				_automation.Flow.Add(string.Format("{0}.0", 313), false);
				_automation.Flow.Add(string.Format("{0}.0", 314), false);
				_automation.Flow.Add(string.Format("{0}.0", 315), false);
				_automation.Flow.Add(string.Format("{0}.0", 316), false);

				_automation.Flow.Add(string.Format("{0}.0", 317), false);
				_automation.Flow.Add(string.Format("{0}.0", 318), false);
				_automation.Flow.Add(string.Format("{0}.0", 319), false);

				_automation.Flow.Add(string.Format("{0}.0", 320), false);
			}
			else
			{
				_automation.Flow.Add(string.Format("{0}.0", 401), false);
				_automation.Flow.Add(string.Format("{0}.0", 402), false);
				_automation.Flow.Add(string.Format("{0}.0", 403), false);
				_automation.Flow.Add(string.Format("{0}.0", 404), false);

				_automation.Flow.Add(string.Format("{0}.0", 405), false);
				_automation.Flow.Add(string.Format("{0}.0", 406), false);

				_automation.Flow.Add(string.Format("{0}.0", 407), false);

				_automation.Flow.Add(string.Format("{0}.0", 408), false);
				_automation.Flow.Add(string.Format("{0}.0", 409), false);
				_automation.Flow.Add(string.Format("{0}.0", 410), false);

				_automation.Flow.Add(string.Format("{0}.0", 411), false);
			}
		}

		/// <summary>
		/// Clicks take two calls: a held button is released first, which restarts _startTime, and a
		/// later call clicks. A sprite that isn't clickable is skipped quietly.
		/// </summary>
		private void clickOnASprite(ISprite btnToClick)
		{
			// Returning right after the release keeps a release and the next click on separate
			// calls.
			if (_automation.Controller.IsMouseButtonPressed())
			{
				if (printDebug) _logger.Warning(string.Format(" clickOnASprite #=#=#=#=#=#=#=# Release the click for the Sprite #=#=#=#=#=#=#=#\t"));
				_automation.Controller.ReleaseMouseButton();
				_startTime = _dateTime.Now;
				return;
			}
			if (btnToClick.IsClickable)
			{
				if (printDebug) _logger.Warning(string.Format(" clickOnASprite #=#=#=#=#=#=#=# Click on the Sprite #=#=#=#=#=#=#=#\t"));
				_automation.Controller.ClickOnSprite(btnToClick);
			}
		}

		/// <summary>
		/// Unlike clickOnASprite, this checks neither the button nor clickability. Callers place a
		/// release step before and after it in their step machines.
		/// </summary>
		private void clickOnPoint(Point clickMe)
		{
			if (printDebug) _logger.Warning(string.Format("clickOnPoint ============ Click on the point... \t"));
			_automation.Controller.ClickOnPoint(clickMe);
		}

		/// <summary>
		/// The release happens only while a click is in progress, so calling this with nothing
		/// pressed does nothing.
		/// </summary>
		private void releaseMouse()
		{
			if (_automation.Controller.IsProcessingClick)
			{
				if (printDebug) _logger.Warning(string.Format("releaseMouse ============ Release mouse click for click on point \t"));
				_automation.Controller.ReleaseMouseButton(0, false);
			}
		}

		/// <summary>
		/// Called only from state 408's step 1, while _runOnce is set.
		/// </summary>
		private void helpButton()
		{
			if (printDebug)
			{
				_logger.Warning(string.Format("   =================================================================================", ""));
				_logger.Warning(string.Format("\t\t############################### click Listen button #####################################", ""));
				_logger.Warning(string.Format("   =================================================================================", ""));
			}
			// The first call clicks the listen button. The next call releases it and clears
			// _runOnce, so the listen button is clicked only once per question.
			if (_automation.Controller.IsMouseButtonPressed())
			{
				_automation.Controller.ReleaseMouseButton(0, true);
				_runOnce = false;
			}
			else
			{ clickOnASprite(Test_listenButton_4); }
		}

		/// <summary>
		/// Sets _wordInSentence, and on some paths word, _testVar, corrSignal and _runOnce, for the
		/// signal states. DataSet 1 uses the grade 3 texts chosen by _secondWord and _thirdWord.
		/// DataSet 2 and above use the grade 4 signal lists for the current question. Any other
		/// DataSet value changes nothing.
		/// </summary>
		private void findKeyWord()
		{

			if (printDebug) _logger.Warning(string.Format("findKeyWord ============ Find the keyword \t"));
			// The grade 3 target depends on the flags: _secondWord searches the swapping text for
			// "since", _thirdWord searches the passage for "Because", and otherwise the practice
			// sentence is searched for "so".
			if (this.DataSet == 1)
			{
				if (_secondWord)
				{
					word = "since";

					// Speed mode scans for the choice equal to word and aims at it. If no choice
					// matches, _wordInSentence keeps its old value.
					if (_automation.TestMode == TestModes.SpeedTest)
					{
						for (int i = 0; i < Test_selectSignalInSwapping_3.NumChoices; i++)
						{
							if (printDebug) _logger.Warning(string.Format("\t\tfindKeyWord ============ processing word = {0} \t", this.Test_selectSignalInSwapping_3.GetChoices().ElementAt(i).ToString()));
							if (word == this.Test_selectSignalInSwapping_3.GetChoices().ElementAt(i).ToString())
							{
								_testVar = this.Test_selectSignalInSwapping_3.GetChoices().ElementAt(i).ToString();
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectSignalInSwapping_3.TextObject, _testVar, 1) + Test_selectSignalInSwapping_3.TextObject.ScreenLocation;
								break;
							}
						}
					}
					if (_automation.TestMode == TestModes.KeyboardTest)
					{
						for (int i = 0; i < Test_selectSignalInSwapping_3.NumChoices; i++)
						{
							if (printDebug) _logger.Warning(string.Format("\t\tfindKeyWord ============ processing word = {0} \t", this.Test_selectSignalInSwapping_3.GetChoices().ElementAt(i).ToString()));
							// Keyboard mode picks the first choice that is neither the correct
							// word nor already tried, and records it, so repeated calls walk
							// through the wrong words in order.
							if ((word != this.Test_selectSignalInSwapping_3.GetChoices().ElementAt(i).ToString()) && (!_wrongSelectableWords.Contains(this.Test_selectSignalInSwapping_3.GetChoices().ElementAt(i).ToString())))
							{
								_testVar = this.Test_selectSignalInSwapping_3.GetChoices().ElementAt(i).ToString();
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectSignalInSwapping_3.TextObject, _testVar, 1) + Test_selectSignalInSwapping_3.TextObject.ScreenLocation;
								_wrongSelectableWords.Add(_testVar);
								break;
							}
						}
					}
				}
				else if (_thirdWord)
				{
					// Same two scans as the "since" branch, run over the passage choices.
					word = "Because";

					if (_automation.TestMode == TestModes.SpeedTest)
					{
						for (int i = 0; i < Test_passageText_3.NumChoices; i++)
						{
							if (printDebug) _logger.Warning(string.Format("\t\tfindKeyWord ============ processing word = {0} \t", this.Test_passageText_3.GetChoices().ElementAt(i).ToString()));
							if (word == this.Test_passageText_3.GetChoices().ElementAt(i).ToString())
							{
								_testVar = this.Test_passageText_3.GetChoices().ElementAt(i).ToString();
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_3.TextObject, _testVar, 1) + Test_passageText_3.TextObject.ScreenLocation;
								break;
							}
						}
					}
					if (_automation.TestMode == TestModes.KeyboardTest)
					{
						for (int i = 0; i < Test_passageText_3.NumChoices; i++)
						{
							if (printDebug) _logger.Warning(string.Format("\t\tfindKeyWord ============ processing word = {0} \t", this.Test_passageText_3.GetChoices().ElementAt(i).ToString()));
							if ((word != this.Test_passageText_3.GetChoices().ElementAt(i).ToString()) && (!_wrongSelectableWords.Contains(this.Test_passageText_3.GetChoices().ElementAt(i).ToString())))
							{
								_testVar = this.Test_passageText_3.GetChoices().ElementAt(i).ToString();
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_3.TextObject, _testVar, 1) + Test_passageText_3.TextObject.ScreenLocation;
								_wrongSelectableWords.Add(_testVar);
								break;
							}
						}
					}
				}
				else
				{
					// Same two scans again, run over the practice sentence choices.
					word = "so";

					if (_automation.TestMode == TestModes.SpeedTest)
					{
						for (int i = 0; i < Test_selectCauseEffectText_3.NumChoices; i++)
						{
							if (printDebug) _logger.Warning(string.Format("\t\tfindKeyWord ============ processing word = {0} \t", this.Test_selectCauseEffectText_3.GetChoices().ElementAt(i)));
							if (word == this.Test_selectCauseEffectText_3.GetChoices().ElementAt(i).ToString())
							{
								_testVar = this.Test_selectCauseEffectText_3.GetChoices().ElementAt(i).ToString();
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectCauseEffectText_3.TextObject, _testVar, 1) + Test_selectCauseEffectText_3.TextObject.ScreenLocation;
								break;
							}
						}
					}
					if (_automation.TestMode == TestModes.KeyboardTest)
					{
						for (int i = 0; i < Test_selectCauseEffectText_3.NumChoices; i++)
						{
							if (printDebug) _logger.Warning(string.Format("\t\tfindKeyWord ============ processing word = {0} \t", this.Test_selectCauseEffectText_3.GetChoices().ElementAt(i).ToString()));
							if ((word != this.Test_selectCauseEffectText_3.GetChoices().ElementAt(i).ToString()) && (!_wrongSelectableWords.Contains(this.Test_selectCauseEffectText_3.GetChoices().ElementAt(i).ToString())))
							{
								_testVar = this.Test_selectCauseEffectText_3.GetChoices().ElementAt(i).ToString();
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_selectCauseEffectText_3.TextObject, _testVar, 1) + Test_selectCauseEffectText_3.TextObject.ScreenLocation;
								_wrongSelectableWords.Add(_testVar);
								break;
							}
						}
					}
				}
			}
			// The two blocks are tested separately, so DataSet 1 never reaches this one and
			// DataSet 2 or above never reaches the grade 3 one.
			if (this.DataSet >= 2)
			{
				if (!_useOnce)
				{
					// Filled once per question, gated by _useOnce. Adding a key twice throws, and
					// nothing here clears the dictionary between questions.
					foreach (var v in this.Test_SELECTABLES_SIGNALS_CORRECT_4[this.Test_dataSetIndex][this.Test_questionNumber_4])
					{
						if (printDebug) _logger.Warning(string.Format("\t\t&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&& contents of array: {0}\t", this.Test_SELECTABLES_SIGNALS_CORRECT_4[this.Test_dataSetIndex][this.Test_questionNumber_4]));
						_correctSignalWord.Add(v, false);
					}
					_useOnce = true;
				}

				if (_automation.TestMode == TestModes.SpeedTest)
				{
					if (printDebug)
					{
						_logger.Warning(string.Format("   ---------------Backdrop Screen Location: {0}", this.Test_passageBackdrop_4.Location));
						_logger.Warning(string.Format("   ---------------Sentence Height {0}: ", Test_passageText_4.TextObject.Height));
						_logger.Warning(string.Format("   ---------------Sentence Width {0}: ", Test_passageText_4.TextObject.Width));
					}
					// Speed mode always clicks the first correct signal of the current question.
					corrSignal = Test_SELECTABLES_SIGNALS_CORRECT_4[Test_dataSetIndex][Test_questionNumber_4][0];
					_logger.Info(string.Format("\t\t================== Signal word = {0} \t", word));
					_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_4.TextObject, corrSignal, 1) + Test_passageText_4.TextObject.ScreenLocation;
					// Setting _runOnce keeps state 410 from calling this method again until a
					// release clears the flag.
					_runOnce = true;
				}

				if (_automation.TestMode == TestModes.KeyboardTest)
				{
					// On the third keyboard attempt the first correct signal not yet used is
					// marked and clicked, so each correct signal is clicked once.
					if (_clickAttempts == 3)
					{
						// break ends the loop right after the update, so one signal is marked per
						// call, in the dictionary's enumeration order.
						foreach (var x in _correctSignalWord)
						{
							if (x.Value == false)
							{
								_correctSignalWord[x.Key] = true;
								corrSignal = x.Key;
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_4.TextObject, corrSignal, 1) + Test_passageText_4.TextObject.ScreenLocation;
								break;
							}
						}
					}
					else
					{
						corrSignal = Test_SELECTABLES_SIGNALS_CORRECT_4[Test_dataSetIndex][Test_questionNumber_4][0];

						// Before that, the first listed signal that is neither the first correct
						// one nor already tried is clicked, and _startTime restarts the 1 s click
						// delay.
						for (int i = 0; i < this.Test_SELECTABLES_SIGNALS_4[this.Test_dataSetIndex][this.Test_questionNumber_4].Count(); i++)
						{
							// For example, with signals A, B and C and A correct, the first call
							// picks B and the next picks C. After that no signal qualifies, and
							// the target stays where it was.
							if ((corrSignal != this.Test_SELECTABLES_SIGNALS_4[this.Test_dataSetIndex][this.Test_questionNumber_4].ElementAt(i).ToString()) && (!_wrongSelectableWords.Contains(this.Test_SELECTABLES_SIGNALS_4[this.Test_dataSetIndex][this.Test_questionNumber_4].ElementAt(i).ToString())))
							{
								_testVar = this.Test_SELECTABLES_SIGNALS_4[this.Test_dataSetIndex][this.Test_questionNumber_4].ElementAt(i).ToString();
								_wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText_4.TextObject, _testVar, 1) + Test_passageText_4.TextObject.ScreenLocation;
								_wrongSelectableWords.Add(_testVar);
								_runOnce = true;
								_startTime = _dateTime.Now;
								break;
							}
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Checks _letsGo before the timeout test, so the timeout sets the flag on one call and
		/// LetsGo runs on the next. For example, if ActivityTimeout is 10 and _startTime was last
		/// reset 10 minutes ago, this call sets _letsGo and the following call ends the activity.
		/// </summary>
		public void CheckLetsGo()
		{
			if (_letsGo)
				LetsGo();

			// The timeout counts ActivityTimeout minutes from the last _startTime reset. Once it
			// passes, _letsGo makes the next call end the activity.
			if (_startTime.AddMinutes(_automation.ActivityTimeout) <= DateTime.Now)
			{
				// elapsed is cut to whole minutes, so 10.9 minutes is logged as 10.
				int elapsed = (int)((DateTime.Now) - (_startTime)).TotalMinutes;
				_logger.Error("Activity has been running for " + elapsed + " minutes.  Timed Out.");
				_letsGo = true;
			}
		}
	}
}
