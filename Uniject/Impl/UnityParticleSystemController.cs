/*
 * Wraps a particle system as a sprite controller, built either from a prefab instantiated from the
 * Prefabs folder by media name or from a factory-made object, and forwards play, stop, colour and
 * visibility to its particle system component. Size is always reported as zero, and visibility
 * toggles only the particle renderer.
 */
using UnityEngine;

using Uniject.ActivityFramework;
using Imagine.Interface.Framework;
using QuaviTix;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
	class UnityParticleSystemController : UnitySpriteController, IParticleSystemController
	{
	    public UnityParticleSystemController(string mediaName, ITweener tween, ILogger logger, IResourceLoader resourceLoader) : 
			base(resourceLoader.Instantiate(PREFABS_PATH + mediaName), tween, logger)
		{
			_particleSystem = GameObject.Component<IParticleSystem>();
	    }

		public UnityParticleSystemController(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger, IResourceLoader resourceLoader) :
			base(gameObjectFactory, tween, logger)
		{
			_particleSystem = GameObject.Component<IParticleSystem>();
		}

	    public override float ActualWidth
	    {
	        get { return 0; }
	    }

	    public override float ActualHeight
	    {
	        get { return 0; }
	    }

		public void Play()
		{
			_particleSystem.Play();
		}

		public void Stop()
		{
			_particleSystem.Stop();
		}


        public bool IsPlaying ()
        {
            return _particleSystem.IsPlaying();
        }

		/// <summary>
		/// Colours are converted between the framework and Unity colour types on every read and
		/// write.
		/// </summary>
		public QuaviTix.Color Color {
			get {
				return ColorExtensions.ToImagineColor(_particleSystem.Color);
			}
			set {
				_particleSystem.Color = ColorExtensions.ToUnityColor(value);
			}
		}

		public override bool Visible
        {
            get
            {
				return _particleSystem.Renderer.Enabled;
            }
            set
            {
				_particleSystem.Renderer.Enabled = value;
            }
        }

	    private readonly IParticleSystem _particleSystem;
		private const string PREFABS_PATH = "Prefabs/";
	}
}
