/*
 * Drives the showdown spelling game under automation by overriding each game state: every override
 * replays the base state, logs any exception from it as an activity error, and then either checks
 * the expected flow or simulates mouse input for the current interaction. State 2 prepares each
 * word at interaction 3 and clicks one ball per tick at interaction 4, held back both by the word
 * audio and by a 250 ms throttle through the shared _clicked time. States 3, 4 and 5 compare the
 * outcome the game reached with the test mode or the recorded answer, and clear _passed on a
 * mismatch. State 6 posts the final result once and then keeps asking automation to leave.
 */
namespace Imagine.Activities.Test_SpellBallShowdown
{
    using Automation;
    using Helpers;
    using Interface.Activities;
    using Interface.Attributes;
    using Interface.Framework;
    using Interface.Manager;
    using Interface.Primitives;
    using Interface.Scenes;
    using Interface.Sprites;
    using System;
    using Imagine.Activities;
    using Imagine.Activities.SpellBallShowdown;
    using SpellBallShowdown;

    /// <summary>
    /// Test driver for the showdown variant of the game. Besides the fixed modes, the
    /// HonorTheAnswers mode adds expected states one question at a time, based on GetAnswer.
    /// </summary>
    [AutomationActivityTestAttribute]
    [AutomationMode(TestModes.AllCorrect, true)]
    [AutomationMode(TestModes.AllIncorrect, true)]

    public class Test_SpellBallShowdown : SpellBallShowdown
    {
        /// <summary>
        /// This is the minimum gap in milliseconds between simulated clicks, longer than in the
        /// plain spell ball driver.
        /// </summary>
        private const int MinWaitTime = 250;
        /// <summary>
        /// Each override copies StateManager.Interaction here before the base state runs, so its
        /// switch acts on the interaction the tick started with even if the base state moves it on.
        /// </summary>
        private int _currentInteraction = 0;
        /// <summary>
        /// Holds "correct" or "incorrect", set by the last ball picked in State2. State5 reads it
        /// to decide whether a miss was expected, and it is null until the first pick.
        /// </summary>
        private string _spell;
        private DateTime _started;
        /// <summary>
        /// Set to true when a word is presented at interaction 3 and cleared by a_Stopped.
        /// Interaction 4 clicks nothing while it is true.
        /// </summary>
        private bool _audioPlaying;
        /// <summary>
        /// Makes sure a_Stopped is subscribed to the word clips only once, however many times
        /// interaction 2 runs.
        /// </summary>
        private bool _audioSetup;
        /// <summary>
        /// Position in CurrentWord of the next letter to click. It is reset to 0 at interaction 3
        /// and in State5, and it moves forward only after a ball passes its hit test and is
        /// clicked.
        /// </summary>
        private int _letterindex;
        /// <summary>
        /// This is the 1-based question counter used as the GetAnswer key. It is incremented when
        /// each word is presented.
        /// </summary>
        private int _questionNum;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once the final result has been posted in State6. From then on, State6 only asks
        /// automation to leave.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Time of the last simulated click. Because it starts at construction time, the first
        /// click also waits MinWaitTime.
        /// </summary>
        private DateTime _clicked;
        /// <summary>
        /// Every time reading in this class goes through this source, so the throttle is measured
        /// on the injected clock.
        /// </summary>
        private IDateTime _dateTime;
        // Quick accessor to the EndTest
        private bool _letsGo { get { return this._automation.EndTest; } set { this._automation.EndTest = value; } }

        /// <summary>
        /// Starts true. The result checks in States 3, 4 and 5 only ever set it to false, and
        /// State6 passes it through VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Chooses the branch of the ball loop. It is set for each word at interaction 3, and in
        /// any mode other than the three checked there it keeps its earlier value, which starts as
        /// true.
        /// </summary>
        private bool _correctSpelling = true;
        /// <summary>
        /// One flag per ball slot, indexed by the ball's "index" var, cleared for each word so that
        /// no ball is clicked twice in one word. An index of 8 or more throws, and the outer catch
        /// of State2 logs it.
        /// </summary>
        private readonly bool[] _used = new bool[8];

