/*
 * Text justification with only Left and Center, where Left is the default.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum Justification
    {
        Left,
        Center,
    }
}
