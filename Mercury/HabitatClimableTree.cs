/*
 * Makes a placed habitat item climbable. The item joins the tree manager whenever it settles into
 * its static form. It leaves the manager when picked up or finally disposed. Climbers read
 * ClimbPath, which is built lazily from the static object's child named ClimbPath; that child's
 * Waypoint children are kept only above ground height and are ordered from bottom to top.
 */
using System.Collections.Generic;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Mercury.JungleHabitat;
using UnityEngine;

namespace Imagine.Mercury
{
    public class HabitatClimableTree : HabitatPlaceableItem, IClimbable
    {
        private IClimbPath _climbPath;
        private IClimbableTreeManager _treeManager;
        /// <summary>
        /// This flag is separate from the base class's private flag of the same name, and only
        /// DisposeForRealzz sets this one.
        /// </summary>
        private bool _destroyed;
        /// <summary>
        /// Zero means the ground has not been looked up yet. If the ground object is missing or
        /// sits at exactly y 0, every parse searches again.
        /// </summary>
        private float _groundHeight;

        public HabitatClimableTree(
            IEventBus eventBus,
            IAnalytics analytics,
            IPlaceableItemsManager placeableItemsManager,
            IStoreInfo storeInfo,
            ILogger logger,
            IMonoBehaviourHookFactory hookFactory,
            IStorePrefabFactory prefabFactory,
            IPlaceableItemFactory factory,
            PlaceableType placeableType,
            Vector3 startPosition,
            Quaternion startRotation,
            Vector3 startScale,
            IClimbableTreeManager treeManager)
            : base (
            eventBus,
            analytics,
            placeableItemsManager,
            storeInfo, 
            logger, 
            hookFactory, 
            prefabFactory, 
            factory, 
            placeableType, 
            startPosition, 
            startRotation, 
            startScale)
        {
            _treeManager = treeManager;
        }

        /// <summary>
        /// Reads false while the item is being dragged, because Placed is false then, and after
        /// final disposal.
        /// </summary>
        public bool CurrentlyClimbable { get { return Placed && !_destroyed; } }

        public IClimbPath ClimbPath
        {
            get
            {
                // If the static object has no ClimbPath child, the field stays null and null is
                // returned. The search then repeats on the next read; once a path is found, it is
                // reused.
                if (_climbPath == null)
                {
                    BuildClimbPath();
                }

                return _climbPath;
            }
        }

        public float TrunkRadius
        {
            get { return 0.3f; }
        }

        /// <summary>
        /// The flag is set before unregistering, so CurrentlyClimbable already reads false when the
        /// manager drops the tree.
        /// </summary>
        public override void DisposeForRealzz()
        {
            _destroyed = true;
            _treeManager.UnRegister(this);
            base.DisposeForRealzz();
        }

        private void BuildClimbPath()
        {
            for (var i = 0; i < GameObject.transform.childCount; i++)
            {
                // The loop does not stop at a match, so if there are several ClimbPath children
                // the last one wins.
                if(GameObject.transform.GetChild(i).name == "ClimbPath")
                {
                    _climbPath = ParseClimbPath(GameObject.transform.GetChild(i).gameObject);
                }
            }
        }

        private IClimbPath ParseClimbPath(GameObject gameObject)
        {
            if(_groundHeight == 0)
            {
                var ground = GameObject.Find("JungleHab_Ground");
                if (ground != null) _groundHeight = ground.transform.position.y;
            }
            var waypoints = new List<Transform>();
            for (var i = 0; i < gameObject.transform.childCount; i++)
            {
                var child = gameObject.transform.GetChild(i);
                if (child.name == "Waypoint")
                {
                    // Waypoints at or below the ground are dropped; with the ground at 0.5, a
                    // waypoint at y 0.2 is skipped.
                    if(child.position.y > _groundHeight)
                    {
                        waypoints.Add(child);
                    }
                }
            }

            // The ascending sort puts the lowest waypoint first, so heights 3, 1, 2 become 1, 2,
            // 3.
            waypoints.Sort(CompareByY);

            return new ClimbPath(waypoints);
        }

        private int CompareByY(Transform a, Transform b)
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
            // Base has already destroyed the static form and spawned the prefab, so the manager
            // stops listing the tree while it is moved.
            _treeManager.UnRegister(this);
        }

        protected override void SwitchToStatic()
        {
            base.SwitchToStatic();
            // Registration follows base on every settle, including the first one from
            // SetPlacementIndicator. It happens even when base found no static object.
            _treeManager.Register(this);
        }
    }
}
