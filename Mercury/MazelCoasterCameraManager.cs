/*
 * Keeps the cart, scene and customizer cameras switched by a single camera state, and eases the
 * scene camera between two fixed poses while track is placed. Button events and track manager ride
 * events only set the state and then call UpdateCameras, which derives each camera's enabled flag
 * from it. Placing events only choose a tween target and raise _tweening. Update then moves the
 * scene camera a step each frame until it is within 0.01 units of the target pose. All handlers
 * are attached in Start, so injection must finish before Start runs.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	public class MazelCoasterCameraManager : MonoBehaviour, ICameraManager
	{
		/// <summary>
		/// Chooses which fixed pose Update eases the scene camera toward.
		/// </summary>
		private enum TweenToTarget { ScenePosition, PlacingPosition }
	
		/// <summary>
		/// Overview pose that the scene camera returns to when placing finishes. Being readonly, it
		/// cannot be tuned per instance.
		/// </summary>
		[UnityEngine.HideInInspector]
		public readonly Vector3 SceneCameraPosition = new Vector3(-2.644654f, 12.33617f, 8.556392f);
		[UnityEngine.HideInInspector]
		public readonly Quaternion SceneCameraRotation = new Quaternion(0.01706983f, 0.9412932f, -0.3337023f, 0.04814986f);

		/// <summary>
		/// Steeper, higher pose used while a track piece is selected or being placed.
		/// </summary>
		[UnityEngine.HideInInspector]
		public readonly Vector3 PlacingCameraPosition = new Vector3(-1.069708f, 22.06973f, -6.79783f);
		[UnityEngine.HideInInspector]
		public readonly Quaternion PlacingCameraRotation = new Quaternion(0.03608948f, 0.7068444f, -0.7055219f, 0.03615713f);

		#region Injected Members

		[Inject]
		public ICameraTrigger CameraTrigger { get; set; }

		[Inject]
		public IStoreTrigger StoreTrigger { get; set; }

		[Inject]
		public ICustomizerTrigger CustomizerTrigger { get; set; }

		[Inject]
		public ITrackManager TrackManager { get; set; }

		#endregion

		#region Public Members

		public Camera CartCamera;
		public Camera SceneCamera;
		public Camera NGUICamera;
		public Camera CustomizerCamera;

		/// <summary>
		/// Multiplies deltaTime to give the fraction of the remaining gap closed each frame. At 4
		/// and 60 frames per second, each frame covers about 4/60 ≈ 6.7% of what is left, so the
		/// motion slows as it nears the goal.
		/// </summary>
		public float CameraTweenSpeed = 4f;

		[Inject]
		private IAdminPasswordMenuTrigger _adminPasswordMenuTrigger;

		#endregion

		#region Private Members
		/// <summary>
		/// True while Update should keep moving the scene camera. It is cleared only by reaching
		/// the target pose.
		/// </summary>
		private bool _tweening;
		private TweenToTarget _tweenTarget;
		#endregion
		
		#region Properties

		private MazelCoasterCameraState _cameraState;

		public MazelCoasterCameraState CameraState
		{
			get { return _cameraState; }
		}

		#endregion

		public void Start()
		{
			CameraTrigger.CameraButtonPressed += CameraButtonPressed;
			StoreTrigger.OpenStoreButtonPressed += OpenStoreButtonPressed;
			CustomizerTrigger.OpenCustomizerButtonPressed += OpenCustomizerButtonPressed;
			CustomizerTrigger.CloseCustomizerButtonPressed += CloseCustomizerButtonPressed;
			_adminPasswordMenuTrigger.ProtectedKeysPressed += CloseCustomizerButtonPressed;
			
			// Starting a ride switches to the cart camera. Completing or stopping a ride both
			// return to the scene camera.
			TrackManager.StartedRiding += () =>
			{
				_cameraState = MazelCoasterCameraState.OverTheShoulder;
				UpdateCameras();
			};

			TrackManager.CompletedRiding += () =>
			{
				_cameraState = MazelCoasterCameraState.Scene;
				UpdateCameras();
			};

			TrackManager.StoppedRiding += () =>
			{
				_cameraState = MazelCoasterCameraState.Scene;
				UpdateCameras();
			};

			TrackManager.PlacingTrackPiece += PlacingTrackPiece;
			TrackManager.FinishedPlacingTrackPiece += FinishedPlacingTrackPiece;
			TrackManager.TrackPieceSelected += TrackPieceSelected;
		}

		public void Update()
		{
			if (_tweening)
			{
				switch (_tweenTarget)
				{
					case TweenToTarget.ScenePosition:
						// Check to see if we are close enough... if we are, just move us there
						if (Vector3.Distance(SceneCamera.transform.position, SceneCameraPosition) > 0.01f)
						{
							// A fixed fraction of the remaining gap never closes it exactly, which
							// is why the 0.01 distance check ends the approach.
							SceneCamera.transform.position = Vector3.Slerp(SceneCamera.transform.position, SceneCameraPosition, Time.deltaTime * CameraTweenSpeed);
							SceneCamera.transform.rotation = Quaternion.Slerp(SceneCamera.transform.rotation, SceneCameraRotation, Time.deltaTime * CameraTweenSpeed);
						}
						else
						{
							// Snapping to the exact pose and clearing the flag ends the tween.
							// Only another placing event starts it again.
							SceneCamera.transform.position = SceneCameraPosition;
							SceneCamera.transform.rotation = SceneCameraRotation;
							_tweening = false;
						}
						break;
					case TweenToTarget.PlacingPosition:
						// Check to see if we are close enough... if we are, just move us there
						if (Vector3.Distance(SceneCamera.transform.position, PlacingCameraPosition) > 0.01f)
						{
							SceneCamera.transform.position = Vector3.Slerp(SceneCamera.transform.position, PlacingCameraPosition, Time.deltaTime * CameraTweenSpeed);
							SceneCamera.transform.rotation = Quaternion.Slerp(SceneCamera.transform.rotation, PlacingCameraRotation, Time.deltaTime * CameraTweenSpeed);
						}
						else
						{
							SceneCamera.transform.position = PlacingCameraPosition;
							SceneCamera.transform.rotation = PlacingCameraRotation;
							_tweening = false;
						}
						break;
				}
			}
		}

		#region Private Members

		private void PlacingTrackPiece()
		{
			_tweenTarget = TweenToTarget.PlacingPosition;
			_tweening = true;
		}

		private void FinishedPlacingTrackPiece()
		{
			_tweenTarget = TweenToTarget.ScenePosition;
			_tweening = true;
		}

		/// <summary>
		/// Selecting an existing piece uses the same placing pose as starting to place a new one.
		/// </summary>
		private void TrackPieceSelected(object sender, System.EventArgs e)
		{
			_tweenTarget = TweenToTarget.PlacingPosition;
			_tweening = true;
		}

		private void OpenStoreButtonPressed()
		{
			_cameraState = MazelCoasterCameraState.Scene;
			UpdateCameras();
		}

		private void CameraButtonPressed()
		{
			// Toggles only between the scene and cart views. In the Customizer state nothing
			// changes except that the cameras are refreshed.
			if (_cameraState == MazelCoasterCameraState.Scene)
				_cameraState = MazelCoasterCameraState.OverTheShoulder;
			else if (_cameraState == MazelCoasterCameraState.OverTheShoulder)
				_cameraState = MazelCoasterCameraState.Scene;
			
			UpdateCameras();
		}

		private void CloseCustomizerButtonPressed()
		{
			_cameraState = MazelCoasterCameraState.Scene;
			UpdateCameras();
		}

		private void OpenCustomizerButtonPressed()
		{
			_cameraState = MazelCoasterCameraState.Customizer;
			UpdateCameras();
		}

		/// <summary>
		/// Each enabled flag compares against the one state, so at most one of the three world
		/// cameras is on at a time.
		/// </summary>
		private void UpdateCameras()
		{
			CartCamera.enabled = _cameraState == MazelCoasterCameraState.OverTheShoulder;
			SceneCamera.enabled = _cameraState == MazelCoasterCameraState.Scene;
			CustomizerCamera.enabled = _cameraState == MazelCoasterCameraState.Customizer;

			// The NGUI camera is switched off and back on after every change and is left enabled
			// in every state.
			NGUICamera.enabled = false;
			NGUICamera.enabled = true;
		}

		#endregion

	}
}
