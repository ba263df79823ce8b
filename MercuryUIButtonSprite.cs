/*
 * UI Button version of the clickable sprite. Clicks on the Button raise Pressed, and visibility
 * switches the GameObject, interactivity and Image together. Flashing swaps the Image's override
 * sprite between the button's pressed sprite and none every half second. Location does not apply
 * here: reading it returns a default Point and setting it does nothing.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component for a simple Image UI button.
/// </summary>
public class MercuryUIButtonSprite : MonoBehaviour, IMercurySprite
{
    private const float BLINK_INTERVAL = 0.5f;
    protected Button _button;
	protected Image _buttonSprite;
	protected Sprite _normalSprite;
	protected SpriteState _spriteState;

	private bool _blinking = false;
    private float _blinkTimer = 0f;
	private bool _blinkIn = true;    

	private bool _isActive = true;
    private bool _canReEnable = true;

    public event EventHandler<PressEventArgs> Pressed;

    public GameObject GameObject { get { return gameObject; } }

    private void Start()
    {
        _button = GetComponent<Button>();
        // The listener is added in Start, so Pressed fires only for clicks after this component
        // has started.
        _button.onClick.AddListener(() => Pressed.RaiseEvent(this, new PressEventArgs()));
        _buttonSprite = GetComponent<Image>();
        _normalSprite = GetComponent<Image>().sprite;
	    _spriteState = _button.spriteState;
    }

	public virtual void Update()
	{
		if (_blinking && _isActive)
		{
			_blinkTimer += Time.deltaTime;
			if (_blinkIn)
			{
				if (_blinkTimer >= BLINK_INTERVAL)
				{
					_blinkIn = false;
					_blinkTimer = 0f;
					_buttonSprite.overrideSprite = null;
				}
			}
			else
			{
				if (_blinkTimer >= BLINK_INTERVAL)
				{
					_blinkIn = true;
					_blinkTimer = 0f;
					_buttonSprite.overrideSprite = _spriteState.pressedSprite;
				}
			}
		}
	}

    public void StartFlashing()
	{
  	    _blinking = true;
  	    // Flashing starts on the pressed sprite at once and switches back to normal after 0.5 s.
  	    if(_isActive)
  	    {
      	    _blinkTimer = 0f;
            _blinkIn = true;
            _buttonSprite.overrideSprite = _spriteState.pressedSprite;
  	    }
    }

    public void StopFlashing()
    {
        _blinking = false;
        _blinkTimer = 0f;
        // Leaves the normal sprite showing. StartFlashing resets the phase before the next run.
        _blinkIn = false;
        _buttonSprite.overrideSprite = null;
    }

	public bool Visible
	{
		get { return GameObject.activeInHierarchy && _buttonSprite.enabled; }
        set
        {
            // Deactivating the GameObject also stops Update, so flashing freezes until the button
            // is shown again.
            gameObject.SetActive(value);
            _button.interactable = value;
            _buttonSprite.enabled = value;
        }
	}

    public Point Location
    {
        get { return default(Point); }
        set { }
    }
}
