/*
 * Base for a menu tile that draws one display item with a Background sprite, a list of IText
 * labels made by the text factory, and wait events gathered from its children. Subclasses create
 * Background and set DisplayItem, which runs ProcessChildren when the item has children. They then
 * add labels with AddText and call Initialize to size them. Location, size, visibility,
 * clickability and hit testing all go through Background, and Dispose releases the background and
 * each listed text.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.ActivityMenu
{
    public abstract class ActivityMenuItem
    {
        private readonly ITextFactory _textFactory;
        private ActivityMenu_DisplayItem _displayItem;
        /// <summary>
        /// Created by subclasses; most members read it without a null check, so it must exist
        /// before they are used.
        /// </summary>
        protected ISprite Background;
        private bool _visible;

        /// <summary>
        /// Filled by subclasses while building children so an owner can wait on them.
        /// </summary>
        public List<WaitEvent> WaitEvents { get; private set; }
        public List<IText> Texts { get; private set; }
        /// <summary>
        /// Fraction of the parent width that Initialize trims from each text's width, half of it
        /// moved to the left margin; 0 leaves texts as placed.
        /// </summary>
        public double TextShadingCompensationRate { get; set; }

        public ActivityMenu_DisplayItem DisplayItem
        {
            get
            {
                return _displayItem;
            }
            // Child tiles are built only when the new item has children; the setter reads
            // value.Children, so assigning null throws.
            set
            {
                _displayItem = value;
                if (value.Children.Count > 0)
                    ProcessChildren();
            }
        }

        protected ActivityMenuItem(ITextFactory textFactory)
        {
            _textFactory = textFactory;
            WaitEvents = new List<WaitEvent>();
            Texts = new List<IText>();
            TextShadingCompensationRate = 0;
        }

        public abstract void Gray();
        protected virtual void ProcessChildren() { }
        public virtual void ApplyDraggingRectangle() { }

        /// <summary>
        /// Reads and writes the first added text, so Texts must hold at least one entry.
        /// </summary>
        public string SetHeadingText
        {
            get
            {
                return Texts[0].GetText();
            }
            set
            {
                Texts[0].SetText(value);
            }
        }

        public ISprite BackgroundSprite
        {
            get { return Background; }
        }

        public virtual Point Location
        {
            get
            {
                return Background.Location;
            }

            set
            {
                Background.Location = value;
            }
        }

        /// <summary>
        /// Vertical overhang of labels above the tile, used by layouts to leave room for them.
        /// </summary>
        public double HeaderHeight { get; set; }

        public virtual double Height 
        {
            get
            {
                return Background.Height;
            }
            set
            {
                Background.Height = value;
            }
        }

        public virtual double Width 
        {
            get
            {
                return Background.Width;
            }

            set
            {
                Background.Width = value;
            }
        }

        public bool IsClickable
        {
            get
            {
                return Background.IsClickable;
            }

            // The getter reads Background directly, while the setter does nothing when Background
            // is null.
            set
            {
                if (value == true)
                {
                    if (Background != null)
                        Background.Enable();
                }
                else
                {
                    if (Background != null)
                        Background.Disable();
                }
            }
        }

        public virtual bool HitTest(Point pressPoint)
        {
            return Background.HitTest(pressPoint);
        }

        /// <summary>
        /// Adds a label to the given parent, or to Background by default; null text becomes empty.
        /// Background is set to pass events through so labels don't block presses on the tile. With
        /// addToList false the label is not sized by Initialize, toggled by Visible or disposed by
        /// Dispose.
        /// </summary>
        public IText AddText(Point startPoint, string displayText, Color color, int fontSize = 24, TextAlignment horizontalAlignment = TextAlignment.Center, QuaviTix.VerticalContentAlignment verticalContentAlignment = QuaviTix.VerticalContentAlignment.Top, FontFamily fontFamily = FontFamily.Yanone, ISprite parent = null, bool addToList = true)
        {
            if (displayText == null)
                displayText = string.Empty;

            if (parent == null)
                parent = Background;

            var text = _textFactory.Create(displayText, parent);
            Background.PassthroughEvents = true;
            text.FontFamily = fontFamily;
            text.FontSize = fontSize;
            text.SetColor(color);
            text.Location = startPoint;
            text.TextAlignment = horizontalAlignment;
            text.VerticalContentAlignment = verticalContentAlignment;

            if (addToList)
                Texts.Add(text);
            
            // A label above the tile (negative Y) sets HeaderHeight to its overhang, e.g. Y -20
            // gives 20; with several such labels, the last one added wins.
            if (text.Y < 0)//if title is above the image
                HeaderHeight = -text.Y;

            return text;
        }

        public virtual bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                Background.Visible = _visible;
                Texts.ForEach(x => x.Visible = _visible);
            }
        }

        /// <summary>
        /// Fits an icon into the gap between top and bottom labels. Texts ending left of centre are
        /// ignored; those below the middle lower bottomY to their top, and those above raise topY
        /// to their bottom edge. topY then gets a 10 margin and the height reduces to bottomY -
        /// topY, e.g. a 168-high tile with a top label ending at 30 and no bottom label gives 153 -
        /// 40 = 113. The icon gets 50 less than the given width and is centred on Background.
        /// </summary>
        protected void SizeAndPlaceGraphicBetweenText(IGraphic icon, int width, int height)
        {
            int topY = 0;
            double bottomY = Background.Height - 15;
            double middleY = Background.Height / 2;
            double middleX = Background.Width / 2;

            foreach (var textItem in Texts)
            {
                if (textItem.X + textItem.Width < middleX) //Skip text items that lie entirely left of the centre
                    continue;

                if (textItem.Y > middleY) //If it is a bottom item
                {
                    if (textItem.Y < bottomY)
                        bottomY = (int)textItem.Y;
                }
                else //If it is a top item
                {
                    if (textItem.Y >= topY)
                        topY = (int)(textItem.Y + textItem.Height);
                }
            }

            topY += 10;

            double graphicHeight = height - topY - (height - bottomY);

            icon.Resize(width - 50, graphicHeight, true, false, false);
            icon.Location = new Point((Background.Width - icon.Width) / 2, topY + (graphicHeight - icon.Height) / 2);
        }

        public virtual void Initialize(int width, int height)
        {
            foreach (var text in Texts)
            {
                // Width = parent width minus twice X minus the shading share, giving equal side
                // margins; e.g. parent 151, X 8 and rate 0 give 135.
                text.Width = text.ParentSprite.Width - text.Location.X * 2 - text.ParentSprite.Width * TextShadingCompensationRate;
                text.Location = new Point(text.X + text.ParentSprite.Width * TextShadingCompensationRate / 2, text.Y);

                // Bottom-aligned texts are stretched to the parent's bottom edge so their content
                // sits at the tile's base.
                if (text.VerticalContentAlignment == VerticalContentAlignment.Bottom)
                {
                    text.Height = text.ParentSprite.Height - text.Location.Y;
                    text.VerticalContentAlignment = VerticalContentAlignment.Bottom;
                }
            }
        }

        /// <summary>
        /// Disposes Background when present and each listed text; labels added with addToList false
        /// are not disposed here.
        /// </summary>
        public virtual void Dispose()
        {
            if (Background != null)
                Background.Dispose();
            foreach (var text in Texts)
            {
                text.Dispose();
            }
        }
    }
}
