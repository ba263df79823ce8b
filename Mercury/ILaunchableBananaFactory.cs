/*
 * Builds a launchable banana and returns its GameObject to the caller.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface ILaunchableBananaFactory
    {
        GameObject Create();
    }
}
