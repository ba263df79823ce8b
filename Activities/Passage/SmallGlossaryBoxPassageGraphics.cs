/*
 * Holds the small glossary box graphic and its close and translate button sprites.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Passage
{
	public class SmallGlossaryBoxPassageGraphics
	{
		public IGraphic Glossary {get; set; }
		public IButtonSprite CloseGlossaryButton{ get; set; }
		public IButtonSprite TranslateGlossaryButton{ get; set; }
	}
}
