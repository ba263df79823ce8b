/*
 * Drives the GoForTheGold activity through an automated test run by subclassing it. Each [State]
 * handler lets the activity's own handler run first, then acts on the interaction number that was
 * current on entry: it clicks sprites, checks the game timer and records failures in _passed. The
 * constructor fills _automation.Flow with the "<number>.0" keys expected for the chosen test mode,
 * and handlers add keys 4, 5, 6, 14, 15 and 17 when the run actually reaches those paths;
 * FinishActivity_State folds in VerifyFlowAtEnd and posts one pass/fail result. Answer clicks are
 * sequenced through _automation.State, which the question and incorrect-answer handlers set before
 * ClickAnAnswer runs. Clicks complete only on a later call to ClickPic, and in the game loop the
 * kid is dragged along a fixed point list per map.
 */
using System.Collections.Generic;
using Imagine.Activities.GoForTheGold;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.UI;


namespace Imagine.Activities.Test_GoForTheGold
{
    /// <summary>
    /// Marks the class as an automation activity test for the HappyPath and Nightmare modes; the
    /// handlers also branch on TestModes.Scripted, where the answer for each question is read from
    /// the automation instead of being fixed by the mode.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.HappyPath, true)]
    [AutomationMode(TestModes.Nightmare, true)]
    public class Test_GoForTheGold : GoForTheGold.GoForTheGold
    {
        /// <summary>
        /// Binds the automation to this activity and builds the expected flow before any state
        /// handler runs. The automation, logger and clock are kept in fields for the handlers; the
        /// IDateTime is stored here, while the base constructor receives only the time and
        /// progress-dots factory.
        /// </summary>
        public Test_GoForTheGold(ActivityDependencies dependencies, IAutomation auto,
            IDateTime dateTime,
            ITime time,
            IProgressDotsFactory progressDotsFactory) : base(dependencies, time, progressDotsFactory, null)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;

            // Bind this activity to the automation before the Flow entries are added and before
            // TestMode is read below.
            _automation.SetupAutomation(this, true);

            // Each key has the form "<number>.0" (7 gives "7.0") and starts as false. These twelve
            // are expected in every mode; each handler calls VerifyFlow only at interaction 0.
            _automation.Flow.Add( string.Format( "{0}.0", 1 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 2 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 3 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 7 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 8 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 9 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 10 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 11 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 12 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 13 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 16 ), false );
            _automation.Flow.Add( string.Format( "{0}.0", 18 ), false );

            // Nightmare answers every question wrongly at first (answerCorrect is set false in
            // IntroVideo_State and never set true again outside Scripted mode), so keys 4, 5 and 6
            // are expected from the start. Scripted mode adds the same keys later, one question at
            // a time, only when a scripted answer is wrong.
            if( _automation.TestMode == TestModes.Nightmare )
            {
                _automation.Flow.Add( string.Format( "{0}.0", 4 ), false );
                _automation.Flow.Add( string.Format( "{0}.0", 5 ), false );
                _automation.Flow.Add( string.Format( "{0}.0", 6 ), false );
            }

            // Copies the automation script into listScriptString when one applies; see
            // setupScripting.
            setupScripting();
        }

