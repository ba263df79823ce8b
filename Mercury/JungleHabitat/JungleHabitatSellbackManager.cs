/*
 * Keeps the item most recently being placed and its sellback value, and sells it when Yes is
 * pressed on the sellback confirm menu. The constructor subscribes to both events. Each placement
 * replaces the selected item, recomputes the value and raises SellbackValueChanged. A sale marks
 * the item sold and refunds that value through the student data.
 */
using Imagine;
using System;
using Zenject;
using QuaviTix.Extensions;
using UnityEngine;

namespace Imagine.Mercury.JungleHabitat
{
    public class JungleHabitatSellbackManager : ISellbackManager
    {
        private const float SELLBACK_RATE = 0.5f;

        public event Action SellbackValueChanged;

        private IEventBus _eventBus;
        private IStudentData _studentData;
        private IConfirmMenu _sellbackConfirmMenu;

        private ISellable _selectedItem;
        private int _currentSellbackValue;

        public JungleHabitatSellbackManager(IEventBus eventBus, IStudentData studentData, [Inject(Id = "Sellback")] IConfirmMenu sellbackConfirmMenu)
        {
            _eventBus = eventBus;
            _studentData = studentData;
            _sellbackConfirmMenu = sellbackConfirmMenu;

            _eventBus.OnItemBeingPlaced += ItemBeingPlaced;
            _sellbackConfirmMenu.YesPressed += Sell;
        }

        public ISellable SelectedItem
        {
            get
            {
                return _selectedItem;
            }
        }

        public float SellbackRate
        {
            get
            {
                return SELLBACK_RATE;
            }
        }

        private void ItemBeingPlaced(object sender, PlaceableItemArgs e)
        {
            _selectedItem = e.Item;
            // The value is half the price, passed through Math.Round's default round-half-to-even
            // before the cast. A price of 7 gives 3.5, which rounds to 4. A price of 5 gives 2.5,
            // which rounds to 2.
            _currentSellbackValue = (int)(Math.Round(_selectedItem.Price * SELLBACK_RATE));
            SellbackValueChanged.RaiseAction();
        }

        public void Sell()
        {
            _selectedItem.Sold();
            // The refund is the value cached at the last placement. It is not recomputed from the
            // price here.
            _studentData.RefundOldBoosterBits(SellbackValue());
        }

        public int SellbackValue()
        {
            return _currentSellbackValue;
        }
    }
}
