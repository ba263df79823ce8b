/*
 * Pairs a ball graphic with an optional letter text parented to it, and tracks the ball's state:
 * on the rack, placed at a dash position, or being dragged. Setting IsOnRack to true resets
 * DashPosition to -1, the same value the constructor uses for no dash. NewLetter replaces the text
 * and disposes the old one first, and Dispose releases both.
 */
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SpellBall
{
	public class Basketball
	{
		public IGraphic BallGraphic { get; private set; }
		public IText LetterText { get; private set; }
		
		private bool _isOnRack;
		private int _dash;
		
		public string Letter
		{
			get
			{
				return LetterText.GetText();
			}
			set
			{
				LetterText.SetText(value);
			}
		}
		
		public Point OriginalRackLocation { get; set; }
		
		public bool IsOnRack
		{
			get
			{
				return _isOnRack;
			}
			set
			{
				_isOnRack = value;
				if (_isOnRack)
					DashPosition = -1;
			}
		}
		
		public int DashPosition
		{
			get
			{
				return _dash;
			}
			set
			{
				_dash = value;
			}
		}
		
		public Point StartDragPoint { get; set; }
		
		public bool HasMoved { get; set; }
		
		public int BallIndex { get; set; }

		public Basketball(int index, IGraphic ball, IText letter = null)
		{
			BallGraphic = ball;
			// The index is also stored on the graphic's Vars under "index", so code holding only
			// the graphic can read it.
			BallGraphic.Vars["index"] = index;
			BallIndex = index;
			LetterText = letter;
			DashPosition = -1;

			if (letter != null)
			{
				letter.ChangeParentTo(ball, false);
			}
		}

		public void NewLetter(ITextFactory factory, string letter, int zindex)
		{
			if (LetterText != null)
				LetterText.Dispose();
			
			var text = factory.Create(letter, BallGraphic);
			text.FontSize = 82;
			text.SetColor(193, 231, 255, 255);
			text.Width = BallGraphic.Width;
			text.TextAlignment = TextAlignment.Center;
			// Centring the registration point on the text and placing it at the ball's centre,
			// raised by 7, means a 100 by 100 ball puts the text's centre at (50, 43).
			text.RegPoint = new Point(text.Width/2, text.Height/2);
			text.Location = new Point(BallGraphic.Width/2, BallGraphic.Height/2) + new Point(0, -7);
			text.ZIndex = zindex;
			
			LetterText = text;
		}

		public void Dispose()
		{
			BallGraphic.Dispose();
			if (LetterText != null)
				LetterText.Dispose();
		}
	}
}
