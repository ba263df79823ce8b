/*
 * Builds paragraphs with hotspots from a sentence with blanks, its correct words and optional
 * context clues, using the concrete text and rectangle factories it was given. Hotspots are set up
 * right after construction unless the caller passes setupHotspots as false, in which case calling
 * SetUpHotSpots is left to the caller.
 */
#region

using System.Collections.Generic;
using Imagine.Activities.Sprites;
using Imagine.Framework.Components.Implementation;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;

#endregion

namespace Imagine.Framework.Components.Factory
{
    public class ParagraphWithHotspotsFactory : IParagraphWithHotspotsFactory
    {
        private readonly TextFactory _textFactory;
        private readonly RectangleFactory _rectangleFactory;

        public ParagraphWithHotspotsFactory(TextFactory txtFactory, RectangleFactory rectFactory)
        {
            _textFactory = txtFactory;
            _rectangleFactory = rectFactory;
        }

        public IParagraphWithHotspots Create(string withBlanks, List<string> correctWords,
                                             List<string> contextClues = null,
                                             int fontSize = 22,
                                             int width = 350,
                                             int height = 300, bool setupHotspots = true)
        {
            var para = new ParagraphWithHotspots(_textFactory, _rectangleFactory, withBlanks, correctWords,
                                                 contextClues, fontSize, width, height);
            // With the default arguments the paragraph uses a 22-point font in a 350 by 300 area.
            if (setupHotspots)
            {
                para.SetUpHotSpots();
            }

            return para;
        }
    }
}
