/*
 * Builds a hidden privacy-policy overlay: a transparent full-screen mask, a white window parented
 * to it, an exit button and a scroll pane holding one text item that starts as a loading
 * placeholder. ShowWindow makes every piece visible and, while the text still equals that
 * placeholder, starts a GET request whose continuation swaps in the downloaded content or a
 * fallback message. HideWindow is wired to the exit button's Pressed event and hides the same
 * pieces again. Dispose unhooks that handler and disposes the exit button.
 */
using System;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Interface;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities 
{
	public class PrivacyScreen : IDisposable
	{
		private readonly IRestClientFactory _restClientFactory;

		private readonly IRectangleSprite _mask;
		private readonly IRectangleSprite _window;

		private string _privacyPolicyUrl = "http://umedia.vendor.example/privacypolicy.txt";
		private string _defaultPrivacyPolicy = "The privacy policy is currently unavailable. Try again later or visit http://vendor.example/privacy";
		/// <summary>
		/// Doubles as a sentinel: ShowWindow compares the displayed text against this value to
		/// decide whether a download is still needed.
		/// </summary>
		private string _loadingString = "Loading...";

		private readonly IVerticalScrollPane _scrollPane;
		private readonly IText _privacyText;

		public IButtonSprite ExitButton;

		public PrivacyScreen(IRectangleFactory rectangleFactory, IButtonFactory buttonFactory, IGraphicFactory graphicFactory,
			ITextFactory textFactory, GlobalMediaContainer globalMediaContainer, IRestClientFactory restClientFactory, IVerticalScrollPaneFactory scrollPaneFactory)
		{
			_restClientFactory = restClientFactory;

			// The mask has no parent and is 800x600 with zero alpha, so it is invisible but sits
			// behind the window at z-index 1905.
			_mask = rectangleFactory.Create(new Rect(0, 0, 800, 600), null);
			_mask.SetColor( new Color( 0, 0, 0, 0 ) );
			_mask.ZIndex = 1905;
			_mask.Visible = false;
			_mask.Enable();
			_mask.SpriteController.Name = "Privacy Policy Window Mask";

			// Window coordinates are relative to the mask, so it spans x 105 to 685 and the full
			// 600 height.
			_window = rectangleFactory.Create( new Rect( 105, 0, 580, 600 ), _mask );
			_window.SetColor(Colors.White);
			_window.Visible = false;
			_window.SpriteController.Name = "Privacy Policy Window";

			// init exit buttons
			this.ExitButton = buttonFactory.Create(globalMediaContainer.MediaSet, "PauseScreen_exit_icon", null, null, _window);
			this.ExitButton.ButtonDepressed = graphicFactory.Create(globalMediaContainer.MediaSet, "PauseScreen_exit_icon", this.ExitButton, false);
			this.ExitButton.ButtonDepressed.Resize( .9, true );
			this.ExitButton.ButtonDepressed.Visible = false;
			this.ExitButton.ButtonDepressed.Location = new Point( 1.8, 1.8 );
			// At x 540 the button sits near the right edge of the 580-wide window.
			this.ExitButton.Location = new Point( 540, 0 );
			this.ExitButton.Pressed += this.HideWindow;
			this.ExitButton.Visible = false;

			// scroll pane
			_scrollPane = scrollPaneFactory.Create(510, 540, null, null, null, null, false);
			_scrollPane.Visible = false;
			_scrollPane.Location = new Point(30, 30);
			_scrollPane.PaneBackgroundColor = _window.GetColor();
			_scrollPane.ChangeParentTo(_window);

			// insert privacy text
			_privacyText = textFactory.Create(_loadingString);
			_privacyText.SetColor(new Color(34, 71, 87));
			_privacyText.Location = new Point(50, 25);
			_privacyText.FontSize = 12;
			_privacyText.FontFamily = FontFamily.Roboto;
			_privacyText.Width = 512;
			_privacyText.Visible = false;
			_scrollPane.AddItem(_privacyText);

			// The UI layer is set on the mask only after all children exist.
			_mask.SetLayer(SpriteConstants.UILayer);
		}

		public ISprite ScrollUpButton
		{
			get { return _scrollPane != null ? _scrollPane.UpButton : null; }
		}

		public ISprite ScrollDownButton
		{
			get { return _scrollPane != null ? _scrollPane.DownButton : null; }
		}

		public ISprite ScrollSliderBar
		{
			get { return _scrollPane != null ? _scrollPane.SliderButton : null; }
		}

		public void ShowWindow()
		{
			// After either continuation branch runs the text no longer matches the placeholder, so
			// a later ShowWindow issues no new request.
			if (_privacyText.GetText() == _loadingString)
			{
				var task = _restClientFactory.Create(HttpVerb.GET, _privacyPolicyUrl).Execute();
			    // ExecuteSynchronously runs the continuation on whichever thread completes the
			    // request task.
			    task.ContinueWith(PrivacyDownloadDoneTask, TaskContinuationOptions.ExecuteSynchronously);
			}

			_mask.Visible = true;
			_window.Visible = true;
			_scrollPane.Visible = true;
			_scrollPane.UpButton.Visible = true;
			_scrollPane.DownButton.Visible = true;
			_scrollPane.SliderButton.Visible = true;
			_privacyText.Visible = true;

			ExitButton.Visible = true;
			ExitButton.Enable();
		}

		private void PrivacyDownloadDoneTask(Task<RestResponse> task)
		{
			if (task != null && task.Result.IsSuccess)
			{
				_privacyText.SetText(task.Result.Content);
				// The scroll range is recomputed only for downloaded content, whose length differs
				// from the placeholder.
				_scrollPane.UpdateMaxScrollLoc();
			}
			else
			{
				_privacyText.SetText(_defaultPrivacyPolicy);
			}
		}

		public void HideWindow(object sender, PressEventArgs pressEventArgs)
		{
			_mask.Visible = false;
			_window.Visible = false;
			_scrollPane.Visible = false;
			_scrollPane.UpButton.Visible = false;
			_scrollPane.DownButton.Visible = false;
			_scrollPane.SliderButton.Visible = false;
			_privacyText.Visible = false;

			ExitButton.Visible = false;
			ExitButton.Disable();
		}

		/// <summary>
		/// Only the exit button is released here.
		/// </summary>
		public void Dispose()
		{
			if (ExitButton != null)
			{
				ExitButton.Pressed -= this.HideWindow;
				ExitButton.Dispose();
				ExitButton = null;
			}
		}
	}
}
