/*
 * Builds and lays out one MonsterBlend stage from a media set. The stage holds the background,
 * cloud, plate and one rock per sound, plus three draggable word icons and their audio clips. The
 * constructor creates every sprite and clip by name using the stage number, then shuffles the
 * three icon slots so the target's position varies. PlaceOnScreen or PlaceOffScreen sets the
 * background position and reruns the sprite layout. MoveOnScreen and MoveOffScreen animate the
 * background, and IsDownloaded or Download lets callers wait until every created asset has loaded
 * before showing the stage.
 */
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;

namespace Imagine.Activities.MonsterBlend
{
    public class Stage : IDownloadable, IDisposable
    {
        private readonly Rect _waterRect = new Rect(75, 406, 650, 194);
        private readonly Point _cloudLoc = new Point(155, 8);
        private readonly Point _plateLoc = new Point(668, 398);

        /// <summary>
        /// Three slots along one row, 120 px apart. The constructor shuffles them in place, so
        /// their order differs for each Stage instance.
        /// </summary>
        private readonly List<Point> _iconPoints = new List<Point>() { new Point(224, 94), new Point(344, 94), new Point(464, 94) };

        /// <summary>
        /// Keep the shuffled start points, because the icons can be dragged and their Location then
        /// no longer holds the start.
        /// </summary>
        public readonly Point TargetIconLocation;
        public readonly Point Distractor1IconLocation;
        public readonly Point Distractor2IconLocation;


        public IGraphic Background { get; private set; }
        public IGraphic Cloud { get; private set; }
        public IGraphic Plate { get; private set; }
        public IGraphic[] Rocks { get; private set; }
        public IGraphic TargetIcon { get; private set; }
        public IGraphic DistractorIcon1 { get; private set; }
        public IGraphic DistractorIcon2 { get; private set; }

        public IRectangleSprite RightSideClickZone { get; private set; }

        public List<IAudio> PhonemeAudios { get; private set; }
        public IAudio TargetAudio { get; private set; }
        public IAudio TargetStretchAudio { get; private set; }
        public IAudio DistractorAudio1 { get; private set; }
        public IAudio DistractorAudio2 { get; private set; }

        public int StageNumber { get; private set; }


        /// <summary>
        /// One jump point per rock plus the start and end points, matching the numbers 0 to
        /// Rocks.Length + 1 that GetMonsterJumpPoint handles.
        /// </summary>
        public int NumberOfJumpPoints
        {
            get { return Rocks.Length + 2; }
        }


        /// <summary>
        /// Asset names are built from stageNumber, and the rock and phoneme names from a 1-based
        /// index. For example, stage 2 with three sounds loads Background2, rock1 to rock3 and
        /// TargetPhoneme2.1 to TargetPhoneme2.3. numberOfSounds sets both the rock count and the
        /// phoneme clip count.
        /// </summary>
        public Stage(IGraphicFactory graphicFactory, IAudioFactory audioFactory, IRectangleFactory rectangleFactory, IRandomFactory randomFactory, IMediaSet mediaSet, int numberOfSounds, int stageNumber)
        {
            StageNumber = stageNumber;
            Background = graphicFactory.Create(mediaSet, "Background" + stageNumber);
            Cloud = graphicFactory.Create(mediaSet, "Cloud", Background);
            Cloud.HighlightSprite = graphicFactory.Create(mediaSet, "Cloud_hi", Cloud);
            TargetIcon = graphicFactory.Create(mediaSet, "TargetIcon" + stageNumber, Background);
            TargetIcon.Dragging.IsEnabled = true;
            DistractorIcon1 = graphicFactory.Create(mediaSet, "DistractorIcon" + stageNumber + ".1", Background);
            DistractorIcon1.Dragging.IsEnabled = true;
            DistractorIcon2 = graphicFactory.Create(mediaSet, "DistractorIcon" + stageNumber + ".2", Background);
            DistractorIcon2.Dragging.IsEnabled = true;

            Plate = graphicFactory.Create(mediaSet, "Plate", Background);
            Plate.HighlightSprite = graphicFactory.Create(mediaSet, "Plate_hi", Plate);

            Rocks = new IGraphic[numberOfSounds];
            for (int i = 0; i < numberOfSounds; i++)
            {
                Rocks[i] = graphicFactory.Create(mediaSet, "rock" + (i + 1), Background);
                Rocks[i].HighlightSprite = graphicFactory.Create(mediaSet, "rock" + (i + 1) + "_hi", Rocks[i]);
            }

            // A 160 by 330 area at (640, 250) that callers can use as a click target on the right
            // side.
            RightSideClickZone = rectangleFactory.Create(new Rect(640, 250, 160, 330), Background);
            RightSideClickZone.SetColor(new Color(255, 255, 255, 0));

            Cloud.Location = _cloudLoc;
            Plate.Location = _plateLoc;

            // The shuffle must run before the assignments below, so that index 0 (the target)
            // lands in a random slot.
            _iconPoints.Shuffle(randomFactory);

            TargetIcon.Location = _iconPoints[0];
            TargetIconLocation = _iconPoints[0];
            DistractorIcon1.Location = _iconPoints[1];
            Distractor1IconLocation = _iconPoints[1];
            DistractorIcon2.Location = _iconPoints[2];
            Distractor2IconLocation = _iconPoints[2];

            PhonemeAudios = new List<IAudio>();

            for (int i = 0; i < numberOfSounds; i++)
            {
                PhonemeAudios.Add(audioFactory.Create(mediaSet, "TargetPhoneme" + stageNumber + "." + (i + 1), AudioType.Dialog));
            }

            TargetAudio = audioFactory.Create(mediaSet, "TargetWord" + stageNumber, AudioType.Dialog);
            TargetStretchAudio = audioFactory.Create(mediaSet, "TargetWordStretch" + stageNumber, AudioType.Dialog);
            DistractorAudio1 = audioFactory.Create(mediaSet, "DistractorWord" + stageNumber + ".1", AudioType.Dialog);
            DistractorAudio2 = audioFactory.Create(mediaSet, "DistractorWord" + stageNumber + ".2", AudioType.Dialog);
        }


