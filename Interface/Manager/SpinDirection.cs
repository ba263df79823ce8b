/*
 * Two spin directions; Left is zero and Right is one.
 */
using System;

namespace Imagine.Interface.Manager
{
    public enum SpinDirection
    {
        Left,
        Right,
    }
}
