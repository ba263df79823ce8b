/*
 * Wraps a real IInput and, while UseAutomation is set, answers input queries from its own stored
 * values; otherwise it forwards each query to the wrapped input. Every Set method and property
 * setter turns automation on. After the first injected value, all queries therefore switch to
 * stored state, and the ones never set read their defaults or missing-key results. The press and
 * release helpers keep the mouse-button map, the release-frame map and the touch slots in step, so
 * one simulated press shows up both as a mouse button and as a touch. DisableAutomaton hands
 * queries back to the real input without clearing anything.
 */
using Imagine.Interface.Primitives;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Framework;

namespace Uniject.Impl
{
	public class AutomationInput : IInput
	{
		/// <summary>
		/// The real input. GetTouch and ResetInputAxes always go to it, even with automation on.
		/// </summary>
		private readonly IInput _input;
		private readonly ILogger _logger;
		/// <summary>
		/// A public field, so assigning it directly switches every getter at once without touching
		/// the stored values.
		/// </summary>
		public bool UseAutomation;

		public AutomationInput(IInput input, ILogger logger)
		{
			_input = input;
			_logger = logger;
			_mouseButton = new Dictionary<int, bool>();
			// Buttons 0 through 15 are preloaded as released, so the mouse-button getters can
			// index them directly; any other number throws a key-not-found error while automation
			// is on.
			for (var i = 0; i < 16; i++) _mouseButton.Add(i, false);
			// Ten touch slots start as Canceled, so TouchCount reports none until a press marks a
			// slot Began.
			_touches = new InputTouch[10];
			for (var i = 0; i < _touches.Length; i++)
				if (_touches[i] == null)
					_touches[i] = new InputTouch
						              {
							              Phase = UnityEngine.TouchPhase.Canceled
						              };
		}

		/// <summary>
		/// Per-name stored values read by the named getters; the Set methods fill them and nothing
		/// here clears them.
		/// </summary>
		private readonly Dictionary<string, float> _axis = new Dictionary<string, float>();
		private readonly Dictionary<string, float> _axisRaw = new Dictionary<string, float>();
		private readonly Dictionary<string, bool> _button = new Dictionary<string, bool>();
		private readonly Dictionary<string, bool> _buttonDown = new Dictionary<string, bool>();
		private readonly Dictionary<string, bool> _buttonUp = new Dictionary<string, bool>();
		private readonly Dictionary<string, bool> _key = new Dictionary<string, bool>();
		private readonly Dictionary<string, bool> _keyDown = new Dictionary<string, bool>();
		private readonly Dictionary<string, bool> _keyUp = new Dictionary<string, bool>();

		public UnityEngine.Vector3 MousePosition
		{
			get { return UseAutomation ? _mousePosition : _input.MousePosition; }
			// Writing this or any sibling property switches every query to stored values, not only
			// this one.
			set
			{
				if (!UseAutomation) UseAutomation = true;
				_mousePosition = value;
			}
		}

		public bool AnyKey
		{
			get { return UseAutomation ? _anyKey : _input.AnyKey; }
			set
			{
				if (!UseAutomation) UseAutomation = true;
				_anyKey = value;
			}
		}

		public bool AnyKeyDown
		{
			get { return UseAutomation ? _anyKeyDown : _input.AnyKeyDown; }
			set
			{
				if (!UseAutomation) UseAutomation = true;
				_anyKeyDown = value;
			}
		}

		public string InputString
		{
			get { return UseAutomation ? _inputString : _input.InputString; }
			set
			{
				if (!UseAutomation) UseAutomation = true;
				_inputString = value;
			}
		}

		public UnityEngine.Vector3 Acceleration
		{
			get { return UseAutomation ? _acceleration : _input.Acceleration; }
			set
			{
				if (!UseAutomation) UseAutomation = true;
				_acceleration = value;
			}
		}

		public UnityEngine.AccelerationEvent[] AccelerationEvents
		{
			get { return UseAutomation ? _accelerationEvents : _input.AccelerationEvents; }
			set
			{
				if (!UseAutomation) UseAutomation = true;
				_accelerationEvents = value;
			}
		}

		public int AccelerationEventCount
		{
			get { return UseAutomation ? _accelerationEventCount : _input.AccelerationEventCount; }
			set
			{
				if (!UseAutomation) UseAutomation = true;
				_accelerationEventCount = value;
			}
		}

		public InputTouch[] Touches
		{
			get
			{
				// With automation on, each call returns the same internal slot array; otherwise
				// each real touch is copied into a new InputTouch.
				return UseAutomation
					       ? _touches
					       : _input.Touches.Select(t => new InputTouch
						                                    {
							                                    DeltaPosition = t.DeltaPosition,
							                                    DeltaTime = t.DeltaTime,
							                                    FingerId = t.FingerId,
							                                    Phase = t.Phase,
							                                    Position = t.Position,
							                                    TapCount = t.TapCount
						                                    }).ToArray();
			}
		}

