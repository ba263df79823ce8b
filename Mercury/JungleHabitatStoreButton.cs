/*
 * Shows and sells one placeable item in the jungle habitat store. InitializeButton must run first:
 * it binds the child widgets, copies price, level requirement and sprite from the item manager,
 * and subscribes to the event bus's maxed and vacancy events, which toggle _soldOut for this
 * button's type. UpdateButton turns the inherited level, booster-bits and sold-out flags into
 * tint, overlay and label, and OnClick charges the price, logs analytics, announces the purchase
 * and deactivates the store node.
 */
using QuaviTix.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Uniject.Impl;
using Zenject;

namespace Imagine.Mercury
{
	public class JungleHabitatStoreButton : uStoreButton
	{
		[Inject("Store")] private IUITreeNode _storeTreeNode;
		[Inject("Store")] private IItemManager _itemManager;

		[Inject] private IEventBus _eventBus;
		[Inject] private IPlaceableItemsManager _placeableItemsManager;

		private Image _graphic;
		private Image _lockOverlay;
		private Text _label; 
		private JungleHabitat.PlaceableType _placeableType;

		/// <summary>
		/// Children must be named exactly Graphic, LockOverlay and Label; if one is missing,
		/// transform.Find returns null and the GetComponent call on it throws.
		/// </summary>
		public void InitializeButton(int itemID)
		{
			var itemData = _itemManager.FetchData(itemID);
			_graphic = transform.Find("Graphic").GetComponent<Image>();
			_lockOverlay = transform.Find("LockOverlay").GetComponent<Image>();
			_label = transform.Find("Label").GetComponent<Text>();
			// The ID is cast straight to PlaceableType, so the same number identifies the item in
			// the manager and the type in placement events.
			_placeableType = (JungleHabitat.PlaceableType)itemID;
			
			_price = itemData.Price; 
			_levelReq = itemData.LevelReq;
			_graphic.sprite = itemData.Sprite;

			_placeableItemsManager.PlaceableTypeUpdateRequested(_placeableType);

			_eventBus.OnPlaceableTypeMaxed += PlaceableTypeMaxed;
			_eventBus.OnPlaceableTypeVacancy += PlaceableTypeVacancy; 

			Initialize(); 
			UpdateButton();
		}

		public override void OnClick()
		{
			// Nothing happens when Purchasable is false; otherwise the price is removed from the
			// student's booster bits before the purchase event is raised.
			if (Purchasable)
			{
				_studentData.RemoveBoosterBits(_price);
				_analytics.Event(MuseumRewardsAnalyticsEventCategory.JungleHabitatStore.ToString(),
								MuseumRewardsAnalyticsEventAction.ItemPurchased.ToString(),
								_itemManager.FetchData((int)_placeableType).Prefab.name, 0, true);
				
				_eventBus.OnPlaceableItemPurchased.RaiseEvent(null, new PlaceableItemPurchasedArgs(_itemManager.FetchData((int)_placeableType).Prefab.name, _price, _placeableType));
				
				_storeTreeNode.Deactivate();
			}
		}

		/// <summary>
		/// Events arrive for every placeable type, so each handler ignores those for other types.
		/// </summary>
		private void PlaceableTypeMaxed(object sender, PlaceableTypeVacancyArgs e)
		{
			if (_placeableType == e.PlaceableType)
			{
				_soldOut = true;
				UpdateButton();
			}
		}

		private void PlaceableTypeVacancy(object sender, PlaceableTypeVacancyArgs e)
		{
			if (_placeableType == e.PlaceableType)
			{
				_soldOut = false;
				UpdateButton();
			}
		}

		protected override void UpdateButton()
		{
			// Returns quietly until InitializeButton has found all three widgets, or once any has
			// been destroyed, since Unity's == null also reports destroyed objects.
			if (_lockOverlay == null || _graphic == null || _label == null || _lockOverlay.gameObject == null || _graphic.gameObject == null || _label.gameObject == null)
			{
				return;
			}
			// Sold out wins: all four sold-out cases show SOLD OUT with the maxed tint. The
			// overlay follows only _levelLocked. Otherwise a level lock shows a silhouette and
			// e.g. "Level 5" for _levelReq 5, and an unlocked item shows its price, in the
			// insufficient colour when booster bits are locked.
			if (_levelLocked && _boosterBitsLocked && _soldOut)
			{
				_graphic.color = _colors.MaxedOutSpriteTint.ToUnityColor();
				_lockOverlay.enabled = true;
				_label.text = "SOLD OUT";
				_label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
			}
			else if (_levelLocked && _boosterBitsLocked && !_soldOut)
			{
				_graphic.color = _colors.SilhouetteSpriteTint.ToUnityColor();
				_lockOverlay.enabled = true;
				_label.text = "Level " + _levelReq.ToString();
				_label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
			}
			else if (_levelLocked && !_boosterBitsLocked && _soldOut)
			{
				_graphic.color = _colors.MaxedOutSpriteTint.ToUnityColor();
				_lockOverlay.enabled = true;
				_label.text = "SOLD OUT";
				_label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
			}
			else if (_levelLocked && !_boosterBitsLocked && !_soldOut)
			{
				_graphic.color = _colors.SilhouetteSpriteTint.ToUnityColor();
				_lockOverlay.enabled = true;
				_label.text = "Level " + _levelReq.ToString();
				_label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
			}
			else if (!_levelLocked && _boosterBitsLocked && _soldOut)
			{
				_graphic.color = _colors.MaxedOutSpriteTint.ToUnityColor();
				_lockOverlay.enabled = false;
				_label.text = "SOLD OUT";
				_label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
			}
			else if (!_levelLocked && _boosterBitsLocked && !_soldOut)
			{
				_graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
				_lockOverlay.enabled = false;
				_label.text = _price.ToString();
				_label.color = _colors.InsufficientBitsTextColor.ToUnityColor();
			}
			else if (!_levelLocked && !_boosterBitsLocked && _soldOut)
			{
				_graphic.color = _colors.MaxedOutSpriteTint.ToUnityColor();
				_lockOverlay.enabled = false;
				_label.text = "SOLD OUT";
				_label.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
			}
			else
			{
				_graphic.color = _colors.DefaultSpriteTint.ToUnityColor();
				_lockOverlay.enabled = false;
				_label.text = _price.ToString();
				_label.color = _colors.SufficientBitsTextColor.ToUnityColor();
			}
		}
	}
}
