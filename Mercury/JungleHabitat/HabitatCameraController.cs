/*
 * Moves the habitat camera between three fixed poses: the default view, a top-down view for
 * placing items, and a close view for monkey customization. Event bus notifications pick the pose,
 * and the camera also shakes before a volcano eruption. Handlers only set flags and a target pose;
 * Update applies them each frame. It shakes while a shake is requested and nothing blocks it,
 * otherwise it eases toward the target until it snaps into place. Handlers are subscribed in the
 * constructor and removed in OnDestroy; Dispose does nothing.
 */
using System;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using UnityEngine;

namespace Imagine.Mercury.JungleHabitat
{
    public class HabitatCameraController : IDisposable, IMonoBehaviourHookReceiver, IPauseable
    {
        /// <summary>
        /// This is the peak shake offset in world units. Update also reuses it as the ordinary
        /// per-frame lerp factor.
        /// </summary>
        private const float MAX_SHAKE_MAGNITUDE = 0.08f;

        readonly Vector3 _itemPlacingPosition = new Vector3(-0.183f, 16.881f, 1.7f);
        readonly Quaternion _itemPlacingRotation = Quaternion.Euler(69.305f, 180, 0);
        readonly Vector3 _monkeyCustomizePosition = new Vector3(-3.1f, 1, -2.4f);
        readonly Quaternion _monkeyCustomizeRotation = Quaternion.Euler(17.5f, -161,0);
        readonly Vector3 _defaultPosition = new Vector3(0, 6.5f, 9.2f);
        readonly Quaternion _defaultRotation = Quaternion.Euler(20, -180, 0);

        /// <summary>
        /// Set when a shake starts and cleared on arrival, so the return after a shake uses the
        /// fast 0.95 factor.
        /// </summary>
        bool _allShookUp;
        bool _paused;
        /// <summary>
        /// Starts true because the constructor jumps straight to the default pose.
        /// </summary>
        bool _atTarget = true;
        float _cameraShakeTimer;
        float _shakeTime;
        float _shakeMagnitude;
        Vector3 _cameraTargetPosition;
        Quaternion _cameraTargetRotation;
        bool _shakeCameraRequested;
        bool _isItemBeingPlaced;
        bool _customizingMonkey;

        readonly IEventBus _eventBus;
        readonly IRandomFactory _randomFactory;
        readonly Transform _transform;
        readonly ILogger _logger;

        public HabitatCameraController(IEventBus eventBus, IRandomFactory randomFactory, Transform transform, ILogger logger)
        {
            _eventBus = eventBus;
            _randomFactory = randomFactory;
            _transform = transform;
            _logger = logger;

            _cameraTargetPosition = DefaultPosition;
            _cameraTargetRotation = DefaultRotation;
            // Snapping here instead of easing means the default view is shown from the first
            // frame.
            JumpToTarget();

            _eventBus.OnVolcanoAboutToErupt += VolcanoAboutToErupt;
            _eventBus.OnItemBeingPlaced += ItemBeingPlaced;
            _eventBus.OnAllItemsPlaced += AllItemsPlaced;
            _eventBus.OnMonkeyCustomizationStarted += MonkeyCustomizationStarted;
            _eventBus.OnMonkeyCustomizationEnded += MonkeyCustomizationEnded;
        }

        public float MaxShakeMagnitude { get { return MAX_SHAKE_MAGNITUDE; } }
        public Vector3 CameraTargetPosition { get { return _cameraTargetPosition; } }
        public Quaternion CameraTargetRotation { get { return _cameraTargetRotation; } }
        public Vector3 ItemPlacingPosition { get { return _itemPlacingPosition; } }
        public Quaternion ItemPlacingRotation { get { return _itemPlacingRotation; } }
        public Vector3 MonkeyCustomizePosition { get { return _monkeyCustomizePosition; } }
        public Quaternion MonkeyCustomizeRotation { get { return _monkeyCustomizeRotation; } }
        public Vector3 DefaultPosition { get { return _defaultPosition; } }
        public Quaternion DefaultRotation { get { return _defaultRotation; } }
        public bool AtTarget { get { return _atTarget; } }
        /// <summary>
        /// These conditions only suspend a shake. The request and its timer are kept, so shaking
        /// continues once they clear, unless ItemBeingPlaced has cancelled it.
        /// </summary>
        public bool ShouldShake { get { return _shakeCameraRequested && !_isItemBeingPlaced && !_paused && !_customizingMonkey; } }
        public bool IsItemBeingPlaced { get { return _isItemBeingPlaced; } }
        public bool CustomizingMonkey { get { return _customizingMonkey; } }

        public void OnDestroy()
        {
            _eventBus.OnVolcanoAboutToErupt -= VolcanoAboutToErupt;
            _eventBus.OnItemBeingPlaced -= ItemBeingPlaced;
            _eventBus.OnAllItemsPlaced -= AllItemsPlaced;
            _eventBus.OnMonkeyCustomizationStarted -= MonkeyCustomizationStarted;
            _eventBus.OnMonkeyCustomizationEnded -= MonkeyCustomizationEnded;
        }

        public void Update()
        {
            if (ShouldShake)
            {
                DoCameraShake();
            }
            else if (!AtTarget)
            {
                // Lerp factors are fractions of the remaining gap per frame, not per second. At
                // 0.08, a 10 unit gap becomes 9.2 after one frame; at 0.95, it becomes 0.5.
                LerpToTarget(_allShookUp ? 0.95f : MAX_SHAKE_MAGNITUDE);
            }
        }