        /// <summary>
        /// SetupAutomation runs before SetFlow, because SetFlow reads TestMode and fills the
        /// automation's Flow.
        /// </summary>
        public Test_SpellBallShowdown(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies)
        {
            this._automation = auto;
            this._logger = dependencies.Logger;
            this._automation.SetupAutomation(this, true);
            this._dateTime = dateTime;
            this._started = this._dateTime.Now;
            this._clicked = this._dateTime.Now;
            this.SetFlow();
        }

        /// <summary>
        /// State 1 needs no input, so the base state is only passed to EmptyAutomationState
        /// together with the current state and interaction.
        /// </summary>
        [State(1)]
        public new void State1()
        {
            this._automation.EmptyAutomationState(() => base.State1(), base.StateManager.State, base.StateManager.Interaction);
        }

        [State(2)]
        public new void State2()
        {
            // Once automation asks to end, the state hands off to LetsGo and skips both the base
            // state and any input.
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = base.StateManager.Interaction;
                // A failure inside the game's own state is logged as an activity error and does
                // not stop the automation step below. Only failures in the driver code reach the
                // outer catch.
                try
                {
                    base.State2();
                }
                catch (Exception ex)
                {
                    this._automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    // At interaction 0, the "2.0" entry is checked against the expected flow.
                    case 0:
                        this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                        break;
                    // Subscribes a_Stopped to every word clip. Any clip that stops clears
                    // _audioPlaying, which is what lets interaction 4 start clicking.
                    case 2:
                        if (!this._audioSetup)
                        {
                            foreach (IAudio audio in base.Words)
                            {
                                audio.Stopped += new AudioEventHandler(this.a_Stopped);
                            }
                            this._audioSetup = true;
                        }
                        break;
                    case 3:

                        this._logger.Info("***DEBUG*** - Begin 2.3");


                        // Incremented before GetAnswer, so the first word asks for answer "1".
                        this._questionNum++;
                        this._audioPlaying = true;
                        //Loop through and set all the values to false.
                        for (var i = 0; i < this._used.Length; i++)
                        {
                            this._used[i] = false;
                        }
                        // AllCorrect and AllIncorrect fix the spelling choice for every word.
                        // HonorTheAnswers decides it for each question from the recorded answers.
                        if (this._automation.TestMode == TestModes.AllCorrect)
                        {
                            this._logger.Info("Spell " + base.CurrentWord + " correct");
                            this._correctSpelling = true;
                        }
                        if (this._automation.TestMode == TestModes.AllIncorrect)
                        {
                            this._correctSpelling = false;
                            this._logger.Info("Spell " + base.CurrentWord + " incorrect");
                        }
                        if (this._automation.TestMode == TestModes.HonorTheAnswers)
                        {
                            // GetAnswer is keyed by the question number as a string, so the third
                            // word reads answer "3". A true answer expects state 3, and a false
                            // answer expects states 4 and 5.
                            if (this._automation.GetAnswer(this._questionNum.ToString()))
                            {
                                this._logger.Info("Spell " + base.CurrentWord + " correct");
                                this._correctSpelling = true;
                                // Flow entries are added only if missing, so words that repeat an
                                // outcome add no duplicates.
                                if (!this._automation.Flow.ContainsKey(string.Format("{0}.0", 3)))
                                {
                                    this._automation.Flow.Add(string.Format("{0}.0", 3));
                                }

                               
                            }
                            else
                            {
                                this._correctSpelling = false;
                                this._logger.Info("Spell " + base.CurrentWord + " incorrect");
                                if (!this._automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                                {
                                    this._automation.Flow.Add(string.Format("{0}.0", 4));
                                }
                                if (!this._automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                                {
                                    this._automation.Flow.Add(string.Format("{0}.0", 5));
                                }
                            }
                        }


                        // Resetting here, rather than in the result states, starts each word at
                        // its first letter.
                        this._letterindex = 0;

                        break;
                    // Each tick clicks at most one ball, after passing three gates in order: the
                    // 250 ms throttle, the audio wait, and no click still in progress.
                    case 4:
                        // The throttle is checked before the audio check, so neither the log line
                        // nor a click happens within 250 ms of the last click.
                        if ((this._dateTime.Now - this._clicked).TotalMilliseconds < MinWaitTime)
                            break;

                        this._logger.Info("*** DEBUG *** - Begin 2.4");
                        if (this._audioPlaying)
                        {
                            break;
                        }

                        // A click that is still being processed is not overlapped. The button is
                        // released in the else branch instead, and the letter is retried on a
                        // later tick.
                        if (!this._automation.Controller.IsProcessingClick)
                        {
                            this._logger.Info("_letterindex is set to: " + this._letterindex);
                            // This throws if the index has passed the end of the word, and the
                            // outer catch logs it.
                            char letter = base.CurrentWord[this._letterindex];

                            // The first unused ball in Basketballs order that qualifies is taken,
                            // and the break after it limits each tick to one ball.
                            foreach (IGraphic ball in base.Basketballs)
                            {
                                int index = (int)ball.Vars["index"];
                                string letter2 = (string)ball.Vars["letter"];
                                if (this._correctSpelling == true)
                                {
                                    // For example, with word letter 'C', a ball whose letter is
                                    // "c" matches, because "c".ToUpper() is "C". With word letter
                                    // 'a', a ball whose letter is "A" does not match, because "A"
                                    // differs from "a" in both comparisons.
                                    this._logger.Info("*** DEBUG *** - _correctSpelling");
                                    // This matches the letter exactly, or matches a ball letter
                                    // that equals it once upper-cased. It does not match a
                                    // lower-case ball letter against an upper-case word letter.
                                    if (!this._used[index] && (letter2 == letter.ToString() || letter2.ToUpper() == letter.ToString()))
                                    {


                                        this._spell = "correct";
                                        // The ball is marked used before the hit test, so a ball
                                        // that fails the test is skipped for the rest of the word.
                                        // If no unused matching ball remains, no click is made and
                                        // _letterindex stays where it is.
                                        this._used[index] = true;
                                        this._automation.Controller.SetMousePosition(this._automation.Controller.GetCenterPoint(ball, 0f, 0f));
                                        // Unlike the plain driver, the letter index only moves
                                        // forward when the hit test succeeds. Otherwise the ball
                                        // stays used and the next matching ball is tried on a
                                        // later tick.
                                        if (ball.HitTest(this._automation.Controller.GetCenterPoint(ball, 0f, 0f)))
                                        {
                                            // ClickOnBall stamps _clicked, which starts a new 250
                                            // ms wait before the next letter.
                                            this.ClickOnBall(ball);
                                            this._letterindex++;
                                        }
                                        break;
                                    }
                                }
                                else
                                {
                                    this._logger.Info("*** DEBUG *** - _INcorrectSpelling");
                                    // In incorrect mode, the first unused ball is clicked no
                                    // matter what its letter is.
                                    if (!this._used[index])
                                    {

                                        // The WordMissed state (5) is expected only after the
                                        // first spelling attempt.
                                        if (!this._automation.Flow.ContainsKey(string.Format("{0}.0", 5)) && this.test_timesSpelled == 1)
                                            this._automation.Flow.Add(string.Format("{0}.0", 5));

                                        // Marking the pick as "incorrect" is what lets State5
                                        // accept the miss that follows.
                                        this._spell = "incorrect";
                                        this._used[index] = true;
                                        this._automation.Controller.SetMousePosition(this._automation.Controller.GetCenterPoint(ball, 0f, 0f));
                                        if (ball.HitTest(this._automation.Controller.GetCenterPoint(ball, 0f, 0f)))
                                        {
                                            this.ClickOnBall(ball);
                                            this._letterindex++;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Releases the held button so that the pending click can finish before
                            // the next pick.
                            this._automation.Controller.ReleaseMouseButton(0, false);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Driver failures land here, such as reading CurrentWord past its last letter.
                // They are logged as automation errors and the tick ends.
                this._automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        /// <summary>
        /// The judgement is made only at interaction 0, the first tick of this state.
        /// </summary>
        [State(3)]
        public new void State3()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State3();
                }
                catch (Exception ex)
                {
                    this._automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
                int currentInteraction = this._currentInteraction;
                if (currentInteraction == 0)
                {
                    // Checks "3.0" against the expected flow. In HonorTheAnswers mode, that entry
                    // exists only if interaction 3 of State2 added it for a true answer.
                    this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);

                    // Reaching this state counts as a failure in incorrect mode, or when the
                    // recorded answer for this question is false.
                    if (this._automation.TestMode == TestModes.AllIncorrect)
                    {

                        this._logger.Error(String.Format("Test mode is AllIncorrect and we hit the incorrect answer state. The only way to hit this is if the letters are not scrambled so the word is spelled out correctly for the student. Spelled Word = {0} and Target Word is = {1} and Dataset = {2}", base.test_spelledWord, base.CurrentWord, base.DataSet));
                        this._passed = false;
                    }
                    if (this._automation.TestMode == TestModes.HonorTheAnswers)
                    {
                        // _questionNum was incremented when the word was presented, so this reads
                        // the answer for the word just spelled. For example, if answer "2" is
                        // false, reaching state 3 on the second word fails the run.
                        if (this._automation.GetAnswer(this._questionNum.ToString())==false)
                        {
                        this._logger.Error(String.Format("Test mode is AllIncorrect and we hit the incorrect answer state. The only way to hit this is if the letters are not scrambled so the word is spelled out correctly for the student. Spelled Word = {0} and Target Word is = {1} and Dataset = {2}", base.test_spelledWord, base.CurrentWord, base.DataSet));
                        this._passed = false;
                        }

                    }
                }
            }

            catch (Exception ex)
            {
                this._automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
            }
        }
        /// <summary>
        /// This mirrors State3 with the opposite expectation.
        /// </summary>
        [State(4)]
        public new void State4()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State4();
                }
                catch (Exception ex)
                {
                    this._automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
                int currentInteraction = this._currentInteraction;
                if (currentInteraction == 0)
                {
                    // Checks "4.0" against the expected flow. In HonorTheAnswers mode, that entry
                    // is added only after a false answer.
                    this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);

                    // Reaching this state counts as a failure in correct mode, or when the
                    // recorded answer for this question is true.
                    if (this._automation.TestMode == TestModes.AllCorrect)
                    {
                        this._logger.Error(String.Format("Test mode is AllCorrect and we hit the incorrect answer state. Spelled Word = {0} and Target Word is = {1}", base.test_spelledWord, base.CurrentWord));
                        this._passed = false;
                    }

                    if (this._automation.TestMode == TestModes.HonorTheAnswers)
                    {
                        // A true answer for the current question means the word should have been
                        // spelled right, so reaching this state fails the run.
                        if (this._automation.GetAnswer(this._questionNum.ToString()))
                        {

                        this._logger.Error(String.Format("Test mode is AllCorrect and we hit the incorrect answer state. Spelled Word = {0} and Target Word is = {1}", base.test_spelledWord, base.CurrentWord));
                        this._passed = false;
                        }

                    }
                }
            }

            catch (Exception ex)
            {
                this._automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Reaching this state is expected after a miss.
        /// </summary>
        [State(5)]
        public new void State5()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State5();
                }
                catch (Exception ex)
                {
                    this._automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
                int currentInteraction = this._currentInteraction;
                if (currentInteraction == 0)
                {
                    // In AllIncorrect mode, "5.0" is listed from the start. In HonorTheAnswers
                    // mode, it is added by a false answer or by the first incorrect pick.
                    this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                    // A miss is valid only if the last click was made in incorrect mode.
                    if (this._spell != "incorrect")
                    {
                        // This check only clears _passed and writes no log line, unlike the checks
                        // in States 3 and 4.
                        this._passed = false;
                    }
                    // Resets the index so that the next spelling attempt starts at the word's
                    // first letter.
                    this._letterindex = 0;
                }
            }
            catch (Exception ex)
            {
                this._automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
            }
        }
        /// <summary>
        /// The final result is handled at interaction 5, and interaction 0 only checks the flow.
        /// </summary>
        [State(6)]
        public new void State6()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State6();
                }
                catch (Exception ex)
                {
                    this._automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                        break;
                    case 5:
                        // Verifying, logging and posting all happen on one tick. Each tick after
                        // that asks automation to leave the activity.
                        if (!this._posted)
                        {
                            // VerifyFlowAtEnd receives the running result, and its return value
                            // replaces the result before it is logged and posted.
                            this._passed = this._automation.VerifyFlowAtEnd(this._passed);
                            // _posted is set before logging and posting. If PostFinalResult
                            // throws, the outer catch logs it, and later ticks go to
                            // AutomationLetsGo instead of posting again.
                            this._posted = true;
                            this._logger.Info("Final result: " + this._passed + " TestMode: " + this._automation.TestMode + " Dataset: " + base.DataSet);
                            this._automation.PostFinalResult(this._passed);
                        }
                        else
                        {
                            this._automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                this._automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Only interaction 43 of the reward screen is used to leave the activity.
        /// </summary>
        [State(-9999)]
        public new void RewardScreenState()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.RewardScreenState();
                }
                catch (Exception ex)
                {
                    this._automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
                int currentInteraction = this._currentInteraction;
                if (currentInteraction == 43)
                {
                    this._automation.AutomationLetsGo(this);
                }
            }
            catch (Exception ex)
            {
                this._automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Any word clip stopping clears the flag, not only the clip of the current word.
        /// </summary>
        private void a_Stopped(object sender, AudioEventArgs e)
        {
            this._audioPlaying = false;
        }

        /// <summary>
        /// The press handlers are added on every click and remove themselves when they fire. The
        /// click time is stamped before the click is issued, so the throttle counts from the moment
        /// of the click.
        /// </summary>
        private void ClickOnBall(ISprite ball)
        {
            ball.PressBegan += ball_PressBegan;
            ball.PressEnded += ball_PressEnded;
            this._clicked = this._dateTime.Now;
            this._automation.Controller.ClickOnSprite(ball, true, 0, 0f, 0f, 10, null);
        }

        /// <summary>
        /// Logs only when Verbose is set, then unsubscribes so that the handler does not build up
        /// across clicks.
        /// </summary>
        private void ball_PressEnded(object sender, PressEventArgs e)
        {
            if (this._automation.Verbose)
            {
                this._logger.Debug("Click Ended");
            }
            ISprite sprite = (ISprite)sender;
            sprite.PressEnded -= ball_PressEnded;
        }
        /// <summary>
        /// Does the same as ball_PressEnded for the start of the press.
        /// </summary>
        private void ball_PressBegan(object sender, PressEventArgs e)
        {
            if (this._automation.Verbose)
            {
                this._logger.Debug("Click Began");
            }
            ISprite sprite = (ISprite)sender;
            sprite.PressBegan -= ball_PressBegan;
        }

        /// <summary>
        /// The fixed modes list every expected state up front. HonorTheAnswers lists only the
        /// common states, and the per-word states are added as each question is presented.
        /// </summary>
        private void SetFlow()
        {
			// Each entry is a "state.interaction" key. For example, string.Format("{0}.0", 3)
			// gives "3.0". AllCorrect expects 1, 2, 3 and 6.
			if (this._automation.TestMode == TestModes.AllCorrect)
            {
                this._automation.Flow.Add(string.Format("{0}.0", 1));
                this._automation.Flow.Add(string.Format("{0}.0", 2));
                this._automation.Flow.Add(string.Format("{0}.0", 3));
                this._automation.Flow.Add(string.Format("{0}.0", 6));
            }
			// AllIncorrect expects the wrong-answer state 4 and the miss state 5 in place of state
			// 3.
			if (this._automation.TestMode == TestModes.AllIncorrect)
            {
                this._automation.Flow.Add(string.Format("{0}.0", 1));
                this._automation.Flow.Add(string.Format("{0}.0", 2));
                this._automation.Flow.Add(string.Format("{0}.0", 4));
                this._automation.Flow.Add(string.Format("{0}.0", 5));
                this._automation.Flow.Add(string.Format("{0}.0", 6));
            }
            // HonorTheAnswers starts with only the common states 1, 2 and 6. A mode other than
            // these three leaves Flow unchanged.
            if (this._automation.TestMode == TestModes.HonorTheAnswers)
            {
                this._automation.Flow.Add(string.Format("{0}.0", 1));
                this._automation.Flow.Add(string.Format("{0}.0", 2));
                this._automation.Flow.Add(string.Format("{0}.0", 6));
            }
        }
    }
}
