/*
 * Drives a blender UI. ShakeAndFill starts two things: a timed fill of an Image from its current
 * amount up to a target, and a one-second shake that plays any attached audio. IsBlending stays
 * true until the fill has reached its target and any audio has stopped playing. With no
 * AudioSource, IsBlending clears as soon as the fill has reached its target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Imagine.Activities.MouseTutorial
{
	public class Blender : MonoBehaviour
	{
		private const float _fillTime = 1f;
		private float _fillAmountStart;
		private float _fillAmountTarget;
		private float _fillTimer;
		private float _shakeTimer;
		private float _rotationTarget;

		public Image FillImage;

		private AudioSource _audio;

		public void Start()
		{
			_audio = GetComponent<AudioSource>();
		}

		void Update()
		{
			if (FillImage.fillAmount < _fillAmountTarget)
			{
				_fillTimer += Time.deltaTime;
				// The fill is linear over _fillTime. Going from 0.2 to 0.6, the amount is 0.4
				// after 0.5 s. Filling stops once fillAmount reaches the target, and the last
				// frame may overshoot it.
				FillImage.fillAmount = (_fillAmountTarget - _fillAmountStart)*_fillTimer/_fillTime + _fillAmountStart;
			}
			else if (_audio != null)
			{
				if (_audio.isPlaying == false && IsBlending)
				{
					IsBlending = false;
				}
			}
			else if(IsBlending)
			{
				IsBlending = false;
			}

			if (_shakeTimer > 0)
			{
				DoShake();
			}
			else
			{
				// When no shake is running, the blender eases back toward upright each frame.
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 0.85f);
			}
		}

		public bool IsBlending { get; private set; }

		private void DoShake()
		{
			_shakeTimer -= Time.deltaTime;

			// A new small tilt is picked when none is set or the current one has been reached.
			// Negative angles are wrapped into the 357 to 360 range so they can be compared with
			// eulerAngles.z.
			if (Mathf.Abs(_rotationTarget) < 0.0001f || Mathf.Abs(transform.rotation.eulerAngles.z - _rotationTarget) < 0.001f)
			{
				_rotationTarget = Random.Range(-3f, 3f);
				if (_rotationTarget < 0)
					_rotationTarget += 360;
			}

			transform.rotation = Quaternion.Lerp(transform.rotation,
				Quaternion.Euler(0, 0, _rotationTarget), 0.95f);
		}

		public void ShakeAndFill(float fillToAmount)
		{
			Fill(fillToAmount);
			Shake();
			IsBlending = true;
		}

		private void Fill(float fillToAmount)
		{
			_fillAmountStart = FillImage.fillAmount;
			_fillAmountTarget = fillToAmount;
			_fillTimer = 0;
		}

		private void Shake(float time = 1)
		{
			_shakeTimer = time;
			if (_audio != null)			
				_audio.Play();			
		}

		/// <summary>
		/// Sets the fill instantly. Setting the target as well keeps Update from animating toward
		/// an older target.
		/// </summary>
		public void SetFill(float fillAmount)
		{
			FillImage.fillAmount = fillAmount;
			_fillAmountTarget = fillAmount;
		}
	} 
}
