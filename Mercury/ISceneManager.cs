/*
 * Scene contract that is disposable and downloadable; its UnPause differs in casing from
 * IPauseable.Unpause.
 */
using System;
using Imagine.Interface.Sprites;

namespace Imagine.Mercury
{
    public interface ISceneManager : IDisposable, IDownloadable
    {
        void Pause();
        void UnPause();
        void LetsGo();
    }
}
