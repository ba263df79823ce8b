/*
 * Shows microphone loudness through a graphic in one of three modes: scaling one bar's height,
 * resizing the whole graphic, or lighting a row of copies of the graphic. In live mode the
 * microphone's VolumeLevelUpdated feeds AudioGraph.OnSample, and the graph's MaximumCalculated
 * event drives _graph_MaximumCalculated. That handler updates the graphics and re-raises the
 * sample as a 0 to 100 integer through MicrophoneInputChanged. In fake mode RandomAudioInput is
 * registered with the StateManager and calls the same handler with random values. The constructor
 * calls Start itself, Stop unhooks the source and pushes a zero sample before hiding, and Dispose
 * detaches the graph.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Recording;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using QuaviTix;
using Uniject.ActivityFramework;
using Math = System.Math;

namespace Imagine.Activities.Sprites
{
	public class MicVisualizer : Sprite, IMicVisualizer
	{
        /// <summary>
        /// Initialized with an empty delegate so the event has a target before any subscriber
        /// attaches.
        /// </summary>
        public event EventHandler<MicrophoneInputChangedEventArgs> MicrophoneInputChanged = delegate { };

        /// <summary>
        /// Built in the constructor with the notification threshold and set to null by
        /// Dispose(true).
        /// </summary>
        protected AudioGraph _graph;

        private readonly IGraphic _visualizationGraphic;
        /// <summary>
        /// Only built in MULTIPLE_BARS mode and stays null in the other modes, so every member that
        /// walks it checks for null first.
        /// </summary>
        protected readonly List<IGraphic> _visualizationGraphicList;
        private readonly VisualizationType? _visualizationType;
        private readonly IMicrophone _microphone;

        private bool _visible;
        /// <summary>
        /// This field and _count are used only by the fake sampling path, and Reset zeroes both.
        /// </summary>
        private float _maxValue;
        private int _count;

        /// <summary>
        /// Copied into the AudioGraph when the graph is built. Later changes, such as the value 5
        /// set in Start for fake sampling, only affect RandomAudioInput's own counting.
        /// </summary>
        private uint NotificationThreshold { get; set; }
        

        private bool _useFakeSampling;
        private bool _disposed;

        public MicVisualizer(
            IGraphic visualizationGraphic, 
            IMediaSet mediaSet,
            string visualizationGraphicMediaName, 
            VisualizationType visualizationType, 
            IRectangleController rectangleController,
            GraphicFactory graphicFactory,
            StateManager stateManager,
            LayoutManager layoutManager, 
            TweenFactory tweenFactory,
            IMicrophone microphone,
            int numberOfGraphics = 1, 
            double xOffset = 0, 
            double yOffset = -0.5, 
            ISprite parent = null, 
            uint notificationThreshhold = 2,
            bool useFakeSampling = false) : base(visualizationGraphicMediaName, parent, rectangleController, layoutManager, tweenFactory, stateManager)
	    {
		    _visualizationType = visualizationType;
		    _visualizationGraphic = visualizationGraphic;
	        _microphone = microphone;
            _useFakeSampling = useFakeSampling;
            NotificationThreshold = notificationThreshhold;

	        // The horizontal step between bars is at least the graphic's natural width plus 2, so
	        // bars cannot overlap horizontally. A graphic 10 wide with xOffset 0 gives a step of
	        // 12, while an xOffset of 30 keeps 30.
	        XOffset = Math.Max(_visualizationGraphic.NaturalWidth + 2, xOffset);

	        YOffset = yOffset;

	        // In bar mode the template graphic stays hidden and only serves as the anchor. Each
	        // created bar i sits at the template position plus i steps, so with the default
	        // yOffset of -0.5, bar 3 has its Y reduced by 1.5.
	        if (_visualizationType == VisualizationType.MULTIPLE_BARS)
	        {
	            _visualizationGraphic.Visible = false;
	            var numberOfGraphicsToAdd = numberOfGraphics;
                _visualizationGraphicList = new List<IGraphic>();

                for (var i = 0; i < numberOfGraphicsToAdd; i++)
                {
                    var graphic = graphicFactory.Create(mediaSet, visualizationGraphicMediaName, null, false);
                    // Bars start hidden and are shown only when a sample lights them in
                    // _graph_MaximumCalculated.
                    graphic.Visible = false;
                    graphic.Location = new Point(_visualizationGraphic.X + (i * XOffset), _visualizationGraphic.Y + (i * YOffset));
                    _visualizationGraphicList.Add(graphic);
                }
	        }
	        else
	        {
				// The other modes resize the single graphic, so its registration point is centered
				// first.
				_visualizationGraphic.CenterRegPoint(false);
	        }

            _graph = new AudioGraph()
            {
                NotificationThreshold = NotificationThreshold
            };

            // In live mode this event is the only path from microphone samples to the graphics.
            _graph.MaximumCalculated += _graph_MaximumCalculated;

            // Sampling begins as soon as the object is built, so callers do not need to call
            // Start.
            Start();
	    }

        public override SpriteType SpriteType
        {
            get { return SpriteType.MicVisualizer; }
        }

        public override int NaturalWidth
        {
            get
            {
                if (_visualizationGraphic != null)
                {
                    return _visualizationGraphic.NaturalWidth;
                }
                return 0;
            }
        }

        public override int NaturalHeight
        {
            get
            {
                if (_visualizationGraphic != null)
                {
                    return _visualizationGraphic.NaturalHeight;
                }
                return 0;
            }
        }

        public override Point Location
        {
            get
            {
                if (_visualizationGraphic != null)
                    return _visualizationGraphic.Location;
                return base.Location;
            }

            // Setting Location does nothing when there is no main graphic. Otherwise the bars are
            // laid out again from the new main position with the constructor's i-times-offset
            // rule, so the row keeps its shape.
            set
            {
                if (_visualizationGraphic != null)
                {
                    _visualizationGraphic.Location = value;
                    if (_visualizationGraphicList != null)
                    {
                        for (int i = 0; i < _visualizationGraphicList.Count; i++)
                        {
                            var graphic = _visualizationGraphicList[i];
                            graphic.Location = new Point(_visualizationGraphic.X + (i * XOffset),
                                _visualizationGraphic.Y + (i * YOffset));
                        }
                    }
                }
            }
        }

        public override Point RegPoint
        {
            get
            {
                if (_visualizationGraphic != null)
                {
                    return _visualizationGraphic.RegPoint;
                }
                return base.RegPoint;
            }
            set
            {
                if (_visualizationGraphic != null)
                {
                    _visualizationGraphic.RegPoint = value;
                    if (_visualizationGraphicList != null)
                    {
                        for (int i = 0; i < _visualizationGraphicList.Count; i++)
                        {
                            var graphic = _visualizationGraphicList[i];
                            // Every bar shares the main graphic's registration point.
                            graphic.RegPoint = value;
                        }
                    }
                }
            }
        }

        public double XOffset { get; private set; }

        public double YOffset { get; private set; }

        public override bool Visible
        {
            get { return _visible; }
            // Showing makes the main graphic visible only outside bar mode, because in bar mode
            // the bars appear only through samples. Hiding turns off the main graphic and every
            // bar.
            set
            {
                _visible = value;
                if (_visualizationType != VisualizationType.MULTIPLE_BARS)
                {
                    _visualizationGraphic.Visible = value;
                }
                if (!_visible)
                {
                    _visualizationGraphic.Visible = false;
                    if (_visualizationGraphicList != null)
                    {
                        foreach (var graphic in _visualizationGraphicList)
                        {
                            graphic.Visible = false;
                        }
                    }
                }
            }
        }

        public override int ZIndex
        {
            get
            {
                if (_visualizationGraphic != null)
                    return _visualizationGraphic.ZIndex;
                return base.ZIndex;
            }
            set
            {
                if (_visualizationGraphic != null)
                {
                    _visualizationGraphic.ZIndex = value;
                    if (_visualizationGraphicList != null)
                    {
                        foreach (var graphic in _visualizationGraphicList)
                        {
                            graphic.ZIndex = value;
                        }
                    }
                }
            }
        }

        public void Start()
        {

            // In bar mode the template graphic stays hidden here too.
            if (_visualizationType != VisualizationType.MULTIPLE_BARS)
            {
                _visualizationGraphic.Visible = true;
            }

            if (_useFakeSampling)
            {
                // With this value, fake sampling emits one random sample for every five calls of
                // RandomAudioInput.
                NotificationThreshold = 5;
                StateManager.RegisterAction(RandomAudioInput);
            }
            else
            {
                // In live mode each microphone volume update goes to the graph, which raises
                // MaximumCalculated in turn.
                _microphone.VolumeLevelUpdated += _graph.OnSample;
            }
        }

        public void Stop()
        {
            if (_useFakeSampling)
            {
                StateManager.UnRegisterAction(RandomAudioInput);
            }
            else
            {
                _microphone.VolumeLevelUpdated -= _graph.OnSample;
            }

            // Pushing a zero sample through the handler reports a value of 0 to
            // MicrophoneInputChanged subscribers before the sprite is hidden.
            _graph_MaximumCalculated(this, new MaxSampleEventArgs(0));
            Visible = false;
        }

        public void Reset()
        {
            _count = 0;
            _maxValue = 0;
        }

        private void RandomAudioInput()
        {
            // A new Random is created on each call. Next(100) yields 0 to 99, so _maxValue ranges
            // from 0 to 0.99.
            var rand = new Random();
            _maxValue = (rand.Next(100)/100f);
            _count++;


            // A threshold of 0 disables notifications. With a threshold of 5, the fifth call emits
            // the latest random value and Reset starts the count over.
            if (_count >= NotificationThreshold && NotificationThreshold > 0)
            {
                var audioInputEventArgs = new MaxSampleEventArgs(_maxValue);
                _graph_MaximumCalculated(this, audioInputEventArgs);
                Reset();
            }
        }
		
		protected override void Dispose(bool disposing)
		{
		    // The flag turns repeated Dispose calls into no-ops. Managed cleanup runs only when
		    // disposing is true, but the flag is set and base disposal runs either way.
		    if (!_disposed)
		    {
		        if (disposing)
		        {
		            _graph.MaximumCalculated -= _graph_MaximumCalculated;
                    _microphone.VolumeLevelUpdated -= _graph.OnSample;
		            _graph = null;
		        }

		        _disposed = true;
		        base.Dispose(disposing);
		    }
		}

	    private void _graph_MaximumCalculated(object sender, MaxSampleEventArgs e)
	    {			
	        // Graphics are updated only when a main graphic exists, but MicrophoneInputChanged is
	        // raised in both cases.
	        if (_visualizationGraphic != null)
	        {
	            double sample;
	            if (_visualizationType != null)
	                switch (_visualizationType)
	                {
	                    case VisualizationType.MULTIPLE_BARS:
	                        sample = e.Sample + (1/(1/e.Sample));
	                        // amount is how many bars to light: bars whose 1-based position is at
	                        // most amount are shown and the rest hidden. With 4 bars, a sample
	                        // value of 1.0 gives amount 2 and shows bars 1 and 2.
	                        double amount = _visualizationGraphicList.Count*(sample/2);
	                        for (int i = 1; i <= _visualizationGraphicList.Count; i++)
	                        {
	                            if (i <= amount)
	                            {
	                                _visualizationGraphicList[i - 1].Visible = true;
	                            }
	                            else
	                            {
	                                _visualizationGraphicList[i - 1].Visible = false;
	                            }
	                        }
	                        break;
	                    case VisualizationType.VOLUME_BAR:
	                        sample = e.Sample + (1/(1/e.Sample));
	                        // The height becomes the natural height scaled by the sample, and the
	                        // registration point is then re-centered on the new size.
	                        _visualizationGraphic.Height = (sample)*_visualizationGraphic.NaturalHeight;
	                        _visualizationGraphic.CenterRegPoint(false);
	                        break;
	                    case VisualizationType.WHOLE_OBJECT:
	                        _visualizationGraphic.Resize(Math.Abs(1-(e.Sample + (1/(1/e.Sample)))), _visualizationGraphic.NaturalHeight);
	                        break;
	                }
	        }

	        if (MicrophoneInputChanged != null)
	        {
	            // Value is the raw sample times 100 converted to int, so a sample of 0.42 is
	            // reported as 42.
	            MicrophoneInputChanged(this, new MicrophoneInputChangedEventArgs
	            {
	                Value = Convert.ToInt32(e.Sample*100)
	            });
	        }
	    }
	}
}
