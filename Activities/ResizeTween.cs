/*
 * Resizes a sprite by tweening a float from StartSize to EndSize through ResizeTo, reporting each
 * value to the update callback; Interrupt stops the tween and sends the end size directly.
 */
using System;
using System.Collections;
using Imagine.Interface.Primitives;

namespace Imagine.Activities {

	public class ResizeTween: PausableTween {
		private readonly Action<object> _updatedCallback;

		// Mandatory params
		public double StartSize;
		public double EndSize;

		// Optional params
		public bool IgnoreZ;

		public ResizeTween(ISpriteController spriteController, PauseManager pauseManager, Action<object> updatedCallback)
			: base(spriteController, pauseManager) {
			_updatedCallback = updatedCallback;
			TweenType = "valuefloat";
		}

		protected override object[] GetParams()
		{
			var baseParams = base.GetParams();

			var paramsList = new ArrayList(baseParams);
            paramsList.Add ("from"); paramsList.Add ((float)StartSize);
            paramsList.Add ("to"); paramsList.Add ((float)EndSize);

			// The ignorez pair is added only when true; onupdate always follows, so the callback
			// must not be null, and Interrupt also calls it without a check.
			if (IgnoreZ) {
				paramsList.Add("ignorez");
				paramsList.Add(IgnoreZ);
			}

            paramsList.Add ("onupdate"); paramsList.Add (_updatedCallback);

			return paramsList.ToArray();
		}

		protected override void StartTween() {
			SpriteController.ResizeTo(GetParams());
		}

		public override void Interrupt()
		{
			base.Interrupt();
			_updatedCallback((float)EndSize); // set the size straight away
		}
	}
}
