/*
 * Moves characters with the shared CharacterMover, but treats a character as grounded whenever its
 * transform sits below a fixed height.
 */
using Imagine.Mercury;
using Imagine.Interface.Manager;
using Imagine.Interface.Framework;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;

public class JungleHabitatCharacterMover : CharacterMover
{
    public JungleHabitatCharacterMover(
        ILogger logger,
        CharacterController controller,
        Transform transform
    )
        : base(logger, controller, transform)
    {
    }

    protected override bool IsGrounded()
    {
        return _transform.position.y < 0.4f;
    }
}
