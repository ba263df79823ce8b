/*
 * Describes a check on a named scene object, with an exact vector or another object as the
 * reference.
 */
using UnityEngine;

/// <summary>
/// Flags, so checks combine; for example, Position | Rotation is 0x0C.
/// </summary>
[System.Flags]
public enum AssertionType
{
    IsActive = 0x01,
    IsNotActive = 0x02,
    Position = 0x04,
    Rotation = 0x08
}

public enum MatchType
{
    CompareToGameObject,
    Exact
}

public struct AssertionDefinition
{
    public string TestSubject;

    public AssertionType AssertionType;

    public MatchType PositionMatchType;

    public Vector3 ExactPosition;
    public string GameObjectWithPosition;

    public MatchType RotationMatchType;

    public Vector3 ExactRotation;
    public string GameObjectWithRotation;
}
