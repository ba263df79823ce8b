/*
 * Disposable factory that builds an IUIController for an ISceneManager.
 */
using System;

namespace Imagine.Mercury
{
    public interface IUIFactory : IDisposable
    {
        IUIController Create(ISceneManager sceneManager);
    }
}
