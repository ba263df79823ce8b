/*
 * Builds a lesson menu item from a background graphic tinted neutral gray, plus up to two optional
 * graphics parented to it, Icon and Icon2, each download added to WaitEvents. Visible is stored
 * locally and pushed to both the background and the base. Initialize sizes the background, applies
 * fixed placements for a mask background and a corner image, then runs base layout; text can later
 * be hung off Icon.
 */
using System;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Color = QuaviTix.Color;

namespace Imagine.Activities.ActivityMenu
{
	public class LessonItem : ActivityMenuItem
	{
		/// <summary>
		/// Mid gray, 127 on each channel, applied to the background as soon as it is created.
		/// </summary>
		private readonly Color _neurtralGray = new Color(127, 127, 127);
		private bool _bgIsMask;
		private bool _visible;

		public LessonItem(IFactory factory, IMediaSet mediaSet, string backgroundImage, string backgroundImage2 = null, string backgroundImage3 = null, ISprite parent = null)
			: base(factory.TextFactory)
		{
			Background = factory.GraphicFactory.Create(mediaSet, backgroundImage, parent);
			var graphic = Background as IGraphic;
			if (graphic != null)
			{
				WaitEvents.Add(graphic.Download());
				graphic.SetColor(_neurtralGray);
			}
			if (!String.IsNullOrEmpty(backgroundImage2))
			{
				Icon = factory.GraphicFactory.Create(mediaSet, backgroundImage2, Background);
				WaitEvents.Add(Icon.Download());
			}
			if (!String.IsNullOrEmpty(backgroundImage3))
			{
				Icon2 = factory.GraphicFactory.Create(mediaSet, backgroundImage3, Background);
				WaitEvents.Add(Icon2.Download());
			}
			// Needed to make the Icon (puzzle) fit properly behind the mask (cell).  
			_bgIsMask = backgroundImage.Contains("_mask");
		}

		public IGraphic Icon { get; set; }
		protected IGraphic Icon2;

		public override bool Visible
		{
			get { return _visible; }
			set 
			{ 
				_visible = value;
				Background.Visible = _visible;
				base.Visible = _visible;
			}
		}

		public override void Initialize(int width, int height)
		{
			Background.Width = width;
			Background.Height = height;
			// The fixed 140x106 size at (6, 5) with ZIndex -1 is set before base.Initialize, and
			// only when an Icon exists.
			if (_bgIsMask && Icon != null)
			{
				Icon.Resize(140, 106);
				Icon.Location = new Point(6, 5);
				Icon.ZIndex = -1;
			}
			if (Icon2 != null)
			{
				// An Icon2 whose media name holds blue_lesson_corner goes to the origin; any other
				// Icon2 is placed at (0, 118).
				Icon2.Location = Icon2.MediaName.Contains("blue_lesson_corner") ? Point.Origin : new Point(0, 118);
			}
			base.Initialize(width, height);
		}

		public override void Gray()
		{
			((Background as IGraphic)).Gray();
			if (Icon != null)
			{
				Icon.Gray();
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			if (Icon != null)
			{
                Icon.Dispose();
			}
			if (Icon2 != null)
			{
				Icon2.Dispose();
			}
		}

		public void AddTextAsChildOfIcon(Point startPoint, string displayText, Color color, int fontSize = 24,
			TextAlignment horizontalAlignment = TextAlignment.Center, VerticalContentAlignment verticalContentAlignment = VerticalContentAlignment.Top, double? width = null)
		{
			if (Icon != null)
			{
				// Text is parented to Icon; with no Icon the call adds nothing.
				var text = AddText(startPoint, displayText, color, fontSize, horizontalAlignment, verticalContentAlignment, parent: Icon);
				// When width is null, whatever width AddText gave the text stays.
				if (width != null)
				{
					text.Width = width.Value;
				}
			}
		}
	}
}
