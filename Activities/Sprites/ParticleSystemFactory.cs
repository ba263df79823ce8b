/*
 * Builds ParticleSystem sprites, each with a new controller from the particle system controller
 * factory plus the shared layout, tween and state services. One overload takes a media name and
 * passes it to both the controller factory and the sprite; the other builds a system without one.
 * Neither registers with the pause manager.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Uniject;
using Uniject.ActivityFramework;
using Uniject.Impl;
using IParticleSystem = Imagine.Interface.Sprites.IParticleSystem;

namespace Imagine.Activities.Sprites
{
    public class ParticleSystemFactory : SpriteFactoryBase, IParticleSystemFactory
    {
        private readonly IParticleSystemControllerFactory _particleSystemControllerFactory;

        public ParticleSystemFactory(IParticleSystemControllerFactory particleControllerFactory, SpriteDependencies spriteDependencies, LayoutManager layoutManager,
             TweenFactory tweenFactory, StateManager stateManager, PauseManager pauseManager) : 
             base(spriteDependencies, layoutManager, tweenFactory, stateManager, pauseManager)
        {
            _particleSystemControllerFactory = particleControllerFactory;
        }

        public IParticleSystem Create(string mediaName, ISprite parent = null)
        {
            // The same media name reaches both the controller and the sprite.
            return new ParticleSystem(mediaName, parent, _particleSystemControllerFactory.Create(mediaName), LayoutManager, TweenFactory, StateManager);
        }

        public IParticleSystem Create(ISprite parent = null)
        {
            return new ParticleSystem(parent, _particleSystemControllerFactory.Create(), LayoutManager, TweenFactory, StateManager);
        }
    }
}
