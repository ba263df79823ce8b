/*
 * Animates an image fill from a start value up to a target over FillTime seconds while a text
 * counts up toward a total. DoFill arms the animation and Update advances it each frame until the
 * target is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class EoSFillBar : MonoBehaviour
{
	public Text FillText;
	public Image FillBar;

	public int FillTime;

	public AudioSource FillSound;

	private float _targetPercent;
	private float _percent;
	private bool _doFill;

	private int _total;


	public void DoFill(int total, float percent, bool useBase = false)
	{
		_total = total;
		_targetPercent = percent;
		_percent = 0;

		// A target of zero never starts the fill, so the text stays at 0.
		if(_targetPercent > 0)
		{
			_doFill = true;

			if(FillSound)
			{
				FillSound.Play();
			}
		}

		if(useBase && FillBar != null)
		{
			_percent = FillBar.fillAmount;
		}

		if(FillText)
		{
			FillText.text = "0";
			FillText.gameObject.SetActive(true);
		}
	}


	public void Update()
	{
		if(!_doFill) { return; }

		// The step is target / FillTime per second; e.g. target 0.5 with FillTime 2 adds 0.25 each
		// second.
		_percent += _targetPercent / FillTime * Time.deltaTime;
		if(_percent >= _targetPercent)
		{
			if(FillSound)
			{
				FillSound.Stop();
			}
			_percent = _targetPercent;
			_doFill = false;
		}

		if(FillBar != null)
		{
			FillBar.fillAmount = _percent;
		}

		if(FillText != null)
		{
			FillText.text = string.Format("{0:0}", _total * (_percent / _targetPercent));
		}
	}
}
