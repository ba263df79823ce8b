/*
 * Concrete placement indicator tied to an optional static scene object. It builds a text position
 * key from that object and hides the object shortly after start when the slot is free. It raises a
 * click event only while the slot is unoccupied. The base class handles renderer visibility, the
 * collider and the placement counting.
 */
using QuaviTix.Extensions;
using Imagine.Mercury.JungleHabitat;
using UnityEngine;
using System.Globalization;

public class JungleHabitatPlacementIndicator : PlacementIndicator, Imagine.Mercury.IPlacementIndicator, Imagine.Mercury.IJungleHabitatPlacementIndicator
{
    /// <summary>
    /// May be null; Update and the key-building both check for that before touching it.
    /// </summary>
    readonly GameObject _staticGameObject;
    int _frameCount;
    bool _finished;

    public JungleHabitatPlacementIndicator(GameObject staticGameObject, Collider collider, Transform transfrom, System.Collections.Generic.IEnumerable<Renderer> renderers, IPlacement placement, Imagine.Mercury.JungleHabitat.PlaceableType placeableType, Imagine.Mercury.IEventBus eventBus)
        : base(collider, transfrom, renderers, placement, placeableType, eventBus)
    {
        _staticGameObject = staticGameObject;

        if(staticGameObject != null)
        {
            // Floats are appended as invariant-culture text separated by commas, so (1, 2.5, 0) gives "1,2.5,0". The
            // key is empty when staticGameObject is null.
            PositionKey += staticGameObject.transform.position.x.ToString(CultureInfo.InvariantCulture);
            PositionKey += "," + staticGameObject.transform.position.y.ToString(CultureInfo.InvariantCulture);
            PositionKey += "," + staticGameObject.transform.position.z.ToString(CultureInfo.InvariantCulture);
        }
    }

    public GameObject StaticObject
    {
        get { return _staticGameObject; }
    }

    public string PositionKey { get; private set; }

    public override void Update()
    {
        if(_finished)
        {
            return;
        }

        _frameCount++;

        // Acts on the second Update call (count 2), not the first. Anything that marks the slot
        // occupied during the first frame therefore keeps the static object active. After this one
        // check, Update returns at once for good.
        if(_frameCount > 1)
        {
            if(!_occupied && null != _staticGameObject)
            {
                _staticGameObject.SetActive(false);
            }

            _finished = true;
        }
    }

    public override void OnClick()
    {
        if(!_occupied)
        {
            // The sender is null and the args carry this indicator. Clicks on an occupied slot
            // raise nothing.
            _eventBus.OnPlacementIndicatorClicked.RaiseEvent(null, new Imagine.Mercury.PlacementIndicatorClickedArgs(this));
        }
    }
}
