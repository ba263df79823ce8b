/*
 * Implements IGameObjectFactory without creating anything: Create and FindOrCreate both return
 * null whatever the arguments.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject;

public class NoopGameObjectFactory : IGameObjectFactory
{
    public NoopGameObjectFactory()
    {
    }

    public GameObjectBase Create(bool guiEnabled = false)
    {
        return null;
    }

    public GameObjectBase FindOrCreate(string gameObjectName, bool guiEnabled = false)
    {
        return null;
    }
}
