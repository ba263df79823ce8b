/*
 * Fades a sprite by tweening a float from StartAlphaValue to EndAlphaValue through FadeTo,
 * reporting each value through the update callback; Interrupt stops the tween and sends the end
 * alpha directly.
 */
using System;
using System.Collections;

using Imagine.Interface.Primitives;

namespace Imagine.Activities {

	public class OpacityTween: PausableTween {
		private readonly Action<object> _updatedCallback;

		// Mandatory params
		public double StartAlphaValue;
		public double EndAlphaValue;

		public OpacityTween(ISpriteController spriteController, PauseManager pauseManager, Action<object> updatedCallback)
			: base(spriteController, pauseManager) {
			_updatedCallback = updatedCallback;
			TweenType = "valuefloat";
		}

		protected override object[] GetParams()
		{
			var baseParams = base.GetParams();

			var paramsList = new ArrayList(baseParams);
            paramsList.Add ("from"); paramsList.Add ((float)StartAlphaValue);
            paramsList.Add ("to"); paramsList.Add ((float)EndAlphaValue);
            // The callback is always sent and Interrupt calls it without a null check, so the
            // constructor's callback must not be null.
            paramsList.Add ("onupdate"); paramsList.Add (_updatedCallback);

			return paramsList.ToArray();
		}

		protected override void StartTween() {
			SpriteController.FadeTo(GetParams());
		}

		public override void Interrupt()
		{
			base.Interrupt();
			_updatedCallback((float)EndAlphaValue); // set the opacity straight away
		}
	}
}
