using System;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
namespace Imagine.Activities.FreeTheAliens
{
	public class DoorWithAlien
	{
		readonly IAnimation _door;
		readonly IParticleSystem _poof;
		readonly IText _alienText;
		readonly IActivityTimer _closeTimer;
		readonly IActivityTimer _openDoorTimer;
		readonly FreeTheAliensData _freeTheAliensData;
		public IAnimation Alien { get; private set; }
		/// <summary>True when the door is closed.</summary>
		public bool Closed { get; private set; }
		public int Index { get; private set; }
		public DoorData PositionData { get; private set; }
		public Point PoofPositionData { get; private set; }
		public Point AlienPositionData { get; private set; }
		public bool Freed { get; private set; }
		public string Name { get; private set; }
		public DoorWithAlien(int index, IAnimation door, IParticleSystem poof, IAnimation alien, IActivityTimer closeTimer, IActivityTimer openDoorTimer, IText alienText, DoorData doorData, FreeTheAliensData freeTheAliensData)
		{
			_door = door;
			_poof = poof;
			Alien = alien;
			Name = alien.MediaName;
			_alienText = alienText;
			_closeTimer = closeTimer;
			_openDoorTimer = openDoorTimer;
			PositionData = doorData;
			Index = index;
			_freeTheAliensData = freeTheAliensData;
			_door.Location = doorData.Location;
			_poof.Visible = false;
			PoofPositionData = freeTheAliensData.PoofLocations[index];
			Closed = true;
			AlienPositionData = freeTheAliensData.AlienLocations[index];
			Alien.ZIndex = -1; // Aliens appear behind the door
			Alien.Visible = false;
			Freed = false;
		}
		public bool IsAlienTextVisible() { return _alienText.Visible; }
		public IAnimation GetDoor() { return _door; }
		public string GetText() { return _alienText.GetText(); }
		void ReplaceDoorWithAlien()
		{
			// Placement uses the door's one-based Number, while the constructor uses the
			// zero-based index; door Number 3 reads AlienLocations[2].
			Alien.Location = _freeTheAliensData.AlienLocations[PositionData.Number - 1];
			Alien.Visible = true;
			Alien.Enable();
			_alienText.Location = PositionData.LetterOffset;
			_alienText.Visible = true;
			_door.Visible = false;
			_closeTimer.Start();
		}
		public void OpenDoorAndShowAlien(string letter)
		{
			// Repeated calls while the door is open are ignored, so the letter is not replaced
			// mid-display.
			if (Closed)
			{
				Closed = false;
				_alienText.SetText(letter);
				// Subscribed on every open and removed in DoorOpened, so exactly one handler fires
				// per opening.
				_door.Completed += DoorOpened; // Remove the handler when you've used it - want to create a new handler each time you use it
				_door.FPS = 10;
				_door.Play(true, 0, 3);
			}
		}
		void DoorOpened(object sender, EventArgs e)
		{
			var door = (IAnimation)sender;
			door.Completed -= DoorOpened;
			// If the open-door timer stopped while the door animation ran, the alien stays hidden
			// and the door stays drawn.
			if (_openDoorTimer.IsPlaying)
			{
				ReplaceDoorWithAlien();
				door.ElementVisible = false; // Make the door disappear
			}
		}
		public void CloseDoorAndHideAlien(bool force = false)
		{
			Alien.Visible = false;
			_alienText.Visible = false;
			// Without force, a door already marked closed is left as it is and its close timer
			// keeps running.
			if (!Closed || force) // Need force when you've pressed a correct option so you haven't yet got a chance to set it as closed
			{
				_closeTimer.Stop();
				_door.Visible = true;
				_door.FPS = 10;
				_door.Play(false, 3, 0);
				Closed = true;
			}
		}
		public void DropAlien()
		{
			Alien.MoveCompleted += AlienDropped;
			// Drops the alien off the bottom of the screen at y 700 over 1000; AlienDropped then
			// restores its position.
			Alien.MoveTo(new Point(Alien.Location.X, 700), 1000);
		}
		public void AlienDropped(object sender, EventArgs e)
		{
			Alien.Location = AlienPositionData;
			Alien.Seek(0);
			Alien.MoveCompleted -= AlienDropped;
			CloseDoorAndHideAlien();
		}
		public void CorrectPress()
		{
			_alienText.Visible = false;
			_poof.Location = PoofPositionData + new Point(45, 45); // 45 puts it in the middle of the door
			_poof.ZIndex = 100;
			_poof.Visible = true;
			_poof.Play();
			// Jumps to the last frame before relocating, so the freed alien shows its end pose.
			Alien.Seek(Alien.TotalFrames);
			Freed = true;
			Alien.Location = AlienPositionData; // Change the position of the alien so when it plays its animation whilst moving, it gets to the right place
		}
		/// <summary>
		/// Only clears Freed; door, alien and text visibility are left as they are.
		/// </summary>
		public void Reset() { Freed = false; }
	}
}
