/*
 * Builds draggable answer boxes. Each box is a rectangle sprite that parents a drop shadow, a
 * highlight and a graphic or animation supplied by a subclass, all centred on it. Construction
 * creates the media, Download returns wait events for it, and Initialize must then run to attach
 * the children and subscribe to press events. While pressed, the box rises in z-order and follows
 * the press point, and its events are re-raised with the box as sender. On release it slides back
 * home unless Picked and Correct are both true. A repeating timer blinks the highlight.
 */
using Imagine.Interface.Sprites;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Event;
using Imagine.Interface.Enum;
using System;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Validator;
using QuaviTix.Extensions;

namespace Imagine.Activities.SillyAnimals
{
    /// <summary>
    /// Plain settings passed into the OptionBox constructor; the sprite and audio names are
    /// resolved against the media set given alongside it.
    /// </summary>
    public class OptionBoxData
    {
        public Rect BoxRect { get; set; }
        public string BoxDropShadowName { get; set; }
        public string BoxHighlightName { get; set; }
        public string BoxSpriteName { get; set; }
        public string BoxAudioName { get; set; }
        public bool Correct { get; set; }
    }

    public abstract class OptionBox
    {
        /// <summary>
        /// Z-index given to the rectangle while it is pressed; BoxRectangleMoveCompleted restores
        /// _homeZIndex once the box is home or accepted.
        /// </summary>
        private const int PressedZIndex = 50;
        private readonly IRectangleSprite _boxRectangle;
        private readonly IGraphic _boxDropShadow;
        private readonly IGraphic _boxHighlight;
        /// <summary>
        /// The position the box returns to after a drag; only the Location setter writes it, so
        /// drag movement never changes it.
        /// </summary>
        private Point _homeLocation;
        private IActivityTimer _flashTimer;
        private EventHandler<PressEventArgs> _pressBegan;
        private EventHandler<PressEventArgs> _pressMoved;
        private EventHandler<PressEventArgs> _pressEnded;
        private int _homeZIndex;

        public abstract bool IsGrayed { get; }
        public abstract void Initialize();
        public abstract void GrayBoxSprite();
        public IAudio BoxAudio { get; set; }
        public bool Correct { get; set; }
        public bool Picked { get; set; }

        public IGraphic test_Graphic
        {
            get { return _boxDropShadow; }
        }
        public bool test_IsGrayed
        {
            get { return IsGrayed; }
        }


        public event EventHandler<PressEventArgs> PressBegan
        {
            add { _pressBegan += value; }
            remove { _pressBegan -= value; }
        }
        public event EventHandler<PressEventArgs> PressMoved
        {
            add { _pressMoved += value; }
            remove { _pressMoved -= value; }
        }
        public event EventHandler<PressEventArgs> PressEnded
        {
            add { _pressEnded += value; }
            remove { _pressEnded -= value; }
        }

        protected OptionBox(IMediaSet mediaSet, 
            IRectangleFactory rectangleFactory, 
            IGraphicFactory graphicFactory, 
            IAudioFactory audioFactory, 
            IActivityTimerFactory timerFactory, 
            OptionBoxData boxData)
        {
            _boxRectangle = rectangleFactory.Create(boxData.BoxRect);
            _boxDropShadow = graphicFactory.Create(mediaSet, boxData.BoxDropShadowName);
            _boxHighlight = graphicFactory.Create(mediaSet, boxData.BoxHighlightName);
            _flashTimer = timerFactory.Create();
            BoxAudio = audioFactory.Create(mediaSet, boxData.BoxAudioName, AudioType.SFX, AudioRequirement.Optional);
            Correct = boxData.Correct;
        }

        /// <summary>
        /// Setting Location moves the rectangle and also records the home position. BoxPressMoved
        /// writes the rectangle directly, so dragging leaves home unchanged.
        /// </summary>
        public Point Location
        {
            get { return _boxRectangle.Location; }
            set { _boxRectangle.Location = value; _homeLocation = value; }
        }

