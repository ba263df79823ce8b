/*
 * Raises ClickCaught when a click is released on this object's collider while NGUI reports no
 * hovered widget and the pauseable manager has not paused it.
 */
using Imagine.Mercury;
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;
using System;
using UnityEngine;
using Zenject;

public class ClickThroughDetector : MonoBehaviour, IPauseable, IClickThroughDetector
{
    [Inject] private IPauseableManager _pauseableManager;

    private bool _paused;

    public event Action ClickCaught;

    public void Start()
    {
        // Registering in Start lets the manager deliver Pause and Unpause to this detector.
        _pauseableManager.Register(this);
    }

    public void OnMouseUpAsButton()
    {
        if (UICamera.hoveredObject == null && !_paused)
        {
            ClickCaught.RaiseAction();
        }
    }

    #region IPauseable implementation

    public void Pause()
    {
        _paused = true;
    }

    public void Unpause()
    {
        _paused = false;
    }

    #endregion // IPauseable
}
