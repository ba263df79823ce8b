/*
 * Takes a scene to dispose through one method, SceneToDispose.
 */
using UnityEngine;

namespace Imagine.Interface.Media
{
    public interface IStreamedSceneDisposer
    {
        void SceneToDispose(IScene scene);
    }
}
