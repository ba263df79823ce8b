/*
 * Bundles a graphic and an audio object as two settable properties.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.QuitandoSilabasPractica
{
	public class Star
	{
		public IGraphic Graphic { get; set; }
		public IAudio Audio { get; set; }
	}
}
