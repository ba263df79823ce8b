/*
 * Builds the habitat camera controller around an existing Unity camera. The constructor only
 * stores its dependencies, and nothing happens until Create runs. Create then makes a
 * HabitatCameraController on the camera's transform, attaches it to the camera's GameObject
 * through the hook factory, and registers it for pausing.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Mercury;
using Imagine.Mercury.JungleHabitat;
using UnityEngine;

public class JungleHabitatCameraFactory : ICameraFactory
{
    IEventBus _eventBus;
    IMonoBehaviourHookFactory _hookFactory;
    IPauseableManager _pauseableManager;
    IRandomFactory _randomFactory;

    Camera _camera;
    Imagine.Interface.Framework.ILogger _logger;

    public JungleHabitatCameraFactory(IEventBus eventBus, IMonoBehaviourHookFactory hookFactory, IPauseableManager pauseableManager, IRandomFactory randomFactory, Camera camera, Imagine.Interface.Framework.ILogger logger)
    {
        _eventBus = eventBus;
        _hookFactory = hookFactory;
        _pauseableManager = pauseableManager;
        _randomFactory = randomFactory;

        _camera = camera;
        _logger = logger;
    }

    public void Create()
    {
        var cam = new HabitatCameraController(_eventBus, _randomFactory, _camera.transform, _logger);
        _hookFactory.Create(cam, _camera.gameObject);
        _pauseableManager.Register(cam);
        // Unity's Camera.main finds cameras by the "MainCamera" tag, so after Create this camera
        // is the one returned there.
        _camera.tag = "MainCamera";
    }

}
