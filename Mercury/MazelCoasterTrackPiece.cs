/*
 * One coaster segment: it plays its primary and secondary animations for a ride, reports its price
 * for sellback, and passes clicks and sales on to the track manager. Start registers it with the
 * pause manager, reads the primary clip length the manager uses to time the next segment, and
 * subscribes to the track manager events that drive its outline pulse and collider. The collider
 * is turned off while riding, while paused and on a timer lock; once _timeLocked is set, nothing
 * in this class clears it, so the collider stays off from then on.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    [System.Serializable]
    [RequireComponent(typeof(Animation))]
    public class MazelCoasterTrackPiece : MonoBehaviour, IPauseable, ISellable, ITrackPiece
    {
        #region Injection

        [Inject]
        public IInstantiator Instantiator { get; set; }

        [Inject]
        public ITrackManager TrackManager { get; set; }

        [Inject]
        private IPauseableManager _pauseableManager;

        [Inject]
        private IHabitatTimers _habitatTimers;

        [Inject]
        public Interface.Framework.ILogger Logger { get; set; }

        #endregion

        #region Serialized Fields

        public Animation[] SecondaryAnimations;
        public int PriceInjection;
        public AudioClip AudioClipInjection;

        #endregion

        private Collider _collider;
        private MaterialPulser _materialPulser;
        /// <summary>
        /// Set only by TimerLock; riding, stopping and unpausing all leave the collider off while
        /// it is true.
        /// </summary>
        private bool _timeLocked;

        public AudioClip AudioClip { get { return AudioClipInjection; } set { AudioClipInjection = value; } }

        protected Animation _primaryAnimation;
        public float PrimaryAnimationLength { get; private set; }
        public int Price { get { return PriceInjection; } }

        public Transform RootTransform { get { return transform; } }
        public Transform CartJoint { get; set; }
        public Transform MazelJoint { get; set; }
        public Transform CartCameraJoint { get; set; }

        public Vector3 Position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion Rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        #region Startup and Initialization

        [PostInject]
        public void ManualInjection()
        {
            AudioClip = AudioClipInjection;
            // A collider is optional; every collider toggle below checks for null first.
            if (GetComponent<Collider>() != null) _collider = GetComponent<Collider>();
            _materialPulser = GetComponent<MaterialPulser>();
            _primaryAnimation = GetComponent<Animation>();
            // Joints are found by fixed child paths; Transform.Find gives null if a path is
            // absent.
            CartJoint = transform.Find("CameraRig_Null_Curve_Follow/CameraRig_Null_Cart_Rotation/joint1_Cart");
            MazelJoint = transform.Find("CameraRig_Null_Curve_Follow/CameraRig_Null_Cart_Rotation/joint1_Cart/joint2_Mazel");
            CartCameraJoint = transform.Find("CameraRig_Null_Curve_Follow/CameraRig_Null_Cart_Rotation/joint1_Cart/CameraRig_joint3_Camera");
        }

        public virtual void Start()
        {
            _pauseableManager.Register(this);
            // The primary Animation must have a clip; the manager divides this length by the ride
            // speed.
            PrimaryAnimationLength = _primaryAnimation.clip.length;
            TrackManager.TrackPieceSelected += TrackPieceSelected;
            TrackManager.FinishedPlacingTrackPiece += () => Pulse(false);
            TrackManager.StartedRiding += StartedRiding;
            TrackManager.StoppedRiding += StoppedRiding;
            TrackManager.CompletedRiding += CompletedRiding;
            _habitatTimers.Lock += TimerLock;
        }

        private void StartedRiding()
        {
            if (_collider != null) _collider.enabled = false;
        }

        private void StoppedRiding()
        {
            if (_collider != null && !_timeLocked) _collider.enabled = true;
        }

        private void CompletedRiding()
        {
            if (_collider != null && !_timeLocked) _collider.enabled = true;
        }

        private void TimerLock()
        {
            _timeLocked = true;
            if (_collider != null) _collider.enabled = false;
        }

        #endregion

        /// <summary>
        /// Strips the "(Clone)" suffix Unity adds to instantiated objects so names match prefab
        /// names, e.g. TrackSegment_00_Vanilla(Clone) becomes TrackSegment_00_Vanilla.
        /// </summary>
        public string Name
        {
            get
            {
                var unparsed = gameObject.name;
                return unparsed.Contains("(Clone)") ? unparsed.Substring(0, unparsed.IndexOf("(Clone)")) : unparsed;
            }
        }

        #region Animations

        public void PlayAnimations(float speed)
        {
            // Every Animation here must hold a state named "Take 001", and all get the same speed
            // so they stay in step.
            _primaryAnimation["Take 001"].speed = speed;
            _primaryAnimation.Play();
            for (var i = 0; i < SecondaryAnimations.Length; i++)
            {
                SecondaryAnimations[i]["Take 001"].speed = speed;
                SecondaryAnimations[i].Play();
            }
        }

        public void ResetAnimations()
        {
            // Samples frame zero of each clip without playing it, posing the piece at its start.
            _primaryAnimation.clip.SampleAnimation(_primaryAnimation.gameObject, 0);
            for (var i = 0; i < SecondaryAnimations.Length; i++)
            {
                SecondaryAnimations[i].clip.SampleAnimation(SecondaryAnimations[i].gameObject, 0);
            }
        }

        public void StopAnimations()
        {
            // The pose is reset before stopping so a stopped piece shows its first frame.
            ResetAnimations();
            _primaryAnimation.Stop();
            for (var i = 0; i < SecondaryAnimations.Length; i++)
            {
                SecondaryAnimations[i].Stop();
            }
        }

        #endregion

        #region Menu Functions

        public void Destroy()
        {
            Instantiator.Destroy(gameObject);
        }

        public void Sold()
        {
            // The manager puts a default piece into this piece's slot and destroys this one.
            TrackManager.TrackPieceSold(this);
        }

        private void TrackPieceSelected(object sender, System.EventArgs e)
        {
            var track = sender as MazelCoasterTrackPiece;
            // A null sender from deselection, or another piece being selected, stops this pulse;
            // only the matching piece pulses.
            if (sender == null || track != this) Pulse(false);
            else if (track == this) Pulse(true);
        }

        public void OnMouseUpAsButton()
        {
            // Clicks are ignored while UICamera reports a hovered object or while a ride is
            // playing.
            if (UICamera.hoveredObject == null && !TrackManager.IsPlaying) TrackManager.SelectTrackPiece(this);
        }

        #endregion

        #region Pausing

        public void Pause()
        {
            if (_collider != null) _collider.enabled = false;
        }

        public void Unpause()
        {
            // Unpausing keeps the collider off during a ride or after a timer lock.
            if (_collider != null && !_timeLocked && !TrackManager.IsPlaying) _collider.enabled = true;
        }

        #endregion

        #region Pulsing

        private void Pulse(bool pulse)
        {
            if (pulse)
            {
                if (_materialPulser != null)
                {
                    // Green marks a selected piece; the manager outlines a piece awaiting
                    // placement in blue.
                    _materialPulser.SetOutlineColor(Color.green);
                    _materialPulser.SetOutlineSize(0.003f);
                    _materialPulser.Play();
                }
                else Logger.Error("No MaterialPulser found on " + Name);
            }
            else
            {
                if (_materialPulser != null)
                {
                    _materialPulser.Stop();
                }
            }
        }
        #endregion
    }
}
