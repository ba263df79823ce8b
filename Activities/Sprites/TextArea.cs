/*
 * Wraps a text area controller in a sprite with a border and a background rectangle drawn around
 * it. The controller's screen rectangle holds the position and size that the getters return. The
 * setters update that rectangle and also move and resize the border so it sits outside the text
 * area by the border thickness. The background, created as a child of the border, matches the text
 * area's size. Text, colour, font and capacity properties pass straight through to the controller,
 * and Dispose releases both rectangles and the controller.
 */
using Imagine.Interface.Primitives;
namespace Imagine.Activities.Sprites
{
	using System;
	using QuaviTix;
	using Imagine.Interface.Factory;
	using Imagine.Interface.Sprites;
	using Uniject;
	using Uniject.ActivityFramework;
	using Uniject.Impl;
	using Uniject.Implementation;

	public class TextArea : ITextArea
	{
		/// <summary>
		/// Owns the text input itself; its ScreenRect holds the position and size that the getters
		/// below return.
		/// </summary>
		private readonly ITextAreaController _textAreaController;
		protected readonly IRectangleSprite Background;
		protected readonly IRectangleSprite Border;

		private Color _borderColor;
		private int _borderThickness;

		public TextArea(ITextAreaControllerFactory textAreaControllerFactory, IRectangleFactory rectangleFactory)
		{
			_textAreaController = textAreaControllerFactory.Create();

			// The border is created without a parent and the background with the border as parent,
			// so moving the border carries the background with it.
			Border = rectangleFactory.Create(null);
			Background = rectangleFactory.Create(Border);

			// Both rectangles start fully transparent until BorderColor or BackgroundColor is set.
			Border.SetColor(new Color(0, 0, 0, 0));
			Background.SetColor(new Color(0, 0, 0, 0));

			Background.Location = new Point(0, 0);

			StartText = "Click here to start typing.";

			// These go through the property setters, so the border and background are sized too;
			// the thickness is still 0 at this point.
			Width = 100;
			Height = 100;
			Location = SpriteConstants.OffscreenLocation;

			Capacity = 100;

            // If the controller is the Unity implementation and has a Unity game object, that
            // object gets a reference back to this TextArea; other controller types are left
            // unchanged.
            var controller = _textAreaController as UnityTextAreaController;

            if (controller != null)
            {
                var obj = controller.GameObject as UnityGameObject;

                if (obj != null) 
                {
                    obj.ILObject = this;
                }
            }
		}

		public event EventHandler InputChanged;

		public event EventHandler InputComplete;

		public event EventHandler OnKeyboardScreenHidden;

		public event EventHandler OnKeyboardScreenShown;

		public double X
		{
			get { return _textAreaController.ScreenRect.X; }
			set
			{
				// The border starts one thickness to the left of the text area so it surrounds it;
				// for example, X = 50 with thickness 2 puts the border at 48.
				Border.X = value - _borderThickness;
				// ScreenRect is replaced as a whole, copying the other three values from the
				// current rectangle.
				_textAreaController.ScreenRect = new Rect(
					value,
					_textAreaController.ScreenRect.Y,
					_textAreaController.ScreenRect.Width,
					_textAreaController.ScreenRect.Height);
			}
		}

		public double Y
		{
			get { return _textAreaController.ScreenRect.Y; }
			set
			{
				Border.Y = value - _borderThickness;
				_textAreaController.ScreenRect = new Rect(
					_textAreaController.ScreenRect.X,
					value,
					_textAreaController.ScreenRect.Width,
					_textAreaController.ScreenRect.Height);
			}
		}

		public int ZIndex
		{
			// Only the border's z-index is stored and read back here.
			get { return Border.ZIndex; }
			set { Border.ZIndex = value; }
		}

		public Point Location
		{
			get { return new Point(_textAreaController.ScreenRect.X, _textAreaController.ScreenRect.Y); }
			set
			{
				// Same offset as X and Y: Location (10, 10) with thickness 4 puts the border at
				// (6, 6).
				Border.Location = new Point(
					value.X - _borderThickness,
					value.Y - _borderThickness);
				_textAreaController.ScreenRect = new Rect(
					value.X,
					value.Y,
					_textAreaController.ScreenRect.Width,
					_textAreaController.ScreenRect.Height);
			}
		}

