/*
 * Aiming gauges that are hidden on launch and shown again on reset; each frame they fill the angle
 * or power image for the current aiming state.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class LaunchHud : MonoBehaviour
    {
		[Inject] protected Game Game;

		public Image LaunchAngleImage;
		public Image LaunchPowerImage;
		
        public void Start()
        {
			Game.OnLaunch += OnLaunch;
			Game.OnReset += OnReset;
        }
        public void Update()
        {
			switch (Game.State)
			{
				case GameState.LaunchAngle:
					// The angle fill spans a quarter of the image, so half the maximum angle gives
					// 0.125.
					LaunchAngleImage.fillAmount = (Game.LaunchAngle / Game.MaxLaunchAngle)*0.25f;
					break;
				case GameState.LaunchPower:
					// The power fill stays between 0.1 and 0.9: zero power gives 0.1 and full
					// power gives 0.9.
					LaunchPowerImage.fillAmount = (Game.LaunchPower / Game.CurrentMaxLaunchPower) * 0.8f + 0.1f;
					break;
			}
        }

		public void OnLaunch()
		{
			this.gameObject.SetActive(false);
		}
		public void OnReset()
		{
			this.gameObject.SetActive(true);
		}
    }
}
