/*
 * Builds a menu item from a background graphic at the origin and an optional icon parented to that
 * background, adding each download to WaitEvents. Visibility and graying are passed on to the icon
 * when it exists. Initialize resizes the background before base layout and then places the icon,
 * and Dispose releases the icon after the base.
 */
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ActivityMenu
{
	public class CarouselItem : ActivityMenuItem
	{
		private readonly IGraphic _icon;

		public int LeftEdgeToIconWidth
		{
			get
			{
				// Needs an icon, since _icon stays null when iconImage is null; the X is truncated
				// to an int.
				return (int) _icon.X;
			}
		}

		public CarouselItem(IFactory factory, IMediaSet mediaSet, string backgroundImage, string iconImage, ISprite parent = null)
			: base(factory.TextFactory)
		{
			Background = factory.GraphicFactory.Create(mediaSet, backgroundImage, parent);
			Background.Location = new Point(0, 0);
			// Only an IGraphic background has a download to wait on.
			var graphic = Background as IGraphic;
			if (graphic != null)
			{
				WaitEvents.Add(graphic.Download());
			}
			if (iconImage != null)
			{
				_icon = factory.GraphicFactory.Create(mediaSet, iconImage, Background);
				_icon.Location = new Point(0, 0);
				WaitEvents.Add(_icon.Download());
			}
		}

		public override bool Visible
		{
			get { return base.Visible; }
			set 
			{ 
				base.Visible = value;
				if (_icon != null)
				{
					_icon.Visible = value;
				}
			}
		}

		public override void Initialize(int width, int height)
		{
			Background.Resize(width, height);
			base.Initialize(width, height);
			if (_icon != null)
			{
				SizeAndPlaceGraphicBetweenText(_icon, width, height);
			}
		}

		public override void Gray()
		{
			((Background as IGraphic)).Gray();
			if (_icon != null)
			{
				_icon.Gray();
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_icon != null)
			{
				_icon.Dispose();
			}
		}
	}
}
