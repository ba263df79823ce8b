/*
 * Builds and animates a level bar made of three parts: a circle holding a booster coin, a progress
 * meter with four milestone dots, and a circle showing the level number. LevelBarFactory keeps the
 * dependencies and passes them to each new LevelBar. The constructor creates every graphic. Parent
 * must be set before Init, because Init reads Parent.ZIndex. Progress toward the next level is
 * StudentData.BoosterBits modulo 4000, and the level is BoosterBits divided by 4000. UpdateMeter
 * animates the meter, and TokensUpdated flips a coloured coin.
 */
using QuaviTix;
using QuaviTix.Data;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System.Collections.Generic;
using Imagine.Framework;

namespace Imagine.Activities.Sprites
{
    /// <summary>
    /// Each Create call returns a separate LevelBar that shares these same dependency instances.
    /// </summary>
    public class LevelBarFactory : ILevelBarFactory
    {
        ICloudDetector CloudDetector;
        GlobalMediaContainer MediaContainer;
        GraphicFactory GraphicFactory;
        RectangleFactory RectangleFactory;
        TextFactory TextFactory;
        IStudentData StudentData;

        public LevelBarFactory(ICloudDetector cloudDetector, GlobalMediaContainer mediaContainer, GraphicFactory graphicFactory, TextFactory textFactory, RectangleFactory rectangleFactory, IStudentData studentData)
        {
            CloudDetector   = cloudDetector;
            MediaContainer  = mediaContainer;   
            GraphicFactory  = graphicFactory;
            RectangleFactory= rectangleFactory;
            TextFactory     = textFactory;
            StudentData     = studentData;
        }

        public ILevelBar Create()
        {
            return new LevelBar(CloudDetector, MediaContainer, GraphicFactory, RectangleFactory, TextFactory, StudentData);
        }
    }

    public class LevelBar : ILevelBar, ISpritesUsed
    {
        private bool CloudProduct { get; set; }
        private IRewardManager RewardManager { get; set; }
        private IStudentData StudentData { get; set; }

        /// <summary>
        /// Added to Parent.ZIndex so the coloured coins sit above the parent's layer.
        /// </summary>
        private const int ZOffset = 10;
        private const int Size = 32;

        private ISprite _parent;
        /// <summary>
        /// GetSpritesUsed returns this same list instance on every call.
        /// </summary>
        private readonly List<IDownloadable> _spritesUsed = new List<IDownloadable>();
        private readonly List<IGraphic> _bits;
        private readonly List<ISprite> _exp;

        /// <summary>
        /// With RegPoint (16,16) on a 32x32 coin, this places the coin's centre at (17, 15.5)
        /// inside BoosterContainer.
        /// </summary>
        private readonly Point _origBitLoc = new Point(17, 15.5);
        private readonly Point _zero = new Point(0, 0);

        private readonly Point _expBkgdPoint = new Point(38, 13);
        private readonly Point _lvlBkgdPoint = new Point(218.5, 6.5);


        private IRectangleSprite _levelBarContainer;

        private IGraphic _levelBarBkgd;

        private IGraphic _bitBkgd;
        private IGraphic _bitNormal;
        private IGraphic _bitGreen;
        private IGraphic _bitYellow;
        private IGraphic _bitBlue;
        private IGraphic _bitPurple;

        private IGraphic _experienceBkgd;
        private IGraphic _experienceBar;
        private IGraphic _experienceDot;

        private IGraphic _levelNumBkgd;


        private IGraphic _currentBit;

        IText _levelNum;
        IGraphic LevelMeterBG;
        IGraphic BoosterContainer;
        IGraphic LevelContainer;
        IGraphic Booster;
        IGraphic ProgressBar;
        IGraphic OneThousandDot;
        IGraphic TwoThousandDot;
        IGraphic ThreeThousandDot;
        IGraphic FourThousandDot;

        IRectangleSprite ProgressMeter;
        double maxWidth;


