/*
 * Store entry for one track piece. After injection it finds its LockOverlay, Graphic and Label
 * children and its parent grid, and subscribes to booster-bit and download events. Start reads the
 * price from the prefab's ISellable. Each refresh compares the student's level and booster bits
 * with LevelReq and the price, then sets the tint, lock overlay and label. A click on a
 * purchasable entry spends the bits, toggles the store and hands a new instance to the track
 * manager.
 */
using Imagine.Interface.Framework;
using UnityEngine;
using Uniject.Impl;
using Zenject;

namespace Imagine.Mercury
{
	public class MazelCoasterStoreButton : MonoBehaviour
	{
		[Inject] public IStudentData StudentData { get; set; }
		[Inject] public IStoreMenuController StoreMenuController { get; set; }
		[Inject] public ITrackManager TrackManager { get; set; }
		[Inject] public ILogger Logger { get; set; }
		[Inject] public IColors Colors { get; set; }
		[Inject] public IInstantiator Instantiator { get; set; }

		public GameObject Prefab;
		public int LevelReq;

		[HideInInspector] public IUISprite LockOverlay;
		[HideInInspector] public IUISprite Graphic;
		[HideInInspector] public IUILabel Label;
		[HideInInspector] public IUIGrid Grid;

		/// <summary>
		/// Zero until Start runs, so a refresh triggered by an event before Start compares the bits
		/// against 0.
		/// </summary>
		private int _price;
		private bool _levelLocked = true;
		private bool _priceLocked = true;

		/// <summary>
		/// Both conditions must hold; for example level 3 with LevelReq 5 is not purchasable
		/// however many bits the student has.
		/// </summary>
		public bool Purchasable { get { return !_levelLocked && !_priceLocked; } }

		[PostInject]
		public void PostInjection()
		{
			LockOverlay = Instantiator.GetComponent<IUISprite>(transform.Find("LockOverlay").gameObject);
			if (LockOverlay == null)
			{
				Logger.Error("No LockOverlay found as child of " + name);
			}

			Graphic = Instantiator.GetComponent<IUISprite>(transform.Find("Graphic").gameObject);
			if (Graphic == null)
			{
				Logger.Error("No Graphic found as child of " + name);
			}

			Label = Instantiator.GetComponent<IUILabel>(transform.Find("Label").gameObject);
			if (Label == null)
			{
				Logger.Error("No Label found as child of " + name);
			}

			Grid = Instantiator.GetComponent<IUIGrid>(transform.parent.gameObject);
			if (Grid == null)
			{
				Logger.Error("No Grid found as parent of " + name);
			}

			StudentData.OnBoosterBitsChanged += BoosterBitsChanged;
			StudentData.OnDownloadComplete += StudentDataDownloadComplete;
		}

		/// <summary>
		/// A button the track item factory builds is given its piece after injection.
		/// </summary>
		public void InitializeButton(ItemData item)
		{
			Prefab = item.Prefab;
			LevelReq = item.LevelReq;
		}

		public void Start()
		{
			// The price is read once from the prefab's ISellable (set by now, in the scene or by
			// InitializeButton), so later changes to it are not picked up.
			_price = Instantiator.GetComponent<ISellable>(Prefab).Price;

			UpdateButton();
		}

		public void OnClick()
		{
			if (Purchasable)
			{
				// The price is deducted and the store toggled before the piece is instantiated.
				StudentData.RemoveBoosterBits(_price);
				StoreMenuController.ToggleStoreOpen();

				var instantiatedPrefab = Instantiator.Instantiate(Prefab);
				// The track manager receives the new instance's ITrackPiece component, not the
				// prefab.
				TrackManager.TrackPiecePurchased(Instantiator.GetComponent<ITrackPiece>(instantiatedPrefab));
			}
		}

		private void StudentDataDownloadComplete(object sender, SuccessArgs successArgs)
		{
			UpdateButton();
		}

		private void BoosterBitsChanged()
		{
			UpdateButton();
		}

		private void UpdateButton()
		{
			_levelLocked = StudentData.Level < LevelReq;
			_priceLocked = StudentData.BoosterBits < _price;

			// When a child is missing or destroyed, only the lock flags are updated, so
			// Purchasable stays correct even without visuals.
			if (LockOverlay == null || Graphic == null || Label == null || LockOverlay.gameObject == null || Graphic.gameObject == null || Label.gameObject == null)
			{
				return;
			}

			// The level lock outranks the price: both level-locked branches show the silhouette,
			// the overlay and the required level. For example, with price 50, bits 80, level 2 and
			// LevelReq 4, the label reads "Level 4".
			if (_levelLocked && _priceLocked)
			{
				Graphic.color = Colors.SilhouetteSpriteTint.ToUnityColor();
				LockOverlay.enabled = true;
				Label.text = "Level " + LevelReq;
				Label.color = Colors.LevelLockedBitsTextColor.ToUnityColor();
			}
			else if (_levelLocked && !_priceLocked)
			{
				Graphic.color = Colors.SilhouetteSpriteTint.ToUnityColor();
				LockOverlay.enabled = true;
				Label.text = "Level " + LevelReq;
				Label.color = Colors.LevelLockedBitsTextColor.ToUnityColor();
			}
			else if (!_levelLocked && _priceLocked)
			{
				// Level met but bits short: normal tint and no overlay, with the price (or FREE)
				// in the insufficient-bits color.
				Graphic.color = Colors.DefaultSpriteTint.ToUnityColor();
				LockOverlay.enabled = false;
				Label.text = (_price == 0) ? "FREE" : _price.ToString();
				Label.color = Colors.InsufficientBitsTextColor.ToUnityColor();
			}
			else
			{
				Graphic.color = Colors.DefaultSpriteTint.ToUnityColor();
				LockOverlay.enabled = false;
				Label.text = (_price == 0) ? "FREE" : _price.ToString();
				Label.color = Colors.SufficientBitsTextColor.ToUnityColor();
			}
			// Flags the parent grid to reposition its children after the visual change.
			Grid.repositionNow = true;
		}
	}
}
