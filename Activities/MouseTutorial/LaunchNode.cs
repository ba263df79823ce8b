/*
 * The catapult. It holds one loaded Launchable, which can be aimed by a player drag or by
 * DoMouseAim calls. It shows the predicted arc using frozen copies of the fruit. On firing, the
 * pivot arm swings down until it passes rest, then launches the fruit with a velocity scaled by
 * the aim. LoadAndFireRandom skips aiming: it draws the arm automatically over 0.3 s and then
 * fires. Each frame, Update runs either the firing swing or the automatic draw, and firing takes
 * priority.
 */
using Imagine.Interface;
using UnityEngine;
using Zenject;

namespace Imagine.Activities.MouseTutorial
{
	public class LaunchNode : MonoBehaviour, IEnable, ILaunchNode
	{
		/// <summary>
		/// Limits on the pivot's X angle, in degrees: -61 is rest and 26 is full draw. Aiming at
		/// rest still gives 30% of Speed.
		/// </summary>
		private const float _minAngle = -61;
		private const float _maxAngle = 26;
		private const float _minPercentage = 0.3f;

		[Inject]
		private MouseTutorialGame _game;

		[Inject]
		private IInstantiator _instantiator;

		[Inject]
		private Camera _camera;

		public float LiftModifier;
		public Transform PivotPoint;
		public Transform LaunchLocation;

		private Launchable _launchable;

		public float Speed = 530;

		public float SpeedModifier = 1;

		public float Acceleration;

		public bool IsLoaded { get; private set; }

		public bool IsAiming { get; private set; }

		public bool IsFiring { get; private set; }

		public int VisualizerCount = 7;
		private GameObject[] _pathVisualizers;

		private Vector3 _velocityVector
		{
			get
			{
				// The direction is always 45 degrees up and to the right, so aiming changes only
				// the magnitude. With Speed 530 and _percentage 0.5, the velocity is about (187,
				// 187, 0).
				return new Vector3(1, 1, 0).normalized*Speed*_percentage;
			}
		}

		private bool _dragging;
		private bool _selfDrawing;
		private float _selfDrawTarget;
		private float _selfDrawTimer;
		private float _selfDrawTime = 0.3f;
		private float _speed;
		private float _percentage;

		private bool _enabled;

		void Update()
		{
			if (IsFiring)
			{
				DoFire();
			}
			else if (_selfDrawing)
			{
				DoSelfDraw();
			}
		}

		private void DoFire()
		{
			// The arm speeds up each frame by Acceleration, starting from the 0 that Fire sets.
			_speed += Acceleration*Time.deltaTime;

			// eulerAngles reads back in the range 0 to 360, so a set angle of -30 returns as 330.
			float eulerAngle = PivotPoint.localRotation.eulerAngles.x;

			float rotation = eulerAngle - _speed*Time.deltaTime;

			// The throw ends once the angle drops below -61 or wraps into the 26 to 299 band,
			// meaning the pivot went past rest.
			if (rotation < _minAngle || (rotation < 360 + _minAngle && rotation > _maxAngle))
			{
				// Snaps the arm to rest and releases the fruit from LaunchLocation with the
				// velocity derived from the aim.
				rotation = _minAngle;
				IsFiring = false;

				if (_launchable != null)
				{
					_launchable.transform.parent = null;
					_launchable.Launch(_velocityVector, LaunchLocation.position);
					_launchable = null;
					IsLoaded = false;
				}
			}

			PivotPoint.localRotation = Quaternion.Euler(rotation, 0, 0);
		}

		private void DoSelfDraw()
		{
			_selfDrawTimer += Time.deltaTime;

			float percentage = _selfDrawTimer/_selfDrawTime;

			// Capped at 0.99, so the last frame stops just short of full draw before Fire.
			if (percentage > 1)
				percentage = 0.99f;

			// Linear from -61 to 26 over _selfDrawTime. At 0.15 s of 0.3 s, 0.5 gives -17.5
			// degrees.
			float rot = percentage*(_maxAngle - _minAngle) + _minAngle;
	
			PivotPoint.localRotation = Quaternion.Euler(rot, transform.localRotation.y, transform.localRotation.z);
			if (_selfDrawTimer > _selfDrawTime)
				Fire();
		}

		public void Load(Launchable toLoad)
		{
			// Only one fruit is held; a previous one is destroyed at once.
			if (_launchable != null)
				DestroyImmediate(_launchable.gameObject);

			// A new instance of the prefab is loaded, not the object passed in. It is parented to
			// this node at the node's position.
			_launchable = _instantiator.Instantiate(toLoad.gameObject).GetComponent<Launchable>();
			
			_launchable.transform.parent = transform;
			_launchable.transform.position = transform.position;
			_launchable.transform.localRotation = Quaternion.Euler(Vector3.zero);

			// The arc visualizers are rebuilt from the new fruit on every load.
			CreatePathVisualizers();

			IsLoaded = true;
		}

		public void OnMouseUp()
		{
			// Fires only after a drag; a plain click does nothing.
			if (_dragging == false)
				return;

			Fire();
		}

		public void OnMouseDrag()
		{
			if (_enabled == false || IsFiring)
				return;

			_dragging = true;

			DoMouseAim(Input.mousePosition);
		}

