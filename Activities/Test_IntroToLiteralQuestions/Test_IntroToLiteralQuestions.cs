/*
 * Drives the literal-questions activity automatically by subclassing it and overriding its state
 * handlers 1, 2, 4, 5 and 6. Each handler first runs the activity's own logic for that state, then
 * acts on the current interaction number: it verifies the expected flow, clicks sprites, or posts
 * the final result. The answer buttons come from the first question's correct letter, and the test
 * mode decides the path. Random mode submits the correct answer at once, while User mode submits a
 * wrong answer first and the correct one in state 5. Fields such as selectCnt and
 * _incorrectAnswerCount carry the click progress and the wrong-answer flag between calls.
 */
using Imagine.Activities.IntroToLiteralQuestions;
using Imagine.Automation;
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_IntroToLiteralQuestions
{
	/// <summary>
	/// Enabled for Random and User test modes; any other TestMode value leaves the answer-selection
	/// branches in State4 doing nothing.
	/// </summary>
	[AutomationActivityTest]
	[AutomationMode(TestModes.Random, true)]
	[AutomationMode(TestModes.User, true)]
	public class Test_IntroToLiteralQuestions : IntroToLiteralQuestions.IntroToLiteralQuestions
	{
		//---------fields---------

		private readonly IAutomation _automation;
		private readonly Imagine.Interface.Framework.ILogger _logger;
		/// <summary>
		/// Set once the final result has been posted in State6, so posting happens a single time
		/// and later calls hand control back instead.
		/// </summary>
		bool posted;
		/// <summary>
		/// Counts completed answer clicks within one question: 0 means an answer still has to be
		/// clicked, and any other value means Submit is clicked next.
		/// </summary>
		int selectCnt;
		private IButtonSprite _CorrectAnswer, _inCorrectAnswer;
		private List<IButtonSprite> _incorrect;
	    private List<IButtonSprite> _correct;
	    /// <summary>
	    /// Used as a flag: 1 after User mode has clicked a wrong answer, which makes AnswerToClick
	    /// pick the correct button next time; reset to 0 once the correct answer is clicked.
	    /// </summary>
	    private int _incorrectAnswerCount;
	    private DateTime _startTime;
	    private readonly Imagine.Interface.Primitives.IDateTime _dateTime;
        /// <summary>
        /// Starts true and is passed through VerifyFlowAtEnd before being posted as the run's
        /// result.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Holds the interaction read at the start of a state handler, so the switch acts on that
        /// value even if the activity's handler changes StateManager.Interaction.
        /// </summary>
        private int _currentInteraction = -1;
        

		//---------constructor---------

		/// <summary>Initializes a new instance of the <see cref="Test_IntroToLiteralQuestions"/> class.</summary>
		public Test_IntroToLiteralQuestions(ActivityDependencies dependencies, IAutomation auto)
			: base(dependencies)
		{
			_automation = auto;
			_logger = dependencies.Logger;

			// Registers this activity with the automation before the expected flow is built.
			_automation.SetupAutomation(this, true);
			// Each entry is "state.interaction", so this adds "1.0". The list expects states 1, 2,
			// 4, 5 and 6 at interaction 0, matching the VerifyFlow calls below; state 3 is not
			// listed.
			_automation.Flow.Add(string.Format(1 + ".{0}", 0));
			_automation.Flow.Add(string.Format(2 + ".{0}", 0));
			_automation.Flow.Add(string.Format(4 + ".{0}", 0));
			_automation.Flow.Add(string.Format(5 + ".{0}", 0));
			_automation.Flow.Add(string.Format(6 + ".{0}", 0));
		}

		//---------events---------

		#region Automatically Generated Methods

		[State(1)]
		public void State1()
		{
			// When the automation asks to stop, the activity exits through LetsGo and skips the
			// remaining steps.
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
                _currentInteraction = StateManager.Interaction;
				// Activity exceptions are logged separately from automation exceptions, so a
				// failure in the activity's own code still lets the automation step below run.
				try
				{
					Introduction();
				}
                catch (Exception ex) 
				{ 
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case (0):
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;

                    // Interaction 9 uses a two-step click: a call with no click in progress clicks
                    // the literal text, and a later call while the click is processing releases
                    // the button.
                    case (9):

                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }

                        else
                        {
                         _automation.Controller.ClickOnSprite(_LiteralText);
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
				try
				{
					StoryPage();
				}
                catch (Exception ex) 
				{ 
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case (0):
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;

                    case (18):

                        // Only releases a held mouse button here and clicks nothing new.
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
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
				try
				{
					ChooseAnswer();
				}
				catch (Exception ex) 
				{ 
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case (0):
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						// Picks the answer button for the coming click once the state is entered,
						// before interaction 3 uses it.
						AnswerToClick();
						
						break;

                    // Resets the click counter so interaction 3 begins by selecting an answer.
                    case (2):
                        selectCnt = 0;
                        break;

                    // First the answer is pressed and released, and selectCnt is incremented on
                    // the release. After that, each call clicks or releases Submit. Random clicks
                    // the correct button; User clicks a wrong one and flags it.
                    case (3):
                        if (selectCnt == 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                                selectCnt++;
                            }
                            else
                            {
                                if (_automation.TestMode == TestModes.Random)
                                {
                                    _automation.Controller.ClickOnSprite(_CorrectAnswer);
                                }
                                if (_automation.TestMode == TestModes.User)
                                {
                                    _automation.Controller.ClickOnSprite(_inCorrectAnswer);
                                    _incorrectAnswerCount = 1;
                                }
                            }
                        }
                        else
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }

                            else
                            {
                                _automation.Controller.ClickOnSprite(_SubmitButton);
                            }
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
				try
				{
					IncorrectAnswer();
				}
				catch (Exception ex) 
				{ 
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case (0):
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);

                        // Releases any click still held from the submission in state 4.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }

						break;

                    // With _incorrectAnswerCount at 1 from state 4, AnswerToClick now chooses the
                    // correct button in User mode.
                    case (6):
                        selectCnt = 0;
                        AnswerToClick();
                        break;

                    // The same press, release and submit sequence as in State4, except that it
                    // always clicks the correct answer and clears the wrong-answer flag.
                    case (7):
                        if (selectCnt == 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                                selectCnt++;
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(_CorrectAnswer);
                                _incorrectAnswerCount = 0;
                            }
                        }
                        else
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(_SubmitButton);
                            }
                        }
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
				try
				{
					CorrectAnswer();	
				}
				catch (Exception ex) 
				{ 
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case (0):
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;

                    // The first call at interaction 8 checks the whole flow and posts the result.
                    // Every later call at this interaction lets the automation finish the
                    // activity.
                    case (8):
                        if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;
                            _logger.Info("Automation Post Final Results (" + _passed + ").");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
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

		#endregion

        /// <summary>
        /// Maps the three answer buttons to whether each one is correct for the first question
        /// only. For letter "B" the result is {button0: false, button1: true, button2: false}. A
        /// letter other than A, B or C leaves every value false.
        /// </summary>
        private Dictionary<IButtonSprite, Boolean> GetAnswers()
        {
            var checkAnswerA = false;
            var checkAnswerB = false; 
            var checkAnswerC = false;
		    switch (test_introToLiteralQuestionsData.QuestionDatas[0].CorrectAnswerLetter)
		    {
        		case "A":
        		    checkAnswerA = true;
         		    break;
        		case "B":
        		    checkAnswerB = true;
         		    break;
        		case "C":
        		   checkAnswerC = true;
         		    break;
        	}
		    return new Dictionary<IButtonSprite, bool>()
		               {
		                   {test_answerButton[0], checkAnswerA},
		                   {test_answerButton[1], checkAnswerB},
		                   {test_answerButton[2], checkAnswerC}
		               };
		}

	    /// <summary>
	    /// Sets the button that the next answer click will use. Each GetAnswers call builds a new
	    /// dictionary over the same button objects, so the lookups inside the filters still match
	    /// the keys.
	    /// </summary>
	    private void AnswerToClick()
	    {
            if (_automation.TestMode == TestModes.Random)
            {
                _correct = new List<IButtonSprite>();
                foreach (var answer in GetAnswers().Keys.Where(answer => GetAnswers()[answer]))
                {
                    _correct.Add(answer);
                }
                _CorrectAnswer = _correct[0];
            }

	        if (_automation.TestMode == TestModes.User)
	        {
	            // No wrong answer has been given yet, so the first incorrect button is chosen. For
	            // correct letter "A" the incorrect list is [button1, button2], and button1 is
	            // picked.
	            if (_incorrectAnswerCount == 0)
	            {
	                _incorrect = new List<IButtonSprite>();
	                foreach (var answer in GetAnswers().Keys.Where(answer => !GetAnswers()[answer]))
	                {
	                    _incorrect.Add(answer);
	                }

	                _inCorrectAnswer = _incorrect[0];
	            }
	            else
	            {
                    _correct = new List<IButtonSprite>();
	                foreach (var answer in GetAnswers().Keys.Where(answer => GetAnswers()[answer]))
	                {
	                    _correct.Add(answer);
	                }
                    _CorrectAnswer = _correct[0];
	            }
	        }
	    }
	}
}