		public int TouchCount
		{
			get
			{
				if (UseAutomation)
				{
					// Counts the slots that are neither Canceled nor Ended, e.g. SetPressDown(0)
					// makes the count 1 and SetPressUp(0) returns it to 0.
					return _touches.Count(t => t != null && t.Phase != UnityEngine.TouchPhase.Canceled &&
					                           (t.Phase == UnityEngine.TouchPhase.Ended) == false);
				}
				return _input.TouchCount;
			}
		}

		public bool MultiTouchEnabled
		{
			get { return UseAutomation ? _multiTouchEnabled : _input.MultiTouchEnabled; }
			set
			{
				if (!UseAutomation) UseAutomation = true;
				_multiTouchEnabled = value;
			}
		}


		public float GetAxis(string name)
		{
			if (!UseAutomation) return _input.GetAxis(name);

			// A missing axis reads as 0 here. Some other getters below index directly and throw
			// on a key that was never set.
			return _axis.ContainsKey(name) ? _axis[name] : 0;
		}

		public float GetAxisRaw(string name)
		{
			return UseAutomation ? (_axisRaw.ContainsKey(name) ? _axisRaw[name] : 0) : _input.GetAxisRaw(name);
		}

		public bool GetButton(string name)
		{
			// A name that was never set reads as false.
			return UseAutomation ? (_button.ContainsKey(name) && _button[name]) : _input.GetButton(name);
		}

		public bool GetButtonDown(string name)
		{
			return UseAutomation ? (_buttonDown.ContainsKey(name) && _buttonDown[name]) : _input.GetButtonDown(name);
		}

		public bool GetButtonUp(string name)
		{
			return UseAutomation ? (_buttonUp.ContainsKey(name) && _buttonUp[name]) : _input.GetButtonUp(name);
		}

		public bool GetKey(string name)
		{
			bool useAutomationValue;
			// Unlike the button getters, a key name never set falls through to the real input even
			// while automation is on.
			if (UseAutomation && _key.TryGetValue(name, out useAutomationValue)) return useAutomationValue;

			return _input.GetKey(name);
		}

		public bool GetKey(UnityEngine.KeyCode key)
		{
			// The KeyCode becomes its enum name, so a value stored with SetKey must use that same
			// name to be found here.
			return GetKey(key.ToString());
		}

		public bool GetKeyDown(string name)
		{
			bool useAutomationValue;
			if (UseAutomation && _keyDown.TryGetValue(name, out useAutomationValue)) return useAutomationValue;

			return _input.GetKeyDown(name);
		}

		public bool GetKeyDown(UnityEngine.KeyCode key)
		{
			return GetKeyDown(key.ToString());
		}

		public bool GetKeyUp(string name)
		{
			bool useAutomationValue;
			// Same fallback as GetKey when the name was never set.
			if (UseAutomation && _keyUp.TryGetValue(name, out useAutomationValue)) return _keyUp[name];

			return _input.GetKeyUp(name);
		}

		public bool GetKeyUp(UnityEngine.KeyCode key)
		{
			return GetKeyUp(key.ToString());
		}

		public string[] GetJoystickNames()
		{
			// Null under automation until SetJoystickNames is called.
			return UseAutomation ? _joystickNames : _input.GetJoystickNames();
		}

		private readonly Dictionary<int, bool> _mouseButton;

		public bool GetMouseButton(int button)
		{
			return UseAutomation ? _mouseButton[button] : _input.GetMouseButton(button);
		}

		public bool GetMouseButtonDown(int button)
		{
			// Reads the held state, so under automation this is true on every frame the button
			// stays pressed, not only the first.
			return UseAutomation ? _mouseButton[button] : _input.GetMouseButtonDown(button);
		}

		private readonly Dictionary<int, int> _mouseButtonUpFrame = new Dictionary<int, int>();

		public bool GetMouseButtonUp(int button)
		{
			// Up holds only on the frame the button was released, as the engine reports it.
			int frame;
			return UseAutomation ? _mouseButtonUpFrame.TryGetValue(button, out frame) && frame == UnityEngine.Time.frameCount : _input.GetMouseButtonUp(button);
		}

		private readonly Dictionary<int, UnityEngine.AccelerationEvent> _accelerationEvent = new Dictionary
			<int, UnityEngine.AccelerationEvent>();

		public UnityEngine.AccelerationEvent GetAccelerationEvent(int index)
		{
			return UseAutomation ? _accelerationEvent[index] : _input.GetAccelerationEvent(index);
		}

		public UnityEngine.Touch GetTouch(int index)
		{
			// Stored touches are visible only through Touches and TouchCount; this always reads
			// the real device.
			return _input.GetTouch(index);
		}

