/*
 * Runs a banana catapult with a limited stock. Update, OnPress and OnRelease are called from
 * outside and drive a state machine through Pressed, Dragging and Firing, or through a looping
 * Tutorial sweep. A press that moves more than a pixel becomes a drag, which loads a banana and
 * tilts the arm; a quick release without a drag fires at about middle force instead. Firing swings
 * the arm under constant acceleration and, once the arm leaves its range, hands the banana to
 * physics and spends one. Event-bus messages refill the stock in bunches and toggle the colliders
 * during item placement, and each count change is saved to student data.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Mercury.Utility;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury.JungleHabitat
{
    public class Bananapult : IDisposable, IMonoBehaviourHookReceiver, IPauseable
    {
        #region Constants
        /// <summary>
        /// Arm pitch limits, in degrees on the joint's local X. -72 is the angle DoFire snaps to on
        /// launch, and DoDrag and DoFire only write angles strictly between the two limits.
        /// </summary>
        const float MIN_ARM_ROTATION = -72;
        const float MAX_ARM_ROTATION = 28;
        /// <summary>
        /// DRAG_MAX is the number of pixels of vertical drag that is mapped onto the full arm and
        /// force ranges. DRAG_THRESHOLD is how far, in pixels, a press must move before it counts
        /// as a drag.
        /// </summary>
        const float DRAG_MAX = 100;
        const float DRAG_THRESHOLD = 1;
        /// <summary>
        /// LaunchBanana clamps the final force magnitude to this range, whatever _bananaForce
        /// holds.
        /// </summary>
        const float MIN_FORCE = 10;
        const float MAX_FORCE = 50;
        /// <summary>
        /// A release that comes within this many seconds of the press, with no drag, fires as a
        /// click.
        /// </summary>
        const float CLICK_TIME_THRESHOLD = 0.3f;
        /// <summary>
        /// This is the stock cap. _bananaObjects must also hold at least this many entries, because
        /// UpdateVisibleBananas indexes 0 to 11. Each refill adds BANANA_BUNCH_AMOUNT, up to the
        /// cap.
        /// </summary>
        const int MAX_BANANA_COUNT = 12;
        const int BANANA_BUNCH_AMOUNT = 4;
        #endregion

        #region Private Variables
        Transform _bananaSpawnLocator;
        /// <summary>
        /// The banana waiting on the arm. LoadBanana sets it, and LaunchBanana still uses it after
        /// OnRelease has cleared _bananaInstantiated.
        /// </summary>
        GameObject _currentBananaGameObject;
        Rigidbody _bananaRigidBody;
        Collider _armCollider;
        Collider _baseCollider;
        /// <summary>
        /// True from LoadBanana until the next OnRelease, so each new drag or click loads a fresh
        /// banana once.
        /// </summary>
        bool _bananaInstantiated;

        /// <summary>
        /// Current stock, kept between 0 and 12 by refills and launches; SetBananaCount can write
        /// any value.
        /// </summary>
        int _bananaCount;

        /// <summary>
        /// Gates OnPress. Update clears it and disables both colliders as soon as the stock reaches
        /// zero.
        /// </summary>
        bool _bananasLoaded;

        BananapultTrigger _trigger;

        /// <summary>
        /// Degrees per second squared, subtracted from _currentVelocity on each firing frame, so
        /// the arm speeds up as it swings toward negative angles.
        /// </summary>
        float _armAcceleration = 5000;
        float _dragDistance;
        Vector3 _initialMousePosition;
        /// <summary>
        /// Seconds since the press, counted only while _timingClick is set and the catapult is not
        /// paused. OnRelease compares it with CLICK_TIME_THRESHOLD.
        /// </summary>
        float _clickTimer;
        bool _timingClick;

        Transform _armJoint;
        /// <summary>
        /// Signed arm speed in degrees per second during firing. OnRelease resets it to zero, so
        /// each swing starts from rest.
        /// </summary>
        float _currentVelocity;

        float _bananaForce;
        float _newRotation;
        int _bananasLaunched;

        /// <summary>
        /// Seconds into the current tutorial sweep, used as the Lerp factor.
        /// </summary>
        float _timer;

        bool _paused;

        List<GameObject> _bananaObjects;
        #endregion

        #region Interfaces
        IEventBus _eventBus;
        IAnalytics _analytics;
        IAssetLoader _assetLoader;
        ILaunchableBananaFactory _launchableBananaFactory;
        GameObject _gameObject;

        ITutorialArrow _bananapultTutorialArrow;
        IStudentData _studentData;
        ITutorialStateData _tutorialStateData;
        AudioSource _audioSource;

        ITime _time;
        #endregion

        #region Public Variables
        /// <summary>
        /// Update dispatches on this value. None does nothing, Pressed and Dragging follow the
        /// pointer, Firing animates the launch, and Tutorial loops the arm sweep until the tutorial
        /// is finished.
        /// </summary>
        public enum BananapultState
        {
            Pressed,
            Dragging,
            Firing,
            Tutorial,
            None
        }

        /// <summary>
        /// Records how the last shot was started. OnRelease sets it, and LaunchBanana turns it into
        /// the analytics label.
        /// </summary>
        public enum BananapultTrigger
        {
            None,
            DragAndRelease,
            Click
        }
        #endregion

        #region Public Properties

        // accessors for state
        BananapultState _currentState = BananapultState.None;
        /// <summary>
        /// The setter changes state without the checks that OnPress and OnRelease make.
        /// </summary>
        public BananapultState CurrentState
        {
            get { return _currentState; }
            set { _currentState = value; }
        }

        public BananapultTrigger Trigger
        {
            get { return _trigger; }
        }

        public bool BananaInstantiated
        {
            get { return _bananaInstantiated; }
        }

        public bool Paused
        {
            get { return _paused; }
        }

        public bool TimingClick
        {
            get { return _timingClick; }
        }

        public bool BananasAreLoaded
        {
            get { return _bananasLoaded; }
        }

        public int MaxBananaCount
        {
            get { return MAX_BANANA_COUNT; }
        }

        public int BananaBunchAmount
        {
            get { return BANANA_BUNCH_AMOUNT; }
        }

        public int BananaCount
        {
            get { return _bananaCount; }
        }

        public float ClickTimer
        {
            get { return _clickTimer; }
        }

        public float CurrentVelocity
        {
            get { return _currentVelocity; }
        }

        public float MinArmRotation
        {
            get { return MIN_ARM_ROTATION; }
        }

        public float MaxArmRotation
        {
            get { return MAX_ARM_ROTATION; }
        }

        public float DragMax
        {
            get { return DRAG_MAX; }
        }

        public float DragDistance
        {
            get { return _dragDistance; }
        }

        public float BananaForce
        {
            get { return _bananaForce; }
        }

        public float MaxForce
        {
            get { return MAX_FORCE; }
        }

        public float MinForce
        {
            get { return MIN_FORCE; }
        }

        public Vector3 InitialMousePosition
        {
            get { return _initialMousePosition; }
        }

        #endregion


        #region Constructor and Dispose
        /// <summary>
        /// Stores the dependencies, switches the audio source to linear rolloff, and subscribes
        /// three event-bus handlers that Dispose removes. It then hides every banana model, since
        /// the stock starts at zero.
        /// </summary>
        public Bananapult(IEventBus eventBus, IAnalytics analytics, IAssetLoader assetLoader, ILaunchableBananaFactory launchableBananaFactory, GameObject gameObject,
                          Transform armJoint, Transform bananaSpawnLocator, Collider armCollider, Collider baseCollider,
                          List<GameObject> bananaObjects, ITutorialArrow bananapultTutorialArrow,
                          IStudentData studentData,  ITutorialStateData tutorialStateData, AudioSource audioSource, ITime time, ILogger logger)
        {
            _eventBus = eventBus;
            _analytics = analytics;
            _assetLoader = assetLoader;
            _launchableBananaFactory = launchableBananaFactory;
            _gameObject = gameObject;
            _armJoint = armJoint;
            _bananaSpawnLocator = bananaSpawnLocator;
            _armCollider = armCollider;
            _baseCollider = baseCollider;
            _bananaObjects = bananaObjects;
            _bananapultTutorialArrow = bananapultTutorialArrow;
            _studentData = studentData;
            _tutorialStateData = tutorialStateData;
            _audioSource = audioSource;
            _audioSource.rolloffMode = AudioRolloffMode.Linear;
            _time = time;

            _eventBus.OnBananasLoaded += BananasLoaded;
            _eventBus.OnItemBeingPlaced += ItemBeingPlaced;
            _eventBus.OnAllItemsPlaced += AllItemsPlaced;

            UpdateVisibleBananas();
        }

        public void Dispose()
        {
            _eventBus.OnBananasLoaded -= BananasLoaded;
            _eventBus.OnItemBeingPlaced -= ItemBeingPlaced;
            _eventBus.OnAllItemsPlaced -= AllItemsPlaced;
            UnityEngine.Object.Destroy(_gameObject);
        }
        #endregion

        #region Update

        public void Update()
        {
            // When the last banana has been spent, this drops the loaded flag and turns both
            // colliders off. The check below then returns at once, so no state runs and the click
            // timer stops until a refill.
            if (_bananaCount < 1 && _bananasLoaded)
            {
                _bananasLoaded = false;

                _armCollider.enabled = false;
                 _baseCollider.enabled = false;
            }
            
            if (_bananaCount < 1 && !_bananasLoaded)
            {
                return;
            }

            // Time spent paused is not counted toward the click threshold.
            if (_timingClick && !_paused)
            {
                _clickTimer += _time.DeltaTime;
            }

            switch (_currentState)
            {
                case BananapultState.Pressed:
                    DragCheck();
                    break;
                case BananapultState.Dragging:
                    DoDrag();
                    break;
                case BananapultState.Firing:
                    DoFire();
                    break;
                case BananapultState.Tutorial:
                    DoTutorial();
                    break;
            }
        }
        #endregion

        #region Pressed 
        /// <summary>
        /// Uses the full 2D pointer distance, so a move of more than one pixel in any direction
        /// starts a drag.
        /// </summary>
        void DragCheck()
        {
            _dragDistance = (Input.mousePosition - _initialMousePosition).magnitude;
            if (_dragDistance > DRAG_THRESHOLD)
                _currentState = BananapultState.Dragging;
        }
        #endregion

        #region Dragging 
        void DoDrag()
        {
            // The banana is created only on the first dragging frame, together with the pull
            // sound.
            if (!_bananaInstantiated)
            {
                LoadBanana();
                _audioSource.PlayOneShot(_assetLoader.BananapultPull);
            }

            // The first real drag ends the tutorial for good: the arrow stops and the finished
            // flag is saved, so BananasLoaded will not start the tutorial sweep again.
            if (!_tutorialStateData.BananapultTutorialFiringFinished)
            {
                _bananapultTutorialArrow.Stop();
                _tutorialStateData.BananapultTutorialFiringFinished = true;
                _tutorialStateData.SaveChanges();
            }

            // Only downward movement counts. Pulling the pointer 40 pixels down gives 40, and
            // moving it up gives a negative value.
            _dragDistance = _initialMousePosition.y - Input.mousePosition.y;
            _newRotation = RatioMapping.Map(_dragDistance, 0, DRAG_MAX, MIN_ARM_ROTATION, MAX_ARM_ROTATION);

            // Angles outside the open range are not written. When the drag goes past either end,
            // the arm stays at its last in-range angle.
            if (_newRotation > MIN_ARM_ROTATION && _newRotation < MAX_ARM_ROTATION)
            {
                _armJoint.localEulerAngles = new Vector3(_newRotation, _armJoint.localEulerAngles.y, _armJoint.localEulerAngles.z);
            }
        }
        #endregion

        #region Firing
        void DoFire()
        {
            // Velocity grows more negative each frame. At 50 frames per second the first step is
            // -5000 × 0.02 = -100 degrees per second, which moves the arm by -2 degrees.
            _currentVelocity -= _armAcceleration * _time.DeltaTime;

            float currentX = _armJoint.localEulerAngles.x;
            // localEulerAngles reports values from 0 to 360, so the lower half is shifted back to
            // negatives to match the constants. For example, -72 reads as 288, and 300 becomes
            // -60.
            if (currentX > 288)
                currentX -= 360;

            _newRotation = currentX + _currentVelocity * _time.DeltaTime;

            // Once the next step would leave the range, the arm snaps to MIN_ARM_ROTATION and the
            // banana is launched. The swing then ends in None.
            if (_newRotation > MIN_ARM_ROTATION && _newRotation < MAX_ARM_ROTATION)
            {
                _armJoint.localEulerAngles = new Vector3(_newRotation, _armJoint.localEulerAngles.y, _armJoint.localEulerAngles.z);
            }
            else
            {
                _armJoint.localEulerAngles = new Vector3(MIN_ARM_ROTATION, _armJoint.localEulerAngles.y, _armJoint.localEulerAngles.z);
                LaunchBanana();
                _audioSource.PlayOneShot(_assetLoader.BananapultLaunch);
                _currentState = BananapultState.None;
            }
        }

        #endregion

        #region Tutorial

        /// <summary>
        /// Sweeps the arm from MIN_ARM_ROTATION to MAX_ARM_ROTATION over one second, since Lerp
        /// clamps _timer to 0..1, and then starts over.
        /// </summary>
        void DoTutorial()
        {
            _timer += _time.DeltaTime;

            Vector3 deltaStep = Vector3.Lerp(new Vector3(MIN_ARM_ROTATION, _armJoint.localEulerAngles.y, _armJoint.localEulerAngles.z),
                                             new Vector3(MAX_ARM_ROTATION, _armJoint.localEulerAngles.y, _armJoint.localEulerAngles.z), _timer * 1f);


            float currentX = _armJoint.localEulerAngles.x;
            // Angles above 32.01 belong to the negative half. The small margin over
            // MAX_ARM_ROTATION keeps 28 itself positive.
            if (currentX > 32.01f)
                currentX -= 360;

            // At the top of the sweep the timer restarts. The line after this block still writes
            // this frame's deltaStep, so the arm goes back to the bottom on the next frame.
            if (currentX >= MAX_ARM_ROTATION - 0.1f)
            {
                _timer = 0;

                _armJoint.localEulerAngles = new Vector3(MIN_ARM_ROTATION, _armJoint.localEulerAngles.y, _armJoint.localEulerAngles.z);
            }
            _armJoint.localEulerAngles = deltaStep;
        }
        #endregion

        #region MonoBehaviour Hooks

        /// <summary>
        /// A press is accepted only from None or Tutorial, so pressing during the tutorial sweep
        /// takes over the arm. It records the pointer position and starts the click timer.
        /// </summary>
        public void OnPress()
        {
            if (!_paused && _bananasLoaded)
            {
                if (_currentState != BananapultState.Pressed && _currentState != BananapultState.Dragging && _currentState != BananapultState.Firing)
                {
                    _currentState = BananapultState.Pressed;
                    _initialMousePosition = Input.mousePosition;
                    _clickTimer = 0;
                    _timingClick = true;
                }
            }
        }

        /// <summary>
        /// A release during Firing is ignored, so the swing finishes.
        /// </summary>
        public void OnRelease()
        {
            if(_currentState == BananapultState.Firing)
            {
                return;
            }
            
            // A drag fires with a force mapped from how far the pointer was pulled. The absolute
            // value means a drag that ended above its start still gets a positive force.
            if (_currentState == BananapultState.Dragging)
            {
                _currentState = BananapultState.Firing;
                _trigger = BananapultTrigger.DragAndRelease;

                _bananaForce = RatioMapping.Map(Mathf.Abs(_dragDistance), 0, DRAG_MAX, MIN_FORCE, MAX_FORCE);
            }
            else if (_timingClick && _clickTimer <= CLICK_TIME_THRESHOLD)
            {
                // A quick release without a drag loads a banana if needed and sets the arm to
                // Map's value for 0.5 between the rotation limits. It then fires with Map's value
                // for 0.5 plus or minus up to 0.1 between the force limits.
                _timingClick = false;
                _clickTimer = 0;
                if (!_bananaInstantiated)
                {
                    LoadBanana();
                }
                _armJoint.localEulerAngles = new Vector3(RatioMapping.Map(.5f, MIN_ARM_ROTATION, MAX_ARM_ROTATION), _armJoint.localEulerAngles.y, _armJoint.localEulerAngles.z);

                float rand = UnityEngine.Random.Range(-0.1f, 0.1f);
                _bananaForce = RatioMapping.Map(.5f + rand, MIN_FORCE, MAX_FORCE);
                _trigger = BananapultTrigger.Click;
                _currentState = BananapultState.Firing;
            }
            else
            {
                // A slow release without a drag cancels the shot.
                _currentState = BananapultState.None;
            }

            // Every release that reaches this point clears the flag, so the next drag loads a new
            // banana. The current banana stays referenced for LaunchBanana.
            _bananaInstantiated = false;
            _currentVelocity = 0;
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Unpause()
        {
            _paused = false;
        }

        public void OnClick() { }

        public void OnMouseDrag() { }
        public void OnTriggerEnter(Collider other) { }
        public void OnTriggerExit(Collider other) { }
        public void OnTriggerStay(Collider other) { }
        public void OnCollisionEnter(Collision collision) { }
        public void OnCollisionExit(Collision collision) { }
        public void OnCollisionStay(Collision collision) { }
        public void OnDrawGizmosSelected() { }

        #endregion

        #region Banana Logic
        /// <summary>
        /// Starts the tutorial sweep while the tutorial is unfinished, even when the stock is
        /// already full.
        /// </summary>
        void BananasLoaded(object sender, EventArgs e)
        {
            if (!_tutorialStateData.BananapultTutorialFiringFinished)
            {
                _timer = 0;
                _currentState = BananapultState.Tutorial;
            }

            // A full stock changes nothing else and leaves the colliders as they are.
            if (_bananaCount == MAX_BANANA_COUNT)
                return;

            _armCollider.enabled = true;
            _baseCollider.enabled = true;

            _bananasLoaded = true;
            // Adds one bunch, capped at the maximum. For example, 10 + 4 = 14 is clamped to 12,
            // while 5 + 4 gives 9.
            if (_bananaCount + BANANA_BUNCH_AMOUNT >= MAX_BANANA_COUNT)
            {
                _bananaCount = MAX_BANANA_COUNT;
            }
            else
            {
                _bananaCount += BANANA_BUNCH_AMOUNT;
            }

            _studentData.BananasLoaded = (_bananaCount);
            _studentData.SaveChanges();

            UpdateVisibleBananas();
        }

        /// <summary>
        /// Shows the first _bananaCount models and hides the rest. A count of 0 hides all of them,
        /// and a count above 12 shows all 12.
        /// </summary>
        void UpdateVisibleBananas()
        {
            for (int i = 0; i < MAX_BANANA_COUNT; i++)
            {
                if (i < _bananaCount)
                {
                    _bananaObjects[i].GetComponent<Renderer>().enabled = true;
                }
                else
                {
                    _bananaObjects[i].GetComponent<Renderer>().enabled = false;
                }
            }
        }

        /// <summary>
        /// Sets the stock directly, without clamping and without changing the colliders. A count
        /// below 1 also clears the loaded flag.
        /// </summary>
        public void SetBananaCount(int count)
        {
            if (count < 1)
            {
                _bananasLoaded = false;
            }
            else
            {
                _bananasLoaded = true;
            }

            _bananaCount = count;

            UpdateVisibleBananas();
        }

        /// <summary>
        /// Both colliders are off while an item is being placed. AllItemsPlaced turns them back on
        /// whatever the stock.
        /// </summary>
        void ItemBeingPlaced(object sender, PlaceableItemArgs e)
        {
            _armCollider.enabled = false;
            _baseCollider.enabled = false;
        }

        void AllItemsPlaced(object sender, EventArgs e)
        {
            _armCollider.enabled = true;
            _baseCollider.enabled = true;
        }
        #endregion

        #region Protected/Public Methods
        /// <summary>
        /// Creates a banana at the spawn locator, rolled 90 degrees on Z, and makes it kinematic
        /// without gravity so it rides with the arm until launch. It does nothing when the stock is
        /// empty.
        /// </summary>
        public void LoadBanana()
        {
            if (_bananaCount <= 0)
            {
                return;
            }

            _currentBananaGameObject = _launchableBananaFactory.Create();
            _currentBananaGameObject.transform.parent = _bananaSpawnLocator;
            _currentBananaGameObject.transform.localPosition = Vector3.zero;
            _currentBananaGameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);

            _bananaRigidBody = _currentBananaGameObject.GetComponent<Rigidbody>();

            _bananaRigidBody.useGravity = false;
            _bananaRigidBody.isKinematic = true;
            _bananaInstantiated = true;
        }

        public void LaunchBanana()
        {
            
            // Unparenting lets the banana fly free of the arm before its rigidbody is handed to
            // physics.
            if (_currentBananaGameObject != null)
            {
                _currentBananaGameObject.transform.parent = null;
            }
            
            _bananaRigidBody.isKinematic = false;
            _bananaRigidBody.useGravity = true;

            // Tilts the locator on Z by a random whole number of degrees from -5 to 4, since the
            // int overload of Range excludes its upper bound. This jitters the launch direction,
            // and the locator's rotation is then restored.
            Vector3 rot = _bananaSpawnLocator.localEulerAngles;
            int randRot = UnityEngine.Random.Range(-5, 5);
            _bananaSpawnLocator.localEulerAngles = new Vector3(_bananaSpawnLocator.localEulerAngles.x, _bananaSpawnLocator.localEulerAngles.y, _bananaSpawnLocator.localEulerAngles.z + randRot);
            Vector3 force = _bananaSpawnLocator.up * _bananaForce;
            _bananaSpawnLocator.localEulerAngles = rot;

            // up is a unit vector, so the magnitude equals _bananaForce. This clamp keeps it
            // between MIN_FORCE and MAX_FORCE.
            if (force.magnitude < MIN_FORCE)
            {
                force = force.normalized * MIN_FORCE;
            }

            else if (force.magnitude > MAX_FORCE)
            {
                force = force.normalized * MAX_FORCE;
            }

            _bananaRigidBody.AddForce(force);

            // Listeners receive the launched banana after its force has been applied.
            _eventBus.OnBananaFired.RaiseEvent(null, new BananaFiredEventArgs(_currentBananaGameObject));

            _dragDistance = 0;

            // The analytics label depends on the trigger and stays null if no trigger was
            // recorded.
            string val = null;

            if (_trigger == BananapultTrigger.Click)
                val = "FiredWithClick";
            else if (_trigger == BananapultTrigger.DragAndRelease)
                val = "FiredWithDrag";

            _analytics.Event(MuseumRewardsAnalyticsEventCategory.Bananapult.ToString(), MuseumRewardsAnalyticsEventAction.BananaLaunched.ToString(), val);

            _bananasLaunched++;

            // Each launch spends one banana. Update notices a zero stock on its next call and
            // disables the colliders.
            _bananaCount--;

            _studentData.BananasLoaded = (_bananaCount);
            _studentData.SaveChanges();

            UpdateVisibleBananas();
        }
        #endregion
    }
}
