/*
 * A placeable habitat item that can be climbed. It joins the tree manager when the base switches
 * it to static, and leaves when switched to dynamic or disposed for good. Disposal also marks it
 * destroyed, so CurrentlyClimbable turns false. The climb path is built on first read from the
 * child named ClimbPath: its Waypoint children above the ground height are kept and sorted bottom
 * to top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using QuaviTix.Events;
using QuaviTix.Events.Request.Store;
using Imagine.Framework.Services.RequestsAndResponses;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Mercury.Utility;

namespace Imagine.Mercury.JungleHabitat
{
    public class HabitatClimableTree : HabitatPlaceableItem, IClimbable
    {
        private IClimbPath _climbPath;
        private IClimbableTreeManager _treeManager;
        private Boolean _destroyed;

        private float _groundHeight;

        public HabitatClimableTree(
            IEventBus eventBus,
            IInput input,
            Utilities utilities,
            IAnalytics analytics,
            IPlaceableItemsManager placeableItemsManager,
            Imagine.Interface.Framework.ILogger logger,
            IMonoBehaviourHookFactory hookFactory,
            IStorePrefabFactory prefabFactory,
            IPlaceableItemFactory factory,
            PlaceableType placeableType,
            Vector3 startPosition,
            Quaternion startRotation,
            Vector3 startScale,
            IClimbableTreeManager treeManager,
            ISellbackManager sellbackManager,
            [Inject("Store")] IItemManager itemManager,
            [Inject("Customizer")] ActivatableAction customizerOpenAction,
            IRewardGameTimer rewardGameTimer) :
            base(
                eventBus,
                input,
                utilities,
                analytics,
                placeableItemsManager,
                logger,
                hookFactory,
                prefabFactory,
                factory,
                placeableType,
                startPosition,
                startRotation,
                startScale,
                sellbackManager,
                itemManager,
                customizerOpenAction,
                rewardGameTimer)
        {
            // Only the tree manager is kept here; registration waits for SwitchToStatic, not
            // construction.
            _treeManager = treeManager;
        }

        public bool CurrentlyClimbable
        {
            get
            {
                // Placed comes from the base; _destroyed is set only by DisposeForRealzz.
                return Placed && !_destroyed;
            }
            
        }

        public IClimbPath ClimbPath
        {
            get
            {
                // If no child is named ClimbPath the field stays null, so this returns null and
                // the search runs again on the next read.
                if (null == _climbPath)
                {
                    BuildClimbPath();
                }
                return _climbPath;
            }
        }

        public float TrunkRadius
        {
            get
            {
                // Fixed for every tree rather than measured from the model.
                return 0.3f;
            }
        }

        public override void DisposeForRealzz()
        {
            // Set before unregistering and base disposal, so anything reading CurrentlyClimbable
            // during those calls already sees false.
            _destroyed = true;
            _treeManager.UnRegister(this);

            base.DisposeForRealzz();
        }

        private void BuildClimbPath()
        {
            // The loop does not stop at a match, so with several ClimbPath children the last one
            // wins.
            for (int i = 0; i < GameObject.transform.childCount; i++)
            {
                if (GameObject.transform.GetChild(i).name == "ClimbPath")
                {
                    _climbPath = ParseClimbPath(GameObject.transform.GetChild(i).gameObject);
                }
            }
        }

        private IClimbPath ParseClimbPath(GameObject gameObject)
        {
            // Zero doubles as "not looked up yet". With a ground at y 0 or no JungleHab_Ground
            // object, the cutoff stays 0 and waypoints need a positive y.
            if (_groundHeight == 0)
            {
                GameObject ground = GameObject.Find("JungleHab_Ground");
                if (null != ground)
                {
                    _groundHeight = ground.transform.position.y;
                }
            }

            var transforms = new List<Transform>();
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                var child = gameObject.transform.GetChild(i);
                if (child.name == "Waypoint")
                {
                    // Strictly above, so a waypoint at exactly the ground height, say 0 with
                    // ground 0, is left out.
                    if (child.position.y > _groundHeight)
                    {
                        transforms.Add(child);
                    }
                }
            }
            // Ascending by world y, so index 0 is the lowest waypoint; for example a.y 1 and b.y 2
            // gives -1, putting a first. List.Sort is not stable, so waypoints of equal height
            // keep no set order.
            transforms.Sort(CompareByY);
            return new ClimbPath(transforms);
        }


        int CompareByY(Transform a, Transform b)
        {
            if (a.position.y < b.position.y)
            {
                return -1;
            }

            if (a.position.y.Equals(b.position.y))
            {
                return 0;
            }

            return 1;
        }

        protected override void SwitchToDynamic()
        {
            base.SwitchToDynamic();
            _treeManager.UnRegister(this);
        }

        protected override void SwitchToStatic()
        {
            base.SwitchToStatic();
            _treeManager.Register(this);
       }
    }
}
