/*
 * Implements the placeable-items manager with no behaviour: queries report nothing available and
 * zero items being placed, and every command returns without doing anything.
 */
namespace Imagine.Mercury
{
	public class NoopPlaceableItemsManager : IPlaceableItemsManager, IReady
	{
		#region Construction

		public NoopPlaceableItemsManager()
		{
		}

		#endregion

		#region API Implementation

		public bool PlacementsAvailable(JungleHabitat.PlaceableType placeableType)
		{
			return false;
		}

		public void PlaceableTypeUpdateRequested(JungleHabitat.PlaceableType placeableType)
		{
		}

		public void DeleteAllPlacedItems()
		{
		}

		public void Initialize()
		{
		}

		public void PlacedBananaEaten()
		{
		}

		public int NumberOfItemsBeingPlaced
		{
			get {
				return 0;
			}
		}

		public void ItemDestroyed(JungleHabitat.HabitatPlaceableItem item)
		{
		}

		/// <summary>
		/// Nothing in this class sets IsReady, so it stays false.
		/// </summary>
		public bool IsReady
		{
			get;
			private set;
		}

		#endregion
	}
}
