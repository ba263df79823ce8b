/*
 * Two press-event region kinds: the whole Sprite, or OpaquePixels only.
 */
using UnityEngine;
using Imagine.Activities.Sprites;

namespace Imagine.Activities.Sprites
{
    public enum PressEventRegionType
    {
        Sprite,
        OpaquePixels
    }
}
