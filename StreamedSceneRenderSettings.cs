/*
 * On start, makes the Inspector-assigned skybox material the scene's global skybox.
 */
using Uniject;
using Uniject.Impl;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;

public class StreamedSceneRenderSettings : MonoBehaviour
{
    public Material skybox;

    public void Start()
    {
        RenderSettings.skybox = skybox;
    }
}
