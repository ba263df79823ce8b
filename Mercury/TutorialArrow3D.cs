/*
 * Places a tutorial arrow over the 2D interface so it points at an object in the 3D scene, and
 * runs the same bob and color-pulse tweens as the 2D arrow. Each Update call projects the target
 * through the camera to screen pixels, rescales those onto an 800 by 600 frame, re-expresses the
 * point relative to the frame's center and adds the fixed offset. Of the hook callbacks only
 * Update does any work, so the follow position refreshes only while something keeps forwarding
 * Update.
 */
using System;
using Imagine.Mercury.Utility;
using Uniject.Impl;
using UnityEngine;

namespace Imagine.Mercury
{
    public class TutorialArrow3D : IDisposable, IMonoBehaviourHookReceiver, ITutorialArrow
    {
        IColors _colors;

        private Camera _camera;
        
        private GameObject _sceneObject;
        private GameObject _arrowGameObject;
        private UIWidget _arrowWidget;
        private GameObject _arrowGO;
        private TweenColor _arrowBackgroundTweenColor;
        private TweenPosition _arrowPositionTween;
        private Vector2 _positionOffset;
        private Vector2 _tweenOffset;
        private float _zRotation;
        
        public TutorialArrow3D(GameObject sceneObject, GameObject arrowGameObject, GameObject arrowGo, UIWidget arrowWidget, TweenColor arrowBackgroundTweenColor, TweenPosition arrowPositionTween, Vector2 positionOffset,
            Vector2 tweenOffset, float zRotation, IColors colors, Camera camera)
        {
            _sceneObject = sceneObject;
            _arrowGameObject = arrowGameObject;
            _arrowWidget = arrowWidget;
            _arrowGO = arrowGo;
            _arrowBackgroundTweenColor = arrowBackgroundTweenColor;
            _arrowPositionTween = arrowPositionTween;
            _positionOffset = positionOffset;
            _tweenOffset = tweenOffset;
            _zRotation = zRotation;
            _colors = colors;
            _camera = camera;
            
            // initialize tween start and destination
            _arrowPositionTween.from = _arrowWidget.transform.localPosition;
            // The bob runs from the widget's starting local position to that position plus
            // _tweenOffset, on the widget's own transform.
            _arrowPositionTween.to = new Vector3(_arrowWidget.transform.localPosition.x + _tweenOffset.x, _arrowWidget.transform.localPosition.y + _tweenOffset.y, 0.0f);

            // initialize arrow color
            _arrowBackgroundTweenColor.from = this._colors.TutorialArrowBGNormalColor.ToUnityColor();
            _arrowBackgroundTweenColor.to = this._colors.TutorialArrowBGHighlightColor.ToUnityColor();

            // set rotation
            _arrowWidget.gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, _zRotation);

            // set initial tween
            _arrowPositionTween.SetStartToCurrentValue();

            // Starts the arrow hidden and at rest; Play must be called to show it.
            Stop();
        }

        public void Update()
        {
            Set3DArrowPosition();
        }

        /// <summary>
        /// Example on a 1600 by 1200 screen: a target projected to (1200, 300) maps to (600, 150)
        /// on the 800 by 600 frame, which is 200 right of and 150 below its center before
        /// _positionOffset is added.
        /// </summary>
        void Set3DArrowPosition()
        {
            // Determine approximate screen position of target obj in scene
            Vector3 screenPoint = _camera.WorldToScreenPoint(_sceneObject.transform.position);

            // Jackhammer determining approximate position of target obj in GUI
            float x = RatioMapping.Map(screenPoint.x, 0, Screen.width, 0, 800);
            // Unlike ILScreenPosition, y is mapped from 0 to 600 without flipping, which keeps the
            // bottom-left origin that the next step expects.
            float y = RatioMapping.Map(screenPoint.y, 0, Screen.height, 0, 600);

            // To account for different supported resolutions, we need to switch the frame of 
            //  reference from origin bottom left to origin center
            Vector3 guiPoint = OriginPosition.OriginLowerLeftToOriginCenter(new Vector3(x, y), 800, 600);

            // Set arrow position
            Vector3 newPos = new Vector3(guiPoint.x + _positionOffset.x, guiPoint.y + _positionOffset.y, 0.0f);
            // The depth is fixed at 0 whatever the target's distance from the camera.
            _arrowGO.transform.localPosition = newPos;
        }

        public void Stop()
        {
            // Works as in the 2D arrow: the direction is forced forward, the tween is reset to its
            // from end and disabled, and the widget is made invisible with alpha 0.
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

        /// <summary>
        /// These bodies are empty: Dispose releases nothing, and the hook callbacks other than
        /// Update ignore their input.
        /// </summary>
        public void Dispose() { }
        public void OnClick() { }
        public void OnPress() { }
        public void OnRelease() { }
        public void OnMouseDrag() { }
        public void OnTriggerEnter(Collider other) { }
        public void OnTriggerExit(Collider other) { }
        public void OnTriggerStay(Collider other) { }
        public void OnCollisionEnter(Collision collision) { }
        public void OnCollisionExit(Collision collision) { }
        public void OnCollisionStay(Collision collision) { }
        public void OnDrawGizmosSelected() { }
    }
}