		public void ResetInputAxes()
		{
			// Only the real input is reset; stored axis values stay.
			_input.ResetInputAxes();
		}

		public void EnableAutomation()
		{
			UseAutomation = true;
		}

		/// <summary>
		/// Stored values are kept, so turning automation back on resumes them.
		/// </summary>
		public void DisableAutomaton()
		{
			UseAutomation = false;
		}

		#region Setters

		/// <summary>
		/// Each setter stores its value first and then turns automation on.
		/// </summary>
		public void SetAxis(string name, float value)
		{
			_axis[name] = value;
			if (!UseAutomation) UseAutomation = true;
		}

		public void SetAxisRaw(string name, float value)
		{
			_axisRaw[name] = value;
			if (!UseAutomation) UseAutomation = true;
		}

		public void SetButton(string name, bool value)
		{
			_button[name] = value;
			if (!UseAutomation) UseAutomation = true;
		}

		public void SetButtonDown(string name, bool pressed)
		{
			_buttonDown[name] = pressed;
			if (!UseAutomation) UseAutomation = true;
		}

		public void SetButtonUp(string name, bool value)
		{
			_buttonUp[name] = value;
			if (!UseAutomation) UseAutomation = true;
		}

		public void SetKey(string name, bool value)
		{
			_key[name] = value;
			if (!UseAutomation) UseAutomation = true;
		}

		public void SetKeyDown(string name, bool value)
		{
			_keyDown[name] = value;
			if (!UseAutomation) UseAutomation = true;
		}

		public void SetKeyUp(string name, bool value)
		{
			_keyUp[name] = value;
			if (!UseAutomation) UseAutomation = true;
		}

		public void SetJoystickNames(string[] names)
		{
			_joystickNames = names;
			if (!UseAutomation) UseAutomation = true;
		}

		private void SetMouseButton(int button, bool value)
		{
			_mouseButton[button] = value;
			if (!UseAutomation) UseAutomation = true;
		}


		#region Thread HACK

		private bool _multiTouchEnabled;

		private string[] _joystickNames;

		private UnityEngine.Vector3 _mousePosition;

		private bool _anyKey;

		private bool _anyKeyDown;

		private string _inputString;

		private UnityEngine.Vector3 _acceleration;

		private UnityEngine.AccelerationEvent[] _accelerationEvents;

		private int _accelerationEventCount;

		private readonly InputTouch[] _touches;

		#endregion

		private void SetMouseButtonDown(int button)
		{
			SetMouseButton(button, true);
		}

		/// <summary>
		/// The release frame is recorded so GetMouseButtonUp is true only during the frame of this
		/// call.
		/// </summary>
		private void SetMouseButtonUp(int button)
		{
			SetMouseButton(button, false);
			_mouseButtonUpFrame[button] = UnityEngine.Time.frameCount;
		}

		private void SetTouchPhase(int index, UnityEngine.TouchPhase touchPhase)
		{
			// The index must be 0 through 9, the size of the touch array; anything else throws.
			_touches[index].Phase = touchPhase;
		}

		private void SetTouchBegan(int index)
		{
			SetTouchPhase(index, UnityEngine.TouchPhase.Began);
		}

		private void SetTouchEnded(int index)
		{
			SetTouchPhase(index, UnityEngine.TouchPhase.Ended);
		}

		public void SetMousePosition(QuaviTix.Point position)
		{
			MousePosition = new UnityEngine.Vector3((float) position.X, (float) position.Y, -2000);
			// Only touch slot 0 follows the mouse; the other slots keep their positions.
			_touches[0].Position = new UnityEngine.Vector2((float) position.X, (float) position.Y);
		}

		public void PressMouseButton(int button)
		{
			_logger.Debug("Pressing mouse button");
			// This only logs a warning; the press still goes ahead.
			if (_mouseButton[button]) _logger.Warning("Mouse button was already pressed.");
			SetPressDown(button);
		}

		public void ReleaseMouseButton(int button)
		{
			_logger.Debug("Releasing mouse button");
			// This only logs a warning; the release still goes ahead.
			if (!_mouseButton[button]) _logger.Warning("Mouse button was already released.");
			SetPressUp(button);
		}

		/// <summary>
		/// The index serves as both mouse button and touch slot, so it must fit both ranges (0 to
		/// 9). For example, SetPressDown(0) marks button 0 as held and slot 0 as Began.
		/// </summary>
		public void SetPressDown(int index)
		{
			SetMouseButtonDown(index);
			SetTouchBegan(index);
		}

		/// <summary>
		/// Marks the button released and records the frame, then marks the matching touch slot
		/// Ended.
		/// </summary>
		public void SetPressUp(int index)
		{
			SetMouseButtonUp(index);
			SetTouchEnded(index);
		}

		#endregion
	}
}
