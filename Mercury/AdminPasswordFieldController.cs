/*
 * Empties the injected password input each time the event bus reports a change to the
 * AdminPassword UI state, and Dispose detaches that handler again.
 */
using System;
using Zenject;

namespace Imagine.Mercury
{
	public class AdminPasswordFieldController : IDisposable
	{
		private IEventBus _eventBus;
		private IUIInput _input;

		public AdminPasswordFieldController(IEventBus eventBus, [Inject("PasswordField")] IUIInput input)
		{
			_eventBus = eventBus;
			_input = input;
			_eventBus.OnUIStateChanged += UIStateChanged;
		}

		public void Dispose()
		{
			_eventBus.OnUIStateChanged -= UIStateChanged;
		}

		private void UIStateChanged(object sender, EnumEventArgs e)
		{
			// The state is matched by its enum name string, since the event args carry it that
			// way.
			if (e.EnumStringValue == UIState.AdminPassword.ToString())
			{
				_input.value = string.Empty;
			}
		}
	}
}
