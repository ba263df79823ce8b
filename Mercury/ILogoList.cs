/*
 * Maps a logo name to a Texture2D, not a GameObject, and returns a random logo name.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface ILogoList
    {
        Texture2D FetchLogo(string logoName);

        string FetchRandomLogoName();
    }
}
