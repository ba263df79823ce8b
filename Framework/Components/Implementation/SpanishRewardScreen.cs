/*
 * Builds an end-of-activity reward screen in one of two modes chosen at construction. Progress-dot
 * mode shows the points earned in a box and plays a spoken count, while star mode shows one to
 * three stars based on the fraction of points correct. The constructor creates only the graphics,
 * text and audio its mode needs. Show, IsDownloaded and Dispose repeat the same branching so that
 * they touch just those objects. PlayAudio hands back the prepared sequence for the caller to
 * play.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    public class SpanishRewardScreen : IDisposable, IDownloadable, ISpanishRewardScreen
    {
        /// <summary>
        /// Spacing unit for the progress box: each point adds twice this plus one, 41 pixels, to
        /// the box's width.
        /// </summary>
        private const int _dotGap = 20;

        private AudioSequence _endAudioSequence;
        private IAudio _endCincoAudio;
        private IAudio _startCincoAudio;
        private IAudio _endNumOfPoints;
        
        protected IGraphic ProgressBox;
        protected IGraphic _progressboxLeftend;
        protected IGraphic _progressboxRightend;
        protected IGraphic _background;

        protected int _pointsCorrect;
        protected int _pointsTotal;
        protected int _starsShowing;
        protected IText _numCorrectToDisplay;
        private IAudio[] _audioSequenceArray;
        protected bool _displayProgressBox;

        protected IGraphic _twoStar;
        protected IGraphic _threeStar;
        private IAudio _starAudio;
        /// <summary>
        /// Both thresholds are strict, so a fraction must exceed them: 17 of 20 is exactly 0.85 and
        /// earns two stars, and 6 of 10 is exactly 0.60 and earns one.
        /// </summary>
        private const double Excellent = 0.85;
        private const double Good = 0.60;
        private double _percentCorrect;

        public SpanishRewardScreen(IMediaSet mediaSet, IGraphicFactory graphicFactory, IAudioFactory audioFactory, ITextFactory textFactory, int pointsCorrect, int pointsTotal, bool progressDotActivity)
        {
            _pointsCorrect = pointsCorrect;
            _pointsTotal = pointsTotal;
            _displayProgressBox = progressDotActivity;

            if (_displayProgressBox)
            {
                // The count clip is picked by points correct, with separate names for zero and one
                // and a formatted name for any other count.
                if (_pointsCorrect == 0)
                {
                    _endNumOfPoints = audioFactory.Create(mediaSet, "RewardAudiozeropointscinco");
                }
                else if (_pointsCorrect == 1)
                {
                    _endNumOfPoints = audioFactory.Create(mediaSet, "RewardAudio1pointcinco");
                }
                else
                {
                    _endNumOfPoints = audioFactory.Create(mediaSet, string.Format("RewardAudio{0}pointscinco", _pointsCorrect));
                }

                // With no points, the intro and closing clips are neither created nor played, so
                // the sequence holds only the count clip; IsDownloaded uses the same test to skip
                // them.
                if (_pointsCorrect > 0)
                {

                _startCincoAudio = audioFactory.Create(mediaSet, "RewardAudiostartcinco");
                _endCincoAudio = audioFactory.Create(mediaSet, "RewardAudioendcinco");
                    _audioSequenceArray = new IAudio[] { _startCincoAudio, _endNumOfPoints, _endCincoAudio };
                }
                else
                {
                    _audioSequenceArray = new IAudio[] { _endNumOfPoints };
                }

                _endAudioSequence = new AudioSequence(_audioSequenceArray);

                _background = graphicFactory.Create(mediaSet, "cinco_reward_bg");

                ProgressBox = graphicFactory.Create(mediaSet, "dotbox_middle");
                _progressboxLeftend = graphicFactory.Create(mediaSet, "dotbox_leftend");
                _progressboxRightend = graphicFactory.Create(mediaSet, "dotbox_rightend");

                _numCorrectToDisplay = textFactory.Create(_pointsCorrect.ToString());
                _numCorrectToDisplay.FontSize = 188;
                _numCorrectToDisplay.SetColor(254, 252, 232, 255);
                // Registers the number at the centre of its top edge, so its Location in Show
                // names its top-centre.
                _numCorrectToDisplay.RegPoint = new Point(_numCorrectToDisplay.Width / 2, 0);
            }
            else
            {
                // STAR MODE
                _background = graphicFactory.Create(mediaSet, "cinco_reward_bg_stars");
                // Floating-point division does not throw: with pointsTotal 0, zero points give
                // NaN, which fails both tests and shows one star, and any other count gives
                // infinity, which shows three.
                _percentCorrect = (double)_pointsCorrect/(double)_pointsTotal;

                // Three stars
                if (_percentCorrect > Excellent)
                {
                    // Each tier creates only the extra star graphics it shows; the one-star tier
                    // creates none beyond the background.
                    _twoStar = graphicFactory.Create(mediaSet, "cinco_reward_star2");
                    _threeStar = graphicFactory.Create(mediaSet, "cinco_reward_star3");
                    _starAudio = audioFactory.Create(mediaSet, "RewardAudioExcellentcinco");
                    _starsShowing = 3;
                }
                    // Two stars
                else if (_percentCorrect > Good)
                {
                    _twoStar = graphicFactory.Create(mediaSet, "cinco_reward_star2");
                    _starAudio = audioFactory.Create(mediaSet, "RewardAudioGoodcinco");
                    _starsShowing = 2;
                }
                    // One star
                else
                {
                    _starAudio = audioFactory.Create(mediaSet, "RewardAudioMorePracticecinco");
                    _starsShowing = 1;
                }
                _audioSequenceArray = new IAudio[] { _starAudio };
                _endAudioSequence = new AudioSequence(_audioSequenceArray);

            }
        }

        /// <summary>
        /// Read-only views of the points correct and the star count.
        /// </summary>
        public int test_pointsCorrect
        {
            get { return _pointsCorrect; }
        }
        public int test_starsShowing
        {
            get { return _starsShowing; }
        }

        public void Show()
        {
            _background.Location = new Point(0, 0);
            if (_displayProgressBox)
            {
                // The registration point comes from the box's size before its width is reset
                // below; the box is anchored at (400, 490).
                ProgressBox.RegPoint = new Point(ProgressBox.Width / 2, ProgressBox.Height / 2);
                ProgressBox.Location = new Point(400, 490);
                // Width grows with total points: 5 points give 5 × 41 = 205 pixels, so the ends
                // sit at 400 − 102.5 = 297.5 and 400 + 102.5 = 502.5.
                ProgressBox.Width = _pointsTotal * (_dotGap * 2 + 1);
                ProgressBox.ZIndex = 2;

                // The left end registers at its right edge and the right end at its left edge, so
                // each sits flush against the middle box, one layer beneath it.
                _progressboxLeftend.RegPoint = new Point(_progressboxLeftend.Width, _progressboxLeftend.Height / 2);
                _progressboxLeftend.Location = new Point(400 - (ProgressBox.Width / 2), 490);
                _progressboxLeftend.ZIndex = 1;
                _progressboxRightend.RegPoint = new Point(0, _progressboxRightend.Height / 2);
                _progressboxRightend.Location = new Point(400 + (ProgressBox.Width / 2), 490);
                _progressboxRightend.ZIndex = 1;

                _numCorrectToDisplay.Location = new Point(520, 90);
                _numCorrectToDisplay.ZIndex = 1;
            }
            else
            {
                // 3 Stars
                if (_percentCorrect > Excellent)
                {
                    // Star graphics are placed at the origin, like the background.
                    _twoStar.Location = Point.Origin;
                    _threeStar.Location = Point.Origin;
                }
                // 2 Stars
                else if (_percentCorrect > Good)
                {
                    _twoStar.Location = Point.Origin;
                }
            }
        }

        /// <summary>
        /// Returns the sequence prepared in the constructor without starting it.
        /// </summary>
        public AudioSequence PlayAudio()
        {
            return _endAudioSequence;
        }

        public void Dispose()
        {
            // Disposes only the graphics and text that the constructor created for this mode.
            if (_displayProgressBox)
            {
                ProgressBox.Dispose();
                _progressboxLeftend.Dispose();
                _progressboxRightend.Dispose();
                _numCorrectToDisplay.Dispose();
            }
            else
            {
                // 3 Stars
                if (_percentCorrect > Excellent)
                {
                    _twoStar.Dispose();
                    _threeStar.Dispose();
                }
                    // 2 Stars
                else if (_percentCorrect > Good)
                {
                    _twoStar.Dispose();
                }
            }
            _background.Dispose();
        }


        public bool IsDownloaded
        {
            get
            {
                // Starts true and ANDs in each resource the mode created; &= evaluates every check
                // rather than stopping at the first false.
                bool downloaded = true;
                downloaded &= _background.IsDownloaded;
                if(_displayProgressBox)
                {
                    downloaded &= ProgressBox.IsDownloaded;
                    downloaded &= _progressboxLeftend.IsDownloaded;
                    downloaded &= _progressboxRightend.IsDownloaded;
                    downloaded &= _endNumOfPoints.IsDownloaded;
                    if (_pointsCorrect > 0)
                    {
                        downloaded &= _startCincoAudio.IsDownloaded;
                        downloaded &= _endCincoAudio.IsDownloaded;
                    }
                }
                else
                {
                    // 3 Stars
                    if (_percentCorrect > Excellent)
                    {
                        downloaded &= _twoStar.IsDownloaded;
                        downloaded &= _threeStar.IsDownloaded;
                    }
                        // 2 Stars
                    else if (_percentCorrect > Good)
                    {
                        downloaded &= _twoStar.IsDownloaded;
                    }
                    downloaded &= _starAudio.IsDownloaded;
                }
                return downloaded;
            }
        }

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }


        public IMediaElementLoader MediaElementLoader { get; private set; }
    }
}
