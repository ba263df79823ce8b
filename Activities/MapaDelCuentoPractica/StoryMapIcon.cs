/*
 * Groups a frame, an icon inside it and an optional caption into one story-map element that is
 * shown, hidden and disposed together. The icon sits 3 units inside the frame and the caption is
 * the icon's child, so moving the frame carries both.
 */
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MapaDelCuentoPractica
{
    internal class StoryMapIcon
    {
        private const int PictureOffset = 3;
        private const double TextXCoord = -20;
        private const double TextYCoord = 117;

        private readonly IText _storyMapText;
        private readonly IGraphic _storyMapPicture;
        private readonly IGraphic _frame;
        
        public StoryMapIcon(IGraphic frame, IGraphic icon, Point location, IText text = null, bool isSolucion = false)
        {
            _frame = frame;
            _storyMapPicture = icon;
            _storyMapText = text;

            _storyMapPicture.ChangeParentTo(_frame, false);
            _frame.Location = location;
            _storyMapPicture.Location = new Point(PictureOffset, PictureOffset);

            // The caption is centered and wrapped at (-20, 117) relative to the icon, 140 wide for
            // the solution icon and 145 otherwise.
            if (_storyMapText != null)
            {
                _storyMapText.ChangeParentTo(_storyMapPicture, false);
                _storyMapText.X = TextXCoord;
                _storyMapText.Y = TextYCoord;
                _storyMapText.TextAlignment = TextAlignment.Center;
                _storyMapText.WordWrap = true;
                _storyMapText.Width = isSolucion ? 140 : 145;
            }
        }

        public void MakeVisible()
        {
            _frame.Visible = true;
            _storyMapPicture.Visible = true;

            if(_storyMapText != null)
            {
                _storyMapText.Visible = true;
            }
        }

        public void MakeInvisible()
        {
            _frame.Visible = false;
            _storyMapPicture.Visible = false;

            if (_storyMapText != null)
            {
                _storyMapText.Visible = false;
            }
        }

        /// <summary>
        /// Only the text is null-checked, since it is the only optional part.
        /// </summary>
        public void Dispose()
        {
            _frame.Dispose();
            _storyMapPicture.Dispose();
            if (_storyMapText != null)
                _storyMapText.Dispose();
        }
    }
}