        /// <summary>
        /// Write-only; the value is also stored as the home z-index that is restored after each
        /// drag.
        /// </summary>
        public int ZIndex
        {
            set { _boxRectangle.ZIndex = value; _homeZIndex = value; }
        }

        /// <summary>
        /// Returns wait events for the audio, shadow and highlight; each subclass appends its own
        /// sprite's event, giving four in all.
        /// </summary>
        public virtual WaitEvent[] Download()
        {
            return new[] {BoxAudio.Download(), _boxDropShadow.Download(), _boxHighlight.Download()};
        }

        /// <summary>
        /// Called from a subclass's Initialize. The rectangle's press handlers are added here, so
        /// presses do nothing before this runs.
        /// </summary>
        protected void InitializeWithBoxSprite(ISprite boxSprite, bool fillRect = false)
        {
            _boxRectangle.Enable();

            if (fillRect)
            {
                _boxRectangle.SetColor(Colors.White);
            }

            _boxRectangle.PressBegan += BoxPressBegan;
            _boxRectangle.PressMoved += BoxPressMoved;
            _boxRectangle.PressEnded += BoxPressEnded;

            // The shadow and highlight sit at z-index -1, behind any children that keep a higher
            // index.
            _boxDropShadow.ZIndex = -1;
            // Offsets each child so its centre lands on the rectangle's centre. Example: a
            // rectangle centre of (100, 50) and a shadow centre of (110, 60) give a location of
            // (-10, -10), so a larger shadow spreads evenly past every edge.
            _boxDropShadow.Location = _boxRectangle.ScreenRect.RelativeCenter - _boxDropShadow.ScreenRect.RelativeCenter;
            _boxDropShadow.ChangeParentTo(_boxRectangle, false);

            _boxHighlight.ZIndex = -1;
            _boxHighlight.Location = _boxRectangle.ScreenRect.RelativeCenter - _boxHighlight.ScreenRect.RelativeCenter;
            _boxHighlight.Visible = false;
            _boxHighlight.ChangeParentTo(_boxRectangle, false);
            
            // The sprite is fitted to the rectangle and then centred using its new size. The
            // rectangle then takes the sprite's resulting width and height, so the press and
            // collision area matches what is drawn.
            boxSprite.Resize(_boxRectangle.Width, _boxRectangle.Height, false, true);
            boxSprite.Location = _boxRectangle.ScreenRect.RelativeCenter - boxSprite.ScreenRect.RelativeCenter;
            boxSprite.ChangeParentTo(_boxRectangle, false);

            _boxRectangle.Width = boxSprite.Width;
            _boxRectangle.Height = boxSprite.Height;
            
            // Each pulse of the repeating timer flips the highlight, so it blinks on and off every
            // interval until StopFlashing is called.
            _flashTimer.Interval = 250;
            _flashTimer.Repeats = true;
            _flashTimer.ActivityTimerEventHandler += FlashTimePulsed;
        }

        private void BoxPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            _boxRectangle.ZIndex = PressedZIndex;
            // Subscribers receive the OptionBox as sender, not the rectangle.
            _pressBegan.RaiseEvent(this, pressEventArgs);
        }

        private void BoxPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            // Raised before the Picked check, so a handler that marks this box Picked during the
            // release decides whether the box slides home.
            _pressEnded.RaiseEvent(this, pressEventArgs);

