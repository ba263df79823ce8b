/*
 * Lets the player drag the catapult root sideways during pre-game. When the root reaches x -5,
 * goes past it, or comes within 0.75 of it, the root snaps there. This object then tells the
 * MouseTutorial activity the catapult is placed and destroys itself. If the game leaves pre-game
 * first, the root is snapped the same way without notifying, and this object is destroyed.
 */
using Imagine.Activities.MouseTutorial;
using UnityEngine;
using Zenject;
using Activity = Imagine.Activities.Activity;

public class BananapultDragAcrossScreen : MonoBehaviour, IEnable
{
	[Inject]
	private Activity _activtity;

	[Inject]
	private MouseTutorialGame _game;

	[Inject]
	private Camera _camera;

	private bool _clicked;

	private float _inGameXPosition = -5f;
	private Vector3 _offset;

	public Transform RootBananapultNode;

	private bool _enabled;

	void Start()
	{
		_game.GameStateChanged += StateChanged;
	}

	void OnDestroy()
	{
		if (_game != null)
			_game.GameStateChanged -= StateChanged;
	}

	void StateChanged()
	{
		if (_game.State != GameState.PreGame)
		{
			RootBananapultNode.localPosition = new Vector3(_inGameXPosition, RootBananapultNode.localPosition.y, RootBananapultNode.localPosition.z);
			Destroy(gameObject);
		}
	}

	private void OnMouseDown()
	{
		// The grab offset is recorded even while disabled, so a drag continues from the point
		// where the root was grabbed.
		_offset = _camera.ScreenToWorldPoint(Input.mousePosition) - RootBananapultNode.localPosition;
	}

	void OnMouseDrag()
	{
		if (_enabled == false)
			return;

		Vector3 mousePos = _camera.ScreenToWorldPoint(Input.mousePosition);
		var offset = (mousePos - _offset);
		float x = offset.x;

		// Dragging to the right is capped at x 4.
		if (x > 4f)
			x = 4f;

		// For example, x -4.4 is within 0.75 of -5 and snaps, but -4.2 does not.
		if (x < _inGameXPosition || Mathf.Abs(x - _inGameXPosition) < 0.75)
		{
			x = _inGameXPosition;
			((Imagine.Activities.MouseTutorial.MouseTutorial)_activtity).BananapultPlaced();
			Destroy(gameObject);
		}

		RootBananapultNode.localPosition = new Vector3(x, RootBananapultNode.localPosition.y, RootBananapultNode.localPosition.z);
	}

	public void Enable(bool enable)
	{
		_enabled = enable;
		// Disabling also deactivates the object, which stops its mouse handlers.
		gameObject.SetActive(enable);
	}
}
