/*
 * Shows the power meter only in the LaunchPower state and lights bars in proportion to LaunchPower
 * over MaxLaunchPower.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class PowerMeter : MonoBehaviour
    {
        [Inject]Game _game;
		public GameObject PowerMeterNode;
		public Image[] MeterBars;
		
        void Update()
        {
        	if(_game.State == GameState.LaunchPower && !PowerMeterNode.activeSelf)
				PowerMeterNode.SetActive(true);
			if(_game.State != GameState.LaunchPower && PowerMeterNode.activeSelf)
				PowerMeterNode.SetActive(false);
				
			var power = _game.LaunchPower / _game.MaxLaunchPower;
			for(int i=0;i<MeterBars.Length;i++)
			{
				bool active = false;
				// With 10 bars and power 0.3, bar 0 lights above 0.05 and bars 1 to 3 light at
				// 0.1, 0.2 and 0.3.
				if(i == 0)
					active = power > (0.5f/MeterBars.Length);
				else
					active = (float)i / (float)MeterBars.Length <= power;
				
				MeterBars[i].gameObject.SetActive(active);
			}
        }
    }
}
