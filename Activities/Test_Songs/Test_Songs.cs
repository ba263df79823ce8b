/*
 * Drives the Songs activity automatically as a test, pressing and releasing letter sprites and
 * checking that each clicked letter ends up grayed. The constructor registers the expected flow
 * points for the current DataSet, and each State method runs the base activity handler before its
 * scripted input. A letter takes two calls: one presses it and the next releases it and advances
 * _letterIndex. This is because _isDone alternates between them, and the State1, State2 and State3
 * handlers share that flag and index. Once every letter has been handled, the result is posted
 * once, guarded by posted, and the following call hands control back through AutomationLetsGo.
 */
using Imagine.Interface.Attributes;

namespace Imagine.Activities.Test_Songs
{
	using QuaviTix;
	using Extensions;

	using Automation;
	using Automation.Extensions;

	using Interface;
	using Interface.UI;
	using Interface.Sprites;
	using Interface.Extensions;
	using Interface.Framework;

	using System;
	using System.Linq;

	using Imagine.Activities.Songs;


	[AutomationActivityTest]
	public class Test_Songs : Songs
	{
		/// <summary>
		/// Letter keys picked at State1 interaction 0, used to look up sprites in Letters in
		/// shuffled order.
		/// </summary>
		private char[] _letters;
		/// <summary>
		/// Index of the next letter to click; it only advances after a release, so index minus one
		/// is the letter most recently clicked.
		/// </summary>
		private int _letterIndex;

		private int _currentInteraction = -1;
		/// <summary>
		/// Starts true and is cleared by any grayed check that fails; VerifyFlowAtEnd's return
		/// value then replaces it.
		/// </summary>
		private bool _passed = true;
		/// <summary>
		/// posted stops the final result from being posted twice; _isDone starts true so the first
		/// scripted step is a press, not a release.
		/// </summary>
		private bool
			posted,
			_isDone = true;

