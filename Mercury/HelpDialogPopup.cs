/*
 * Shows a help popup by playing its scale and alpha tweens forward when the D key is pressed, and
 * hides it by reversing both tweens in ClosePopup. The tweens are looked up in Start.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(TweenAlpha))]
    [RequireComponent(typeof(TweenScale))]
    public class HelpDialogPopup : MonoBehaviour
    {
        private TweenScale _scaleTween;
        private TweenAlpha _alphaTween;
       
        public void Start()
        {
            _scaleTween = gameObject.GetComponent<TweenScale>();
            _alphaTween = gameObject.GetComponent<TweenAlpha>();
        }

        public void Update()
        {
            if(Input.GetKeyDown(KeyCode.D))
            {
                _scaleTween.PlayForward();
                _alphaTween.PlayForward();
            }
        }

        public void ClosePopup()
        {
            _scaleTween.PlayReverse();
            _alphaTween.PlayReverse();
        }
    }
}
