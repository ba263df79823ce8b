/*
 * Keeps the materials of the given renderers along with their original shaders and colors. Play
 * swaps them to outline shaders and starts pulsing. Each Update then eases their color between two
 * grays, and the direction flips every third of a second. Stop puts back the saved shader and
 * color for each material. The hook methods below are left empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
	/// <summary>
	/// Pulses a colored outline around the selected Renderers. 
	/// </summary>

	public class ShaderPulse : IShaderPulse, IMonoBehaviourHookReceiver
	{
		#region Instance Variables

        private Shader _illumShader;
	    private Shader _illumShaderWithNormal;

		/// <summary>
		/// The endpoints of the current half-pulse. They are swapped by SwitchPulseDirection.
		/// </summary>
		private Color _toColor;
		private Color _fromColor;

		private float _timer;
		private bool _pulseIn;
	    private bool _pulsing;

	    /// <summary>
	    /// The length of one half-pulse in seconds, so a full cycle from dark to bright and back
	    /// takes about 0.67 seconds.
	    /// </summary>
	    private float              _pulseTime = 0.3333f;
		private AnimationCurve     _animationEase = AnimationCurve.EaseInOut(0.0f, 0.0f, 1f, 1f);

		/// <summary>
		/// Each entry keeps the shader and color a material had before Play, so that Stop can
		/// restore them.
		/// </summary>
		List<MaterialInfo> _materials = new List<MaterialInfo>();

        Color _illumBaseColor = new Color(0.4f, 0.4f, 0.4f, 1);
        Color _illumBrightColor = new Color(0.6f, 0.6f, 0.6f, 1);

		#endregion

		#region Functions
        public ShaderPulse(IEnumerable<Renderer> renderers)
        {
            _illumShader = Shader.Find("Custom/ColoredOutline");
            _illumShaderWithNormal = Shader.Find("Custom/ColoredOutlineWithNormal");

            if (_illumShader == null || _illumShaderWithNormal == null)
            {
                Debug.LogError("Could not find Selected Object Shaders!");
            }


            foreach (var child in renderers)
            {
                // An exact type match, so subclasses and any other renderer kinds are skipped.
                if (child.GetType() == typeof(MeshRenderer) || child.GetType() == typeof(SkinnedMeshRenderer))
                {
                    // In Unity, Renderer.materials gives per-renderer material instances, so the
                    // changes here affect only these renderers.
                    foreach (var mat in child.materials)
                    {
                        // Skips materials that are already stored, by reference, so a material is
                        // saved only once.
                        if (_materials.Find(item => item.Material == mat) == null)
                        {
                            var newMatInfo = new MaterialInfo(mat, mat.shader, mat.color);
                            _materials.Add(newMatInfo);
                        }
                    }
                }
            }

        }

		public void Play()
        {
            _pulsing = true;

            foreach (var mat in _materials)
            {
                // Materials with a normal map get the outline variant that supports normals.
                if (mat.Material.HasProperty("_BumpMap"))
                {
                    mat.Material.shader = _illumShaderWithNormal;
                }
                else
                {
                    mat.Material.shader = _illumShader;
                }

                mat.Material.color = _illumBaseColor;
                // Every pulse starts out going from base to bright, with the timer at zero.
                _toColor = _illumBrightColor;
                _fromColor = _illumBaseColor;
                _timer = 0;
            }

            if (_materials.Count > 0)
                _materials[0].Material.color = Color.white;
        }

        public void Stop()
		{
            _pulsing = false;

		    foreach(var mat in _materials)
		    {
                // Restores the shader and color saved in the constructor, whatever state the pulse
                // was in.
                mat.Material.shader = mat.Shader;
                mat.Material.color = mat.Color;
			}
		}

		public void Update()
		{
            if (!_pulsing)
                return;

		    _timer += Time.deltaTime;

			// After 0.3333 seconds the endpoints swap and the timer restarts, so the lerp input
			// stays between 0 and 1.
			if (_timer > _pulseTime)
			{
				SwitchPulseDirection();
				_timer = 0;
			}

            foreach(var mat in _materials)
            {
                // An ease-in-out curve over 0 to 1. Halfway, at about 0.167 seconds, the curve
                // gives 0.5, so the color is the mid gray 0.5.
                mat.Material.color = Color.Lerp(_fromColor, _toColor, _animationEase.Evaluate(_timer / _pulseTime));
            }
		}

		private void SwitchPulseDirection()
		{
			// _pulseIn starts false, so the first switch gives base to bright. The flag keeps its
			// value across Play calls.
			_pulseIn = !_pulseIn;

			if (_pulseIn)
			{
                _fromColor = _illumBaseColor;
                _toColor = _illumBrightColor;

			}
			else
			{
                _fromColor = _illumBrightColor;
                _toColor = _illumBaseColor;

			}
		}
		#endregion


        #region ShaderPulse Implementation
        /// <summary>
        /// The hook callbacks do nothing. Only Update drives the pulse.
        /// </summary>
        public void Dispose () { }
        public void OnClick () { }
        public void OnPress () { }
        public void OnRelease () { }
        public void OnMouseUp () { }
        public void OnMouseDown () { }
        public void OnMouseDrag () { }
        public void OnTriggerEnter (Collider other) { }
        public void OnTriggerExit (Collider other) { }
        public void OnTriggerStay (Collider other) { }
        public void OnCollisionEnter (Collision collision) { }
        public void OnCollisionExit (Collision collision) { }
        public void OnCollisionStay (Collision collision) { }
        public void OnDrawGizmosSelected () { }
        #endregion
    }
}
