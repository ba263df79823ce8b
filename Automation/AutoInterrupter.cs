using Imagine.Automation.Interface;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Imagine.Automation
{
	/// <summary>
	/// If attached to the main StateManager, this 'interrupter' causes the state manager
	/// to skip to the next stage every 60 frames.
	/// Designed for use in Automation Unit testing only.
	/// </summary>
	public class AutoInterrupter : ComponentBase, IAutomationInterrupter
	{
		/// <summary>
		/// The number of frames between skips.
		/// </summary>
		private const int SkipInterval = 60;
		private IStateManager _stateManager;
		private int _currFrame = 0;


		public AutoInterrupter(IStateManager stateManager) : base(stateManager.GameObject)
		{
			_stateManager = stateManager;
		}


		protected override void Update()
		{
			// Stays null after Dispose, so Update does nothing from then on.
			if (_stateManager != null)
			{
				// The counter wraps at 60, so it hits 0 every 60th frame. The first interrupt
				// comes on frame 60.
				_currFrame = (_currFrame + 1) % SkipInterval;
				if (_currFrame == 0)
					_stateManager.Interrupt();
			}
		}

		public override void Dispose()
		{
			_stateManager = null;
			base.Dispose();
		}
	}
}
