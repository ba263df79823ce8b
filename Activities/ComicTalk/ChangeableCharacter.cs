/*
 * A comic character slot that starts as an outline graphic and, on each press, swaps to the next
 * of several candidate character graphics. Index 0 of _possibleCharacters is the outline and the
 * entries after it are candidates. _possibleCharactersPoints is kept parallel, so entry i is
 * positioned from point i. The constructor waits for the outline and its highlight to download,
 * picks candidates either from a fixed miniset or at random while skipping names in takenChars,
 * and wires press handlers. Show must then be called to lay out and reveal the graphics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Presenters;
using Imagine.Interface.Sprites;
using Imagine.Interface.Effects;
using Imagine.Interface.Factory;

namespace Imagine.Activities.ComicTalk
{
	public class ChangeableCharacter
	{
		const string OutlineGraphicName = "character_outline";
		/// <summary>
		/// Backing delegate for ClickedFirstTime, raised when the press leaves index 0, that is,
		/// when the outline is pressed.
		/// </summary>
		EventHandler _clickedFirstTime;
		readonly IGraphic _outlineHighlight;
		readonly IRandomFactory _random;
		readonly Activity _parentActivity;
		readonly Utilities.CharacterLocation _side;
		/// <summary>
		/// Index of the graphic currently shown: 0 means the outline, and 1 or more means a
		/// candidate.
		/// </summary>
		int _visibleIndex = 0;

		/// <summary>
		/// Only the first letter of each entry goes into graphic names, giving the suffixes f, m
		/// and s; AddRandomCharacters also compares entries against "special".
		/// </summary>
		readonly List<string> _gender = new List<string> { "female", "male", "special" };
		readonly List<IGraphic> _possibleCharacters;
		readonly List<Point> _possibleCharactersPoints;
		bool _isRotated = false;

		public event EventHandler ClickedFirstTime
		{
			add { _clickedFirstTime += value; }
			remove { _clickedFirstTime -= value; }
		}

		public List<string> PossibleCharacterNames { get; set; }

		public bool IsOutline
		{
			get { return (_visibleIndex == 0); }
			set { }
		}

		public IGraphic CharaterOutline
		{
			get { return _outlineHighlight; }
		}

		/// <summary>
		/// takenChars holds names already used by other characters. Random picks skip these names,
		/// but miniset picks ignore them.
		/// </summary>
		public ChangeableCharacter(Activity parentActivity, IRandomFactory random, string characterSet, Utilities.CharacterLocation side, Point location, List<string> takenChars = null)
		{
			_random = random;
			PossibleCharacterNames = new List<string>();
			_possibleCharacters = new List<IGraphic>();
			_possibleCharactersPoints = new List<Point> ();
			_isRotated = false;
			_side = side;

			_parentActivity = parentActivity;

			// The outline's location goes in first so that point index 0 matches graphic index 0.
			_possibleCharactersPoints.Add (location);
			var outLine = parentActivity.InitializeGraphic(OutlineGraphicName);
			parentActivity.StateManager.WaitFor(outLine.Download());
			_outlineHighlight = parentActivity.InitializeGraphic("character_outline_hi");
			parentActivity.StateManager.WaitFor(_outlineHighlight.Download());

			_possibleCharacters.Add(outLine);
			_possibleCharacters[0].HighlightSprite = _outlineHighlight;

			// Any set name containing "miniset" gets one fixed character per gender, and every
			// other set gets three random picks.
			if (characterSet.Contains("miniset"))
				AddMinisetCharacters(characterSet, location);
			else
				AddRandomCharacters (characterSet, location, takenChars);
			
			AddPressEvents();
		}


		void AddRandomCharacters(string characterSet, Point location, List<string> takenChars = null)
		{
			// i advances only when a pick is accepted, so a name found in takenChars is redrawn
			// for the same gender until a free one comes up.
			for (int i = 0; i < 3;)
			{
				Point newLocation = location;
				// For example, set "neutral_set" with i = 0 and a draw of 2 gives
				// "neutral_set_f2".
				var characterName = characterSet + "_" + _gender[i][0] + _random.Next(1, 4);

				// The special slot is redrawn with Next(1, 15) instead of Next(1, 4) for
				// "neutral_set". The names s11 to s14 replace the shared location with fixed
				// points that differ by side.
				if (_gender[i] == "special") 
				{
					int max = 4;

					if (characterSet == "neutral_set") {
						max = 15;
					}

					characterName = characterSet + "_" + _gender[i][0] + _random.Next(1, max);
					switch (characterName) 
					{
						case "neutral_set_s11":
							newLocation = Utilities.IsLeft (_side) ? new Point (375, 191) : new Point (420, 191);
							break;
						case "neutral_set_s12":
							newLocation = Utilities.IsLeft (_side) ? new Point (360, 198) : new Point (434, 198);
							break;
						case "neutral_set_s13":
							newLocation = Utilities.IsLeft (_side) ? new Point (399, 211) : new Point (396, 211);
							break;
						case "neutral_set_s14":
							newLocation = Utilities.IsLeft (_side) ? new Point (440, 209) : new Point (360, 209);
							break;
					}
				}

				// Names accepted earlier in this loop are not added to takenChars, which causes no
				// clash because each gender letter yields a distinct name.
				if(takenChars == null || !takenChars.Contains(characterName))
				{

					PossibleCharacterNames.Add(characterName);
					var character = _parentActivity.InitializeGraphic(characterName);
					// Downloads start here without waiting, and Show waits for them to finish.
					character.Download();
					_possibleCharacters.Add(character);
					_possibleCharactersPoints.Add(newLocation);
					i += 1;
				}
			}
		}

		void AddMinisetCharacters(string characterSet, Point location)
		{
			for(int i = 0; i < _gender.Count; i++)
			{

				 
					// After the first pass characterSet already starts with "_", so the prefix is
					// added only once.
					if(characterSet == "21_balloons_miniset" || characterSet == "50_apples_miniset")
						characterSet = "_" + characterSet;

				// Gives names such as "<set>_f", "<set>_m" and "<set>_s", all placed at the same
				// location.
				var characterName = characterSet + "_" + _gender[i][0];

				PossibleCharacterNames.Add(characterName);
				var character = _parentActivity.InitializeGraphic(characterName);
					character.Download();
				_possibleCharacters.Add(character);
				_possibleCharactersPoints.Add(location);
			}
		}

		/// <summary>
		/// Every graphic, including the outline, gets the same cycling handler.
		/// </summary>
		void AddPressEvents()
		{
			foreach(var character in _possibleCharacters)
				character.Pressed += (s, e) => {
					if(_possibleCharacters[_visibleIndex].IsHighlighted)
						HighlightableHelperMethods.Unhighlight(_possibleCharacters[_visibleIndex]);
					
					if(_visibleIndex == 0)
						_clickedFirstTime.RaiseEvent(this, e);

					_possibleCharacters[_visibleIndex].Visible = false;
					// The index advances and wraps to 1, not 0. With the outline plus three
					// candidates it runs 0, 1, 2, 3, 1, 2, 3, so the outline never reappears.
					_visibleIndex += 1;
					if(_visibleIndex >= _possibleCharacters.Count())
						_visibleIndex = 1;
					_possibleCharacters[_visibleIndex].Visible = true;
					// Each press restarts the activity's timeout at 2000.
					_parentActivity.TimeOutManager.Stop ();
					_parentActivity.TimeOutManager.Start (2000);
				};

			// Press-and-hold highlight feedback applies to the outline only.
			_possibleCharacters[0].PressBegan += (s, e) => HighlightableHelperMethods.Highlight(_possibleCharacters[0]);
			_possibleCharacters[0].PressEnded += (s, e) => HighlightableHelperMethods.Unhighlight(_possibleCharacters[0]);
		}

		/// <summary>
		/// Spins until every graphic reports IsDownloaded, then hides and positions each one,
		/// optionally enabling it, and finally shows only the outline. _isRotated is set only after
		/// the loop, so all right-side graphics are flipped in this call and are not flipped again
		/// on a later call.
		/// </summary>
		public void Show(bool enabled = false)
		{
			while (!AreAllCharactersDownloaded());
			for (var i = 0; i < _possibleCharacters.Count; i++)
			{
				var g = _possibleCharacters [i];
				if (enabled)
					g.Enable();

				g.Visible = false;
				g.CenterRegPoint (false, true);

				if (g.IsDownloaded) {
					PrepareGraphic (i, g);

					if (g.HighlightSprite != null) {
						g.HighlightSprite.Location = g.Location;
					}
				}
			}

			if(_side == Utilities.CharacterLocation.Right && !_isRotated)
				_isRotated = true;

			_possibleCharacters[0].Visible = true;
			// Keeps the outline's highlight aligned with the outline's registration point.
			_possibleCharacters[0].HighlightSprite.RegPoint = _possibleCharacters[0].RegPoint;

		}

		/// <summary>
		/// Turns the stored point into a location offset by half the graphic's size. With point
		/// (400, 200), width 100 and height 300, the left side gives (350, 350) and the right side
		/// gives (450, 350).
		/// </summary>
		void PrepareGraphic(int i, IGraphic g)
		{
			var x = Utilities.IsLeft(_side) ? _possibleCharactersPoints[i].X - g.Width / 2 : _possibleCharactersPoints[i].X + g.Width / 2;
			var y = _possibleCharactersPoints[i].Y + g.Height / 2;
			g.Location = new Point(x, y);

			// Right-side graphics are mirrored, but only before Show has marked the character as
			// rotated.
			if(_side == Utilities.CharacterLocation.Right && !_isRotated)
				g.FlipHorizontally();
		}

		public void Disable(bool cleanUp = false)
		{	
			foreach (IGraphic g in _possibleCharacters) 
			{
				g.Disable();
			}
		}

		/// <summary>
		/// The list always holds at least the outline, so the result reflects at least one real
		/// download state.
		/// </summary>
		public bool AreAllCharactersDownloaded()
		{
			bool result = true;
			foreach(IGraphic g in _possibleCharacters)
			{
				result &= g.IsDownloaded;
			}
			return result;
		}

		public void EnableCharacter()
		{
			foreach(var character in _possibleCharacters)
				character.Enable();
		}

		/// <summary>
		/// Highlights the outline each time the given audio starts.
		/// </summary>
		public void FlashOutlineOnAudio(IAudio audio)
		{
			audio.Started += (s, e) => HighlightableHelperMethods.Highlight(_possibleCharacters[0]);
		}

		/// <summary>
		/// Adds a second Pressed handler to the outline that runs alongside the cycling handler: it
		/// clears the highlight, then ungrays, shows and enables the button.
		/// </summary>
		public void EnableButtonOnOutlineClick(IGraphic button)
		{
			_possibleCharacters[0].Pressed += (s, e) => { 
				HighlightableHelperMethods.Unhighlight(_possibleCharacters[0]); 
				button.Ungray(); 
				button.Visible = true;
				button.Enable();
			};
		}

		protected virtual void OnClickedFirstTime(EventArgs e)
		{
			_clickedFirstTime.RaiseEvent(this, e);
		}
	}
}
