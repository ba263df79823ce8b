/*
 * Shows or hides an overlay mesh, switches its material by resource path, and works as a timer
 * driven by Update. Each material is loaded once per path and cached, so repeat calls reuse it.
 * Wait arms the timer, and Update raises UpdateTick every time and, while waiting, raises
 * WaitTimeReached once the set time has passed.
 */
using Uniject.ActivityFramework;
using System;
using Imagine.Interface.Primitives;
using System.Collections.Generic;
using QuaviTix.Extensions;

namespace Uniject.Impl
{
	public class UnityOverlayScreenController : ComponentBase, IOverlayScreenController
	{
        #region outputs
        public event EventHandler WaitTimeReached;
        public event Action UpdateTick;
        #endregion
        
        #region inputs
        /// <summary>
        /// Setting Visible also enables or disables the overlay's mesh renderer; the getter returns
        /// the stored flag.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                _overlayScreenMeshRenderer.Enabled = value;
            }
        }
        #endregion

        public UnityOverlayScreenController(GameObjectBase overlayGameObject, IResourceLoader resourceLoader, ITime time) : base(overlayGameObject)
        {
            _overlayGameObject = overlayGameObject;
            _resourceLoader = resourceLoader;
            _time = time;

            // The renderer is fetched once here and reused by Visible and SetOverlayScreen.
            _overlayScreenMeshRenderer = _overlayGameObject.Component<IMeshRenderer>();
            _screenMaterials = new Dictionary<string, IMaterial>();
        }

        public void SetOverlayScreen(string materialPath)
        {
            IMaterial material;
            if (_screenMaterials.ContainsKey(materialPath))
            {
                material = _screenMaterials[materialPath];
            }
            else
            {
                material = _resourceLoader.LoadMaterial(materialPath);
                _screenMaterials.Add(materialPath, material);
            }

            _overlayScreenMeshRenderer.Material = material;
        }

		/// <summary>
		/// Calling Wait again restarts the count from zero with the new duration; StopWaiting ends
		/// it without raising the event.
		/// </summary>
		public void Wait(int ms)
		{
			_waiting = true;
			_waitMs = ms;
            _elapsed = 0;
		}

		public void StopWaiting()
		{
			_waiting = false;
		}


		protected override void Update()
		{
            if (UpdateTick != null)
                UpdateTick();

            if (_waiting)
            {
                // The elapsed time is added up in milliseconds from DeltaTime and compared with the
                // millisecond value given to Wait. The event fires on the first frame that goes
                // past it, and then waiting stops.
                _elapsed += _time.DeltaTime * 1000f;
                if (_elapsed > _waitMs)
                {
                    WaitTimeReached.RaiseEvent(this, EventArgs.Empty);
                    _waiting = false;
                }
            }
		}

        private readonly GameObjectBase _overlayGameObject;

		private readonly IResourceLoader _resourceLoader;
		private readonly ITime _time;
        private readonly IMeshRenderer _overlayScreenMeshRenderer; 
        private readonly Dictionary<string, IMaterial> _screenMaterials;
        private bool _visible;
        private bool _waiting;
        private int _waitMs;
        private float _elapsed;
    }
}
