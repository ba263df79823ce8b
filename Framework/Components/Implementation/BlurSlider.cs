/*
 * Couples an image carrying a blur effect with a horizontal slider whose knob position maps
 * linearly onto a blur amount between rangeMin and rangeMax. The constructor builds the image, the
 * slider background as its child, and the bar and knob as children of the background. Layout must
 * run before dragging gives meaningful values, because only Layout sets the drag rectangle and the
 * _sliderMin and _sliderMax bounds the mapping divides by. Layout runs either directly or through
 * the Image, SliderBar or Slider setter. Each knob move recomputes StDev and reapplies the blur,
 * and downloading and visibility act on all four graphics.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    public class BlurSlider : IDisposable, IBlurSlider
    {
        private IGraphic _image, _slider, _sliderBar, _sliderBackground;

        private readonly int _rangeMax;
        private readonly int _rangeMin;

        /// <summary>
        /// Left and right edges of the drag rectangle, written only by Layout.
        /// </summary>
        private double _sliderMin;
        private double _sliderMax;

        public event EventHandler BlurChanged;

        private Point _sliderOriginLocation;

        public int StDev { get; private set; }

        private bool _isVisible = true;

        public BlurSlider(IMediaSet mediaSet, IGraphicFactory graphicFactory, string imageName, Point imageLocation,
            string sliderName, string sliderBarName, string sliderBackgroundName,
            Point sliderLocation, Point sliderBarLocation,
            int rangeMin, int rangeMax)
        {
            // The blur starts at the range minimum until the knob moves or Layout reapplies it.
            StDev = _rangeMin = rangeMin;
            _rangeMax = rangeMax;

            _image = graphicFactory.Create(mediaSet, imageName);
            // Blur casts HighlightEffect back to BlurEffect, so any image put in place needs one;
            // the Image setter installs a new one for the same reason.
            _image.HighlightEffect = new BlurEffect();
            _image.Location = imageLocation;

            _sliderBackground = graphicFactory.Create(mediaSet, sliderBackgroundName, _image);
            _sliderBackground.Location = sliderLocation;

            _sliderBar = graphicFactory.Create(mediaSet, sliderBarName, _sliderBackground);
            _sliderBar.Location = sliderBarLocation;

            _slider = graphicFactory.Create(mediaSet, sliderName, _sliderBackground);
            // Only the knob is enabled and made draggable here.
            _slider.Enable();
            _slider.Dragging.IsEnabled = true;
            _slider.PressMoved += OnSliderMoved;
        }

        private void OnSliderMoved(object sender, PressEventArgs locationArgs)
        {
            // Linear map from knob X to the range: with drag edges 100 and 300, range 0 to 20 and
            // X at 150, (50 * 20 / 200) + 0 gives 5; the int cast truncates toward zero.
            StDev = (int)((_slider.X - _sliderMin) * (_rangeMax - _rangeMin) / (_sliderMax - _sliderMin) + _rangeMin);
            Blur();
        }

        public void Dispose()
        {
            _image.Dispose();
            _sliderBackground.Dispose();
            _sliderBar.Dispose();
            _slider.Dispose();
            _slider.PressMoved -= OnSliderMoved;
        }

        public void Layout()
        {
            var halfSliderBarHeight = _sliderBar.Height / 2.0;

            var sliderBarPosition = _sliderBar.Location.Y + halfSliderBarHeight;
            var halfSliderHeight = _slider.Height / 2.0;
            // Puts the knob at the bar's left edge, vertically centred on the bar.
            _slider.Location = _sliderOriginLocation = new Point(_sliderBar.Location.X, sliderBarPosition - halfSliderHeight);
            // A zero-height rectangle keeps dragging horizontal, and its width, bar minus knob,
            // keeps the knob inside the bar.
            _slider.Dragging.Rect = new Rect(_sliderOriginLocation.X, _sliderOriginLocation.Y, _sliderBar.Width - _slider.Width, 0);

            _sliderMin = _slider.Dragging.Rect.Left;
            _sliderMax = _slider.Dragging.Rect.Right;

            // Reapplies the current StDev; the knob has just been moved to the origin, but StDev
            // is not recomputed from it.
            Blur();
        }

        public IGraphic Image
        {
            get { return _image; }
            set
            {
                _image = value;
                _image.HighlightEffect = new BlurEffect();
                Layout();
            }
        }

        public IGraphic SliderBackground
        {
            get { return _sliderBackground; }
            set
            {
                // Unlike the other setters this does not call Layout, which reads the bar and knob
                // but not the background.
                _sliderBackground = value;
            }
        }

        public IGraphic SliderBar
        {
            get { return _sliderBar; }
            set
            {
                _sliderBar = value;
                Layout();
            }
        }

        public IGraphic Slider
        {
            get { return _slider; }
            set
            {
                // Moves the handler from the old knob to the new one so only the current knob
                // drives the blur.
                _slider.PressMoved -= OnSliderMoved;
                _slider = value;
                _slider.Dragging.IsEnabled = true;
                _slider.PressMoved += OnSliderMoved;
                Layout();
            }
        }

        public WaitEvent[] Download()
        {
            List<WaitEvent> waitEvents = new List<WaitEvent>
                                             {
                                                 _image.Download(),
                                                 _slider.Download(),
                                                 _sliderBar.Download(),
                                                 _sliderBackground.Download()
                                             };
            return waitEvents.ToArray();
        }

        /// <summary>
        /// Downloaded once the image, the slider, its bar and its background all are.
        /// </summary>
        public bool IsDownloaded
        {
            get { return _image.IsDownloaded && _slider.IsDownloaded && _sliderBar.IsDownloaded && _sliderBackground.IsDownloaded; }
        }

        /// <summary>
        /// Starts the four downloads and gives one event that finishes when all are done.
        /// </summary>
        DownloadWaitEvent IDownloadable.Download()
        {
            // The per-graphic wait events returned by the public Download are discarded here.
            Download();
            return new DownloadWaitEvent(this);
        }

        public void Enable() { _slider.Enable(); }
        public void Disable() { _slider.Disable(); }

        public bool IsEnabled
        {
            get { return _slider.IsEnabled; }
        }

        public bool Visible
        {
            // Returns the last value set, not a reading of the graphics.
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                _image.Visible = value;
                _slider.Visible = value;
                _sliderBar.Visible = value;
                _sliderBackground.Visible = value;
            }
        }

        private void Blur()
        {
            ((BlurEffect)_image.HighlightEffect).BlurAmount = StDev;
            _image._Highlight();
        }

        public void SetPercentageOfSliderDraggable(double percentageDraggable)
        {
            if (percentageDraggable < 0 || percentageDraggable > 1)
                throw new ArgumentException("Value must be between 0-1");

            // Shortens the drag rectangle from the origin set by the last Layout, e.g. bar 200,
            // knob 20, fraction 0.5 gives 90. _sliderMin and _sliderMax keep the full track, so
            // with range 0 to 20 the knob can then reach only about 10.
            var sliderSpace = (_sliderBar.Width - _slider.Width) * percentageDraggable;
            _slider.Dragging.Rect = new Rect(_sliderOriginLocation.X, _sliderOriginLocation.Y, sliderSpace, 0);
        }
    }
}
