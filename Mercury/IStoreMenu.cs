using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// An interface for the Store Menu to cover prefab and graphic used for gameplay.
    /// </summary>
    public interface IStoreMenu
    {
        /// <summary>
        /// Both lookups take a name string rather than a numeric id.
        /// </summary>
        Sprite FetchGraphic(string graphicName);
        GameObject FetchPrefab(string prefabName);
    }
}
