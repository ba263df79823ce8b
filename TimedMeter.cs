/*
 * After StartMeter, grows a bar's x scale from 0 to 1 over TimeToFill, then raises Filled once.
 * Pause freezes the bar, and only StartMeter resumes it, restarting from zero. Reset sets full
 * scale without stopping a fill.
 */
using System;
using QuaviTix.Extensions;
using UnityEngine;

public class TimedMeter : MonoBehaviour
{
	public float TimeToFill;

	public event Action Filled;

	private float _timer;

	private bool _filling;

	RectTransform _fillBar;

	private bool _paused;

	public void Start()
	{
		_fillBar = GetComponent<RectTransform>();
	}

	public void Update()
	{
		if (_paused)
			return;

		if (_filling)
		{
			_timer += Time.deltaTime;

			// The clamp makes the final scale exactly 1, and makes the Filled check below pass on
			// that same frame.
			if (_timer > TimeToFill)
			_timer = TimeToFill;

			_fillBar.localScale = new Vector3(_timer/TimeToFill, 1, 1);

			if (_timer >= TimeToFill)
			{
				_filling = false;
				Filled.RaiseAction();
			}
		}
	}

	public void StartMeter()
	{
		_timer = 0;
		_filling = true;
		_paused = false;
	}

	public void Pause()
	{
		_paused = true;
	}

	public void Reset()
	{
		_fillBar.localScale = Vector3.one;
	}
}