        /// <summary>
        /// Every handler that is not delegated to EmptyAutomationState follows the same shape: stop
        /// via LetsGo when the automation says the activity should end, snapshot
        /// StateManager.Interaction, run the activity's own handler, then act on the snapshot.
        /// Errors from the base handler are logged as activity errors and do not stop the test
        /// steps; errors thrown by the test steps are logged as automation errors.
        /// </summary>
        [State( (int)EnumStates.IntroVideo )]
        public void IntroVideo_State()
        {
            // When CheckToEndActivity reports true, the base handler and all test steps are
            // skipped and LetsGo is called instead.
            if( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }

            try
            {
                // The interaction is read before the base handler runs, so the switch below acts
                // on the step that was current on entry even if the base handler moves
                // StateManager.Interaction on during this call.
                _currentInteraction = StateManager.Interaction;

                // The inner try keeps an exception inside the activity from skipping the
                // automation steps that follow; it is logged separately from failures of the test
                // code.
                try
                {
                    base.IntroVideo_State();
                }
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }

                switch( _currentInteraction )
                {
                    case 0:
                        // Checks this state against the expected Flow; each handler does this
                        // once, at interaction 0.
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );

                        // The utility bar is disabled for the run whenever it is showing when this
                        // interaction is handled.
                        if( UtilBar.IsShowing == true )
                        {
                            _logger.Info( "**** DEBUG **** -- Disable the UtilBar!" );
                            UtilBar.Disable();
                        }

                        // The mode fixes the answer policy for the whole run: HappyPath starts
                        // each question with the correct click, Nightmare starts each with wrong
                        // clicks. Scripted mode leaves answerCorrect as it is here and decides per
                        // question at Questions_State interaction 12.
                        if( _automation.TestMode == TestModes.HappyPath )
                        {
                            answerCorrect = true;
                        }
                        else if( _automation.TestMode == TestModes.Nightmare )
                        {
                            answerCorrect = false;
                        }

                    break;
                }
            }
            catch( System.Exception e )
            {
                // Catches anything the test steps throw so a broken automation step is logged with
                // its state and interaction rather than ending the handler with an exception.
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        [State( (int)EnumStates.InitializeQuestions )]
        public void InitializeQuestions_State()
        {
            // No test steps run in this state; EmptyAutomationState is handed the base handler
            // together with the current state and interaction.
            _automation.EmptyAutomationState( base.InitializeQuestions_State, StateManager.State, StateManager.Interaction );
        }

        /// <summary>
        /// Prepares each question: resets the video and replay flags at interaction 0, picks the
        /// first answer step at interaction 12, and clicks the replay button at interaction 13
        /// until ReplayCloze_State records the replay.
        /// </summary>
        [State( (int)EnumStates.Questions )]
        public void Questions_State()
        {
            if( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.Questions_State();
                }
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }
                switch( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );

                        // Initialize data values.
                        _playedAllVideos = false;
                        _videoPlayedIndex = 0;
                        _replayedIntroVideo = false;
                    break;

                    // Interaction 12 chooses how the question will be answered by setting
                    // _automation.State, which ClickAnAnswer reads: 2 clicks the correct answer
                    // straight away, 0 starts with the first fake answer.
                    case 12:
                        // _questionIndex starts at 0 and is incremented before use, so the first
                        // question looks up script key "1", the second "2", and so on.
                        _questionIndex++;

                        // We've got our question to answer, and (for now), we're automating Question only.
                        // If we need to test more fun stuff in the Intro, we can add to this state above or add new states.
                        if( _automation.TestMode == TestModes.Scripted )
                        {
                            // A false scripted answer sends this question through the wrong-answer
                            // clicks, so keys 4, 5 and 6 are added to Flow; the ContainsKey checks
                            // stop a later wrong question from adding a key a second time.
                            if( !_automation.GetAnswer( _questionIndex.ToString() ) )
                            {
                                if( !_automation.Flow.ContainsKey( string.Format( "{0}.0", 4 ) ) )
                                {
                                    _automation.Flow.Add( string.Format( "{0}.0", 4 ), false );
                                }

                                if( !_automation.Flow.ContainsKey( string.Format( "{0}.0", 5 ) ) )
                                {
                                    _automation.Flow.Add( string.Format( "{0}.0", 5 ), false );
                                }

                                if( !_automation.Flow.ContainsKey( string.Format( "{0}.0", 6 ) ) )
                                {
                                    _automation.Flow.Add( string.Format( "{0}.0", 6 ), false );
                                }

                                answerCorrect = false;
                            }
                            else 
                            {
                                answerCorrect = true;
                            }
                        }

                        // Example: with answerCorrect false, State 0 makes the next ClickAnAnswer
                        // click the first fake; the Incorrect and SecondIncorrect handlers then
                        // move State to 1 and 2, so the question ends with the correct click.
                        if( answerCorrect )
                        {
                            _automation.State = 2;
                        }
                        else
                        {
                            _automation.State = 0;
                        }

                    break;

                    case 13:
                        // The replay button is clicked on each visit until ReplayCloze_State sets
                        // _replayedIntroVideo; the flag is cleared again at interaction 0 of the
                        // next question.
                        if( !_replayedIntroVideo )
                        {
                            ClickPic( test_playVideoAgain, true );
                        }

                    break;         
                }
            }
            catch( System.Exception e )
            {
                // Test-step exceptions are logged here with the state and interaction in which
                // they happened.
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        /// <summary>
        /// Checks the first wrong answer: the timer is read on entry, interaction 7 confirms a
        /// wrong click led here and that the reading has not changed, then primes State 1 so the
        /// next answer click hits the second fake. At interaction 8 the answer videos are played
        /// before answering.
        /// </summary>
        [State( (int)EnumStates.Incorrect )]
        public void Incorrect_State()
        {
            if( _automation.CheckToEndActivity() )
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
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }

                switch( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );

                        // Assign Game Time prior to incorrect picture click
                        previousTimerCount = test_timerCounter.Number;
                    break;

                    case 7:
                        // ClickAnAnswer sets correctAnswerExpected false whenever it clicks a
                        // fake, so a true value here means this state was reached without a wrong
                        // click; the run is marked failed but the steps continue.
                        if( correctAnswerExpected ) 
                        {
                            _logger.Error( "**AUTOMATION TEST FAILED** - In First InCorrectAnswer State when correct answer was given!" );
                            _passed = false;
                        }

                        // Verify Game Time is subtracted after clicking incorrect picture
                        if( previousTimerCount != test_timerCounter.Number )
                        {
                            // Fails when the reading differs from the interaction-0 value; for
                            // example a value of 40 at entry and 35 here logs "is (35), and should
                            // be (40)".
                            _logger.Error( "**AUTOMATION TEST FAILED** - TimerCounter is (" + ( test_timerCounter.Number ) + "), and should be (" + ( previousTimerCount ) + ")." );
                            _passed = false;
                        }

                        // State 1 makes the next ClickAnAnswer call click the second fake answer.
                        _automation.State = 1;
                    break;

                    case 8:
                        // One video is started per visit until ClickVideo has played all three
                        // answer buttons; only then does the run go back to clicking answers.
                        if( _playedAllVideos )
                        {
                            ClickAnAnswer();
                        }
                        else
                        {
                            ClickVideo();
                        }

                    break;
                }
            }
            catch( System.Exception e )
            {
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        /// <summary>
        /// Checks the second wrong answer the same way as Incorrect_State, at interaction 3, then
        /// primes the correct click and answers at interaction 4.
        /// </summary>
        [State( (int)EnumStates.SecondIncorrect )]
        public void SecondIncorrect_State()
        {
            if( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.SecondIncorrect_State();
                }
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }

                switch( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );

                        // Assign Game Time prior to incorrect picture click
                        previousTimerCount = test_timerCounter.Number;
                    break;

                    case 3:
                        // Still true here means no fake was clicked before this state was reached,
                        // which marks the run failed.
                        if( correctAnswerExpected ) 
                        {
                            _logger.Error( "**AUTOMATION TEST FAILED** - In Second InCorrectAnswer State when correct answer was given!" );
                            _passed = false;
                        }

                        // Verify Game Time is subtracted after clicking incorrect picture
                        if( previousTimerCount != test_timerCounter.Number )
                        {
                            _logger.Error( "**AUTOMATION TEST FAILED** - TimerCounter is (" + ( test_timerCounter.Number ) + "), and should be (" + ( previousTimerCount ) + ")." );
                            _passed = false;
                        }

                        // State 2 makes the next ClickAnAnswer click the correct answer, so a
                        // wrong-answer question ends after two fake clicks and one right one.
                        _automation.State = 2;
                    break;

                    case 4:
                        // This state answers directly, without the video playing done at the first
                        // incorrect state.
                        ClickAnAnswer();
                    break;
                }
            }
            catch( System.Exception e )
            {
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        /// <summary>
        /// Handles the question shown with answer videos: interaction 4 primes the second-fake step
        /// and interaction 5 either continues a video cycle or answers.
        /// </summary>
        [State( (int)EnumStates.VideoQuestion )]
        public void VideoQuestion_State()
        {
            if( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.VideoQuestion_State();
                }
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }

                switch( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                    break;

                    case 4:
                        // State is set to 1 here whatever value it held before, so the next answer
                        // click targets the second fake.
                        _automation.State = 1;
                    break;

                    case 5:
                        // A video cycle part way through (_videoPlayedIndex above 0) is continued
                        // one video per visit; after the third video the index wraps to 0 and the
                        // answer is clicked instead, as it also is when no cycle has begun.
                        if( _videoPlayedIndex > 0 )
                        {
                            ClickVideo();
                        }
                        else
                        {
                            ClickAnAnswer();
                        }
                    break;
                }
            }
            catch( System.Exception e )
            {
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        /// <summary>
        /// Handles the replayed question: interaction 13 records the replay and then either plays
        /// the next video or clicks an answer.
        /// </summary>
        [State( (int)EnumStates.ReplayCloze )]
        public void ReplayCloze_State()
        {
            if( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ReplayCloze_State();
                }
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }

                switch( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                    break;

                    case 13:
                        // Record that Replay Button was pressed
                        _replayedIntroVideo = true;

                        // Play the Video before answering
                        if( answerCorrect == false && _videoPlayedIndex > 0 )
                        {
                            // Only a wrong-answer run with a video cycle under way keeps playing
                            // videos; a run with answerCorrect true, such as HappyPath, always
                            // clicks the answer here.
                            _logger.Info( "                    #########  Playing Video  ######" );
                            ClickVideo();
                        }
                        // Answer the Question
                        else
                        {
                            _logger.Info( "                    #########  Clicking Answer  ######" );
                            ClickAnAnswer();
                        }
                    break;
                }
            }
            catch( System.Exception e )
            {
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        /// <summary>
        /// Checks the correct-answer state: the timer is read at interaction 0 and must have risen
        /// by exactly five at interaction 9 when the question was answered right at the first
        /// click.
        /// </summary>
        [State( (int)EnumStates.Correct )]
        public void Correct_State()
        {
            if( _automation.CheckToEndActivity() )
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
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }

                switch( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // This reading is the baseline for the comparison at interaction 9.
                        previousTimerCount = test_timerCounter.Number;

                        // correctAnswerExpected is only false in the first incorrect state when we go to the first incorrect state, and do not click on the right answer
                        if( correctAnswerExpected == false ) 
                        {
                            _logger.Error( "**AUTOMATION TEST FAILED** - In CorrectAnswer State when wrong answer was given!" );
                            _passed = false;
                        }
                        
                    break;

                    case 9:
                        // Verify five seconds added to Game Time after correct answer
                        if( answerCorrect && ( previousTimerCount + 5 ) != test_timerCounter.Number )
                        {
                            _logger.Error( "**AUTOMATION TEST FAILED** - TimerCounter is (" + ( test_timerCounter.Number ) + "), and should be (" + (previousTimerCount + 5 ) + ")." );
                            _passed = false;
                        }

                    break;
                }
            }
            catch( System.Exception e )
            {
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        [State( (int)EnumStates.IntroToGameMechanics )]
        public void IntroToGameMechanics_State()
        {
            _automation.EmptyAutomationState( base.IntroToGameMechanics_State, StateManager.State, StateManager.Interaction );
        }

        /// <summary>
        /// Picks the playable character: interaction 3 chooses the kid from DataSet and interaction
        /// 4 clicks that kid's highlight.
        /// </summary>
        [State( (int)EnumStates.SelectCharacter )]
        public void SelectCharacter_State()
        {
            if( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.SelectCharacter_State();
                }
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }

                switch( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                    break;

                    case 3:

                        // DataSet ranges map to a kid: up to 6 gives 0, 7 to 12 gives 1, 13 to 18
                        // gives 2, 19 to 24 gives 3, 25 to 29 gives 4 and 30 or more gives 5, so
                        // DataSet 14 picks kid 2. The ranges cover every integer without overlap,
                        // so exactly one assignment runs.
                        if( DataSet < 7 )
                        {
                            _kidIndex = 0;
                        }
                        if( DataSet > 6 && DataSet < 13 )
                        {
                            _kidIndex = 1;
                        }
                        if( DataSet > 12 && DataSet < 19 )
                        {
                            _kidIndex = 2;
                        }
                        if( DataSet > 18 && DataSet < 25 )
                        {
                            _kidIndex = 3;
                        }
                        if( DataSet > 24 && DataSet < 30 )
                        {
                            _kidIndex = 4;
                        }
                        if( DataSet > 29 )
                        {
                            _kidIndex = 5;
                        }
                    break;

                    case 4:

                        // If kid has not been picked, pick the kid
                        if( !_kidPicked ) 
                        {
                            _logger.Info( "             @@@@@@@@@@@@@@ CLICK KID @@@@@@@@@@@@@@" );
                            // ClickPic returns true only on the call that releases the button, so
                            // the kid is clicked across repeated visits; once _kidPicked is true
                            // nothing here clears it, and later visits click nothing.
                            _kidPicked = ClickPic( test_kidHighlights[_kidIndex], true );
                        }
                    break;
                }
            }
            catch( System.Exception e )
            {
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        [State( (int)EnumStates.FinishSelectCharacter )]
        public void FinishSelectCharacter_State()
        {
            // The character selection wrap-up has no test steps; the base handler runs through
            // EmptyAutomationState.
            _automation.EmptyAutomationState( base.FinishSelectCharacter_State, StateManager.State, StateManager.Interaction );
        }

        [State( (int)EnumStates.InitializeCharacter )]
        public void InitializeCharacter_State()
        {
            // Character setup has no test steps; the base handler runs through
            // EmptyAutomationState.
            _automation.EmptyAutomationState( base.InitializeCharacter_State, StateManager.State, StateManager.Interaction );
        }

        /// <summary>
        /// Runs the gold hunt: interaction 4 records the kid position, counters and current map
        /// index; interaction 5 turns changes in those counters into expected Flow keys and moves
        /// the kid one step along the map's path.
        /// </summary>
        [State( (int)EnumStates.GameLoop )]
        public void GameLoop_State()
        {
            if( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.GameLoop_State();
                }
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }

                switch( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                    break;

                    case 4:
                        // These snapshots are the values interaction 5 compares against to notice
                        // a death, a map change or a kid that has stopped moving.
                        _gameKidPreviousLocation = test_kid.Location;
                        _previousMapChangeCount = test_mapChangeCount;
                        _previousCharacterDeathCount = test_characterDeathCount;

                        // Only game map numbers 6, 8, 9, 10 and 13 are recognised, giving indexes
                        // 0 to 4 for the five path lists; any other value leaves the previous
                        // index in place, which starts at 0.
                        switch( test_currentMap )
                        {
                            case 6:
                                _automationCurrentMap = 0;
                            break;

                            case 8:
                                _automationCurrentMap = 1;
                            break;

                            case 9:
                                _automationCurrentMap = 2;
                            break;

                            case 10:
                                _automationCurrentMap = 3;
                            break;

                            case 13:
                                _automationCurrentMap = 4;
                            break;
                        }

                        _logger.Info( "               ######### Current Map = (" + _automationCurrentMap + "), Game Time = (" + test_timerCounter.Number + ")  #########" );

                    break;

                    case 5:
                        // A changed death count adds key 15 once, so a death state becomes
                        // expected only after one is seen; the new count is stored so the same
                        // death is not counted again.
                        if( test_characterDeathCount != _previousCharacterDeathCount )
                        {
                            _previousCharacterDeathCount = test_characterDeathCount;

                            if( !_automation.Flow.ContainsKey( string.Format( "{0}.0", 15 ) ) )
                            {
                                _logger.Info( "             ###############  Adding Death Flow State  ################" );

                                _automation.Flow.Add( string.Format( "{0}.0", 15 ), false );
                            }
                        }

                        if( test_mapChangeCount != _previousMapChangeCount )
                        {                             
                            _previousMapChangeCount = test_mapChangeCount;

                            // The key is added only when the collected gold is a multiple of 10,
                            // so gold of 20 or 0 qualifies and 23 does not; the stored count is
                            // updated either way, so a skipped change is not looked at again.
                            if( test_collectedGold % 10 == 0 && !_automation.Flow.ContainsKey( string.Format( "{0}.0", 17 ) ) )
                            {
                                _logger.Info( "             ###############  Adding MapTransition Flow State  ################" );

                                _automation.Flow.Add( string.Format( "{0}.0", 17 ), false );
                            }
                        }

                        // Check for Gold as long as if statement is not already true
                        if( !_gotAllTheGold )
                        {
                            // GettingAllTheGold returns false on every path, so this call repeats
                            // on each visit and moves the walk forward one step at a time.
                            _gotAllTheGold = GettingAllTheGold();
                        }
                        else
                        {
                            _gotAllTheGold = false;
                        }

                    break;
                }
            }
            catch( System.Exception e )
            {
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        /// <summary>
        /// Adds the portal key to the expected flow on first entry, then verifies it.
        /// </summary>
        [State( (int)EnumStates.Portal )]
        public void Portal_State()
        {
            if( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.Portal_State();
                }
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }

                switch( _currentInteraction )
                {
                    case 0:
                        // Key 14 is put into Flow before VerifyFlow runs, so the portal state
                        // becomes expected only once the run actually reaches it.
                        if( !_automation.Flow.ContainsKey( string.Format( "{0}.0", 14 ) ) )
                        {
                            _automation.Flow.Add( string.Format( "{0}.0", 14 ), false );
                        }

                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                    break;
                }
            }
            catch( System.Exception e )
            {
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        /// <summary>
        /// Resets the kid's path after a death so the next GettingAllTheGold click starts over.
        /// </summary>
        [State( (int)EnumStates.Death )]
        public void Death_State()
        {
            if( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.Death_State();
                }
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }
                switch( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                        
                        // Repeated failure to meet path will go all the way back to first portal in the map
                        if( _consecutiveDeathCount < 2 )
                        {
                            // _consecutiveDeathCount cycles 0, 1, 2 and back to 0: the first two
                            // deaths in a row increment it and the third resets it. Both branches
                            // set the path index to 0, so the next click targets PathToPortal1[0]
                            // of the current map.
                            _currentPortalPointOnPath = 0;
                            _consecutiveDeathCount++;
                        }
                        // Next death, will go back to starting gold point of map
                        else
                        {
                            _currentPortalPointOnPath = 0;
                            _consecutiveDeathCount = 0;
                        }                      
                    break;
                }
            }
            catch( System.Exception e )
            {
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        [State( (int)EnumStates.GameOver )]
        public void GameOver_State()
        {
            // Game over has no test steps; the base handler runs through EmptyAutomationState.
            _automation.EmptyAutomationState( base.GameOver_State, StateManager.State, StateManager.Interaction );
        }

        [State( (int)EnumStates.MapTransition )]
        public void MapTransition_State()
        {
            // Map transitions have no test steps; the base handler runs through
            // EmptyAutomationState, while the expected key 17 is added from GameLoop_State.
            _automation.EmptyAutomationState( base.MapTransition_State, StateManager.State, StateManager.Interaction );
        }

        /// <summary>
        /// Ends the run: verifies the flow at interaction 0 and posts the final result once at
        /// interaction 5.
        /// </summary>
        [State( (int)EnumStates.FinishActivity )]
        public void FinishActivity_State()
        {
            if( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.Finish_State();
                }
                catch( System.Exception e )
                {
                    _automation.LogActivityError( e, StateManager.State, StateManager.Interaction );
                }

                switch( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                    break;

                    case 5:
                        // The result is posted only once: the first call folds VerifyFlowAtEnd
                        // into _passed and posts it, then sets _posted so every later call only
                        // hands control back through AutomationLetsGo.
                        if( !_posted )
                        {
                            _passed = _automation.VerifyFlowAtEnd( _passed );
                            _posted = true;

                            _logger.Info( "            ################## Collected Gold = (" + test_collectedGold + ") - Map (" + _automationCurrentMap + ") ##################" );
                            _logger.Info( "Automation PostFinalResult - _passed = (" + _passed + ")" );
                            _automation.PostFinalResult( _passed );
                        }
                        else
                        {
                            _automation.AutomationLetsGo( this );
                        }
                    break;
                }
            }
            catch( System.Exception e )
            {
                _automation.LogAutomationError( e, StateManager.State, StateManager.Interaction );
            }
        }

        /// <summary>
        /// Holds one map's click path as an array of points. The class keeps a five-entry array of
        /// these, _MapExitsAndPortals, indexed by _automationCurrentMap; GettingAllTheGold clicks
        /// the points in order and starts over from the first when the path is used up.
        /// </summary>
        public struct Test_Maps
        {
            public Point[] PathToPortal1;

            public Test_Maps( Point[] pathToPortal1 )
            {
                PathToPortal1 = pathToPortal1;
            }
        }
        private readonly IDateTime _dateTime;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        // For automation testing, exit and portal points are defined for each map.  These define the 
        // path that the kid would take to get to each portal from the beginning (which they start at),
        // and thru other maps.
        private Test_Maps[] _MapExitsAndPortals = new Test_Maps[]
           { 
                 new Test_Maps( new Point[] 
                { 
                    //  Map 1 Gold point to a sequence of maps using the portal path
                    new Point( 150, 150 ),  //Portal 1-1 in Map 1
                    new Point( 150, 50 ),  //Portal 1-2
                    new Point( 50, 50 ),  //Portal 1-3
                    new Point( 50, 400 ),  //Exit Map South
                    new Point( 750, 450 ),  //Portal 3-6 in Map 3
                    new Point( 750, 75 ),  //Exit Map 2 at Top, and Gold for Map 2
                    new Point( 50, 200 )  //End in Map 2 at its gold point
                } ),

                new Test_Maps( new Point[] 
                { 
                    //Map 2 in map sequence
                    //Start at its gold point
                    new Point( 275, 150 ),  //Portal 2-12
                    new Point( 275, 250 ),  //Map 3 actually, if clicked on before 
                                            //having encountered a portal-to-portal click
                    new Point( 75, 250 ),  //Portal 2-5 
                    new Point( 175, 250 ), //Portal 2-10
                    new Point( 175, 350 ), //Portal 2-7
                    new Point( 225, 350 ), //Portal 2-9
                    new Point( 75, 350 ), //Portal 2-6
                    new Point( 75, 450 ), //Portal 2-1
                    new Point( 725, 450 ), //Portal 2-30
                    new Point( 425, 450 ),	//Portal 2-4
                    new Point( 425, 350 ), //Portal 2-3
                    new Point( 325, 350 ), //Portal 2-8
                    new Point( 425, 350 ), //Portal 2-3
                    new Point( 425, 250 ),  //Portal 2-11
                    new Point( 375, 250 ), //Portal 2-13
                    new Point( 375, 150 ), //Portal 2-14
                    new Point( 525, 150 ), //Portal 2-15 
                    new Point( 425, 150 ), //Portal 2-22
                    new Point( 425, 50 ),  //Portal 2-23
                    new Point( 75, 50 ),  //Portal 2-2
                    new Point( 725, 50 ),  //Portal 2-21
                    new Point( 625, 50 ),  //Portal 2-20
                    new Point( 625, 150 ),  //Portal 2-18
                    new Point( 725, 150 ),  //Portal 2-19
                    new Point( 625, 150 ),  //Portal 2-18
                    new Point( 625, 250 ),  //Portal 2-17
                    new Point( 725, 250 ),  //Portal 2-16
                    new Point( 525, 250 ),  //Portal 2-27
                    new Point( 525, 350 ),  //Portal 2-26
                    new Point( 725, 350 )  //Gold Point
                } ),

                new Test_Maps( new Point[] 
                { 
                    //Map 3 in map sequence
                    //Start at its gold point
                    new Point( 175, 150 ),  //Portal 3-8
                    new Point( 175, 275 ),  //Portal 3-5
                    new Point( 125, 275 ),  //Portal 3-7
                    new Point( 125, 425 ),  //Portal 3-1
                    new Point( 50, 425 ),  //Portal 3-4
                    new Point( 225, 425 ), //Portal 3-3
                    new Point( 125, 425 ), //Portal 3-1
                    new Point( 125, 275 ), //Portal 3-7
                    new Point( 350, 250 ), //Portal 3-17
                    new Point( 350, 450 ), //Map 4, if you click very near it while on a portal waypoint on the path
                    new Point( 350, 50 ), //Portal 3-9
                    new Point( 350, 225 ), //Portal 3-10
                    new Point( 425, 225 ), //Portal 3-11
                    new Point( 525, 260 ), //Portal 3-18, or Map 4
                    new Point( 625, 275 ), //Portal 3-21
                    new Point( 625, 350 ),  //Portal 3-12
                    new Point( 750, 350 ), //Portal 3-26
                    new Point( 625, 350 ), //Portal 3-12
                    new Point( 625, 425 ), //Portal 3-13
                    new Point( 525, 425 ), //Portal 3-16
                    new Point( 625, 425 ), //Portal 3-13
                    new Point( 625, 225 ), //Portal 3-20
                    new Point( 675, 225 ), //Portal 3-24
                    new Point( 675, 75 ),  //Portal 3-23
                    new Point( 575, 75 ),  //Portal 3-22
                    new Point( 750, 75 )  //Portal 3-25
                } ),

                new Test_Maps( new Point[] 
                {
                    // Map 4 in map sequence
                    // Start at Gold Point 
                    new Point( 125, 150 ),  //Portal 4-10 
                    new Point( 125, 250 ),  //Portal 4-7
                    new Point( 250, 250 ),  //Portal 4-16
                    new Point( 250, 375 ),  //Portal 4-15
                    new Point( 250, 175 ),  //Portal 4-13
                    new Point( 250, 250 ),  //Portal 4-16
                    new Point( 375, 250 ),  //Portal 4-17, or Map 3 if you click to fast
                    new Point( 375, 450 ),  //Map 6, if you click to fast
                    new Point( 550, 450 ), //Map 5, if you click too fast, otherwise Portal 4-18
                    new Point( 150, 450 ), //Portal 4-1
                    new Point( 150, 350 ),	//Portal 4-3
                    new Point( 50,350 ), //Portal 4-5
                    new Point( 50,450 ), //Portal 4-4
                    new Point( 450, 350 ), //Portal 4-19
                    new Point( 150, 50 ), //Portal 4-2
                    new Point( 50, 50 ), //Portal 4-6
                    new Point( 550, 300 ), //Portal 4-20
                    new Point( 725, 300 ), //Portal 4-24
                    new Point( 725, 250 ), //Portal 4-21
                    new Point( 725, 450 ), //Portal 4-25
                    new Point( 675, 450 ), //Portal 4-26
                    new Point( 725, 450 ), //Portal 4-25
                    new Point( 725, 300 ), //Portal 4-24
                    new Point( 550, 300 ), //Portal 4-20
                    new Point( 550, 125 ), //Portal 4-27
                    new Point( 625, 50 ), //Portal 4-30
                    new Point( 625, 125 ), //Portal 4-29
                    new Point( 725, 125 ), //Portal 4-23
                    new Point( 725, 50 ), //Portal 4-31
                    new Point( 675, 50 ), //Portal 4-28
                    new Point( 550, 400 ), //Portal 4-22
                    new Point( 450, 400 ), //Portal 4-33
                    new Point( 150, 50 )  //Portal 4-11
                } ),

                new Test_Maps( new Point[] 
                {
                    // Map 5 in map sequence
                    // Start at Gold Point 
                    new Point( 150, 150 ), //Portal 5-2
                    new Point( 150, 30 ), //Portal 5-1
                    new Point( 350, 30 ), //Portal 5-8
                    new Point( 325, 75 ), //Portal 5-7
                    new Point( 50, 25 ), //Portal 5-17
                    new Point( 275, 475 ), //Portal 5-9
                    new Point( 425, 325 ), //Portal 5-11
                    new Point( 425, 225 ), //Portal 5-12
                    new Point( 425, 325 ), //Portal 5-11
                    new Point( 525, 325 ), //Portal 5-10
                    new Point( 550, 350 ), //Portal 5-18
                    new Point( 675, 325 ), //Portal 5-16,
                    new Point( 725, 400 ), //Portal 5-21
                    new Point( 600, 350 ), //Portal 5-19
                    new Point( 525, 400 ), //Portal 5-20
                    new Point( 525, 450 ), //Portal 5-23
                    new Point( 775, 450 ), //Portal 5-22
                    new Point( 550, 30 ), //Portal 5-5
                    new Point( 650, 30 ), //Portal 5-3
                    new Point( 650, 150 ), //Portal 5-4
                    new Point( 775, 150 )  //Portal 5-6, end at the map gold point
                } )
           };

        // stores the number of deaths that occur without successfully getting to the next map.
        // This number is used to determine how far back to reset the current path point to 
        // attempting to get to the next map.  The expectation and purpose of this is to
        // test having to go back to the map's gold point when that situation occurs in real play.
        private int _consecutiveDeathCount;
         // Points to the current kid we are clicking to pick in character selection
        private int _kidIndex;

        // Debugging test code
        private bool _posted;
        /// <summary>
        /// Timer reading taken at interaction 0 of the Incorrect, SecondIncorrect and Correct
        /// states and compared later in the same state.
        /// </summary>
        private int previousTimerCount;
        /// <summary>
        /// Whether the current question is to be answered right at the first click; set per mode in
        /// IntroVideo_State or per question from the script in Questions_State.
        /// </summary>
        private bool answerCorrect;
        /// <summary>
        /// Result of the latest ClickPic call inside ClickAnAnswer; only the branch that follows it
        /// there reads the value.
        /// </summary>
        private bool clickAnswerDone;
        /// <summary>
        /// Holds the interaction read at the start of the latest handler call; each handler assigns
        /// it before its switch.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is set false by any failed check; in FinishActivity_State it is replaced
        /// by the value VerifyFlowAtEnd returns and then posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// False after ClickAnAnswer clicks a fake and true after it clicks the correct answer; the
        /// Incorrect, SecondIncorrect and Correct states check it against the state they are in.
        /// </summary>
        private bool correctAnswerExpected = true;
        /// <summary>
        /// Holds the latest result of GettingAllTheGold, which decides whether GameLoop_State calls
        /// it again.
        /// </summary>
        private bool _gotAllTheGold;
        private bool _kidPicked;
        /// <summary>
        /// Set once ClickVideo has played all three answer videos; cleared at interaction 0 of each
        /// question.
        /// </summary>
        private bool _playedAllVideos;
        /// <summary>
        /// Set when the replay state is reached, so Questions_State stops clicking the replay
        /// button for the current question.
        /// </summary>
        private bool _replayedIntroVideo;
        /// <summary>
        /// Kid position from the previous check; an unchanged position means the kid has stopped
        /// and the next path point may be clicked.
        /// </summary>
        private Point _gameKidPreviousLocation;
        /// <summary>
        /// Index of the next point to click in the current map's path; GettingAllTheGold advances
        /// it and wraps it to 0, Death_State sets it to 0.
        /// </summary>
        private int _currentPortalPointOnPath;
        /// <summary>
        /// Index into _MapExitsAndPortals, derived from test_currentMap in GameLoop_State.
        /// </summary>
        private int _automationCurrentMap;
        /// <summary>
        /// Start of the drag in progress; it is passed by ref to WalkToPoint on each step toward
        /// _EndPoint.
        /// </summary>
        private Point _BeginPoint;
        private Point _EndPoint;
        /// <summary>
        /// Index of the answer button whose video ClickVideo plays next; it runs 0, 1, 2 and wraps
        /// back to 0.
        /// </summary>
        private int _videoPlayedIndex;
        /// <summary>
        /// Map-change and death counters seen at GameLoop interaction 4 or at the last change
        /// noticed at interaction 5.
        /// </summary>
        private int _previousMapChangeCount;
        private int _previousCharacterDeathCount;
        /// <summary>
        /// Number of questions reached so far; its string form is the script key passed to
        /// GetAnswer.
        /// </summary>
        private int _questionIndex;
        /// <summary>
        /// Script entries copied from the automation in setupScripting; remains null when no script
        /// is copied.
        /// </summary>
        Dictionary<string, object> listScriptString;

        /// <summary>
        /// Clicks one answer according to _automation.State: 0 the first fake, 1 the second fake, 2
        /// the correct answer, 3 the checkmark. A click takes two calls through ClickPic, and State
        /// changes only when the click reports done, so a repeated call retries the same step.
        /// </summary>
        private void ClickAnAnswer()
        {
            // The first button flagged IsCorrectAnswer is used; if none is flagged the index stays
            // 0.
            int correctZeroBasedIndex = 0;
            int goodFake1ZeroBasedIndex = 0;
            int goodFake2ZeroBasedIndex = 0;

            // Get the location of the correct or the good fake answers
            for( int i = 0; i < test_wordButtons.Count; i++ )
            {
                if( test_wordButtons[ i ].IsCorrectAnswer )
                {
                    correctZeroBasedIndex = i;
                    break;
                }
            }

            // The two fakes are the other two of the first three buttons, so a correct index of 1
            // gives fakes 0 and 2; an index of 3 or more matches none of these branches and leaves
            // both fake indexes at 0.
            if( correctZeroBasedIndex == 0 )
            {
                goodFake1ZeroBasedIndex = 1;
                goodFake2ZeroBasedIndex = 2;
            }
            else if( correctZeroBasedIndex == 1 )
            {
                goodFake1ZeroBasedIndex = 0;
                goodFake2ZeroBasedIndex = 2;
            }
            else if( correctZeroBasedIndex == 2 )
            {
                goodFake1ZeroBasedIndex = 0;
                goodFake2ZeroBasedIndex = 1;
            }

            switch( _automation.State )
            {
                // First incorrect answer click
                case 0:                
                    // The click is marked as wrong before it is made, so the correctAnswerExpected
                    // check in the next Incorrect state passes.
                    correctAnswerExpected = false;

                    clickAnswerDone = ClickPic( test_wordButtons[ goodFake1ZeroBasedIndex ].ISprite, true );

                    // If the answer click has been processed, determine the next state to automate to.
                    if( clickAnswerDone )
                    {
                        // Both fake-click steps move to State 3, the checkmark; the Incorrect
                        // handlers then set State 1 or 2 for the next answer.
                        _automation.State = 3;
                    }

                break;

                // Second incorrect answer click
                case 1:
                    correctAnswerExpected = false;
   
                    clickAnswerDone = ClickPic( test_wordButtons[ goodFake2ZeroBasedIndex ].ISprite, true );

                    // If the answer click has been processed, determine the next state to automate to.
                    if( clickAnswerDone )
                    {
                        _automation.State = 3;
                    }

                break;

                // Correct answer click
                case 2:
                    // Marked before the click so the Correct state's interaction-0 check passes
                    // once the right answer is confirmed.
                    correctAnswerExpected = true;

                    clickAnswerDone = ClickPic( test_wordButtons[ correctZeroBasedIndex ].ISprite, true );

                    // If the answer click has been processed, determine the next state to automate to.
                    if( clickAnswerDone )
                    {
                        // From 2 the increment gives 3, so the checkmark is clicked next; from 3
                        // it gives 4, which no case handles, so later calls click nothing until a
                        // handler sets State again.
                        _automation.State++;
                    }

                break;

                case 3:
                    clickAnswerDone = ClickPic( test_checkmark, true );

                    if( clickAnswerDone )
                    {
                        _automation.State++;
                    }

                break;
            }
        }

        /// <summary>
        /// Plays the video of the answer button at _videoPlayedIndex. The index moves on only when
        /// ClickPic reports the click done; after button 2 it wraps to 0 and _playedAllVideos is
        /// set, so a full cycle plays buttons 0, 1 and 2 in turn.
        /// </summary>
        private void ClickVideo()
        {
            _logger.Info( "                 ###############  Clicking To Play Video = (" + _videoPlayedIndex + ")  ###############" );

            if( ClickPic( test_wordButtons[_videoPlayedIndex].test_play, true ) )
            {
                _videoPlayedIndex++;

                if( _videoPlayedIndex == 3 )
                {
                    _playedAllVideos = true;
                    _videoPlayedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Moves the kid one step along the current map's path per call and returns false on every
        /// path. While a click is held, the pointer is dragged from _BeginPoint toward _EndPoint,
        /// with 1.5f passed to WalkToPoint, and the button is released when WalkToPoint reports
        /// arrival. Once the kid's location stops changing between calls, it presses on the kid and
        /// aims the next drag at the next path point.
        /// </summary>
        private bool GettingAllTheGold()
        {
            // If still walking, return false
            if( _automation.Controller.IsProcessingClick )
            {
                // Don't release button, since it will release the click as soon as it is walked to destination.
                if( _automation.Controller.WalkToPoint( ref _BeginPoint, _EndPoint, 1.5f, true ) )
                {
                    // Releasing only on arrival ends the drag at the path point rather than part
                    // way there.
                    _automation.Controller.ReleaseMouseButton( 0 );
                }

                // The location is recorded during the drag so that, once the click ends, the
                // stillness check below compares against a fresh position.
                _gameKidPreviousLocation = test_kid.Location;

                return false;
            }

            // Kid has arrived at the previous path point
            if( _gameKidPreviousLocation == test_kid.Location )
            {
                // End of path - repeat the path back to map's gold point
                if( _currentPortalPointOnPath >= _MapExitsAndPortals[ _automationCurrentMap ].PathToPortal1.Length )
                {
                    // For example, map index 0 has seven points: after the seventh click the index
                    // is 7, which is not less than 7, so the next stop restarts at point 0 and the
                    // death streak is cleared.
                    _currentPortalPointOnPath = 0;
                    _consecutiveDeathCount = 0;
                }
                // Storing the same value again keeps the comparison below true, so the next point
                // is clicked in the same call that detected the stop.
                _gameKidPreviousLocation = test_kid.Location;
            }

            // Kid is not currently walking, and it is time to click on the next path point
            if( _gameKidPreviousLocation == test_kid.Location )
            {
                _logger.Info( "                 ###############  Following path - Clicking Location " + _MapExitsAndPortals[ _automationCurrentMap ].PathToPortal1[ _currentPortalPointOnPath ] + " ###############" );

                _BeginPoint = test_kid.Location;
                // The post-increment uses the current point as the target and leaves the index on
                // the one after it.
                _EndPoint = _MapExitsAndPortals[ _automationCurrentMap ].PathToPortal1[ _currentPortalPointOnPath++ ];

                // The press starts on the kid itself; later calls, while IsProcessingClick holds,
                // drag it toward _EndPoint and release it there.
                _automation.Controller.ClickOnPoint( test_kid.Location );
            }

            _gameKidPreviousLocation = test_kid.Location;

            return false;
        }

        /// <summary>
        /// Clicks a sprite over two calls: with no click in progress the sprite is pressed and
        /// false is returned; on a later call, with the click in progress, mouse button 0 is
        /// released and true is returned. Callers therefore repeat the call until it returns true.
        /// The centered flag goes to ClickOnSprite unchanged.
        /// </summary>
        private bool ClickPic( Interface.Sprites.ISprite IGraphic, bool centered = true )
        {
            if( !_automation.Controller.IsProcessingClick )
            {
                _automation.Controller.ClickOnSprite( IGraphic, centered );

                return false;
            }

            _automation.Controller.ReleaseMouseButton( 0 );

            return true;
        }

        /// <summary>
        /// Copies the automation's script into listScriptString unless TestType includes the
        /// Sequence flag, then logs whether a script is present and, when it has entries, how many.
        /// </summary>
        private void setupScripting()
        {
            // TestType is masked with Sequence, so Sequence combined with other flags still counts
            // as sequence mode.
            bool automationIsInSequenceMode = ( ( _automation.TestType & TestTypes.Sequence ) == TestTypes.Sequence );
            if( ( null != _automation.Script ) && !automationIsInSequenceMode )
            {
                _logger.Info( "@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL" );
                listScriptString = _automation.Script;
            }
            else
            {
                _logger.Info( "@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL" );
            }

            if( null != listScriptString )
            {
                // The count is logged only when there is at least one entry; an empty script logs
                // nothing further.
                if( 0 < listScriptString.Count )
                {
                    _logger.Info( "@@@@ DEBUG @@@@ - listScriptString.Count = ("+ listScriptString.Count + ")" );
                }
            }
            else
            {
                _logger.Info( "**** DEBUG **** listScriptString = null" );
            }
        }
    }
}
