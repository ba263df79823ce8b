namespace Imagine.Activities.PointsAndReasons
{
}
