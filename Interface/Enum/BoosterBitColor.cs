/*
 * Booster bit kinds that mix colors with non-color values such as None, Avatar, Practice and
 * GetRight. Green is first, so it is the default value.
 */
using System;

namespace Imagine.Interface.Enum
{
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
    }
}
