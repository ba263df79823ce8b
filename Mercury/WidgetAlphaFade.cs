/*
 * Fades a widget and its children in and out by tweening the widget's alpha with iTween, and keeps
 * child colliders off whenever the widget is not fully shown. _currentAlpha records the last known
 * state, so a fade-in near 1 or a fade-out near 0 returns at once. Before a fade-in every child
 * widget's GameObject is activated, and after a fade-out they are deactivated when
 * disableGameObjectWhenFinished is set.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(UIWidget))]
    public class WidgetAlphaFade : MonoBehaviour
    {

        UIWidget Widget;
        public iTween.EaseType easeType = iTween.EaseType.linear;
        public float TweenTime;
        public float StartingAlpha;
        public bool disableGameObjectWhenFinished = true;        

        Collider[] _colliders;
        UIWidget[] _widgets;
        float _currentAlpha;

        void Start()
        {
            // Both searches include inactive children and this object's own components, so
            // _widgets holds Widget itself and a finished fade-out deactivates this GameObject
            // too.
            _colliders = GetComponentsInChildren<Collider>(true);
            _widgets = GetComponentsInChildren<UIWidget>(true);
            Widget = gameObject.GetComponent<UIWidget>();
            Widget.alpha = StartingAlpha;
            _currentAlpha = StartingAlpha;
            // Starting nearly transparent counts as hidden, so the colliders start off and cannot
            // take clicks.
            if(Math.Abs(_currentAlpha) < 0.001f)
            {
                foreach(Collider col in _colliders)
                {
                    col.enabled = false;
                }
            }
        }

        public void OnFadeIn()
        {
            OnFadeIn(TweenTime);
        }

        public void OnFadeIn(float time, float delay = 0)
        {
            if (_currentAlpha > 0.99f)
            {
                return;
            }
            // A zero time skips iTween and runs the start and complete steps in the same call,
            // with no OnAlphaUpdate.
            if (time == 0f)
            {
                OnFadeInStart();
                Widget.alpha = 1f;
                OnFadeInComplete();
                return;
            }
            OnFadeInStart();
            // iTween calls OnAlphaUpdate and OnFadeInComplete by name on this GameObject, so
            // renaming them stops the alpha updates and the collider re-enabling.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "easetype", easeType, "delay", delay, "onupdate", "OnAlphaUpdate", "onupdatetarget", gameObject, "oncomplete", "OnFadeInComplete", "oncompletetarget", gameObject));
        }

        void OnFadeInStart()
        {
            foreach(UIWidget widget in _widgets)
            {
                if(widget != null)
                {
                    widget.gameObject.SetActive(true);
                }
            }
        }

        public void OnFadeOut()
        {
            OnFadeOut(TweenTime);
        }

        public void OnFadeOut(float time, float delay = 0)
        {
            if (_currentAlpha < 0.01f)
            {
                return;
            }
            if (time == 0f)
            {
                OnFadeOutStart();
                Widget.alpha = 0f;
                OnFadeOutComplete();
                return;
            }
            OnFadeOutStart();
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", time, "easetype", easeType, "delay", delay, "onupdate", "OnAlphaUpdate", "onupdatetarget", gameObject, "oncomplete", "OnFadeOutComplete", "oncompletetarget", gameObject));
        }

        /// <summary>
        /// The colliders go off at the start of a fade-out, not at the end, so the fading widget
        /// cannot be clicked.
        /// </summary>
        void OnFadeOutStart()
        {
            foreach(Collider col in _colliders)
            {
                col.enabled = false;
            }
        }

        void OnAlphaUpdate(float alpha)
        {
            Widget.alpha = alpha;
            _currentAlpha = alpha;
        }

        void OnFadeInComplete()
        {
            foreach(Collider col in _colliders)
            {
                col.enabled = true;
            }
            _currentAlpha = 1f;
        }

        void OnFadeOutComplete()
        {
            foreach(UIWidget widget in _widgets)
            {
                if(widget != null && disableGameObjectWhenFinished)
                {
                    widget.gameObject.SetActive(false);
                }
            }
            _currentAlpha = 0f;
        }
    }
}
