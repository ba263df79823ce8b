/*
 * Maps a glasses type string to a GameObject and returns a random glasses name.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IGlassesList
    {
        GameObject FetchGlasses(string glassesType);

        string FetchRandomGlassesName();
    }
}
