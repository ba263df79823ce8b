/*
 * Registers a toy's eight piece graphics and its assembled image with an activity.
 */
using System.Collections.Generic;
using Imagine.Interface.Sprites;
namespace Imagine.Activities.SoundStretch
{
    public class SoundStretchToy
    {
        public List<IGraphic> Pieces { get; set; }
        public IGraphic AssembledToy { get; set; }

        public SoundStretchToy(Activity act, string toyPrefix, string fullToy) {
            Pieces = new List<IGraphic>();
            const int pieces = 8;
            for (var i = 0; i < pieces; i++)
            {
                // Names use a 1-based index, so prefix "toy" yields "toy1" through "toy8".
                Pieces.Add(act.InitializeGraphic(toyPrefix + (i + 1), null, false, true));
            }
            AssembledToy = act.InitializeGraphic(fullToy, null, false, true);
        }


    }
}
