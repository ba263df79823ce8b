/*
 * Shared behaviour for clickable sprites. It converts between the interface's Point coordinates
 * and world position through the injected camera. It raises Pressed on a click while visible. It
 * also flashes colour: a light grey pressed tint and white alternate every 0.3 s through
 * DoColorChange, which each subclass applies to its own renderer. StopFlashing lets the current
 * cycle finish, so flashing ends only after the normal colour returns.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Mercury.Utility;
using UnityEngine;
using Zenject;
using Color = UnityEngine.Color;

public abstract class MercurySpriteBase : MonoBehaviour, IMercurySprite
{
    private const float BLINK_INTERVAL = 0.3f;
    private bool _blinking = false;
    /// <summary>
    /// Set by StopFlashing and checked only when the normal colour is restored, so flashing never
    /// stops on the pressed tint.
    /// </summary>
    private bool _finishBlinking = false;
    private float _blinkTimer = 0f;
    /// <summary>
    /// Starts false, so the first phase after StartFlashing waits 0.3 s on the current colour
    /// before applying the pressed tint.
    /// </summary>
    private bool _blinkIn = false;
    private Color _pressedColor;
    private Color _normalColor;


    [Inject] private Camera _camera;

    public event EventHandler<PressEventArgs> Pressed;

    public GameObject GameObject { get { return gameObject; } }
    public abstract bool Visible { get; set; }

    public Point Location
    {
        get { return Utilities.ILScreenPosition(_camera.WorldToScreenPoint(transform.position)); }
	    set {
			// The Point is converted to real screen coordinates and then to world space. The
			// current z is kept so the sprite stays at its depth.
			var newImaginePoint = _camera.ScreenToWorldPoint(Utilities.ActualScreenPosition(value));
			transform.position = new Vector3(newImaginePoint.x,newImaginePoint.y,transform.position.z);

			var actualScreenPosition = _camera.WorldToScreenPoint(transform.position);
			Debug.Log(gameObject.name+" being moved to " + Utilities.ILScreenPosition(actualScreenPosition) + " which is actually " + new Vector2(actualScreenPosition.x,actualScreenPosition.y));	    
	    }
    }

    private void Start()
    {
    	// The colours are parsed in Start, so flashing before Start uses default colours.
    	Color.TryParseHexString("C8C8C8FF", out _pressedColor);
		Color.TryParseHexString("FFFFFFFF", out _normalColor);
    }


    public void Update()
    {
        if (_blinking)
        {
            _blinkTimer += Time.deltaTime;
            if (_blinkIn)
            {
                if (_blinkTimer >= BLINK_INTERVAL)
                {
                    _blinkIn = false;
                    _blinkTimer = 0f;
                    DoColorChange(_normalColor);
                    if (_finishBlinking)
                    {
                        _blinking = false;
                        _finishBlinking = false;
                    }
                }
            }
            else
            {
                if (_blinkTimer >= BLINK_INTERVAL)
                {
                    _blinkIn = true;
                    _blinkTimer = 0f;
                    DoColorChange(_pressedColor);
                }
            }
        }
    }

    public void StartFlashing()
    {
        _blinking = true;
        _finishBlinking = false;
    }

    public void StopFlashing()
    {
        _finishBlinking = true;
    }

    public void OnMouseUpAsButton()
    {
        // Clicks on a hidden sprite are ignored, so Pressed fires only while it is visible.
        if (Visible == false)
        {
            return;
        }

        Pressed.RaiseEvent(this, new PressEventArgs());
    }

    protected abstract void DoColorChange(Color color);
}
