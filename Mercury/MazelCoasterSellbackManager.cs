/*
 * Remembers the sellable item last selected on the track and turns a sale into a refund at a fixed
 * half of its price. It learns of selections through the track manager's TrackPieceSelected event,
 * which it subscribes to in Start, so Sell expects a selection to have arrived first.
 */
using System;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class MazelCoasterSellbackManager : MonoBehaviour, ISellbackManager
    {
        private const float SELLBACK_RATE = 0.5f;

        [Inject]
        public ITrackManager TrackManager { get; set; }

        [Inject]
        public IStudentData StudentData { get; set; } 

        public ISellable SelectedItem { get; private set; }

        public float SellbackRate { get { return SELLBACK_RATE; } }

        public event Action SellbackValueChanged;

        public void Start()
        {
            TrackManager.TrackPieceSelected += TrackPieceSelected;
        }

        private void TrackPieceSelected(object sender, EventArgs e)
        {
            var sellable = sender as ISellable;
            // Senders that are not ISellable, including the null sender the track manager raises
            // on deselection, leave the previous selection in place.
            if (sellable != null) SetItem(sellable);
        }

        public void Sell()
        {
            SelectedItem.Sold();
            StudentData.RefundOldBoosterBits(SellbackValue());
        }

        private void SetItem(ISellable sellable)
        {
            SelectedItem = sellable;
            // A new selection has a new price, so listeners refresh the shown value.
            var handler = SellbackValueChanged;
            if (handler != null) handler();
        }

        public int SellbackValue()
        {
            if (SelectedItem == null) return 0;
            // The cast truncates toward zero, so a price of 25 gives 12.5 and refunds 12.
            return (int)(SelectedItem.Price * SellbackRate);
        }
    }
}
