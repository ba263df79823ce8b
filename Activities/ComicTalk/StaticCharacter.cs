/*
 * Picks and places one character graphic for the ComicTalk activity. The constructor builds a
 * graphic name from a character set and a type, and loops until it gets a name not in
 * takenCharacters, then loads that graphic through the parent activity. Show sets the graphic's
 * registration point to its centre and offsets it from the given location toward the character's
 * side, mirroring characters on the right.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ComicTalk
{
    public class StaticCharacter
    {
        readonly IGraphic _character;
        private Random Random;
        readonly Utilities.CharacterLocation _side;
        private Point _location;
        public List<string> PossibleCharacterNames {get; set; }

        public StaticCharacter(Activity parentActivity, string characterSet, string type, Utilities.CharacterLocation side, Point location, List<string> takenCharacters)
        {
            Random = new Random();
            _side = side;
            _location = location;
            PossibleCharacterNames = new List<string>();

            // Loops until a graphic is loaded. Only the random branch can produce a different name
            // on the next pass.
            while (_character == null)
            {
                string name;
                 if (characterSet == "")
                 {
                     name = type;
                 }
                 else if (characterSet.Contains("miniset"))
                 {
                     name = characterSet + "_" + type[0];
                 }
                 else
                 {
                     // Random.Next(1, 3) returns 1 or 2. For example, a set "kids" and type "boy"
                     // gives "kids_b1" or "kids_b2".
                     name = characterSet + "_" + type[0] + Random.Next(1, 3);
                 }
                if (!takenCharacters.Contains(name))
                {
                    // Only the name that was actually loaded is added, because this runs only when
                    // the name is free.
                    PossibleCharacterNames.Add(name);
                    _character = parentActivity.InitializeGraphic(name);
                }
            }
        }

        public void Show()
        {
            // With the registration point at the centre, Location places the graphic's middle.
            _character.RegPoint = new Point(_character.Width/2.0, _character.Height/2.0);
            // Example: location X 325 and width 200 give x 225 on the left and 425 on the right. y
            // is always shifted down by half the height.
            var x = Utilities.IsLeft(_side)
                ? _location.X - _character.Width / 2
                : _location.X + _character.Width / 2;
            var y = _location.Y + _character.Height / 2;
            _character.Location = new Point(x,y);

            if (_side == Utilities.CharacterLocation.Right)
            {
                _character.FlipHorizontally();
            }
        }
    }

    public static class Utilities
    {
        public static bool IsLeft(CharacterLocation location)
        {
            return location == CharacterLocation.Left;
        }
        public static bool IsRight(CharacterLocation location)
        {
            return location == CharacterLocation.Right;
        }
        public enum CharacterLocation
        {
            Left,
            Right
        }
    }
}
