using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using System;

namespace Imagine.Activities.WordMaze
{
    /// <summary>
    /// A word-bearing gate; a correct gate can be opened once by spinning it away.
    /// </summary>
    public class Gate : IDisposable
    {
        private readonly IRectangleSprite _collisionSprite;

        /// <summary>
        /// Is the Gate set to the correct word?
        /// </summary>
        public bool IsCorrect { get; private set; }
        
        /// <summary>
        /// Is the Gate open.
        /// </summary>
        public bool IsOpen { get; private set; }
        
        /// <summary>
        ///  The Gate's IImagine Graphic.
        /// </summary>
        public IGraphic Sprite { get; private set; }

        /// <summary>
        /// The Gate's IImagine Text for positioning the Word.
        /// </summary>
        public IText IText { get; private set; }

        /// <summary>
        /// Gets or sets the sprite's screen location.  Useful for getting or setting the sprite's position.
        /// </summary>
        public Point Location
        {
            get { return Sprite.Location; }
            set { Sprite.Location = value; }
        }

        public Gate(IGraphic sprite, IText text, IRectangleSprite collisionSprite, bool isCorrect)
        {
            IsCorrect = isCorrect;
            Sprite = sprite;
            IText = text;
            _collisionSprite = collisionSprite;
        }

        /// <summary>
        /// Centers the sprite and its collision box on the parent, then hides the gate and its word
        /// until ShowMaze reveals them.
        /// </summary>
        public void Setup(Point location)
        {
            Sprite.RegPoint = new Point(Sprite.Width / 2, Sprite.Height / 2);
            Sprite.Location = location;
            Sprite.Visible = false;

            _collisionSprite.RegPoint = new Point(_collisionSprite.Width / 2, _collisionSprite.Height / 2);
            _collisionSprite.Location = Point.Origin;
            _collisionSprite.Opacity = 100;

            IText.FontSize = 16;
            IText.SetColor(255, 249, 173, 255);
            IText.Visible = false;
            IText.CenterOnParent();
        }

        /// <summary>
        /// The guard keeps repeated collisions from restarting the 2-second spin and fade; IsOpen
        /// is set at once, before the animation ends.
        /// </summary>
        public void Open()
        {
            if (!IsOpen)
            {
                Sprite.RotateTo(1080, 2000, axis: Axis.Z);
                Sprite.FadeOut(2000);
                IsOpen = true;
            }
        }

        public void Rotate(int angle)
        {
            Sprite.Rotate(angle);
        }

        /// <summary>
        /// The collision sprite is not disposed here.
        /// </summary>
        public void Dispose()
        {
            Sprite.Dispose();
            IText.Dispose();
        }
    }
}
