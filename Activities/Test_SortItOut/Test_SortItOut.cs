/*
 * Drives the SortItOut activity automatically in Match or BarGraph mode through the single step
 * machine in ProcessPage. Each State method runs the base activity handler, then calls ProcessPage
 * at one chosen interaction, and all of those interactions are registered in Flow by the
 * constructor. ProcessPage switches on _automation.State. Positive values are steps such as
 * clicking choices, opening and closing the review dialog, and dragging icons; negative values
 * wait for a drag to finish or for the next interaction. Icons are visited in a fixed order, and
 * three of them are first dropped on a wrong target and then dragged to the correct one. After
 * State 13 is reached, the flow is verified, the result is posted and control is handed back.
 */
namespace Imagine.Activities.Test_SortItOut
{
	using System;
	using System.Collections.Generic;

	using Imagine.Activities.SortItOut;

	using Automation;
	using Automation.Extensions;
	using Automation.Interface;

	using QuaviTix;

	using Interface;
	using Interface.UI;
	using Interface.Sprites;
	using Interface.Attributes;
	using Interface.Framework;
	using Interface.Extensions;

  [AutomationActivityTest]
	[AutomationMode(TestModes.Match, true)]
	[AutomationMode(TestModes.BarGraph, true)]
	public sealed class Test_SortItOut : SortItOut
	{
		/// <summary>
		/// Step counter and flow table shared across every ProcessPage call; negative values mark
		/// waiting steps.
		/// </summary>
		private readonly IAutomation _automation;
		/// <summary>
		/// Only IsGUIMode is read, in the icon-scan step.
		/// </summary>
		private readonly IAutomationDetector _automationDetector;
		private readonly ILogger _logger;

		private int _currentInteraction = -1;
		private bool _passed = true;

		/// <summary>
		/// Drag start and end points, taken from the midpoints of the current icon and its target.
		/// </summary>
		private Point _start;
		private Point _end;
		/// <summary>
		/// _icon is the icon being sorted and _drop is its current target; GetIcon walks forward
		/// from _icon, so null means no icon has been picked yet.
		/// </summary>
		private IGraphic _icon, _drop;

		/// <summary>
		/// Filled lazily by GetIcon on its first call, because the sprites come from the base
		/// activity.
		/// </summary>
		private readonly List<IGraphic> _iconList = new List<IGraphic>();

		/// <summary>
        /// Initializes a new instance of the <see cref="T:Imagine.Activities.Test_SortItOut.Test_SortItOut"/> class.
        /// </summary>
        /// <param name="dependencies">Dependencies.</param>
        /// <param name="auto">Auto.</param>
        /// <param name="automationDetector">Automation detector.</param>
        public Test_SortItOut(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector) : base(dependencies)
		{
			this._automation = auto;
			this._automationDetector = automationDetector;
			this._logger = dependencies.Logger;

			this._automation.SetupAutomation(this, true);

			// Setup flow that we aren't testing.
			this._automation.State = 0;
			// One key per interaction where a State method calls ProcessPage, for example State 8
			// at interaction 11 gives "8.11"; ProcessPage marks the key true when it runs there.
			this._automation.Flow["1.10"] = false;
			this._automation.Flow["4.8"] = false;
			this._automation.Flow["6.6"] = false;
			this._automation.Flow["7.5"] = false;
			this._automation.Flow["8.11"] = false;
			this._automation.Flow["11.4"] = false;
			this._automation.Flow["12.6"] = false;
			this._automation.Flow["13.5"] = false;

			// Each mode adds its own expected outcome states: Match expects state 2, and BarGraph
			// expects states 3 and 5.
			if (this._automation.TestMode == TestModes.Match)
			{
				this._automation.Flow["2.0"] = false;
			}
			if (this._automation.TestMode == TestModes.BarGraph)
			{
				this._automation.Flow["3.0"] = false;
				this._automation.Flow["5.0"] = false;
			}
		}

