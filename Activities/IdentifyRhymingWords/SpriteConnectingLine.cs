/*
 * Draws a rectangle sprite as a line dragged from one sprite to another and grades the connection.
 * StartLine anchors and shows the rectangle, UpdateLine stretches and rotates it toward the
 * pointer, and EndLine judges the pair, colouring it CorrectColor or IncorrectColor. IsStarted
 * makes EndLine grade each started line at most once.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.IdentifyRhymingWords
{
	public class SpriteConnectingLine
	{

		/// <summary>
		/// Approximately 180/π, the number of degrees in one radian.
		/// </summary>
		private const double RAD_2_DEG = 57.295;
		private readonly IRectangleSprite _lineSprite;
		private readonly ISprite _targetSprite;
		private readonly ISprite _correctSprite;
		private readonly ISprite[] _distractorSprites;
		private readonly List<ISprite> _allValidSprites;
		private ISprite _startSprite;
		private ISprite _endSprite;
		private readonly int _lineHeight;

		public bool IsStarted { get; private set; }
		public ISprite _CorrectSprite => _correctSprite;

		/// <summary>
		/// Gives whichever end of the last valid line is not the target; null until EndLine has
		/// recorded an end sprite.
		/// </summary>
		public ISprite ChosenSprite => (_startSprite != null && _endSprite != null) ?
			(_startSprite != _targetSprite) ? _startSprite : (_endSprite != _targetSprite) ? _endSprite : null : null;

		public Color StartColor = Colors.AntiqueWhite;
		public Color CorrectColor = new Color(0, 255, 0);
		public Color IncorrectColor = Colors.Red;

		public SpriteConnectingLine(IRectangleSprite lineSprite, ISprite targetSprite, ISprite correctSprite, ISprite[] distractorSprites, int lineHeight = 7)
		{
			_lineSprite = lineSprite;
			_lineSprite.Visible = false;
			_targetSprite = targetSprite;
			_correctSprite = correctSprite;
			_distractorSprites = distractorSprites;
			_lineHeight = lineHeight;

			// The target and correct sprites are listed with the distractors so that either end of
			// a line may be any of them.
			_allValidSprites = new List<ISprite> { _targetSprite, _correctSprite };
			_allValidSprites.AddRange(_distractorSprites);

			IsStarted = false;
		}

		public void StartLine(Point startPoint, ISprite startSprite)
		{
			if (startSprite == null)
			{
				throw new ArgumentException("Start sprite is null. You must start your line from a valid sprite");
			}

			_startSprite = startSprite;
			_lineSprite.SetColor(StartColor);
			_lineSprite.ZIndex = 999;
			_lineSprite.Height = _lineHeight;
			// Starting width of 1 gives a visible stub until UpdateLine sets the real length.
			_lineSprite.Width = 1;
			_lineSprite.Location = startPoint;
			_lineSprite.Visible = true;
			IsStarted = true;
		}

		public void UpdateLine(Point endPoint)
		{
			// The line grows from its fixed Location: for start (10,10) and end (13,14), dx 3 and
			// dy 4 give width 5 and an angle of atan2(4,3), about 53.1 degrees.
			var tempLength = endPoint.X - _lineSprite.Location.X;
			var tempHeight = endPoint.Y - _lineSprite.Location.Y;
			var length = Math.Sqrt(Math.Pow(tempLength, 2) + Math.Pow(tempHeight, 2));
			_lineSprite.Width = length;
			var angle = Math.Atan2(tempHeight, tempLength) * RAD_2_DEG;
			_lineSprite.Rotate(angle, false, Axis.Z);
		}

		public bool? EndLine(ISprite endSprite)
		{
			if (IsStarted)
			{
				// Cleared before validation, so even an invalid drop ends the attempt and returns
				// null.
				IsStarted = false;


				if (LineIsAValidAttempt(_startSprite, endSprite))
				{
					_endSprite = endSprite;
					
					// If one is the target and the other is the correct answer
					if ((_startSprite == _correctSprite && _endSprite == _targetSprite) || (_startSprite == _targetSprite && _endSprite == _correctSprite))
					{
						_lineSprite.SetColor(CorrectColor);
						return true;
					}

					_lineSprite.SetColor(IncorrectColor);
					return false;
				}
			}

			return null;
		}

		/// <summary>
		/// Valid only when both sprites are known, exactly one end is the target and the ends
		/// differ; target-to-target and distractor-to-correct both fail.
		/// </summary>
		private bool LineIsAValidAttempt(ISprite startSprite, ISprite endSprite)
		{
			// Line must be between two sprites
			if (startSprite != null && endSprite != null && _allValidSprites.Contains(startSprite) && _allValidSprites.Contains(endSprite))
			{
				// One of the sprites must be a target
				if (endSprite == _targetSprite || startSprite == _targetSprite)
					// And the sprites must be different
					return startSprite != endSprite;
			}

			return false;
		}


		public void CleanUpLine()
		{
			// Only hides the line; IsStarted and the recorded sprites keep their values.
			_lineSprite.Visible = false;
		}
	}
}
