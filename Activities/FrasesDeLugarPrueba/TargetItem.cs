/*
 * Holds the draggable graphic, press rectangle, placed graphic and feedback audio for one target
 * item, and tracks whether it is placed or disabled. Enable and Disable keep IsDisabled in step
 * with the graphic's dragging flag, and Gray, Ungray and PutItemInPlace all go through them.
 */
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using QuaviTix;

namespace Imagine.Activities.FrasesDeLugarPrueba
{
	public class TargetItem
	{
		public int Index { get; private set; }
		public int LocationIndex { get; set; }
		public string SkillName { get; private set; }
		public bool AlreadyPlaced { get; private set; }
		public bool IsDisabled { get; private set; }

		public IGraphic TargetGraphic;
		public IGraphic PlacedGraphic;
		public AudioSequence TimeOutAudio;
		public AudioSequence ReminderAudio;
		public IAudio IncorrectLocationAudio;
		public IAudio IncorrectItemAudio;
		public IAudio ForceCorrectAudio;
		public IRectangleSprite PressRect;

		private Point _initialLocation;

		public TargetItem(IGraphic graphic, IRectangleSprite rect, AudioSequence timeOut, AudioSequence reminder, IAudio incorrectLoc, IAudio incorrectItem, IAudio forceCorrect, IGraphic placedGraphic, int order, string skill)
		{
			TargetGraphic = graphic;
			PressRect = rect;
			PlacedGraphic = placedGraphic;
			TimeOutAudio = timeOut;
			IncorrectLocationAudio = incorrectLoc;
			IncorrectItemAudio = incorrectItem;
			ForceCorrectAudio = forceCorrect;
			Index = order;
			AlreadyPlaced = false;
			SkillName = skill;
			ReminderAudio = reminder;
		}

		/// <summary>
		/// Call this before ReturnItemToInitialLoc, which otherwise animates to a default Point; it
		/// also hides the item until MakeVisible is called.
		/// </summary>
		public void SetInitialLocation(Point iPoint)
		{
			_initialLocation = iPoint;
			TargetGraphic.Location = iPoint;
			TargetGraphic.Visible = false;
		}

		public WaitEvent ReturnItemToInitialLoc()
		{
			return TargetGraphic.MoveTo(_initialLocation, 500, EaseType.QuadOut);
		}

		/// <summary>
		/// AlreadyPlaced is never reset by this class, and the placed graphic is moved to the
		/// origin without its visibility being changed here.
		/// </summary>
		public void PutItemInPlace()
		{
			AlreadyPlaced = true;
			TargetGraphic.Visible = false;
			PlacedGraphic.Location = Point.Origin;
			Disable();
		}

		public bool IsCollidingWith(ISprite item)
		{
			return TargetGraphic.IsCollidingWith(item);
		}

		public void MakeVisible()
		{
			PressRect.ChangeParentTo(TargetGraphic);
			// The rectangle is re-parented before it is positioned, and it sits 3 units short of
			// the graphic's centre on each axis, e.g. a 100 by 60 graphic puts it at (47, 27).
			PressRect.Location = new Point((TargetGraphic.Width / 2d) - 3d, (TargetGraphic.Height / 2d) - 3d);
			TargetGraphic.Visible = true;
		}

		public void MakeInvisible()
		{
			TargetGraphic.Visible = false;
		}

		public void Gray()
		{
			TargetGraphic.Gray();
			Disable();
		}

		public void Ungray()
		{
			TargetGraphic.Ungray();
			Enable();
		}

		public void Enable()
		{
			TargetGraphic.Enable();
			TargetGraphic.Dragging.IsEnabled = true;
			IsDisabled = false;
		}

		public void Disable()
		{
			TargetGraphic.Disable();
			TargetGraphic.Dragging.IsEnabled = false;
			IsDisabled = true;
		}
	}
}
