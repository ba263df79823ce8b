/*
 * Builds comic characters while tracking every character name handed out so far, so each new
 * changeable character skips names taken by earlier ones. After each construction, the new
 * character's PossibleCharacterNames are merged into the shared list.
 */
using System.Collections.Generic;
using System.Linq;

using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Factory;

namespace Imagine.Activities.ComicTalk
{
	public class CharacterFactory
	{
		List<string> _takenCharacters;

		public CharacterFactory ()
		{
			_takenCharacters = new List<string>();
		}

		public ChangeableCharacter MakeChangeableCharacter(Activity parentActivity, IRandomFactory random, string characterSet, Utilities.CharacterLocation side, Point location, IMediaSet set)
		{
			var c = new ChangeableCharacter(parentActivity, random, characterSet, side, location, _takenCharacters);
			// Union drops duplicates, so the list grows only by names not already in it.
			_takenCharacters = _takenCharacters.Union( c.PossibleCharacterNames ).ToList();
			return c;
		}

		public StaticCharacter MakeStaticCharacter(Activity parentActivity, string characterSet, string type, Utilities.CharacterLocation side, Point location, IMediaSet set)
		{
			var c = new StaticCharacter (parentActivity, characterSet, type, side, location, _takenCharacters);
			_takenCharacters = _takenCharacters.Union ( c.PossibleCharacterNames ).ToList();
			return c;
		}
	}
}
