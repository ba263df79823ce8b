/*
 * Shows the sell-back price of the item being placed. On each item-placed event from the bus, it
 * looks up the value by the item's placeable type name and writes it to a label, until Dispose
 * removes the handler.
 */
using System;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class SellBackConfirmController : IDisposable
    {
        private IEventBus _eventBus;
        private IStoreInfo _storeInfo;
        private IUILabel _uiLabel;
        private int _price;

        public SellBackConfirmController(IEventBus eventBus, IStoreInfo storeInfo, IUILabel uiLabel)
        {
            _eventBus = eventBus;
            _storeInfo = storeInfo;
            _uiLabel = uiLabel;

            _eventBus.OnItemBeingPlaced += ItemBeingPlaced;
        }

        public void Dispose()
        {
            _eventBus.OnItemBeingPlaced -= ItemBeingPlaced;
        }

        void ItemBeingPlaced (object sender, PlaceableItemArgs e)
        {
            // The enum name of the placeable type is the lookup key.
            _price = _storeInfo.NameToSellbackValue(e.Item.PlaceableType.ToString());
            _uiLabel.text = _price.ToString();
        }
    }
}
