/*
 * Lays out a reading passage on the 800 by 600 screen from sprites the caller supplies. Layout
 * sets the fonts and centres the text background. It then nests a container inside it holding the
 * optional title and passage text. The graphic goes at the right with its caption beneath, and the
 * listen button sits at the background's bottom-right corner. Dispose disposes the text
 * background, graphic and container.
 */
using System;
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SolveIt.Utilities
{
    public class PassageDisplay : IDisposable
    {
        private const FontFamily DefalutFont = FontFamily.Zillaslab_Regular;
        private const FontFamily DefalutBoldFont = FontFamily.Zillaslab_Bold;

        private const int ActivityHeight = 600;
        private const int ActivityWidth = 800;

        ISprite _background;
        ISprite _textBackground;
        ISprite _passageGraphic;
        IButtonSprite _listenButton;
        ISprite _passageContainer;
        IText _passageTitle;
        IText _passageText;
        IText _passageCaption;

        public PassageDisplay(ISprite background, ISprite textBackground, ISprite passageGraphic, IButtonSprite listenButton, ISprite passageContainer, IText passageTitle, IText passageText, IText passageCaption)
        {
            _background = background;
            _textBackground = textBackground;
            _passageGraphic = passageGraphic;
            _listenButton = listenButton;
            _passageContainer = passageContainer;
            _passageTitle = passageTitle;
            _passageText = passageText;
            _passageCaption = passageCaption;
        }

        public void Layout()
        {
            // Only the title may be null; every other sprite is used without a check.
            if (_passageTitle != null)
            {   //Fonts
                _passageTitle.FontFamily = DefalutBoldFont;
            }
            _passageText.FontFamily = DefalutFont;
            _passageCaption.FontFamily = DefalutFont;

            _background.Location = Point.Origin;
            // The size is shrunk by 15 before centring, so a 700 by 500 background is placed at
            // ((800-685)/2, (600-485)/2) = (57.5, 57.5).
            _textBackground.Location = CenterOnScreen(_textBackground.Width - 15, _textBackground.Height - 15);

            _passageContainer.Width = 370;
            _passageContainer.Height = 500;
            _passageContainer.ChangeParentTo(_textBackground, false);
            _passageContainer.Location = new Point(20, 0);

            if (this._passageTitle != null)
            {
                _passageTitle.ChangeParentTo(_passageContainer, false);
                _passageTitle.Location = new Point(0, 5);
            }

            _passageText.ChangeParentTo(_passageContainer, false);
            _passageText.FontSize = 24;
            _passageText.CenterAndLeftJustifyOnParent();
            _passageText.VerticalContentAlignment = VerticalContentAlignment.Top;
            // After top-aligning, the text is moved 40 down to clear the title at y = 5.
            _passageText.Y += 40;
            // The text must fit in 450 of the container's 500 height.
            _passageText.FitTextToHeight(_passageContainer.Height - 50);

            _passageGraphic.ChangeParentTo(_textBackground, false);
            // The graphic is right-aligned with a 15 and a 20 margin, so with a 700-wide
            // background and 200-wide graphic x is 465, and its top matches the passage text.
            _passageGraphic.Location = new Point(_textBackground.Width - 15 - _passageGraphic.Width - 20, _passageText.Y);

            _passageCaption.ChangeParentTo(_passageGraphic, false);
            _passageCaption.FontSize = 12;
            _passageCaption.CenterAndLeftJustifyOnParent(10);
            _passageCaption.VerticalContentAlignment = VerticalContentAlignment.Top;
            // The caption starts just below the graphic.
            _passageCaption.Y = _passageGraphic.Height;

            // The button is not reparented, so the background's X and Y are added to put it 15
            // inside the background's bottom-right corner in screen coordinates.
            _listenButton.Location = new Point(_textBackground.Width - _listenButton.Width + _textBackground.X - 15,
                _textBackground.Height - _listenButton.Height + _textBackground.Y - 15);
        }

        Point CenterOnScreen(double width, double height, int offsetX = 0, int offsetY = 0)
        {
            return new Point((ActivityWidth - width) / 2 + offsetX, (ActivityHeight - height) / 2 + offsetY);
        }

        #region IDisposable Members

        public void Dispose()
        {
            _textBackground.Dispose();
            _passageGraphic.Dispose();
            _passageContainer.Dispose();
        }
        #endregion
    }
}
