/*
 * Keeps the habitat's items in step with the scene's placement spots and the student's saved data.
 * Initialize must run first: it builds an indicator for each usable spot, hooks the purchase and
 * placed events, and asks the student data provider for the saved placements, which
 * PlacementsReceived turns back into items before IsReady becomes true. Placements, removals and
 * the bananapult purchase each call Save, which rewrites the whole container, and a change in a
 * type's item count is followed by a vacancy or maxed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Mercury.JungleHabitat;
using QuaviTix.Extensions;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury
{
    /// <summary>
    /// The items placed in the jungle habitat. The spots they can stand on are the scene's
    /// placement indicators (the children of "PlacementIndicators", each holding an object named
    /// after its PlaceableType); a type has room while it has more indicators than items. A
    /// purchased item starts being placed on a free indicator of its type; once no item is left
    /// being placed, OnAllItemsPlaced is raised. The placements are kept in the student's data as a
    /// PlacementsContainer and placed again when the habitat opens; saved placements of a type
    /// with no room left are kept as they are (the misfit toys).
    /// </summary>
    public class PlaceableItemsManager : IPlaceableItemsManager
    {
        private const string PlacementIndicatorsName = "PlacementIndicators";
        private static readonly string Key = StudentDataKey.JungleHabitatPlacements.ToString();

        private readonly IEventBus _eventBus;
        private readonly IPlaceableItemFactory _placeableItemFactory;
        private readonly ISaticObjectPlacementIndicatorFactory _indicatorFactory;
        private readonly IStudentDataProvider _studentDataProvider;
        private readonly IStoreInfo _storeInfo;
        private readonly ILogger _logger;

        private readonly List<HabitatPlaceableItem> _items = new List<HabitatPlaceableItem>();
        private readonly List<PlacementSerializable> _misfitToys = new List<PlacementSerializable>();
        private List<IJungleHabitatPlacementIndicator> _indicators = new List<IJungleHabitatPlacementIndicator>();
        private bool _bananapultPurchased;

        public PlaceableItemsManager(IEventBus eventBus, IPlaceableItemFactory placeableItemFactory,
            ISaticObjectPlacementIndicatorFactory indicatorFactory, IStudentDataProvider studentDataProvider,
            IStoreInfo storeInfo, ILogger logger)
        {
            _eventBus = eventBus;
            _placeableItemFactory = placeableItemFactory;
            _indicatorFactory = indicatorFactory;
            _studentDataProvider = studentDataProvider;
            _storeInfo = storeInfo;
            _logger = logger;
        }

        public bool IsReady { get; private set; }

        public int NumberOfItemsBeingPlaced
        {
            get { return _items.Count(item => !item.Placed); }
        }

        public void Initialize()
        {
            // The scene must hold an object with this name, or the next line throws; children the
            // factory returns null for are dropped, so only the ones it accepts count as spots.
            var indicators = GameObject.Find(PlacementIndicatorsName);
            _indicators = indicators.transform.Cast<Transform>()
                .Select(child => _indicatorFactory.Create(child.gameObject))
                .Where(indicator => indicator != null)
                .ToList();

            _eventBus.OnPlaceableItemPurchased += PlaceableItemPurchased;
            _eventBus.OnItemPlaced += ItemPlaced;
            // Subscribing before the request means a reply that arrives at once is still caught.
            _studentDataProvider.OnGetValueCompleted += PlacementsReceived;
            _studentDataProvider.GetValueAsync(Key);
        }

        public bool PlacementsAvailable(PlaceableType placeableType)
        {
            // A type has room only while it has strictly more indicators than items: with 3
            // indicators of a type, 2 items leave room and 3 do not.
            return _indicators.Count(indicator => indicator.PlaceableType == placeableType) >
                   _items.Count(item => item.PlaceableType == placeableType);
        }

        public void PlaceableTypeUpdateRequested(PlaceableType placeableType)
        {
            if (PlacementsAvailable(placeableType))
                _eventBus.OnPlaceableTypeVacancy.RaiseEvent(null, new PlaceableTypeVacancyArgs(placeableType));
            else
                _eventBus.OnPlaceableTypeMaxed.RaiseEvent(null, new PlaceableTypeVacancyArgs(placeableType));
        }

        public void DeleteAllPlacedItems()
        {
            // Each item removes itself from the list through ItemDestroyed.
            foreach (var item in _items.ToArray())
            {
                // Looping over the copy keeps these removals from breaking the enumeration; each
                // removal also saves, and the Save below writes the final state with the misfits
                // cleared.
                item.DestroyItem();
            }
            _misfitToys.Clear();
            Save();
        }

        public void ItemDestroyed(HabitatPlaceableItem item)
        {
            // Removing first makes the check below count one item fewer, so a maxed type reports
            // room again.
            _items.Remove(item);
            Save();
            PlaceableTypeUpdateRequested(item.PlaceableType);
        }

        private void PlacementsReceived(object sender, StudentDataProviderEventArgs e)
        {
            // Replies for other keys share this event and are ignored; unsubscribing only after a
            // match makes the load run once.
            if (e.Key != Key)
                return;
            _studentDataProvider.OnGetValueCompleted -= PlacementsReceived;

            // A failed read leaves saved null, so nothing is restored, yet IsReady still becomes
            // true.
            PlacementsContainer saved = e.Success ? e.GetValue<PlacementsContainer>() : null;
            if (saved != null)
            {
                foreach (var placement in saved.Placements)
                {
                    PlaceableType placeableType;
                    // Saved order decides what fits, since each restored item counts against its
                    // type: with 2 indicators and 3 saved entries of a type, the third becomes a
                    // misfit, as does any entry whose type name does not parse.
                    if (Enum.TryParse(placement.PlaceableType, out placeableType) && PlacementsAvailable(placeableType))
                    {
                        _items.Add(_placeableItemFactory.Create(this, placement.PrefabName, placeableType,
                            placement.GetPosition(), placement.GetRotation(), placement.GetScale()));
                    }
                    else
                    {
                        _misfitToys.Add(placement);
                    }
                }
                _bananapultPurchased = saved.BananapultPurchased;
                if (_bananapultPurchased)
                {
                    _placeableItemFactory.CreateBananapult(_storeInfo.TypeToName(PlaceableType.Bananapult));
                }
            }
            IsReady = true;
        }

        private void PlaceableItemPurchased(object sender, PlaceableItemPurchasedArgs e)
        {
            // The bananapult takes no indicator; it is kept only as the flag in the saved data.
            if (e.PlaceableType == PlaceableType.Bananapult)
            {
                _bananapultPurchased = true;
                Save();
                return;
            }

            // The spot is the first free indicator of the type in child order, found through
            // IsOccupied rather than the item counts.
            var spot = _indicators.FirstOrDefault(indicator => indicator.PlaceableType == e.PlaceableType && !indicator.IsOccupied);
            if (spot == null)
            {
                _logger.Error("No free placement for " + e.PlaceableType);
                return;
            }
            var item = _placeableItemFactory.Create(this, e.PrefabName, e.PlaceableType,
                spot.Placement.Position, spot.Placement.Rotation, spot.Placement.Scale);
            _items.Add(item);
            item.StartPlacing(true);
            // The new item is already in _items, so this update can report the type as maxed.
            PlaceableTypeUpdateRequested(e.PlaceableType);
        }

        private void ItemPlaced(object sender, PlaceableItemArgs e)
        {
            Save();
            // OnAllItemsPlaced fires only when the last item still being placed is set down.
            if (NumberOfItemsBeingPlaced == 0)
                _eventBus.OnAllItemsPlaced.RaiseEvent(null, EventArgs.Empty);
        }

        private void Save()
        {
            // Each save sends every item, the bananapult flag and the misfits together as one
            // container.
            _studentDataProvider.SetValueAsync(Key,
                new PlacementsContainer(_items.ToArray(), _bananapultPurchased, _misfitToys.ToArray()));
        }
    }
}
