/*
 * Scene enum whose only member, Invalid, is also its default value.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum UnityScene
    {
        Invalid,
    }
}
