/*
 * Scripts an automated run of the LetterShapesAndSounds activity whose choices depend on the
 * parity of DataSet. An even set traces the letter twice and picks only correct letters. An odd
 * set keeps replaying the trace and picks wrong letters before the correct ones. Each state runs
 * its base method under a try that logs activity errors, then acts on the interaction it was
 * entered with. Letter buttons are queued in state 5 and drained by SelectLetter in states 5, 31
 * and 32, which records each pick. State 31 checks the picks, posts the final result once and then
 * hands off to AutomationLetsGo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.LetterShapesAndSounds;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.UI;
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Interface.Manager;

namespace Imagine.Activities.Test_LetterShapesAndSounds
{
    /// <summary>
    /// Subclasses the activity and hides its state methods with new versions, each bound to a state
    /// number by its State attribute.
    /// </summary>
    [AutomationActivityTest]
    public class Test_LetterShapesAndSounds : LetterShapesAndSounds.LetterShapesAndSounds
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private int _currentInteraction = -1;
        /// <summary>
        /// Set while the mouse is held on the letter for tracing; interaction -1 only walks the
        /// path while it is true.
        /// </summary>
        private bool startDraw = false;
        /// <summary>
        /// Number of replays already requested at interaction 14 of the trace state for an even
        /// DataSet.
        /// </summary>
        private int draws = 0;
        /// <summary>
        /// Index into Arrow.LastPathRan of the path segment being traced.
        /// </summary>
        private int currentPath = 0;
        /// <summary>
        /// Cursor position passed by ref to WalkPath so it carries across calls. It is reset to the
        /// letter's location plus the segment's start point for each new segment.
        /// </summary>
        private Point startingPoint;

        private bool _letsGo // validate if its exit time
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value ; }
        }
        private bool _passed = true;
        /// <summary>
        /// Whether the letter picked last by SelectLetter was marked correct; states 31 and 32
        /// check it at interaction 0.
        /// </summary>
        private bool PressedCorrectLetter = true;
        /// <summary>
        /// Number of SelectLetter calls. State 31 expects 2 for an even DataSet and 6 for an odd
        /// one.
        /// </summary>
        private int TotalClickCount = 0;
        /// <summary>
        /// Letter buttons still to click, in order; filled at interaction 4 of state 5.
        /// </summary>
        private Queue<IGraphic> _lettersToClick = new Queue<IGraphic>();
        /// <summary>
        /// Set once the final result is posted; after that, interaction 5 of state 31 hands off to
        /// AutomationLetsGo.
        /// </summary>
        private bool posted = false;
        public override bool IsPrintingEnabled { get { return true; } }
        /// <summary>
        /// Registers the expected flow entries. State 32 is added only for an odd DataSet, since
        /// only then does the script pick a wrong letter. DataSet is read after the base
        /// constructor has run.
        /// </summary>
        public Test_LetterShapesAndSounds(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this);
            
            _automation.Flow.Add(string.Format("{0}.0", 1));  //Initialize() start + Introduction start
			_automation.Flow.Add(string.Format("{0}.0", 2));  //IntroduceLetter() start
            _automation.Flow.Add(string.Format("{0}.0", 3));  //TraceLetter() start
            _automation.Flow.Add(string.Format("{0}.0", 4));  //SelectFirstLetterOfWord() start
            _automation.Flow.Add(string.Format("{0}.0", 5));  //Practice() start
            _automation.Flow.Add(string.Format("{0}.0", 31));  //Correct() start
            if (DataSet % 2 != 0) { //odd=fail
                _automation.Flow.Add(string.Format("{0}.0", 32)); //Incorrect() start
            }
        }
        #region States

        [State(1)]
        public new void Initialize()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.Initialize();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    
                    switch (_currentInteraction)
                    {
                        // After the flow check at interaction 0, the UtilBar is disabled if it is
                        // showing.
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            if(UtilBar.IsShowing == true){  //set back to false
                                _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                                UtilBar.Disable();
                            }
                            break;
                        case 21:
                            // Clicks the letter sprite only when no earlier click is still being
                            // processed, so repeated calls at this interaction start no second
                            // click.
                            if (!_automation.Controller.IsProcessingClick)
                            {
                                ClickSprite(GLetter);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(2)]
        public new void State2()
        {
            // IntroduceLetter needs no input; it is passed to EmptyAutomationState with the
            // current state and interaction.
            _automation.EmptyAutomationState(IntroduceLetter, StateManager.State, StateManager.Interaction);
        }

        [State(3)]
		public new void State3()
		{ //dataset mod2 == 0, trace correct, !=0 trace incorrect
            // Checks only the EndTest flag, which the DrawingError handler below sets.
            CheckLetsGo();
            
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                base.TraceLetter();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    
                    // Runs on every call while the trace is active. WalkPath is called only once
                    // drawing has started and a segment remains; when it returns true, the next
                    // segment is prepared and its start point set. With two segments: index 0
                    // finishes, so 1 is prepared; then 1 finishes, the index becomes 2 and the
                    // bounds test stops further walking.
                    case -1:
                        if (startDraw && currentPath < Arrow.LastPathRan.Length && _automation.Controller.WalkPath(ref startingPoint, GLetter, Arrow.LastPathRan[currentPath]))
                        {
                            currentPath++;
                            if (currentPath < Arrow.LastPathRan.Length)
                            {
                                _automation.Controller.PreparePath(Arrow.LastPathRan[currentPath]);
                                startingPoint = GLetter.Location + Arrow.LastPathRan[currentPath].StartPoint;
                            }
                            
                        }
                        break;
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Any drawing error fails the run and sets EndTest, so the next
                        // CheckLetsGo leaves the activity.
                        DrawingArea.DrawingError += (sender, args) =>
                        {
                           _logger.Error("Letter Trace Failed");
                           _passed = false;
                           _letsGo = true;
                        };
                        // The drawing area is prepared at 1024 by 1024 only when the letter is 25
                        // units wide or less.
                        if (GLetter.Width <= 25)
                            DrawingArea.PrepareForDrawing(1024, 1024);
                        break;
					case 8:  

                        // Starts tracing from the first segment, at the letter's location offset
                        // by that segment's start point.
                        currentPath = 0;
                        startingPoint = GLetter.Location + Arrow.LastPathRan[currentPath].StartPoint;
                        _automation.Controller.PreparePath(Arrow.LastPathRan[currentPath]);
                        break;
                    case 9:
                        // Presses only once at the start point; startDraw also enables walking at
                        // interaction -1.
                        if (!startDraw)
                        {
                            startDraw = true;
                            _automation.Controller.ClickOnPoint(GLetter.Location + Arrow.LastPathRan[currentPath].StartPoint);
                        }
                        break;
                    case 10:
                        // Ends the stroke and stops the walk at interaction -1.
                        _automation.Controller.ReleaseMouseButton(0, true);
                        startDraw = false;
                        break;
                    case 14:
                        // An even DataSet asks to play again on the first visit and moves on on
                        // the second, so the letter is traced twice. An odd DataSet always plays
                        // again.
                        if (DataSet % 2 == 0)
                        {   //Real world - dataSet%2 = correct, else = wrong
                            if (draws == 0)
                            {
                                draws++;
                                OnPlayAgainButton();  
                            }
                            else
                            {
                                OnMoveOnButton();
                            }
                        }
                        else
                        {
                            OnPlayAgainButton();  
                        }
                        break;
                    case 11:
                        break;
                    case 12:
                        break;
                    case 13:
                        break;
						
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
		}
      
        [State(4)]		
		public new void State4()
		{
            CheckLetsGo();

			try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.SelectFirstLetterOfWord();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
				switch (_currentInteraction)
                {
                    case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Releases a click still in progress. Interaction 8 starts a new click on
                    // GFirstLetter4 only when none is in progress.
                    case 5:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        break;
					case 8:
                        if (!_automation.Controller.IsProcessingClick)
						{
                            ClickSprite(GFirstLetter4);
						}
						break;
					
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
		}
   
		[State(5)]		
		public new void State5()
		{
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.Practice();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 4:
                            // An even DataSet queues only buttons whose "correct" var is true. An
                            // odd one queues all wrong buttons and then all correct ones, so its
                            // first pick leads to the Incorrect state. A "correct" value that is
                            // not a bool makes the cast throw, and the outer catch logs it.
                            if (DataSet % 2 == 0)
                            {   //Real world - dataSet%2 = correct, else = wrong
                                GButtons.Where(x => ((bool)x.Vars["correct"]) == true).ToList().ForEach(_lettersToClick.Enqueue);
                            }
                            else
                            {
                                GButtons.Where(x => ((bool)x.Vars["correct"]) == false).ToList().ForEach(_lettersToClick.Enqueue);
                                GButtons.Where(x => ((bool)x.Vars["correct"]) == true).ToList().ForEach(_lettersToClick.Enqueue); //click 1 bad answer then correct
                            }
                            break;
                        case 5:
                            // Each call either finishes a click in progress by releasing a held
                            // button, or picks the next queued letter.
                            if (_automation.Controller.IsProcessingClick)
                            {
                                if (_automation.Controller.IsMouseButtonPressed(0))
                                {
                                    _automation.Controller.ReleaseMouseButton(0);
                                }
                            }
                            else
                            {
                                SelectLetter();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
		}
         
        [State(31)]		
		public new void State31()
		{
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.Correct();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Reaching Correct after a wrong pick fails the run.
                            if (!PressedCorrectLetter)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - Correct Letter was expected to be pressed and wasn't.");
                                _passed = false;
                            }
                            break;
                        case 5:
                            // Until the result is posted, each call either releases a held click,
                            // picks another letter while the base activity's CorrectClicks is not
                            // 2, or checks the total pick count once it is 2.
                            if (!posted)
                            {
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    if (_automation.Controller.IsMouseButtonPressed(0))
                                    {
                                        _automation.Controller.ReleaseMouseButton(0);
                                    }
                                }
                                else if (CorrectClicks != 2) //choose letter when not in processingClick
                                {
                                    SelectLetter();
                                }
                                else if(!posted)  //correct = 2
                                {
                                    if (DataSet % 2 == 0)
                                    {
                                        // An even DataSet expects two picks in total; an odd one
                                        // expects six.
                                        if (TotalClickCount != 2)
                                        {
                                            _logger.Error("**AUTOMATION TEST FAILED** - TotalClickCount for Even dataset, should have been 2, but was (" + TotalClickCount + ")");
                                            _passed = false;
                                        }
                                    }
                                    else
                                    {
                                        if (TotalClickCount != 6)
                                        {
                                            _logger.Error("**AUTOMATION TEST FAILED** - TotalClickCount for Even dataset, should have been 6, but was (" + TotalClickCount + ")");
                                            _passed = false;
                                        }
                                    }
                                }
                                // Posting depends only on CorrectClicks and posted, so it happens
                                // on the same call in which CorrectClicks is first seen as 2. The
                                // return value of VerifyFlowAtEnd is what is posted.
                                if (CorrectClicks == 2 && !posted)
                                {
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.PostFinalResult(_passed);
                                    posted = true;
                                }
                            }
                            else {
                                // After posting, each later call at interaction 5 hands off to
                                // AutomationLetsGo.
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
		}

      
        [State(32)]
        public new void State32()
		{
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.Incorrect();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Reaching Incorrect when the last pick was marked correct fails the
                            // run.
                            if (PressedCorrectLetter == true)   //incorrect
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - InCorrect Letter was expected to be pressed and wasn't.");
                                _passed = false;
                            }
                            break;
                        case 5:
                        // Interactions 5 and 6 share the release-or-pick step.
                        case 6:
                            if (_automation.Controller.IsProcessingClick)
                            {
                                if (_automation.Controller.IsMouseButtonPressed(0))
                                {
                                    _automation.Controller.ReleaseMouseButton(0);
                                }
                            }
                            else
                            {
                                SelectLetter();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
		}
     
        /// <summary>
        /// Hooks the press handlers before clicking, so mouse button 0 is released as soon as the
        /// sprite reports that a press began. All three handlers are removed when the press ends.
        /// Returns the Point given by the controller's click.
        /// </summary>
        private Point ClickSprite(ISprite sprite, bool center = true)
        {
            sprite.PressBegan += Test_LetterShapesAndSounds_PressBegan;
            sprite.Pressed += sprite_Pressed;
            sprite.PressEnded += Test_LetterShapesAndSounds_PressEnded;
            return _automation.Controller.ClickOnSprite(sprite, center);
        }

        void sprite_Pressed(object sender, PressEventArgs e)
        {
            ((ISprite)sender).Pressed -= sprite_Pressed;
        }

        /// <summary>
        /// Releases mouse button 0 on the first press start, then stops listening for later ones.
        /// </summary>
        void Test_LetterShapesAndSounds_PressBegan(object sender, PressEventArgs e)
        {
            ((ISprite)sender).PressBegan -= Test_LetterShapesAndSounds_PressBegan;
            _automation.Controller.ReleaseMouseButton(0);
        }

        /// <summary>
        /// Detaches every handler that ClickSprite attached, so a later click on the same sprite
        /// starts with a fresh set.
        /// </summary>
        void Test_LetterShapesAndSounds_PressEnded(object sender, PressEventArgs e)
        {
            var snd = (ISprite)sender;
            snd.PressBegan -= Test_LetterShapesAndSounds_PressBegan;
            snd.Pressed -= sprite_Pressed;
            snd.PressEnded -= Test_LetterShapesAndSounds_PressEnded;
        }
        #endregion

        #region Local events

        /// <summary>
        /// Leaves the activity once EndTest is set, whether by the DrawingError handler or by the
        /// automation.
        /// </summary>
        public void CheckLetsGo()
        {
            if (_letsGo)
            {
                LetsGo();
            }
        }

        public void SelectLetter()
        { //for odd dataset, click bad answer then good answer
            
            // Dequeue throws on an empty queue, for example if a pick is needed before state 5 has
            // filled it. The calling state's outer catch logs that as an automation error.
            var s = _lettersToClick.Dequeue();
            PressedCorrectLetter = (bool)s.Vars["correct"];
            TotalClickCount++;
            ClickSprite(s);
        }
        #endregion
    }
}