		public bool Visible
		{
			// Reads only the controller; the setter also shows or hides the border.
			get { return _textAreaController.Visible; }
			set
			{
				Border.Visible = value;
				_textAreaController.Visible = value;
			}
		}

		public double Width
		{
			get { return _textAreaController.ScreenRect.Width; }
			set
			{
				// The border spans the thickness on both sides: width 100 with thickness 3 gives a
				// border 106 wide, while the background stays 100 wide.
				Border.Width = value + (_borderThickness * 2);
				Background.Width = value;
				_textAreaController.ScreenRect = new Rect(
					_textAreaController.ScreenRect.X,
					_textAreaController.ScreenRect.Y,
					value,
					_textAreaController.ScreenRect.Height);
			}
		}

		public double Height
		{
			get { return _textAreaController.ScreenRect.Height; }
			set
			{
				Border.Height = value + (_borderThickness * 2);
				Background.Height = value;
				_textAreaController.ScreenRect = new Rect(
					_textAreaController.ScreenRect.X,
					_textAreaController.ScreenRect.Y,
					_textAreaController.ScreenRect.Width,
					value);
			}
		}

		public void Enable()
		{
			_textAreaController.Enable();
		}

		public void Disable()
		{
			_textAreaController.Disable();
		}

		public bool IsEnabled
		{
			get { return _textAreaController.IsEnabled; }
		}

		public int Capacity
		{
			get { return _textAreaController.Capacity; }
			set { _textAreaController.Capacity = value; }
		}

		public string Name
		{
			get { return _textAreaController.Name; }
			set { _textAreaController.Name = value; }
		}

		public string Text
		{
			get { return _textAreaController.Text; }
			set { _textAreaController.Text = value; }
		}

		public Color BackgroundColor
		{
			get { return Background.GetColor(); }
			set { Background.SetColor(value); }
		}

		public Color BorderColor
		{
			// Cached in a field because the getter does not read the colour back from the border,
			// unlike BackgroundColor.
			get { return _borderColor; }
			set
			{
				_borderColor = value;
				Border.SetColor(value);
			}
		}

		public int BorderThickness
		{
			get { return _borderThickness; }
			set
			{
				// The field must change first: assigning Location to itself re-runs its setter,
				// which then offsets the border by the new thickness.
				_borderThickness = value;
				Location = Location;
				Border.Width = Width + (_borderThickness * 2);
				Border.Height = Height + (_borderThickness * 2);
				// Insets the background from the border's corner by the thickness; with thickness
				// 4, a 100 by 100 area gets a 108 by 108 border with the background at (4, 4)
				// within it.
				Background.Location = new Point(_borderThickness, _borderThickness);
			}
		}

		public FontFamily FontFamily
		{
			get { return _textAreaController.FontFamily; }
			set { _textAreaController.FontFamily = value; }
		}

		public Color ActiveTextColor
		{
			get { return _textAreaController.ActiveTextColor; }
			set { _textAreaController.ActiveTextColor = value; }
		}

		public Color InactiveTextColor
		{
			get { return _textAreaController.InactiveTextColor; }
			set { _textAreaController.InactiveTextColor = value; }
		}

		public Color StartTextColor
		{
			get { return _textAreaController.StartTextColor; }
			set { _textAreaController.StartTextColor = value; }
		}

		public string StartText
		{
			get { return _textAreaController.StartText; }
			set { _textAreaController.StartText = value; }
		}

		public double FontSize
		{
			get { return _textAreaController.FontSize; }
			// The controller takes an int, so the size is truncated: 12.7 becomes 12.
			set { _textAreaController.FontSize = (int)value; }
		}

		public void KeyboardScreenHidden(object sender, EventArgs e)
		{
		}

		public void KeyboardScreenShown(object sender, EventArgs e)
		{
		}

		public void Dispose()
		{
			// The background, a child of the border, is released before the border, and the
			// controller last.
			Background.Dispose();
			Border.Dispose();
			_textAreaController.Dispose();
		}
	}
}