            if (!(Picked && Correct))
            {
                // The handler is added after SlideTo starts and removes itself when called, so
                // repeated drags never stack subscriptions.
                _boxRectangle.SlideTo(_homeLocation, 500);
                _boxRectangle.MoveCompleted += BoxRectangleMoveCompleted;
            }
            else
            {
                // A picked correct box stays where it was dropped; the handler is called directly
                // only to restore the home z-index.
                BoxRectangleMoveCompleted(_boxRectangle, null);
            }
        }

        private void BoxPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            // Keeps the press point at the rectangle's centre while dragging.
            _boxRectangle.Location = pressEventArgs.Point - _boxRectangle.ScreenRect.RelativeCenter;
            _pressMoved.RaiseEvent(this, pressEventArgs);
        }

        private void BoxRectangleMoveCompleted(object sender, EventArgs e)
        {
            _boxRectangle.MoveCompleted -= BoxRectangleMoveCompleted;
            _boxRectangle.ZIndex = _homeZIndex;
        }

        private void FlashTimePulsed(object sender, ActivityTimerEventArgs e)
        {
            _boxHighlight.Visible = !_boxHighlight.Visible;
        }

        public bool IsCollidingWith(ISprite sprite)
        {
            return _boxRectangle.IsCollidingWith(sprite);
        }

        public void Disable()
        {
            _boxRectangle.Disable();
        }

        /// <summary>
        /// Drops the audio reference rather than disposing it.
        /// </summary>
        public virtual void Dispose()
        {
            _flashTimer.Dispose();
            _boxRectangle.Dispose();
            _boxDropShadow.Dispose();
            BoxAudio = null;
        }

        public void StartFlashing()
        {
            _flashTimer.Start();
        }

        /// <summary>
        /// Hides the highlight after stopping, because the timer may stop while the highlight is
        /// visible.
        /// </summary>
        public void StopFlashing()
        {
            _flashTimer.Stop();
            Unhighlight();
        }

        public void Highlight()
        {
            _boxHighlight.Visible = true;
        }

        public void Unhighlight()
        {
            _boxHighlight.Visible = false;
        }
    }

    public class GraphicOptionBox : OptionBox
    {
        private readonly IGraphic _boxGraphic;

        /// <summary>
        /// The grayed state is read straight from the graphic, so it reflects any earlier
        /// GrayBoxSprite call.
        /// </summary>
        public override bool IsGrayed { get { return _boxGraphic.IsGrayed; } }

        public GraphicOptionBox(IMediaSet mediaSet, 
            IRectangleFactory rectangleFactory, 
            IGraphicFactory graphicFactory, 
            IAudioFactory audioFactory, 
            IActivityTimerFactory timerFactory, 
            OptionBoxData boxData) : base(mediaSet, rectangleFactory, graphicFactory, audioFactory, timerFactory, boxData)
        {
            _boxGraphic = graphicFactory.Create(mediaSet, boxData.BoxSpriteName);
        }

        public override void GrayBoxSprite()
        {
            _boxGraphic.Gray();
        }

        public override void Dispose()
        {
            _boxGraphic.Dispose();
            base.Dispose();
        }

        public override void Initialize()
        {
            InitializeWithBoxSprite(_boxGraphic);
        }

        public override WaitEvent[] Download()
        {
            var events = base.Download().ToList();
            events.Add(_boxGraphic.Download());

            return events.ToArray();
        }
    }

    public class AnimationOptionBox : OptionBox
    {
        private readonly IAnimation _boxAnimation;

        public override bool IsGrayed { get { return _boxAnimation.IsGrayed; } }

        public AnimationOptionBox(IMediaSet mediaSet, 
            IRectangleFactory rectangleFactory, 
            IGraphicFactory graphicFactory, 
            IAnimationFactory animationFactory, 
            IAudioFactory audioFactory, 
            IActivityTimerFactory timerFactory, 
            OptionBoxData boxData) : base(mediaSet, rectangleFactory, graphicFactory, audioFactory, timerFactory, boxData)
        {
            _boxAnimation = animationFactory.Create(mediaSet, boxData.BoxSpriteName);
        }

        public override void GrayBoxSprite()
        {
            _boxAnimation.Gray();
        }

        /// <summary>
        /// Passing true fills the rectangle white behind the animation. Loop is set after
        /// initialization, and playback starts only when Play is called.
        /// </summary>
        public override void Initialize()
        {
            InitializeWithBoxSprite(_boxAnimation, true);
            _boxAnimation.Loop = true;
        }

        public override WaitEvent[] Download()
        {
            var events = base.Download().ToList();
            events.Add(_boxAnimation.Download());

            return events.ToArray();
        }

        public override void Dispose()
        {
            _boxAnimation.Dispose();
            base.Dispose();
        }

        public void Play()
        {
            _boxAnimation.Play();
        }

        public void Stop()
        {
            _boxAnimation.Stop();
        }
    }
}
