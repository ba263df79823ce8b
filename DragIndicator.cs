/*
 * Shows a drag hint. Play puts the sprite at StartPoint. From then on, each frame moves it 8% of
 * the remaining distance toward EndPoint, and it keeps playing with no stop.
 */
using UnityEngine;

public class DragIndicator : MonoBehaviour
{
	public bool Simulate;

	public Transform StartPoint;
	public Transform EndPoint;

	public SpriteRenderer Sprite;

	private bool _playing;

	void Start()
	{
		
	}

	void Update()
	{
	    if (Simulate)
	    {
	        Play();
            Simulate = false;
	    }

		if(_playing)	        Sprite.transform.position = Vector3.Lerp(Sprite.transform.position, EndPoint.position, 0.08f);
	}

	public void Play()
	{
		Sprite.transform.position = StartPoint.position;
		_playing = true;
	}
}
