using UnityEngine;
using UnityEngine.UI;
using Zenject;
using QuaviTix.Extensions;
using Uniject.Impl;

namespace Imagine.Mercury.MazelCannon
{
    /// <summary>
    /// The upgrade shop panel is hidden at start and, after each launch ends, opens if any upgrade
    /// is below its max rank or closes otherwise. Opening and user closing notify the game through
    /// StoreOpened and StoreClosed, but a hide caused by a game reset does not. When saved data
    /// arrives, every upgrade replays its saved ranks before the buttons are refreshed. Button
    /// states are redrawn on open, purchase, pause, unpause and student data download. While
    /// paused, every button is disabled.
    /// </summary>
    public class MazelCannonStore : MonoBehaviour, IPauseable
    {
		[Inject]Game _game;
		[Inject]IPauseableManager _pauseableManager;
		[Inject]IStudentData _studentData;
		[Inject]MazelCannonData _mazelCannonData;
		[Inject]IColors _colors;

		public ShopButton[] Buttons;

		bool _paused;

		/// <summary>
		/// Buttons with no upgrade assigned are ignored, so a store with only such buttons reports
		/// nothing available.
		/// </summary>
		public bool UpgradesAvailable()
		{
            foreach (var sb in Buttons)
			{
				if (sb.MyUpgrade != null && sb.MyUpgrade.Rank < sb.MyUpgrade.Maxranks)
					return true;
			}
			return false;
		}

		public void Start()
		{
			_pauseableManager.Register(this);
			// A reset hides the panel without calling StoreClosed.
			_game.OnReset += () => Hide(true);
			_game.OnLaunchEnded += LaunchEnded;
			_studentData.OnDownloadComplete += (s, e) => UpdateButtons();
            _mazelCannonData.Downloaded += DataDownloaded;
			this.gameObject.SetActive(false);
		}

        void DataDownloaded()
        {
            foreach (var sb in Buttons)
                if (sb.MyUpgrade != null)
                    sb.MyUpgrade.Load();
            UpdateButtons();
        }

		void LaunchEnded()
		{
			if (UpgradesAvailable())
				Show();
			else
				Hide();
		}
		
		void Show()
		{
            _game.StoreOpened();
			this.gameObject.SetActive(true);
			UpdateButtons();
		}

		public void Hide()
		{
			Hide(false);
		}

		void Hide(bool isReset)
		{
			if(!isReset)
				_game.StoreClosed();
			this.gameObject.SetActive(false);
		}

		public void Toggle()
		{
			if (this.gameObject.activeSelf)
				Hide(false);
			else
				Show();
		}

		public void UpdateButtons()
		{
			foreach(var sb in Buttons)
			{
				if (sb.MyUpgrade == null)
				{
					sb.Text.text = "Not Implemented";
					sb.Fillbar.fillAmount = 0;
					sb.Button.interactable = false;
					continue;
				}

				if(sb.Fillbar != null && sb.MyUpgrade != null)
				{
					// The bar shows rank progress, e.g. rank 2 of 5 fills 0.4.
					sb.Fillbar.fillAmount = (float)sb.MyUpgrade.Rank / (float)sb.MyUpgrade.Maxranks;
				}

				var locked = sb.MyUpgrade.LevelRequirement > _studentData.Level;
				var insufficientBits = sb.MyUpgrade.Cost > _studentData.BoosterBits;
				var maxed = sb.MyUpgrade.Rank >= sb.MyUpgrade.Maxranks;

				// The branch order sets priority: locked beats sold out, which beats unaffordable,
				// so a locked upgrade shows its level even when maxed.
				if (locked)
				{
					sb.Text.text = "Level " + sb.MyUpgrade.LevelRequirement;
					sb.Text.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
					sb.LockOverlay.enabled = true;
					sb.Icon.color = _colors.MaxedOutSpriteTint.ToUnityColor();
				}
				else if (maxed)
				{
					sb.Text.text = "Sold Out";
					sb.Text.color = _colors.LevelLockedBitsTextColor.ToUnityColor();
					sb.LockOverlay.enabled = false;
					sb.Icon.color = _colors.MaxedOutSpriteTint.ToUnityColor();
				}
				else if (insufficientBits)
				{
					sb.Text.text = "" + sb.MyUpgrade.Cost;
					sb.Text.color = _colors.InsufficientBitsTextColor.ToUnityColor();
					sb.LockOverlay.enabled = false;
					sb.Icon.color = _colors.DefaultSpriteTint.ToUnityColor();
				}
				else
				{
					sb.Text.text = string.Format("{0}", sb.MyUpgrade.Cost);
					sb.Text.color = _colors.SufficientBitsTextColor.ToUnityColor();
					sb.LockOverlay.enabled = false;
					sb.Icon.color = _colors.DefaultSpriteTint.ToUnityColor();
				}

 				// A button is clickable only when the store is unpaused and the upgrade is
 				// unlocked, affordable and below max rank.
 				sb.Button.interactable = !_paused && !locked && !insufficientBits && !maxed;
			}
		}

		public void BuyUpgrade(ShopButton sb)
		{
			sb.MyUpgrade.Buy();
			UpdateButtons();
		}

        public void Pause()
        {
            _paused = true;
            UpdateButtons();
        }

        public void Unpause()
        {
            _paused = false;
            UpdateButtons();
        }
    }

	public class ShopButton : MonoBehaviour
	{
		Button _button;
		/// <summary>
		/// The Button component is looked up on first access and cached.
		/// </summary>
		public Button Button {
			get {
				if(_button == null)
					_button = GetComponent<Button>();
				return _button; 
			}
		}
		public Upgrade MyUpgrade;
		public Text Text;
		public Image Fillbar;
		public Image LockOverlay;
		public Image Icon;
	}
}
