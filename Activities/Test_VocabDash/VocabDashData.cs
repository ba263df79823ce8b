/*
 * Two enums, numbered from zero: three move directions and three lanes.
 */
namespace Imagine.Activities.Test_VocabDash
{
	internal enum MoveDirection
	{
		Left = 0,
		Right = 1,
		Up = 2,
	}

	internal enum RunningLane
	{
		Left = 0,
		Middle = 1,
		Right = 2,
	}
}
