/*
 * Creates a store item GameObject by prefab name; the overload also sets the position, rotation
 * and scale.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IStorePrefabFactory
    {
        GameObject CreateItemGameObject(string itemPrefabName);
        GameObject CreateItemGameObject(string itemPrefabName, Vector3 position, Quaternion rotation, Vector3 scale);
    }
}
