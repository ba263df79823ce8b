/*
 * Runs a colouring activity in which a child picks a line-art picture from a scrolling strip of
 * thumbnails and colours it with a crayon brush. The colour comes from preset swatches or from
 * three RGB sliders. State 1 creates every sprite and sound, places them and wires their handlers.
 * For the tutorial data set only, it then plays a scripted demo where a crayon cursor picks a
 * swatch, scribbles, drags a slider, erases and scrolls the strip. State 2 opens a timed
 * free-drawing session with idle timeouts and a one-time prompt after five strokes. The handlers
 * share _playing, _currentImage and each slider's "Color" var: sliders hold positions, and
 * SlidersToColors and ColorUpdate turn those into the preview and brush colour.
 */
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Imagine.Activities.ArtWithAPurpose
{
    /// <summary>
    /// Activity whose State-tagged methods are entered with StateManager.Interaction naming the
    /// current step. Cases that call WaitFor hand StateManager a pending animation, narration or
    /// delay to wait on, and the audio callbacks near the end drive highlighting from narration
    /// names.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.ADC, ReleaseVisibility.Show)]
    [ProductFeature(Product.KwA)]
    public class ArtWithAPurpose : Activity
    {
        #region Constants

        /// <summary>
        /// The activity's state numbers.
        /// </summary>
        private static class StateNumber
        {
            /// <summary>
            /// Values given to the State attributes and to StateManager.GoToState.
            /// </summary>
            public const Int32 One = 1;
            public const Int32 Two = 2;
        }

        /// <summary>
        /// Interaction numbers, in the order the state methods run through them. Repeat is the
        /// value StateManager.Interaction reads while wait events are pending.
        /// </summary>
        private static class Interactions
        {
            /// <summary>
            /// While a wait is pending, state 1's Repeat case reads StateManager.WaitInteraction to
            /// learn which step is still waiting.
            /// </summary>
            public const Int32 Repeat = -1;
            public const Int32 Zero = 0;
            public const Int32 One = 1;
            public const Int32 Two = 2;
            public const Int32 Three = 3;
            public const Int32 Four = 4;
            public const Int32 Five = 5;
            /// <summary>
            /// Values 6 to 39 name the tutorial steps of state 1. They are reached only when the
            /// tutorial plays, because interaction Four otherwise leaves for state 2.
            /// </summary>
            public const Int32 APPFiveStroke = 6;
            public const Int32 APPFiveStrokeZero = 7;
            public const Int32 APPFiveStrokeOne = 8;
            public const Int32 APPFiveStrokeTwo = 9;
            public const Int32 APPFiveStrokeThree = 10;
            public const Int32 APPFiveStrokeFour = 11;
            public const Int32 APPFiveStrokeFive = 12;
            public const Int32 APPFiveStrokeSix = 13;
            public const Int32 APPFiveStrokeSeven = 14;
            public const Int32 APPFiveStrokeEight = 15;
            public const Int32 APPFiveStrokeNine = 16;
            public const Int32 APPFiveStrokeTen = 17;
            public const Int32 APPFiveStrokeEleven = 18;
            public const Int32 APPFiveStrokeTwelve = 19;
            public const Int32 APPFiveStrokeThirteen = 20;
            public const Int32 APPFiveStrokeFourteen = 21;
            public const Int32 APPFiveStrokeFifteen = 22;
            public const Int32 APPFiveStrokeSixteen = 23;
            public const Int32 APPFiveStrokeSeventeen = 24;
            public const Int32 APPFiveStrokeEighteen = 25;
            public const Int32 APPFiveStrokeNineteen = 26;
            public const Int32 APPFiveStrokeTwenty = 27;
            public const Int32 APPFiveStrokeTwentyOne = 28;
            public const Int32 APPFiveStrokeTwentyTwo = 29;
            public const Int32 APPFiveStrokeTwentyThree = 30;
            public const Int32 APPFiveStrokeTwentyFour = 31;
            public const Int32 APPFiveStrokeTwentyFive = 32;
            public const Int32 APPFiveStrokeTwentySix = 33;
            public const Int32 APPFiveStrokeTwentySeven = 34;
            public const Int32 APPFiveStrokeTwentyEight = 35;
            public const Int32 APPFiveStrokeTwentyNine = 36;
            public const Int32 APPFiveStrokeThirty = 37;
            public const Int32 APPFiveStrokeThirtyOne = 38;
            public const Int32 APPFiveStrokeThirtyTwo = 39;
            // State 2's nudge, the interaction after Zero, so the drawing session waits at 2 (the
            // one the test draws in) and each stroke comes back to it through the nudge.
            public const Int32 APPFifteenSecOutFirst = 1;
        }

        /// <summary>
        /// Full images sit on a lower layer than the crayon cursor, which interaction Four puts at
        /// ZIndex 1000.
        /// </summary>
        private const Int32 IMAGE_ZINDEX = -1;

        /// <summary>
        /// Left and right X limits of each slider's horizontal drag track.
        /// ConvertSliderPositionToRGB maps this 140 px span onto one colour channel.
        /// </summary>
        private const Double SLIDER_MIN = 305;
        private const Double SLIDER_MAX = 445;

        /// <summary>
        /// Each time _currentImage changes, the new image is moved here and the old one is sent
        /// offscreen.
        /// </summary>
        private readonly Point FULL_IMAGE_POS = new Point(88, 58);
        /// <summary>
        /// The three visible slots of the strip, indexed by a thumbnail's Position var. Positions
        /// of 3 and above have no entry here and are sent offscreen.
        /// </summary>
        private readonly Point[] THUMBNAILS_POS = { new Point(600, 98), new Point(600, 212), new Point(600, 332) };

        #endregion

        #region Members

        #region Private Members

        /// <summary>
        /// Built in the same order as _thumbnails, and both lists drop index 0 together in the
        /// tutorial. ThumbnailChanged pairs them by media name, not by index.
        /// </summary>
        protected List<IDrawableGraphic> _fullImages;
        /// <summary>
        /// The one full image enabled at FULL_IMAGE_POS. Strokes, the eraser and the tutorial's
        /// forced drawing all act on it.
        /// </summary>
        private IDrawableGraphic _currentImage;

        /// <summary>
        /// After interaction Four each thumbnail carries an "Audio" var (the clip it plays when
        /// pressed) and a "Position" var (its slot in the strip).
        /// </summary>
        protected List<IGraphic> _thumbnails;
        private IGraphic _arrowDown;
        private IGraphic _arrowUp;
        private IGraphic _background;
        /// <summary>
        /// Demo crayon moved by the tutorial. Its overlay is created as a child of it, and state 2
        /// gives both the same registration point.
        /// </summary>
        private IGraphic _crayonCursor;
        private IGraphic _crayonCursorOverlay;
        private IGraphic _eraser;
        /// <summary>
        /// Each slider keeps its channel value in Vars["Color"] as an unrounded double from 0 to
        /// 255, derived from its X.
        /// </summary>
        private IGraphic _sliderBlue;
        private IGraphic _sliderGreen;
        private IGraphic _sliderRed;
        private IGraphic _swatchBlack;
        private IGraphic _swatchBlue;
        private IGraphic _swatchBrown;
        private IGraphic _swatchGray;
        private IGraphic _swatchGreen;
        private IGraphic _swatchOrange;
        private IGraphic _swatchPink;
        private IGraphic _swatchPurple;
        private IGraphic _swatchRed;
        private IGraphic _swatchWhite;
        private IGraphic _swatchYellow;

        /// <summary>
        /// Always five clips, filled by PopulateImageLists whatever the picture count.
        /// </summary>
        protected List<IAudio> _thumbnailAudios;

        private IAudio _music;
        protected IAudio _instruct1;
        protected IAudio _instruct2;
        protected IAudio _instruct3;
        protected IAudio _instruct4;
        protected IAudio _instruct5;
        /// <summary>
        /// Narration 6 is wrapped in an AudioSequence, unlike the other narrations, but is passed
        /// to PlayInstruction the same way.
        /// </summary>
        protected AudioSequence _instruct6;
        protected IAudio _instruct7;
        protected IAudio _instruct8;
        protected IAudio _instruct9;
        protected IAudio _instruct10;
        /// <summary>
        /// Colour-name clips, each played by ChangeSwatch when its swatch is pressed.
        /// </summary>
        protected IAudio _black;
        protected IAudio _blue;
        protected IAudio _brown;
        protected IAudio _gray;
        protected IAudio _green;
        protected IAudio _orange;
        protected IAudio _pink;
        protected IAudio _purple;
        protected IAudio _red;
        protected IAudio _white;
        protected IAudio _yellow;
        
        private IAudio _sliderSfx;
        private IAudio _picSelectionSfx;
        private IAudio _scribbleSfx;
        private IAudio _eraseSfx;
        private IAudio _arrowSfx;
        
        /// <summary>
        /// Preview of the mixed colour. ColorUpdate sets it, and the tutorial reads it back with
        /// GetColor to tint the crayon.
        /// </summary>
        private IRectangleSprite _colorSwatchRect;

        /// <summary>
        /// Counts finished strokes made while _playing. In this class only PlayWantColorMoreAudio
        /// reads it.
        /// </summary>
        protected int _clicks;
        /// <summary>
        /// Created only when state 2 starts, so it is null before then. Dispose checks for that.
        /// </summary>
        private IActivityTimer _allowedDrawTimer;
        /// <summary>
        /// Recreated each time narration 9 starts, and disposed first if a previous one exists.
        /// </summary>
        private IActivityTimer _letsGoTimer;

        /// <summary>
        /// The arrow, swatch, thumbnail, eraser and stroke handlers return early while this is
        /// false. It is set true at tutorial step Five and at the start of state 2, and false at
        /// step ThirtyOne and in ActivityComplete.
        /// </summary>
        private Boolean _playing;
        /// <summary>
        /// Latch for the want-more prompt. Once PlayWantColorMoreAudio sets it, it stays true.
        /// </summary>
        protected bool _firstTimeFiveClicks;

        #endregion

        #region Protected Members

        /// <summary>
        /// These protected getters return whatever the private field holds, which is null until
        /// interaction Zero of state 1 has created the sprite.
        /// </summary>
        protected IDrawableGraphic CurrentImage
        {
            get { return _currentImage; }
        }

        protected IGraphic SwatchYellow
        {
            get { return _swatchYellow; }
        }

        protected IGraphic SwatchWhite
        {
            get { return _swatchWhite; }
        }

        protected IGraphic SwatchRed
        {
            get { return _swatchRed; }
        }

        protected IGraphic SwatchPurple
        {
            get { return _swatchPurple; }
        }

        protected IGraphic SwatchPink
        {
            get { return _swatchPink; }
        }

        protected IGraphic SwatchOrange
        {
            get { return _swatchOrange; }
        }

        protected IGraphic SwatchGreen
        {
            get { return _swatchGreen; }
        }

        protected IGraphic SwatchGray
        {
            get { return _swatchGray; }
        }

        protected IGraphic SwatchBrown
        {
            get { return _swatchBrown; }
        }

        protected IGraphic SwatchBlue
        {
            get { return _swatchBlue; }
        }

        protected IGraphic SwatchBlack
        {
            get { return _swatchBlack; }
        }

        protected IGraphic SliderRed
        {
            get { return _sliderRed; }
        }

        protected IGraphic SliderGreen
        {
            get { return _sliderGreen; }
        }

        protected IGraphic SliderBlue
        {
            get { return _sliderBlue; }
        }

        protected IGraphic Eraser
        {
            get { return _eraser; }
        }

        protected IGraphic ArrowUpGraphic
        {
            get { return _arrowUp; }
        }

        protected IGraphic ArrowDownGraphic
        {
            get { return _arrowDown; }
        }

        protected List<IGraphic> Thumbnails
        {
            get { return _thumbnails; }
        }

        /// <summary>
        /// Float copies of the slider limits, converted from the double constants.
        /// </summary>
        protected float SliderMin
        {
            get { return (float) SLIDER_MIN; }
        }

        protected float SliderMax
        {
            get { return (float)SLIDER_MAX; }
        }

        #endregion

        #endregion

        #region Public Interface

        /// <summary>
        /// Does no set-up of its own. All sprites and sounds are created in interaction Zero of
        /// state 1.
        /// </summary>
        public ArtWithAPurpose(ActivityDependencies dependencies) : base(dependencies)
        { }

        /// <summary>
        /// Set-up plus tutorial. Zero creates assets, One places them, Two wires input and sets the
        /// first colour, Three plays the introduction, and Four lays out the strip and image. Four
        /// then either jumps to state 2 or continues into the scripted demo, which ends by
        /// switching to state 2 at step ThirtyTwo.
        /// </summary>
        [State(StateNumber.One)]
        public void State1_InitializationAndTutorial()
        {
            switch (StateManager.Interaction)
            {
                case Interactions.Repeat:
                    // WaitInteraction names the step whose wait is still running, so these
                    // branches act on each repeat call while that step's crayon animation plays.
                    switch (StateManager.WaitInteraction)
                    {
                        // These are the scribble steps: Three to Eight with the first colour, and
                        // Fourteen to Eighteen after the slider demo changes it.
                        case Interactions.APPFiveStrokeThree:
                        case Interactions.APPFiveStrokeFour:
                        case Interactions.APPFiveStrokeFive:
                        case Interactions.APPFiveStrokeSix:
                        case Interactions.APPFiveStrokeSeven:
                        case Interactions.APPFiveStrokeEight:
                        case Interactions.APPFiveStrokeFourteen:
                        case Interactions.APPFiveStrokeFifteen:
                        case Interactions.APPFiveStrokeSixteen:
                        case Interactions.APPFiveStrokeSeventeen:
                        case Interactions.APPFiveStrokeEighteen:
                            // While the cursor animation repeats, paint at the cursor position
                            // relative to the image, so the demo crayon leaves a trail.
                            _currentImage.ForceDraw(new Point(_crayonCursor.X - _currentImage.X, _crayonCursor.Y - _currentImage.Y));
                            break;
                        // The green slider follows the crayon while the cursor slides right, and
                        // the brush and preview colour update live.
                        case Interactions.APPFiveStrokeTwelve:
                            // The slider knob is placed from the crayon position before any colour
                            // is computed, because the colour is derived from the knob's X.
                            TutorialSliderUpdate(_sliderGreen);
                            SlidersToColors();
                            // ColorUpdate reads only the Color vars, never X, so the vars have to
                            // be current before it runs.
                            ColorUpdate();
                            break;
                    }
                    break;

                // Initial Set Up
                case Interactions.Zero:
                    // The rectangle starts grey. Its colour is replaced in interaction Two when
                    // ColorUpdate first runs.
                    _colorSwatchRect = InitializeRectangleSprite();
                    _colorSwatchRect.Width = 90;
                    _colorSwatchRect.Height = 100;
                    _colorSwatchRect.SetColor(new Color(128, 128, 128, 255));

                    // The three lists are created before anything is added, because the tutorial
                    // branch and PopulateImageLists both append to them.
                    _thumbnails = new List<IGraphic>();
                    _fullImages = new List<IDrawableGraphic>();
                    _thumbnailAudios = new List<IAudio>();
                    
                    // Add tutorial image and thumbnails if the tutorial is active
                    if (ShouldPlayTutorial())
                    {
                        // The tutorial picture goes first in both lists so it sits at index 0,
                        // which interaction Two shows first and step TwentyFour later removes.
                        _fullImages.Add(InitializeDrawableGraphic("Image_tutorial_1"));
                        _thumbnails.Add(InitializeGraphic("Image_tutorial_1"));
                    }

                    // Virtual, so the set of pictures and clips can be replaced in a derived
                    // class. The base version appends Image{n} pairs after any tutorial image.
                    PopulateImageLists();

                    _background = InitializeGraphic("background");

                    _arrowDown = InitializeGraphic("arrow_down");
                    _arrowUp = InitializeGraphic("arrow_up");

                    _crayonCursor = InitializeGraphic("crayon_cursor");
                    // Starts with a near-white tint. The tutorial replaces it with the mixed
                    // colour at steps Two and Thirteen.
                    _crayonCursor.Effect = new FillEffect {FillColor = Colors.WhiteSmoke};
                    // Created as a child of the crayon cursor, so it follows the cursor's moves.
                    _crayonCursorOverlay = InitializeGraphic("crayon_cursor_overlay", parent:_crayonCursor);

                    _eraser = InitializeGraphic("eraser");
                    // Glow used when the eraser is highlighted, as the tutorial does in steps
                    // Nineteen to TwentyThree.
                    _eraser.HighlightEffect = new GlowEffect { GlowAmount = .025f };

                    _sliderBlue = InitializeGraphic("slider_blue");
                    _sliderGreen = InitializeGraphic("slider_green");
                    _sliderRed = InitializeGraphic("slider_red");

                    _swatchBlack = InitializeGraphic("swatch_black");
                    _swatchBlue = InitializeGraphic("swatch_blue");
                    _swatchBrown = InitializeGraphic("swatch_brown");
                    _swatchGray = InitializeGraphic("swatch_gray");
                    _swatchGreen = InitializeGraphic("swatch_green");
                    _swatchOrange = InitializeGraphic("swatch_orange");
                    _swatchPink = InitializeGraphic("swatch_pink");
                    _swatchPurple = InitializeGraphic("swatch_purple");
                    _swatchRed = InitializeGraphic("swatch_red");
                    _swatchWhite = InitializeGraphic("swatch_white");
                    _swatchYellow = InitializeGraphic("swatch_yellow");
                    
                    // Looping background music, played only once state 2 starts.
                    _music = InitializeAudio("art_area_theme_loop", AudioType.Music, looping: true);

                    // Has to run before interaction Two, because InitializeSwatch captures each
                    // colour clip's reference at that moment.
                    State1InitializeAudios();

                    _sliderSfx = InitializeAudio("Art_purpose_slidder_sfx", AudioType.Music, looping: true);
                    _picSelectionSfx = InitializeAudio("Art_purpose_pic_selection_sfx", AudioType.Music, looping: true);
                    _scribbleSfx = InitializeAudio("Art_purpose_scribble_sfx", AudioType.Music, looping: true);
                    _eraseSfx = InitializeAudio("Art_purpose_erase_sfx", AudioType.Music, looping: true);
                    _arrowSfx = InitializeAudio("Art_purpose_arrows_sfx", AudioType.Music, looping: true);

                    break;

                // Initial Positions
                case Interactions.One:
                    // Absolute layout for the fixed sprites.
                    _background.Location = new Point(0, 0);

                    _arrowDown.Location = new Point(635 ,440);
                    _arrowUp.Location = new Point(635, 35);

                    // The eraser is scaled to 53% of its size before being placed.
                    _eraser.Resize(_eraser.Width * 0.53f, _eraser.Height * 0.53f);
                    _eraser.Location = new Point(740, 470);

                    // X 375 is the midpoint of the 305 to 445 track, so each slider starts at the
                    // middle value of its channel.
                    _sliderBlue.Location = new Point(375 ,547);
                    // The height of 0 limits dragging to a horizontal track between 305 and 445 at
                    // the slider's own Y.
                    _sliderBlue.Dragging.Rect = new Rect(SLIDER_MIN, _sliderBlue.Location.Y, SLIDER_MAX - SLIDER_MIN, 0);
                    // Dragging is enabled here, but the press handlers are attached only in
                    // interaction Two.
                    _sliderBlue.Dragging.IsEnabled = true;

                    _sliderGreen.Location = new Point(375 ,510);
                    // Same track set-up as the blue slider, at the green slider's own Y.
                    _sliderGreen.Dragging.Rect = new Rect(SLIDER_MIN, _sliderGreen.Location.Y, SLIDER_MAX - SLIDER_MIN, 0);
                    _sliderGreen.Dragging.IsEnabled = true;

                    _sliderRed.Location = new Point(375, 471);
                    _sliderRed.Dragging.Rect = new Rect(SLIDER_MIN, _sliderRed.Location.Y, SLIDER_MAX - SLIDER_MIN, 0);
                    _sliderRed.Dragging.IsEnabled = true;

                    // The swatches form three rows, near Y 466, 505 and 546.
                    _swatchBlack.Location = new Point(234, 546);
                    _swatchBlue.Location = new Point(145, 505);
                    _swatchBrown.Location = new Point(57, 546);
                    _swatchGray.Location = new Point(176, 546);
                    _swatchGreen.Location = new Point(88, 505);
                    _swatchOrange.Location = new Point(175, 466);
                    _swatchPink.Location = new Point(118, 467);
                    _swatchPurple.Location = new Point(204, 505);
                    _swatchRed.Location = new Point(59, 467);
                    _swatchWhite.Location = new Point(117, 546);
                    _swatchYellow.Location = new Point(234, 466);

                    break;

                // Enable and Set Up Event Handling
                case Interactions.Two:
                    // The lambdas drop the event arguments. Each target method checks _playing
                    // itself.
                    _arrowDown.PressEnded += (s, e) => ArrowDown();
                    _arrowDown.Enable();
                    _arrowUp.PressEnded += (s, e) => ArrowUp();
                    _arrowUp.Enable();
                    _eraser.PressEnded += (s, e) => EraseCurrentImage();
                    _eraser.Enable();
                    // InitializeSlider reads slider.X to seed the slider's Color var, so it
                    // depends on interaction One having placed the sliders.
                    InitializeSlider(_sliderBlue);
                    InitializeSlider(_sliderGreen);
                    InitializeSlider(_sliderRed);
                    // Each swatch stores slider X positions, not RGB values. For example, 375 maps
                    // to 128 and 340 to 64 after rounding.
                    InitializeSwatch(_swatchBlack, _black, SLIDER_MIN, SLIDER_MIN, SLIDER_MIN);
                    // Blue is (305, 305, 445), which converts to 0, 0, 255.
                    InitializeSwatch(_swatchBlue, _blue, SLIDER_MIN, SLIDER_MIN, SLIDER_MAX);
                    InitializeSwatch(_swatchBrown, _brown, 375, 340, SLIDER_MIN);
                    InitializeSwatch(_swatchGray, _gray, 375, 375, 375);
                    InitializeSwatch(_swatchGreen, _green, SLIDER_MIN, SLIDER_MAX, SLIDER_MIN);
                    // Orange is (445, 375, 305), which converts to 255, 128 after rounding, and 0.
                    InitializeSwatch(_swatchOrange, _orange, SLIDER_MAX, 375, SLIDER_MIN);
                    InitializeSwatch(_swatchPink, _pink, SLIDER_MAX, 340, 375);
                    // Purple is (410, 340, 445): 255 * (1 - 35/140) = 191.25 rounds to 191, then
                    // 64 and 255.
                    InitializeSwatch(_swatchPurple, _purple, 410, 340, SLIDER_MAX);
                    InitializeSwatch(_swatchRed, _red, SLIDER_MAX, SLIDER_MIN, SLIDER_MIN);
                    InitializeSwatch(_swatchWhite, _white, SLIDER_MAX, SLIDER_MAX, SLIDER_MAX);
                    InitializeSwatch(_swatchYellow, _yellow, SLIDER_MAX, SLIDER_MAX, SLIDER_MIN);

                    // This must come after the image lists are filled, since the tutorial image,
                    // when present, is the first shown.
                    _currentImage = _fullImages[0];
                    
                    // With all sliders at 375 this sets every channel to 127.5, so the preview and
                    // the brushes start grey.
                    SlidersToColors();
                    ColorUpdate();

                    break;

                // Introduction
                case Interactions.Three:
                    // The introduction narration. WaitFor holds this step until it finishes.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));

                    break;

                // Initial Setup + Positions
                case Interactions.Four:
                    for (int i = 0; i < _thumbnails.Count; i++)
                    {
                        // Only the first three thumbnails get a visible slot. Others keep their
                        // initial location until an arrow press moves them, since ArrowUp and
                        // ArrowDown place them offscreen.
                        if (i < 3)
                        {
                            _thumbnails[i].Location = THUMBNAILS_POS[i];
                        }
                        // Every thumbnail is shrunk to a quarter size, including those not yet
                        // given a visible slot.
                        _thumbnails[i].Resize(0.25);
                        // Five thumbnail audios always exist, but the tutorial image takes index 0
                        // when the tutorial plays. Shifting by one keeps picture i paired with
                        // Audio i, and the tutorial thumbnail reuses the first audio.
                        _thumbnails[i].Vars["Audio"] = _thumbnailAudios[ShouldPlayTutorial() && i > 0 ? i - 1 : i];
                        // All thumbnails share one handler, which reads the pressed sprite from
                        // the sender.
                        _thumbnails[i].PressEnded += ThumbnailChanged;
                        // Position is the thumbnail's slot in the rotating strip. ArrowUp and
                        // ArrowDown rely on it starting as the list index.
                        _thumbnails[i].Vars["Position"] = i;
                        _thumbnails[i].Enable();
                    }

                    // The first full image (the tutorial picture when present) is shown under the
                    // tools.
                    _currentImage.Location = FULL_IMAGE_POS;
                    _currentImage.ZIndex = IMAGE_ZINDEX;
                    _currentImage.Enable();

                    _colorSwatchRect.Location = new Point(490, 480);

                    // Handlers go on every full image, not just the one shown, so strokes keep
                    // counting after the child switches pictures.
                    for (int i = 0; i < _fullImages.Count; i++)
                    {
                        _fullImages[i].PressEnded += (sender, args) =>
                            {
                                // Strokes only count while playing, so the tutorial's forced
                                // drawing and the time after the session ends add no clicks.
                                if (!_playing) return;
                                _clicks++;
                                // Each finished stroke restarts the 15-second idle timeout and
                                // jumps to the nudge interaction. That interaction plays its
                                // prompt only once five strokes are reached.
                                TimeOutManager.Start(15000);
                                TimeOutManager.Restart();
                                StateManager.GoToInteraction(Interactions.APPFifteenSecOutFirst);
                            };

                        // Pressing on the picture plays the scribble sound, but only while
                        // _playing.
                        _fullImages[i].PressBegan += (sender, args) =>
                            {
                                if (!_playing) return;
                                AudioManager.PlaySfx(_scribbleSfx);
                                // Stopping the timeout while pressing keeps a long stroke from
                                // counting as idle time.
                                TimeOutManager.Stop();
                            };
                    }

                    _crayonCursorOverlay.Location = new Point(0, 0);
                    // Keeps the demo crayon above the full image and the other sprites.
                    _crayonCursor.ZIndex = 1000;

                    // Without the tutorial, state 1 ends here and the drawing session begins right
                    // away.
                    if (!ShouldPlayTutorial())
                    {
                        // return rather than break, since the state has already changed.
                        StateManager.GoToState(StateNumber.Two);
                        return;
                    }

                    break;

                // Activity Starts
                case Interactions.Five:
                    // ArrowUp, ArrowDown, EraseCurrentImage and ChangeSwatch all return early
                    // until _playing is true. The tutorial's own calls to them depend on this.
                    _playing = true;
                    // The demo crayon starts at (400, 200), the point it returns to in step Two.
                    _crayonCursor.Location = new Point(400, 200);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));

                    break;

                case Interactions.APPFiveStroke:
                    // The first tutorial narration after play is enabled.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));

                    break;

                case Interactions.APPFiveStrokeZero:
                    // Moves the crayon onto the red swatch at (59, 467).
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(65, 470)));

                    break;

                case Interactions.APPFiveStrokeOne:
                    _swatchRed.Highlight();

                    // Uses the same positions the red swatch was given in interaction Two, so the
                    // demo gives (255, 0, 0) and plays the red name clip.
                    ChangeSwatch(_red, SLIDER_MAX, SLIDER_MIN, SLIDER_MIN);

                    // A short pause so the highlighted swatch stays visible.
                    StateManager.WaitFor(Delay(500));
                    
                    break;

                case Interactions.APPFiveStrokeTwo:
                    _swatchRed.Unhighlight();

                    // Tints the demo crayon with the colour just picked.
                    // ResetForceDrawingStartPoint stops the next stroke from joining the previous
                    // one.
                    _crayonCursor.Effect = new FillEffect { FillColor = _colorSwatchRect.GetColor() };
                    _currentImage.ResetForceDrawingStartPoint();

                    // Goes back to (400, 200), where the first scribble begins.
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(400, 200)));

                    break;

                case Interactions.APPFiveStrokeThree:
                    // Each step moves the crayon to a jittered point within a 35 px box,
                    // zig-zagging left over 250 ms, to imitate scribbling.
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(375 + RandomFactory.Next(0, 35), 225 + RandomFactory.Next(0, 35)), 250));

                    break;

                case Interactions.APPFiveStrokeFour:
                    // Across steps Three to Eight the base X steps down by 25, from 375 to 250,
                    // while the base Y alternates between 225 and 200. Each point gets a random
                    // offset.
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(350 + RandomFactory.Next(0, 35), 200 + RandomFactory.Next(0, 35)), 250));

                    break;

                case Interactions.APPFiveStrokeFive:
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(325 + RandomFactory.Next(0, 35), 225 + RandomFactory.Next(0, 35)), 250));

                    break;

                case Interactions.APPFiveStrokeSix:
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(300 + RandomFactory.Next(0, 35), 200 + RandomFactory.Next(0, 35)), 250));
                    
                    break;

                case Interactions.APPFiveStrokeSeven:
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(275 + RandomFactory.Next(0, 35), 225 + RandomFactory.Next(0, 35)), 250));

                    break;

                case Interactions.APPFiveStrokeEight:
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(250 + RandomFactory.Next(0, 35), 200 + RandomFactory.Next(0, 35)), 250));

                    break;

                case Interactions.APPFiveStrokeNine:
                    // Narration introducing the sliders.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    
                    break;

                case Interactions.APPFiveStrokeTen:
                    // Puts the crayon just inside the green slider knob, which is at X 375 unless
                    // it was moved.
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(_sliderGreen.X + 5, _sliderGreen.Y + 10)));

                    break;

                case Interactions.APPFiveStrokeEleven:
                    // Highlights the green slider and starts the slider sound, which was created
                    // looping.
                    _sliderGreen.Highlight();

                    AudioManager.PlaySfx(_sliderSfx);

                    break;

                case Interactions.APPFiveStrokeTwelve:
                    // Slides the crayon 125 px right. For example, starting at 380 the Repeat
                    // branch sets the knob to 372, then follows it until 453, after which the knob
                    // is held at 445.
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(_crayonCursor.X + 125, _crayonCursor.Y)));

                    break;

                case Interactions.APPFiveStrokeThirteen:
                    _sliderGreen.Unhighlight();

                    // Red is still at 255 from the swatch and blue at 0, so pushing green toward
                    // 255 tints the crayon toward yellow.
                    _crayonCursor.Effect = new FillEffect
                        {
                            FillColor = _colorSwatchRect.GetColor()
                        };
                    _currentImage.ResetForceDrawingStartPoint();

                    // Returns to (250, 200), where the first scribble ended, so the second
                    // scribble retraces it.
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(250, 200)));

                    break;

                case Interactions.APPFiveStrokeFourteen:
                    // Steps Fourteen to Eighteen run the same base points as Three to Eight in
                    // reverse, moving right.
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(275 + RandomFactory.Next(0, 35), 225 + RandomFactory.Next(0, 35)), 250));

                    break;

                case Interactions.APPFiveStrokeFifteen:
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(300 + RandomFactory.Next(0, 35), 200 + RandomFactory.Next(0, 35)), 250));

                    break;

                case Interactions.APPFiveStrokeSixteen:
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(325 + RandomFactory.Next(0, 35), 225 + RandomFactory.Next(0, 35)), 250));
                    
                    break;

                case Interactions.APPFiveStrokeSeventeen:
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(350 + RandomFactory.Next(0, 35), 200 + RandomFactory.Next(0, 35)), 250));

                    break;

                case Interactions.APPFiveStrokeEighteen:
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(375 + RandomFactory.Next(0, 35), 225 + RandomFactory.Next(0, 35)), 250));

                    break;

                case Interactions.APPFiveStrokeNineteen:
                    // The eraser is highlighted while the narration about it starts.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));

                    _eraser.Highlight();

                    break;

                case Interactions.APPFiveStrokeTwenty:
                    _eraser.Unhighlight();

                    // Moves the crayon onto the eraser.
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(_eraser.X + 20, _eraser.Y + 10)));

                    break;

                case Interactions.APPFiveStrokeTwentyOne:
                    _eraser.Highlight();
                    
                    // Clears both demo scribbles from the tutorial picture, plays the erase sound
                    // and restarts the idle timeout. This works only because _playing is already
                    // true.
                    EraseCurrentImage();

                    // A 1.5-second pause so the cleared picture is seen.
                    StateManager.WaitFor(Delay(1500));

                    break;

                case Interactions.APPFiveStrokeTwentyTwo:
                    // The narration about the arrows.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
                    
                    break;

                case Interactions.APPFiveStrokeTwentyThree:
                    _eraser.Unhighlight();

                    // Moves the crayon onto the up arrow at (635, 35).
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(635, 35)));

                    break;

                case Interactions.APPFiveStrokeTwentyFour:
                    _arrowUp.Highlight();

                    // Drops the tutorial picture before the arrow demo, so the child can never
                    // select it afterwards. Positions are shifted down by one so they stay a
                    // 0..Count-1 permutation. Without the shift, the modulo in ArrowUp would leave
                    // a gap and a duplicate slot.
                    _thumbnails[0].Location = SpriteConstants.OffscreenLocation;
                    _thumbnails[0].Disable();
                    _thumbnails.RemoveAt(0);
                    // _currentImage still points at the removed tutorial picture, so it stays
                    // shown until step ThirtyOne swaps it.
                    _fullImages.RemoveAt(0);

                    for (Int32 i = 0; i < _thumbnails.Count; i++)
                    {
                        // With data set 26 there are four thumbnails. Dropping the first leaves
                        // Positions 1, 2, 3, which become 0, 1, 2. Locations are not refreshed
                        // here. The ArrowUp call just below places every thumbnail.
                        _thumbnails[i].Vars["Position"] = (Int32)_thumbnails[i].Vars["Position"] - 1;
                    }

                    // Three ArrowUp calls bring the strip back round to the start for a
                    // three-image list. The two ArrowDown calls then undo two of those steps.
                    ArrowUp();

                    StateManager.WaitFor(Delay(1000));
                    break;

                case Interactions.APPFiveStrokeTwentyFive:
                    // Second step of the up-arrow demo.
                    ArrowUp();

                    StateManager.WaitFor(Delay(1000));

                    break;

                case Interactions.APPFiveStrokeTwentySix:
                    // Third step of the up-arrow demo.
                    ArrowUp();

                    StateManager.WaitFor(Delay(1000));

                    break;

                case Interactions.APPFiveStrokeTwentySeven:
                    _arrowUp.Unhighlight();

                    // Moves the crayon onto the down arrow at (635, 440).
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(635, 440)));

                    break;

                case Interactions.APPFiveStrokeTwentyEight:
                    _arrowDown.Highlight();

                    // From Positions 0, 1, 2 one ArrowDown gives 2, 0, 1.
                    ArrowDown();

                    StateManager.WaitFor(Delay(1000));

                    break;

                case Interactions.APPFiveStrokeTwentyNine:
                    // After the second press, Image1 holds slot 1, Image2 slot 2 and Image3 slot
                    // 0.
                    ArrowDown();

                    StateManager.WaitFor(Delay(1000));

                    break;

                case Interactions.APPFiveStrokeThirty:
                    _arrowDown.Unhighlight();

                    // (620, 232) lies on slot 1 at (600, 212), where Image1's thumbnail now sits.
                    // Image1 is the picture the next step shows.
                    StateManager.WaitFor(_crayonCursor.MoveTo(new Point(620, 232)));

                    break;

                case Interactions.APPFiveStrokeThirtyOne:
                    // The tutorial picture is hidden and disabled. Since it is no longer in
                    // _fullImages, ColorUpdate stops setting its brush.
                    _currentImage.Location = SpriteConstants.OffscreenLocation;
                    _currentImage.Disable();

                    // After the tutorial image is removed, the first remaining image becomes the
                    // one shown for the real session.
                    _currentImage = _fullImages.First();
                    _currentImage.Location = FULL_IMAGE_POS;
                    _currentImage.ZIndex = IMAGE_ZINDEX;
                    _currentImage.Enable();

                    // Blocks input while the closing narration plays. State 2 sets _playing back
                    // to true.
                    _playing = false;
                    // The demo crayon is hidden for the free session.
                    _crayonCursor.Visible = false;

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));

                    break;

                case Interactions.APPFiveStrokeThirtyTwo:
                    // return rather than break, since the state has already changed.
                    StateManager.GoToState(StateNumber.Two);
                    return;

                default:
                    // Any interaction number without a case is handed back to
                    // StateManager.RepeatInteraction.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Virtual loader for the ten narrations and eleven colour-name clips. Narrations 8 to 10
        /// are used only in state 2 and in the audio callbacks.
        /// </summary>
        protected virtual void State1InitializeAudios()
        {
            _instruct1 = InitializeAudio("Instruct1_nar", AudioType.Narration);
            _instruct2 = InitializeAudio("Instruct2_nar", AudioType.Narration);
            _instruct3 = InitializeAudio("Instruct3_nar", AudioType.Narration);
            _instruct4 = InitializeAudio("Instruct4_nar", AudioType.Narration);
            _instruct5 = InitializeAudio("Instruct5_nar", AudioType.Narration);
            _instruct6 = InitializeAudioSequence(InitializeAudio("Instruct6_nar", AudioType.Narration));
            _instruct7 = InitializeAudio("Instruct7_nar", AudioType.Narration);
            _instruct8 = InitializeAudio("Instruct8_nar", AudioType.Narration);
            _instruct9 = InitializeAudio("Instruct9_nar", AudioType.Narration);
            _instruct10 = InitializeAudio("Instruct10_nar", AudioType.Narration);
            _black = InitializeAudio("Art_purpose_black", AudioType.Effect);
            _blue = InitializeAudio("Art_purpose_blue", AudioType.Effect);
            _brown = InitializeAudio("Art_purpose_brown", AudioType.Effect);
            _gray = InitializeAudio("Art_purpose_gray", AudioType.Effect);
            _green = InitializeAudio("Art_purpose_green", AudioType.Effect);
            _orange = InitializeAudio("Art_purpose_orange", AudioType.Effect);
            _pink = InitializeAudio("Art_purpose_pink", AudioType.Effect);
            _purple = InitializeAudio("Art_purpose_purple", AudioType.Effect);
            _red = InitializeAudio("Art_purpose_red", AudioType.Effect);
            _white = InitializeAudio("Art_purpose_white", AudioType.Effect);
            _yellow = InitializeAudio("Art_purpose_yellow", AudioType.Effect);
        }

        /// <summary>
        /// Appends to the lists and never clears them. For data set 26 the three-picture branch
        /// runs after the tutorial image, giving four entries in all.
        /// </summary>
        protected virtual void PopulateImageLists()
        {
            // Data sets 26 to 28 and 52 to 54 load three pictures, 29 and 55 load four, and all
            // others load five. Audio1..5 are always loaded so the index lookup in state 1 never
            // runs short.
            if (DataSet == 52 || DataSet == 53 || DataSet == 54 || DataSet == 26 || DataSet == 27 || DataSet == 28)
            {
                // Enumerable.Range(1, 3) yields 1, 2 and 3, so the names are Image1 to Image3.
                foreach (int i in Enumerable.Range(1, 3))
                {
                    _fullImages.Add(InitializeDrawableGraphic(String.Format("Image{0}", i)));
                    _thumbnails.Add(InitializeGraphic(String.Format("Image{0}", i)));
                }
            }
            else if (DataSet == 55 || DataSet == 29)
            {
                foreach (int i in Enumerable.Range(1, 4))
                {
                    _fullImages.Add(InitializeDrawableGraphic(String.Format("Image{0}", i)));
                    _thumbnails.Add(InitializeGraphic(String.Format("Image{0}", i)));
                }
            }
            else
            {
                foreach (int i in Enumerable.Range(1, 5))
                {
                    _fullImages.Add(InitializeDrawableGraphic(String.Format("Image{0}", i)));
                    _thumbnails.Add(InitializeGraphic(String.Format("Image{0}", i)));
                }
            }

            foreach (int i in Enumerable.Range(1, 5))
            {
                // Audio1 to Audio5 are loaded in order, so list index i holds Audio{i+1}.
                _thumbnailAudios.Add(InitializeAudio(String.Format("Audio{0}", i), AudioType.Effect));
            }
        }

        #region State 2

        /// <summary>
        /// Free-drawing session. Zero starts music, the timers and timeout handling, and
        /// APPFifteenSecOutFirst is re-entered after each finished stroke.
        /// </summary>
        [State(StateNumber.Two)]
        public void State2_GameLoop()
        {
            switch (StateManager.Interaction)
            {
                // Start the Session
                case Interactions.Zero:
                    // Plays the picture-selection sound, then the music at half volume.
                    AudioManager.PlaySfx(_picSelectionSfx);
                    AudioManager.PlaySfx(_music, 0.5f, true, false);

                    NavBar.LegacyShow(false);
                    // Turns on user input for the session.
                    UserInput.Enable();
                    
                    // Sets the crayon's drawing point near its tip for the free session. The
                    // overlay uses the same point so the two stay aligned.
                    _crayonCursor.RegPoint = new Point(7, 3);
                    _crayonCursorOverlay.RegPoint = new Point(7, 3);

                    // The session lasts 180 seconds, after which ActivityComplete ends drawing.
                    _allowedDrawTimer = InitializeActivityTimer(180000, ActivityComplete, false);
                    _allowedDrawTimer.Start();

                    // On the non-tutorial path this is the first time _playing becomes true, since
                    // tutorial step Five never runs.
                    _playing = true;

                    // Registers narration 8 as the last instruction. The audio callbacks highlight
                    // every swatch while it plays.
                    AudioManager.SetLastInstruction(_instruct8);
                    // Starts the 15-second idle timeout that each stroke and tool press later
                    // restarts.
                    TimeOutManager.Start(15000);
                    // This handler is added each time interaction Zero runs, so running it again
                    // would attach duplicate handlers.
                    TimeOutManager.TimedOut += (sender, args) =>
                    {
                        // On the third idle timeout the session timer pauses, so an absent child
                        // does not use up the drawing time. A click on the timeout screen resumes
                        // it.
                        if (args.Times == 3) _allowedDrawTimer.Pause();
                    };
                    // Resumes the session timer when the timeout screen is clicked.
                    TimeOutManager.TimeOutScreenClicked += (sender, args) => _allowedDrawTimer.Resume();
                    break;

                // Time Out Nudging
                case Interactions.APPFifteenSecOutFirst:
                    // The prompt test runs on each stroke, but it is true only once.
                    if (PlayWantColorMoreAudio())
                    {
                        // Not waited on, so drawing goes on while the prompt plays.
                        AudioManager.PlayInstruction(_instruct9);

                        NavBar.EnableButton(NavBarButton.Done, false);
                        NavBar.LegacyShow(false);
                    }
                    // The interaction stays here, and the next stroke's GoToInteraction runs this
                    // case again.
                    break;

                default:
                    // Any other interaction number is handed back to
                    // StateManager.RepeatInteraction.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Virtual. For example, strokes one to four return false, the fifth returns true, and the
        /// sixth and later return false.
        /// </summary>
        protected virtual bool PlayWantColorMoreAudio()
        {
            // The want-more prompt plays at most once, the first time five strokes have been
            // counted.
            if (_clicks >= 5 && !_firstTimeFiveClicks)
            {
                _firstTimeFiveClicks = true;
                return true;
            }

            return false;
        }

        #endregion

        #region Timer Handler
        /// <summary>
        /// Session-timer callback, run 180 seconds after state 2 starts unless the timer was
        /// paused. It plays the closing narration, which the audio callbacks pair with a Done
        /// highlight.
        /// </summary>
        private void ActivityComplete(object sender, ActivityTimerEventArgs e)
        {
            AudioManager.PlayInstruction(_instruct10);

            NavBar.EnableButton(NavBarButton.Done, false);
            NavBar.LegacyShow(false);

            _playing = false;

            // Turns drawing off once time is up. _playing = false also blocks the tools, swatches
            // and thumbnails.
            _currentImage.IsDrawable = false;
        }

        #endregion

        #region Private/Protected Interface

        /// <summary>
        /// Called in interactions Zero and Four. Both calls have to agree, since the audio index
        /// shift in Four assumes the tutorial image was added in Zero.
        /// </summary>
        protected virtual bool ShouldPlayTutorial()
        {
            // The tutorial runs only for data set 26.
            return DataSet == 26;
        }

        /// <summary>
        /// Sets up a slider's handlers. A drag recomputes only that slider's channel and then the
        /// mixed colour, and releasing it restarts the idle timeout.
        /// </summary>
        private void InitializeSlider(IGraphic slider)
        {
            slider.PressEnded += (sender, args) => TimeOutManager.Restart();
            slider.PressMoved += (sender, args) =>
                {
                    SliderUpdate(slider);
                    ColorUpdate();
                };
            // Seeds the slider's Color var from its current X, which interaction One set to 375.
            slider.Vars["Color"] = ConvertSliderPositionToRGB(slider.X);
            slider.Enable();
        }

        /// <summary>
        /// The lambda captures the clip and the three positions, so each press of the swatch
        /// replays exactly these values through ChangeSwatch.
        /// </summary>
        private void InitializeSwatch(IGraphic swatch, IAudio colorAudio, double redSlider, double greenSlider, double blueSlider)
        {
            swatch.PressEnded += (s, e) => ChangeSwatch(colorAudio, redSlider, greenSlider, blueSlider);
            swatch.Enable();
        }

        /// <summary>
        /// Scrolls the strip one step forward. The thumbnail in the last slot, Count - 1, moves to
        /// the top slot 0, and the one in slot 2 leaves the visible area.
        /// </summary>
        private void ArrowUp()
        {
            if (!_playing) return;

            // Any arrow press counts as activity for the idle timeout.
            TimeOutManager.Restart();

            AudioManager.PlaySfx(_arrowSfx);

            for (int i = 0; i < _thumbnails.Count(); i++ )
            {
                // Rotates every thumbnail's slot one step forward, modulo the count. Only slots
                // 0..2 are shown, at THUMBNAILS_POS, and the rest are parked offscreen. With 5
                // thumbnails, slot 4 wraps to 0.
                _thumbnails[i].Vars["Position"] = ((int)_thumbnails[i].Vars["Position"] + 1) % _thumbnails.Count;

                if ((int)_thumbnails[i].Vars["Position"] < 3)
                {
                    _thumbnails[i].Location = THUMBNAILS_POS[(int)_thumbnails[i].Vars["Position"]];
                }
                else
                {
                    _thumbnails[i].Location = SpriteConstants.OffscreenLocation;
                }
            }
        }

        /// <summary>
        /// Scrolls the strip one step back, the reverse of ArrowUp. For example, Positions 0, 1, 2
        /// become 2, 0, 1.
        /// </summary>
        private void ArrowDown()
        {
            if (!_playing) return;

            TimeOutManager.Restart();

            AudioManager.PlaySfx(_arrowSfx);

            for (int i = 0; i < _thumbnails.Count(); i++)
            {
                // In C#, % keeps the sign of the dividend, so slot 0 - 1 gives -1 rather than
                // wrapping. The check below maps it to Count - 1.
                _thumbnails[i].Vars["Position"] = ((int)_thumbnails[i].Vars["Position"] - 1) % _thumbnails.Count;

                if ((int)_thumbnails[i].Vars["Position"] < 0)
                {
                    // For example, with four thumbnails a slot of 0 becomes 3 and is parked
                    // offscreen.
                    _thumbnails[i].Vars["Position"] = _thumbnails.Count - 1;
                }

                if ((int)_thumbnails[i].Vars["Position"] < 3)
                {
                    _thumbnails[i].Location = THUMBNAILS_POS[(int)_thumbnails[i].Vars["Position"]];
                }
                else
                {
                    _thumbnails[i].Location = SpriteConstants.OffscreenLocation;
                }
            }
        }

        /// <summary>
        /// Applies a preset by moving the slider knobs directly, then recomputes all three channels
        /// and the mixed colour, plays the colour's name and restarts the idle timeout.
        /// </summary>
        private void ChangeSwatch(IAudio colorAudio, double sliderRed, double sliderGreen, double sliderBlue)
        {
            if (!_playing) return;
            
            _sliderRed.X = sliderRed;
            _sliderGreen.X = sliderGreen;
            _sliderBlue.X = sliderBlue;

            SlidersToColors();
            ColorUpdate();
            AudioManager.Play(colorAudio);
            TimeOutManager.Restart();
        }

        /// <summary>
        /// Shows the pressed thumbnail's picture. The brush colour needs no update because
        /// ColorUpdate already set it on every full image.
        /// </summary>
        private void ThumbnailChanged(object sender, PressEventArgs pressEventArgs)
        {
            if (!_playing) return;

            // Plays the clip stored on the thumbnail in interaction Four.
            AudioManager.Play((IAudio)(sender as IGraphic).Vars["Audio"]);

            _currentImage.Location = SpriteConstants.OffscreenLocation;
            _currentImage.Disable();

            // Single matches by media name, so each thumbnail's media name must equal exactly one
            // full image's media name. The Image{n} pairs in PopulateImageLists guarantee this.
            _currentImage = (_fullImages.Single(i => i.MediaName == (sender as IGraphic).MediaName));
            _currentImage.Location = FULL_IMAGE_POS;
            _currentImage.ZIndex = IMAGE_ZINDEX;
            _currentImage.Enable();
        }

        /// <summary>
        /// Clears the current picture's drawing, with a sound, and counts as activity for the idle
        /// timeout.
        /// </summary>
        private void EraseCurrentImage()
        {
            if (!_playing) return;

            TimeOutManager.Restart();

            AudioManager.PlaySfx(_eraseSfx);

            _currentImage.Erase();
        }

        /// <summary>
        /// Tutorial-only slider placement that follows the crayon. For example, a crayon at 380
        /// gives 372, and one at 460 would give 452, which is set to 445.
        /// </summary>
        private void TutorialSliderUpdate(IGraphic slider)
        {
            // The 8 px offset lines the slider knob up with the crayon tip. The result is clamped
            // to the slider range so the colour conversion stays within 0..255.
            if (_crayonCursor.X - 8 < SLIDER_MIN)
            {
                slider.X = SLIDER_MIN;
            }
            else if (_crayonCursor.X - 8 > SLIDER_MAX)
            {
                slider.X = SLIDER_MAX;
            }
            else
            {
                slider.X = _crayonCursor.X - 8;
            }

            slider.Vars["Color"] = ConvertSliderPositionToRGB(slider.X);
        }

        /// <summary>
        /// Recomputes one channel from X. It does not clamp, so it relies on the drag rectangle
        /// keeping X between 305 and 445.
        /// </summary>
        private void SliderUpdate(IGraphic slider)
        {
            slider.Vars["Color"] = ConvertSliderPositionToRGB(slider.X);
        }

        /// <summary>
        /// Recomputes all three channels from the current knob positions, as after ChangeSwatch
        /// moves them directly.
        /// </summary>
        private void SlidersToColors()
        {
            _sliderRed.Vars["Color"] = ConvertSliderPositionToRGB(_sliderRed.X);
            _sliderGreen.Vars["Color"] = ConvertSliderPositionToRGB(_sliderGreen.X);
            _sliderBlue.Vars["Color"] = ConvertSliderPositionToRGB(_sliderBlue.X);
        }

        /// <summary>
        /// Builds the colour from the three Color vars and pushes it to the preview and the
        /// brushes. It has to run after the vars are updated.
        /// </summary>
        private void ColorUpdate()
        {
            // Convert.ToInt32 rounds half to even, so a slider at 375 (127.5) gives 128, matching
            // the initial grey rectangle colour of 128.
            Color c = new Color(Convert.ToInt32(_sliderRed.Vars["Color"]), Convert.ToInt32(_sliderGreen.Vars["Color"]), Convert.ToInt32(_sliderBlue.Vars["Color"]));
            _colorSwatchRect.SetColor(c);
            // The brush colour is pushed to every full image, not only the current one. This keeps
            // the chosen colour when the child switches pictures.
            foreach (IDrawableGraphic g in _fullImages)
            {
                g.BrushColor = c;
            }
        }

        /// <summary>
        /// Returns an unrounded double. The slider Color vars store that value, and only
        /// ColorUpdate rounds it.
        /// </summary>
        protected double ConvertSliderPositionToRGB(double x)
        {
            // Maps a slider's X in [305, 445] linearly onto 0..255. For example, 305 gives 0, 445
            // gives 255, and 375, the midpoint, gives 127.5. Positions outside the range are not
            // clamped, so callers must keep X inside the range.
            return 255 * (1 - (SLIDER_MAX - x) / (SLIDER_MAX - SLIDER_MIN));
        }

        /// <summary>
        /// Timer callback started 5.2 seconds into narration 9. It highlights the Done button,
        /// which the stop callback for narration 9 unhighlights.
        /// </summary>
        public void HighlightLetsGo(object sender, ActivityTimerEventArgs e)
        {
            NavBar.Highlight(NavBarButton.Done);
        }

        /// <summary>
        /// Highlights all eleven swatches while narration 8 plays.
        /// </summary>
        protected void HighlightColors()
        {
            _swatchBlack.Highlight();
            _swatchBlue.Highlight();
            _swatchBrown.Highlight();
            _swatchGray.Highlight();
            _swatchGreen.Highlight();
            _swatchOrange.Highlight();
            _swatchPink.Highlight();
            _swatchPurple.Highlight();
            _swatchRed.Highlight();
            _swatchWhite.Highlight();
            _swatchYellow.Highlight();
        }

        /// <summary>
        /// Removes the highlight from all eleven swatches when narration 8 stops.
        /// </summary>
        protected void UnhighlightColors()
        {
            _swatchBlack.Unhighlight();
            _swatchBlue.Unhighlight();
            _swatchBrown.Unhighlight();
            _swatchGray.Unhighlight();
            _swatchGreen.Unhighlight();
            _swatchOrange.Unhighlight();
            _swatchPink.Unhighlight();
            _swatchPurple.Unhighlight();
            _swatchRed.Unhighlight();
            _swatchWhite.Unhighlight();
            _swatchYellow.Unhighlight();
        }
        #endregion

        #endregion

        #region Activity Methods
        /// <summary>
        /// Runs when any clip starts and acts only on narrations 8, 9 and 10, matched by name.
        /// </summary>
        public override void AudioManager_AudioStarted(Object sender, AudioEventArgs e)
        {
            // Narration names are matched against the names used in State1InitializeAudios.
            // Renaming the assets requires changing both places.
            if (e.AudioRecord.Name == "Instruct8_nar")
            {
                HighlightColors();
            }

            if (e.AudioRecord.Name == "Instruct9_nar")
            {
                if (_letsGoTimer != null)
                {
                    _letsGoTimer.Dispose();
                    _letsGoTimer = null;
                }

                // The Done button is highlighted 5.2 seconds into the nudge narration. Any earlier
                // timer is disposed first so only one is pending.
                _letsGoTimer = InitializeActivityTimer(5200, HighlightLetsGo);
                _letsGoTimer.Start();
            }

            if (e.AudioRecord.Name == "Instruct10_nar")
            {
                // Narration 10 highlights the Done button at once, with no timer.
                NavBar.Highlight(NavBarButton.Done);
            }
        }

        /// <summary>
        /// Mirrors AudioManager_AudioStarted and undoes each highlight when its narration stops.
        /// </summary>
        public override void AudioManager_AudioStopped(Object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "Instruct8_nar")
            {
                UnhighlightColors();
            }

            if (e.AudioRecord.Name == "Instruct9_nar")
            {
                NavBar.Unhighlight(NavBarButton.Done);
            }

            if (e.AudioRecord.Name == "Instruct10_nar")
            {
                NavBar.Unhighlight(NavBarButton.Done);
            }
        }
        #endregion

        #region Garbage Collection
        /// <summary>
        /// Timers are disposed before the base class so no callbacks run after teardown.
        /// </summary>
        public override void Dispose()
        {
            // Each timer may still be null if state 2 or narration 9 never ran.
            if (_allowedDrawTimer != null) _allowedDrawTimer.Dispose();
            if (_letsGoTimer != null) _letsGoTimer.Dispose();
            // The base class is disposed last, after both timers.
            base.Dispose();
        }

        #endregion
    }
}
