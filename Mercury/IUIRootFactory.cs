using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Builds the UI root and returns its GameObject.
    /// </summary>
    public interface IUIRootFactory
    {
        GameObject Create();
    }
}
