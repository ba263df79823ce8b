/*
 * Shows and hides a 2D tutorial arrow whose widget bobs between its placed position and an offset
 * while its background color pulses between two configured colors. The constructor sets both
 * tweens' ends and then calls Stop, so a new arrow starts hidden and at rest until Play is called.
 */
using QuaviTix.Extensions;
using Imagine.Mercury.Utility;
using Uniject.Impl;
using UnityEngine;

namespace Imagine.Mercury
{
    public class TutorialArrow2D  : ITutorialArrow
    {
        IColors _colors;
        
        private GameObject _arrowGameObject;
        private UIWidget _arrowWidget;
        private TweenColor _arrowBackgroundTweenColor;
        private TweenPosition _arrowPositionTween;
        private Vector2 _positionOffset;
        private float _zRotation;
        
        public TutorialArrow2D(GameObject arrowGameObject, UIWidget arrowWidget, TweenColor arrowBackgroundTweenColor,
            TweenPosition arrowPositionTween, Vector2 tweenOffset, IColors colors)
        {
            _arrowGameObject = arrowGameObject;
            _arrowWidget = arrowWidget;
            _arrowBackgroundTweenColor = arrowBackgroundTweenColor;
            _arrowPositionTween = arrowPositionTween;
            _colors = colors;
            
            // The destination is the widget's current local position shifted by the offset, with z
            // 0: at (100, 50) with offset (0, 20) the arrow moves to (100, 70).
            _arrowPositionTween.to = new Vector3(_arrowWidget.transform.localPosition.x + tweenOffset.x, _arrowWidget.transform.localPosition.y + tweenOffset.y);
            _arrowBackgroundTweenColor.from = _colors.TutorialArrowBGNormalColor.ToUnityColor();
            _arrowBackgroundTweenColor.to = _colors.TutorialArrowBGHighlightColor.ToUnityColor();
            _arrowPositionTween.SetStartToCurrentValue();

            Stop();
        }

        public void Stop()
        {
            // PlayForward first sets each tween's direction to forward, so the value or reset that
            // follows lands on the from end before the tween is disabled.
            _arrowBackgroundTweenColor.PlayForward();
            _arrowBackgroundTweenColor.value = _arrowBackgroundTweenColor.from;
            _arrowBackgroundTweenColor.enabled = false;
            
            _arrowPositionTween.PlayForward();
            _arrowPositionTween.ResetToBeginning();
            _arrowPositionTween.enabled = false;

            _arrowWidget.alpha = 0.0f;
        }

        public void Play()
        {
            _arrowWidget.alpha = 1.0f;
            _arrowPositionTween.enabled = true;
            _arrowPositionTween.PlayForward();
            
            _arrowBackgroundTweenColor.enabled = true;
            _arrowBackgroundTweenColor.PlayForward();
        }

        public void Destroy()
        {
            UnityEngine.Object.Destroy(_arrowGameObject);
        }
    }
}