        public void EnableIcons()
        {
            TargetIcon.Enable();
            DistractorIcon1.Enable();
            DistractorIcon2.Enable();
        }


        public void DisableIcons()
        {
            TargetIcon.Disable();
            DistractorIcon1.Disable();
            DistractorIcon2.Disable();
        }


        public void FadeOutDistractorIcons(int ms = 750)
        {
            DistractorIcon1.FadeOut(ms);
            DistractorIcon2.FadeOut(ms);
        }


        public bool IsDownloaded
        {
            get
            {
                // Everything must be loaded for this to be true. The HighlightSprite casts assume
                // those sprites implement IDownloadable.
                bool isDownloaded = Background.IsDownloaded && Cloud.IsDownloaded && Plate.IsDownloaded &&
                                    ((IDownloadable)Plate.HighlightSprite).IsDownloaded && ((IDownloadable)Cloud.HighlightSprite).IsDownloaded &&
                                    TargetIcon.IsDownloaded && DistractorIcon1.IsDownloaded && DistractorIcon2.IsDownloaded &&
                                    TargetAudio.IsDownloaded && TargetStretchAudio.IsDownloaded && DistractorAudio1.IsDownloaded && DistractorAudio2.IsDownloaded;

                // With &=, any single rock, highlight or phoneme clip that is not loaded keeps the
                // result false.
                for (int i = 0; i < Rocks.Length; i++)
                {
                    isDownloaded &= Rocks[i].IsDownloaded;
                    isDownloaded &= ((IDownloadable)Rocks[i].HighlightSprite).IsDownloaded;
                }

                for (int i = 0; i < PhonemeAudios.Count; i++)
                {
                    isDownloaded &= PhonemeAudios[i].IsDownloaded;
                }

                return isDownloaded;
            }
        }


        /// <summary>
        /// 0 is the left start point, and 1 to Rocks.Length are offset up and left from rock
        /// number-1. Rocks.Length + 1 is the far point near the plate, and anything larger returns
        /// the offscreen location. With three rocks, number 2 gives Rocks[1].Location minus (80,
        /// 180), and number 4 gives (573, 180).
        /// </summary>
        public Point GetMonsterJumpPoint(int number)
        {
            if (number == 0)
            {
                return new Point(-63, 196);
            }
            else if (Rocks.Length >= number)
            {
                return Rocks[number - 1].Location - new Point(80, 180);
            }
            else if (Rocks.Length + 1 == number)
            {
                return new Point(573, 180);
            }
            else
            {
                return SpriteConstants.OffscreenLocation;
            }
        }


        public void PlaceOnScreen()
        {
            Background.Location = new Point(0, 0);
            ResizeAndPlaceSprites();
        }


        /// <summary>
        /// Parks the stage one screen width to the right, ready for MoveOnScreen to slide it to (0,
        /// 0).
        /// </summary>
        public void PlaceOffScreen()
        {
            Background.Location = new Point(800, 0);
            ResizeAndPlaceSprites();
        }


        private void ResizeAndPlaceSprites()
        {
            Cloud.Width = 498;
            Cloud.Height = 242;
            Cloud.HighlightSprite.Width = 528;
            Cloud.HighlightSprite.Height = 292;

            // (155 - 175, 8 - 30) gives (-20, -22), which places the larger highlight around the
            // cloud.
            Cloud.HighlightSprite.Location = new Point(_cloudLoc.X - 175, _cloudLoc.Y - 30);

            // The chained assignment gives the plate and its highlight the same 133 by 79 size.
            Plate.Width = Plate.HighlightSprite.Width = 133;
            Plate.Height = Plate.HighlightSprite.Height = 79;

            int i;
            for (i = 0; i < Rocks.Length; i++)
            {
                // Spreads the rocks evenly across the water band, with the centre of rock i at
                // (i+1)/(n+1) of the 650 width from x=75, and sets its top at the band's y of 406.
                // For n = 3 the centres sit at the quarter, half and three-quarter marks.
                Rocks[i].Location = new Point(_waterRect.X + _waterRect.Width / (Rocks.Length + 1) * (i + 1) - Rocks[i].Width / 2, _waterRect.Y);
                Rocks[i].HighlightSprite.Location = new Point(0, 0);
            }
        }


        public WaitEvent MoveOnScreen(int milliseconds = 500)
        {
            return Background.MoveTo(new QuaviTix.Point(0, 0), (float)milliseconds);
        }


        public WaitEvent MoveOffScreen(int milliseconds = 500)
        {
            // Slides left by a full screen, so a stage leaving moves the opposite way to one
            // arriving from PlaceOffScreen.
            return Background.MoveTo(new QuaviTix.Point(-800, 0), (float)milliseconds);
        }


        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }


        public IMediaElementLoader MediaElementLoader
        {
            get { return null; }
        }


        /// <summary>
        /// Each highlight sprite is disposed before the sprite it was created with, and Background
        /// is disposed last.
        /// </summary>
        public void Dispose()
        {
            Cloud.HighlightSprite.Dispose();
            Cloud.Dispose();
            Plate.HighlightSprite.Dispose();
            Plate.Dispose();
            for (int i = 0; i < Rocks.Length; i++)
            {
                Rocks[i].HighlightSprite.Dispose();
                Rocks[i].Dispose();
            }
            Background.Dispose();
        }
    }
}
