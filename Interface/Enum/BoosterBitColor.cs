using System;

namespace Imagine.Interface.Enum
{
    /// <summary>
    /// The code spells some members more than one way; each later spelling is the same member.
    /// </summary>
    public enum BoosterBitColor
    {
        Green,
        Red,
        Yellow,
        Blue,
        Gold,
        Silver,
        Purple,
        White,
        Orange,
        Bronze,
        RedGreen,
        Black,
        None,
        Amber,
        Clear,
        Pink,
        Grey,
        Avatar,
        Mentor,
        RedPlus,
        RedMinus,
        Faded,
        Practice,
        Support,
        Reinforcement,
        Brown,
        GetRight,
        GotRight,
        SeeSolution,
        B,
        S,
        WHITE = White,
        GREEN = Green,
        YELLOW = Yellow,
        RED = Red,
    }
}
