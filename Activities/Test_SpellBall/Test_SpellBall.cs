/*
 * Runs the SpellBall activity automatically for testing by overriding each state method: it runs
 * the base state, then acts on the interaction number it read before the base state ran. Each
 * state ends the activity via LetsGo when CheckToEndActivity says so, logs base-state failures
 * apart from its own, and reports interaction 0 to VerifyFlow against the list that SetFlow builds
 * in the constructor. ShowLetters clicks balls one letter per call and records in _spell which
 * spelling it made; Swoosh and Miss check that value and clear _passed on a mismatch.
 * ActivityComplete then verifies, logs and posts _passed one step per call. The _clicked timestamp
 * and the _audioPlaying flag, cleared by audio Stopped events, decide when the next click may
 * happen.
 */
namespace Imagine.Activities.Test_SpellBall
{
    using Automation;
    using Interface.Activities;
    using Interface.Attributes;
    using Interface.Framework;
    using Interface.Manager;
    using Interface.Primitives;
    using Interface.Scenes;
    using Interface.Sprites;
    using System;
    using Imagine.Activities;
    using Imagine.Activities.SpellBall;
    using SpellBall;

    /// <summary>
    /// Marks the class for automation and declares the two test modes it handles; the code branches
    /// on _automation.TestMode being AllCorrect or AllIncorrect.
    /// </summary>
    [AutomationActivityTestAttribute]
    [AutomationMode(TestModes.AllCorrect, true)]
    [AutomationMode(TestModes.AllIncorrect, true)]

    public class Test_SpellBall : SpellBall
    {
        /// <summary>
        /// Minimum gap in milliseconds between the last recorded click and the next automated
        /// click, used by the tutorial states and by ShowLetters.
        /// </summary>
        private const int MinWaitTime = 200;
        /// <summary>
        /// Interaction number copied before the base state runs, so each switch acts on the
        /// interaction the state was entered with even if the base state changes it.
        /// </summary>
        private int _currentInteraction = 0;
        /// <summary>
        /// Set to "correct" or "incorrect" when ShowLetters clicks a ball; Swoosh expects "correct"
        /// and Miss expects "incorrect". It is null until the first such click.
        /// </summary>
        private string _spell;
        /// <summary>
        /// Running total of 2 points per ball clicked in correct-spelling mode; ActivityComplete
        /// compares it with base.Score.Number.
        /// </summary>
        private int _automationScore = 0;
        /// <summary>
        /// True while word audio is assumed to be playing; set at ShowLetters interaction 0,
        /// cleared by a_Stopped, and no letter is clicked while it is true.
        /// </summary>
        private bool _audioPlaying;
        /// <summary>
        /// Ensures the Stopped handlers are attached to the word audio once only, so repeat visits
        /// to interaction 4 don't add duplicate handlers.
        /// </summary>
        private bool _audioSetup;
        /// <summary>
        /// Position in CurrentWord of the next letter to click; advanced after each click and reset
        /// to 0 by Swoosh and Miss for the next word.
        /// </summary>
        private int _letterindex;
        /// <summary>
        /// Overall result; starts true, is cleared by any wrong animation, then goes through
        /// VerifyFlowAtEnd before being logged and posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Selects which balls ShowLetters picks; set from the test mode at interaction 0 and keeps
        /// its last value for any other mode.
        /// </summary>
        private bool _correctSpelling = true;
        /// <summary>
        /// One flag per ball, indexed by the ball's "index" var, marking balls already clicked for
        /// the current word; the array has 8 slots, so indices must be 0 to 7.
        /// </summary>
        private readonly bool[] _used = new bool[8];
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once the result steps in ActivityComplete are done; after that, interaction 2 hands
        /// control to AutomationLetsGo.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Time of the last ClickOnBall; starts at construction time, so the first click also waits
        /// MinWaitTime.
        /// </summary>
        private DateTime _clicked;
        /// <summary>
        /// Injected clock that supplies every Now reading used for the click waits.
        /// </summary>
        private readonly IDateTime _dateTime;

