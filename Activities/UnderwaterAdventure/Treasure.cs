/*
 * Counts correct answers and animates a gold graphic to a height proportional to that count,
 * lowering it on wrong answers without going below zero.
 */
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Activities.UnderwaterAdventure
{
	public class Treasure
	{
		public const int CorrectToWin = 30;
		private const int CorrectMovement = -18;
		private const int IncorrectMultiplier = 1;
		
		public IGraphic Gold;
		public int _posCorrect;
		
		int _initY;
		
		public Treasure(IGraphic gold)
		{
			Gold = gold;
			_posCorrect = 0;
		}
		
		public void Initialize(int initY, int initX = 0)
		{
			_initY = initY;
			Gold.Location = new Point(initX, _initY);
		}
		
		public void Correct()
		{
			_posCorrect++;
			//correct answer
			Gold.Y += 5.0;
			// The target is the start Y plus 18 units of rise per correct answer, so a count of 3
			// aims at initY - 54.
			Gold.AccelerateTo(new Point(Gold.X, _initY + (_posCorrect * CorrectMovement)), 200f, 0);
		}
		
		public void Incorrect()
		{
			_posCorrect--;
			if(_posCorrect < 0)
				_posCorrect = 0;
			
			Gold.Y -= 5.0;
			Gold.AccelerateTo(new Point(Gold.X, _initY + (_posCorrect * CorrectMovement)), 200f, 0);
		}
		
		public bool IsFull()
		{
			// Only an exact count of 30 counts as full.
			return _posCorrect == CorrectToWin;
		}
		
		public void Reset()
		{
			_posCorrect = 0;
			Gold.AccelerateTo(new Point(Gold.X, _initY + (_posCorrect * CorrectMovement)), 500f, 0);
		}
	}
}
