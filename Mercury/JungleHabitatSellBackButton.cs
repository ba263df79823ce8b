/*
 * Enables the sibling uNavMenuButton only while placement is under way: it starts disabled, an
 * item-being-placed event enables it, and the all-items-placed event disables it again.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	[RequireComponent(typeof(uNavMenuButton))]
	public class JungleHabitatSellBackButton : MonoBehaviour
	{
		[Inject] private IEventBus _eventBus;
		
		private uNavMenuButton _navMenuButton;

		public void Start()
		{
			_navMenuButton = GetComponent<uNavMenuButton>();
			// Disabled at start so it stays unusable until the first placement begins.
			_navMenuButton.DisableControl(false, true);

			_eventBus.OnItemBeingPlaced += ItemBeingPlaced;
			_eventBus.OnAllItemsPlaced += AllItemsPlaced;
		}

		private void ItemBeingPlaced(object sender, PlaceableItemArgs e)
		{
			_navMenuButton.EnableControl();
		}

		private void AllItemsPlaced(object sender, System.EventArgs e)
		{
			_navMenuButton.DisableControl(false, true);
		}
	}
}
