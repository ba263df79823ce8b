/*
 * Abstract base for buttons with Active, Inactive, Pressed and Highlight states. It keeps the
 * current and previous state along with a background sprite name for each state. ChangeState only
 * records the transition, and subclasses override it to apply visuals after calling the base. A
 * press moves to Pressed. A release returns to Highlight if that was the state before the press,
 * and to Active otherwise. While in Highlight, Update swaps the background between the active and
 * highlight sprites on unscaled time, so the flashing continues when timeScale is 0.
 */
using System;
using Imagine.Interface.Sprites;
using Imagine.Mercury;
using Uniject;
using Uniject.Impl;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury
{
    public abstract class StateButtonController : IDisposable, IMonoBehaviourHookReceiver {
        protected IEventBus _eventBus;
        
        protected IUISprite _backgroundSprite;
        
        protected ButtonState _previousState;
        protected ButtonState _state;
        protected string _activeStateSpriteName;
        protected string _inactiveStateSpriteName;
        protected string _pressedStateSpriteName;
        protected string _highlightStateSpriteName;

        protected float _highlightTimer;
        /// <summary>
        /// Seconds each highlight phase lasts before the background swaps.
        /// </summary>
        protected float _highlightDuration = .5f;
        protected bool _highlightOn;

        protected StateButtonController(IEventBus eventBus, IUISprite backgroundSprite, string activeStateSpriteName, string inactiveStateSpriteName, string pressedStateSpriteName, string highlightStateSpriteName, ButtonState state) {
            _eventBus = eventBus;
            _backgroundSprite = backgroundSprite;
            _activeStateSpriteName = activeStateSpriteName;
            _inactiveStateSpriteName = inactiveStateSpriteName;
            _pressedStateSpriteName = pressedStateSpriteName;
            _highlightStateSpriteName = highlightStateSpriteName;
            // Only the field is set here; the visuals appear when a subclass calls ChangeState.
            _state = state;
        }
        
        public abstract void Dispose();
        public virtual void OnPress() {
            ChangeState(ButtonState.Pressed);
        }
            
        public virtual void OnRelease() {
            // After OnPress, _previousState holds the state from before the press: Highlight, then
            // a press to Pressed, then a release returns to Highlight.
            if (_previousState == ButtonState.Highlight) {
                ChangeState(ButtonState.Highlight);
            }
            else {
                ChangeState(ButtonState.Active);
            }
        }

        public virtual void Update() {
            if (_state == ButtonState.Highlight) {
                // Unscaled time keeps the flash running while Time.timeScale is 0.
                _highlightTimer += Time.unscaledDeltaTime;
                // The timer and _highlightOn are not reset on entering Highlight, so the first
                // swap can come sooner than _highlightDuration.
                if (_highlightTimer >= _highlightDuration) {
                    if (_highlightOn) {
                        // Only the sprite name changes; _state stays Highlight and ChangeState is
                        // not called.
                        _backgroundSprite.spriteName = _activeStateSpriteName;
                        _highlightOn = false;
                        _highlightTimer = 0;
                    }
                    else {
                        _backgroundSprite.spriteName = _highlightStateSpriteName;
                        _highlightOn = true;
                        _highlightTimer = 0;
                    }
                }
            }
        }

        protected virtual void ChangeState(ButtonState state) {
            _previousState = _state;
            _state = state;
        }

        public void OnClick()
        {
        }

        public void OnMouseDrag()
        {
        }

        public void OnTriggerEnter(Collider other)
        {
        }

        public void OnTriggerExit(Collider other)
        {
        }

        public void OnTriggerStay(Collider other)
        {
        }

        public void OnCollisionEnter(Collision collision)
        {
        }

        public void OnCollisionExit(Collision collision)
        {
        }

        public void OnCollisionStay(Collision collision)
        {
        }

        public void OnDrawGizmosSelected()
        {
        }
    }
}
