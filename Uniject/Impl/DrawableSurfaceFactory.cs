/*
 * Creates UnityDrawableSurface objects, each on a new game object from the injected factory
 * (created with false), either wrapping a texture with colour inversion and a draw offset, or
 * empty at a given size, always under the given parent.
 */
using QuaviTix;
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;

namespace Uniject.Impl
{
    public class DrawableSurfaceFactory : IDrawableSurfaceFactory
    {
        readonly IGameObjectFactory _gameObjectFactory;

        public DrawableSurfaceFactory(IGameObjectFactory gameObjectFactory)
        {
            _gameObjectFactory = gameObjectFactory;
        }

        public IDrawableSurface Create(ITexture2D originalTexture, bool invertColors, GameObjectBase parent, Point drawOffset)
        {
            return new UnityDrawableSurface(originalTexture, invertColors, _gameObjectFactory.Create(false), parent, drawOffset);
        }

        public IDrawableSurface Create(GameObjectBase parent, int width, int height)
        {
            return new UnityDrawableSurface(_gameObjectFactory.Create(false), parent, width, height);
        }
    }
}