        /// <summary>
        /// _automation must be assigned before SetupAutomation and SetFlow run, because SetFlow
        /// reads _automation.TestMode and _automation.Flow.
        /// </summary>
        public Test_SpellBall(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies)
        {
            this._automation = auto;
            this._logger = dependencies.Logger;
            this._automation.SetupAutomation(this, true);
            // Initialize the DateTime field
            this._dateTime = dateTime;
            this._clicked = dateTime.Now;
            this.SetFlow();
        }

        /// <summary>
        /// Hands base.Intro to EmptyAutomationState with the current state and interaction; no
        /// clicks are made here.
        /// </summary>
        [State(IntroState)]
        public new void Intro()
        {
            this._automation.EmptyAutomationState(() => base.Intro(), base.StateManager.State, base.StateManager.Interaction);
        }

        /// <summary>
        /// Tutorial step: at interaction 6, once MinWaitTime has passed since the last click, moves
        /// the mouse to TutorialBallToClick and clicks it. If a click is still being processed, it
        /// releases the button instead, and a later call makes the click.
        /// </summary>
        [State(2)]
        public new void State2()
        {
            // When automation signals the end, LetsGo is called and the base state is not run at
            // all.
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            // The outer try catches automation errors; the inner try lets a failing base state be
            // logged as an activity error while the automation steps below still run.
            try
            {
                this._currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State2();
                }
                catch (Exception ex)
                {
                    this._automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
                // Interaction 0 reports the state to VerifyFlow; SetFlow filled the Flow list with
                // the state codes expected for this mode and dataset.
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                        break;
                    case 6:
                        // Example: a click at t=1000 ms and a call at t=1150 give 150 < 200, so
                        // nothing happens; a call at t=1200 or later goes on to click.
                        if ((this._dateTime.Now - this._clicked).TotalMilliseconds < MinWaitTime)
                            break;

                        this._logger.Info("Tutorial: Press D");
                        this._automation.Controller.SetMousePosition(this._automation.Controller.GetCenterPoint(base.TutorialBallToClick, 0f, 0f));
                        // Release and click alternate across calls, so a click still in progress
                        // is never stacked on by a new one.
                        if (!this._automation.Controller.IsProcessingClick)
                        {
                            this.ClickOnBall(base.TutorialBallToClick);
                        }
                        else
                        {
                            this._automation.Controller.ReleaseMouseButton(0, true);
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
        /// Same tutorial pattern as State2, acting at interaction 1 on TutorialBallToClick.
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
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                        break;
                    case 1:
                        if ((this._dateTime.Now - this._clicked).TotalMilliseconds < MinWaitTime)
                            break;
                        this._logger.Info("Tutorial: Press A");
                        this._automation.Controller.SetMousePosition(this._automation.Controller.GetCenterPoint(base.TutorialBallToClick, 0f, 0f));
                        if (!this._automation.Controller.IsProcessingClick)
                        {
                            this.ClickOnBall(base.TutorialBallToClick);
                        }
                        else
                        {
                            this._automation.Controller.ReleaseMouseButton(0, true);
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
        /// Same tutorial pattern as State3, acting at interaction 1 on TutorialBallToClick.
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
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                        break;
                    case 1:
                        if ((this._dateTime.Now - this._clicked).TotalMilliseconds < MinWaitTime)
                            break;
                        this._logger.Info("Tutorial: Press D");
                        this._automation.Controller.SetMousePosition(this._automation.Controller.GetCenterPoint(base.TutorialBallToClick, 0f, 0f));
                        if (!this._automation.Controller.IsProcessingClick)
                        {
                            this.ClickOnBall(base.TutorialBallToClick);
                        }
                        else
                        {
                            this._automation.Controller.ReleaseMouseButton(0, true);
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
        /// Hands base.State5 to EmptyAutomationState; no clicks are made here.
        /// </summary>
        [State(5)]
        public new void State5()
        {
            this._automation.EmptyAutomationState(() => base.State5(), base.StateManager.State, base.StateManager.Interaction);
        }

        /// <summary>
        /// Spells CurrentWord by clicking balls. Interaction 0 resets the per-word flags and picks
        /// correct or incorrect spelling. Interaction 4 hooks the audio Stopped events. Interaction
        /// 6 clicks at most one ball per call, once audio has stopped and MinWaitTime has passed.
        /// </summary>
        [State(ShowLettersState)]
        public new void ShowLetters()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            // Points earned on this call only: 2 for a correct-mode click, otherwise 0. They are
            // added to _automationScore at the end of the click pass.
            int num = 0;
            try
            {
                this._currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.ShowLetters();
                }
                catch (Exception ex)
                {
                    this._automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                        // Clicking waits until a_Stopped clears this flag, so letters are not
                        // clicked over the word audio.
                        this._audioPlaying = true;
                        //Loop through and set all the values to false.
                        for (int i = 0; i < this._used.Length;i++ )
                        {
                            this._used[i] = false;
                        }
                        // If the mode is neither AllCorrect nor AllIncorrect, _correctSpelling
                        // keeps its previous value, which is true at first.
                        if (this._automation.TestMode == TestModes.AllCorrect)
                        {
                            this._correctSpelling = true;
                            this._logger.Info("Spell " + base.CurrentWord + " correct");    
                        }
                        if (this._automation.TestMode == TestModes.AllIncorrect)
                        {
                            this._correctSpelling = false;
                            this._logger.Info("Spell " + base.CurrentWord + " incorrect");
                        }
                        
                        break;
                    case 4:
                        
                        if (!this._audioSetup)
                        {
                            // A Stopped event from any word's audio clears _audioPlaying,
                            // whichever word was playing.
                            foreach (IAudio audio in base.Words)
                            {
                                audio.Stopped += new AudioEventHandler(this.a_Stopped);
                            }
                            this._audioSetup = true;
                        }
                        break;

                    case 6:
                        if (this._audioPlaying)
                        {
                            break;
                        }

                        // Same 200 ms rule as the tutorial states, written as a TimeSpan
                        // comparison.
                        if (this._dateTime.Now - this._clicked < new TimeSpan(0, 0, 0, 0, MinWaitTime))
                            break;

                        if (!this._automation.Controller.IsProcessingClick)
                        {
                            // If _letterindex has passed the end of the word, this indexer throws
                            // and the outer catch logs it as an automation error.
                            char letter = base.CurrentWord[this._letterindex];
                            
                            // Balls are scanned in order, and the first unused ball that fits the
                            // mode's rule is chosen; if none fits, nothing is clicked and
                            // _letterindex stays the same.
                            foreach (IGraphic ball in base.Basketballs)
                            {
                                int index = (int)ball.Vars["index"];
                                string letter2 = base.BBalls[index].Letter;
                                // Correct mode compares letters without regard to case; for the
                                // word "Dog" at index 0, a ball showing "d" matches 'D'.
                                if (this._correctSpelling == true)
                                {
                                    if (!this._used[index] && letter2.ToLower() == letter.ToString().ToLower())
                                    {
                                        this._spell = "correct";
                                        num += 2;
                                        this._used[index] = true;
                                        this._automation.Controller.SetMousePosition(this._automation.Controller.GetCenterPoint(ball, 0f, 0f));
                                        // If the ball's centre fails its own hit test, the loop
                                        // ends without a click and _letterindex stays, but the
                                        // ball is already flagged used.
                                        if (!ball.HitTest(this._automation.Controller.GetCenterPoint(ball, 0f, 0f)))
                                        {
                                            break;
                                        }
                                        this.ClickOnBall(ball);
                                        this._letterindex++;
                                        break;
                                    }

                                } 
                                else
                                {
                                    
                                    // Incorrect mode takes the first unused ball whose letter
                                    // differs from the target, comparing with case; a ball "D"
                                    // counts as different from target 'd'. No points are added in
                                    // this mode.
                                    if (!this._used[index] && letter2 != letter.ToString())
                                    {
                                        this._spell = "incorrect";
                                        this._used[index] = true;
                                        this._automation.Controller.SetMousePosition(this._automation.Controller.GetCenterPoint(ball, 0f, 0f));
                                        if (!ball.HitTest(this._automation.Controller.GetCenterPoint(ball, 0f, 0f)))
                                        {
                                            break;
                                        }
                                        this.ClickOnBall(ball);
                                        this._letterindex++;
                                        break;
                                    }
                                }
                            }
                            // Adds 2 after a correct-mode pick, otherwise 0.
                            this._automationScore += num;
                        }
                        else
                        {
                            // A click is still in progress, so the mouse button is released and a
                            // later call continues spelling.
                            this._automation.Controller.ReleaseMouseButton(0, false);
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
        /// At interaction 0 checks that the correct-word animation follows a correct spelling; any
        /// other _spell value, including null, marks the test failed. Resets _letterindex either
        /// way.
        /// </summary>
        [State(SwooshState)]
        public new void Swoosh()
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
                    base.Swoosh();
                }
                catch (Exception ex)
                {
                    this._automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
                int currentInteraction = this._currentInteraction;
                if (currentInteraction == 0)
                {
                    this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                    if (this._spell != "correct")
                    {
                        this._logger.Error("***FAILED**** \"correct\" word animation with an incorrect spelling " + base.CurrentWord + " vs " + base.SpelledWord);
                        this._passed = false;
                    }
                    else
                        this._logger.Info("***Pass**** \"correct\" word animation with a correct spelling " + base.CurrentWord + " == " + base.SpelledWord);
                    this._letterindex = 0;
                }
            }
            catch (Exception ex)
            {
                this._automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        /// <summary>
        /// At interaction 0 checks that the incorrect-word animation follows an incorrect spelling;
        /// any other _spell value fails the test. Resets _letterindex either way.
        /// </summary>
        [State(MissState)]
        public new void Miss()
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
                    base.Miss();
                }
                catch (Exception ex)
                {
                    this._automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
                int currentInteraction = this._currentInteraction;
                if (currentInteraction == 0)
                {
                    this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                    if (this._spell != "incorrect")
                    {
                        this._logger.Error("***FAILED**** \"incorrect\" word animation with a correct spelling " + base.CurrentWord + " vs " + base.SpelledWord);
                        this._passed = false;
                    }
                    else 
                        this._logger.Info("***Pass**** \"incorrect\" word animation with an incorrect spelling " + base.CurrentWord + " != " + base.SpelledWord);
                    this._letterindex = 0;
                }
            }
            catch (Exception ex)
            {
                this._automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Hands base.GameOver to EmptyAutomationState; no clicks are made here.
        /// </summary>
        [State(GameOverState)]
        public new void GameOver()
        {
            this._automation.EmptyAutomationState(() => base.GameOver(), base.StateManager.State, base.StateManager.Interaction);
        }

        /// <summary>
        /// At interaction 2, runs one result step per call, keyed by _automation.State: 0 runs
        /// VerifyFlowAtEnd, 1 logs the result, 2 posts it, and 3 sets _posted. Later calls then run
        /// AutomationLetsGo, so it takes at least five calls at interaction 2.
        /// </summary>
        [State(ActivityCompleteState)]
        public new void ActivityComplete()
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
                    base.ActivityComplete();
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
                    case 2:
                        if (!this._posted)
                        {
                            switch (this._automation.State)
                            {
                                case 0:
                                    // VerifyFlowAtEnd receives the current result and its return
                                    // value replaces _passed, so a flow check can still change the
                                    // outcome.
                                    this._passed = this._automation.VerifyFlowAtEnd(this._passed);
                                    this._automation.State++;
                                    break;
                                case 1:
                                    this._logger.Info("Final result: " + this._passed + " TestMode: " + this._automation.TestMode + " Dataset: " + base.DataSet);
                                    this._automation.State++;
                                    break;
                                case 2:
                                    this._automation.PostFinalResult(this._passed);
                                    this._automation.State++;
                                    break;
                                case 3:
                                    this._posted = true;
                                    break;
                            }
                            if (base.Score.Number == this._automationScore)
                            {
                                break;
                            }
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
        /// Hands base.StateForceCorrect to EmptyAutomationState; no clicks are made here.
        /// </summary>
        [State(ForceCorrect)]
        public new void StateForceCorrect()
        {
            this._automation.EmptyAutomationState(() => base.StateForceCorrect(), base.StateManager.State, base.StateManager.Interaction);
        }

        /// <summary>
        /// Reward screen state; automation hands control to AutomationLetsGo only when entered at
        /// interaction 43.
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
        /// Attached to every word's audio in ShowLetters; clearing the flag allows the next letter
        /// click.
        /// </summary>
        private void a_Stopped(object sender, AudioEventArgs e)
        {
            this._audioPlaying = false;
        }

        /// <summary>
        /// Attaches one-shot press handlers, then records _clicked before clicking, so the
        /// MinWaitTime gap is measured from when the click started.
        /// </summary>
        private void ClickOnBall(ISprite ball)
        {
            ball.PressBegan += ball_PressBegan;
            ball.PressEnded += ball_PressEnded;
            this._clicked = this._dateTime.Now;
            this._automation.Controller.ClickOnSprite(ball, true, 0, 0f, 0f, 10, null);
        }

        private void ball_PressEnded(object sender, PressEventArgs e)
        {
            if (this._automation.Verbose)
            {
                this._logger.Debug("Click Ended");
            }
            ISprite sprite = (ISprite)sender;
            // Detaches itself, so each ClickOnBall's handler logs at most one press end.
            sprite.PressEnded -= ball_PressEnded;
        }

        private void ball_PressBegan(object sender, PressEventArgs e)
        {
            if (this._automation.Verbose)
            {
                this._logger.Debug("Click Began");
            }
            ISprite sprite = (ISprite)sender;
            // Detaches itself, so each ClickOnBall's handler logs at most one press start.
            sprite.PressBegan -= ball_PressBegan;
        }

        /// <summary>
        /// Fills _automation.Flow with the state codes expected in order, each written as
        /// "state.0". AllCorrect on dataset 1 gives 1.0, 2.0, 3.0, 4.0, 5.0, 6.0, 7.0, 9.0, 10.0;
        /// other datasets leave out 2.0 to 5.0. AllIncorrect uses 8.0 in place of 7.0 and adds 12.0
        /// at the end.
        /// </summary>
        private void SetFlow()
        {
            if (this._automation.TestMode == TestModes.AllCorrect)
            {
                // string.Format("{0}.0", 1) yields "1.0", the state number followed by interaction
                // 0.
                this._automation.Flow.Add(string.Format("{0}.0", 1));
                if (base.DataSet == 1)
                {
                    this._automation.Flow.Add(string.Format("{0}.0", 2));
                    this._automation.Flow.Add(string.Format("{0}.0", 3));
                    this._automation.Flow.Add(string.Format("{0}.0", 4));
                    this._automation.Flow.Add(string.Format("{0}.0", 5));
                }
                this._automation.Flow.Add(string.Format("{0}.0", 6));
                this._automation.Flow.Add(string.Format("{0}.0", 7)); 
                this._automation.Flow.Add(string.Format("{0}.0", 9));
                this._automation.Flow.Add(string.Format("{0}.0", 10));
            }
            if (this._automation.TestMode == TestModes.AllIncorrect)
            {
                this._automation.Flow.Add(string.Format("{0}.0", 1));
                if (base.DataSet == 1)
                {
                    this._automation.Flow.Add(string.Format("{0}.0", 2));
                    this._automation.Flow.Add(string.Format("{0}.0", 3));
                    this._automation.Flow.Add(string.Format("{0}.0", 4));
                    this._automation.Flow.Add(string.Format("{0}.0", 5));
                }
                this._automation.Flow.Add(string.Format("{0}.0", 6));
                this._automation.Flow.Add(string.Format("{0}.0", 8));
                this._automation.Flow.Add(string.Format("{0}.0", 9));
                this._automation.Flow.Add(string.Format("{0}.0", 10));
                this._automation.Flow.Add(string.Format("{0}.0", 12));
            }
        }
    }
}
