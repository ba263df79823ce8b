/*
 * Holds the three graphics for the full-size glossary box: the box itself, its close button, and
 * the close button's highlight sprite.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Passage
{
	public class GlossaryBoxPassageGraphics
	{
		public IGraphic Glossary{ get; set; }
		public IGraphic CloseGlossary{ get; set; }
		public IGraphic CloseGlossaryHighlight{ get; set; }
	}
}
