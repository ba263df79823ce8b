/*
 * Sprite contract that adds one method returning the hidden object as a Unity GameObject.
 */
using Imagine.Interface.Sprites;
using UnityEngine;

namespace Imagine.Activities.MouseTutorial
{
    public interface IRevealHiddenObjectSprite : IMercurySprite
    {
        GameObject GetHiddenObject();
    }
}
