/*
 * Creates engine objects, or finds one by name and creates it when none is found.
 */
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Framework
{
    public interface IGameObjectFactory
    {
        GameObjectBase Create(bool guiEnabled = false);
        GameObjectBase FindOrCreate(string gameObjectName, bool guiEnabled = false);
    }
}
