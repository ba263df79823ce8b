/*
 * Drives a float tween from StartPosition to EndPosition through the sprite controller's MoveTo,
 * turning the public fields into the flat key/value parameter array that the base class starts,
 * pauses and stops by tween type. Interrupt stops the tween and, when an update callback exists,
 * sends the end value so the caller sees the final position at once.
 */
using System;
using System.Collections;

using Imagine.Interface.Primitives;
using UnityEngine;


namespace Imagine.Activities {

	public class MoveTween: PausableTween {
		private readonly Action<object> _updatedCallback;

		// Mandatory params
		public double StartPosition;
		public double EndPosition;

		// Optional params
		public bool IgnoreZ;
		public UnityEngine.Vector3[] Path;
		public bool OrientToPath;
		public UnityEngine.Vector3? LookTarget;
		public float? LookTime;
		public float? LookAhead;
		public string Axis;
		public bool IsLocal;
		public float? Speed;

		/// <summary>
		/// The update callback is optional here; when it is null, no "onupdate" pair is sent and
		/// Interrupt does not report the end value.
		/// </summary>
		public MoveTween(ISpriteController spriteController, PauseManager pauseManager, Action<object> updatedCallback = null)
			: base(spriteController, pauseManager) {
			_updatedCallback = updatedCallback;
			TweenType = "valuefloat";
		}

		protected override object[] GetParams() {
			var baseParams = base.GetParams();

			// Keys alternate with their values, so each pair of Add calls must stay together;
			// optional pairs appear only when set, and booleans only when true.
			var paramsList = new ArrayList(baseParams);
			paramsList.Add("from");
			// Positions are stored as double but sent as float.
			paramsList.Add((float)StartPosition);
			paramsList.Add("to");
			paramsList.Add((float)EndPosition);

			if (IgnoreZ) {
				paramsList.Add("ignorez");
				paramsList.Add(IgnoreZ);
			}

			if (Path != null) {
				paramsList.Add("path");
				paramsList.Add(Path);
			}

			if (OrientToPath) {
				paramsList.Add("orienttopath");
				paramsList.Add(OrientToPath);
			}

			if (LookAhead != null) {
				paramsList.Add("lookahead");
				paramsList.Add(LookAhead);
			}

			if (LookTarget != null) {
				paramsList.Add("looktarget");
				paramsList.Add(LookTarget);
			}

			if (LookTime != null) {
				paramsList.Add("looktime");
				paramsList.Add(LookTime);
			}

			if (Axis != null) {
				paramsList.Add("axis");
				paramsList.Add(Axis);
			}

			if (IsLocal) {
				paramsList.Add("islocal");
				paramsList.Add(IsLocal);
			}

			if (Speed != null) {
				paramsList.Add("speed");
				paramsList.Add(Speed);
			}

			if (_updatedCallback != null) {
				paramsList.Add("onupdate");
				paramsList.Add(_updatedCallback);
			}

			return paramsList.ToArray();
		}

		protected override void StartTween() {
			SpriteController.MoveTo(GetParams());
		}

		public override void Interrupt()
		{
			base.Interrupt();
			if (_updatedCallback != null)
				_updatedCallback((float)EndPosition); // set the position straight away
		}
	}
}
