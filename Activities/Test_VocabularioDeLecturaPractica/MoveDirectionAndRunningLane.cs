/*
 * Declares two enums with explicit numeric values: a move direction and a running lane.
 */
namespace Imagine.Activities.Test_VocabularioDeLecturaPractica
{
  internal enum MoveDirection
  {
    Left = 0,
    Right = 1,
    Up = 2
  }

  internal enum RunningLane
  {
    Left = 0,
    Middle = 1,
    Right = 2
  }
}
