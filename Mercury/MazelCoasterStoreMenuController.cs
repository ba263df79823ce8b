/*
 * Shows and hides the store panel by playing its TweenPosition forward or in reverse. It opens on
 * the store trigger's open event. It closes on the trigger's close event, when the track manager
 * starts placing a piece, or when the protected admin keys are pressed.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	[RequireComponent(typeof(TweenPosition))]
	public class MazelCoasterStoreMenuController : MonoBehaviour, IStoreMenuController
	{
		[Inject] public ITrackManager TrackManager { get; set; }
		[Inject] public IStoreTrigger StoreTrigger { get; set; }
		[Inject] private IAdminPasswordMenuTrigger _adminPasswordMenuTrigger;

		private TweenPosition _tween;

		[PostInject]
		public void ManualInjection()
		{
			_tween = GetComponent<TweenPosition>();
		}

		public void Start()
		{
			StoreTrigger.OpenStoreButtonPressed += OpenStore;
			StoreTrigger.CloseStoreButtonPressed += CloseStore;
			TrackManager.PlacingTrackPiece += CloseStore;

			_adminPasswordMenuTrigger.ProtectedKeysPressed += CloseStore;
		}
        
		public void OpenStore()
		{
			_tween.PlayForward();
		}

		public void CloseStore()
		{
			_tween.PlayReverse();
		}
        
		/// <summary>
		/// Toggling goes through the store trigger rather than the tween directly.
		/// </summary>
		public void ToggleStoreOpen()
		{
			StoreTrigger.ToggleStoreOpen();
		}
	}
}
