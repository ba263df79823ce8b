/*
 * Bundles an audio object and a button sprite as two settable properties.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.QuitandoSilabasPractica
{
	public class AnswerChoice
	{
		public IAudio Audio { get; set; }
		public IButtonSprite Button { get; set; }
	}
}
