/*
 * Lists the kinds of sprite that can be loaded. Members have no explicit values, so they run in
 * order from Button = 0 to ParticleSystem = 15, and reordering or inserting changes the number of
 * any value kept as an integer.
 */
using Imagine.Activities.Media;
using UnityEngine;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Activities.Media.AudioFiles;
using Zenject;
using Imagine.Activities.Sprites;

namespace Imagine.Activities.Sprites
{
    /// <summary>
    /// The kind of sprite to load.
    /// </summary>
    public enum SpriteType
    {
        Button,
        AnimationSequence,
        SilenusAnimation,
        SpriteSheetAnimation,
        Graphic,
        Printout,
        Line,
        Rectangle,
        Text,
        Video,
        MicVisualizer,
        Pointer,
        TextInput,
        TextArea,
        Keyboard,
        ParticleSystem,
    };
}