        private void VolcanoAboutToErupt(object sender, VolcanoAboutToEruptArgs e)
        {
            if (!_paused)
            {
                // The shake lasts twice the countdown, so 3 seconds until eruption gives a 6
                // second shake.
                ShakeCamera(e.TimeUntilEruption * 2);
                _logger.Debug("starting camera shake");
            }
        }

        void AllItemsPlaced(object sender, EventArgs e)
        {
            // Returns to the default view without checking pause, unlike ItemBeingPlaced.
            _atTarget = false;
            _isItemBeingPlaced = false;
            _cameraTargetPosition = DefaultPosition;
            _cameraTargetRotation = DefaultRotation;
        }


        void ItemBeingPlaced(object sender, PlaceableItemArgs e)
        {
            if (!_paused)
            {
                _atTarget = false;
                // Starting placement cancels any shake outright and leaves customization mode.
                _shakeCameraRequested = false;
                _isItemBeingPlaced = true;
                _customizingMonkey = false;
                _cameraTargetPosition = ItemPlacingPosition;
                _cameraTargetRotation = ItemPlacingRotation;
            }
        }

        void MonkeyCustomizationStarted(object sender, EventArgs e)
        {
            _atTarget = false;
            // A running shake is not cancelled here; ShouldShake simply reads false while
            // customizing.
            _customizingMonkey = true;
            _isItemBeingPlaced = false;
            _cameraTargetPosition = MonkeyCustomizePosition;
            _cameraTargetRotation = MonkeyCustomizeRotation;
        }

        void MonkeyCustomizationEnded(object sender, EventArgs e)
        {
            _customizingMonkey = false;
            _atTarget = false;
            _cameraTargetPosition = DefaultPosition;
            _cameraTargetRotation = DefaultRotation;
            // Rotation snaps to the default immediately, while position still eases back in
            // Update.
            _transform.rotation = DefaultRotation;


        }

        void ShakeCamera(float shakeTime = 0.5f)
        {
            // No shake starts during item placement, and the eruption warning is dropped rather
            // than deferred.
            if (IsItemBeingPlaced) { return; }

            _shakeCameraRequested = true;
            _atTarget = false;
            _shakeTime = shakeTime;
            _cameraShakeTimer = 0;
            // The shake is centred on the camera's current position, and only position is
            // retargeted. Afterwards the camera eases back to this spot, keeping its existing
            // rotation target.
            _cameraTargetPosition = _transform.position;
            _allShookUp = true;
        }

        void DoCameraShake()
        {
            _cameraShakeTimer += Time.deltaTime;

            // Once the duration has passed, the request is cleared, but this frame still applies
            // an offset. The next Update eases back to the target.
            if (_cameraShakeTimer > _shakeTime)
            {
                _shakeCameraRequested = false;
            }

            var x = (float)(_randomFactory.NextDouble() * 2 - 1);
            var y = (float)(_randomFactory.NextDouble() * 2 - 1);
            var shakeVector = new Vector3(x, y, 0);
            // This gives a unit direction in the world XY plane with z at zero, and its length
            // then comes only from the envelope.
            shakeVector = shakeVector.normalized;

            CalculateShakeMagnitude();
            shakeVector *= _shakeMagnitude;

            // The offset is added to the fixed target, not to the last shaken position, so offsets
            // never accumulate.
            _transform.position = CameraTargetPosition + shakeVector;
        }


        void LerpToTarget(float speed)
        {
            _transform.position = Vector3.Lerp(_transform.position, CameraTargetPosition, speed);
            _transform.localRotation = Quaternion.Lerp(_transform.rotation, CameraTargetRotation, speed);

            // Both the position gap and the Euler angle gap must be under 0.01 before snapping;
            // otherwise easing continues next frame.
            if ((_transform.position - CameraTargetPosition).magnitude < 0.01f)
            {
                if ((_transform.localRotation.eulerAngles - CameraTargetRotation.eulerAngles).magnitude < 0.01f)
                {
                    // Snapping closes the residual gap that a fractional lerp alone never fully
                    // closes.
                    _transform.position = CameraTargetPosition;
                    _transform.localRotation = CameraTargetRotation;
                    _atTarget = true;
                    _allShookUp = false;
                }
            }
        }

        void JumpToTarget()
        {
            _transform.position = CameraTargetPosition;
            _transform.rotation = CameraTargetRotation;
        }

        void CalculateShakeMagnitude()
        {
            var halfShakeTime = _shakeTime / 2;

            float shakeMagnitude;
            // The envelope is triangular: 0 at the start, 1 at the midpoint and 0 at the end. For
            // a 6 s shake, 1.5 s gives 0.5, and 4.5 s gives 1 - 1.5/3 = 0.5. Both scale to 0.04.
            if (_cameraShakeTimer < halfShakeTime)
            {
                shakeMagnitude = _cameraShakeTimer / halfShakeTime;
            }
            else
            {
                // On the final frame the timer can pass the duration, which makes this slightly
                // negative. That only flips the direction of the offset.
                shakeMagnitude = 1 - ((_cameraShakeTimer - halfShakeTime) / halfShakeTime);
            }

            _shakeMagnitude =  shakeMagnitude * MAX_SHAKE_MAGNITUDE;
        }

        public void Pause()
        {
            // While paused, Update skips shaking and eases toward the target, and the volcano and
            // placement handlers ignore their events.
            _paused = true;
        }

        public void Unpause()
        {
            _paused = false;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// These hook callbacks are required by the receiver interface, and the camera uses none of
        /// them.
        /// </summary>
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
