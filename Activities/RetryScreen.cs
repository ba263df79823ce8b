/*
 * Builds a modal overlay with a background and two buttons, retry and exit, and turns button
 * presses into its own events. Every event carries the shared press sound and the CallbackData
 * that is current at the time of the press, so the subscriber decides whether to play it and what
 * to do. A completed press hides the screen before its event is raised, while the start of a press
 * only raises an event. The screen is created hidden, and the Visible property shows or hides it.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities
{
	public class RetryScreen : IDisposable
	{
		public event EventHandler<RetryScreenClickedEventArgs> RetryPressBegan;

		public event EventHandler<RetryScreenClickedEventArgs> RetryPressed;

		public event EventHandler<RetryScreenClickedEventArgs> ExitPressBegan;

		public event EventHandler<RetryScreenClickedEventArgs> ExitPressed;

		private IGraphic _background;
		private IButtonSprite _retryButton;
		private IButtonSprite _exitButton;
		private IAudio _pressAudio;
		private bool _visible;

		public object CallbackData { get; set; }

		/// <summary>
		/// Only the background's visibility is toggled; both buttons are created with the
		/// background as their parent.
		/// </summary>
		public bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				_background.Visible = value;
			}
		}

		public RetryScreen(Factory factory, GlobalMediaContainer globalMediaContainer)
		{
			_pressAudio = factory.AudioFactory.Create(globalMediaContainer.MediaSet, "PauseScreen_sfx",
													  Interface.Enum.AudioType.sfx,
													  Interface.Enum.AudioRequirement.Mandatory);

			_background = factory.GraphicFactory.Create(globalMediaContainer.MediaSet, "PauseScreen_background_retry",
														null,
														false);
			// ZIndex values of 1950 to 1952 keep the overlay and its buttons in a fixed stacking
			// order among themselves.
			_background.ZIndex = 1950;
			_background.Resize(800, 600);
			_background.Enable();

			_retryButton = factory.ButtonFactory.Create(globalMediaContainer.MediaSet, "PauseScreen_retry", null,
														"PauseScreen_retry_depressed",
														_background);
			_retryButton.Location = new Point(165, 195);
			_retryButton.ButtonDepressed.Location = new Point(12, 6);
			_retryButton.ZIndex = 1951;
			_retryButton.PressBegan +=
				delegate { RetryPressBegan.RaiseEvent(this, new RetryScreenClickedEventArgs { PressAudio = _pressAudio, CallbackData = CallbackData }); };
			_retryButton.Pressed += delegate
										{
											Visible = false;
											RetryPressed.RaiseEvent(this, new RetryScreenClickedEventArgs { PressAudio = _pressAudio, CallbackData = CallbackData });
										};
			_retryButton.Enable();

			// The exit button gets no depressed image from the factory; instead, a 90% scale copy
			// of the exit image is attached to it as its pressed state.
			_exitButton = factory.ButtonFactory.Create(globalMediaContainer.MediaSet, "PauseScreen_exit", null, null,
													  _background);
			_exitButton.ButtonDepressed = factory.GraphicFactory.Create(globalMediaContainer.MediaSet, "PauseScreen_exit",
																			  _exitButton, false);
			_exitButton.ButtonDepressed.Resize(.9, true);
									
			_exitButton.ButtonDepressed.Visible = false;
			_exitButton.ButtonDepressed.Location = new Point(14, 2);
			_exitButton.Location = new Point(165, 295);
			_exitButton.ButtonDepressed.Location = new Point(12, 6);
			_exitButton.ZIndex = 1952;
			_exitButton.PressBegan +=
				delegate { ExitPressBegan.RaiseEvent(this, new RetryScreenClickedEventArgs { PressAudio = _pressAudio, CallbackData = CallbackData }); };
			_exitButton.Pressed += delegate
				{
					Visible = false;
					ExitPressed.RaiseEvent(this, new RetryScreenClickedEventArgs { PressAudio = _pressAudio, CallbackData = CallbackData });
				};

			_exitButton.Enable();

			_background.Visible = false;

			_background.Location = new Point(0, 0);
		}

		/// <summary>
		/// A point counts only if it lands on a button that is currently clickable; the background
		/// alone never counts.
		/// </summary>
		public bool IsIntersecting(Point point)
		{
			var intersect =
				(_retryButton.HitTest(point) && _retryButton.IsClickable) ||
				(_exitButton.HitTest(point) && _exitButton.IsClickable);

			return intersect;
		}

		/// <summary>
		/// Lists every asset the screen loads, including the sound, so callers can track them as
		/// downloadables.
		/// </summary>
		public List<IDownloadable> GetSpritesUsed()
		{
			return new List<IDownloadable>
			{
				_background,
				_retryButton,
				_exitButton,
				_pressAudio
			};
		}

		public void Dispose()
		{
			// Subscribers are detached first, so no event handlers stay referenced once the screen
			// is disposed.
			RetryPressBegan = RetryPressed = ExitPressBegan = ExitPressed = null;

			if (_background != null)
			{
				_background.Dispose();
				_background = null;
			}

			if (_retryButton != null)
			{
				_retryButton.Dispose();
				_retryButton = null;
			}

			if (_exitButton != null)
			{
				_exitButton.Dispose();
				_exitButton = null;
			}

			if (_pressAudio != null)
			{
				_pressAudio.Dispose();
				_pressAudio = null;
			}
		}
	}

	public class RetryScreenClickedEventArgs : EventArgs
	{
		public IAudio PressAudio { get; set; }
		public object CallbackData { get; set; }
	}
}