		private readonly IAutomation _automation;
		private readonly ILogger _logger;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Imagine.Activities.Test_Songs.Test_Songs"/> class.
		/// </summary>
		/// <param name="dependencies">Dependencies.</param>
		/// <param name="auto">Auto.</param>
		public Test_Songs(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
		{
			this._automation = auto;
			this._logger = dependencies.Logger;

			// SetFlow reads DataSet and fills _automation.Flow, so it runs after the automation
			// has been set up on this activity.
			this._automation.SetupAutomation(this, true);
			this.SetFlow();
		}

		/// <summary>
		/// State1
		/// </summary>
		[State(1)]
		public void State1()
		{
			// When the automation reports the run should end, the activity proceeds with LetsGo
			// and no scripted step runs.
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				// Captured before the base handler runs, so the switch below acts on the
				// interaction that was current on entry.
				this._currentInteraction = StateManager.Interaction;
				// Activity failures are logged apart from automation failures, so an exception in
				// PlaySong still lets the scripted step below run.
				try { this.PlaySong(); }
				catch (Exception ex)
				{
					this._automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
				}

				switch (this._currentInteraction)
				{
					case 0: // Intro			
						this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
						UtilBar.LegacyHide(true);

						// Builds 'a' through 'z' as 26 chars and shuffles them with the activity's
						// RandomFactory.
						var alphabet = Enumerable.Range(0, 'z' - 'a' + 1).Select(x => (char)('a' + x)).ToList();
						alphabet.Shuffle(this.RandomFactory);

						// Builds the chars with codes 1 through 10, cast straight from the ints.
						var numbers = Enumerable.Range(1, 10).Select(x => (char)x).ToList();
						numbers.Shuffle(this.RandomFactory);

						// DataSet 3 and 7 use all 26 shuffled letters, DataSet 6 uses the ten
						// number chars, and every other DataSet uses the first seven shuffled
						// letters.
						switch (DataSet)
						{
							case 3:
							case 7:
								this._letters = alphabet.ToArray();
								break;
							case 6:
								this._letters = numbers.ToArray();
								break;
							default:
								this._letters = alphabet.Take(7).ToArray();
								break;
						}
						break;
					case 6: // Click first letter
						// For DataSet 8 and above, no letters are clicked; the flow is verified,
						// the result is posted and control is handed back, all in one call.
						if (DataSet >= 8)
						{
							this._passed = this._automation.VerifyFlowAtEnd(this._passed);
							this.posted = true;
							this._logger.Info("Final result: " + this._passed + " Dataset: " + DataSet);
							this._automation.PostFinalResult(this._passed);

							this._automation.AutomationLetsGo(this);
						}
						else if (this._isDone)
						{
							// Press half of a click: the mouse goes down on the sprite for the
							// current letter, and the next call at this interaction releases it.
							this._automation.Controller.ClickOnSprite(Letters[this._letters[this._letterIndex]]);
							this._isDone = false;
						}
						else
						{
							// mouse up on the current letter graphic
							this._automation.Controller.ReleaseMouseButton();
							// The release completes the click, so the index moves on only here;
							// for example, with seven letters and index 6, this makes it 7.
							this._isDone = true;

							// select the next letter
							this._letterIndex += 1;
						}
						break;
				}

			}
			catch (Exception ex)
			{
				this._automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		/// <summary>
		/// State2
		/// </summary>
		[State(2)]
		public void State2()
		{
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				this._currentInteraction = StateManager.Interaction;
				try { this.LetterSelected(); }
				catch (Exception ex)
				{
					this._automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
				}

				// script
				switch (this._currentInteraction)
				{
					case 0: // Intro Video done
						this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
						break;
					// Reached after each letter has been handled; first checks the previous
					// letter, then either clicks the next one or finishes.
					case 4: // Presentin' the letter
						// _letterIndex is at least 1 here because State1 has already pressed and
						// released the first letter.
						if (!((IGrayable)this.Letters[this._letters[this._letterIndex - 1]]).IsGrayed)
						{
							this._logger.Error("**AUTOMATION TEST FAILED** - Previous clicked letter was NOT grayed (" + this._letters[this._letterIndex - 1] + "), State = (" + this.StateManager.State + ")");
							this._passed = false;
						}

						// For example, with seven letters, indexes 1 to 6 are still clicked here;
						// at 7 the run moves on to posting.
						if (this._letterIndex < this._letters.Count())
						{
							if (this._isDone)
							{
								this._automation.Controller.ClickOnSprite(Letters[this._letters[this._letterIndex]]);
								this._isDone = false;
							}
							else
							{
								// mouse up on the current letter graphic
								this._automation.Controller.ReleaseMouseButton();
								this._isDone = true;

								// select the next letter
								this._letterIndex += 1;
							}
						}
						else if (!this.posted)
						{
							// First call after the last letter: the flow is verified and the
							// result is posted, and posted makes the next call take the hand-off
							// branch instead.
							this._passed = this._automation.VerifyFlowAtEnd(this._passed);
							this.posted = true;
							this._logger.Info("Final result: " + this._passed + " Dataset: " + DataSet);
							this._automation.PostFinalResult(this._passed);
						}
						else
						{
							// Second call after posting: control is returned to the automation.
							this._automation.AutomationLetsGo(this);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				this._automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		/// <summary>
		/// State3
		/// </summary>
		[State(3)]
		public void State3()
		{
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				this._currentInteraction = StateManager.Interaction;
				try { this.PlayLetterVideo(); }
				catch (Exception ex)
				{
					this._automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
				}

				// Script
				switch (this._currentInteraction)
				{
					case 0: // Intro Video
						this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
						break;
					// Same grayed check and press/release cycle as State2, but at interaction 6 of
					// State3, which DataSet 3 reaches.
					case 6: // Presentin Letter
						if (!((IGrayable)this.Letters[this._letters[this._letterIndex - 1]]).IsGrayed)
						{
							this._logger.Error("**AUTOMATION TEST FAILED** - Previous clicked letter was NOT grayed (" + this._letters[this._letterIndex - 1] + "), State = (" + this.StateManager.State + ")");
							this._passed = false;
						}

						if (this._letterIndex < this._letters.Count())
						{
							if (this._isDone)
							{
								this._automation.Controller.ClickOnSprite(Letters[this._letters[this._letterIndex]]);
								this._isDone = false;
							}
							else
							{
								// mouse up on the current letter graphic
								this._automation.Controller.ReleaseMouseButton();
								this._isDone = true;

								// select the next letter
								this._letterIndex += 1;
							}
						}
						else if (!this.posted)
						{
							this._passed = this._automation.VerifyFlowAtEnd(this._passed);
							this.posted = true;
							this._logger.Info("Final result: " + this._passed + " Dataset: " + DataSet);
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
				this._automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		/// <summary>
		/// Sets the flow.
		/// </summary>
		private void SetFlow()
		{
			// Keys are "State.Interaction". DataSets 1–2 and 4–7 expect 1.0 and 2.0, DataSet 3
			// expects 1.0 and 3.0, and DataSets 8–9 expect only 1.0.
			if (DataSet >= 1 && DataSet <= 2)
			{
				this._automation.Flow.Add("1.0", false);
				this._automation.Flow.Add("2.0", false);
			}

			if (DataSet == 3)
			{
				this._automation.Flow.Add("1.0", false);
				this._automation.Flow.Add("3.0", false);
			}

			if (DataSet >= 4 && DataSet <= 7)
			{
				this._automation.Flow.Add("1.0", false);
				this._automation.Flow.Add("2.0", false);
			}

			if (DataSet >= 8 && DataSet <= 9)
			{
				this._automation.Flow.Add("1.0", false);
			}
		}
	}
}