        public LevelBar(ICloudDetector cloudDetector, GlobalMediaContainer mediaContainer, GraphicFactory graphicFactory, RectangleFactory rectangleFactory, TextFactory textFactory, IStudentData studentData)
        {
            CloudProduct = cloudDetector.UseCloud;
            StudentData = studentData;

            IMediaSet cloudMedia = mediaContainer.MediaSet;

            // A 337x45 rectangle that has no parent until the Parent setter attaches it.
            _levelBarContainer = rectangleFactory.Create(new Rect(0, 0, 337, 45), null);
            LevelMeterBG = graphicFactory.Create(cloudMedia, "LevelMeterBG", _levelBarContainer, false);
            BoosterContainer = graphicFactory.Create(cloudMedia, "LevelBarCircle", _levelBarContainer, false);
            LevelContainer = graphicFactory.Create(cloudMedia, "LevelBarCircle", _levelBarContainer, false);
            // The three coins are children of BoosterContainer, so they move with it when Init
            // places it.
            Booster = graphicFactory.Create(cloudMedia, "RewardNormal", BoosterContainer, false);
            _bitGreen = graphicFactory.Create(cloudMedia, "RewardGreen", BoosterContainer, false);
            _bitYellow = graphicFactory.Create(cloudMedia, "RewardYellow", BoosterContainer, false);



            // The bar and dots are children of LevelMeterBG, so their X values in Init are
            // relative to the meter.
            ProgressBar = graphicFactory.Create(cloudMedia, "ExperienceBar", LevelMeterBG, false);
            OneThousandDot = graphicFactory.Create(cloudMedia, "ExperienceCircle", LevelMeterBG, false);
            TwoThousandDot = graphicFactory.Create(cloudMedia, "ExperienceCircle", LevelMeterBG, false);
            ThreeThousandDot = graphicFactory.Create(cloudMedia, "ExperienceCircle", LevelMeterBG, false);
            FourThousandDot = graphicFactory.Create(cloudMedia, "ExperienceCircle", LevelMeterBG, false);
            
            // Computed once here by integer division; for example, 9500 bits gives "2".
            // UpdateMeter does not refresh it.
            _levelNum = textFactory.Create((StudentData.BoosterBits/4000).ToString(), LevelContainer);
        }

