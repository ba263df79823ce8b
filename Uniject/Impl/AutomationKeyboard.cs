/*
 * Lets automation inject input into a UnityKeyboard. PressKey and SetString store the text, key
 * code and event kind to send, and switch automation on. On the next Update, after the base
 * update, the keyboard is reset with the injected string and one changed, complete or next-input
 * event is raised. The pending input is then cleared. The event kind, automation flag and injected
 * text are static and shared by every instance, while the pending key belongs to each instance.
 * DisableAutomaton therefore stops injection for all of them.
 */
using System;
using Imagine.Automation.TestAutomation;
using Imagine.Automation.Interface;
using UnityEngine;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;
using Uniject;
using Imagine.Interface.Enum.Automation;
using KeyCode = QuaviTix.KeyCode;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Uniject.Impl
{
	public class AutomationKeyboard : UnityKeyboard, IKeyboard, IAutomationKeyboard
	{
		readonly ILogger _logger;
		private static KeyboardEvent _eventType;
		private static bool _useAutomation;
		private static string _inject = string.Empty;

		/// <summary>
		/// default(KeyCode) means nothing is pending, so Update sends no event.
		/// </summary>
		private KeyCode _lastPressedKey;

        public AutomationKeyboard(GameObjectBase parent, GameObject gameObject, ILogger logger)
            : base(parent, gameObject)
        {
			_logger = logger;
        }

		/// <summary>
		/// Initiate a key press on the automation keyboard.
		/// </summary>
		/// <param name="keyCode"></param>
		/// <param name="eventType"></param>
        public void PressKey(KeyCode keyCode, KeyboardEvent eventType = KeyboardEvent.OnChanged)
        {
			if (!_useAutomation) _useAutomation = true;

			_eventType = eventType;
			_logger.Info(string.Format("pressing key: {0}", keyCode));
			// Only one-character key names become text. KeyCode.A injects "A", while Alpha1
			// injects an empty string but still sets the key.
			_inject = keyCode.ToString().Length == 1 ? keyCode.ToString() : string.Empty;
			_lastPressedKey = keyCode;
		}

		/// <summary>
		/// Set the string of the automation keyboard.
		/// </summary>
		/// <param name="str"></param>
		/// <param name="eventType"></param>
		public void SetString(string str, KeyboardEvent eventType = KeyboardEvent.OnChanged)
		{
			if (!_useAutomation) _useAutomation = true;

			_eventType = eventType;
            _logger.Info(string.Format("setting keyboard string: {0}", str));
			_inject = str;
			// A trailing digit maps explicitly to its AlphaN key, so "ab7" injects "ab7" with
			// Alpha7. Char.IsNumber also accepts other Unicode numeric characters such as '½', and
			// those fall to the default case.
			if (str.Length > 0 && Char.IsNumber(str[str.Length - 1]))
			{
				switch (str[str.Length - 1])
				{
					case '0':
                        _lastPressedKey = KeyCode.Alpha0;
                        break;
                    case '1':
                        _lastPressedKey = KeyCode.Alpha1;
                        break;
                    case '2':
                        _lastPressedKey = KeyCode.Alpha2;
                        break;
                    case '3':
                        _lastPressedKey = KeyCode.Alpha3;
                        break;
                    case '4':
                        _lastPressedKey = KeyCode.Alpha4;
                        break;
                    case '5':
                        _lastPressedKey = KeyCode.Alpha5;
                        break;
                    case '6':
                        _lastPressedKey = KeyCode.Alpha6;
                        break;
                    case '7':
                        _lastPressedKey = KeyCode.Alpha7;
                        break;
                    case '8':
                        _lastPressedKey = KeyCode.Alpha8;
                        break;
                    case '9':
                        _lastPressedKey = KeyCode.Alpha9;
						break;
					default:
						_lastPressedKey = str.Length > 0 ? str[str.Length - 1].ToImagineKeyCode() : default(KeyCode);
						break;
				}
			}
			else
			{
				// An empty string leaves the key at its default, so the following Update sends
				// nothing.
				_lastPressedKey = str.Length > 0 ? str[str.Length - 1].ToImagineKeyCode() : default(KeyCode);
			}
		}

		protected override void Update()
		{
			base.Update();
			if (_useAutomation)
			{
				// Input whose key converts to the default value is never sent.
				if (_lastPressedKey == default(KeyCode)) return;
				// The keyboard is reset with the injected text before any event is raised.
				Reset(_inject);
				switch (_eventType)
				{
					case KeyboardEvent.OnComplete:
						RaiseCompleteEvent(this, new InputArgs(_inject, _lastPressedKey));
						break;
						
                    case KeyboardEvent.OnNextInput:
						RaiseNextInputEvent(this, new InputArgs(_inject, _lastPressedKey));
						break;

					default:
						RaiseChangedEvent(this, new InputArgs(_inject, _lastPressedKey));
						break;
				}
				// Clearing both values makes each injection fire exactly once.
				_lastPressedKey = default(KeyCode);
				_inject = string.Empty;
			}
		}

		/// <summary>
		/// Disables the automaton.
		/// </summary>
		public void DisableAutomaton()
		{
			_useAutomation = false;
		}

		/// <summary>
		/// These public pass-throughs let automation code raise the base keyboard events directly.
		/// </summary>
		public void RaiseChangedEvent(object o, InputArgs args)
		{
			base.RaiseChangedEvent(o, args);
		}

		public void RaiseCompleteEvent(object o, InputArgs args)
		{
			base.RaiseCompleteEvent(o, args);
		}

		public void RaiseNextInputEvent(object o, InputArgs args)
		{
			base.RaiseNextInputEvent(o, args);
		}
	}
}
