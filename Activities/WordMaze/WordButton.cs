/*
 * Wraps a text sprite plus a background and a highlight graphic as one button, forwarding the
 * text's press events with the button as sender. The constructor subscribes to the text's events,
 * and Dispose removes those subscriptions. SetLocation must be called to place and size the text
 * over the background, and it leaves the button hidden until Show. Graying, highlighting and
 * flashing are applied to the parts together or separately, as each method shows.
 */
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System;

namespace Imagine.Activities.WordMaze
{
	public class WordButton
	{
		public bool IsCorrect;
		public IText Text { get; private set; }
		private readonly IGraphic _background;
		private readonly IGraphic _backgroundHighlight;
		private Point _home;
		private EventHandler<PressEventArgs> _pressBegan;
		private EventHandler<PressEventArgs> _pressEnded;
		private EventHandler<PressEventArgs> _pressed;

		// A word button contains a text and background picture,
		// it may represent a word with or without a blank in it
		public event EventHandler<PressEventArgs> PressBegan
		{
			add { _pressBegan += value; }
			remove { _pressBegan -= value; }
		}

		public event EventHandler<PressEventArgs> PressEnded
		{
			add { _pressEnded += value; }
			remove { _pressEnded -= value; }
		}

		public event EventHandler<PressEventArgs> Pressed
		{
			add { _pressed += value; }
			remove { _pressed -= value; }
		}

		public WordButton(IText text, IGraphic background, IGraphic backgroundHighlight)
		{
			_background = background;
			_backgroundHighlight = backgroundHighlight;
			Text = text;

			Text.PressBegan += TextOnPressBegan;
			Text.PressEnded += TextOnPressEnded;
			Text.Pressed += TextOnPressed;

			Text.SetHighlightColor(52, 210, 255);
		}

		/// <summary>
		/// A press start also stops any flashing and highlights the text unless it is grayed.
		/// Subscribers see the event before these changes.
		/// </summary>
		private void TextOnPressBegan(object sender, PressEventArgs e)
		{
			_pressBegan.RaiseEvent(this, e);
			StopFlashing();
			HighlightText();
		}

		private void TextOnPressEnded(object sender, PressEventArgs e)
		{
			_pressEnded.RaiseEvent(this, e);
		}
		
		private void TextOnPressed(object sender, PressEventArgs e)
		{
			_pressed.RaiseEvent(this, e);
		}

		public void SetText(string text)
		{
			Text.SetText(text);
		}

		/// <summary>
		/// Disable(false) disables presses but leaves the look unchanged.
		/// </summary>
		public void Disable(bool gray = true)
		{
			Text.Disable();

			if(gray)
			{
			Gray();
			}
		}

		/// <summary>
		/// A call with no argument binds to the parameterless Enable below, which does not ungray.
		/// Pass true explicitly to reach this overload.
		/// </summary>
		public void Enable(bool ungray = true)
		{
			Text.Enable();

			if(ungray)
			{
			Ungray();
		}
		}

		public void Gray()
		{
			_background.Gray();
			Text.Gray();
		}

		public void Ungray()
		{
			_background.Ungray();
			Text.Ungray();
		}

		/// <summary>
		/// Shows the background highlight only while the background is not grayed. The text
		/// highlight is separate, in HighlightText.
		/// </summary>
		public void Highlight()
		{
			if (!_background.IsGrayed)
			{
				_backgroundHighlight.Visible = true;
			}
		}

		public void HighlightText()
		{
			if (!Text.IsGrayed)
			{
				Text.Highlight();
			}
		}

		public void Unhighlight()
		{
			_backgroundHighlight.Visible=false;
			Text.Unhighlight();
		}

		public void UnhighlightText()
		{
			Text.Unhighlight();
		}

		public void StartFlashing()
		{
			_background.StartFlashing();
			Text.StartFlashing();
		}

		/// <summary>
		/// Each part is stopped only if it reports flashing, so calling this on a button that is
		/// not flashing does nothing.
		/// </summary>
		public void StopFlashing()
		{
			if (_background.IsFlashing)
			{
				_background.StopFlashing();
			}

			if (Text.IsFlashing)
			{
				Text.StopFlashing();
			}
		}

		public void Show()
		{
			_background.Visible = true;
			Text.Visible = true;
		}

		public void Hide()
		{
			_background.Visible = false;

			// Hide highlight as well - this is so that we don't have to call UnhighlightAll when changing
			// QuestionMonitors.
			_backgroundHighlight.Visible = false;

			Text.Visible = false;
		}

		public void Enable()
		{
			Text.Enable();
		}

		public void Disable()
		{
			Text.Disable();
		}

		public void HideCorrectText()
		{
			if (IsCorrect)
			{
				Text.Visible = false;
			}
		}

		public void SetLocation(Point point)
		{
			//fix for controls
			_home = new Point(point.X, point.Y - 5);
			// The text sits 5 units above the background point, and _home keeps that spot for
			// SlideHome. Sizing the text to the background lets centered alignment center it on
			// the graphic. Only the text's non-transparent pixels take presses.
			_background.Location = point;
			Text.Location = _home;

			Text.Width = _background.Width;
			Text.Height = _background.Height;
			Text.TextAlignment = TextAlignment.Center;
			Text.VerticalContentAlignment = VerticalContentAlignment.Middle;
			Text.PressEventRegionType = TextPressEventRegionType.NonTransparentPixel;

			// Placing a button leaves it hidden, so Show must be called to display it.
			Hide();
		}

		public void SetBackgroundLocation(Point point)
		{
			// Moves only the highlight graphic; the background and text are placed by SetLocation.
			_backgroundHighlight.Location = point;
		}

		public void SlideHome()
		{
			// Slides the text back to the spot saved by SetLocation, with 500 as the duration
			// argument. Before SetLocation runs, _home is the default point.
			Text.SlideTo(_home, 500, 0);
		}

		public void SetDraggable(bool draggable)
		{
			Text.Dragging.IsEnabled = draggable;
		}

		public void Dispose()
		{
			Text.Dispose();
			_background.Dispose();
			_backgroundHighlight.Dispose();
			Text.PressBegan -= TextOnPressBegan;
			Text.PressEnded -= TextOnPressEnded;
			Text.Pressed -= TextOnPressed;
		}
	}
}
