/*
 * Hands out an IGameObjectUtilities for a GameObjectBase through a static factory that can be
 * replaced and by default creates a GameObjectUtilities. Setting UtilFactory changes what every
 * later GetUtilities call returns; setting it to null makes GetUtilities throw.
 */
using System;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public static class GameObjectBaseExtensions
    {
        public static IGameObjectUtilities GetUtilities(this GameObjectBase gameObject)
        {
            return UtilFactory.Invoke(gameObject);
        }

        public static Func<GameObjectBase, IGameObjectUtilities> UtilFactory { get; set; }

        static GameObjectBaseExtensions()
        {
            UtilFactory = x => new GameObjectUtilities(x);
        }
    }
}