		public void DoMouseAim(Vector3 mousePosition)
		{
			// Uses the depth from the camera to the pivot, so the cursor maps onto the pivot's
			// plane.
			float toSubtract = Mathf.Abs(PivotPoint.transform.position.z - _camera.transform.position.z);
			Vector3 mousePos = _camera.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, toSubtract));

			float x = (mousePos - PivotPoint.position).x;
			float y = (mousePos - PivotPoint.position).y;
			float magnitude = (mousePos - PivotPoint.position).magnitude;

			// The cursor's angle from the pivot, negated. A cursor 45 degrees below the pivot
			// gives +45, and one 45 degrees above gives -45.
			float angle = Mathf.Asin(y/magnitude)*180/Mathf.PI*-1;

			// With the cursor behind and below the pivot beyond full draw, the angle clamps to 26.
			// Behind and above past rest, it clamps to -61.
			if (x < 0 && y < 0 && angle > _maxAngle)
				angle = _maxAngle;
			else if (x < 0 && y > 0 && angle < _minAngle)
				angle = _minAngle;

			// The aim is applied only when the cursor is behind the pivot (x < 0).
			if (x < 0)
				if (y > 0 || (angle <= _maxAngle))
				{
					// Maps the angle to a power between 0.3 and 1: -61 gives 0.3, 26 gives 1, and
					// -17.5 gives 0.65.
					float rotPer = (angle - _minAngle)/(_maxAngle - _minAngle);
					_percentage = (1.0f - _minPercentage)*rotPer + _minPercentage;

					PivotPoint.localRotation = Quaternion.Euler(angle, 0, 0);

					VisualizePath();
				}

			// _percentage keeps its last value, so a cursor in front of the pivot leaves the
			// previous aim in place.
			if (_percentage > 0.1)
				IsAiming = true;
		}

		public void ResetAim()
		{
			IsAiming = false;
			PivotPoint.localRotation = Quaternion.Euler(_minAngle, 0, 0);
			DeVisualizePath();
		}

		private void Fire()
		{
			IsFiring = true;
			IsAiming = false;
			_selfDrawing = false;
			_dragging = false;
			IsFiring = true;
			_speed = 0;
			DeVisualizePath();
		}

		/// <summary>
		/// Ignored while a throw or an automatic draw is under way. The arm always draws nearly to
		/// full; only the random power, a fraction of Speed, sets the launch speed.
		/// </summary>
		public void LoadAndFireRandom(Launchable toLoad, float minPower = 0, float maxPower = 1)
		{
			if (IsFiring || _selfDrawing)
				return;

			Load(toLoad);
			_percentage = Random.Range(minPower, maxPower);
			_selfDrawTarget = _percentage * (_maxAngle - _minAngle) + _minAngle;
			_selfDrawing = true;
			_selfDrawTimer = 0;
		}

		/// <summary>
		/// Drops the loaded fruit without launching it.
		/// </summary>
		public void StopFire()
		{
			if (_launchable != null)
			{
				IsLoaded = false;
				Destroy(_launchable.gameObject);
			}
		}

		private void VisualizePath()
		{
			if (_pathVisualizers == null || IsLoaded == false)
				return;

			// Samples the arc every 5 physics steps. With a 0.02 s step and 7 visualizers, that
			// covers times 0 to 0.6 s.
			for (int i = 0; i < _pathVisualizers.Length; i++)
			{
				_pathVisualizers[i].SetActive(true);
				float timeOfTrajectory = i*Time.fixedDeltaTime * 5;
				// Uses the same position formula as Launchable.Update, so the dots lie on the path
				// the fruit will fly.
				_pathVisualizers[i].transform.position = LaunchLocation.position + _velocityVector * timeOfTrajectory + Mathf.Pow(timeOfTrajectory, 2) * Physics.gravity;
			}
		}

		private void DeVisualizePath()
		{
			if (_pathVisualizers == null)
				return;

			for (int i = 0; i < _pathVisualizers.Length; i++)
			{
				_pathVisualizers[i].SetActive(false);
			}
		}

		private void CreatePathVisualizers()
		{
			// Old visualizers are destroyed before a new set is made.
			if (_pathVisualizers != null)
				foreach (var pathVisualizer in _pathVisualizers)
					Destroy(pathVisualizer);

			_pathVisualizers = new GameObject[VisualizerCount];

			for (int i = 0; i < VisualizerCount; i++)
			{
				// Each dot is a frozen copy of the loaded fruit. Its launch behaviour and collider
				// are off, it is kinematic, and it has no FruitCollection, so it can never be
				// collected or missed.
				_pathVisualizers[i] = _instantiator.Instantiate(_launchable.gameObject);
				_pathVisualizers[i].transform.rotation = Quaternion.Euler(_launchable.VisulaizerRotationX, _launchable.VisulaizerRotationY, _launchable.VisulaizerRotationZ);
				_pathVisualizers[i].GetComponent<Launchable>().enabled = false;
				_pathVisualizers[i].GetComponent<Collider>().enabled = false;
				_pathVisualizers[i].GetComponent<Rigidbody>().isKinematic = true;
				Destroy(_pathVisualizers[i].GetComponent<FruitCollection>());
				_pathVisualizers[i].gameObject.name = "PathVisualizer" + i;
				_pathVisualizers[i].SetActive(false);
			}
		}

		public void Enable(bool enable)
		{
			_enabled = enable;
		}
	}
}