		[State(1)]
		public void State1()
		{
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				this._currentInteraction = StateManager.Interaction;
				// Activity exceptions are logged separately, so the scripted step can still run at
				// interaction 10.
				try { this.IntroToCompare_State(); }
				catch (Exception error)
				{
					this._automation.LogActivityError(error, this.StateManager.State, this.StateManager.Interaction);
				}

				switch (this._currentInteraction)
				{
					case 10:
						this.ProcessPage();
						break;
				}
			}
			catch (Exception error)
			{
				this._automation.LogAutomationError(error, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		[State(2)]
		public void State2()
		{
			// States 2, 3 and 5 have no scripted step of their own; the base handler is passed to
			// EmptyAutomationState together with the current state and interaction.
			this._automation.EmptyAutomationState(this.CompareOrContrastCorrect_State, this.StateManager.State, this.StateManager.Interaction);
		}

		[State(3)]
		public void State3()
		{
			this._automation.EmptyAutomationState(this.CompareIncorrect_State, this.StateManager.State, this.StateManager.Interaction);
		}

		[State(4)]
		public void State4()
		{
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				this._currentInteraction = StateManager.Interaction;
				try { this.IntroToContrast_State(); }
				catch (Exception error)
				{
					this._automation.LogActivityError(error, this.StateManager.State, this.StateManager.Interaction);
				}

				switch (this._currentInteraction)
				{
					case 8:
						this.ProcessPage();
						break;
				}
			}
			catch (Exception error)
			{
				this._automation.LogAutomationError(error, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		[State(5)]
		public void State5()
		{
			this._automation.EmptyAutomationState(this.ContrastIncorrect_State, this.StateManager.State, this.StateManager.Interaction);
		}

		[State(6)]
		public void State6()
		{
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				this._currentInteraction = StateManager.Interaction;
				try { this.ListenToAStory1_State(); }
				catch (Exception error)
				{
					this._automation.LogActivityError(error, this.StateManager.State, this.StateManager.Interaction);
				}

				switch (this._currentInteraction)
				{
					case 6:
						this.ProcessPage();
						break;
				}
			}
			catch (Exception error)
			{
				this._automation.LogAutomationError(error, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		[State(7)]
		public void State7()
		{
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				this._currentInteraction = StateManager.Interaction;
				try { this.ListenToAStory2_State(); }
				catch (Exception error)
				{
					this._automation.LogActivityError(error, this.StateManager.State, this.StateManager.Interaction);
				}

				switch (this._currentInteraction)
				{
					case 5:
						this.ProcessPage();
						break;
				}
			}
			catch (Exception error)
			{
				this._automation.LogAutomationError(error, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		[State(8)]
		public void State8()
		{
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				this._currentInteraction = StateManager.Interaction;
				try { this.SortObjects_State(); }
				catch (Exception error)
				{
					this._automation.LogActivityError(error, this.StateManager.State, this.StateManager.Interaction);
				}

				switch (this._currentInteraction)
				{
					case 11:
						this.ProcessPage();
						break;
				}
			}
			catch (Exception error)
			{
				this._automation.LogAutomationError(error, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		[State(11)]
		public void State11()
		{
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				this._currentInteraction = StateManager.Interaction;
				try { this.CorrectPlacement_State(); }
				catch (Exception error)
				{
					this._automation.LogActivityError(error, this.StateManager.State, this.StateManager.Interaction);
				}

				switch (this._currentInteraction)
				{
					case 4:
						this.ProcessPage();
						break;
				}
			}
			catch (Exception error)
			{
				this._automation.LogAutomationError(error, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		[State(12)]
		public void State12()
		{
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				this._currentInteraction = StateManager.Interaction;
				try { this.IncorrectPlacement_State(); }
				catch (Exception error)
				{
					this._automation.LogActivityError(error, this.StateManager.State, this.StateManager.Interaction);
				}

				switch (this._currentInteraction)
				{
					case 6:
						this.ProcessPage();
						break;
				}
			}
			catch (Exception error)
			{
				this._automation.LogAutomationError(error, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		[State(13)]
		public void State13()
		{
			if (this._automation.CheckToEndActivity())
			{
				this.LetsGo();
				return;
			}

			try
			{
				this._currentInteraction = StateManager.Interaction;
				try { this.Finish_State(); }
				catch (Exception error)
				{
					this._automation.LogActivityError(error, this.StateManager.State, this.StateManager.Interaction);
				}

				switch (this._currentInteraction)
				{
					case 5:
						this.ProcessPage();
						break;
				}
			}
			catch (Exception error)
			{
				this._automation.LogAutomationError(error, this.StateManager.State, this.StateManager.Interaction);
			}
		}

		/// <summary>
		/// called on each page to do scrip like things
		/// </summary>
		private void ProcessPage()
		{
			// if the flow is there then make sure we verify it works
			if (this._automation.Flow.ContainsKey(this.StateManager.State + "." + this.StateManager.Interaction))
			{
				// The key is only set when it was already registered, so unexpected interactions
				// add no entries to Flow.
				this._automation.Flow[this.StateManager.State + "." + this.StateManager.Interaction] = true;
			}

			switch (this._automation.State)
			{
				// Each call moves the pointer towards _end in steps of 5; once WalkToPoint returns
				// true, the mouse is released over the target and the step after the drag follows.
				case -7: // Walking Drag Venn Icon
					if (this._automation.Controller.WalkToPoint(ref this._start, this._end, 5))
					{
						this._logger.Info($"Dropping {this._icon.MediaName} onto {this._drop.MediaName}");
						this._automation.Controller.ReleaseMouseButton();
						this._automation.PreviousState();
						this._automation.State++;
					}
					break;
				// Each call in a waiting step calls PreviousState and then increments State, so
				// the step sequence moves on at the next call.
				case -2: // Waiting For Next State Interaction
					this._automation.PreviousState();
					this._automation.State++;
					break;
				case -1: // Waiting for user input
					this._automation.Controller.ReleaseMouseButton();
					this._automation.PreviousState();
					this._automation.State++;
					break;
				// Only reached while State is 0, as the constructor sets it; a single call moves
				// to step 1.
				case 0: // filler until we reset
					this._automation.State++;
					break;
				// In Match mode, step 1 clicks Same and step 2 clicks Different; in BarGraph mode
				// the two sprites are swapped. Both steps then wait at -1.
				case 1: // Click "Same" / "Bar Graph"
					this._automation.State = -1;
					this._automation.Controller.ClickOnSprite(this._automation.TestMode == TestModes.Match ? this.Same : this.Different, false);
					break;
				case 2: // Click "Different" / "Venn"
					this._automation.State = -1;
					this._automation.Controller.ClickOnSprite(this._automation.TestMode == TestModes.Match ? this.Different : this.Same, false);
					break;
				case 3: // Mouse over story 1
					this.OnMoveOnButton();
					this._automation.State = -2;
					break;
				case 4: // Mouse over story 2
					this.OnMoveOnButton();
					this._automation.State = -2;
					break;
				case 5: // Open Review Dialog
					if (this._automation.Verbose)
					{
						this._logger.Info("Open Review Dialog");
					}
					this._automation.State = -1;
					this._automation.Controller.ClickOnSprite(this.ReviewOpen);
					break;
				case 6: // Close Review Dialog
					if (this._automation.Verbose)
					{
						this._logger.Info("Close Review Dialog");
					}
					this._automation.State = -1;
					this._automation.Controller.ClickOnSprite(this.ReviewClose);
					break;
				// If GetIcon returns null, every icon has been sorted and the run jumps to step
				// 12; otherwise the first drop target is chosen and step 8 starts the drag.
				case 7: // Scan For Icon
					if (!this._automationDetector.IsGUIMode)
					{
						// Outside GUI mode, the ReviewOpen sprite is shrunk to 5 by 5 before icons
						// are dragged.
						this.ReviewOpen.Width = 5;
						this.ReviewOpen.Height = 5;
					}
					this._icon = this.GetIcon();
					if (this._icon == null)
					{
						this._automation.State = 12;
					}
					else
					{
						// With correct set to false, BlueDoor, FlashLight and Monster get a wrong
						// target, while every other icon already gets its right one.
						this._drop = this.GetDrop(this._icon, false);

						this._start = this._icon.GetMidPoint();
						this._end = this._drop.GetMidPoint();

						this._automation.State++;
					}
					break;
				case 8: // Drag Icon To Drop Spot
					this._logger.Info($"Moving icon {this._icon.MediaName} to {this._drop.MediaName}");
					this._automation.Controller.ClickOnSprite(this._icon);
					this._automation.State = -7;
					break;
				// A correct drop returns to step 7 for the next icon. For example, BlueDoor is
				// first dropped on Middle, then this step picks Blue and steps 10 and -7 drag it
				// again.
				case 9: // Determine Correct Drop / Provision Incorrect Drop				
					if (this.CorrectDropped(this._icon))
					{
						this._logger.Info($"{this._icon.MediaName} Dropped onto correct venn ({this._drop.MediaName}) getting next icon.");
						this._automation.State = 7;
					}
					else
					{
						var newDrop = this.GetDrop(this._icon, true);
						this._logger.Info($"{this._icon.MediaName} dropped onto wrong venn ({this._drop.MediaName}), getting next correct venn {newDrop.MediaName}");
						this._drop = newDrop;

						this._start = this._icon.GetMidPoint();
						this._end = this._drop.GetMidPoint();
						this._automation.State++;
					}
					break;
				case 10: // Drag Icon to Provisioned Drop
					this._logger.Info($"Moving icon {this._icon.MediaName} to {this._drop.MediaName}");
					this._automation.Controller.ClickOnSprite(this._icon);
					this._automation.State = -7;
					break;
				case 11: // Provision Incorrect Drop
					this._automation.State = 7;
					break;
				case 12: // Determine pass/fail
					// The pass/fail check waits here until the activity has reached State 13, so
					// the flow points of earlier states have been recorded first.
					if (this.StateManager.State != 13)
					{
						break;
					}
					// Steps 12, 13 and 14 take one call each: verify the flow, post the result,
					// then hand control back.
					this._passed = this._automation.VerifyFlowAtEnd(this._passed);
					this._automation.State++;					
					break;
				case 13: // Post final result
					this._logger.Info($"Posting Final - {this._passed}");
					this._automation.PostFinalResult(this._passed);
					this._automation.State++;
					break;
				case 14: // reset
					this._automation.AutomationLetsGo(this);
					break;
			}
		}

		/// <summary>
		/// Determines whether correct dropped for the specified icon.
		/// </summary>
		/// <returns><c>true</c> if correct dropped the specified icon; otherwise, <c>false</c>.</returns>
		/// <param name="icon">The icon.</param>
		private bool CorrectDropped(IGraphic icon)
		{
			// Reports false for exactly the three icons that GetDrop sends to a wrong target when
			// correct is false, so the first drop of those three is always treated as wrong.
			if (icon == this.BlueDoor || icon == this.FlashLight || icon == this.Monster)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets the drop.
		/// </summary>
		/// <returns>The drop.</returns>
		/// <param name="icon">Icon.</param>
		/// <param name="correct">If set to <c>true</c> correct.</param>
		private IGraphic GetDrop(IGraphic icon, bool correct)
		{
			IGraphic ret = null;

			// Correct targets: BlueDoor and Present go to Blue, FlashLight and Shirt to Middle,
			// and GreenDoor and Monster to Green. Any other graphic gives null.
			if (icon == this.BlueDoor || icon == this.Present)
			{
				ret = this.Blue;
			}
			else if (icon == this.FlashLight || icon == this.Shirt)
			{
				ret = this.Middle;
			}
			else if (icon == this.GreenDoor || icon == this.Monster)
			{
				ret = this.Green;
			}

			// Wrong targets swap three icons: FlashLight goes to Green, BlueDoor to Middle and
			// Monster to Blue.
			if (!correct)
			{
				if (icon == this.FlashLight)
				{
					ret = this.Green;
				}

				if (icon == this.BlueDoor)
				{
					ret = this.Middle;
				}

				if (icon == this.Monster)
				{
					ret = this.Blue;
				}
			}

			return ret;
		}

		/// <summary>
		/// Gets the icon.
		/// </summary>
		/// <returns>The icon.</returns>
		private IGraphic GetIcon()
		{
			if (this._iconList.Count == 0)
			{
				this._iconList.Add(this.BlueDoor);
				this._iconList.Add(this.GreenDoor);
				this._iconList.Add(this.Shirt);
				this._iconList.Add(this.FlashLight);
				this._iconList.Add(this.Present);
				this._iconList.Add(this.Monster);
			}

			// With no current icon, the first in the list is returned.
			if (this._icon == null)
			{
				return this._iconList[0];
			}

			// When the current icon is Monster, the last in the list, null is returned, which ends
			// the scan.
			if (this._icon == this._iconList[this._iconList.Count - 1])
			{
				return null;
			}

			// Otherwise the next icon after the current one is returned; for example, Shirt at
			// index 2 gives FlashLight at index 3.
			var index = this._iconList.FindIndex(gfx => gfx == this._icon);
			return this._iconList[index + 1];
		}

	}
}
