/*
 * Maps a pattern name to a Texture2D and returns a random pattern name.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IPatternList
    {
        Texture2D FetchPattern(string patternName);

        string FetchRandomPatternName();
    }
}
