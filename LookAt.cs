/*
 * Turns a transform about the vertical axis toward a point a little each tick. It returns Running
 * until the horizontal angle between its forward direction and the point falls below a tolerance,
 * then Success. Height differences are ignored both when turning and when measuring.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.AI.BehaviorTree;
using UnityEngine;

public class LookAt : Behavior
{
    private Transform _transform;
    private Transform _lookAtPoint;
    private float _lerpSpeed;
    private float _deltaTolerance;

    public LookAt(ILogger logger, string behaviorName, Transform transform, Transform lookAtPoint, float lerpSpeed = 0.1f, float deltaTolerance = 0.1f) : base(logger, behaviorName)
    {
        _transform = transform;
        _lookAtPoint = lookAtPoint;
        _lerpSpeed = lerpSpeed;
        _deltaTolerance = deltaTolerance;
    }

    protected override Status Update()
    {
        if (LookingAt(_lookAtPoint.position))
            return Status.Success;

        RotateTowards(_lookAtPoint.position);

        return Status.Running;
    }

    protected override void OnInitialize()
    {
        
    }

    protected override void OnTerminate()
    {
        
    }

    private void RotateTowards(Vector3 point)
    {
        // The target is raised to the height of the forward tip so that LookAt produces no pitch.
        var pointToRotateAt = new Vector3(point.x, _transform.forward.y + _transform.position.y, point.z);
        // Moves the look point a fraction _lerpSpeed of the way from the current forward tip to
        // the target; at 0.1 the heading turns gradually over many ticks.
        var pointToLookAt = Vector3.Lerp(_transform.position + _transform.forward, pointToRotateAt, _lerpSpeed);
        _transform.LookAt(pointToLookAt);
    }

    private bool LookingAt(Vector3 point)
    {
        var direction = new Vector2(point.x - _transform.position.x, point.z - _transform.position.z).normalized;
        var forward = new Vector2(_transform.forward.x, _transform.forward.z).normalized;

        // Clamped because rounding can push the dot product slightly past ±1, where Acos returns
        // NaN.
        var dot = Mathf.Clamp(Vector2.Dot(direction, forward), -1f, 1f);
        var deltaAngle = Mathf.Abs(Mathf.Acos(dot));

        // The angle is in radians; the default 0.1 is about 5.7 degrees.
        return deltaAngle < _deltaTolerance;
    }
}
