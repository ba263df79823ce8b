/*
 * Drives one avatar gallery slot button through buying and loading. InitializeButton copies the
 * slot's id, level requirement and price into the base store button, finds the label, image and
 * lock overlay, and joins a static purchase event shared by every instance. OnClick either buys
 * the slot or, once it is owned, asks the gallery manager to load that slot's item. Each path ends
 * in UpdateButton, which picks the text, color, overlay and clickability from the current state.
 */
using Imagine.Espanol;
using System;
using Uniject.Impl;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using QuaviTix;
using QuaviTix.Extensions;
using UnityEngine.Assertions;

namespace Imagine.Mercury {
	public class AvatarGalleryButton : uStoreButton {

		[Inject]
		private IGalleryManager _galleryManager;

		private int _id;

		private Text _text;
		private RawImage _image;
		private Image _lockOverlay;

		public void InitializeButton(int id, int levelReq, Texture2D image, int price = 0) {
			base.Initialize();

			// The event is static, so buying one slot refreshes every initialized gallery button,
			// since the next slot may now be unlocked.
			_slotPurchased += SlotPurchased;

			_id = id;
			_levelReq = levelReq;
			_price = price;

			_text = _button.transform.Find("Label/Text").GetComponent<Text>();

			_image = _button.transform.Find("Image").GetComponent<RawImage>();

			_lockOverlay = transform.Find("LockOverlay").GetComponent<Image>();

			if (image != null) {
				_image.texture = image;
			}

			// A price of zero marks the slot as already owned, so once it is available it shows
			// "LOAD" instead of a price.
			if (price == 0) {
				_soldOut = true;
			}

			// Check gallery slots to see if available and then to see if sold out.

			StudentDataUpdate();
		}

		private static event Action _slotPurchased;

		/// <summary>
		/// Slots unlock in id order; with SlotsPurchased at 2, ids up to 2 are available and id 3
		/// shows "LOCKED".
		/// </summary>
		private bool SlotAvailable { get { return _id <= _galleryManager.SlotsPurchased; } }

		public void UpdateAvatarImage(Texture2D image) {
			_image.texture = image;
		}

		private void ApplyAvatar() {
			_galleryManager.SetItem(_id);
		}

		public override void OnClick() {
			if (Purchasable) {
				_soldOut = true;
				// Subtract boosterbits
				_studentData.RemoveBoosterBits(_price);
				_studentData.SaveChanges();
				_galleryManager.PurchaseSlot(_id);
				_slotPurchased.RaiseAction();
			} else if (SoldOut) {
				// Equip current avatar item
				ApplyAvatar();
			}

			UpdateButton();
		}

		private void SlotPurchased() {
			UpdateButton();
		}

		protected override void UpdateButton() {
			// Calls that arrive before InitializeButton has found the child components do nothing
			// instead of throwing.
			if (_text == null || _lockOverlay == null || _image == null) {
				return;
			}

			// Checks run in priority order: slot lock beats ownership, ownership beats the level
			// lock, and the level lock beats a lack of booster bits.
			if (!SlotAvailable) {
				_text.text = "LOCKED";
				_text.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
				_lockOverlay.enabled = true;
				_button.interactable = false;
			} else if (_soldOut) {
				_text.text = "LOAD";
				_text.color = _colors.EquipTextColor.ToUnityColor();
				_lockOverlay.enabled = false;
				_button.interactable = true;
			} else if (_levelLocked) {
				_text.text = "Level " + _levelReq;
				_text.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
				_lockOverlay.enabled = true;
				_button.interactable = false;
			} else if (_boosterBitsLocked) {
				_text.text = _price.ToString();
				_text.color = _colors.InsufficientBitsTextColor.ToUnityColor();
				_lockOverlay.enabled = false;
				_button.interactable = false;
			} else {
				_text.text = _price.ToString();
				_text.color = _colors.SufficientBitsTextColor.ToUnityColor();
				_lockOverlay.enabled = false;
				_button.interactable = true;
			}
		}
	}
}
