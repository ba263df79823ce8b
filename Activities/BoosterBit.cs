/*
 * Drives one collectible reward token through its life: it is prepared hidden and small, pops in,
 * waits to be collected, then bounces, spins, fades and shows a floating score text. The
 * constructor sets Value from the color and parents the graphic under the holder sprite. Appear
 * starts a grow-then-shrink sequence and raises Appeared part way through. After EnableCollection,
 * a polling timer or a direct Collect call runs BounceAndSpin, whose timer calls CreateText, which
 * raises Collected. An optional collection graphic set by SetCollectionColor replaces the normal
 * graphic at collection time and decides the value and the text color.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities
{
	public class BoosterBit : IDisposable, IBoosterBit
	{
		public event EventHandler Appeared;
		public event EventHandler<BoosterBitCollectedEventArgs> Collected;

		/// <summary>
		/// Points per color: Red 0, Yellow 10, Green 20, Blue 30, Purple 50; SetValue gives Orange
		/// 0, so orange bits get their points only through ChangeValue.
		/// </summary>
		private static int RED_VALUE = 0;
		private static int GREEN_VALUE = 20;
		private static int YELLOW_VALUE = 10;
		private static int PURPLE_VALUE = 50;
		private static int BLUE_VALUE = 30;

		public ISprite Sprite { get; private set; }
		private IGraphic _graphic;
		private IGraphic _collectionGraphic;
		private IInputManager _inputManager;
		private ITextFactory _textFactory;
		private IText _text;
		private IActivityTimerFactory _activityTimerFactory;
		private ILogger _logger;

		private IActivityTimer _collectionTimer;
		private IActivityTimer _scaleUpTimer;
		private IActivityTimer _textTimer;
		private IActivityTimer _appearanceCompleteTimer;
		private IActivityTimer _flashTimer;

		public Interface.Enum.BoosterBitColor Color { get; private set; }
		public Interface.Enum.BoosterBitColor CollectionColor { get; private set; }
		public int Value { get; private set; }

		/// <summary>
		/// Shared by every instance and never reset, so each score text gets a ZIndex offset of
		/// 100, 110, 120 and so on above its sprite, in order of creation.
		/// </summary>
		private static int _lastTextZIndex = 100;

		private bool _collected;

		public BoosterBit(IGraphic graphic, IRectangleSprite graphicHolder, IInputManager inputManagerManager,
						  BoosterBitColor color, ITextFactory textFactory,
						  IActivityTimerFactory activityTimerFactory, ILogger logger)
		{
			_graphic = graphic;
			Sprite = graphicHolder;
			_inputManager = inputManagerManager;
			Color = color;
			CollectionColor = color;
			_textFactory = textFactory;
			_activityTimerFactory = activityTimerFactory;
			_logger = logger;

			// CollectionColor starts equal to Color, so without a later SetCollectionColor the
			// value comes from the original color.
			SetValue(Color);

			InitializeGraphic();
		}

		public void Appear()
		{
			Sprite.Visible = true;
			_graphic.Visible = true;

			ScaleUp();
		}

		/// <summary>
		/// Shrinks the holder to a tenth of the natural size over 10 ms and hides it, so that the
		/// growth in Appear starts from a small token.
		/// </summary>
		public void PrepForDisplay()
		{
			var firstResizeFactor = .1f;
			Sprite.ResizeToAroundCenter(_graphic.NaturalWidth * firstResizeFactor,
										_graphic.NaturalHeight * firstResizeFactor, 10, EaseType.LinearTween);

			Sprite.Visible = false;
			_graphic.Visible = false;
		}

		/// <summary>
		/// Grows to 1.5 times the natural size over 180 ms; at 180 ms ScaleDown shrinks it back to
		/// natural size over 200 ms, and at (int)(180 * .6) = 108 ms Appeared is raised, before the
		/// pop finishes.
		/// </summary>
		private void ScaleUp()
		{
			var scaleUpTime = 180;
			var growFactor = 1.5f;

			Sprite.ResizeToAroundCenter(_graphic.NaturalWidth * growFactor,
										_graphic.NaturalHeight * growFactor, scaleUpTime, EaseType.LinearTween);

			_scaleUpTimer = _activityTimerFactory.Create(scaleUpTime, ScaleDown, false);
			_scaleUpTimer.Start();

			_appearanceCompleteTimer = _activityTimerFactory.Create((int)(scaleUpTime * .6), AppearanceComplete, false);
			_appearanceCompleteTimer.Start();
		}

		private void ScaleDown(object sender, ActivityTimerEventArgs activityTimerEventArgs)
		{
			_scaleUpTimer.Dispose();

			var scaleDownTime = 200;
			var size = 1f;

			Sprite.ResizeToAroundCenter(_graphic.NaturalWidth * size,
										_graphic.NaturalHeight * size, scaleDownTime, EaseType.LinearTween);
		}

		private void AppearanceComplete(object sender, EventArgs e)
		{
			Appeared.RaiseEvent(null, new EventArgs());
		}

		/// <summary>
		/// The first call creates a 3000 ms timer; later calls restart it, so flashing stops 3 s
		/// after the most recent call.
		/// </summary>
		public void Flash()
		{
			_graphic.StartFlashing();
			if (_flashTimer != null)
			{
				if (_flashTimer.HasStartBeenCalled)
				{
					_flashTimer.Restart();
				}
				else
				{
					_flashTimer.Start();
				}
			}
			else
			{
				_flashTimer = _activityTimerFactory.Create(3 * 1000, StopFlashing, false);
				_flashTimer.Start();
			}
		}

		private void StopFlashing(object sender, ActivityTimerEventArgs e)
		{
			_graphic.StopFlashing();
		}

		/// <summary>
		/// Re-derives Value from the new color, so a green bit switched to purple is worth 50
		/// rather than 20, while Color stays Green. The new graphic starts fully transparent and is
		/// faded in only during BounceAndSpin.
		/// </summary>
		public void SetCollectionColor(BoosterBitColor color, IGraphic graphic)
		{
			CollectionColor = color;
			_collectionGraphic = graphic;

			_collectionGraphic.ChangeParentTo(Sprite);
			_collectionGraphic.Location = new Point(0, 0);
			_collectionGraphic.Opacity = 0;
			_collectionGraphic.Visible = true;
			_collectionGraphic.SetLayer(SpriteConstants.UILayer);

			SetValue(CollectionColor);
		}

		public void EnableCollection()
		{
			if (_collectionTimer == null)
			{
				// Only one polling timer is ever created; it calls CheckForCollection every 50 ms
				// until Collect disposes it.
				_collectionTimer = _activityTimerFactory.Create(50, CheckForCollection, true);
				_collectionTimer.Start();
			}
		}

		private void CheckForCollection(object sender, ActivityTimerEventArgs e)
		{
			if (! _collected && _inputManager.IsSpriteUnderInput(Sprite))
			{
				Collect();
			}
		}

		public void Collect()
		{
			// The _collected flag makes collection happen once, whether it comes from the polling
			// timer or from a direct call.
			if (_collected) return;

			if (_collectionTimer != null)
			{
				_collectionTimer.Dispose();
			}
			_collected = true;

			BounceAndSpin();
		}

		public void ChangeValue(int newValue)
		{
			Value = newValue;
		}

		private void InitializeGraphic()
		{
			// The holder takes the size of the graphic, and the graphic sits at the holder's
			// origin, so both share bounds for input hit tests.
			Sprite.Width = _graphic.Width;
			Sprite.Height = _graphic.Height;
			_graphic.ChangeParentTo(Sprite);
			_graphic.Location = new Point(0, 0);

			Sprite.SetLayer(SpriteConstants.UILayer);
		}

		/// <summary>
		/// Timeline in ms: it moves 10 down from 0 to 210, then to 50 above the start from 210 to
		/// 370; the spin lasts (int)(160 * .9) = 144 and starts at 210 + 160 - 144 = 226, so it
		/// ends at 370; the graphic fades from 370 and the score text appears at 370.
		/// </summary>
		private void BounceAndSpin()
		{
			var startPoint = Sprite.Location;

			var upTime = 210;
			var upAmount = 10;
			var downTime = 160;
			var downAmount = 50;
			var rotationTime = (int) (downTime*.9);

			IGraphic graphic;

			// With a collection graphic, the two graphics cross-fade over 75 ms, and the later
			// fade-out then applies to the collection graphic.
			if (_collectionGraphic != null)
			{
				graphic = _collectionGraphic;
				_graphic.FadeOut(75, 0);
				_collectionGraphic.FadeIn(75, 0);
			}
			else
			{
				graphic = _graphic;
			}

			Sprite.MoveTo(new Point(startPoint.X, startPoint.Y + upAmount), upTime, EaseType.QuadraticEaseOut, 0);
			Sprite.MoveTo(new Point(startPoint.X, startPoint.Y - downAmount), downTime, EaseType.QuadraticEaseOut, upTime);

			Sprite.RotateToAroundPoint(90, rotationTime, new Point(0, 0), EaseType.Linear,
									   upTime + downTime - rotationTime, Axis.BothAxis);

			graphic.FadeOut(100, upTime + downTime);

			_textTimer = _activityTimerFactory.Create(upTime + downTime, CreateText, false);
			_textTimer.Start();
		}

		private void CreateText(object sender, ActivityTimerEventArgs activityTimerEventArgs)
		{
			_textTimer.Dispose();

			// Only a blue bit gets the extra "Bonus!" line, for example "Bonus!\n+30".
			if (CollectionColor == BoosterBitColor.Blue)
			{
				_text = _textFactory.Create("Bonus!\n+" + Value, Sprite.ParentSprite);
			}
			else
			{
				_text = _textFactory.Create("+" + Value, Sprite.ParentSprite);
			}

			SetTextColor(_text);
			_text.SetLayer(SpriteConstants.UILayer);

			// Centres the text horizontally on the holder's X and places it in the holder's
			// parent, so it stays visible after the holder fades.
			_text.Location = new Point(Sprite.Location.X - _text.Width/2.0, Sprite.Location.Y);
			_text.ZIndex = Sprite.ZIndex + _lastTextZIndex;
			_lastTextZIndex += 10;

			var upTime = 5;
			var upAmount = 80;
			var fadeTime = 30;

			var totalTime = 700;
			var fadeStart = (int) (totalTime*.3);

			_text.MoveTo(new Point(_text.Location.X, _text.Location.Y - upTime), upAmount, EaseType.QuadraticEaseOut, 0);
			_text.MoveTo(new Point(_text.Location.X, _text.Location.Y + fadeTime), totalTime, EaseType.Linear, upAmount);
			_text.FadeOut(fadeStart, upAmount + totalTime - fadeStart);

			// Collected is raised when the text is created, which is 370 ms after collection
			// begins.
			Collected.RaiseEvent(this, new BoosterBitCollectedEventArgs(this));
		}

		private void SetTextColor(IText text)
		{
			Color color;

			// CollectionColor is used only when a collection graphic exists; otherwise the
			// original Color picks the text tint.
			switch (_collectionGraphic == null ? Color : CollectionColor)
			{
				case BoosterBitColor.Green:
					color = new Color(2, 161, 31);
					break;
				case BoosterBitColor.Yellow:
					color = new Color(253, 237, 0);
					break;
				case BoosterBitColor.Red:
					color = new Color(230, 23, 0);
					break;
				case BoosterBitColor.Purple:
					color = new Color(119, 10, 202);
					break;
				case BoosterBitColor.Blue:
					color = new Color(2, 111, 213);
					break;
				case BoosterBitColor.Orange:
					color = new Color(193, 81, 0);
					break;
				default:
					color = new Color(0, 0, 0);
					break;
			}
			text.SetColor(color);
		}

		private void SetValue(BoosterBitColor color)
		{
			switch (color)
			{
				case BoosterBitColor.Green:
					Value = GREEN_VALUE;
					break;
				case BoosterBitColor.Yellow:
					Value = YELLOW_VALUE;
					break;
				case BoosterBitColor.Red:
					Value = RED_VALUE;
					break;
				case BoosterBitColor.Purple:
					Value = PURPLE_VALUE;
					break;
				case BoosterBitColor.Blue:
					Value = BLUE_VALUE;
					break;
				case BoosterBitColor.Orange:
					Value = 0;
					break;
			}
		}

		public void Dispose()
		{
			if (_graphic != null)
			{
				_graphic.Dispose();
			}

			if (_collectionGraphic != null)
			{
				_collectionGraphic.Dispose();
			}

			if (Sprite != null)
			{
				Sprite.Disable();
			}

			if (_text != null)
			{
				_text.Dispose();
			}

			if (_collectionTimer != null)
			{
				_collectionTimer.Dispose();
			}

			if (_textTimer != null)
			{
				_textTimer.Dispose();
			}

			if (_scaleUpTimer != null)
			{
				_scaleUpTimer.Dispose();
			}
		}
	}
}
