/*
 * Builds the store under a UI root and panel, and returns its GameObject.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IStoreFactory
    {
        GameObject Create(GameObject uiRoot, GameObject panel);
    }
}
