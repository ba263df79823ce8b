/*
 * Holds a replaceable GameObject with a Node transform, and announces swaps through
 * GameObjectSwapped.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    public interface ISwappableGameObject
    {
        event Action GameObjectSwapped;

        void SwapGameObject(GameObject newGameObject);

        GameObject GetGameObject();

        Transform Node { get; }
    }
}
