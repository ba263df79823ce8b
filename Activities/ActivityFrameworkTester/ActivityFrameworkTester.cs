/*
 * Runs a suite of framework tests, one at a time, and posts one combined pass or fail to
 * automation. SetupDataSet fills Tests with FrameworkTestRecord entries chosen by DataSet. State1
 * then builds the shared screen items and the timeout timer and enters TEST_STATE. There, State100
 * loads the record at CurrentTestIndex and runs one of its actions per StateManager interaction,
 * then runs its verification or waits for a button. Pass, Fail, the timer, a thrown
 * FrameworkTestFailedException or a finished verification all lead to CurrentTestCompleted. That
 * method records the outcome, clears the screen through InterstateCleanup, and re-enters
 * TEST_STATE or moves to END_STATE, where LetsGo posts the result.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using QuaviTix;
using System.Linq;
using Imagine.Interface.Factory;
using Imagine.Activities.Extensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Static;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;
using Imagine.Automation;
using Imagine.Interface;

namespace Imagine.Activities.ActivityFrameworkTester
{
    /// <summary>
    /// The tests are written as closures over the fields below. Each record's actions and
    /// verification read and write TestText, RectSprite, TestIGraphic and the cleanup lists, so the
    /// state methods and the record builders share one set of instance state.
    /// </summary>
    [ProductFeature(Product.All)]
    [AutomationActivityTest]
    public class ActivityFrameworkTester : Activity
    {
        #region Private Variables
        //End state constant
        private const int END_STATE = 4000;
        /// <summary>
        /// The state number used for running tests. Its value, 100, is also used elsewhere as a
        /// z-index and as a spacing in pixels.
        /// </summary>
        private const int TEST_STATE = 100;

        //Standard Components
        private IGraphic         Background, TestIGraphic;
        /// <summary>
        /// Holds the rectangle of whichever sprite test is running. Each test that needs a
        /// rectangle creates a new one here and registers it for disposal, so after cleanup the
        /// field can point at a disposed sprite until the next test replaces it.
        /// </summary>
        private IRectangleSprite RectSprite;
        /// <summary>
        /// Set by the cue point and magic-word tests. Cue handlers and play steps read this field
        /// when they run rather than keeping their own copy, so a later test's assignment replaces
        /// the audio an earlier closure would see.
        /// </summary>
        private IAudio           TestAudio;
        /// <summary>
        /// Text that the cue point handlers write to, highlight and read back. The handlers read
        /// the field each time a cue fires, so they act on whatever text the current test last
        /// assigned.
        /// </summary>
        private IText            TestText;
        /// <summary>
        /// Animation of the current sprite or magic-word test. Verifications read it after the
        /// steps ran, so it must still be the same test's animation when they run.
        /// </summary>
        private IAnimation       TestAnimation;
        /// <summary>
        /// Video of the current video test. Each video test creates its own and registers it for
        /// disposal before placing or playing it.
        /// </summary>
        private IVideo           _testVideo;

        //Standard Input Objects - Instruction just shows you the state we are on or it can be used for what would be a directions label. 
        private IText Instruction, PassButton, FailButton, CurrentTestLabel;
        /// <summary>
        /// Filled by PrintResults with one description text and one outcome text per test, both at
        /// the same index as the test in Tests.
        /// </summary>
        private List<IText> ResultDescriptionColumn, ResultOutcomeColumn;
		
        /// <summary>
        /// Kept from the constructor. It registers the activity, receives the final result, and
        /// takes control back in LetsGo.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Taken from the activity's dependencies. It receives start, description, failure and
        /// frame-count messages.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Starts false and is set true by LetsGo after the first post. It also decides whether
        /// State4000 still has to dispose the buttons.
        /// </summary>
        private bool _resultPosted;

        //Non-standard Input objects : these objects are unique to this specific activtity
        private List<FrameworkTestRecord> Tests;
        /// <summary>
        /// Copied into CurrentTestIndex by State1 at interaction 2, so a data set can choose where
        /// the run begins. Every set shown that assigns it uses 0.
        /// </summary>
        private int StartTest;
        /// <summary>
        /// Zero-based position in Tests of the running test. When it reaches Tests.Count the run
        /// moves to END_STATE.
        /// </summary>
        private int CurrentTestIndex;
        /// <summary>
        /// Tests add every sprite they create here. InterstateCleanup disposes and empties the list
        /// between tests, so anything not added stays on screen into the next test.
        /// </summary>
        private List<ISprite> SpritesToBeCleanedUp;
        /// <summary>
        /// Tests register their audio here. The list is rebuilt by SetupDataSet and emptied by
        /// InterstateCleanup.
        /// </summary>
        private List<IAudio> AudiosToBeCleanedUp;
        /// <summary>
        /// Rectangles of the stress tests, read back by index in their verifications. Index i must
        /// be the rectangle created for position i, which is why the bounce test clears the list
        /// before refilling it.
        /// </summary>
        private List<IRectangleSprite> listRectSprite = new List<IRectangleSprite>();
        /// <summary>
        /// Animations of the multiple-animation stress test. Index i here matches list i in that
        /// test's animationFramesPlayed.
        /// </summary>
        private List<IAnimation> _listTestAnimation = new List<IAnimation>();
        /// <summary>
        /// Created in State1 with a 15000 ms period and the timeout handler. It is stopped at the
        /// start and end of every test and started only by the appended response step.
        /// </summary>
        private IActivityTimer TimeoutTimer;
        /// <summary>
        /// Used by the automatic highlighting tests to attach a highlighter to an audio sequence
        /// and a text.
        /// </summary>
        private readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;

        /// <summary>
        /// One test: its label, the instruction shown to the tester, the ordered interaction steps
        /// and an optional automatic verification. Run, Passed and TimedOut are written when the
        /// test completes.
        /// </summary>
        private class FrameworkTestRecord
        {
            /// <summary>
            /// Shown in the results table and logged when the test starts.
            /// </summary>
            public string Description { get; private set; }
            /// <summary>
            /// Put into the on-screen Instruction text by CommonTestInitialization when the test
            /// starts.
            /// </summary>
            public string Instruction { get; private set; }
            /// <summary>
            /// Set true by CurrentTestCompleted. While it is false, the results table shows "Did
            /// not run" whatever Passed holds.
            /// </summary>
            public bool Run;
            /// <summary>
            /// LetsGo reads this for every record, so a single false, including a test that never
            /// ran, fails the whole run.
            /// </summary>
            public bool Passed;
            /// <summary>
            /// Only written together with Passed false, by the timeout path. It lets the results
            /// table show "TimeOut" instead of "Failed".
            /// </summary>
            public bool TimedOut;
            /// <summary>
            /// Decides what State100 does after the last action: run VerificationAction, or repeat
            /// the interaction and wait for a button or the timeout.
            /// </summary>
            public bool IsAutomated;
            /// <summary>
            /// This list is the same instance passed in. State100 appends the response step to it,
            /// so the stored list grows by one each time the test is initialized.
            /// </summary>
            public readonly List<Action> InteractionActions;
            /// <summary>
            /// Invoked by State100 after all actions, including the appended response step, have
            /// run. Throwing FrameworkTestFailedException fails the test; returning normally passes
            /// it unless VerificationIsAsync is set.
            /// </summary>
            public readonly Action VerificationAction;
            /// <summary>
            /// When true, State100 leaves the test open after the verification returns.
            /// </summary>
            public bool VerificationIsAsync;

            /// <summary>
            /// IsAutomated is true exactly when a verification action is supplied.
            /// VerificationIsAsync always starts false.
            /// </summary>
            public FrameworkTestRecord(string description, string instruction, List<Action> actions, Action verificationAction = null, Action asyncVerificationComplete = null)
            {
                Description = description;
                Instruction = instruction;
                InteractionActions = actions;
                IsAutomated = verificationAction != null;
                VerificationAction = verificationAction;
                VerificationIsAsync = false;
            }
        }

        /// <summary>
        /// Thrown by test steps and verifications to mark a test as failed. State100 catches it,
        /// logs the message and completes the test as failed.
        /// </summary>
        private class FrameworkTestFailedException : Exception
        {
            /// <summary>
            /// Steps and verifications use the message form, and State100 logs that message when it
            /// catches the exception.
            /// </summary>
            public FrameworkTestFailedException()
                : base()
            {}

            public FrameworkTestFailedException(string message)
                : base(message)
            {}

            public FrameworkTestFailedException(string message, Exception e)
                : base(message, e)
            {}
        }

        /// <summary>
        /// True from CommonTestInitialization until InterstateCleanup. While it is true, State100
        /// neither reloads the record nor appends the response step again, even though it is
        /// entered once per interaction.
        /// </summary>
        private bool TestInitialized;

        /// <summary>
        /// Set by State100 when a test starts and cleared by InterstateCleanup.
        /// CurrentTestCompleted writes the outcome into it, so it must still be set when a test
        /// completes.
        /// </summary>
        private FrameworkTestRecord CurrentTestRecord;

        /// <summary>
        /// Built by PrintResults. ResultScroller receives the drag events and holds the row texts,
        /// while the other three cover the screen and the areas above and below the visible band.
        /// </summary>
        private IRectangleSprite ResultBackground, ResultTopBlocker, ResultBottomBlocker, ResultScroller;
        /// <summary>
        /// The last press position on the results scroller. Each move event measures from it and
        /// then replaces it.
        /// </summary>
        private Point ScrollDragPoint;
        #endregion

        #region Activity Methods
        /// <summary>
        /// Automation is set up on this activity in the constructor, before any state runs.
        /// </summary>
        public ActivityFrameworkTester(ActivityDependencies dependencies, IAutomation auto, IAudioSyncHighlighterFactory audioSyncHighligherFactory)
            : base(dependencies)
        {
            _automation = auto;
            // The logger comes from the same dependencies object that is passed to the base
            // Activity.
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, false);
            _audioSyncHighlighterFactory = audioSyncHighligherFactory;
        }

        #region States
        /// <summary>
        /// Entry state. Setup is spread over interactions 0, 1 and 2 of StateManager, so the screen
        /// items are created, placed and handed to the first test on three separate passes.
        /// </summary>
        [State(1)]
        public void State1_SetupAndBGTest()
        {
            // StateManager.Interaction counts the passes through this state. Each case handles one
            // value, and values past 2 fall to the default.
            switch (StateManager.Interaction)
            {
                // Setup has to run first. SetupDataSet creates the cleanup lists and the Tests
                // list that every later state and handler reads.
                case 0:{
                    //1) setup the temporary test stuff
                    //set up the list that we use to hold the sprites we 'spawn' during tests, so they can be cleaned up afterwards
                    SetupDataSet();

                    //Set up the standard content, taken care of for you
                    Background = InitializeGraphic("Background");
                    Instruction = InitializeText("InstructionText");
                    PassButton = InitializeText("Pass");
                    // Pass and Fail are wired once here and stay wired for the whole run. Between
                    // tests, input is controlled through Gray, Ungray, Enable, Disable and
                    // UserInput rather than by removing handlers.
                    PassButton.Pressed += PassButtonPressed;
                    // Enabled here and grayed again by CommonTestInitialization before the first
                    // test's steps. That leaves them enabled but grayed until the response step
                    // ungrays them.
                    PassButton.Enable();
                    FailButton = InitializeText("Fail");
                    FailButton.Pressed += FailButtonPressed;
                    FailButton.Enable();
                    // Later shows the zero-based index of the running test, and the total count
                    // when PrintResults runs.
                    CurrentTestLabel = InitializeText("CurrentTestIndex: 0");
                    // If no Pass or Fail press arrives within 15000 ms (15 s) of the timer
                    // starting, the test is recorded as failed with TimedOut set.
                    TimeoutTimer = InitializeActivityTimer(15000, TimeoutTimerEventHandler);

                    break;
                }

                // Positions are set one interaction after creation, in a separate pass.
                case 1:{
                    //2) set the locations and sizes of the standard content
                    Background.Location = new Point(0,0);
                    // The "Instruction displays correctly" test checks for (100, 0), and
                    // InterstateCleanup puts the width back to this 600 after each test.
                    Instruction.Location = new Point(100, 0);
                    Instruction.Width = 600;
                    // Both buttons sit in the second row of 100 px squares, one square apart.
                    PassButton.Location = new Point(300, 100);
                    FailButton.Location = new Point(400, 100);
                    // The label keeps this position for the whole run. Only its text and z-index
                    // change later.
                    CurrentTestLabel.Location = new Point(600, 500);

                    break;
                }

                // Runs cleanup before the first test so the timer is stopped and input disabled.
                // It then starts at StartTest, which every data set setup shown sets to 0, and the
                // default magic-word set leaves at 0.
                case 2:{
                    InterstateCleanup();
                    // CurrentTestIndex is set only after InterstateCleanup, which does not touch
                    // it, so the first test starts exactly at StartTest.
                    CurrentTestIndex = StartTest;
                    // With an empty Tests list, State100's index check loads no record and its
                    // action block is skipped, since InterstateCleanup has just set
                    // CurrentTestRecord to null.
                    StateManager.GoToState(TEST_STATE);
                    break;
                }

                // Any other interaction value in this state repeats the interaction without
                // acting.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// A manual fail: Passed and TimedOut are both recorded as false, which the results table
        /// shows as "Failed".
        /// </summary>
        private void FailButtonPressed(object sender, PressEventArgs e)
        {
            CurrentTestCompleted(false, false);
        }

        /// <summary>
        /// A manual pass. The appended response step enables the buttons one interaction before an
        /// automated record's verification runs, so a press in that gap can also end an automated
        /// test as passed.
        /// </summary>
        private void PassButtonPressed(object sender, PressEventArgs e)
        {
            CurrentTestCompleted(true, false);
        }

        /// <summary>
        /// Reached 15000 ms after EnableTestResponseAndStartTimer starts the timer, unless Pass,
        /// Fail, a failure or a passing verification first calls InterstateCleanup, which stops it.
        /// </summary>
        private void TimeoutTimerEventHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            CurrentTestCompleted(false, true);
        }

        /// <summary>
        /// Shared completion path for the Pass button, the Fail button, the timeout timer and
        /// automated verification. Its two flags select passed, failed, or failed by timeout.
        /// </summary>
        private void CurrentTestCompleted(bool passed, bool timedOut)
        {
            // The outcome is written only while the index still points at a test.
            // CurrentTestRecord is the record loaded for that index in State100.
            if (Tests.Count > CurrentTestIndex)
            {
                // For example, a timeout calls with (false, true), leaving Passed false, Run true
                // and TimedOut true, which PrintResults shows as "TimeOut".
                CurrentTestRecord.Passed = passed;
                CurrentTestRecord.Run = true;
                CurrentTestRecord.TimedOut = timedOut;
            }

            // Cleanup must come before the index advances and the state changes. It stops the
            // timer, disposes this test's sprites, resets the instruction text and clears
            // TestInitialized, so the next test starts from a clean screen.
            InterstateCleanup();
            // This is the only place the index moves after State1 sets it. Each call advances it
            // by one, whichever of the four paths made the call.
            CurrentTestIndex++;

            // After the last test the activity moves to END_STATE; otherwise it re-enters
            // TEST_STATE for the next index.
            if (Tests.Count > CurrentTestIndex)
            {
                // This re-enters TEST_STATE while already in it. TestInitialized was just cleared,
                // so the next State100 pass loads the record at the new index.
                StateManager.GoToState(TEST_STATE);
            }
            else
            {
                // For example, with three tests, completing index 2 raises the index to 3, which
                // is not below Count, so the run ends.
                StateManager.GoToState(END_STATE);
            }
        }

        /// <summary>
        /// For a record with two actions, interactions 0 and 1 run them, interaction 2 runs the
        /// appended response step, and interaction 3 verifies or, for a manual record, keeps
        /// repeating.
        /// </summary>
        [State(TEST_STATE)]
        public void State100_RunSingleTest()
        {
            // This runs once per test. InterstateCleanup clears TestInitialized, so the next entry
            // into this state picks up the record at the new CurrentTestIndex. If the index is
            // outside the list, no record is loaded and CurrentTestRecord stays null.
            if (!TestInitialized && CurrentTestIndex >= 0 && CurrentTestIndex < Tests.Count)
            {
                // The index and DataSet in this line, together with the description logged next,
                // let a later failure message be matched to its test.
                _logger.Info("Beginning Framework Test " + CurrentTestIndex + " of Dataset " + DataSet, false);
                // The record is taken by reference, so the outcome CurrentTestCompleted writes
                // lands in the same object that Tests holds for LetsGo and PrintResults.
                CurrentTestRecord = Tests[CurrentTestIndex];
                _logger.Info("Description: " + CurrentTestRecord.Description, false);
                // Shows the instruction, grays both buttons and stops the timer before any
                // scripted step runs.
                CommonTestInitialization(CurrentTestRecord.Instruction);
                // The response step is appended to the end of the test's own actions, so the Pass
                // and Fail buttons and the timeout only become active after every scripted step
                // has run. For automated tests it is the last interaction before verification
                // runs. TestInitialized keeps it from being appended again while this state
                // repeats for the same test.
                CurrentTestRecord.InteractionActions.Add(EnableTestResponseAndStartTimer);
                    //Lets User input respond to the test, enables the visual feedback and starts the activity timer.
            }

            // StateManager.Interaction is used as an index into the record's action list. Each
            // action runs once per interaction, unless the action itself calls RepeatInteraction,
            // GoToInteraction or WaitFor.
            if (StateManager.Interaction > -1 && CurrentTestRecord != null)
            {
                // While the index is still inside the action list, run that step. Once it has
                // passed the end, including the appended response step, the test either verifies
                // itself or waits for the tester.
                if (CurrentTestRecord.InteractionActions.Count > StateManager.Interaction)
                {
                    try
                    {
                        // Only FrameworkTestFailedException is caught here. Any other exception
                        // from a step leaves this method without completing the test.
                        CurrentTestRecord.InteractionActions[StateManager.Interaction].Invoke();
                    }
                    catch (FrameworkTestFailedException ex)
                    {
                        // The failure is logged at error level with the step's message.
                        _logger.Error("Test FAILED due to Product exception : " + ex.Message);
                        // The remaining actions, the response step and the verification are
                        // skipped, because the completion moves on to the next test or to
                        // END_STATE.
                        CurrentTestCompleted(false, false);
                    }
                }
                else
                {
                    // Automated records have a VerificationAction. Manual ones have none and
                    // repeat this interaction until a button press or the timeout completes them.
                    if (CurrentTestRecord.IsAutomated)
                    {
                        // Same handling as for steps: a FrameworkTestFailedException from the
                        // verification fails the test, and any other exception is not caught here.
                        try
                        {
                            // Runs once per test, at the first interaction past the last action.
                            // It is not run again unless the state re-enters this branch for the
                            // same record.
                            CurrentTestRecord.VerificationAction.Invoke();
                            // When VerificationIsAsync is set, this method does not complete the
                            // test. Something else has to call CurrentTestCompleted later,
                            // otherwise the test stays open until the timeout fires.
                            if (!CurrentTestRecord.VerificationIsAsync)
                            {
                                //If this test is NOT going to complete asynchronously, complete it now.
                                CurrentTestCompleted(true, false);
                            }
                        }
                        catch (FrameworkTestFailedException ex)
                        {
                            // The same log text is used for failures from steps and from
                            // verifications.
                            _logger.Error("Test FAILED due to Product exception : " + ex.Message);
                            CurrentTestCompleted(false, false);
                        }
                    }
                    else
                        StateManager.RepeatInteraction();
                }
            }
        }

        /// <summary>
        /// Resets everything one test may change: the timer, input, and the instruction's text,
        /// width, colour, font size and wrapping. The sprite tests change colour to red, font size
        /// to 36 and width to 300, so these values have to be restored for the next test.
        /// </summary>
        public void InterstateCleanup()
        {
            //Stop the timer
            TimeoutTimer.Stop();

            //Disable main responses
            UserInput.Disable();
            
            //Clean up temporary sprites and instruction text
            Instruction.SetText("");
            // 600 matches the width State1 gives the instruction, undoing the width test's 300.
            Instruction.Width = 600;
            // Black with full alpha. The "Instruction displays correctly" test checks that R, G
            // and B are all 0 when it runs.
            Instruction.SetColor(0,0,0,255);
            // Restores the size changed by the font size test, which sets 36.
            Instruction.FontSize = 24;
            // Turned back on so the next test's instruction wraps within the restored width.
            Instruction.WordWrap = true;

            TestInitialized = false;
            
            // Every sprite a test registers is disposed here, so a test must add what it creates
            // to SpritesToBeCleanedUp to have it removed before the next test.
            foreach (var sprite in SpritesToBeCleanedUp)
            {
                // Disposes every registered sprite in the order the test added them, including
                // children registered alongside their parents.
                sprite.Dispose();
            }
            // Emptied so the next test's registrations start from nothing and nothing is disposed
            // twice by this loop.
            SpritesToBeCleanedUp.Clear();
            // Audio entries are only removed from the list here; Dispose is not called on them in
            // this method.
            AudiosToBeCleanedUp.Clear();

            // With the record cleared, State100's null check stops any action or verification from
            // running until the next record is loaded.
            CurrentTestRecord = null;
        }

        /// <summary>
        /// The buttons are grayed and the timer stopped while the test's scripted steps run.
        /// EnableTestResponseAndStartTimer undoes both at the end.
        /// </summary>
        public void CommonTestInitialization(string instruction)
        {
            // Stopped here as well as in InterstateCleanup, so the 15 s window starts at the
            // response step and not while the scripted steps run.
            TimeoutTimer.Stop();
            // Gray changes only how the buttons look. Ungray in the response step restores them.
            PassButton.Gray();
            FailButton.Gray();
            // Replaces the empty text InterstateCleanup left with this test's question for the
            // tester.
            Instruction.SetText(instruction);
            // For example, the first test of a set shows "Current Test: 0".
            CurrentTestLabel.SetText("Current Test: " + CurrentTestIndex);
            TestInitialized = true;
        }

        /// <summary>
        /// Runs as the last appended step of each test. Input, both buttons and the 15 s timeout
        /// become live only here.
        /// </summary>
        public void EnableTestResponseAndStartTimer()
        {
            // UserInput was disabled by InterstateCleanup between tests. Input for the whole
            // activity comes back here, at the end of the scripted steps.
            UserInput.Enable();
            PassButton.Ungray();
            FailButton.Ungray();
            // Enable is called as well as Ungray so that a step that disabled the buttons, as the
            // magic-word test's first step does, is undone here.
            PassButton.Enable();
            FailButton.Enable();
            // The test now has 15 s for a button press or, in automated records, for the
            // verification on the next interaction to complete it.
            TimeoutTimer.Start();
        }

        /// <summary>
        /// The parameterless override forwards with no skip type, so both paths share the one-time
        /// result posting below.
        /// </summary>
        public override void LetsGo()
        {
            LetsGo(null);
        }
        /// <summary>
        /// The final result is posted at most once. A test that never ran has Passed false, so it
        /// makes the whole run fail. An empty Tests list posts a pass.
        /// </summary>
        public override void LetsGo(SkipType? skippedType)
        {
            // Guards against posting twice when LetsGo is called more than once, for example by
            // State4000 and by a skip.
            if (!_resultPosted)
            {
                bool pass = true;
                // For example, outcomes pass, timeout and pass give a final result of false,
                // because the timed-out record has Passed false.
                foreach (FrameworkTestRecord test in Tests)
                {
                    if (!test.Passed)
                    {
                        pass = false;
                    }
                }

                // The combined result reaches automation here, once per activity instance.
                _automation.PostFinalResult(pass);
                // Set after posting, so the guard above skips the loop on every later call.
                _resultPosted = true;
            }
            // Hands control back to automation every time, whether or not the result was already
            // posted.
            _automation.LetsGo(this);
        }

        /// <summary>
        /// Final state. The buttons are disposed and the result is posted on interaction 0, and any
        /// later interaction just repeats.
        /// </summary>
        [State(END_STATE)]
        public void State4000_End()
        {
            // Read once and switched on, so interaction 0 runs its case a single time before the
            // default case takes over.
            int interaction = StateManager.Interaction;

            switch (interaction)
            {
                // first touch
                case 0:
                {
                    //stuff to do after user interaction
                    if (!_resultPosted)
                    {
                        // The buttons are disposed only on the first pass, before LetsGo sets
                        // _resultPosted, so they are not disposed twice.
                        PassButton.Dispose();
                        FailButton.Dispose();
                    }

                    // Posts the combined result if not yet posted, then hands control to
                    // automation.
                    LetsGo();

                    break;
                }

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        #endregion
        #region Non-standard Methods

        /// <summary>
        /// Builds a scrollable results table. The white background sits at z-index 100 (the
        /// TEST_STATE value). The top blocker (y 0 to 100) and bottom blocker (y 500 to 600) are at
        /// z 10, above the scroller at z 5, so rows scrolled outside the 100 to 500 band are
        /// covered.
        /// </summary>
        private void PrintResults()
        {
            // New lists on each call, so the columns hold only the rows built by this call.
            ResultDescriptionColumn = new List<IText>();
            ResultOutcomeColumn = new List<IText>();
            // The row pitch in pixels, used both for each row's Y offset and for the text height.
            const int height = 30;
            int i = 0;

            // 800 × 600 white, the same size as the background checked in the sprite tests, so it
            // hides the test screen behind the results.
            ResultBackground            = Factory.RectangleFactory.Create();
            ResultBackground.Width      = 800;
            ResultBackground.Height     = 600;
            ResultBackground.ZIndex     = TEST_STATE;
            ResultBackground.SetColor(new Color(255,255,255));
            ResultBackground.Location   = new Point(0,0);

            // 800 × 100 at the top, with ResultBackground passed to the factory.
            ResultTopBlocker            = Factory.RectangleFactory.Create(ResultBackground);
            ResultTopBlocker.Width      = 800;
            ResultTopBlocker.Height     = 100;
            ResultTopBlocker.ZIndex     = 10;
            ResultTopBlocker.SetColor(new Color(255,255,255));
            ResultTopBlocker.Location   = new Point(0,0);
            
            // The same size as the top blocker, placed at y 500 to cover the bottom strip.
            ResultBottomBlocker         = Factory.RectangleFactory.Create(ResultBackground);
            ResultBottomBlocker.Width   = 800;
            ResultBottomBlocker.Height  = 100;
            ResultBottomBlocker.ZIndex  = 10;
            ResultBottomBlocker.SetColor(new Color(255,255,255));
            ResultBottomBlocker.Location= new Point(0,500);

            // The tall rectangle that carries all rows and moves when dragged.
            ResultScroller              = Factory.RectangleFactory.Create(ResultBackground);
            ResultScroller.Width        = 800;
            // Rows are 30 px high, so a 2400 px scroller holds 80 rows before running out of
            // height.
            ResultScroller.Height       = 2400;
            ResultScroller.ZIndex       = 5;
            ResultScroller.SetColor(new Color(255,255,255));
            // Starts at y 100, just below the top blocker, so row 0 is the first visible row.
            ResultScroller.Location     = new Point(0,100);
            // Enabled so the press events wired below reach it.
            ResultScroller.Enable();
            // PressBegan stores the starting point and PressMoved shifts the scroller by each
            // vertical delta.
            ResultScroller.PressBegan   += ResultScroller_PressBegan;
            ResultScroller.PressMoved   += ResultScroller_PressMoved;

            // build the results
            foreach(FrameworkTestRecord record in Tests)
            {
                // Each test gets one 30 px row. For example, the fifth test (i = 4) sits at y 120
                // within the scroller. Its description is at x 0 with width 600, and its outcome
                // is at x 600 with width 200.
                Point descLocation = new Point(0, i*height);
                Point outcomeLocation = new Point(600, i*height);

                // Outcome text priority: not run, then passed, then timed out, then failed. A
                // timed-out test also has Passed false.
                string outcome = !record.Run ? "Did not run" : (record.Passed ? "Passed" : (record.TimedOut ? "TimeOut" : "Failed"));
                // The suffix is appended with no space, for example "Passed(Automated)" or
                // "TimeOut(Automated)".
                if (record.IsAutomated)
                {
                    outcome += "(Automated)";
                }
                // Both row texts are placed on ResultScroller, so dragging the scroller moves the
                // whole row.
                ResultDescriptionColumn.Add (InitializeText(record.Description, 600, height, descLocation, ResultScroller, 20));
                // The outcome text is green for passed tests and red for everything else,
                // including tests that did not run.
                ResultOutcomeColumn.Add (InitializeText(outcome, 200, height, outcomeLocation, ResultScroller, 20, record.Passed ? 0 : 255, record.Passed ? 255 : 0, 0));

                // i counts rows in Tests order, so row positions follow the order the tests ran
                // in.
                i++;
            }

            // ZIndex 999 lifts the instruction above the white results background at z 100.
            Instruction.SetText("End of ISprite Test Activity. Results:");
            Instruction.ZIndex = 999;
            // Shows the number of records, whether or not they ran.
            CurrentTestLabel.SetText("Total Tests: " + Tests.Count);
            CurrentTestLabel.ZIndex = 999;
        }

        //simple scrolling logic
        private void ResultScroller_PressBegan(object sender, PressEventArgs e)
        {
            // Remembers the press point so each move event can compute its delta from the previous
            // point.
            ScrollDragPoint = e.Point;
        }

        /// <summary>
        /// Runs for every move during a drag and shifts the scroller by the vertical distance since
        /// the previous event.
        /// </summary>
        private void ResultScroller_PressMoved(object sender, PressEventArgs e)
        {
            // The current press position, used for the delta and then stored as the new reference
            // point.
            Point p = e.Point;
            // The delta is previous Y minus current Y. For example, dragging from y 300 to y 280
            // gives 20, and the scroller's Y drops by 20, so the content follows the finger. The
            // stored point then moves to the current position.
            int y = (int)(ScrollDragPoint.Y - p.Y);

            // Only Y changes and X stays at 0. The value is not clamped, so dragging far enough
            // moves every row out of the 100 to 500 band.
            ResultScroller.Location = new Point(0, ResultScroller.Location.Y - y);
            // Storing the current point makes the next move measure only its own distance, not the
            // distance from the first press.
            ScrollDragPoint = p;
        }

        /// <summary>
        /// The cleanup lists and Tests are recreated here, so this has to run before any state
        /// touches them. DataSet 1 to 4 pick the sprite, video, stress and cue point sets; any
        /// other value runs the magic-word set.
        /// </summary>
        private void SetupDataSet()
        {
            // New lists replace any from a previous call, so stale sprites or audio from another
            // set are not disposed by this run's cleanup.
            SpritesToBeCleanedUp = new List<ISprite>();
            AudiosToBeCleanedUp = new List<IAudio>();
            // Tests is created before the builder runs, because every builder adds to it directly.
            Tests = new List<FrameworkTestRecord>();

            // For example, DataSet 3 builds the three stress tests, while 0 or 5 falls to the
            // default and builds the single magic-word test.
            switch (DataSet)
            {
                case 1:
                    SetUpSpriteTestRecords();
                    break;
                case 2:
                    SetUpVideoTestRecords();
                    break;
                case 3:
                    SetUpSpriteStressTestRecords();
                    break;
                case 4:
                    SetUpCuePointTests();
                    break;
                // The magic-word builder does not set StartTest, so it keeps its default of 0.
                default:
                    SetUpMagicWordTest();
                    break;
            }
        }

        /// <summary>
        /// Builds six automated records for cue point events, cue-driven highlighting and audio
        /// sequence highlighting. All six share the lists and audio locals below, so each test
        /// resets what it reads before playing.
        /// </summary>
        private void SetUpCuePointTests()
        {
            // Expected names are lower case. The checks lowercase each raised cue text before
            // comparing, so the cue names may use any case.
            string[] expectedCueNames = new[]{"dragon","is","ready","for","adventure"};
            // These locals are captured by every test closure in this set. Each test clears them
            // in its first step so the results of an earlier test do not carry over.
            List<string> expectedFormattedText = new List<string>();
            // Filled by cue handlers in firing order and compared index by index with
            // expectedCueNames.
            List<string> actualCueNames = new List<string>();
            // Rich-text snapshots of TestText, one per cue, plus one on stop in the automatic
            // tests.
            List<string> actualFormattedText = new List<string>();
            // Built in each sequence test's first step and played in its second. The play closure
            // reads this captured local when it runs, so it plays the sequence just built.
            AudioSequence testAudioSequence = null;
            // A second handle used by the reversed-order tests, so each audio in the sequence can
            // get its own handler.
            IAudio testAudio2 = null;
            
            // Plays one cue audio and checks that five cues arrived with the expected names in
            // order.
            Tests.Add(new FrameworkTestRecord("Cue Points events get raised", "Do you hear the audio say \"Dragon is ready for adventure\" and see a text object show the words?",
                                                new List<Action>
                                                {
                                                    () =>
                                                    {
                                                        // Emptied first, because the highlighting test
                                                        // records into the same list.
                                                        actualCueNames.Clear();

                                                        // The handler is attached before the audio is played
                                                        // in the next step, so no cue is missed.
                                                        TestAudio = InitializeAudio("CueTest");
                                                        // The handler uses TestText, which is assigned just
                                                        // below. This works because cue points only fire
                                                        // once the audio is played in the next step, after
                                                        // TestText exists.
                                                        TestAudio.CuePointReached += (s, e) =>
                                                        {
                                                            // Shows the text of the cue that just fired, so the
                                                            // tester can see the words change.
                                                            TestText.SetText(e.Text);

                                                            // The raw cue text is stored, and the verification
                                                            // lowercases it when comparing.
                                                            actualCueNames.Add(e.Text);
                                                        };

                                                        // Starts empty and is filled by the first cue.
                                                        TestText = InitializeText("");
                                                        TestText.Location = new Point(400, 300);

                                                        AudiosToBeCleanedUp.Add(TestAudio);
                                                        SpritesToBeCleanedUp.Add(TestText);
                                                    },
                                                    () => { StateManager.WaitFor(AudioManager.Play(TestAudio)); }

                                                },
                                                () =>
                                                {
                                                    // The count is checked before the loop so that the
                                                    // element-by-element comparison never indexes past
                                                    // the end of expectedCueNames.
                                                    if (actualCueNames.Count != expectedCueNames.Length)
                                                        throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - actual cue point names length doesn't match expected. Expected Count {0}. Actual Count {1}", expectedCueNames.Length, actualCueNames.Count));

                                                    // For example, a cue raised as "Dragon" lowercases
                                                    // to "dragon" and matches expectedCueNames[0].
                                                    for (int i = 0; i < actualCueNames.Count; i++)
                                                    {
                                                        // The first mismatch throws, naming the cue index
                                                        // and both strings.
                                                        if (actualCueNames[i].ToLower() != expectedCueNames[i])
                                                            throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - Cue Point name from raised event doesn't match on cue {0}. Expected \"{1}\". Actual \"{2}\".",i, expectedCueNames[i], actualCueNames[i]));
                                                    }
                                                }));
            #region Cue Point Highlighting Tests

            // Same cue audio and the same name checks as the first test, but each cue highlights
            // its word in a fixed sentence.
            Tests.Add(new FrameworkTestRecord("Cue Points work for highlighting", "Does the audio sync highlight?",
                new List<Action>
                {
                    () =>
                    {
                        // Cleared again so the names from the first test do not count toward this
                        // one's five.
                        actualCueNames.Clear();

                        // A new audio is created rather than reusing the first test's, whose
                        // handler would still write into TestText.
                        TestAudio = InitializeAudio("CueTest");
                        // Attached before the play step, as in the first test.
                        TestAudio.CuePointReached += (s, e) =>
                        {
                            TestText.UnHighlightAllText();
                            // Unhighlighting first means only the word of the latest cue is
                            // highlighted at any time.
                            TestText.HighlightText(e.Text, 1);

                            // The names are recorded so this test can reuse the first test's name
                            // checks.
                            actualCueNames.Add(e.Text);
                        };

                        // The sentence contains every expected cue word, so each cue has a word to
                        // highlight.
                        TestText = InitializeText("Dragon is ready for adventure.");
                        TestText.Location = new Point(200, 300);

                        // The audio and its text are registered together, like in the first test.
                        AudiosToBeCleanedUp.Add(TestAudio);
                        SpritesToBeCleanedUp.Add(TestText);
                    },
                    () => { StateManager.WaitFor(AudioManager.Play(TestAudio)); },
                    () => { TestText.UnHighlightAllText(); },

                },
                () =>
                {
                    // Same count check as the first test, so a missing or extra cue fails before
                    // any names are compared.
                    if (actualCueNames.Count != expectedCueNames.Length)
                        throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - actual cue point names length doesn't match expected. Expected Count {0}. Actual Count {1}", expectedCueNames.Length, actualCueNames.Count));

                    for (int i = 0; i < actualCueNames.Count; i++)
                    {
                        if (actualCueNames[i].ToLower() != expectedCueNames[i])
                            throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - Cue Point name from raised event doesn't match on cue {0}. Expected \"{1}\". Actual \"{2}\".",i, expectedCueNames[i], actualCueNames[i]));
                    }
                }));

            // Plays two audios as one sequence and checks the exact rich text after every cue,
            // eight snapshots in all.
            Tests.Add(new FrameworkTestRecord("Audio Sequence sync highlight text", "Does the text sync highlight with the audio?",
                new List<Action>
                {
                    () => //insert (assemble) test records
                    {
                        // The two sentences follow the sequence order below, CueTest first and
                        // then CueTestWithApostrophe.
                        TestText = InitializeText("Dragon is ready for adventure. We're moving today.");
                        TestText.Location = new Point(200, 300);

                        expectedFormattedText.Clear();
                        actualFormattedText.Clear();

                        // One expected string per cue, in play order: five from the first audio
                        // and three from the second, eight in all. Each wraps the highlighted word
                        // in a color tag using the text's own highlight colour as hex. The
                        // verification compares these to the rich text read back after each cue.
                        expectedFormattedText.Add(string.Format("<color={0}>Dragon</color> is ready for adventure. We're moving today.", TestText.GetHighlightColor().ToHexColor()));
                        // Every expected entry uses the colour reported by TestText at this point,
                        // so the comparison does not depend on a fixed colour value.
                        expectedFormattedText.Add(string.Format("Dragon <color={0}>is</color> ready for adventure. We're moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expectedFormattedText.Add(string.Format("Dragon is <color={0}>ready</color> for adventure. We're moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expectedFormattedText.Add(string.Format("Dragon is ready <color={0}>for</color> adventure. We're moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expectedFormattedText.Add(string.Format("Dragon is ready for <color={0}>adventure</color>. We're moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expectedFormattedText.Add(string.Format("Dragon is ready for adventure. <color={0}>We're</color> moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expectedFormattedText.Add(string.Format("Dragon is ready for adventure. We're <color={0}>moving</color> today.", TestText.GetHighlightColor().ToHexColor()));
                        // In this entry, as in the others that end a sentence, the period stays
                        // outside the tag and only the word is wrapped.
                        expectedFormattedText.Add(string.Format("Dragon is ready for adventure. We're moving <color={0}>today</color>.", TestText.GetHighlightColor().ToHexColor()));

                        // The sequence plays the two audios in array order, so the cues of the
                        // first audio come before those of the second.
                        testAudioSequence = InitializeAudioSequence(new[] { InitializeAudio("CueTest"), InitializeAudio("CueTestWithApostrophe") });

                        // The same handler is attached to each audio in the sequence, so one list
                        // collects the formatted text from both in the order the cues fire.
                        for (int i = 0; i < testAudioSequence.Audios.Count; i++)
                        {
                            // Audios of the sequence are taken by index and get the same handler
                            // body.
                            IAudio audio = testAudioSequence.Audios[i];

                            // Each cue clears the earlier highlight before adding the new one, so
                            // each snapshot has exactly one tagged word.
                            audio.CuePointReached += (s, e) =>
                            {
                                TestText.UnHighlightAllText();
                                // emphasis is 1 for every cue, the same value the single-audio
                                // highlighting test passes.
                                int emphasis = 1;
                                TestText.HighlightText(e.Text, emphasis, true);
                                // The rich-text form of the text is read back right after
                                // highlighting. That is the string compared against the expected
                                // list.
                                actualFormattedText.Add(TestText.GetTextMeshText(true));
                            };

                            // Each audio of the sequence is registered separately.
                            AudiosToBeCleanedUp.Add(testAudioSequence.Audios[i]);
                        }

                        // Registered after the audio loop. Cleanup does not depend on this order.
                        SpritesToBeCleanedUp.Add(TestText);
                    },
                    () => { StateManager.WaitFor(AudioManager.Play(testAudioSequence)); },
                    () => { TestText.UnHighlightAllText(); },
                },
                () =>
                {
                    // The count check comes first so the loop below never reads past the end of
                    // the expected list.
                    if (actualFormattedText.Count != expectedFormattedText.Count)
                        throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - actual number of cue points doesn't match expected. Expected Count {0}. Actual Count {1}", expectedFormattedText.Count, actualFormattedText.Count));

                    // Compares positions up to the actual count, which the check above has made
                    // equal to the expected count.
                    for (int i = 0; i < actualFormattedText.Count; i++)
                    {
                        // Plain string equality, so any difference in tag, colour text, spacing or
                        // punctuation fails at that index.
                        if (actualFormattedText[i] != expectedFormattedText[i])
                            throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - Formatted texts after highlighting doesn't match on cue {0}. Expected \"{1}\". Actual \"{2}\".",i, expectedFormattedText[i], actualFormattedText[i]));
                    }
                }));

            // Same check with the audio order reversed: the apostrophe audio plays first, so the
            // expected order starts with the second sentence.
            Tests.Add(new FrameworkTestRecord("Audio Sequence sync highlight text", "Does the text sync highlight with the audio?",
                new List<Action>
                {
                    () => //insert (assemble) test records, emphasis on audio 1
                    {
                        // The sentence order is swapped to follow the swapped audio order below.
                        TestText = InitializeText("We're moving today. Dragon is ready for adventure.");
                        TestText.Location = new Point(200, 300);

                        // Registered right away, before the expected strings are built.
                        SpritesToBeCleanedUp.Add(TestText);

                        expectedFormattedText.Clear();
                        actualFormattedText.Clear();

                        List<string> expected = new List<string>();

                        // "We're" is first because the apostrophe audio plays first in this
                        // sequence.
                        expected.Add(string.Format("<color={0}>We're</color> moving today. Dragon is ready for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're <color={0}>moving</color> today. Dragon is ready for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving <color={0}>today</color>. Dragon is ready for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving today. <color={0}>Dragon</color> is ready for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving today. Dragon <color={0}>is</color> ready for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving today. Dragon is <color={0}>ready</color> for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving today. Dragon is ready <color={0}>for</color> adventure.", TestText.GetHighlightColor().ToHexColor()));
                        // The last entry highlights "adventure", the final cue of the second
                        // audio.
                        expected.Add(string.Format("We're moving today. Dragon is ready for <color={0}>adventure</color>.", TestText.GetHighlightColor().ToHexColor()));

                        // Replaces the captured list instead of filling it in place. The
                        // verification closure reads the captured variable, so it sees this new
                        // list.
                        expectedFormattedText = expected;

                        // The apostrophe audio goes first and CueTest second, the reverse of the
                        // previous test.
                        TestAudio = InitializeAudio("CueTestWithApostrophe");
                        // Assigned to the shared local so the handler attached below can be added
                        // to this audio alone.
                        testAudio2 = InitializeAudio("CueTest");

                        // The expected list assumes three cues from TestAudio followed by five
                        // from testAudio2.
                        testAudioSequence = InitializeAudioSequence(new[] { TestAudio, testAudio2 });

                        // Separate but identical handlers on the two audios record the text after
                        // each cue, in play order.
                        TestAudio.CuePointReached += (s, e) =>
                        {
                            // The same clear-then-highlight pattern as the previous test, so only
                            // the newest word is tagged.
                            TestText.UnHighlightAllText();
                            int emphasis = 1;
                            TestText.HighlightText(e.Text, emphasis, true);
                            actualFormattedText.Add(TestText.GetTextMeshText(true));
                        };

                        // Body identical to the handler on TestAudio, so the snapshots do not
                        // depend on which audio fired.
                        testAudio2.CuePointReached += (s, e) =>
                        {
                            TestText.UnHighlightAllText();
                            int emphasis = 1;
                            TestText.HighlightText(e.Text, emphasis, true);
                            actualFormattedText.Add(TestText.GetTextMeshText(true));
                        };

                        // Both audios are registered separately because they are held in separate
                        // variables.
                        AudiosToBeCleanedUp.Add(TestAudio);
                        AudiosToBeCleanedUp.Add(testAudio2);
                    },
                    () => { StateManager.WaitFor(AudioManager.Play(testAudioSequence)); },
                    () => { TestText.UnHighlightAllText(); },
                },
                () =>
                {
                    // Eight snapshots are expected, three from the first audio and five from the
                    // second.
                    if (actualFormattedText.Count != expectedFormattedText.Count)
                        throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - actual number of cue points doesn't match expected. Expected Count {0}. Actual Count {1}", expectedFormattedText.Count, actualFormattedText.Count));

                    for (int i = 0; i < actualFormattedText.Count; i++)
                    {
                        // Any mismatch reports the cue index with both strings.
                        if (actualFormattedText[i] != expectedFormattedText[i])
                            throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - Formatted texts after highlighting doesn't match on cue {0}. Expected \"{1}\". Actual \"{2}\".", i, expectedFormattedText[i], actualFormattedText[i]));
                    }
                    
                }
            ));

            // Here highlighting is driven by the highlighter the factory creates, not by handlers
            // in this test. The handlers below only record the resulting text.
            Tests.Add(new FrameworkTestRecord("IAudio Sequence automatic sync highlight text", "Does the text sync highlight with the audio?",
                new List<Action>
                {
                    () =>
                    {
                        // The same sentence and audio order as the first manual sequence test, so
                        // the first eight expected strings match it.
                        TestText = InitializeText("Dragon is ready for adventure. We're moving today.");
                        TestText.Location = new Point(200, 300);

                        expectedFormattedText.Clear();
                        actualFormattedText.Clear();

                        List<string> expected = new List<string>();

                        // Built from TestText's own highlight colour, as in the manual test, so
                        // both forms of the check expect the same tags.
                        expected.Add(string.Format("<color={0}>Dragon</color> is ready for adventure. We're moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("Dragon <color={0}>is</color> ready for adventure. We're moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("Dragon is <color={0}>ready</color> for adventure. We're moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("Dragon is ready <color={0}>for</color> adventure. We're moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("Dragon is ready for <color={0}>adventure</color>. We're moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("Dragon is ready for adventure. <color={0}>We're</color> moving today.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("Dragon is ready for adventure. We're <color={0}>moving</color> today.", TestText.GetHighlightColor().ToHexColor()));
                        // The eighth tagged entry. The plain entry added next is what the stop
                        // handler must record.
                        expected.Add(string.Format("Dragon is ready for adventure. We're moving <color={0}>today</color>.", TestText.GetHighlightColor().ToHexColor()));
                        // The ninth entry is the plain, unhighlighted text. It is expected from
                        // the sequence's Stopped handler, after the eight cue entries.
                        expected.Add("Dragon is ready for adventure. We're moving today.");

                        // Replaces the captured list, so the verification compares against these
                        // nine entries.
                        expectedFormattedText = expected;

                        // CueTest first, then CueTestWithApostrophe, as in the manual sequence
                        // test.
                        testAudioSequence = InitializeAudioSequence(new[] { InitializeAudio("CueTest"), InitializeAudio("CueTestWithApostrophe") });

                        // The created highlighter is not stored here. The test only observes its
                        // effect on TestText.
                        _audioSyncHighlighterFactory.Create(testAudioSequence, TestText);

                        // The same recording handler is added to each audio of the sequence.
                        foreach (IAudio audio in testAudioSequence.Audios)
                        {
                            // These handlers are attached after the highlighter was created, and
                            // they record what TestText holds when each cue fires. Eight cues plus
                            // the stop entry must give nine strings.
                            audio.CuePointReached += (s, e) =>
                            {
                                // The expected strings contain tags, so this passes only if the
                                // highlighter has already updated TestText when this handler reads
                                // it.
                                actualFormattedText.Add(TestText.GetTextMeshText(true));
                            };

                            // The sequence's audios are registered as they get their handler.
                            AudiosToBeCleanedUp.Add(audio);
                        }

                        // Adds the final snapshot when the sequence stops; this matches the ninth,
                        // plain entry in the expected list.
                        testAudioSequence.Stopped += (s, e) =>
                        {
                            // The ninth expected string has no tag, so when Stopped fires the
                            // highlighter must already have cleared its highlight.
                            actualFormattedText.Add(TestText.GetTextMeshText(true));
                        };

                        // Registered last, after all handlers are attached.
                        SpritesToBeCleanedUp.Add(TestText);
                    },
                    () => { StateManager.WaitFor(AudioManager.Play(testAudioSequence)); },
                },
                () =>
                {
                    // Nine snapshots are expected: eight cues and one stop.
                    if (actualFormattedText.Count != expectedFormattedText.Count)
                        throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - actual number of cue points doesn't match expected. Expected Count {0}. Actual Count {1}", expectedFormattedText.Count, actualFormattedText.Count));

                    for (int i = 0; i < actualFormattedText.Count; i++)
                    {
                        if (actualFormattedText[i] != expectedFormattedText[i])
                            throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - Formatted texts after highlighting doesn't match on cue {0}. Expected \"{1}\". Actual \"{2}\".", i, expectedFormattedText[i], actualFormattedText[i]));
                    }
                }));

            // The automatic highlighter again, with the audio order swapped.
            Tests.Add(new FrameworkTestRecord("IAudio Sequence automatic sync highlight text", "Does the text sync highlight with the audio?",
                new List<Action>
                {
                    () =>
                    {
                        // The sentence order matches the swapped audio order.
                        TestText = InitializeText("We're moving today. Dragon is ready for adventure.");
                        TestText.Location = new Point(200, 300);

                        SpritesToBeCleanedUp.Add(TestText);

                        expectedFormattedText.Clear();
                        actualFormattedText.Clear();

                        List<string> expected = new List<string>();

                        // "We're" comes first because the apostrophe audio starts the sequence.
                        expected.Add(string.Format("<color={0}>We're</color> moving today. Dragon is ready for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're <color={0}>moving</color> today. Dragon is ready for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving <color={0}>today</color>. Dragon is ready for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving today. <color={0}>Dragon</color> is ready for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving today. Dragon <color={0}>is</color> ready for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving today. Dragon is <color={0}>ready</color> for adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving today. Dragon is ready <color={0}>for</color> adventure.", TestText.GetHighlightColor().ToHexColor()));
                        expected.Add(string.Format("We're moving today. Dragon is ready for <color={0}>adventure</color>.", TestText.GetHighlightColor().ToHexColor()));
                        // Expected from the Stopped handler once all eight cues have fired.
                        expected.Add("We're moving today. Dragon is ready for adventure.");

                        // Swapped into the captured variable the verification reads.
                        expectedFormattedText = expected;

                        // The apostrophe audio is first, as in the manual reversed test.
                        TestAudio = InitializeAudio("CueTestWithApostrophe");
                        testAudio2 = InitializeAudio("CueTest");

                        // Same order as above, so the three apostrophe cues come before the five
                        // CueTest cues.
                        testAudioSequence = InitializeAudioSequence(new[] { TestAudio, testAudio2 });

                        // The same automatic check with the reversed audio order. A third
                        // argument, false, is passed to the factory here.
                        _audioSyncHighlighterFactory.Create(testAudioSequence, TestText, false);

                        // Records only. Any highlighting comes from the highlighter created above.
                        TestAudio.CuePointReached += (s, e) =>
                        {
                            actualFormattedText.Add(TestText.GetTextMeshText(true));
                        };

                        testAudio2.CuePointReached += (s, e) =>
                        {
                            actualFormattedText.Add(TestText.GetTextMeshText(true));
                        };

                        // Adds the ninth snapshot when the sequence stops.
                        testAudioSequence.Stopped += (s, e) =>
                        {
                            actualFormattedText.Add(TestText.GetTextMeshText(true));
                        };

                        // Both audios are registered for cleanup.
                        AudiosToBeCleanedUp.Add(TestAudio);
                        AudiosToBeCleanedUp.Add(testAudio2);
                    },
                    () => { StateManager.WaitFor(AudioManager.Play(testAudioSequence)); },
                },
                () =>
                {
                    // The same nine-entry check as the forward automatic test.
                    if (actualFormattedText.Count != expectedFormattedText.Count)
                        throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - actual number of cue points doesn't match expected. Expected Count {0}. Actual Count {1}", expectedFormattedText.Count, actualFormattedText.Count));

                    for (int i = 0; i < actualFormattedText.Count; i++)
                    {
                        if (actualFormattedText[i] != expectedFormattedText[i])
                            throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - Formatted texts after highlighting doesn't match on cue {0}. Expected \"{1}\". Actual \"{2}\".", i, expectedFormattedText[i], actualFormattedText[i]));
                    }
                }));
            #endregion

            // All six tests run, starting from the first.
            StartTest = 0;
        }

        /// <summary>
        /// Builds three automated stress tests that drive sixteen sprites at once: animations
        /// checked by frames played, and rectangles checked by end position after a move or a
        /// bounce.
        /// </summary>
        private void SetUpSpriteStressTestRecords()
        {
            // One frame list per animation, filled in step with _listTestAnimation so index i of
            // both refers to the same sprite.
            List<List<int>> animationFramesPlayed = new List<List<int>>();
            // Sixteen sprites per test: indices 0 to 7 form the top row and 8 to 15 the bottom
            // row.
            const int TotalTestSprites = 16;

            // Plays sixteen copies of one animation together and checks that each was sampled on
            // enough frames.
            Tests.Add(new FrameworkTestRecord("Multiple Animation Sprites playing at the same time", "Are there multiple animations playing at the top and bottom of the screen at the same time?",
                new List<Action>
                {
                    () =>
                    {
                        // One frame list is created per animation so that index i in
                        // animationFramesPlayed matches _listTestAnimation[i].
                        for (int i = 0; i < TotalTestSprites/2; i++)
                        {
                            // Top-row animations, indices 0 to 7, all from the same asset.
                            _listTestAnimation.Add(InitializeAnimation("Animation"));
                            // Registered right after creation so cleanup disposes all sixteen.
                            SpritesToBeCleanedUp.Add(_listTestAnimation[i]);
                            animationFramesPlayed.Add(new List<int>());
                        }

                        for (int i = TotalTestSprites/2; i < TotalTestSprites; i++)
                        {
                            // Bottom-row animations, indices 8 to 15, continuing the same list.
                            _listTestAnimation.Add(InitializeAnimation("Animation"));
                            SpritesToBeCleanedUp.Add(_listTestAnimation[i]);
                            animationFramesPlayed.Add(new List<int>());
                        }
                    },
                    () =>
                    {
                        // The bound is animationFramesPlayed.Count, which is 16 after the first
                        // step, so every animation is sized and placed.
                        for (int i = 0; i < animationFramesPlayed.Count; i++)
                        {
                            // All sixteen get the same 100 × 200 size before being placed.
                            _listTestAnimation[i].Resize(100, 200);
                            if (i < TotalTestSprites/2)
                            {
                                // Top row: x = i × 100 (TEST_STATE is 100), y 100. For example,
                                // index 3 sits at (300, 100).
                                _listTestAnimation[i].Location = new Point(i * TEST_STATE, 100);
                            }
                            else
                            {
                                // Bottom row, shifted 50 px right: index 10 gives (2 × 100 + 50,
                                // 400) = (250, 400).
                                _listTestAnimation[i].Location = new Point((i - TotalTestSprites/2)*TEST_STATE + 50, 400);
                            }
                        }
                    },
                    () =>
                    {
                        // All sixteen are started within one interaction so they play side by
                        // side.
                        for (int i = 0; i < animationFramesPlayed.Count; i++)
                            _listTestAnimation[i].Play();
                    },
                    () =>
                    {
                        // Only the last animation's frame drives sampling. While it is short of
                        // its final frame, the current frame of every animation is recorded each
                        // time the last one shows a frame not yet seen, and the interaction
                        // repeats.
                        if (_listTestAnimation[(animationFramesPlayed.Count - 1)].CurrentFrame < _listTestAnimation[(animationFramesPlayed.Count - 1)].TotalFrames -1)
                        {
                            // For example, if the last animation shows frame 5 on three
                            // interactions in a row, only the first of them adds a sample to each
                            // list.
                            if (!animationFramesPlayed[(animationFramesPlayed.Count - 1)].Contains(_listTestAnimation[(animationFramesPlayed.Count - 1)].CurrentFrame))
                            {
                                // A sample of every animation is taken at the same moment, so all
                                // lists grow together.
                                for (int i = 0; i < animationFramesPlayed.Count; i++)
                                    animationFramesPlayed[i].Add(_listTestAnimation[i].CurrentFrame);
                            }
                            // Repeats this step until the last animation reaches its final frame.
                            StateManager.RepeatInteraction();
                        }
                        else
                        {
                            // Once the last animation reaches its final frame, one closing sample
                            // of every animation is taken and the step ends.
                            for (int i = 0; i < animationFramesPlayed.Count; i++)
                                animationFramesPlayed[i].Add(_listTestAnimation[i].CurrentFrame);
                        }
                    }
                },
                () =>
                {
                    
                    // All lists have the same count because they grow together. The check differs
                    // per animation only through each one's TotalFrames.
                    for (int i = 0; i < animationFramesPlayed.Count; i++)
                    {
                        // Each animation passes with at least 85% of its total frames sampled. For
                        // example, 40 total frames needs 34 samples.
                        if (animationFramesPlayed[i].Count < _listTestAnimation[i].TotalFrames * 0.85)
                            throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IAnimation[" + i + "] - Frames played (" + animationFramesPlayed[i].Count + ") did NOT match the total count (" + _listTestAnimation[i].TotalFrames + ")!");
                    }
                }));

            // Moves eight rectangles down and eight up at the same time, then checks where they
            // ended.
            Tests.Add(new FrameworkTestRecord("Multiple Rectangle ISprite Move test", "Do multiple squares at the top move to the bottom, and do multiple squares at the bottom move to the top at the same time?",
                new List<Action>
                {
                    () =>
                    {
                        for (int i = 0; i < TotalTestSprites/2; i++)
                        {
                            // listRectSprite is a field created empty, so this first rectangle
                            // test fills indices 0 to 15 in order and the index lookups match.
                            listRectSprite.Add(Factory.RectangleFactory.Create());
                            // Every rectangle is 50 × 50.
                            listRectSprite[i].Width = 50;
                            listRectSprite[i].Height = 50;
                            // Colours are computed from the index, so neighbouring squares are
                            // easy to tell apart.
                            listRectSprite[i].SetColor(new Color(i * 30, i * (TotalTestSprites / 2), 255));
                            // Registered so the next test's cleanup disposes them.
                            SpritesToBeCleanedUp.Add(listRectSprite[i]);
                            // Top row at x = i × 100. For example, index 7 is at (700, 100).
                            listRectSprite[i].Location = new Point(i * TEST_STATE, 100);
                        }

                        for (int i = TotalTestSprites/2; i < TotalTestSprites; i++)
                        {
                            // Appends indices 8 to 15 after the top row.
                            listRectSprite.Add(Factory.RectangleFactory.Create());
                            listRectSprite[i].Width = 50;
                            listRectSprite[i].Height = 50;
                            // Bottom-row colours grow with the index. For example, index 8 gives
                            // (40, 120, 160).
                            listRectSprite[i].SetColor(new Color(i * 5, i * 15, i * 20));
                            SpritesToBeCleanedUp.Add(listRectSprite[i]);
                            // For example, index 15 is placed at ((15 − 8) × 100 + 50, 400) =
                            // (750, 400).
                            listRectSprite[i].Location = new Point((i - TotalTestSprites/2) * TEST_STATE + 50, 400);
                        }
                    },
                    () =>
                    {
                        // Moves start within one step, so all sixteen run at the same time.
                        for (int i = 0; i < TotalTestSprites/2; i++)
                        {
                            // Each square moves vertically only, keeping its X. The move takes
                            // 1000 ms, and the 2000 ms wait below leaves time for every move to
                            // finish before verification.
                            listRectSprite[i].MoveTo(new Point(listRectSprite[i].Location.X, 400), 1000);
                        }

                        for (int i = TotalTestSprites/2; i < TotalTestSprites; i++)
                        {

                            // The bottom row moves up to y 100, keeping each X.
                            listRectSprite[i].MoveTo(new Point(listRectSprite[i].Location.X, 100), 1000);
                        }
                        // The 2000 ms delay is what holds verification back until the moves are
                        // done.
                        StateManager.WaitFor(Delay(2000));
                    }
                },
                () =>
                {
                    // Top row first: each should now be at y 400.
                    for (int i = 0; i < TotalTestSprites/2; i++)
                    {
                        // The expected point is built from the square's current X, so only Y is
                        // actually compared: 400 for the top row, 100 for the bottom row.
                        Point movementPoint = new Point(listRectSprite[i].Location.X, 400);
                        // Point comparison covers both coordinates, but X comes from the square
                        // itself, so only a wrong Y can fail.
                        if (listRectSprite[i].Location != movementPoint)
                            throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - ISprite Location is NOT at " + movementPoint + " after being moved!");
                    }

                    for (int i = TotalTestSprites/2; i < TotalTestSprites; i++)
                    {

                        // Bottom row: expected at y 100.
                        Point movementPoint = new Point(listRectSprite[i].Location.X, 100);
                        if (listRectSprite[i].Location != movementPoint)
                            throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - ISprite Location is NOT at " + movementPoint + " after being moved!");
                    }
                }
                ));

            // Same layout as the move test, using BounceTo with longer timings, and checked the
            // same way.
            Tests.Add(new FrameworkTestRecord("Multiple Rectangle ISprite Bounce test", "Do multiple squares at the top bounce to the bottom, and do multiple squares at the bottom bounce to the top at the same time?",
                new List<Action>
                {
                    () =>
                    {
                        // The move test left 16 rectangles in the list. Clearing it makes the new
                        // ones take indices 0 to 15 again; the old ones are disposed through
                        // SpritesToBeCleanedUp.
                        listRectSprite.Clear();
                        // Refilled from index 0 after the clear, so the verification's indices
                        // match the new rectangles.
                        for (int i = 0; i < TotalTestSprites/2; i++)
                        {
                            listRectSprite.Add(Factory.RectangleFactory.Create());
                            listRectSprite[i].Width = 50;
                            listRectSprite[i].Height = 50;
                            // Top-row colours here use i × 5 for green, a different set of shades
                            // from the move test.
                            listRectSprite[i].SetColor(new Color(i * 30, i * 5, 255));
                            SpritesToBeCleanedUp.Add(listRectSprite[i]);
                            // Same top-row placement as the move test.
                            listRectSprite[i].Location = new Point(i * TEST_STATE, 100);
                        }

                        for (int i = TotalTestSprites/2; i < TotalTestSprites; i++)
                        {
                            listRectSprite.Add(Factory.RectangleFactory.Create());
                            listRectSprite[i].Width = 50;
                            listRectSprite[i].Height = 50;
                            listRectSprite[i].SetColor(new Color(i * 5, i * 15, i * 20));
                            SpritesToBeCleanedUp.Add(listRectSprite[i]);
                            listRectSprite[i].Location = new Point((i - TotalTestSprites/2) * TEST_STATE + 50, 400);
                        }
                    },
                    () =>
                    {
                        for (int i = 0; i < TotalTestSprites/2; i++)
                        {
                            // Bounces take 2000 ms; the 3000 ms wait below lets them settle before
                            // verification.
                            listRectSprite[i].BounceTo(new Point(listRectSprite[i].Location.X, 400), 2000);
                        }

                        for (int i = TotalTestSprites/2; i < TotalTestSprites; i++)
                        {
                            // The bottom row bounces up to y 100.
                            listRectSprite[i].BounceTo(new Point(listRectSprite[i].Location.X, 100), 2000);
                        }
                        // 3000 ms covers the 2000 ms bounce before verification reads the
                        // positions.
                        StateManager.WaitFor(Delay(3000));
                    }
                },
                () =>
                {
                    // Same position checks as the move test: y 400 for the top row, y 100 for the
                    // bottom row.
                    for (int i = 0; i < TotalTestSprites/2; i++)
                    {
                        Point movementPoint = new Point(listRectSprite[i].Location.X, 400);
                        if (listRectSprite[i].Location != movementPoint)
                            throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - ISprite Location is NOT at " + movementPoint + " after being moved!");
                    }

                    for (int i = TotalTestSprites/2; i < TotalTestSprites; i++)
                    {

                        // X again comes from the sprite, so only Y decides the result.
                        Point movementPoint = new Point(listRectSprite[i].Location.X, 100);
                        if (listRectSprite[i].Location != movementPoint)
                            throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - ISprite Location is NOT at " + movementPoint + " after being moved!");
                    }
                }
                ));

            // All three stress tests run, from the first.
            StartTest = 0;
        }

        /// <summary>
        /// Builds one record with no verification action. Its steps play an audio and then replay
        /// an animation.
        /// </summary>
        private void SetUpMagicWordTest()
        {
            // There is no verification action, so this is a manual record. Its first step disables
            // the buttons that the appended response step would re-enable.
            Tests.Add(new FrameworkTestRecord("Did you say the magic word?", "You didn't say the magic word", new List<Action>
            {
                () =>
                {
                    // Disables both buttons for the scripted steps.
                    PassButton.Disable();
                    FailButton.Disable();
                    // Loaded here and played in the next step. It is not added to
                    // AudiosToBeCleanedUp.
                    TestAudio = InitializeAudio("HoldOn");
                    // The animation is created with the audio but not shown or played until step
                    // 2.
                    TestAnimation = InitializeAnimation("theKing");
                    // Only the animation is registered for disposal.
                    SpritesToBeCleanedUp.Add(TestAnimation);
                },
                () =>   //play the audio and see if they respond
                {
                    // Waits for the audio to finish before moving on to the animation step.
                    StateManager.WaitFor(AudioManager.Play(TestAudio));
                },
                () =>   //play the animation
                {
                    // Placed just before it is played, at the start of the step that step 3 jumps
                    // back to.
                    TestAnimation.Location = new Point(100,100);
                    // The step waits on the play's event before the jump step runs.
                    StateManager.WaitFor(TestAnimation.Play(true));
                },
                () =>
                {
                    // Jumps back to interaction 2, so the animation replays again and again and
                    // the actions after this one are not reached from here.
                    StateManager.GoToInteraction(2);
                }
            }, null, null));
        }

        /// <summary>
        /// Builds twenty-five automated sprite tests in a fixed order. Text and graphic checks come
        /// first, then parent–child moves, resizes and fades, then animation playback. Later tests
        /// read values set by earlier ones, such as the elapsed time of a normal-speed play.
        /// </summary>
        private void SetUpSpriteTestRecords()
        {
            // State shared across the closures of this set. The speed test uses
            // animationElapsedTime, which is set by the "Animation Plays" verification, so that
            // test must run earlier in the same set.
            List<Point> rectPoints = new List<Point>();
            // Frames seen during the forward and reverse animation tests. The reverse test clears
            // it before use.
            List<int> animationFramesPlayed = new List<int>();
            // Set by each timed step just before the action it times, and read by sampling loops
            // and the speed test.
            System.DateTime start = new DateTime();
            // Zero until the "Animation Plays" verification sets it. At zero the speed test's
            // window would be -1000 to 1000 ms.
            TimeSpan animationElapsedTime = new TimeSpan();
            // Elapsed time of the slowed play, compared with the window built from
            // animationElapsedTime.
            TimeSpan animationAlteredElapsedTime = new TimeSpan();
            // Speed ratio 0.5 means the animation should take about twice as long.
            const double animationTestSpeed = 0.5;

            // Counts how many times the forward or reverse play loop saw the end frame. After 10
            // it leaves the loop and resets the counter for the next test.
            int MovingOn = 0;
            // Set just before a gradual resize starts and used as the lower bound at the halfway
            // check.
            double originalIGraphicHeight = 0;
            double originalIGraphicWidth = 0;
            #region *** IGraphic Tests ***
            // With an empty action list, only the appended response step runs, and then this
            // verification checks the background as State1 placed it.
            Tests.Add(new FrameworkTestRecord("Background IGraphic displays correctly", "Do you see an 8x6 square gridded background?",
                                                      new List<Action>(),()=>
                                                      {
                                                          // The location comes from State1. Width 800 and
                                                          // height 600 come from the graphic itself, since
                                                          // State1 sets neither.
                                                          if (Background.Location != new Point(0,0))
                                                              throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Background Location not correct to start with!");

                                                          // 800 × 600 matches the 8 × 6 grid of 100 px squares
                                                          // the instruction describes.
                                                          if(Background.Width != 800)
                                                              throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Background Width not correct to start with!");

                                                          if (Background.Height != 600)
                                                              throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Background Height not correct to start with!");
                                                      }, null));
            Tests.Add(new FrameworkTestRecord("Instruction displays correctly", "Do you see this text, starting at the upper left of the second square on the first row?",
                                                    new List<Action>(), () =>
                                                    {
                                                        // Relies on InterstateCleanup having reset the
                                                        // instruction to black before this test.
                                                        if (Instruction.Location != new Point(100,0))
                                                            throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Instruction IText Location not correct to start with!");

                                                        // Each channel is read through a separate GetColor
                                                        // call.
                                                        if(Instruction.GetColor().R != 0 || Instruction.GetColor().G != 0 || Instruction.GetColor().B != 0)
                                                            throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Instruction IText Color not correct to start with!");
                                                    }, null));
            // The step turns the text red, and InterstateCleanup turns it back to black
            // afterwards.
            Tests.Add(new FrameworkTestRecord("Instruction changes color", "Did this instruction change color to be red?",
                                                        new List<Action>
                                                        {
                                                            () => { Instruction.SetColor(255,0,0,255); },
                                                        }, () => 
            {
                // Red must be 255 with green and blue at 0. Alpha is not checked.
                if (Instruction.GetColor().R != 255 || Instruction.GetColor().G != 0 || Instruction.GetColor().B != 0)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IText Color not correct after change!");
            }, null));
            // The only step sets size 36, and InterstateCleanup restores 24 afterwards.
            Tests.Add(new FrameworkTestRecord("Instruction changes font size", "Did this instruction change font size to be larger?",
                                                        new List<Action>
                                                        {
                                                            ()=>{Instruction.FontSize = 36;}
                                                        }, () =>
            {
                // Reads back the property that was just set.
                if (Instruction.FontSize != 36)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Font size not correct after change!");
            }, null));
            // The step narrows the text to 300, three 100 px squares.
            Tests.Add(new FrameworkTestRecord("Instruction changes width and wraps", "Did the width of this text change to only 3 boxes and the text wraps?",
                                                        new List<Action>
                                                        {
                                                            ()=> {Instruction.Width = 300;}
                                                        },()=>
            {
                // Width is checked first, then wrapping.
                if (Instruction.Width != 300)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Textbox Width not correct after change!");

                // Wrapping at width 300 is detected as a line break in the rendered text.
                if (!Instruction.GetTextMeshText().Contains("\n"))
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Textbox Width not correct after change!");
            }, null));
            // Places a graphic at (300, 300), which the instruction calls square 4,4.
            Tests.Add(new FrameworkTestRecord("Graphic placement test", "Do you see a green robot arm Graphic in square 4,4",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                // A new graphic for this test, registered for
                                                                // disposal in the same step.
                                                                TestIGraphic = InitializeGraphic("Graphic");
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                // Placed one interaction after creation, the same
                                                                // create-then-place pattern State1 uses.
                                                                TestIGraphic.Location = new Point(300,300);
                                                            }
                                                        }, () =>
            {
                // Checks the position set in the last step.
                if (TestIGraphic.Location != new Point(300,300))
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IGraphic Location not correct to start with!");
            }, null));
            // Same title and placement as the previous test, but the verification checks only the
            // horizontal flip.
            Tests.Add(new FrameworkTestRecord("Graphic placement test", "Do you see a green robot arm Graphic in square 4,4",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                TestIGraphic = InitializeGraphic("Graphic");
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                // Flipped before being placed.
                                                                TestIGraphic.FlipHorizontally();
                                                                TestIGraphic.Location = new Point(300,300);
                                                                // The 750 ms delay keeps the flipped graphic on
                                                                // screen before verification.
                                                                StateManager.WaitFor(Delay(750));
                                                            }
                                                        }, () =>
            {
                // Reads the flip flag rather than any rendered output.
                if (!TestIGraphic.IsFlippedHorizontally)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IGraphic was not flipped!");
            }, null));
            // Moves the graphic from (400, 400) to (100, 100), checks midway and end points, then
            // moves it back and classifies the sampled path.
            Tests.Add(new FrameworkTestRecord("Graphic movement test", "Does the Graphic move from 4,4, to 2,2 and then back?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                // A new graphic, registered for disposal.
                                                                TestIGraphic = InitializeGraphic("Graphic");
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () => {TestIGraphic.Location = new Point(400,400);},
                                                            () =>
                                                            {
                                                                // The move runs for 2000 ms and is checked at the
                                                                // halfway point in the next step.
                                                                TestIGraphic.MoveTo(new Point(100, 100), 2000);
                                                                // Halfway through the 2000 ms move, the check below
                                                                // expects the graphic at neither end point.
                                                                StateManager.WaitFor(Delay(1000));
                                                            },
                                                            () => //verify interim location/movement - 1 second elapsed, should be anywhere between 400,400 and 100,100 travel times rarely exact
                                                            {
                                                                if (TestIGraphic.Location == new Point(400,400) || TestIGraphic.Location == new Point(100, 100))
                                                                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IGraphic Location is NOT moving at all or moved to quickly!");

                                                                // Another 1000 ms brings the total to the full 2000
                                                                // ms, so the next step expects the end point (100,
                                                                // 100).
                                                                StateManager.WaitFor(Delay(1000));
                                                            },
                                                            new Action(() => //verify first movement captured location
                                                            {
                                                                // Runs one interaction after the second 1000 ms
                                                                // wait, so the 2000 ms move should be complete.
                                                                if (TestIGraphic.Location != new Point(100, 100))
                                                                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IGraphic Location is NOT at (100,100)!");
                                                            }),
                                                            new Action(() => //move it back
                                                            {
                                                                // start is set right before the return move, so the
                                                                // sampling window below is measured from the move's
                                                                // start.
                                                                start = System.DateTime.Now;
                                                                TestIGraphic.MoveTo(new Point(400, 400), 2000);
                                                            }),
                                                            new Action(() => //Collect the sample point for each frame of the movement
                                                            {
                                                                // Samples the location every interaction for 2200
                                                                // ms, 200 ms beyond the 2000 ms move, so the end of
                                                                // the path is included. After that the step stops
                                                                // repeating and the next step classifies the path.
                                                                if ((System.DateTime.Now - start).TotalMilliseconds < 2200)
                                                                {
                                                                    // One location is added per interaction until 2200
                                                                    // ms have passed.
                                                                    rectPoints.Add(TestIGraphic.Location);
                                                                    StateManager.RepeatInteraction();
                                                                }
                                                            }),
                                                            new Action(() => //Process the captured points to populate the movement type property
                                                            {
                                                                // VerifyMovement classifies the sampled path by
                                                                // name. The points are cleared so later movement
                                                                // tests start with an empty list.
                                                                string movementType = Verify.VerifyMovement(rectPoints);
                                                                rectPoints.Clear();
                                                                // VerifyMovement returns a movement name, and only
                                                                // "move" passes here.
                                                                if (movementType != "move")
                                                                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - TestIGraphic MoveType was not \'move\' - MoveType was: (" + movementType + ")");
                                                            })
                                                        }, () =>
            {
                // The return move ends at (400, 400), where the graphic began.
                if (TestIGraphic.Location != new Point(400, 400))
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IGraphic Location is NOT at (400,400)!");
            }, null));
#endregion
#region ***Adding IGraphic to ISprite***
            // A blue 100 × 100 rectangle at (200, 200) with the graphic at (50, 50) inside it.
            Tests.Add(new FrameworkTestRecord("Parent Sprite Placement", "Do you see a blue square at 3,3 with the green arm Graphic offset by half a square?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                // A fresh rectangle is set up, like in each
                                                                // parent–child test that follows.
                                                                RectSprite = Factory.RectangleFactory.Create();
                                                                RectSprite.Width = 100;
                                                                RectSprite.Height = 100;
                                                                RectSprite.SetColor(new Color(0, 0, 255));
                                                                // The graphic is created as a child of the
                                                                // rectangle, so its (50, 50) location is relative to
                                                                // the parent and stays fixed while the parent moves.
                                                                TestIGraphic = InitializeGraphic("Graphic", RectSprite);
                                                                // Parent and child are both registered, so cleanup
                                                                // disposes both.
                                                                SpritesToBeCleanedUp.Add(RectSprite);
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                // The parent is placed at (200, 200) and the child
                                                                // at (50, 50) within it in the same step.
                                                                RectSprite.Location = new Point(200, 200);
                                                                TestIGraphic.Location = new Point(50,50);
                                                            }
                                                        }, () =>
            {
                // Blue must read back as (0, 0, 255).
                if (RectSprite.GetColor().R != 0 || RectSprite.GetColor().G != 0 || RectSprite.GetColor().B != 255)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - RectSprite Color not correct to start with!");
                
                // The parent's position is compared in its own terms.
                if (RectSprite.Location != new Point(200,200))
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - RectSprite Location is NOT at (200,200) to start with!");
                
                if (TestIGraphic.Location != new Point(50,50))
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IGraphic Location is NOT at (50,50) to start with!");
            }, null));
            // Moves only the parent and checks that the child keeps its relative (50, 50) halfway
            // and at the end.
            Tests.Add(new FrameworkTestRecord("Parent Sprite Movement", "Do the blue square and arm Graphic move together to 2,2?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                // The same parent–child setup as the placement test.
                                                                RectSprite = Factory.RectangleFactory.Create();
                                                                RectSprite.Width = 100;
                                                                RectSprite.Height = 100;
                                                                RectSprite.SetColor(new Color(0, 0, 255));
                                                                TestIGraphic = InitializeGraphic("Graphic", RectSprite);
                                                                SpritesToBeCleanedUp.Add(RectSprite);
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                RectSprite.Location = new Point(200, 200);
                                                                TestIGraphic.Location = new Point(50,50);
                                                            },
                                                            () =>
                                                            {
                                                                // Only the parent is moved. The child is expected to
                                                                // follow without being moved itself.
                                                                RectSprite.MoveTo(new Point(100, 100), 2000);
                                                                StateManager.WaitFor(Delay(1000));
                                                            },
                                                            () => //Verify moving between the two locations
                                                            {
                                                                // At 1000 ms into the 2000 ms move, the parent must
                                                                // be between its start and end points, while the
                                                                // child's relative location stays (50, 50).
                                                                if (RectSprite.Location == new Point(200, 200) || RectSprite.Location == new Point(100, 100))
                                                                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - ISprite Location is NOT somewhere between (200,200) and (100,100)!");

                                                                if (TestIGraphic.Location != new Point(50, 50))
                                                                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Child IGraphic Location is NOT moving with it's parent!");
                                                            },
                                                            () => {StateManager.WaitFor(Delay(1000));}
                                                        }, () =>
            {
                // Checked after the second 1000 ms wait, when the 2000 ms move should be over.
                if (RectSprite.Location != new Point(100, 100))
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - ISprite Location is NOT (100,100) after being moved!");

                if (TestIGraphic.Location != new Point(50, 50))
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Child IGraphic Location did NOT move with it's parent!");
            }, null));
            // Moves only the child and checks that the parent stays put.
            Tests.Add(new FrameworkTestRecord("Child Sprite Movement", "Does the arm Graphic move independent of the blue square to 6,4?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                // The same parent–child setup again.
                                                                RectSprite = Factory.RectangleFactory.Create();
                                                                RectSprite.Width = 100;
                                                                RectSprite.Height = 100;
                                                                RectSprite.SetColor(new Color(0, 0, 255));
                                                                TestIGraphic = InitializeGraphic("Graphic", RectSprite);
                                                                SpritesToBeCleanedUp.Add(RectSprite);
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                RectSprite.Location = new Point(200, 200);
                                                                TestIGraphic.Location = new Point(50, 50);
                                                            },
                                                            () =>
                                                            {
                                                                // Relative to the parent at (200, 200), the target
                                                                // (300, 100) is (500, 300) on screen, the square the
                                                                // instruction calls 6,4.
                                                                TestIGraphic.MoveTo(new Point(300, 100), 2000);
                                                                StateManager.WaitFor(Delay(1000));
                                                            },
                                                            () => //Verify moving between the two locations
                                                            {
                                                                // Moving the child alone must leave the parent at
                                                                // (200, 200).
                                                                if (TestIGraphic.Location == new Point(50, 50) || TestIGraphic.Location == new Point(300, 100))
                                                                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Child IGraphic is NOT moving away from it's Parent IGraphic!");

                                                                // The parent must still be at its starting point
                                                                // while the child moves.
                                                                if (RectSprite.Location != new Point(200, 200))
                                                                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Parent ISprite is NOT staying in it's original location when it's child IGraphic move is invoked!");

                                                                StateManager.WaitFor(Delay(1000));
                                                            }
                                                        }, () =>
            {
                // The child's final location is checked in parent-relative terms.
                if (TestIGraphic.Location != new Point(300, 100))
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Child IGraphic did NOT move to it's specified location!");

                if (RectSprite.Location != new Point(200,200))
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Parent ISprite did NOT stay in it's original location when it's child IGraphic move was invoked!");
            }, null));
            // Bounces the parent and classifies its sampled path, which must come out as "bounce".
            Tests.Add(new FrameworkTestRecord("Parent Sprite Bounce", "Do the blue square and arm Graphic do a bounce move together to 2,2?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                RectSprite = Factory.RectangleFactory.Create();
                                                                RectSprite.Width = 100;
                                                                RectSprite.Height = 100;
                                                                RectSprite.SetColor(new Color(0, 0, 255));
                                                                TestIGraphic = InitializeGraphic("Graphic", RectSprite);
                                                                SpritesToBeCleanedUp.Add(RectSprite);
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                // Starts at (100, 100) here, not (200, 200).
                                                                RectSprite.Location = new Point(100, 100);
                                                                TestIGraphic.Location = new Point(50, 50);
                                                            },
                                                            () =>
                                                            {
                                                                start = System.DateTime.Now;
                                                                // A 3000 ms bounce to (300, 300). The next step
                                                                // samples it.
                                                                RectSprite.BounceTo(new Point(300, 300), 3000);
                                                            },
                                                            () =>
                                                            {
                                                                // Samples for 3300 ms, 300 ms beyond the 3000 ms
                                                                // bounce, so the full path is captured before
                                                                // classification.
                                                                if ((System.DateTime.Now - start).TotalMilliseconds < 3300)
                                                                {
                                                                    rectPoints.Add(RectSprite.Location);
                                                                    StateManager.RepeatInteraction();
                                                                }
                                                            }
                                                        }, () =>
            {
                // rectPoints is cleared straight after classifying, so the slide test samples into
                // an empty list.
                string movementType = Verify.VerifyMovement(rectPoints);
                rectPoints.Clear();
                if (movementType != "bounce")
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - TestIGraphic MoveType was not \'bounce\' - MoveType was: (" + movementType + ")");
            }, null));
            // Slides the parent and requires the sampled path to classify as "slide".
            Tests.Add(new FrameworkTestRecord("Parent Sprite Slide", "Do the blue square and arm Graphic do a Slide move together to 3,3?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                RectSprite = Factory.RectangleFactory.Create();
                                                                RectSprite.Width = 100;
                                                                RectSprite.Height = 100;
                                                                RectSprite.SetColor(new Color(0, 0, 255));
                                                                TestIGraphic = InitializeGraphic("Graphic", RectSprite);
                                                                SpritesToBeCleanedUp.Add(RectSprite);
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                RectSprite.Location = new Point(100, 100);
                                                                TestIGraphic.Location = new Point(50, 50);
                                                            },
                                                            () =>
                                                            {
                                                                start = System.DateTime.Now;
                                                                // Same target and duration as the bounce, so only
                                                                // the movement type differs between the two tests.
                                                                RectSprite.SlideTo(new Point(300, 300), 3000);
                                                            },
                                                            () =>
                                                            {
                                                                // The same sampling window as the bounce test, here
                                                                // for SlideTo.
                                                                if ((System.DateTime.Now - start).TotalMilliseconds < 3300)
                                                                {
                                                                    rectPoints.Add(RectSprite.Location);
                                                                    StateManager.RepeatInteraction();
                                                                }
                                                            }
                                                        }, () =>
            {
                // Classified the same way as the bounce test, but expecting "slide".
                string movementType = Verify.VerifyMovement(rectPoints);
                rectPoints.Clear();
                if (movementType != "slide")
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - TestIGraphic MoveType was not \'slide\' - MoveType was: (" + movementType + ")");
            }, null));
            // Fades the parent and checks that both parent and child end at opacity 0.4.
            Tests.Add(new FrameworkTestRecord("Parent Sprite Fade", "Do the blue square and arm Graphic do a Fade together?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                RectSprite = Factory.RectangleFactory.Create();
                                                                RectSprite.Width = 100;
                                                                RectSprite.Height = 100;
                                                                RectSprite.SetColor(new Color(0, 0, 255));
                                                                TestIGraphic = InitializeGraphic("Graphic", RectSprite);
                                                                SpritesToBeCleanedUp.Add(RectSprite);
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                // Same start point as the bounce and slide tests.
                                                                RectSprite.Location = new Point(100,100);
                                                                TestIGraphic.Location = new Point(50, 50);
                                                            },
                                                            () =>
                                                            {
                                                                start = System.DateTime.Now;
                                                                // Fades the parent to 0.4 opacity over 3000 ms. The
                                                                // 3100 ms wait below covers the fade, and
                                                                // verification expects both parent and child at
                                                                // exactly 0.4 when cast to float.
                                                                RectSprite.FadeTo(3000, .4f);
                                                            },
                                                            () => {StateManager.WaitFor(Delay(3100));}
                                                            
                                                        }, () =>
            {
                // The child is checked first. It never had its own fade started, so it must take
                // the parent's opacity.
                if ((float)TestIGraphic.Opacity != .4f)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - TestIGraphic Opacity did NOT \'Fade\' to: (" + .4 + ") it is (" + (float)TestIGraphic.Opacity + ")");
                if ((float)RectSprite.Opacity != .4f)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - RectSprite Opacity did NOT \'Fade\' to: (" + .4 + ") it is (" + (float)RectSprite.Opacity + ")");
            }, null));
            // Resizes a blue rectangle from 100 to 200 at once after a 2000 ms pause.
            Tests.Add(new FrameworkTestRecord("Rectangle ISprite resize", "Did the blue rectangle change from 1x1 to 2x2 after 2 seconds?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                RectSprite = Factory.RectangleFactory.Create();
                                                                RectSprite.Width = 100;
                                                                RectSprite.Height = 100;
                                                                RectSprite.SetColor(new Color(0, 0, 255));
                                                                SpritesToBeCleanedUp.Add(RectSprite);
                                                            },
                                                            () =>
                                                            {
                                                                RectSprite.Location = new Point(200, 200);
                                                                // The 2000 ms wait keeps the original size visible
                                                                // before the instant resize.
                                                                StateManager.WaitFor(Delay(2000));
                                                            },
                                                            () => {RectSprite.Resize(200, 200);}
                                                        }, () =>
            {
                // The throw needs both Height and Width to differ from 200, so one matching
                // dimension passes.
                if (RectSprite.Height != 200 && RectSprite.Width != 200)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Rectanble ISprite did NOT resize to 200, 200!");
            }, null));
            // Resizes the rectangle gradually over 2000 ms and checks it midway and at the end.
            Tests.Add(new FrameworkTestRecord("Rectangle ISprite gradual resize", "Did the blue rectangle gradually change from 1x1 to 2x2 over 2 seconds?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                RectSprite = Factory.RectangleFactory.Create();
                                                                RectSprite.Width = 100;
                                                                RectSprite.Height = 100;
                                                                RectSprite.SetColor(new Color(0, 0, 255));
                                                                SpritesToBeCleanedUp.Add(RectSprite);
                                                            },
                                                            () =>
                                                            {
                                                                RectSprite.Location = new Point(200, 200);
                                                                // Both sides are resized to 200 over 2000 ms, and
                                                                // the state waits 1000 ms before the midway check.
                                                                RectSprite.ResizeTo(200, 200, 2000);
                                                                StateManager.WaitFor(Delay(1000));
                                                            },
                                                            () => //test for interstage value - resize values are too small to hit close tolerance
                                                            {
                                                                // Checked at 1000 ms into the 2000 ms resize. The
                                                                // test fails only when neither height nor width lies
                                                                // strictly between the start size and 200.
                                                                if (!((RectSprite.Height > 100) && RectSprite.Height < 200))
                                                                {
                                                                    if (!((RectSprite.Width > 100) && RectSprite.Width < 200))
                                                                    {
                                                                        throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Rectanble ISprite did NOT gradually resize!");
                                                                    }
                                                                }

                                                                // A second 1000 ms brings the total to the full
                                                                // resize time before verification.
                                                                StateManager.WaitFor(Delay(1000));
                                                            }
                                                        }, () =>
            {
                // The same end-size check as the instant resize test.
                if (RectSprite.Height != 200 && RectSprite.Width != 200)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Rectanble ISprite did NOT gradually resize!");
            }, null));
            // The same instant resize, on a graphic whose starting size comes from its asset.
            Tests.Add(new FrameworkTestRecord("Graphic Sprite resize", "Did the robot arm change from 1x1 to 2x2 after 2 seconds?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                TestIGraphic = InitializeGraphic("Graphic");
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                // Placed and then shown for 2000 ms before resizing.
                                                                TestIGraphic.Location = new Point(200, 200);
                                                                StateManager.WaitFor(Delay(2000));
                                                            },
                                                            () => {TestIGraphic.Resize(200, 200);}
                                                        }, () =>
            {
                // Same end-size rule as the rectangle resize tests.
                if (TestIGraphic.Height != 200 && TestIGraphic.Width != 200)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IGraphic ISprite did NOT resize to 200, 200!");
            }, null));
            // Gradual resize of a graphic, using the size captured at creation as the midway lower
            // bound.
            Tests.Add(new FrameworkTestRecord("Graphic Sprite gradual resize", "Did the robot arm gradually resize from 1x1 to 2x2 over 2 seconds?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                TestIGraphic = InitializeGraphic("Graphic");
                                                                // The graphic's starting size comes from its asset,
                                                                // so it is captured here to give the lower bound for
                                                                // the midway check.
                                                                originalIGraphicHeight = TestIGraphic.Height;
                                                                originalIGraphicWidth = TestIGraphic.Width;
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                TestIGraphic.Location = new Point(200, 200);
                                                                // A 2000 ms resize, with the state waiting 1000 ms
                                                                // before the midway check.
                                                                TestIGraphic.ResizeTo(200, 200, 2000);
                                                                StateManager.WaitFor(Delay(1000));
                                                            },
                                                            () => //test for interstage value - resize values are too small to hit close tolerance
                                                            {
                                                                // For example, a graphic created 150 tall passes
                                                                // this part at a midway height of 170, because 170
                                                                // is above 150 and below 200.
                                                                if (!((TestIGraphic.Height > originalIGraphicHeight) && TestIGraphic.Height < 200))
                                                                {
                                                                    if (!((TestIGraphic.Width > originalIGraphicWidth) && TestIGraphic.Width < 200))
                                                                    {
                                                                        throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IGraphic ISprite did NOT gradually resize!");
                                                                    }
                                                                }

                                                                StateManager.WaitFor(Delay(1000));
                                                            }
                                                        }, () =>
            {
                if (TestIGraphic.Height != 200 && TestIGraphic.Width != 200)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IGraphic ISprite did NOT gradually resize!");
            }, null));
            // Resizes the parent at once and expects both parent and child to read 200 afterwards.
            Tests.Add(new FrameworkTestRecord("Parent Sprite resize", "Do the blue square and robot arm both increase in size?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                RectSprite = Factory.RectangleFactory.Create();
                                                                RectSprite.Width = 100;
                                                                RectSprite.Height = 100;
                                                                RectSprite.SetColor(new Color(0, 0, 255));
                                                                // The child is created on the parent, so it is the
                                                                // one expected to change with it.
                                                                TestIGraphic = InitializeGraphic("Graphic", RectSprite);
                                                                SpritesToBeCleanedUp.Add(RectSprite);
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                RectSprite.Location = new Point(200, 200);
                                                                // The child's relative position is set before the
                                                                // resize.
                                                                TestIGraphic.Location = new Point(50,50);
                                                            },
                                                            () => {RectSprite.Resize(200, 200);}
                                                        }, () =>
            {
                // Parent size first, then child size, each with the both-dimensions-differ rule.
                if (RectSprite.Height != 200 && RectSprite.Width != 200)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Parent ISprite did NOT resize!");
                // The child is expected to read 200 even though only the parent was resized.
                if (TestIGraphic.Height != 200 && TestIGraphic.Width != 200)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Child IGraphic ISprite did NOT resize!");
            }, null));
            // Gradual version of the parent resize, checked midway for both parent and child.
            Tests.Add(new FrameworkTestRecord("Parent Sprite gradual resize", "Do the blue square and robot arm both gradually increase in size?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                RectSprite = Factory.RectangleFactory.Create();
                                                                RectSprite.Width = 100;
                                                                RectSprite.Height = 100;
                                                                RectSprite.SetColor(new Color(0, 0, 255));
                                                                TestIGraphic = InitializeGraphic("Graphic", RectSprite);
                                                                SpritesToBeCleanedUp.Add(RectSprite);
                                                                SpritesToBeCleanedUp.Add(TestIGraphic);
                                                            },
                                                            () =>
                                                            {
                                                                RectSprite.Location = new Point(200, 200);
                                                                TestIGraphic.Location = new Point(50,50);

                                                                // Captured after the child is placed, before the
                                                                // parent's gradual resize starts; it is the child's
                                                                // lower bound at the midway check.
                                                                originalIGraphicHeight = TestIGraphic.Height;
                                                                originalIGraphicWidth = TestIGraphic.Width;
                                                            },
                                                            () =>
                                                            {
                                                                // Only the parent is resized, over 2000 ms.
                                                                RectSprite.ResizeTo(200, 200, 2000);
                                                                StateManager.WaitFor(Delay(1000));
                                                            },
                                                            () => //test for interstage value - resize values are too small to hit close tolerance
                                                            {
                                                                // The parent's midway check uses its known start of
                                                                // 100.
                                                                if (!((RectSprite.Height > 100) && RectSprite.Height < 200))
                                                                {
                                                                    if (!((RectSprite.Width > 100) && RectSprite.Width < 200))
                                                                    {
                                                                        throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Parent ISprite did NOT gradually resize!");
                                                                    }
                                                                }
                                                                // The child's midway check uses the sizes captured
                                                                // in the previous step.
                                                                if (!((TestIGraphic.Height > originalIGraphicHeight) && TestIGraphic.Height < 200))
                                                                {
                                                                    if (!((TestIGraphic.Width > originalIGraphicWidth) && TestIGraphic.Width < 200))
                                                                    {
                                                                        throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Child IGraphic ISprite did NOT gradually resize!");
                                                                    }
                                                                }

                                                                // Waits out the rest of the 2000 ms resize before
                                                                // verification.
                                                                StateManager.WaitFor(Delay(1000));
                                                            }
                                                        }, () =>
            {
                // The same end checks as the instant parent resize test.
                if (RectSprite.Height != 200 && RectSprite.Width != 200)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Parent ISprite did NOT gradually resize!");
                if (TestIGraphic.Height != 200 && TestIGraphic.Width != 200)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Child IGraphic ISprite did NOT gradually resize!");
            }, null));
            #endregion
            #region *** IAnimation Tests ***
            // Plays the animation forward, records every distinct frame, and measures the time
            // that the speed test uses as its baseline.
            Tests.Add(new FrameworkTestRecord("Animation Plays", "Do you see a cartoon monster slide up, unroll and wave a tentacle?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                // A new animation, registered for disposal.
                                                                TestAnimation = InitializeAnimation("Animation");
                                                                SpritesToBeCleanedUp.Add(TestAnimation);
                                                            },
                                                            () =>
                                                            {
                                                                TestAnimation.Location = new Point(100,100);
                                                                // The start time feeds animationElapsedTime, the
                                                                // baseline for the speed ratio test.
                                                                start = System.DateTime.Now;
                                                                // Play is not waited on, so the next step can sample
                                                                // frames while it plays.
                                                                TestAnimation.Play();
                                                            },
                                                            () =>
                                                            {
                                                                // Checked first, so the step can leave after the
                                                                // tenth visit to the end frame.
                                                                if (MovingOn == 10)
                                                                {
                                                                    MovingOn = 0;
                                                                    // Resets the counter so the reverse test starts
                                                                    // counting from 0.
                                                                    StateManager.GoToNextInteraction();
                                                                }

                                                                // Each distinct frame is recorded while playing. At
                                                                // the last frame the loop keeps repeating, counting
                                                                // visits in MovingOn until it reaches 10.
                                                                if (TestAnimation.CurrentFrame < TestAnimation.TotalFrames - 1)
                                                                {
                                                                    // Contains keeps one entry per frame number, so a
                                                                    // frame held over several interactions is counted
                                                                    // once.
                                                                    if(!animationFramesPlayed.Contains(TestAnimation.CurrentFrame))
                                                                        animationFramesPlayed.Add(TestAnimation.CurrentFrame);
                                                                    StateManager.RepeatInteraction();
                                                                }
                                                                else
                                                                {
                                                                    if(!animationFramesPlayed.Contains(TestAnimation.CurrentFrame))
                                                                        animationFramesPlayed.Add(TestAnimation.CurrentFrame);
                                                                    // MovingOn counts interactions spent on the end
                                                                    // frame, while the frame itself is added only once.
                                                                    MovingOn++;
                                                                    StateManager.RepeatInteraction();
                                                                }
                                                            }
                                                        }, () =>
            {
                // Measured from play start to verification, so the baseline includes the 10
                // repeats spent at the end frame.
                animationElapsedTime = System.DateTime.Now.Subtract(start);

                // A frame count short of the total is only logged as a warning. The throw below
                // allows up to 4 dropped frames.
                if (animationFramesPlayed.Count != TestAnimation.TotalFrames)
                {
                    // Used only for the warning message below.
                    string framesString = "";
                    for (int i = 0; i < animationFramesPlayed.Count; i++)
                    {
                        framesString += animationFramesPlayed[i].ToString() + ",";
                    }

                    // Builds a comma list of the recorded frames for the warning. For example,
                    // frames 0, 1 and 2 give "0,1,2".
                    framesString = framesString.TrimEnd(new[]{','});
                    // Logged as a warning and does not fail the test.
                    _logger.Warning("**AUTOMATION TEST WARNING** - Frames played (" + framesString + ") did NOT match the total count expected (" + TestAnimation.TotalFrames + ")!");
                }

                //added -4 frames, visually they look really close, but throw off the math.
                if (animationFramesPlayed.Count < TestAnimation.TotalFrames - 4)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Frames played (" + animationFramesPlayed.Count + ") did NOT match the total count (" + TestAnimation.TotalFrames + ")!");

            }, null));
            // Plays the animation in reverse and checks that it ended on frame 0 with enough
            // frames seen.
            Tests.Add(new FrameworkTestRecord("Animation Plays reverse", "Does the previous animation play backwards (cartoon monster should end off screen after waving a tentacle then sliding down)?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                // A new animation rather than the forward test's
                                                                // one, which InterstateCleanup has already disposed.
                                                                TestAnimation = InitializeAnimation("Animation");
                                                                SpritesToBeCleanedUp.Add(TestAnimation);
                                                                // The frame list is shared with the forward test, so
                                                                // it is emptied before recording reverse play.
                                                                animationFramesPlayed.Clear();
                                                            },
                                                            () =>
                                                            {
                                                                TestAnimation.Location = new Point(100,100);
                                                                // Play(false) starts the reverse run. The next step
                                                                // samples it until frame 0.
                                                                TestAnimation.Play(false);
                                                            },
                                                            () =>
                                                            {
                                                                // The same exit rule as the forward test: leave
                                                                // after ten visits to the end frame.
                                                                if (MovingOn == 10)
                                                                {
                                                                    MovingOn = 0;
                                                                    // Resets the counter shared with the forward test.
                                                                    StateManager.GoToNextInteraction();
                                                                }

                                                                // Reverse play ends at frame 0. Frames are recorded
                                                                // until then, and then 10 visits to frame 0 are
                                                                // counted before moving on.
                                                                if (TestAnimation.CurrentFrame > 0)
                                                                {
                                                                    if(!animationFramesPlayed.Contains(TestAnimation.CurrentFrame))
                                                                        animationFramesPlayed.Add(TestAnimation.CurrentFrame);
                                                                    StateManager.RepeatInteraction();
                                                                }
                                                                else
                                                                {
                                                                    if(!animationFramesPlayed.Contains(TestAnimation.CurrentFrame))
                                                                        animationFramesPlayed.Add(TestAnimation.CurrentFrame);
                                                                    // Counts visits to frame 0, the end of reverse play.
                                                                    MovingOn++;
                                                                    StateManager.RepeatInteraction();
                                                                }
                                                            }
                                                        }, () =>
            {
                 // Starts true and only turns false in the loop. With no frames recorded the loop
                 // never runs, and the count check below decides the test.
                 bool reversed = true;

                // A short count only logs a warning here. The failure limits follow below.
                if (animationFramesPlayed.Count != TestAnimation.TotalFrames)
                {
                    string framesString = "";
                    for (int i = 0; i < animationFramesPlayed.Count; i++)
                    {
                        framesString += animationFramesPlayed[i].ToString() + ",";
                    }

                    framesString = framesString.TrimEnd(new[] { ',' });
                    _logger.Warning("**AUTOMATION TEST WARNING** - Frames played in Reverse (" + framesString + ") did NOT match the total count expected (" + TestAnimation.TotalFrames + ")! Frames may have been dropped in the process of playing.");
                }

                // Reverse order is judged from the last recorded frame being 0.
                for (int i = 0; i < animationFramesPlayed.Count; i++)
                {
                    //This is an hopefully good enough measure of playing in reverse. The frames may get skipped on the way down, which is ok.
                    //the important thing is not to play forwards.
                    if(animationFramesPlayed[animationFramesPlayed.Count-1] != 0)
                        reversed = false;
                    else
                        break;
                }

                // Fails when the last recorded frame was not 0.
                if (!reversed)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IAnimation Frames did NOT play in Reverse order!");

                //added -4 frames, visually they look really close, but throw off the math.
                if (animationFramesPlayed.Count < TestAnimation.TotalFrames - 4)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IAnimation Frames played (" + animationFramesPlayed.Count + ") did NOT match the total count (" + TestAnimation.TotalFrames + ")!");

            }, null));
            // Plays at half speed and compares the time taken with twice the baseline from the
            // "Animation Plays" test.
            Tests.Add(new FrameworkTestRecord("Animation Speed ratio test", "Does the same animation play, but this time much slower?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                // A new animation, so the speed setting does not
                                                                // carry into the next test.
                                                                TestAnimation = InitializeAnimation("Animation");
                                                                SpritesToBeCleanedUp.Add(TestAnimation);
                                                            },
                                                            () =>
                                                            {
                                                                TestAnimation.Location = new Point(100,100);
                                                                // Set before Play so the whole run uses the reduced
                                                                // speed.
                                                                TestAnimation.SpeedRatio = animationTestSpeed;
                                                                start = System.DateTime.Now;
                                                                // Waiting for Play to finish means verification runs
                                                                // right after the slowed animation ends, so the
                                                                // measured time is close to the play duration.
                                                                StateManager.WaitFor(TestAnimation.Play());
                                                            }
                                                        }, () =>
            {
                // The expected time is the baseline divided by the speed ratio, with 1000 ms
                // allowed either way. For example, a 3000 ms baseline at 0.5 gives a window of
                // 5000 to 7000 ms.
                var minTime = animationElapsedTime.TotalMilliseconds/animationTestSpeed - 1000;
                var maxTime = animationElapsedTime.TotalMilliseconds/animationTestSpeed + 1000;
                // Measured from just before Play to this verification, which runs after the waited
                // play has finished.
                animationAlteredElapsedTime = System.DateTime.Now.Subtract(start);
                // Strict bounds: a time exactly equal to minTime or maxTime fails.
                if (!(animationAlteredElapsedTime.TotalMilliseconds > minTime &&
                      animationAlteredElapsedTime.TotalMilliseconds < maxTime))
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IAnimation did NOT play at the altered speed! - Range (" + minTime + "-" + maxTime + ") - Actual Speed (" + animationAlteredElapsedTime.TotalMilliseconds + ")");
            }, null));
            // Resizes the animation before playing and checks that the size holds after the play.
            Tests.Add(new FrameworkTestRecord("Resize Animation Test", "Does the animation get smaller and still play?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                TestAnimation = InitializeAnimation("Animation");
                                                                SpritesToBeCleanedUp.Add(TestAnimation);
                                                            },
                                                            () =>
                                                            {
                                                                // The size is set before Play, and the step waits
                                                                // for the play to end.
                                                                TestAnimation.Resize(100, 200);
                                                                TestAnimation.Location = new Point(100,100);
                                                                StateManager.WaitFor(TestAnimation.Play());
                                                            }

                                                        }, () =>
            {
                // The same 100 × 200 size the stress test gives its animations.
                var w = 100;
                var h = 200;
                // Both sides must match exactly.
                if (TestAnimation.Width != w || TestAnimation.Height != h)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - Width and height of resized animation not correct");
            }, null));
            // Flips the animation, plays it through, and checks the flip flag.
            Tests.Add(new FrameworkTestRecord("Animation flip horizontally", "Does the animation look mirrored?",
                                                        new List<Action>
                                                        {
                                                            () =>
                                                            {
                                                                TestAnimation = InitializeAnimation("Animation");
                                                                SpritesToBeCleanedUp.Add(TestAnimation);
                                                            },
                                                            () =>
                                                            {
                                                                TestAnimation.Location = new Point(100,100);
                                                                // Flipped before Play, and the step waits for the
                                                                // play to end.
                                                                TestAnimation.FlipHorizontally();
                                                                StateManager.WaitFor(TestAnimation.Play());
                                                            }

                                                        }, () =>
            {
                // Only the flag is checked.
                if(!TestAnimation.IsFlippedHorizontally)
                    throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - IAnimation not flipped Correctly");
            }, null));
#endregion         

            // All twenty-five sprite tests run, from the first.
            StartTest = 0;
        }

        /// <summary>
        /// Builds ten automated video tests: replay, moves while playing, resizes, layering, and
        /// pause with and without resume. They share the sampling and timing locals below.
        /// </summary>
        private void SetUpVideoTestRecords()
        {
            // Sampled positions of a moving video. Each move test's verification clears the list
            // after classifying it.
            List<Point> rectPoints = new List<Point>();
            // Set when the timed or sampled action starts.
            var start = new DateTime();
            // Set only by the replay test, when its second play ends.
            var end = new DateTime();

            #region *** IVideo Tests ***
            // Plays a video through, waits 1000 ms, then times a second play against the video's
            // duration.
            Tests.Add(new FrameworkTestRecord("Video Replay Test", "Does the video play through twice?",
                                               new List<Action>
                                               {
                                                   () =>
                                                   {
                                                     // The first play runs to the end, then a 1000 ms
                                                     // pause, then a second play whose duration is timed.
                                                     _testVideo = InitializeVideo("Video1");
                                                       // Registered for disposal as soon as it is created.
                                                       SpritesToBeCleanedUp.Add(_testVideo);
                                                   },
                                                   () =>
                                                       {
                                                           // Placed and sized before the first play.
                                                           _testVideo.Location = new Point(200, 200);
                                                           _testVideo.Resize(200, 150);
                                                           // Waiting on Play means the pause step runs only
                                                           // after the first playthrough ends.
                                                           StateManager.WaitFor(_testVideo.Play());
                                                       },
                                                   () => { StateManager.WaitFor(Delay(1000)); },
                                                   () =>
                                                       {
                                                           // Only the second play is timed, from this point
                                                           // until the next step records end.
                                                           start = DateTime.Now;
                                                           // Waiting on the second Play means end is recorded
                                                           // after that play finishes.
                                                           StateManager.WaitFor(_testVideo.Play());
                                                       },
                                                   () => { end = DateTime.Now; }
                                               },
                                               () =>
                                               {
                                                   // The time from starting the second play to the step
                                                   // after it finished.
                                                   TimeSpan duration = end - start;
                                                   // Passes if the second play lasted at least the
                                                   // video's duration minus 1500 ms. For example, a
                                                   // 10000 ms video needs 8500 ms or more.
                                                   if (duration.TotalMilliseconds < _testVideo.Duration.TotalMilliseconds - 1500)
                                                       throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - TestVideo did not play all the way through the second time. Expected Duration:  (" + _testVideo.Duration.TotalMilliseconds + "). Actual Duration : (" + (end - start).TotalMilliseconds + ")");
                                               }, null));
            // Starts a video playing, waits 2000 ms, then bounces it and classifies the sampled
            // path.
            Tests.Add(new FrameworkTestRecord("Video Bounce test", "Does the video Bounce while playing?",
                                               new List<Action>
                                               {
                                                   () =>
                                                   {
                                                     // A different video from the replay test, used by
                                                     // every remaining video test.
                                                     _testVideo = InitializeVideo("Video2");
                                                     SpritesToBeCleanedUp.Add(_testVideo);
                                                   },
                                                   () =>
                                                       {
                                                           // Placed and sized the same way as in the replay
                                                           // test.
                                                           _testVideo.Location = new Point(200, 200);
                                                           _testVideo.Resize(200, 150);
                                                           // Play is not waited on, so the video keeps playing
                                                           // while it moves.
                                                           _testVideo.Play();
                                                       },
                                                   () => { StateManager.WaitFor(Delay(2000)); },
                                                   () =>
                                                       {
                                                           start = DateTime.Now;
                                                           // A 3000 ms bounce to (300, 300) while the video
                                                           // plays.
                                                           _testVideo.BounceTo(new Point(300, 300), 3000);
                                                       },
                                                   () =>
                                                       {
                                                           // Samples the moving video for 3300 ms, 300 ms
                                                           // beyond the 3000 ms bounce, before stopping it.
                                                           if ((DateTime.Now - start).TotalMilliseconds < 3300)
                                                           {
                                                               // One position per interaction until 3300 ms have
                                                               // passed.
                                                               rectPoints.Add(_testVideo.Location);
                                                               StateManager.RepeatInteraction();
                                                           }
                                                       },
                                                   () => { _testVideo.Stop(); }
                                               },
                                               () =>
                                               {
                                                   // rectPoints is cleared after classifying, so the
                                                   // next move test starts with an empty list.
                                                   string movementType = Verify.VerifyMovement(rectPoints);
                                                   rectPoints.Clear();
                                                   if (movementType != "bounce")
                                                       throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - TestVideo MoveType was not \'bounce\' - MoveType was: (" +
                                                           movementType + ")");
                                               }, null));
            // The same flow as the bounce test, using SlideTo and expecting "slide".
            Tests.Add(new FrameworkTestRecord("Video SlideTo test", "Does the video Slide while playing?",
                                               new List<Action>
                                               {
                                                   () =>
                                                   {
                                                     _testVideo = InitializeVideo("Video2");
                                                     SpritesToBeCleanedUp.Add(_testVideo);
                                                   },
                                                   () =>
                                                       {
                                                           _testVideo.Location = new Point(200, 200);
                                                           _testVideo.Resize(200, 150);
                                                           _testVideo.Play();
                                                       },
                                                   () => { StateManager.WaitFor(Delay(2000)); },
                                                   () =>
                                                       {
                                                           start = DateTime.Now;
                                                           // Same target and duration as the bounce test.
                                                           _testVideo.SlideTo(new Point(300, 300), 3000);
                                                       },
                                                   () =>
                                                       {
                                                           if ((DateTime.Now - start).TotalMilliseconds < 3300)
                                                           {
                                                               // Samples with the same 3300 ms window.
                                                               rectPoints.Add(_testVideo.Location);
                                                               StateManager.RepeatInteraction();
                                                           }
                                                       },
                                                   () => { _testVideo.Stop(); }
                                               },
                                               () =>
                                               {
                                                   // Classifies the slide path and clears the shared
                                                   // list.
                                                   string movementType = Verify.VerifyMovement(rectPoints);
                                                   rectPoints.Clear();
                                                   if (movementType != "slide")
                                                       throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - TestVideo MoveType was not \'slide\' - MoveType was: (" +
                                                           movementType + ")");
                                               }, null));
            // The same flow again, using MoveTo.
            Tests.Add(new FrameworkTestRecord("Video MoveTo test", "Does the video Move while playing?",
                                               new List<Action>
                                               {
                                                   () =>
                                                   {
                                                     _testVideo = InitializeVideo("Video2");
                                                     SpritesToBeCleanedUp.Add(_testVideo);
                                                   },
                                                   () =>
                                                       {
                                                           _testVideo.Location = new Point(200, 200);
                                                           _testVideo.Resize(200, 150);
                                                           _testVideo.Play();
                                                       },
                                                   () => { StateManager.WaitFor(Delay(2000)); },
                                                   () =>
                                                       {
                                                           start = DateTime.Now;
                                                           // Same target and duration as the bounce and slide
                                                           // tests.
                                                           _testVideo.MoveTo(new Point(300, 300), 3000);
                                                       },
                                                   () =>
                                                       {
                                                           if ((DateTime.Now - start).TotalMilliseconds < 3300)
                                                           {
                                                               rectPoints.Add(_testVideo.Location);
                                                               StateManager.RepeatInteraction();
                                                           }
                                                       },
                                                   () => { _testVideo.Stop(); }
                                               },
                                               () =>
                                               {
                                                   // Classifies the path and requires "move".
                                                   string movementType = Verify.VerifyMovement(rectPoints);
                                                   rectPoints.Clear();
                                                   if (movementType != "move")
                                                       throw new FrameworkTestFailedException("**AUTOMATION TEST FAILED** - TestVideo MoveType was not \'slide\' - MoveType was: (" +
                                                           movementType + ")");
                                               }, null));
            // Places and sizes the video at 400 × 300 and plays it through before checking.
            Tests.Add(new FrameworkTestRecord("Video resize test", "Is the video at position 200,200 and is it 400x300?",
                                               new List<Action>
                                               {
                                                   () =>
                                                   {
                                                     _testVideo = InitializeVideo("Video2");
                                                     SpritesToBeCleanedUp.Add(_testVideo);
                                                   },
                                                   () =>
                                                       {
                                                           // Placed at (200, 200).
                                                           _testVideo.Location = new Point(200, 200);
                                                           // Twice the 200 × 150 size the move tests use.
                                                           _testVideo.Resize(400, 300);
                                                           // Play is waited on, so verification runs after
                                                           // playback ends.
                                                           StateManager.WaitFor(_testVideo.Play());
                                                       }
                                               }, () =>
                                               {
                                                   if (_testVideo.Location.X != 200 && _testVideo.Location.Y != 200 && 
                                                       _testVideo.Width != 400 && _testVideo.Height != 300)
                                                       throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - IVideo did was not positioned and sized correctly"));
                                               }, null));
            // Plays at 400 × 300, resizes to 200 × 150 while playing, and checks the position and
            // new size.
            Tests.Add(new FrameworkTestRecord("Video resize test 2", "Does the video resize after playing a part of it?",
                                               new List<Action>
                                               {
                                                   () =>
                                                   {
                                                     _testVideo = InitializeVideo("Video2");
                                                     SpritesToBeCleanedUp.Add(_testVideo);
                                                   },
                                                   () =>
                                                       {
                                                           // Placed at (200, 200) before the resize.
                                                           _testVideo.Location = new Point(200, 200);
                                                           _testVideo.Resize(400, 300);
                                                           // Plays at 400 × 300 for 6000 ms, then resizes to
                                                           // 200 × 150 while still playing.
                                                           _testVideo.Play();
                                                       },
                                                   () => { StateManager.WaitFor(Delay(6000)); },
                                                   () =>
                                                       {
                                                           // The resize happens about 6000 ms into playback,
                                                           // while the video is still playing.
                                                           _testVideo.Resize(200, 150);
                                                       },
                                                   () => { StateManager.WaitFor(Delay(3000)); },
                                                   () => { _testVideo.Stop(); }
                                               }, () =>
                                               {
                                                   // Either coordinate other than 200 fails the
                                                   // location check.
                                                   if (_testVideo.Location.X != 200 || _testVideo.Location.Y != 200)
                                                       throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - IVideo location is NOT in the correct location."));

                                                   // The throw needs both Width and Height to differ
                                                   // from the new size.
                                                   if (_testVideo.Width != 200 && _testVideo.Height != 150)
                                                       throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - IVideo did NOT resize correctly part way through playing."));
                                               }));
            // The same as the previous test, using a gradual ResizeTo instead of an instant
            // Resize.
            Tests.Add(new FrameworkTestRecord("Video ResizeTo test", "Does the video resize gradually to a new size while playing?",
                                               new List<Action>
                                               {
                                                   () =>
                                                   {
                                                     _testVideo = InitializeVideo("Video2");
                                                     SpritesToBeCleanedUp.Add(_testVideo);
                                                   },
                                                   () =>
                                                       {
                                                           _testVideo.Location = new Point(200, 200);
                                                           _testVideo.Resize(400, 300);
                                                           // Play is not waited on, so the 6000 ms delay runs
                                                           // during playback.
                                                           _testVideo.Play();
                                                       },
                                                   () => { StateManager.WaitFor(Delay(6000)); },
                                                   () =>
                                                       {
                                                           // A gradual resize over 2000 ms; the 3000 ms wait
                                                           // that follows covers it before the stop.
                                                           _testVideo.ResizeTo(200, 150, 2000);
                                                       },
                                                   () => { StateManager.WaitFor(Delay(3000)); },
                                                   () => { _testVideo.Stop(); }
                                               }, () =>
                                               {
                                                   // Same location and size checks as the instant
                                                   // resize test.
                                                   if (_testVideo.Location.X != 200 || _testVideo.Location.Y != 200)
                                                       throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - IVideo location is NOT in the correct location."));

                                                   if (_testVideo.Width != 200 && _testVideo.Height != 150)
                                                       throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - IVideo did NOT resize correctly part way through playing."));
                                               }));
            // Shows a graphic over part of a playing video and checks their z-index order.
            Tests.Add(new FrameworkTestRecord("Video layering test", "Is the Graphic on top of the video?",
                                               new List<Action>
                                               {
                                                   () =>
                                                   {
                                                     _testVideo = InitializeVideo("Video2");
                                                    // The graphic is created in the same step as the
                                                    // video and registered with it.
                                                    TestIGraphic = InitializeGraphic("Graphic");
                                                     SpritesToBeCleanedUp.Add(_testVideo);
                                                       SpritesToBeCleanedUp.Add(TestIGraphic);
                                                   },
                                                   () =>
                                                       {
                                                           _testVideo.Location = new Point(200, 200);
                                                           _testVideo.Resize(300, 300);
                                                           // (250, 175) overlaps the video placed at (200, 200)
                                                           // with size 300 × 300.
                                                           TestIGraphic.Location = new Point(250, 175);
                                                           TestIGraphic.Visible = true;
                                                           // The graphic is put at z 1. Verification fails only
                                                           // if the video's z-index is greater than the
                                                           // graphic's.
                                                           TestIGraphic.ZIndex = 1;
                                                       },
                                                   () => { _testVideo.Play(); },
                                                   () => { StateManager.WaitFor(Delay(5000)); },
                                                   () => { _testVideo.Stop(); }
                                               }, () =>
                                               {
                                                   // Passes when the video's z-index is not above the
                                                   // graphic's 1, including when they are equal.
                                                   if (_testVideo.ZIndex > TestIGraphic.ZIndex)
                                                       throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - IVideo did not layer correctly"));
                                               }));
            // Starts a 3000 ms timer that pauses the video, plays it, waits 4000 ms, and checks
            // that it paused.
            Tests.Add(new FrameworkTestRecord("Video pause test", "Does the video pause after 3 seconds?",
                                               new List<Action>
                                               {
                                                   () =>
                                                   {
                                                     // A new video, registered for disposal.
                                                     _testVideo = InitializeVideo("Video2");
                                                     SpritesToBeCleanedUp.Add(_testVideo);
                                                   },
                                                   () =>
                                                       {
                                                           // Placed and sized in the same step that starts the
                                                           // pause timer.
                                                           _testVideo.Location = new Point(200, 200);
                                                           _testVideo.Resize(300, 300);
                                                           // A one-off timer pauses the video 3000 ms after it
                                                           // starts. It is started before Play, in the previous
                                                           // step, so it fires about 3 s into playback.
                                                           var timer = InitializeActivityTimer(3000, (sender, args) =>
                                                               {
                                                                   // Pauses whatever _testVideo refers to when the
                                                                   // timer fires.
                                                                   _testVideo.Pause();
                                                               }, false);
                                                           // Started one step before Play.
                                                           timer.Start();
                                                       },
                                                   () =>
                                                       {
                                                           start = DateTime.Now;
                                                           // Play is not waited on. The state waits on the
                                                           // fixed delay instead.
                                                           _testVideo.Play();
                                                           // END_STATE is 4000, so this waits 4000 ms, past the
                                                           // 3000 ms pause.
                                                           StateManager.WaitFor(Delay(END_STATE));
                                                       }
                                               }, () =>
                                               {
                                                   // Fails only if the video is not paused and more
                                                   // than 3 s have passed since play began.
                                                   if (_testVideo.IsPaused == false)
                                                   {
                                                       // By verification the 4000 ms wait has passed, so a
                                                       // video that is not paused fails here.
                                                       if (DateTime.Now.Subtract(start) > new TimeSpan(0, 0, 3))
                                                           throw new FrameworkTestFailedException(string.Format("**AUTOMATION TEST FAILED** - IVideo did not pause"));
                                                   }
                                               }));

            // Shared by the steps below. The play step stores the wait event, and the resume step
            // waits on it.
            VideoWaitEvent videoWaitEvent = null;
            // Shared between the Finished handler and the verification. The test's first step
            // resets it.
            bool _finished = false;
            
            // Pauses the video as in the pause test, then resumes it and checks that it played to
            // the end.
            Tests.Add(new FrameworkTestRecord("Video pause and resume test", "Does the video pause after 3 seconds then resume and finish?",
                                               new List<Action>
                                               {
                                                   () =>
                                                       {
                                                           // A new video for each run of the test.
                                                           _testVideo = InitializeVideo("Video2");
                                                           // Reset at the start of each run, so a Finished
                                                           // event from an earlier run does not count.
                                                           _finished = false;
                                                           SpritesToBeCleanedUp.Add(_testVideo);
                                                       },
                                                   () =>
                                                       {
                                                           // Placed at (200, 200) before its handler is
                                                           // attached.
                                                           _testVideo.Location = new Point(200, 200);
                                                           // Sets the flag the verification requires, showing
                                                           // the video reached its end after resuming.
                                                           _testVideo.Finished += (s, e) =>
                                                               {
                                                                   _finished = true;
                                                               };
                                                           _testVideo.Resize(300, 300);
                                                           // The same 3000 ms pause timer as the pause test.
                                                           var timer = InitializeActivityTimer(3000, (sender, args) =>
                                                               {
                                                                   _testVideo.Pause();
                                                               }, false);
                                                           timer.Start();
                                                       },
                                                   () =>
                                                       {
                                                           start = DateTime.Now;
                                                           // The event returned by Play is kept so the next
                                                           // step can wait for the video to end.
                                                           videoWaitEvent = _testVideo.Play();
                                                           StateManager.WaitFor(Delay(END_STATE));
                                                       },
                                                   () =>
                                                       {
                                                           // Repeats the pause test's check, here as a step
                                                           // before the resume rather than in the verification.
                                                           if (_testVideo.IsPaused == false)
                                                           {
                                                               // More than 3 s after play started, an unpaused
                                                               // video fails the test.
                                                               if (DateTime.Now.Subtract(start) > new TimeSpan(0, 0, 3))
                                                                   throw new FrameworkTestFailedException(
                                                                       string.Format("**AUTOMATION TEST FAILED** - IVideo did not pause"));
                                                           }
                                                           // Resume is called in this same step. The state then
                                                           // waits on the original play event before moving on,
                                                           // so verification runs after the video ends.
                                                           StateManager.WaitFor(videoWaitEvent);
                                                           _testVideo.Resume();
                                                       }
                                               }, () =>
                                               {
                                                   // Passes only if the video is no longer playing and
                                                   // its Finished event fired.
                                                   if (_testVideo.IsPlaying || !_finished)
                                                       throw new FrameworkTestFailedException(
                                                           string.Format("**AUTOMATION TEST FAILED** - IVideo did not finish after pause"));
                                               }));
#endregion

            // All ten video tests run, from the first.
            StartTest = 0;
        }

        #endregion
    }
}
