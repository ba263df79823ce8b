/*
 * Draws a solid, resizable rectangle sprite whose size, colour and opacity are passed on to a
 * rectangle controller, and lets it be highlighted by swapping in a tint colour. The public
 * constructor adds a flash manager for flashing. The internal constructor sets the controller to
 * 1×1, disables the sprite and makes it fully transparent black. Highlighting saves the current
 * colour and applies the tint effect's colour, and unhighlighting restores the saved colour. Only
 * TintEffect is accepted as the highlight effect; anything else falls back to a coral tint.
 */
using System;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using Imagine.Interface.Manager;
using Convert = System.Convert;
using Uniject.ActivityFramework;

namespace Imagine.Activities.Sprites
{
    public class RectangleSprite : Sprite, IRectangleSprite
    {
        private readonly FlashManager _flashManager;
        private readonly IEffect _defaultHighlightEffect = new TintEffect { TintColor = Colors.Coral };
        private IRectangleController _rectangleController;
        private double _width;
        private double _height;
        private IEffect _highlightEffect;

        public RectangleSprite(
            ISprite parent, 
            IRectangleController rectangleController, 
            LayoutManager layoutManager, 
            FlashManager flashManager, 
            TweenFactory tweenFactory, 
            StateManager stateManager
        ) : this(typeof(RectangleSprite).Name, parent, rectangleController, layoutManager, tweenFactory, stateManager)
        {
            _flashManager = flashManager;
        }

        internal RectangleSprite(
            string mediaName,
            ISprite parent,
            IRectangleController rectangleController,
            LayoutManager layoutManager,
            TweenFactory tweenFactory,
            StateManager stateManager
        ) : base(mediaName, parent, rectangleController, layoutManager, tweenFactory, stateManager)
        {
            _rectangleController = rectangleController;
            // The controller starts at 1×1, while _width and _height stay 0 until Width, Height or
            // Resize is set.
            _rectangleController.Initialize(1, 1);
            this.Disable();
            this.SetColor(new Color(0, 0, 0, 0));
            this.HighlightEffect = _defaultHighlightEffect;
        }

        bool IHighlightable.IsHighlighted { get; set; }

        bool IHighlightable.IsFlashing { get; set; }

        void IHighlightable._Highlight()
        {
            // Saves the colour to restore later; the cast below relies on the HighlightEffect
            // setter admitting only TintEffect instances.
            UnhighlightColor = GetColor();
            SetColor((HighlightEffect as TintEffect).TintColor);
            Logger.Debug(string.Format("Highlight Graphic '{0}'", MediaName));
        }

        void IHighlightable._Unhighlight()
        {
            SetColor(UnhighlightColor);
            Logger.Debug(string.Format("Unhighlight Graphic '{0}'", MediaName));
        }

        void IHighlightable.AddToFlashManager()
        {
            _flashManager.StartFlashing(this);
        }

        void IHighlightable.RemoveFromFlashManager()
        {
            _flashManager.StopFlashing(this);
        }

        public override SpriteType SpriteType => SpriteType.Rectangle;
        
        /// <summary>
        /// Convert.ToInt32 rounds to nearest with ties to even, while the controller receives
        /// truncated values: a width of 10.6 gives NaturalWidth 11 but a controller width of 10.
        /// </summary>
        public override int NaturalWidth => Convert.ToInt32(Width);

        public override int NaturalHeight => Convert.ToInt32(Height);

        public override double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                _rectangleController.Resize((int) value, (int) Height);
            }
        }

        public override double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                _rectangleController.Resize((int) Width, (int) value);
            }
        }

        public override void Resize(double newWidth, double newHeight)
        {
            // Width and Height each call the controller, so it is resized twice: first with the
            // new width and old height, then with both new values.
            base.Resize(newWidth, newHeight);
            Width = newWidth;
            Height = newHeight;
        }

        public override double Opacity
        {
            set
            {
                base.Opacity = value;
                // Keeps the current RGB and replaces alpha with the opacity scaled to 0–255 and
                // truncated: 0.5 gives 127, and 1.0 gives 255.
                var a = new Color(_color.R, _color.G, _color.B, (int) (value*255));
                SetColor(a);
            }
        }

        public override void SetColor(Color color)
        {
            base.SetColor(color);
            _rectangleController.SetColor(color);
        }

        private Color UnhighlightColor { get; set; }

        public IEffect HighlightEffect
        {
            get { return _highlightEffect; }
            set
            {
                // This is an exact type check, so subclasses of TintEffect are also rejected; a
                // null value throws when GetType is called.
                if (value.GetType() == typeof (TintEffect))
                {
                    _highlightEffect = value;
                }
                else
                {
                    _highlightEffect = _defaultHighlightEffect;
                    Logger.Debug(
                        "TintEffect is the only effect currently implemented on a rectangle (Using default). Either use a TintEffect for Highlighting or implement functionality for other effects"
                        );
                }
            }
        }

        /// <summary>
        /// Public read-only views of the explicitly implemented IHighlightable flags.
        /// </summary>
        public bool IsHighlighted => (this as IHighlightable).IsHighlighted;

        public bool IsFlashing => (this as IHighlightable).IsFlashing;
    }
}
