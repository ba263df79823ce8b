/*
 * Animates a page turn on a plane mesh: CalcAuto turns a curl amount t from 0 to 1 into a bend
 * angle, an apex depth and a Y rotation, and RenderMesh bends every stored rest vertex with
 * CurlTurn and writes the result back to the mesh. InitializeBitmap must run before curling or
 * layer changes, because it creates the two directional lights, stores the page size and captures
 * the rest vertices. IsInFront moves the page, its sprite children and both lights' culling masks
 * onto one named layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using QuaviTix;
using Uniject.ActivityFramework;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
	public class UnityPageController : UnityImageController, IDisposable, IPageController
	{
		public UnityPageController(
			IGameObjectFactory gameObjectFactory,
			ITweener tween,
			ILogger logger,
            ILayerMask layerMask) 
			: base(gameObjectFactory, tween, logger)
		{
			_gameObjectFactory = gameObjectFactory;
		    _layerMask = layerMask;
        }

        /// <summary>
        /// Null selects the Default layer, true Front Page and false Back Page. Each light's
        /// culling mask becomes that layer's single bit (layer 9 gives 512), so the lights affect
        /// only objects on the page's layer.
        /// </summary>
        public bool? IsInFront
        {
            get { return GameObject.Layer == _layerMask.NameToLayer("Front Page"); }
            set
            {
                int newPageLayer = !value.HasValue ? _layerMask.NameToLayer("Default") :
                    value.Value ? _layerMask.NameToLayer("Front Page") :
                    _layerMask.NameToLayer("Back Page");

                GameObject.Layer = newPageLayer;
                foreach (var child in GetSpriteChildren())
                {
                    child.Layer = newPageLayer;
                }

                _frontLight.CullingMask = 1 << newPageLayer;
                _backLight.CullingMask = 1 << newPageLayer;
            }
        }

		public override void InitializeEmpty()
		{
			GameObject.GetUtilities().AddComplexPlane(1, 1);
		}    
		
		public override void InitializeBitmap(ITexture2D texture, bool destroyTexture = true)
        {
			// The lights start with a culling mask of 0, lighting nothing until IsInFront sets a
			// layer. The texture size becomes the page size that CurlTurn normalises by, and the
			// vertices read at the end are the rest shape every curl starts from.
			IsBitmapInitialized = true;
			Texture = texture;
			GameObject.GetUtilities().ApplyComplexTexture(texture, out Material);
			GameObject.Renderer.Material.SetShader(PAGE_SHADER);

			_width = Texture.Width;
			_height = Texture.Height;
			
			_frontLightGameObject = _gameObjectFactory.Create(false);
			_frontLightGameObject.Transform.Parent = GameObject.Transform;
			_frontLightGameObject.Transform.LocalPosition = new Vector3(1200f, -300f, -500f);
			_frontLightGameObject.Transform.RotateAroundLocal(Vector3.up, -45f * Mathf.Deg2Rad);
			_frontLightGameObject.Name = "FrontPageShadow";
			_frontLight = _frontLightGameObject.Component<ILight>();
			_frontLight.Type = LightType.Directional;
			_frontLight.Intensity = _lightIntensity;
			_frontLight.CullingMask = 0;
			
			_backLightGameObject = _gameObjectFactory.Create(false);
			_backLightGameObject.Transform.Parent = GameObject.Transform;
			_backLightGameObject.Transform.LocalPosition = new Vector3(1200f, -300f, 500f);
			_backLightGameObject.Transform.RotateAroundLocal(Vector3.up, -180f * Mathf.Deg2Rad);
			_backLightGameObject.Name = "BackPageShadow";
			_backLight = _backLightGameObject.Component<ILight>();
			_backLight.Type = LightType.Directional;
			_backLight.Intensity = _lightIntensity;
            _backLight.CullingMask = 0;

			_theta = THETA_START;

		    _mesh = GameObject.Component<IMeshFilter>().Mesh;
			_pageVerts = _mesh.Vertices;
		}

	    /// <summary>
	    /// Yields the children returned for an empty name, except those with a light or text mesh,
	    /// so layer changes skip them.
	    /// </summary>
	    private IEnumerable<GameObjectBase> GetSpriteChildren()
	    {
	        foreach (var child in GameObject.FindChildren(string.Empty))
	        {
	            if (!child.HasComponent<ILight>() && !child.HasComponent<ITextMesh>()) //Removing special children like TextMesh and ILights
                    yield return child;
	        }
	    }

		/// <summary>
		/// Resizes the page, updating the shape of the mesh in the process.
		/// </summary>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		public override void Resize(int width, int height)
		{
			_width = width;
			_height = height;

			//Update the mesh width an height to match new Image width and height
			GameObject.GetUtilities().ResizeComplexPlane(width, height);

			//Update the corners array to reflect new mesh dimension
			_pageVerts = _mesh.Vertices;

			_frontLight.Intensity = _lightIntensity;
			_backLight.Intensity = _lightIntensity;
		}
		
		/// <summary>
		/// Controls parabola shape of curl
		/// </summary>
		private void CalcAuto(float t)
		{
			float f;
			float ft;
			float f0;

			// Up to 0.15 the angle eases from pi/2 to THETA_MAX and the apex from -15 to -2.5; up
			// to 0.4 both move linearly to THETA_MIN and -3.5; up to 1 they ease back to pi/2 and
			// -15. Rotation is t times 180 throughout, so t of 0.5 gives 90, and values above 1
			// leave all three unchanged.
			if (t <= 0.15f)
			{
				f = t / .15f;
				ft = Mathf.Sin(Mathf.PI * Mathf.Pow(f, .05f) / 2f);
				f0 = Mathf.Sin(Mathf.PI * Mathf.Pow(f, .5f) / 2f);

				_rho = t * 180f;
				_theta = FuncLinear(ft, Mathf.PI / 2f, THETA_MAX);
				_apex.z = FuncLinear(f0, -15f, -2.5f);
			}
			else if (t <= 0.4f)
			{
				f = (t - 0.15f) / 0.25f;
				_rho = t * 180f;
				_theta = FuncLinear(f, THETA_MAX, THETA_MIN);
				_apex.z = FuncLinear(f, -2.5f, -3.5f);
			}
			else if (t <= 1f)
			{
				f = (t - 0.4f) / (1f - 0.4f);

				_rho = t * 180f;
				ft = Mathf.Sin(Mathf.PI * Mathf.Pow(f, 10f) / 2f);
				f0 = Mathf.Sin(Mathf.PI * Mathf.Pow(f, 2f) / 2f);

				_theta = FuncLinear(ft, THETA_MIN, Mathf.PI / 2f);
				_apex.z = FuncLinear(f0, -3.5f, -15f);
			}
		}
		
		/// <summary>
		/// Moves page surface to bend over a cylinder.
		/// </summary>
		/// <param name="p">A coordinate being modified.</param>
		private Vector3 CurlTurn(Vector3 p)
		{
			// x and z are divided by the page size, moved by keeping each point's distance from
			// the apex on the z axis and turning it by an angle derived from asin(x / distance)
			// over sin(theta), then scaled back; y is left unchanged.
			p.x /= _width;
			p.z /= _height;


			float prime_p = Mathf.Sqrt(Mathf.Pow(p.x, 2) + Mathf.Pow(p.z - _apex.z, 2));

			float dist = prime_p * Mathf.Sin(_theta);
			float alpha = Mathf.Asin(p.x / prime_p) / Mathf.Sin(_theta);
			p.x = dist * Mathf.Sin(alpha);
			p.z = dist * (1 - Mathf.Cos(alpha)) * Mathf.Cos(_theta) * -1;

			p.x *= _width;
			p.z *= _height;

			return p;
		}

		/// <summary>
		/// Interpolates from f0 at 0 to f1 at 1; ft 0.5 between -15 and -2.5 gives -8.75.
		/// </summary>
		private float FuncLinear(float ft, float f0, float f1)
		{
			return f0 + (f1 - f0) * ft;
		}

		/// <summary>
		/// Ignored once the page object is destroyed; otherwise the curl is applied at once.
		/// </summary>
		public void SetCurlAmount(float t)
		{
			if (!GameObject.Destroyed)
			{
				_deltaT = t;
				Update();
			}
		}

        private void Update()
        {
			CalcAuto(_deltaT);

		    // Skipped until vertices have been captured.
		    if (_pageVerts != null && _pageVerts.Length > 0)
		        RenderMesh();
		}

		private void RenderMesh()
		{
			// Always bends the stored rest vertices rather than the current mesh, so successive
			// curls do not compound.
			Vector3[] corners = new Vector3[_pageVerts.Length];
			for (int i = 0; i < corners.Length; i++)
			{
				Vector3 v = _pageVerts[i];
				v = CurlTurn(v);
				corners[i] = v;
			}

			var meshFilter = GameObject.Component<IMeshFilter>();
			var mesh = meshFilter.Mesh;
			if (mesh != null)
			{
				mesh.Vertices = corners;
				mesh.RecalculateNormals();
				// The Y rotation in degrees turns the page over from 0 to 180 as t goes from 0 to
				// 1.
				GameObject.Transform.EulerAngles = new Vector3(0, _rho, 0);
			}

		}

		private const float RADIANS = 57.2957747912f; //180 / pi;
		private const string PAGE_SHADER = "Custom/PageSprite";
		/// <summary>
		/// Angle in radians used until the first curl sets _theta.
		/// </summary>
		private const float THETA_START = 0.2617994f;
		private const float THETA_MIN = 0.10471976f;
		private const float THETA_MAX = 0.13962635f;
        
		private readonly IGameObjectFactory _gameObjectFactory;
	    private readonly ILayerMask _layerMask;

	    private GameObjectBase _frontLightGameObject;
		private GameObjectBase _backLightGameObject;
		private ILight _frontLight;
		private ILight _backLight;

		private IMesh _mesh;
		private Vector3 _apex = new Vector3(0f, 0f, 0f);
		
		private float _deltaT;
		private float _rho;
		private float _theta;
		private Vector3[] _pageVerts;
		private int _width;
		private int _height;

		private float _lightIntensity = 2.59f;
	}
}
