/*
 * Pairs a category with its normal and highlight tab graphics, an audio object and the icons
 * listed under it.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MyWordBook
{
    public class Tab
    {
        public MyWordBookCategory Category { get; set; }
        public IGraphic Image { get; set; }
        public IGraphic HighlightImage { get; set; }
        public IAudio IAudio { get; set; }

        public List<Icon> Icons { get; set; }
    }
}
