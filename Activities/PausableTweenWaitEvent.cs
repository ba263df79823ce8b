/*
 * Waits on one or more tweens: it is finished once every tween reports completion, or at once
 * after Interrupt, which interrupts each tween first.
 */
using System.Collections.Generic;
using System.Linq;

using Imagine.Interface.Event;

namespace Imagine.Activities {

	public class PausableTweenWaitEvent: WaitEvent {
		private readonly List<PausableTween> _pausableTweens;
		private bool _interrupted;

		public PausableTweenWaitEvent(PausableTween pausableTween) {
			_pausableTweens = new List<PausableTween>() {pausableTween};
			_interrupted = false;
		}

		public PausableTweenWaitEvent(IEnumerable<PausableTween> pausableTween) {
			_pausableTweens = new List<PausableTween>(pausableTween);
			_interrupted = false;
		}

		/// <summary>
		/// All on an empty list is true, so a wait event built from no tweens is finished
		/// immediately.
		/// </summary>
		private bool Completed => _pausableTweens.All(tween => tween.IsCompleted);

		public override bool IsFinished => (_interrupted || Completed);

		public override void Interrupt() {
			_pausableTweens.ForEach(tween => tween.Interrupt());
            _interrupted = true;
		}
	}
}
