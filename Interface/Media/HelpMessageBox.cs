using System;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using QuaviTix;
using QuaviTix.Extensions;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// A help message shown over the screen: a dark panel with a title, the message and a close
    /// button. It starts hidden; Show sets the texts and shows it, and pressing the close button
    /// raises <see cref="CloseButtonPressed"/> (the owner hides the box).
    /// </summary>
    public class HelpMessageBox
    {
        private const int DefaultWidth = 600;
        private const int DefaultHeight = 260;
        private const int Margin = 20;
        private const int CloseButtonSize = 40;
        private const int TopZIndex = 1000;

        private readonly IRectangleSprite _background;
        private readonly IText _title;
        private readonly IText _message;
        private readonly IRectangleSprite _closeButton;

        public HelpMessageBox(IFactory factory, IMediaSet mediaSet)
        {
            _background = factory.RectangleFactory.Create();
            _background.SetColor(new Color(0, 0, 0, 200));
            _background.ZIndex = TopZIndex;

            _title = factory.TextFactory.Create(string.Empty, _background);
            _title.FontSize = 28;
            _title.SetColor(Colors.White);

            _message = factory.TextFactory.Create(string.Empty, _background);
            _message.FontSize = 20;
            _message.SetColor(Colors.White);

            _closeButton = factory.RectangleFactory.Create(_background);
            _closeButton.SetColor(Colors.White);
            _closeButton.Enable();
            _closeButton.Pressed += (sender, args) => CloseButtonPressed.RaiseEvent(this, args);

            var closeLabel = factory.TextFactory.Create("X", _closeButton);
            closeLabel.FontSize = 24;
            closeLabel.SetColor(Colors.Black);
            closeLabel.Location = new Point(12, 4);
            closeLabel.Visible = true;

            ResizeToDefault();
            MoveToDefault();
            Hide();
        }

        public event EventHandler<PressEventArgs> CloseButtonPressed;

        /// <summary>
        /// Gives the panel its default size and lays out the texts and the close button in it.
        /// </summary>
        public void ResizeToDefault()
        {
            _background.Resize(DefaultWidth, DefaultHeight);
            _closeButton.Resize(CloseButtonSize, CloseButtonSize);
            _closeButton.Location = new Point(DefaultWidth - CloseButtonSize - Margin / 2, Margin / 2);
            _title.Location = new Point(Margin, Margin);
            _message.Location = new Point(Margin, Margin + 50);
        }

        /// <summary>
        /// Centres the panel on the 800 by 600 stage.
        /// </summary>
        public void MoveToDefault()
        {
            _background.Location = new Point((Rect.FullScreen.Width - DefaultWidth) / 2, (Rect.FullScreen.Height - DefaultHeight) / 2);
        }

        public void Show(string title, string message)
        {
            _title.SetText(title);
            _message.SetText(message);
            _background.Visible = true;
            _title.Visible = true;
            _message.Visible = true;
            _closeButton.Visible = true;
        }

        public void Hide()
        {
            _background.Visible = false;
            _title.Visible = false;
            _message.Visible = false;
            _closeButton.Visible = false;
        }
    }
}
