/*
 * Wraps a loading-screen camera that starts disabled and is switched on and off through Enable and
 * Disable.
 */
using UnityEngine;
using Imagine.Mercury;

public class LoadingScreenCamera : ILoadingScreenCamera
{
    Camera _loadingScreenCamera;
    
    public LoadingScreenCamera(Camera loadingScreenCamera)
    {
        _loadingScreenCamera = loadingScreenCamera;
        // Depth 50 draws this camera after any camera with a lower depth.
        _loadingScreenCamera.depth = 50;
        Object.DestroyImmediate(_loadingScreenCamera.GetComponent<AudioListener>(), true);
        Disable();
    }

    public void Enable()
    {
        _loadingScreenCamera.enabled = true;
    }

    public void Disable()
    {
        _loadingScreenCamera.enabled = false;
    }
}
