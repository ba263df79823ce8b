/*
 * Lists the monkey character's animations as enum members numbered from zero in declaration order,
 * so inserting a member shifts the number of every member after it.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The monkey character's animations; the member names are the animation names.
    /// </summary>
    public enum MonkeyAnimations
    {
        Idle,
        IdleHandClap,
        Running,
        Flip,
        Splash,
        TireSwing,
        Climb,
        Eat,
        SitDown,
        SittingBeeCatch,
        SittingDrawInSand,
        SittingFootJiggle,
        SittingScratchArmPit,
        SittingYawn,
        ADHD,
        Bongos,
        PianoChopsticks,
        PianoScales,
        PianoSlam,
        /// <summary>
        /// A separate member from SittingYawn.
        /// </summary>
        Yawn,
        LayDown,
        Sleep,
        Wave,
        CheckMeOut,
        ShimmyShake,
        ShakeIt,
        TurnLeft,
        TurnRight
    }
}
