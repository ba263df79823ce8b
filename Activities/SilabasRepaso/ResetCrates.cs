/*
 * Gives each crate a remembered start pose and an alpha fade driven from Update. Start captures
 * the pose. ResetPositionAndRotation snaps the crate back to it with the body kinematic, then
 * hands it back to physics after half a second. FadeBoxesIn and FadeBoxesOut set a direction that
 * Update applies to every material until the percentage crosses its threshold.
 */
using UnityEngine;
using System.Collections;

namespace Imagine.Activities.SilabasRepaso
{
	public class ResetCrates : MonoBehaviour
	{
		Vector3 _startingLocation;
		Quaternion _startingRotation;
		
		bool _fadeIn;
		bool _fadeOut;
		
		int _fadeTime = 4;
		float _fadePercentage = 100.0f;
		
		// Use this for initialization
		void Start ()
		{
			_startingLocation = transform.position;
			_startingRotation = transform.rotation;
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(_fadeOut)
			{
				if(_fadeTime != 0)
				{
					// 100/_fadeTime is integer division, so with 3 seconds the rate is 33 per
					// second and the fade takes about 3.03 s; a zero time leaves the percentage
					// unchanged.
					_fadePercentage = _fadePercentage - (100/_fadeTime * Time.deltaTime);			
				}
				
				foreach (Material material in GetComponent<Renderer>().materials)
				{
					material.SetColor ("_Color", new Color (material.color.r, material.color.g, material.color.b, _fadePercentage * 0.01f));
				}
				
				if(_fadePercentage < 1.0f)
				{
					_fadeOut = false;
				}
			}
			
			if(_fadeIn)
			{
				if(_fadeTime != 0)
				{
					_fadePercentage = _fadePercentage + (100/_fadeTime * Time.deltaTime);
				}
				
				foreach (Material material in GetComponent<Renderer>().materials)
				{
					material.SetColor ("_Color", new Color (material.color.r, material.color.g, material.color.b, _fadePercentage * 0.01f));
				}
				
				if(_fadePercentage > 99.0f)
				{
					_fadeIn = false;
				}
			}
		}
		
		public void FadeBoxesIn(int seconds)
		{
			_fadeTime = seconds;
			_fadeOut = false;
			_fadeIn = true;
		}
		
		public void FadeBoxesOut(int seconds)
		{
			_fadeTime = seconds;
			_fadeIn = false;
			_fadeOut = true;
		}
		
		public void ResetPositionAndRotation()
		{
			// Zeroing velocity and going kinematic before moving keeps the crate from carrying
			// momentum into the restored pose.
			GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
			SetKinematic(true);
			transform.position = _startingLocation;
			transform.rotation = _startingRotation;
			
			StartCoroutine(MyCoroutine());
		}
		
		IEnumerator MyCoroutine() 
		{
			yield return new WaitForSeconds(0.5f);
			SetKinematic(false);
		}
		
		public void SetKinematic(bool active)
		{
			GetComponent<Rigidbody>().isKinematic = active;
		}
	}
}
