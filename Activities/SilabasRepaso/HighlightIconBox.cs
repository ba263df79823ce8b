/*
 * Marks an icon box as the current target while an object named CubeRec overlaps its trigger, by
 * swapping the box texture and showing a highlight renderer. While the overlap lasts and the
 * center piece has not been shot, each physics step writes this box's name and highlight state
 * into MainGameController. Leaving the trigger clears both. Blink toggles the highlight every half
 * second through InvokeRepeating, and while it runs the trigger handlers leave the highlight
 * alone.
 */
using UnityEngine;

namespace Imagine.Activities.SilabasRepaso
{
	public class HighlightIconBox : MonoBehaviour {

		private MainGameController _mainGameController;
		private MoveCenterPiece centerPiece;
		public Texture[] textures;

		public string IconName;
		public bool _isBlinking;
		private bool _isHighlighted;
		public GameObject HighlightRec;

		// Use this for initialization
		void Start()
		{
			_mainGameController = (MainGameController)GameObject.Find("MainGameController").GetComponent(typeof(MainGameController));
			centerPiece = (MoveCenterPiece)GameObject.Find("CenterPiece").GetComponent(typeof(MoveCenterPiece));
		}

		/// <summary>
		/// textures[0] is the plain look and textures[1] the highlighted one, so the array needs at
		/// least two entries.
		/// </summary>
		public void Highlight(bool active)
		{
			_isHighlighted = active;
			if (active)
			{
				gameObject.GetComponent<Renderer>().materials[0].mainTexture = textures[1];
				HighlightRec.GetComponent<Renderer>().enabled = true;
			} 
			else 
			{
				gameObject.GetComponent<Renderer>().materials[0].mainTexture = textures[0];
				HighlightRec.GetComponent<Renderer>().enabled = false;
			}
		}

		void OnTriggerStay(Collider other) 
		{
			if(other.gameObject.name == "CubeRec" && centerPiece.IsShot == false)
			{
				if(_isBlinking == false)
				{
					Highlight(true);
				}
				if(_mainGameController != null)
				{
					_mainGameController.BoxIsHighlighted = true;
					_mainGameController.NameOfHighlighted = gameObject.name;	
				}
			}
		}

		/// <summary>
		/// Entering only enables word audio and records the name; the highlight itself waits for
		/// OnTriggerStay.
		/// </summary>
		void OnTriggerEnter(Collider other) 
		{
			if(other.gameObject.name == "CubeRec" && _mainGameController != null)
			{
				_mainGameController.CanPlayWordAudio = true;
				_mainGameController.NameOfHighlighted = gameObject.name;	
			}
		}

		void OnTriggerExit(Collider other) 
		{
			if(other.name == "CubeRec")
			{
				if(_isBlinking == false)
				{
					Highlight(false);
				}
				if(_mainGameController != null)
				{
					_mainGameController.BoxIsHighlighted = false;
					_mainGameController.NameOfHighlighted = "";
				}
			}
		}

		public void Blink(bool active)
		{
			if (active)
			{
				if (IsInvoking("SetBlink") == false)
				{
					InvokeRepeating("SetBlink", 0f, 0.5f);
					_isBlinking = true;
				}
			} 
			else
			{
				if (IsInvoking("SetBlink"))
				{
					_isBlinking = false;
					Highlight(false);
					CancelInvoke("SetBlink");
				}
			}
			// Runs even when no state changed, so _mainGameController must already be set by
			// Start; unlike the trigger handlers, there is no null check here.
			_mainGameController.BoxIsBlinking = _isBlinking;
		}

		void SetBlink()
		{
			if (_isHighlighted)
			{
				Highlight(false);
				
			} 
			else
			{
				Highlight(true);
			}
		}
	}
}
