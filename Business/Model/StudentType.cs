/*
 * Student type flags; values 1, 2 and 4 are distinct bits, so they combine.
 */
using System;
using QuaviTix;

namespace Imagine.Business.Model
{
    [Flags]
    public enum StudentType
    {
        EnglishLearner = 4,
        StrugglingReader = 1,
        StudentWithDisabilities = 2,
    }
}
