using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.WordCup
{
    /// <summary>
    /// Scoreboard of five balls, one per question, that light up for a correct answer and grey out
    /// for a wrong one.
    /// </summary>
    public class ScoreBoard : IDownloadable
    {
        private const int NUMBEROFBALLS = 5;
        /// <summary>
        /// Gets or sets the score balls.
        /// </summary>
        public List<IGraphic> Balls { get; set; }
        /// <summary>
        /// Gets or sets the score board.
        /// </summary>
        public IGraphic ScoreBoardGraphic { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScoreBoard" /> class.
        /// </summary>
        /// <param name="graphicFactory">The graphic factory.</param>
        /// <param name="mediaSet">The media set.</param>
        /// <param name="correctBall">The correct ball.</param>
        /// <param name="incorrectBall">The incorrect ball.</param>
        /// <param name="scoreBoard">The score board.</param>
        /// <param name="unscoredBall">The unscored ball.</param>
        public ScoreBoard(IGraphicFactory graphicFactory, IMediaSet mediaSet, string correctBall, string incorrectBall, string scoreBoard, string unscoredBall)
        {
            Balls = new List<IGraphic>();
            ScoreBoardGraphic = graphicFactory.Create(mediaSet, scoreBoard);
            for (var i = 0; i < NUMBEROFBALLS; i++)
            {
                // Each ball is parented to the board, and its correct and incorrect sprites are
                // parented to the ball.
                var ball = graphicFactory.Create(mediaSet, unscoredBall, ScoreBoardGraphic);
                ball.HighlightSprite = graphicFactory.Create(mediaSet, correctBall, ball);
                ball.GraySprite = graphicFactory.Create(mediaSet, incorrectBall, ball);
                // Balls start hidden until Show is called.
                ball.Visible = false;
                Balls.Add(ball);
            }
        }

        /// <summary>
        /// Sets up the specified score board point.
        /// </summary>
        /// <param name="scoreBoardPoint">The score board point.</param>
        public void Setup(Point scoreBoardPoint)
        {
            ScoreBoardGraphic.Location = scoreBoardPoint;
            ScoreBoardGraphic.Visible = false;
            for (var i = 0; i < Balls.Count; i++)
            {
                // Balls sit in a row 36 units apart, starting 120 right and 65 below the board
                // origin; the fifth ball lands at X + 264.
                Balls[i].Location = new Point(scoreBoardPoint.X + 120 + 36 * i, scoreBoardPoint.Y + 65);
                Balls[i].Ungray();
                Balls[i].Unhighlight();
            }
        }

        /// <summary>
        /// Scores the specified question num.
        /// </summary>
        /// <param name="questionNum">The question num.</param>
        /// <param name="correct">if set to <c>true</c> [correct].</param>
        public void Score(int questionNum, bool correct)
        {
            // questionNum indexes Balls directly, so it must be from 0 to 4; any other value
            // throws.
            if (correct)
                Balls[questionNum].Highlight();
            else
                Balls[questionNum].Gray();
        }
        /// <summary>
        /// Shows this instance.
        /// </summary>
        public void Show()
        {
            ScoreBoardGraphic.Visible = true;
            ScoreBoardGraphic.ZIndex = 10;
            for (var i = 0; i < Balls.Count; i++ )
            {
                Balls[i].Visible = true;
                // Showing resets both overlays, so a ball appears unscored until Score is called
                // again.
                Balls[i].HighlightSprite.Visible = false;
                Balls[i].GraySprite.Visible = false;
                // Balls draw one layer above the board, at 11 while the board is at 10.
                Balls[i].ZIndex = ScoreBoardGraphic.ZIndex + 1;
            }
        }
        /// <summary>
        /// Hides this instance.
        /// </summary>
        public void Hide()
        {
            ScoreBoardGraphic.Visible = false;
            foreach (var ball in Balls)
            {
                // Scores are cleared on hide, so the next Show starts from an unscored row.
                ball.Unhighlight();
                ball.Ungray();
                ball.Visible = false;
            }
        }

        #region IDownloadable
        public bool IsDownloaded
        {
            // Ready only when the board, every ball and both overlay sprites of each ball have
            // loaded.
            get { return ScoreBoardGraphic.IsDownloaded && Balls.All(x => x.IsDownloaded && ((IDownloadable)x.HighlightSprite).IsDownloaded && ((IDownloadable)x.GraySprite).IsDownloaded); }
        }

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        public IMediaElementLoader MediaElementLoader
        {
            get { return null; }
        }
        #endregion IDownloadable
    }
}
