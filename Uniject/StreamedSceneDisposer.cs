/*
 * A Unity component that holds one scene and disposes it when the component is destroyed. Each
 * SceneToDispose call replaces the scene held before, which this component then no longer
 * disposes.
 */
using Imagine.Interface.Media;
using UnityEngine;

namespace Uniject
{
    public class StreamedSceneDisposer : MonoBehaviour, IStreamedSceneDisposer
    {
        private IScene _sceneToDispose;

        public void SceneToDispose(IScene scene)
        {
            _sceneToDispose = scene;
        }

        public void OnDestroy()
        {
            if (_sceneToDispose != null)
            {
                _sceneToDispose.Dispose();
            }
        }
    }
}
