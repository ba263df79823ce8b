/*
 * Extends the yes/no grammar question with a framed picture placed between the question and
 * passage texts. Initialize adds the frame and the passage's single picture to the download waits.
 * SetUp lets the base lay everything out, then restacks the texts with the frame and centres the
 * frame. Because the base had already built the white and yellow boxes from the old positions, it
 * resizes and moves them last.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class YesNoGrammarGraphicPlayer : YesNoGrammarAudioPlayer
    {
        private IGraphic _pictureFrame;
        private IGraphic _questionIcon;

        public YesNoGrammarGraphicPlayer(QuestionPlayerDependencies dependencies) : base (dependencies)
        {
        }

        public override WaitEvent[] Initialize()
        {
            var baseElements = base.Initialize();

            _pictureFrame = Factory.GraphicFactory.Create(MediaSet, "image_icon_frame");

            // Single throws unless the passage lists exactly one graphic.
            var graphicName = Data.TestPassage.MediaItems.GetGraphicNames().Single();
            _questionIcon = Factory.GraphicFactory.Create(MediaSet, graphicName, readable: false);

            QuestionDisposables.Add(_pictureFrame);
            QuestionDisposables.Add(_questionIcon);

            return baseElements.Concat(new[]
            {
                new DownloadWaitEvent(_pictureFrame),
                new DownloadWaitEvent(_questionIcon)
            }).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            _pictureFrame.ZIndex = 2;

            // The icon becomes a child of the frame, so its location from GetIconPointInFrame is
            // set relative to the frame.
            _questionIcon.ChangeParentTo(_pictureFrame);
            _questionIcon.Resize(150, 150);
            _questionIcon.Location = GetIconPointInFrame(_pictureFrame, _questionIcon);

            var elements = new List<ISprite>
            {
                QuestionText,
                _pictureFrame,
                PassageText,
            };

            // Uses a wider span (100 to 500) than the base's 175 to 425, to fit the frame between
            // the two texts.
            elements.EvenlyDistribute(new Point(TotalMargin, 100), new Point(TotalMargin, 500));

            // Centres the frame within the text region. With a region 540 wide and a frame 200
            // wide, it moves right by 170.
            _pictureFrame.Location = new Point(_pictureFrame.Location.X + TextRegionWidth/2 - _pictureFrame.Width/2,
                    _pictureFrame.Location.Y);

            //Set Up White Box
            var whiteBoxBounds = elements.BoundingRect(InternalBoxMargin);
            // Must come after the frame is centred, so the bounding rectangle covers the frame's
            // final position.
            WhiteBox.Resize(whiteBoxBounds.Width, whiteBoxBounds.Height);
            WhiteBox.Location = whiteBoxBounds.TopLeft;

            //Set Up Yellow Box
            var yellowBoxBounds = new[]{PassageText}.BoundingRect(InternalYellowBoxMargin);
            YellowBox.Resize(yellowBoxBounds.Width, yellowBoxBounds.Height);
            YellowBox.Location = yellowBoxBounds.TopLeft;
        }
    }
}
