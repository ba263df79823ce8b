/*
 * Keeps student data and the rest of the game in step through the event bus. Purchases of
 * placeable items and hats deduct the price, and sales refund the sell-back value. Each change is
 * saved and then broadcast on OnStudentDataUpdate as booster bits, level and XP. A broadcast also
 * follows a successful download, and any later request.
 */
using QuaviTix.Extensions;

namespace Imagine.Mercury
{
    public class StudentDataManager : IStudentDataManager
    {
        private IEventBus _eventBus;
        private IStudentData _studentData;

        public StudentDataManager(IEventBus eventBus, IStudentData studentData)
        {
            _eventBus = eventBus;
            _eventBus.OnStudentDataUpdateRequested += StudentDataUpdateRequested;
            _eventBus.OnPlaceableItemPurchased += ItemPurchased;
            _eventBus.OnHatPurchased += ItemPurchased;
			_eventBus.OnPlaceableItemSold += ItemSold;

            _studentData = studentData;
            _studentData.OnDownloadComplete += StudentDataReceived;
        }

        private void StudentDataReceived(object sender, SuccessArgs e)
        {
            // A failed download sends nothing, so listeners keep their locked defaults.
            if (!e.Success)
                return;

            SendUpdate();
        }

        private void StudentDataUpdateRequested(object sender, System.EventArgs e)
        {
            // Requests that arrive before a successful download are dropped; the download-complete
            // handler sends the first update.
            if (_studentData.SuccessfullyDownloaded) 
            { 
                SendUpdate();
            }
        }

        private void SendUpdate()
        {
            // Raised with a null sender.
            _eventBus.OnStudentDataUpdate.RaiseEvent(null, new StudentDataUpdateArgs(_studentData.BoosterBits, _studentData.Level, _studentData.XP));
        }

        public void Save()
        {
            _studentData.SaveChanges();
        }

        public void OverwriteStudentData( int boosterBits, int xp )
        {
            _studentData.OverwriteBoosterBitsAndXP( boosterBits, xp );
            Save();
            SendUpdate();
        }

        private void ItemPurchased(object sender, ItemPurchasedArgs e)
        {
            // One handler serves both hat and placeable-item purchases because both events carry
            // ItemPurchasedArgs.
            _studentData.RemoveBoosterBits(e.Price);
            Save();
            SendUpdate();
        }
		
		private void ItemSold(object sender, PlaceableItemSoldArgs e)
		{
			_studentData.RefundOldBoosterBits(e.SellbackValue);
			Save();
			SendUpdate();
		}

        public void Clear()
        {
            _studentData.Clear();
            Save();
            SendUpdate();
        }
		
		public void Debug()
		{
			_studentData.Debug();
		}
    }
}
