/*
 * Builds a placement indicator from a scene object: it finds the child named after a PlaceableType
 * value, gathers the root collider and the particle renderers outside that child, and wraps them
 * with a Placement and the event bus. The indicator is passed to the hook factory with the game
 * object before being returned; without a matching child, the error is logged and null is
 * returned.
 */
using UnityEngine;
using Imagine.Mercury;
using Imagine.Interface.Framework;
using Imagine.Mercury.JungleHabitat;
using System.Collections.Generic;
using ILogger = Imagine.Interface.Framework.ILogger;

public class SaticObjectPlacementIndicatorFactory : ISaticObjectPlacementIndicatorFactory
{
    IEventBus _eventBus;
    IMonoBehaviourHookFactory _hookFactory;
    static GameObject _parentNode;
    ILogger _logger;
    public SaticObjectPlacementIndicatorFactory(IEventBus eventBus, IMonoBehaviourHookFactory hookFactory, ILogger logger)
    {
        _eventBus = eventBus;
        _hookFactory = hookFactory;
        _logger = logger;
    }



    public IJungleHabitatPlacementIndicator Create(GameObject indicatorGameObject)
    {
        GameObject staticObject = null;
        // Values are tried in declaration order, and the first matching child wins.
        foreach (object each in System.Enum.GetValues(typeof(PlaceableType)))
        {
            var obj = indicatorGameObject.transform.Find(each.ToString());
            if (obj != null)
            {
                staticObject = obj.gameObject;
                break;
            }
        }
        if(staticObject == null)
        {
            _logger.Error("No Static Object was associated with " + indicatorGameObject.name);
            return null;
        }

        Collider collider = indicatorGameObject.GetComponent<Collider>();

        List<Renderer> additionalRenderers = new List<Renderer>();
        var particleSystems = indicatorGameObject.GetComponentsInChildren<ParticleSystemRenderer>();
        foreach (var particleSystem in particleSystems)
        {
            // Particles under the static object are skipped; only those elsewhere in the hierarchy
            // become additional renderers.
            if (particleSystem.transform.IsChildOf(staticObject.transform) == false)
            {
                additionalRenderers.Add(particleSystem);
            }
        }

        // The name matched an enum value's text in the loop above, so parsing it back yields that
        // same value.
        PlaceableType type = (PlaceableType)System.Enum.Parse(typeof(PlaceableType), staticObject.name);

        JungleHabitatPlacementIndicator indicator = new JungleHabitatPlacementIndicator(staticObject, collider, indicatorGameObject.transform, additionalRenderers,
            new Placement(staticObject.transform), type, _eventBus);
        _hookFactory.Create(indicator, indicatorGameObject);
        return indicator;
    }
}
