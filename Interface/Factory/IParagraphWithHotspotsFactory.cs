/*
 * Builds a paragraph with hotspots from text with blanks and its correct words; context clues are
 * optional and hotspots are set up by default.
 */
using System.Collections.Generic;
using Imagine.Interface.Components;

namespace Imagine.Interface.Factory
{
    public interface IParagraphWithHotspotsFactory
    {
        IParagraphWithHotspots Create(string withBlanks, List<string> correctWords, List<string> contextClues = null, int fontSize = 22, int width = 350, int height = 300, bool setupHotspots = true);
    }
}
