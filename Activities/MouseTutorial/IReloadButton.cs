/*
 * Sprite contract that adds one parameterless event for reload reprompts.
 */
using System;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MouseTutorial
{
    public interface IReloadButton : IMercurySprite
    {
        event Action ReloadRepromptNeeded;
    }
}