        public ISprite Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                _levelBarContainer.ChangeParentTo(_parent, false);
            }
        }

        public List<IDownloadable> GetSpritesUsed()
        {
            return _spritesUsed;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Only the cloud product is laid out; otherwise Init does nothing. It throws if Parent is
        /// still null, because it reads Parent.ZIndex.
        /// </summary>
        public void Init()
        {
            if (CloudProduct)
            {
                _levelBarContainer.Location = new Point(0, 0);

                BoosterContainer.Resize(33.5, 34);
                _bitGreen.Resize(33.5, 34);
                _bitYellow.Resize(33.5, 34);

                _bitGreen.X = -800;
                _bitYellow.X = -800;

                _bitGreen.Resize(32, 32);
                _bitGreen.ZIndex = Parent.ZIndex + ZOffset;
                _bitGreen.RegPoint = new Point(16, 16);
                _bitGreen.Location = _origBitLoc;
                _bitGreen.Rotation = 0;
                // Leaves the coin turned 90 degrees about Y, edge-on. FlipCoin sets this same
                // start state before animating.
                _bitGreen.Rotate(90, true, Axis.Y);

                _bitYellow.Resize(32, 32);
                _bitYellow.ZIndex = Parent.ZIndex + ZOffset;
                _bitYellow.RegPoint = new Point(16, 16);
                _bitYellow.Location = _origBitLoc;
                _bitYellow.Rotation = 0;
                _bitYellow.Rotate(90, true, Axis.Y);

                Booster.Resize(32, 32);
                Booster.RegPoint = new Point(16, 16);
                Booster.Location = _origBitLoc;




                LevelContainer.Resize(33.5, 34);

                LevelMeterBG.Resize(179, 19);
                BoosterContainer.X = 0;

                ProgressBar.Resize(177, 19);
                ProgressBar.ForcePixelPerfect = true;

                FourThousandDot.Width = ThreeThousandDot.Width = TwoThousandDot.Width = OneThousandDot.Width = 14.5;
                FourThousandDot.Height = ThreeThousandDot.Height = TwoThousandDot.Height = OneThousandDot.Height = 18;

                // With a meter width of 179 and a dot width of 14.5, the dots land at X = 35.5,
                // 78, 120.5 and 164.
                OneThousandDot.X = LevelMeterBG.Width / 4 - OneThousandDot.Width / 2 - 2;
                TwoThousandDot.X = LevelMeterBG.Width * 2 / 4 - OneThousandDot.Width / 2 - 4.25;
                ThreeThousandDot.X = LevelMeterBG.Width * 3 / 4 - OneThousandDot.Width / 2 - 6.5;
                FourThousandDot.X = LevelMeterBG.Width * 4 / 4 - OneThousandDot.Width - .5;


                // The meter starts 5 past the 33.5-wide booster circle, at 38.5, and the level
                // circle starts at 38.5 + 179 + 5 = 222.5.
                LevelMeterBG.X = BoosterContainer.Width + 5;
                LevelContainer.X = LevelMeterBG.X + LevelMeterBG.Width + 5;
                // Centres the circle vertically on y = 22, giving 22 - 34/2 = 5.
                BoosterContainer.Y = 22 - BoosterContainer.Height / 2;
                // The full width of 177 is captured before the bar is shrunk. UpdateMeter scales
                // from it, so Init must run first.
                maxWidth = ProgressBar.Width;

                int Stars = StudentData.BoosterBits % 4000;
                // For example, 2500 bits gives Stars = 2500, so the width is 0.625 * 177 =
                // 110.625.
                ProgressBar.Width = ((double)Stars / (double)4000) * maxWidth;

                OneThousandDot.Visible = Stars >= 1000;
                TwoThousandDot.Visible = Stars >= 2000;
                ThreeThousandDot.Visible = Stars >= 3000;
                FourThousandDot.Visible = Stars >= 4000;


                LevelMeterBG.Y = 22 - LevelMeterBG.Height / 2;
                LevelContainer.Y = 22 - LevelContainer.Height / 2;

                _levelNum.TextAlignment = TextAlignment.Center;
                _levelNum.CenterOnParent();
                _levelNum.SetColor(QuaviTix.Colors.Goldenrod);
                _levelNum.Visible = true;
                _levelNum.FontSize = 22;
                

            }
        }

        public void InitExpSection()
        {
        }

        /// <summary>
        /// The percentage matters only when it is at least 1 and Stars is at least 3000; then the
        /// bar fills to maxWidth. Otherwise the width follows Stars/4000. Either way it resizes
        /// over 300 with a sine ease.
        /// </summary>
        public void UpdateMeter(float percentage)
        {


            int Stars = StudentData.BoosterBits % 4000;

            if (percentage >= 1 && Stars >= 3000)
            {
                ProgressBar.ResizeTo(maxWidth, 19, 300, EaseType.SineEaseOut);
            }
            else
            {
                double value = ((double)Stars / 4000.0);
                ProgressBar.ResizeTo(maxWidth * value, 19, 300, EaseType.SineEaseOut);
            }
            
            // Opacity is set to 0 before FadeIn so the dot fades up from transparent. Dots are
            // only turned on here, never hidden.
            if (OneThousandDot.Visible == false && Stars >= 1000)
            {
                OneThousandDot.Visible = true;
                OneThousandDot.Opacity = 0;
                OneThousandDot.FadeIn(500);
            }
            if (TwoThousandDot.Visible == false && Stars >= 2000)
            {
                TwoThousandDot.Visible = true;
                TwoThousandDot.Opacity = 0;
                TwoThousandDot.FadeIn(500);
            }
            if (ThreeThousandDot.Visible == false && Stars >= 3000)
            {
                ThreeThousandDot.Visible = true;
                ThreeThousandDot.Opacity = 0;
                ThreeThousandDot.FadeIn(500);
            }
            if (FourThousandDot.Visible == false && Stars >= 4000)
            {
                FourThousandDot.Visible = true;
                FourThousandDot.Opacity = 0;
                FourThousandDot.FadeIn(500);
            }
        }

        /// <summary>
        /// Only Green and Yellow flip a coin. Any other colour leaves _currentBit unchanged and
        /// starts no animation.
        /// </summary>
        public void TokensUpdated(BoosterBitColor color)
        {
            switch (color)
            {
                case BoosterBitColor.Green:
                    _currentBit = _bitGreen;
                    FlipCoin();
                    break;

                case BoosterBitColor.Yellow:
                    _currentBit = _bitYellow;
                    FlipCoin();
                    break;
            }
        }

        /// <summary>
        /// Resets the chosen coin edge-on and starts Booster from 0. It then turns the coin to 270
        /// and Booster to 359 about their axes. It returns Booster's WaitEvent, which TokensUpdated
        /// discards.
        /// </summary>
        private WaitEvent FlipCoin()
        {
            _currentBit.Rotation = 0;
            _currentBit.Rotate(90, true, Axis.Y);
            Booster.Rotation = 0;
            _currentBit.RotateTo(270, 600, EaseType.Linear, 300, Axis.Y);
            return Booster.RotateTo(359, 1200, EaseType.Linear);
        }
    }
}
