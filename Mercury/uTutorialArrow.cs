/*
 * Tutorial arrow that shows its Background and Outline images and loops a position tween on Play,
 * and hides them and stops the tween on Stop.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(TweenableRectTransformPosition))]
    public class uTutorialArrow : MonoBehaviour, ITutorialArrow
    {
        private TweenableRectTransformPosition _tween;
        private Image _background;
        private Image _outline;

        public void Start()
        {
            _tween = GetComponent<TweenableRectTransformPosition>();
            // The children must be named Background and Outline.
            _background = transform.Find("Background").GetComponent<Image>();
            _outline = transform.Find("Outline").GetComponent<Image>();
        }

        public void Stop()
        {
            // Calls made before Start has found the parts do nothing.
            if (_tween == null || _background == null || _outline == null)
            {
                return;
            }
            _background.enabled = false;
            _outline.enabled = false;
            _tween.StopTween();
        }

        public void Play()
        {
            if (_tween == null || _background == null || _outline == null)
            {
                return;
            }
            _background.enabled = true;
            _outline.enabled = true;
            _tween.StartTweenLoop();
        }

        public void Destroy()
        {
            // Only stops the tween; image visibility and the GameObject are left unchanged.
            if (_tween != null)
            {
                _tween.StopTween();
            }
        }
    }
}
