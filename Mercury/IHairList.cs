/*
 * Maps a hair type string to a GameObject and returns a random hair name.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IHairList
    {
        GameObject FetchHair(string hairType);

        string FetchRandomHairName();
    }
}
