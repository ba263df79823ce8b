/*
 * Holds a column of toolbar button graphics for an activity, stacks them downward from the top at
 * x 0, and shows, hides, enables or disables them all together. The single-argument constructor
 * builds seven fixed buttons, each with active and disabled sprites, and wires press handlers so
 * that the pressed button is highlighted and every other one unhighlighted. The other constructors
 * take buttons or file names from the caller and wire no handlers. The order of _buttons sets the
 * stacking order, and SetLocations needs all buttons in place before it runs, because each
 * button's position depends on the ones above it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ResponseToText
{
	public class Toolbar
	{
		private const int ToolbarXLocation = 0;
		private Activity _activity;
		/// <summary>
		/// Every method works on this list; its order is the top-to-bottom order used by
		/// SetLocations.
		/// </summary>
		private List<IGraphic> _buttons;
		
		/// <summary>
		/// These named buttons are assigned only by InitializeGraphics, so the list-based
		/// constructors leave them null.
		/// </summary>
		private IGraphic _type;
		private IGraphic _draw;
		private IGraphic _erase;
		private IGraphic _color;
		private IGraphic _zoom;
		private IGraphic _zoomIn;
		private IGraphic _zoomOut;
		public IGraphic _book;
		private IGraphic _done;

	    public Toolbar(Activity activity)
	    {
	        _activity = activity;
            _buttons = new List<IGraphic>();

            InitializeGraphics();

            AddPressEvents();
	    }

	    /// <summary>
	    /// Keeps the caller's list object itself, so later changes the caller makes to it show up
	    /// in the toolbar.
	    /// </summary>
	    public Toolbar(Activity activity, List<IGraphic> buttons)
	    {
	        _activity = activity;
	        _buttons = buttons;
	    }

        public Toolbar(Activity activity, ICollection<string> buttonFileNames)
        {
            _activity = activity;
            // Capacity is preset to the number of names; one graphic is created per name, in
            // iteration order.
            _buttons = new List<IGraphic>(buttonFileNames.Count);

            foreach (string buttonFileName in buttonFileNames)
            {
                IGraphic button = _activity.InitializeGraphic(buttonFileName);
                _buttons.Add(button);
            }
        }

        public void SetLocations()
		{
		    // Each button is placed just below the previous one, using its Y and Height; with
		    // heights 50 and 40, the first three buttons land at y 0, 50 and 90.
		    IGraphic previousButton = null;
		    foreach (var button in _buttons)
		    {
		        button.Location = previousButton == null
                    ? new Point(ToolbarXLocation, 0)
		            : new Point(ToolbarXLocation, previousButton.Y + previousButton.Height);
		        previousButton = button;
		    }
		}

		public void SetVisibility(bool visible)
		{
		    foreach (var button in _buttons)
            {
                button.Visible = visible;
            }
		}
		
		public void Enable()
		{
			// _draw is grayed first, and the loop below then enables every button, _draw included.
			_draw.Gray();
            foreach (var button in _buttons)
            {
                button.Enable();
            }
		}

        public void Disable()
		{
            foreach (var button in _buttons)
            {
                button.Disable();
            }
		}

		private void InitializeGraphics()
		{
			_type = _activity.InitializeGraphic("toolbar_text_default");
			_draw = _activity.InitializeGraphic("toolbar_draw_default");
			_erase = _activity.InitializeGraphic("toolbar_erase_default");
			_color = _activity.InitializeGraphic("toolbar_color_default");
		    _zoom = _activity.InitializeGraphic("toolbar_zoom_default");
		    _book = _activity.InitializeGraphic("toolbar_book_default");
		    _done = _activity.InitializeGraphic("toolbar_done_default");
            
			// Each active sprite is created with its owning button as the second argument.
			_type.HighlightSprite = _activity.InitializeGraphic("toolbar_text_active", _type);
			_draw.HighlightSprite = _activity.InitializeGraphic("toolbar_draw_active", _draw);
			_erase.HighlightSprite = _activity.InitializeGraphic("toolbar_erase_active", _erase);
			_color.HighlightSprite = _activity.InitializeGraphic("toolbar_color_active", _color);
		    _zoom.HighlightSprite = _activity.InitializeGraphic("toolbar_zoom_active", _zoom);
		    _book.HighlightSprite = _activity.InitializeGraphic("toolbar_book_active", _book);
		    _done.HighlightSprite = _activity.InitializeGraphic("toolbar_done_active", _done);
		    
		    // Disabled sprites follow the same pattern, paired with the button they belong to.
		    _type.GraySprite = _activity.InitializeGraphic("toolbar_text_disabled", _type);
			_draw.GraySprite = _activity.InitializeGraphic("toolbar_draw_disabled", _draw);
			_erase.GraySprite = _activity.InitializeGraphic("toolbar_erase_disabled", _erase);
			_color.GraySprite = _activity.InitializeGraphic("toolbar_color_disabled", _color);
		    _zoom.GraySprite = _activity.InitializeGraphic("toolbar_zoom_disabled", _zoom);
		    _book.GraySprite = _activity.InitializeGraphic("toolbar_book_disabled",_book);
		    _done.GraySprite = _activity.InitializeGraphic("toolbar_done_disabled", _done);


            // The book button is added first so it sits at the top, and done goes last at the
            // bottom.
            _buttons.Add(_book);
            _buttons.Add(_type);
            _buttons.Add(_draw);
            _buttons.Add(_erase);
            _buttons.Add(_color);
            _buttons.Add(_zoom);
            _buttons.Add(_done);
		}

		private void AddPressEvents()
		{
		    foreach (var button in _buttons)
		    {
		        // Each handler captures its own button, so pressing one highlights that button and
		        // no other.
		        var ourButton = button;
                button.Pressed += (sender, args) =>
                {
                    ourButton.Highlight();
                    // Every other button is unhighlighted, leaving only the pressed one
                    // highlighted.
                    foreach (var graphic in _buttons.Where(graphic => graphic != ourButton))
                    {
                        graphic.Unhighlight();
                    }
                };
		    }
		}
	}
}
