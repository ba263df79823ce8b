/*
 * Writes the game's distance, to one decimal place, into every distance label each frame after all
 * Update calls.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class Hud : MonoBehaviour
    {
		[Inject] protected Game Game;

		public Text[] DistanceText;
		
        public void LateUpdate()
        {
			foreach(var elem in DistanceText)
				elem.text = string.Format("{0:0.0}", Game.Distance);
        }
    }
}
