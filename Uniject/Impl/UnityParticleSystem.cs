/*
 * Adapts a Unity ParticleSystem on a given game object to IParticleSystem, with a renderer wrapper
 * for the same object. Play and Stop switch emission together with playback. Setting Color
 * recolors every live particle as well as the start color used for new ones.
 */
using QuaviTix.Extensions;
using Imagine.Interface.DirectionalPath;
using Imagine.Interface.Primitives;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ParticleSystem = UnityEngine.ParticleSystem;
using Color = UnityEngine.Color;
using Color32 = UnityEngine.Color32;

namespace Uniject.Impl
{
    public class UnityParticleSystem : ComponentBase, IParticleSystem
    {
        private readonly ParticleSystem _particleSystem;

        private readonly UnityRenderer _renderer;

        public UnityParticleSystem(Imagine.Interface.Primitives.GameObjectBase parent, UnityEngine.GameObject gameObject)
            : base(parent)
        {
            _particleSystem = gameObject.GetComponent<ParticleSystem>();
            // An existing component is reused, so wrapping an object twice does not add a second
            // particle system.
            if (_particleSystem == null)
            {
                _particleSystem = (ParticleSystem)gameObject.AddComponent(typeof(ParticleSystem));
            }
            _renderer = new UnityRenderer(parent, gameObject);
            parent.Update();
        }

        public void Play()
        {
            _particleSystem.enableEmission = true;
            _particleSystem.Play();
        }

        private ParticleSystem.Particle[] GetAllParticles()
        {
            // Sized to the current live count so GetParticles copies every particle; with none
            // alive the array is empty and only startColor changes.
            var particles = new ParticleSystem.Particle[_particleSystem.particleCount];
            _particleSystem.GetParticles(particles);
            return particles;
        }

        public void Stop()
        {
            _particleSystem.enableEmission = false;
            _particleSystem.Stop();
        }

        public bool IsPlaying()
        {
            return _particleSystem.isPlaying;
        }

        public Color Color
        {
            get
            {
                return _particleSystem.startColor;
            }
            set
            {
                var particles = GetAllParticles();
                for (int i = 0; i < particles.Length; i++)
                {
                    particles[i].color = value;
                }
                // The start color covers particles emitted later, and SetParticles writes the
                // recolored live ones back.
                _particleSystem.startColor = value;
                _particleSystem.SetParticles(particles, particles.Length);
            }
        }

        public IRenderer Renderer
        {
            get { return _renderer; }
        }
    }
}
