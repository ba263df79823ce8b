/*
 * Shows a white diagnostics window filled from ITroubleshootingInfo and writes that information to
 * the logger at Error level. Text reaches the logger on two paths: the Send button, which sends
 * whatever the window currently displays, and the StateManager's ExceptionCaught event, which
 * reads the info afresh whether or not the window is shown. Both paths strip bold tags with a
 * regex and go through SendInfoToEngine, which adds a header. ShowWindow refreshes the text and
 * re-arms Send, HideWindow hides and disables the buttons, and Dispose detaches all three event
 * handlers and disposes both buttons.
 */
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities 
{
    public class TroubleshootingScreen : System.IDisposable
    {
        private readonly StateManager _stateManager;
        private readonly ITroubleshootingInfo _troubleshootingInfo;
        private readonly ILogger _logger;
        private readonly ProductConfigurator _configurator;

        private readonly IRectangleSprite _window;
        

        private readonly IText _troubleshootingText;
        public IButtonSprite ExitButton;
        public IButtonSprite SendButton;

        public TroubleshootingScreen( 
            IRectangleFactory rectangleFactory,
            IButtonFactory buttonFactory, 
            IGraphicFactory graphicFactory, 
            ITextFactory textFactory,
            GlobalMediaContainer globalMediaContainer,
            StateManager stateManager,
            ILogger logger,
            ProductConfigurator configurator,
            ITroubleshootingInfo troubleshootingInfo)
        {
            _stateManager = stateManager;
            _logger = logger;
            _configurator = configurator;
            _troubleshootingInfo = troubleshootingInfo;

            // The window has no parent, so 105,75 and 580x470 are screen coordinates, drawn at
            // z-index 1906.
            _window = rectangleFactory.Create( new Rect( 105, 75, 580, 470 ), null );
            _window.SetColor(Colors.White);
            _window.ZIndex = 1906;
            _window.Visible = false;

            // Subscribed at construction, so exceptions are reported for this object's whole
            // lifetime until Dispose unsubscribes, even while the window is hidden.
            _stateManager.ExceptionCaught += this.OnStateManagerCaughtException;

            // init exit buttons
            this.ExitButton = buttonFactory.Create(globalMediaContainer.MediaSet, "PauseScreen_exit_icon", null, null, _window);
            this.ExitButton.ButtonDepressed = graphicFactory.Create(globalMediaContainer.MediaSet, "PauseScreen_exit_icon", this.ExitButton, false);
            this.ExitButton.ButtonDepressed.Resize( .9, true );
            this.ExitButton.ButtonDepressed.Visible = false;
            this.ExitButton.ButtonDepressed.Location = new Point( 1.8, 1.8 );
            this.ExitButton.Location = new Point( 540, 0 );
            this.ExitButton.Pressed += this.HideWindow;
            this.ExitButton.Visible = false;

            // Created as a child of the window, so 50,25 is relative to the window's corner.
            _troubleshootingText = textFactory.Create(_window);
            _troubleshootingText.SetColor(new Color(34, 71, 87));
            _troubleshootingText.Location = new Point(50,25);
            _troubleshootingText.FontSize = 16;
            _troubleshootingText.FontFamily = FontFamily.Roboto;

            // init send button
            this.SendButton = buttonFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenSendButtonName, null, null, _window);
            this.SendButton.ButtonDepressed = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenSendButtonName, this.SendButton, false);
            this.SendButton.ButtonDepressed.Resize(.9, true);
            this.SendButton.ButtonDepressed.Visible = false;
            this.SendButton.ButtonDepressed.Location = new Point(11, 1.5);
            // At y 420 the button sits near the bottom of the 470-high window.
            this.SendButton.Location = new Point(180, 420);
            this.SendButton.Pressed += this.SendButtonPressed;
            this.SendButton.Visible = false;

            _window.SetLayer(SpriteConstants.UILayer);
        }

        void SendButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            // Disabling and graying allows one send per showing; only ShowWindow ungrays and
            // re-enables the button.
            SendButton.Disable();
            SendButton.Gray();
            // Sends the displayed text, which is the info captured at the last ShowWindow, not a
            // fresh read.
            SendInfoToEngine(QuaviTix.Extensions.HtmlParse.RgxBoldTag.Replace(_troubleshootingText.GetText(), string.Empty));
        }

        void OnStateManagerCaughtException( object sender, System.EventArgs args )
        {
            // Reads the info directly because the displayed text may be stale or never set when an
            // exception arrives.
            SendInfoToEngine(QuaviTix.Extensions.HtmlParse.RgxBoldTag.Replace(GetTroubleshootingInformation(), string.Empty));
        }

        private void SendInfoToEngine(string text)
        {
            // The message starts with two newlines and a header line so the block stands apart
            // from surrounding log lines.
            _logger.ForceLogToEngine(LogLevel.Error, "\n\n" + "****** Troubleshooting info " + "******" + "\n" + text);
        }

        public void ShowWindow()
        {
            // Info is re-read on every show, so the window reflects the state at that moment.
            _troubleshootingText.SetText(GetTroubleshootingInformation());
            _window.Visible = true;

            ExitButton.Visible = true;
            ExitButton.Enable();

            SendButton.Visible = true;
            // Ungray and Enable undo what SendButtonPressed did, re-arming one more send.
            SendButton.Ungray();
            SendButton.Enable();
        }

        private string GetTroubleshootingInformation()
        {
            return _troubleshootingInfo.Info;
        }

        public void HideWindow( object sender, PressEventArgs pressEventArgs )
        {
            _window.Visible = false;

            ExitButton.Visible = false;
            ExitButton.Disable();

            SendButton.Visible = false;
            SendButton.Disable();
        }

        public void Dispose()
        {
            // Detaching the handler stops exceptions from reaching SendInfoToEngine after
            // disposal.
            if (_stateManager != null)
            {
                _stateManager.ExceptionCaught -= this.OnStateManagerCaughtException;
            }

            if (ExitButton != null)
            {
                ExitButton.Pressed -= this.HideWindow;
                ExitButton.Dispose();
                ExitButton = null;
            }

            // Each button is unhooked before it is disposed and then nulled, so a second Dispose
            // skips both blocks.
            if (SendButton != null)
            {
                SendButton.Pressed -= this.SendButtonPressed;
                SendButton.Dispose();
                SendButton = null;
            }
        }
    }
}
