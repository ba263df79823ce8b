/*
 * Drives the RecognizeLetterSounds activity automatically by subclassing it. Each [State] method
 * first asks automation whether to end the activity; otherwise it runs the base state and then
 * acts on the interaction number it captured. Input is simulated through _automation.Controller:
 * clicking an intro picture, dragging a speaker onto a drop spot and pressing reward buttons.
 * Checks compare counters kept here, such as totalMissed, with values the game exposes through
 * test_ members, and any mismatch clears _passed. setFlow, run from the constructor, records the
 * expected state keys for the test mode, each state calls VerifyFlow at interaction 0, and State8
 * posts the final result once before moving on.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using Imagine.Activities.RecognizeLetterSounds;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;
#endregion

namespace Imagine.Activities.Test_RecognizeLetterSounds
{
    // **
    // GUI AND AUTO TESTABLE
    // **
    [AutomationModeAttribute(TestModes.Live, true)]
    [AutomationModeAttribute(TestModes.Batch, true)]
    [AutomationActivityTest]
    public class Test_RecognizeLetterSounds: RecognizeLetterSounds.RecognizeLetterSounds
    {
        /// <summary>
        /// Interaction number captured at the start of each state method, before the base state
        /// runs; -1 until the first state method sets it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Misses counted by this test. It is incremented only at State4 interaction 2 and reset
        /// when Play Again is pressed. State6 compares it with the game's test_totalMissed and with
        /// the number of disabled little buttons.
        /// </summary>
        private int totalMissed = 0;
        /// <summary>
        /// Index into test_littleButtons of the reward sound to click, kept within 0 to 7 by the
        /// wrap-around in State7 interaction 5.
        /// </summary>
        private int playRewardSound = 0;
        /// <summary>
        /// _mousePressed and _mouseWalkDone hold the phase of the drag in ClickAndDragSpeakers.
        /// When no press is held, the next call presses on a speaker; when a press is held, later
        /// calls walk the mouse toward dropSpot.
        /// </summary>
        private bool _mousePressed = false;
        private bool _mouseWalkDone = false;
        /// <summary>
        /// Overall verdict. It starts true, each failed check sets it false, and State8 passes it
        /// through VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly Imagine.Interface.Framework.ILogger _logger;
        /// <summary>
        /// Set the first time State8 interaction 4 handles a DataSet divisible by 8, so such a
        /// DataSet is replayed once only.
        /// </summary>
        private bool playedTwice = false;
        /// <summary>
        /// Guards PostFinalResult so the result is posted a single time; after that, interaction 4
        /// moves on to the next activity.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Counts consecutive wrong picks in Batch and Both modes. It goes 1, then 2, and on the
        /// next call resets to 0 with the correct speaker chosen.
        /// </summary>
        int wrongSelectionCount = 0;
        /// <summary>
        /// Question number, incremented at each State2 interaction 10 and passed to GetAnswer as a
        /// string in Both mode, so the first question is asked as "1".
        /// </summary>
        int questionNum = 0;
        /// <summary>
        /// Current mouse position during a drag. It starts at the centre of the pressed speaker and
        /// is advanced by WalkToPoint through its ref parameter.
        /// </summary>
        private QuaviTix.Point walkingPoint;
        /// <summary>
        /// Centre of the target drop area, set at State2 interaction 10 and read by every later
        /// drag.
        /// </summary>
        private QuaviTix.Point dropSpot;

        public Test_RecognizeLetterSounds(
            ActivityDependencies dependencies,
            IAutomation auto,
            IAutomationDetector automationDetector) : base(dependencies)
        {

            _automation = auto;
            _logger = dependencies.Logger;
            // _automation is assigned before this call because every following step, setFlow
            // included, goes through it. SetupAutomation runs before EnableAutomation and setFlow.
            _automation.SetupAutomation(this, true); // IsClient is true to be required and instruct the controller and detector, not the interactions of the game.
            _automation.Controller.EnableAutomation();  // needed to cause mouse and keyboard input
            _automationDetector = automationDetector;
            // Runs last, once _automation and its TestMode are available, so the expected flow is
            // in place before any state method calls VerifyFlow.
            setFlow();
        }

        [State(1)]
        public void State1()
        {
            // When automation signals the end, the activity is left through LetsGo and the base
            // state is not run. Every state method here except State3 starts with the same check.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Captured before the base state runs, so the switch acts on the interaction that
                // was entered, whatever the base call leaves in StateManager.
                _currentInteraction = StateManager.Interaction;

                // ----------- call the real State1 ------------
                try
                {
                    // Errors from the game's own state are logged as activity errors and
                    // swallowed, so the automation step below still runs. Errors in the automation
                    // code reach the outer catch and are logged as automation errors.
                    base.State1();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                // ----------------------------------------

                switch (_currentInteraction)
                {
                    case 0: // State1.Interaction0
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);  //Make sure the scenario flow is correct.

                        // no clicking
                        if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence) // Automation.Script is NOT NULL
                        {
                            // Both branches only log. The condition is true when a script is
                            // loaded and the test type lacks the Sequence flag.
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                        }
                        else // Automation.Script is NULL
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                        break;

                    case 1: // State1.Interaction1
                        // disable the Nav Back and Forward at the botton left
                        if (UtilBar.IsShowing == true) // Utilbar is showing
                        {
                            UtilBar.Disable();
                        }
                        break;

                    case 7: // State1.Interaction7
                        // select the correct picture on the intro screen
                        if (_automation.State == 0)
                        {
                            // _automation.State turns interaction 7 into a two-call sequence. The
                            // call that sees 0 presses on the picture and sets 1; the next call
                            // releases the button and sets 0 again.
                            _automation.State++;
                            // Maps DataSet onto one of six intro pictures, cycling every six sets.
                            // DataSet 1 to 6 give index 0 to 5, DataSet 7 gives 0, 12 gives 5 (12
                            // % 6 is 0), and 13 gives 0.
                            int locationIndex = 0;
                            if (DataSet <= 6)
                            {
                                locationIndex = DataSet - 1;
                            }
                            else
                            {
                                if (DataSet % 6 == 0)
                                    locationIndex = 5;
                                else
                                    locationIndex = (DataSet % 6) - 1;
                            }

                            _automation.Controller.ClickOnSprite(test_introButtonBkgds[locationIndex], true, 0, 0, 0, 10);
                        }
                        else if (_automation.State == 1)
                        {
                            _automation.State = 0;
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }


        [State(2)]
        public void State2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // ----------- call the real State ------------
                try
                {
                    base.State2();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                // ----------------------------------------
                switch (_currentInteraction)
                {
                    case 0: // State2.Interaction0
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);  //Make sure the scenario flow is correct.
                        break;

                    // Even DataSets drop onto the centre of the mouth area and odd ones onto the
                    // letter area. The centre is X plus half the width and Y plus half the height,
                    // so X 100 with width 60 gives 130.
                    case 10: // State2.Interaction10
                        // Drop the speakers

                        if ((DataSet % 2 == 0))
                            dropSpot = new QuaviTix.Point(test_dropLocationMouth.X + (test_dropLocationMouth.Width / 2), test_dropLocationMouth.Y + (test_dropLocationMouth.Height / 2));
                        else
                            dropSpot = new QuaviTix.Point(test_dropLocationLetter.X + (test_dropLocationLetter.Width / 2), test_dropLocationLetter.Y + (test_dropLocationLetter.Height / 2));
                        // Counted once per question, before the drag at interaction 11 reads it in
                        // ClickAndDragSpeakers.
                        questionNum = questionNum + 1;
                        break;

                    case 11: // State2.Interaction11
                        // Called on each run of interaction 11. The first call presses on a
                        // speaker, and later calls walk the mouse until it drops.
                        ClickAndDragSpeakers();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(3)]
        public void State3()
        {
            // State3 has no automation step of its own; the base state is handed to
            // EmptyAutomationState together with the current state and interaction numbers.
            _automation.EmptyAutomationState(base.State3, StateManager.State, StateManager.Interaction);
        }

        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // ----------- call the real State ------------
                try
                {
                    base.State4();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                // ----------------------------------------
                switch (_currentInteraction)
                {
                    case 0: // State4.Interaction0
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);  //Make sure the scenario flow is correct.
                        break;

                    case 2: // State4.Interaction2
                        // Increment Miss Count
                        totalMissed = totalMissed + 1;
                        
                        // After a wrong pick the game should gray the clicked speaker. If
                        // test_speakerClicked is not grayed, the test is marked failed.
                        if (!test_speakerClicked.IsGrayed)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Selected Incorrect Speaker button is not grayed");
                            _passed = false;
                        }
                        break;

                    case 5: // State4.Interaction5
                        // Retries the drag after a miss. wrongSelectionCount carries over from the
                        // previous attempt, so Batch mode picks wrong, wrong, then right across
                        // State2, State4 and State5.
                        ClickAndDragSpeakers();
                        break;
                    case 1: // State4.Progress
                        //nothing happens
                        break;

                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // ----------- call the real State ------------
                try
                {
                    base.State5();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                // ----------------------------------------
                switch (_currentInteraction)
                {
                    case 0: // State5.Interaction0
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);  //Make sure the scenario flow is correct.
                        break;

                    case 2: // State5.Interaction2

                        // Same grayed check as State4 interaction 2, but totalMissed is not
                        // increased here.
                        if (!test_speakerClicked.IsGrayed)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Selected Incorrect Speaker button is not grayed");
                            _passed = false;
                        }
                        break;

                    case 5: // State5.Interaction5
                        ClickAndDragSpeakers();
                        break;
                    case 1: // State5.Progress
                        //nothing happens
                        break;

                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(6)]
        public void State6()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // ----------- call the real State ------------
                try
                {
                    base.State6();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                // ----------------------------------------
                switch (_currentInteraction)
                {
                    case 0: // State6.Interaction0
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);  //Make sure the scenario flow is correct.

                        // compare total misses of the variable versus the totalMissed variable from the code
                        if (totalMissed != test_totalMissed)
                        {
                            // The test's own miss count must equal the game's test_totalMissed.
                            // For example, two misses counted here against a game total of 1 fails
                            // the run.
                            _logger.Error("**AUTOMATION TEST FAILED** - Automation totalMissed (" + totalMissed + ") does not match the games totalMissed = (" + test_totalMissed + ").");
                            _passed = false;
                        }

                        break;

                    case 3:  // State6.Interaction3

                        // compare total misses by disabled sprites
                        int totalLittleButtonsDisabled = 0;
                        // All eight little buttons are scanned, and the number disabled must equal
                        // totalMissed. With 2 misses, exactly 2 of the 8 must report IsEnabled as
                        // false.
                        for (int i = 0; i < 8; i++)
                        {
                            if (test_littleButtons[i].IsEnabled == false)
                            {
                                totalLittleButtonsDisabled++;
                            }
                        }
                        if (totalMissed != totalLittleButtonsDisabled)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Automation totalMissed (" + totalMissed + ") does not match the games disabled rewards sounds = (" + totalLittleButtonsDisabled + ").");
                            _passed = false;
                        }

                        break;

                    case 7: // State6.Interaction7
                        // Clicks the reward button chosen by playRewardSound, which is 0 until
                        // State7 advances it.
                        ClickRewardSound(playRewardSound);
                        break;

                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(7)]
        public void State7()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // ----------- call the real State ------------
                try
                {
                    base.State7();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                // ----------------------------------------
                switch (_currentInteraction)
                {
                    case 0: // State7.Interaction0
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);  //Make sure the scenario flow is correct.
                        break;

                    case 5: // State7.Interaction5
                        // Advances to the next reward button, wrapping to 0 past index 7 or when
                        // that button is disabled. So 3 goes to 4, or to 0 if button 4 is
                        // disabled, and 7 goes to 0. The > 7 test comes first, so index 8 is never
                        // read.
                        playRewardSound = playRewardSound + 1;
                        if (playRewardSound > 7 || test_littleButtons[playRewardSound].IsEnabled == false)
                            playRewardSound = 0;
                        break;

                    case 6: // State7.Interaction6
                        _logger.Info("@@@@ DEBUG @@@@ - RewardSound to play = (" + playRewardSound + ")");
                        ClickRewardSound(playRewardSound);
                        break;

                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(8)]
        public void State8()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // ----------- call the real State ------------
                try
                {
                    base.State8();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                // ----------------------------------------
                switch (_currentInteraction)
                {
                    case 0: // State8.Interaction0
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);  //Make sure the scenario flow is correct.
                        break;

                    case 1: // State8.Interaction1 -- DISABLE CLICK
                        // if the little speaker is still playing when it is disabled, stop the sound.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }

                        break;

                    case 4: // State8.Interaction4
                        _logger.Info("Entering Case 4:");
                        // On a DataSet divisible by 8, such as 16, the first pass presses Play
                        // Again if the NavBar is showing, a later pass posts the result, and the
                        // pass after that moves on. On other DataSets, such as 5, the first pass
                        // posts and the second moves on.
                        if ((playedTwice == false) && (DataSet % 8) == 0)
                        {
                            playedTwice = true;
                            if (NavBar.IsShowing == true) // Automation is Allowed to Play Again
                            {
                                // The miss count is cleared for the replay, so State6's
                                // comparisons cover the second play alone. _automation.State
                                // returns to 0 so State1 interaction 7 begins with a press again.
                                totalMissed = 0;
                                _automation.State = 0;
                                OnPlayAgainButton();
                            }
                        }
                        else if (posted == false) // final result verify.
                        {
                            // VerifyFlowAtEnd receives the accumulated verdict, and its return
                            // value becomes the posted result.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;
                            _automation.PostFinalResult(_passed);
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                        }
                        else // Get to next activity.
                        {
                            // Only after DataSet 48 and outside GUI mode are the listed reward
                            // assets gone through.
                            if (DataSet == 48 && (_automationDetector.IsGUIMode == false))
                            {
                                AccountForAllRewards(); // at least one sound has to be played from each set of 24, finished session 
                            }

                            _automation.AutomationLetsGo(this);                      
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(-9999)]
        public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // ----------- call the real State ------------
                try
                {
                    base.RewardScreenState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                // ----------------------------------------

                switch (_currentInteraction)
                {
                    // Skip Interaction 43, GUI Mode Only EOA Animation
                    case 43: // RewardScreenState.Interaction43
                        // Called on each entry to interaction 43; the reward screen's other
                        // interactions only run the base state.
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        // Play remaining sounds not played during detection (Out of a scenario run, left over little sprites that are enabled)
        public void AccountForAllRewards()
        {
            List<string> rewardsToPlay = new List<string>() {
                "VidM_SFX_belldesk",
                "VidM_SFX_boathorn",
                "VidM_SFX_boing",
                "VidM_SFX_bugle",
                "VidM_SFX_cat",
                "VidM_SFX_cuckoo",
                "VidM_SFX_dolphin",
                "VidM_SFX_doorbell",
                "VidM_SFX_droid",
                "VidM_SFX_elephant",
                "VidM_SFX_glass",
                "VidM_SFX_gong",
                "VidM_SFX_guitar",
                "VidM_SFX_harp",
                "VidM_SFX_lightning",
                "VidM_SFX_peawhistle",
                "VidM_SFX_policesiren",
                "VidM_SFX_rooster",
                "VidM_SFX_squeaktoy",
                "VidM_SFX_train",
                "VidM_SFX_watchalarm" };

            // Each named asset is created with InitializeVideo in list order, and the returned
            // IVideo is disposed straight away rather than kept.
            foreach (string s in rewardsToPlay)
            {
                IVideo x = InitializeVideo(s);
                x.Dispose();
            }
        }

        // clicks on a specific reward sound for the automation test.
        public void ClickRewardSound(int soundToChoose)
        {
            // Alternates across calls. If the controller still holds a click, this call only
            // releases it, forcing past the processing flag; otherwise it presses on the chosen
            // little button. Two calls on the same index thus make one press and one release.
            if (_automation.Controller.IsProcessingClick) 
            {
                _automation.Controller.ReleaseMouseButton(overrideProcessingFlag: true);
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_littleButtons[soundToChoose], true, 0, 0, 0, 10);  //Click can be valid before the mouse up event will be posted.
            }
        }

        // Number of items from Dataset Items have to be off 
        public int DetermineHowManyToGetWrong()
        {
            // Cycles 0, 1, 2 over DataSet. DataSet 1 to 3 give 0 to 2, then 4 gives 0, 5 gives 1,
            // 6 gives 2 (6 % 3 is 0), and 7 gives 0.
            int howManyToGetWrong = 0;

            if (DataSet <= 3)
            {
                howManyToGetWrong = DataSet - 1;
            }
            else
            {
                if (DataSet % 3 == 0)
                    howManyToGetWrong = 2;
                else
                    howManyToGetWrong = (DataSet % 3) - 1;
            }

            return howManyToGetWrong;
        }

        public void ClickAndDragSpeakers()
        {
            // The branches below handle indexes 0, 1 and 2; any other value leaves speakerToPlay
            // at the correct index.
            int correctSpeakerIndex = (int)test_correctSpeaker.Vars["Index"];
            int speakerToPlay = correctSpeakerIndex;

            // First phase: with no press held, a speaker is chosen by test mode, pressed on, and
            // its centre recorded as the start of the walk.
            if (_mousePressed == false && _mouseWalkDone == false)
            {
                // make sure it will always correct and not hit "wrong" answer more than 2 times in a row
                if (_automation.TestMode == TestModes.Live)
                {
                    speakerToPlay = correctSpeakerIndex;
                }

                // test all WRONG selections sounds
                if (_automation.TestMode == TestModes.Batch)
                {
                    // Batch mode follows a fixed wrong, wrong, right cycle. Counts 1 and 2 pick a
                    // wrong speaker, and the third call picks the correct one and resets the
                    // count.
                    wrongSelectionCount = wrongSelectionCount + 1;
                    // make sure it will always correct and not hit "wrong" answer more than 2 times in a row
                    if (wrongSelectionCount == 1 || wrongSelectionCount == 2)
                    {
                        // A wrong speaker is a different one that is not yet grayed. For correct
                        // index 0, speaker 1 is tried, or speaker 2 once 1 is grayed by an earlier
                        // miss; for 1 it is 0, then 2; for 2 it is 1, then 0.
                        if (speakerToPlay == 0)
                        {
                            if (test_speakers[1].IsGrayed == false)
                                speakerToPlay = 1;
                            else
                                speakerToPlay = 2;
                        }
                        else if (speakerToPlay == 1)
                        {
                            if (test_speakers[0].IsGrayed == false)
                                speakerToPlay = 0;
                            else
                                speakerToPlay = 2;
                        }
                        else if (speakerToPlay == 2)
                        {
                            if (test_speakers[1].IsGrayed == false)
                                speakerToPlay = 1;
                            else
                                speakerToPlay = 0;
                        }
                    }
                    else
                    {
                        // If it has been 2 times, reset counter and play right sound
                        speakerToPlay = correctSpeakerIndex;
                        wrongSelectionCount = 0;
                    }

                }

                if (_automation.TestMode == TestModes.Both)
                {
                    // In Both mode the script's answer for this question decides. A false answer
                    // goes through the same wrong-pick cycle as Batch, so every third wrong
                    // request still picks the correct speaker.
                    if (_automation.GetAnswer(questionNum.ToString()))
                    {
                        speakerToPlay = correctSpeakerIndex;
                    }
                    else
                    {
                        wrongSelectionCount = wrongSelectionCount + 1;

                        // make sure it will always correct and not hit "wrong" answer more than 2 times in a row
                        if (wrongSelectionCount == 1 || wrongSelectionCount == 2)
                        {
                            if (speakerToPlay == 0)
                            {
                                if (test_speakers[1].IsGrayed == false)
                                    speakerToPlay = 1;
                                else
                                    speakerToPlay = 2;
                            }
                            else if (speakerToPlay == 1)
                            {
                                if (test_speakers[0].IsGrayed == false)
                                    speakerToPlay = 0;
                                else
                                    speakerToPlay = 2;
                            }
                            else if (speakerToPlay == 2)
                            {
                                if (test_speakers[1].IsGrayed == false)
                                    speakerToPlay = 1;
                                else
                                    speakerToPlay = 0;
                            }
                        }
                        else
                        {
                            // If it has been 2 times, reset counter and play right sound
                            speakerToPlay = correctSpeakerIndex;
                            wrongSelectionCount = 0;
                        }

                        // Add Flow if it does not exist (/AOT/AOT2/AOT2.PageAssetSet[Name == "AOT ASSETS"]/FlowEntries/FlowEntry/Steps/Step/Interactions/Interaction)
                        if (_automation.Flow.ContainsKey(string.Format("{0}.0", 4)) == false)
                            _automation.Flow.Add(string.Format("{0}.0", 4), false); // (key = "4.0" , value = false)
                        // Each key is checked first, so a later wrong answer does not add it
                        // again. setFlow leaves 4.0 and 5.0 out in Both mode, so they join the
                        // expected flow only once a wrong answer is chosen.
                        if (_automation.Flow.ContainsKey(string.Format("{0}.0", 5)) == false)
                            _automation.Flow.Add(string.Format("{0}.0", 5), false); // (key = "5.0", value = false)
                    }
                }

                // Centre of the chosen speaker, where the walk starts; X 200 with width 80 gives
                // 240.
                walkingPoint = new QuaviTix.Point(test_speakers[speakerToPlay].X + test_speakers[speakerToPlay].Width / 2, test_speakers[speakerToPlay].Y + test_speakers[speakerToPlay].Height / 2);
                _automation.Controller.ClickOnSprite(test_speakers[speakerToPlay], true, 0, 0, 0, 10);

                // Setting _mousePressed makes the next call take the walk branch instead of
                // pressing again.
                _mousePressed = true;
                _mouseWalkDone = false;
            }
            else if (_mousePressed == true && _mouseWalkDone == false)
            {
                // Second phase: each call moves walkingPoint toward dropSpot through WalkToPoint.
                // Once it returns true, the button is released over the drop spot and both flags
                // are cleared, so the next question starts with a fresh press.
                if (_automation.Controller.WalkToPoint(ref walkingPoint, dropSpot, 20,true))
                {
                    _mouseWalkDone = false;
                    _mousePressed = false;
                    _automation.Controller.ReleaseMouseButton();
                }
            }
        }

        #region Private Methods RecognizeLetterSounds

        /// <summary>
        /// Fills _automation.Flow with the keys expected at interaction 0, written as
        /// "state.interaction" strings such as "1.0". Batch lists states 1 to 8, matching its fixed
        /// wrong picks, while Live and Both list the same six keys without 4.0 and 5.0. Any other
        /// test mode leaves Flow unchanged.
        /// </summary>
        private void setFlow()
        {
            if (_automation.TestMode == TestModes.Live)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);
            }
            if (_automation.TestMode == TestModes.Batch)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 4, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);
 
            }
            if (_automation.TestMode == TestModes.Both)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);

            }
        }

        #endregion //Private Methods RecognizeLetterSounds
    }

}
