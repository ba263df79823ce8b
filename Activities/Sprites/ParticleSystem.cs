/*
 * Positions a particle effect whose emitter can be offset inside it. The sprite keeps its own
 * Location and an emitter offset, and it places the base sprite at their sum whenever either one
 * changes. Size reporting comes from the particle controller, and Play and Stop are forwarded to
 * it.
 */
using System;
using Imagine.Activities.Media;
using QuaviTix;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Uniject.ActivityFramework;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Sprites
{
	public class ParticleSystem : Sprite, IParticleSystem
    {
	    private IParticleSystemController _particleSystemController;
	    private Point _emitterLocation;
	    private Point _location;

        public ParticleSystem(string mediaName, ISprite parentSprite, IParticleSystemController particleSystem, LayoutManager layoutManager, TweenFactory tweenFactory, StateManager stateManager)
			: base(mediaName, parentSprite, particleSystem, layoutManager, tweenFactory, stateManager)
        {
			Initialize(particleSystem);
		}

        /// <summary>
        /// Uses the class name as the media name when none is given.
        /// </summary>
        public ParticleSystem(ISprite parentSprite, IParticleSystemController particleSystem, LayoutManager layoutManager, TweenFactory tweenFactory, StateManager stateManager)
			: base(typeof(ParticleSystem).Name, parentSprite, particleSystem, layoutManager, tweenFactory, stateManager)
        {
			Initialize(particleSystem);
        }

        private void Initialize(IParticleSystemController particleSystem)
        {
            _particleSystemController = particleSystem;
            // The emitter starts at the origin, so until it is moved the base location equals
            // Location.
            _emitterLocation = new Point(0, 0);
        }

	    public Point EmitterLocation
	    {
	        get { return _emitterLocation; }
            set
            {
                // Points outside ScreenRect are rejected with an ArgumentException, leaving the
                // emitter unchanged.
                if (!ScreenRect.Contains(value))
                {
                    throw new ArgumentException("EmitterLocation must be within the bounds of the ParticleSystem.");
                }

                _emitterLocation = value;
                // For example, Location (100, 50) and emitter (10, 5) place the base sprite at
                // (110, 55).
                base.Location = _location + value;
            }
	    }

	    public override Point Location
	    {
            get { return _location; }
            set
            {
                _location = value;
                base.Location = _location + _emitterLocation;
            }
        }

        /// <summary>
        /// Width and Height are plain stored values here. NaturalWidth and NaturalHeight come from
        /// the controller's actual size, rounded by Convert.ToInt32.
        /// </summary>
        public override double Width { get; set; }

        public override double Height { get; set; }

        public override int NaturalWidth
        {
            get { return Convert.ToInt32(_particleSystemController.ActualWidth); }
        }

        public override int NaturalHeight
        {
            get { return Convert.ToInt32(_particleSystemController.ActualHeight); }
        }

        public void Play()
        {
            _particleSystemController.Play();
        }

        public void Stop()
        {
            _particleSystemController.Stop();
        }

        public override SpriteType SpriteType
        {
            get { return SpriteType.ParticleSystem; }
        }
    }
}
