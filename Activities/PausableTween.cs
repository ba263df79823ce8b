/*
 * Base for tweens that a pause manager can pause, resume and stop: construction registers the
 * tween with the manager and Dispose removes it once. Subclasses add their own key/value pairs on
 * top of GetParams and issue the sprite controller call in StartTween. Stop, pause, resume and
 * completion checks all go through the controller, keyed by TweenType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Primitives;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;

namespace Imagine.Activities {

	public abstract class PausableTween: IDisposable, IPausable {
		public string TweenType;

		public ISpriteController SpriteController;
        private readonly PauseManager _pauseManager;

		// Optional params
		public string Name;
		public float? Time;
		public float? Delay;
		public Imagine.Interface.Enum.EaseType EaseType;
		public LoopType LoopType;

		#region IPausable interface
		int IPausable.PauseCount { get; set; }
		bool IPausable.HasStartBeenCalled { get; set; }
		bool IPausable.HasOnStartedBeenCalled { get; set; }
		/// <summary>
		/// A tween counts as paused while any pause is outstanding, and as playing only once it has
		/// started and no pause is outstanding.
		/// </summary>
		bool IPausable.IsPaused => (this as IPausable).PauseCount > 0;
        bool IPausable.IsPlaying => (this as IPausable).HasStartBeenCalled && !(this as IPausable).IsPaused;
			
		void IPausable.OnStart() {
			StartTween();
		}

		void IPausable.OnStop() {
			SpriteController.StopTween(TweenType);
		}

		void IPausable.OnPause() {
			SpriteController.PauseTween(TweenType);
		}

		void IPausable.OnResume() {
			SpriteController.ResumeTween(TweenType);
		}
		#endregion

		protected PausableTween(ISpriteController spriteController, PauseManager pauseManager) {
			SpriteController = spriteController;
		    _pauseManager = pauseManager;
		    _pauseManager.Add(this);
		}

		/// <summary>
		/// Completion is read from the controller: the tween is done as soon as no tween of this
		/// type is running on it.
		/// </summary>
		public virtual bool IsCompleted => !SpriteController.IsTweening (TweenType);

		protected virtual object[] GetParams() {
			var paramsList = new ArrayList();

			if (Name != null) {
				paramsList.Add("name");
				paramsList.Add(Name);
			}

			if (Time != null) {
				paramsList.Add("time");
				paramsList.Add(Time);
			}

			if (Delay != null) {
				paramsList.Add("delay");
				paramsList.Add(Delay);
			}

			paramsList.Add("easeType");
			// Enum values are sent as their member name in lower case; easeType and loopType are
			// always sent, unlike the optional name, time and delay.
			paramsList.Add(Enum.GetName(EaseType.GetType(), EaseType).ToLower());

			paramsList.Add("loopType");
			paramsList.Add(Enum.GetName(LoopType.GetType(), LoopType).ToLower());

			return paramsList.ToArray();
		}

		protected abstract void StartTween();

		public void Begin()
		{
			this._internal_Start ();
		}

		public PausableTweenWaitEvent BeginAndWait() {
			var waitEvent = new PausableTweenWaitEvent(this);
			Begin();
			return waitEvent;
		}

		public static PausableTweenWaitEvent BeginMultipleAndWait(IEnumerable<PausableTween> tweens) {
			var tweensList = tweens.ToList();
			var waitEvent = new PausableTweenWaitEvent(tweensList);
			tweensList.ForEach(tween => tween.Begin());

			return waitEvent;
		}

		public virtual void Interrupt() {
			SpriteController.StopTween(TweenType);
		}

		/// <summary>
		/// Rebuilds the parameters with a new duration and zero delay so a re-issued tween starts
		/// at once; if Time was null there is no "time" key, and the given time is not applied.
		/// </summary>
		protected object[] SetTimeParameter(float time) {
			var arrayParams = GetParams();
			var arrayParamsList = arrayParams.ToList();
			var timeIndex = arrayParamsList.IndexOf("time");
			if (timeIndex >= 0)
				arrayParams[timeIndex + 1] = time;
			var delayIndex = arrayParamsList.IndexOf("delay");
			if (delayIndex >= 0)
				arrayParams[delayIndex + 1] = 0;
			return arrayParams;
		}
		
        private bool _disposed;
		public virtual void Dispose()
		{
		    // The flag keeps repeated Dispose calls from removing the tween from the manager more
		    // than once.
		    if (!_disposed)
		    {
		        _pauseManager.Remove(this);
		        _disposed = true;
		    }
		}
	}
}
