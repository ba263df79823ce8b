using UnityEngine;

namespace Imagine.Activities.SilabasRepaso
{
	/// <summary>
	/// Holds the shared aim state written by the crate triggers and the launcher, and fans crate
	/// commands out to every ResetCrates in the scene.
	/// </summary>
	[DefaultExecutionOrder(1)]
	public class MainGameController : MonoBehaviour {
		public bool BoxIsHighlighted;
		public bool CanPlayWordAudio;
		public string NameOfHighlighted;
		public int CorrectCrateIndex = 0;
		private MoveCenterPiece centerPiece;
		public bool BoxIsBlinking;
		// Use this for initialization
		void Start () { 
			centerPiece = (MoveCenterPiece)GameObject.Find("CenterPiece").GetComponent(typeof(MoveCenterPiece));
		}

		void Update()
		{
			// Read in the same frame the launcher clears IsPressedUp; the execution orders make this
			// run after the input (default order 0), whose release handler in SilabasRepaso sets
			// it, and before the launcher's Update (MoveCenterPiece, order 2).
			if(centerPiece.IsPressedUp && BoxIsHighlighted)
			{
				// Takes the last character of the box name as a digit, so a name like "Crate_3"
				// gives 3; a name that does not end in a digit throws.
				CorrectCrateIndex = System.Convert.ToInt32(NameOfHighlighted[NameOfHighlighted.Length - 1].ToString());
			}
		}

		/// <summary>
		/// Puts every crate back at its starting pose.
		/// </summary>
		public void Crates()
		{
			// Searches the whole scene on each call; the null check covers only the cast, an empty
			// scene gives an empty array.
			ResetCrates[] resetCrates = Object.FindObjectsOfType(typeof(ResetCrates)) as ResetCrates[];
			
			if(resetCrates != null)
			{
				foreach (ResetCrates resetCrate in resetCrates) 
				{
					resetCrate.ResetPositionAndRotation();
				}
			}
		}

		public void SetCrates(bool active)
		{
			ResetCrates[] resetCrates = Object.FindObjectsOfType(typeof(ResetCrates)) as ResetCrates[];
			
			if(resetCrates != null)
			{
				foreach (ResetCrates resetCrate in resetCrates) 
				{
					resetCrate.SetKinematic(active);
				}
			}
		}

		public void FadeCratesIn(int seconds)
		{
			ResetCrates[] resetCrates = Object.FindObjectsOfType(typeof(ResetCrates)) as ResetCrates[];
			
			if(resetCrates != null)
			{
				foreach (ResetCrates resetCrate in resetCrates) 
				{
					resetCrate.FadeBoxesIn(seconds);
				}
			}
		}		

		public void FadeCratesOut(int seconds)
		{
			ResetCrates[] resetCrates = Object.FindObjectsOfType(typeof(ResetCrates)) as ResetCrates[];
			
			if(resetCrates != null)
			{
				foreach (ResetCrates resetCrate in resetCrates) 
				{
					resetCrate.FadeBoxesOut(seconds);
				}
			}
		}	
	}
}
