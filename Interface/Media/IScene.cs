/*
 * Downloadable scene that can be disposed or have its bundle unloaded.
 */
using Imagine.Interface.Sprites;
using UnityEngine;

namespace Imagine.Interface.Media
{
    public interface IScene : IDownloadable
    {
        void Dispose();
        void UnloadBundle();
    }
}
