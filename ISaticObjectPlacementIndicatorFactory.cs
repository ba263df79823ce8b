/*
 * Creates a jungle habitat placement indicator from a given GameObject.
 */
using UnityEngine;
using Imagine.Mercury;

public interface ISaticObjectPlacementIndicatorFactory
{
    IJungleHabitatPlacementIndicator Create(GameObject indicatorGameObject);
}
