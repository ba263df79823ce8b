using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Sprites;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.Support;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.UI;
using Zenject;
using LanguageSupportOptions = QuaviTix.Support.LanguageSupportOptions;

namespace Imagine.Activities
{
	///<summary>
	///The NavBar class encapsulates a set of components: a "bar", "play audio" button, "l1 audio" button,
	///"printer" button, and a "play again" button.  The job of NavBar is basically to encapsulate the
	///logic necessary to handle the logic that determines which buttons should display where the
	///appropriate times, and gracefully handling the logic of animating the buttons into and out of focus.
	///
	///NavBar works by agreeing to a certain rendering layout ("standard layout"), and then certain
	///buttons can be made available or not.  NavBar will then adjust the rendering of the buttons
	///to accommodate the layout requirements of the standard layout.
	///</summary>
	public class NavBar : IDisposable, INavBar, ISpritesUsed
	{
		protected const int _zindex = 1900;
		private const int _leftMargin = 14;
		private const int _height = 75;
		private const int _defaultY = 525;
		private const int _buttonWidth = 90;
		private const int _buttonY = 7;
		private const int CustomNavBarButtonEnumMark = 11;
		protected const string OUT_DURATION = "00:00:00.65";
		protected const string IN_DURATION = "00:00:00.5";

		///<summary>
		///The order of these buttons correctly displays them.
		///</summary>
		public static readonly List<NavBarButton> StandardNavBarButtons =
			new List<NavBarButton>
			{
				NavBarButton.Pause,
				NavBarButton.Listen,
				NavBarButton.L1,
				NavBarButton.Printer,
				NavBarButton.PlayAgain,
				NavBarButton.MoveOn,
				NavBarButton.LetsGo
			};

		///<summary>
		///Raised when the pause button is pressed.
		///</summary>
		public event EventHandler PauseButtonPressed;

		///<summary>
		///Raised when the play audio button is pressed.
		///</summary>
		public event EventHandler ListenButtonPressed;

		///<summary>
		///Raised when the L1 audio button is pressed.
		///</summary>
		public event EventHandler L1ButtonPressed;

		///<summary>
		///Raised when the printer button is pressed.
		///</summary>
		public event EventHandler PrinterButtonPressed;

		///<summary>
		///Raised when the play again button is pressed.
		///</summary>
		public event EventHandler PlayAgainButtonPressed;

		///<summary>
		///Raised when the move on button is pressed.
		///</summary>
		public event EventHandler MoveOnButtonPressed;

		///<summary>
		///Raised when the NavBarGo button (Let's Go!) is pressed.
		///</summary>
		public event EventHandler<LetsGoButtonPressedEventArgs> LetsGoButtonPressed;

		/// <summary>
		/// This bar has no museum button, so it never raises this event.
		/// </summary>
		public event EventHandler MuseumButtonPressed;

		///<summary>
		///Contains the graphical button playback buttons.
		///</summary>
		protected readonly ButtonFactory ButtonFactory;

		protected IMediaSet MediaSetGlobal;
		protected IGraphic NavBarBackground;
		protected Dictionary<NavBarButton, IButtonSprite> _buttons;

		///<summary>
		///Indicates whether the NavBar is currently showing, hidden, or minimized.
		///null == hidden, false == minimized, true == Showing.
		///</summary>
		protected bool? _showing;

		protected double ScaleFactor = 1.0;

		protected double LeftMargin
		{
			get { return _leftMargin * ScaleFactor; }
		}

		protected double ScaledHeight
		{
			get { return _height * ScaleFactor; }
		}

		protected double Y
		{
			get { return NavBarBackground.Y; }
			set { NavBarBackground.Y = value; }
		}

		protected int ButtonWidth
		{
			get { return (int)(_buttonWidth * ScaleFactor); }
		}

		protected int ButtonY
		{
			get { return (int)(_buttonY * ScaleFactor); }
		}

		protected virtual double NavbarHiddenX
		{
			// The hidden position leaves one button width plus the margin on screen. At scale 1.0
			// it is 800 - 90 - 14 = 696.
			get { return 800 - ButtonWidth - LeftMargin; }
		}

		protected double NavbarY => Y;

		/// <summary>
		/// At scale 1.0 this leaves a 30-unit tab showing, at x = 770.
		/// </summary>
		protected double NavbarMinimizedX =>  800 - 30*ScaleFactor;

		/// <summary>
		/// The bar's width follows the number of visible buttons. With three buttons at scale 1.0
		/// it is 800 - 14 - 270 = 516, so this must be read after the buttons are shown or hidden.
		/// </summary>
		protected double NavbarVisibleX => 	800 - LeftMargin - ButtonWidth*VisibleButtons().Count();

		protected Point NavbarHidden => new Point(NavbarHiddenX, NavbarY);

		protected Point NavbarMinimized => new Point(NavbarMinimizedX, NavbarY);

		protected Point NavbarVisible => new Point(NavbarVisibleX, NavbarY);

		#region Implementation of INavBar

		///<summary>
		///Gets the current location of the NavBar.
		///</summary>
		///<returns>A point containing the current position of the NavBar.  </returns>
		public Point Location => new Point(NavBarBackground.X, NavBarBackground.Y);

		///<summary>
		///Gets the current height of the NavBar's control.
		///</summary>
		public double Height => NavBarBackground.Height;

		public bool? IsShowing => _showing;

		public bool IsVisible => NavBarBackground.Visible;

		///<summary>
		///Shows the NavBar.  NavBar will animate into view using "easing" rules.
		///</summary>
		///<param name="minimized"></param>
		///<param name="pauseOnly"></param>
		public void Show(bool minimized = false, bool pauseOnly = false)
		{
			ShowHelper(minimized, pauseOnly);

			// This runs after ShowHelper and enables every button, including ones that are not
			// visible.
			foreach (var button in _buttons.Values)
				button.Enable();
		}

		///<summary>
		///Hides the NavBar.  NavBar will animate out of view using "easing" rules.
		///</summary>
		///<param name="minimized"></param>
		public void Hide(bool minimized = false)
		{
			// Buttons are disabled first. HideHelper then re-enables Pause, so Pause always ends
			// up pressable after a hide.
			foreach (var button in _buttons.Values)
				button.Disable();

			HideHelper(minimized);
		}

		/// <summary>
		/// Lays out the buttons that are visible now. The bar builds itself in its constructor, so
		/// this is all that is left to do when an activity initialises it.
		/// </summary>
		public void Init()
		{
			Update();
		}

		/// <summary>
		/// Shows the bar, or hides it when show is false.
		/// </summary>
		void INavBar.Show(bool show)
		{
			if (show)
				Show();
			else
				Hide();
		}

		/// <summary>
		/// Going to the museum ends the activity the way Let's Go does, so this raises LetsGo.
		/// </summary>
		public void FakeGoToMuseumPress()
		{
			LetsGoPressed();
		}

		/// <summary>
		/// The older name of Show, kept for the activities that still call it.
		/// </summary>
		public void LegacyShow(bool minimized = false, bool pauseOnly = false)
		{
			Show(minimized, pauseOnly);
		}

		/// <summary>
		/// The older name of Hide, kept for the activities that still call it.
		/// </summary>
		public void LegacyHide(bool minimized = false)
		{
			Hide(minimized);
		}

		#endregion

		///<summary>
		///Makes the NavBar invisible.
		///</summary>
		public void Disable()
		{
			NavBarBackground.Visible = false;
		}

		/// <summary>
		/// Zenject uses this constructor, which passes wireUpButtonEvents = false. Injected
		/// instances therefore never subscribe to button or background presses, and the press
		/// events fire only through LetsGoPressed or RaiseLetsGoButtonPressed.
		/// </summary>
		[Inject]
		public NavBar(
			GraphicFactory graphicFactory,
			GlobalMediaContainer globalMediaContainer,
			ButtonFactory buttonFactory,
			List<NavBarButton> buttonsToSetUp)
			: this(graphicFactory, buttonFactory, globalMediaContainer, buttonsToSetUp, false)
		{
		}

		///<summary>
		///Constructor for NavBar.
		///</summary>
		public NavBar(
			GraphicFactory graphicFactory,
			ButtonFactory buttonFactory,
			GlobalMediaContainer globalMediaContainer,
			List<NavBarButton> buttonsToSetUp = null,
			bool wireUpButtonEvents = true)
		{
			ButtonFactory = buttonFactory;
			MediaSetGlobal = globalMediaContainer.MediaSet;
			_buttons = new Dictionary<NavBarButton, IButtonSprite>();

			NavBarBackground = graphicFactory.Create(MediaSetGlobal, "NavBar_Background");
			//hook up background click events
			if (wireUpButtonEvents)
			{
				NavBarBackground.Pressed += NavBarBackgroundPressed;
			}

			SetUpButtons(buttonsToSetUp, wireUpButtonEvents);

			_showing = null;
			NavBarBackground.Y = _defaultY;
			NavBarBackground.ZIndex = _zindex;
			NavBarBackground.Enable();

			// Every standard button starts hidden, and only Pause is then shown. Keys that were
			// never set up are skipped by the ContainsKey checks. Passing update = true lets the
			// last call recompute visibility and layout.
			foreach (var navBarButton in StandardNavBarButtons)
			{
				DisableButton(navBarButton, true);
			}
			EnableButton(NavBarButton.Pause);

			NavBarBackground.SetLayer(SpriteConstants.UILayer);
		}

		protected void NavBarBackgroundPressed(object sender, PressEventArgs e)
		{
			// Pressing the minimized tab expands the bar. Presses on the background while it is
			// shown or hidden are ignored.
			if (_showing == false)
				Show();

		}

		/// <summary>
		///     Sets up a custom set of buttons.
		/// </summary>
		/// <param name="buttonsToSetUp">The custom set of buttons.</param>
		/// <param name="wireUpEvents"></param>
		protected void SetUpButtons(List<NavBarButton> buttonsToSetUp, bool wireUpEvents)
		{
			//figure out what there is to set up; the passed-in parameter overrides the default
			if (buttonsToSetUp == null)
			{
				buttonsToSetUp = StandardNavBarButtons;
			}

			foreach (var currentKeyForUse in buttonsToSetUp)
			{
				//create the appropriately sized button
				var buttonSprite = ButtonFactory.Create(
					MediaSetGlobal,
					BuildGraphicName(currentKeyForUse),
					BuildHighlightedGraphicName(currentKeyForUse),
					BuildDepressedGraphicName(currentKeyForUse),
					NavBarBackground);
				buttonSprite.Y = ButtonY;
				buttonSprite.IsJiggable = false;

				if (wireUpEvents)
				{
					switch (currentKeyForUse)
					{
						case NavBarButton.Pause:
							buttonSprite.Pressed += OnPauseButtonPressed;
							break;
						case NavBarButton.Listen:
							buttonSprite.Pressed += OnListenButtonPressed;
							break;
						case NavBarButton.L1:
							buttonSprite.Pressed += OnL1ButtonPressed;
							break;
						case NavBarButton.Printer:
							buttonSprite.Pressed += OnPrinterButtonPressed;
							break;
						case NavBarButton.PlayAgain:
							buttonSprite.Pressed += OnPlayAgainButtonPressed;
							break;
						case NavBarButton.MoveOn:
							buttonSprite.Pressed += OnMoveOnButtonPressed;
							break;
						case NavBarButton.LetsGo:
							buttonSprite.Pressed += OnLetsGoButtonPressed;
							break;
					}
				}

				_buttons.Add(currentKeyForUse, buttonSprite);
				// Passing update = false skips layout during construction. The constructor runs a
				// full Update afterwards through the DisableButton and EnableButton calls.
				DisableButton(currentKeyForUse, false);
			}
		}

		private void OnLetsGoButtonPressed(object sender, PressEventArgs e)
		{
			if (_showing == true)
				LetsGoButtonPressed.RaiseEvent(sender, new LetsGoButtonPressedEventArgs(e));
		}

		private void OnMoveOnButtonPressed(object sender, PressEventArgs pressEventArgs)
		{
			if (_showing == true)
				MoveOnButtonPressed.RaiseEvent(sender, pressEventArgs);
		}

		private void OnPauseButtonPressed(object sender, PressEventArgs pressEventArgs)
		{
			// Unlike the other handlers, this one does not check _showing, so Pause reaches
			// listeners in any state.
			PauseButtonPressed.RaiseEvent(this, pressEventArgs);
		}

		private void OnListenButtonPressed(object sender, PressEventArgs pressEventArgs)
		{
			if (_showing == true)
				ListenButtonPressed.RaiseEvent(this, pressEventArgs);
		}

		private void OnL1ButtonPressed(object sender, PressEventArgs pressEventArgs)
		{
			if (_showing == true)
				L1ButtonPressed.RaiseEvent(sender, pressEventArgs);
		}

		private void OnPrinterButtonPressed(object sender, PressEventArgs pressEventArgs)
		{
			if (_showing == true)
				PrinterButtonPressed.RaiseEvent(sender, pressEventArgs);
		}

		private void OnPlayAgainButtonPressed(object sender, PressEventArgs pressEventArgs)
		{
			if (_showing == true)
				PlayAgainButtonPressed.RaiseEvent(sender, pressEventArgs);
		}

		protected void RaiseLetsGoButtonPressed(object sender, LetsGoButtonPressedEventArgs e)
		{
			LetsGoButtonPressed.RaiseEvent(sender, e);
		}

		public static string BuildGraphicName(NavBarButton navBarButton)
		{
			// The button's enum name picks its media. For example, Listen maps to "NavBar_Listen",
			// "NavBar_Listen_Rollover" and "NavBar_Listen_Depressed".
			return "NavBar_" + Enum.GetName(typeof (NavBarButton), navBarButton);
		}

		public static string BuildHighlightedGraphicName(NavBarButton navBarButton)
		{
			return BuildGraphicName(navBarButton) + "_Rollover";
		}

		public static string BuildDepressedGraphicName(NavBarButton navBarButton)
		{
			return BuildGraphicName(navBarButton) + "_Depressed";
		}

		/// <summary>
		///     Handles play instructions operating on the NavBar.
		/// </summary>
		public void HandlePlayInstruction(AudioSequence audioSequence)
		{
			// L1 is only touched inside this window: passes 1 and 2, the two student languages
			// differing, and language support turned on. Outside it, the L1 button keeps whatever
			// state it already had.
			if (Persistent.TimesThrough >= 1 && Persistent.TimesThrough < 3 && Student.L1 != Student.L2 &&
			    Student.L2 != Language.None && Student.LanguageSupportOptions != LanguageSupportOptions.None)
			{
				//       Make sure there are L1 audios.
				if (audioSequence.Audios.Any(a => a.AudioType == AudioType.L1))
				{
					EnableButton(NavBarButton.L1);
				}
				else
				{
					DisableButton(NavBarButton.L1);
				}
			}

			//     If  there are any audios at all, make sure they are playablw.
			if (audioSequence.Audios.Count > 0)
			{
				EnableButton(NavBarButton.Listen);
			}
			else
			{
				DisableButton(NavBarButton.Listen);
			}
		}

		private void UpdateVisibility()
		{
			// The background is shown only while at least one button is visible.
			NavBarBackground.Visible = VisibleButtons().Any();
		}

		/// <summary>
		///     Arranges the visible buttons.
		/// </summary>
		private void Update()
		{
			UpdateVisibility();


			//    Arrange the currently visible buttons.
			var visibleNavBarButtons = VisibleButtons().ToList();
			for (var i = 0; i < visibleNavBarButtons.Count; i++)
			{
				// Positions are relative to the background, because each button is created with
				// NavBarBackground as its parent. Button i sits at x = 14 + 90 * i at scale 1.0.
				visibleNavBarButtons[i].Location = new Point(LeftMargin + ButtonWidth*i, ButtonY);
			}

			foreach (var button in _buttons.Values)
			{
				if (!button.Visible)
				{
					// Hidden buttons are moved offscreen so they cannot overlap the laid-out row.
					button.X = SpriteConstants.OffscreenLocation.X;
				}
			}
		}

		private IEnumerable<IButtonSprite> VisibleButtons()
		{
			return _buttons.Values.Where(b => b.Visible);
		}

		private IEnumerable<IButtonSprite> VisibleButtonsExceptPause()
		{
			return _buttons.Where(b => b.Key != NavBarButton.Pause).ToDictionary(t => t.Key, t => t.Value).Values.Where(b => b.Visible);
		}

		/// <summary>
		///     Creates a button that falls outside the standard set of navbar buttons and puts it on the
		///     screen.
		///     Currently, custom buttons are always placed on the righthand side, and are assumed to
		///     have only a "depressed"
		///     one-state.
		/// </summary>
		/// <param name="mediaSet"></param>
		/// <param name="buttonMediaName"></param>
		/// <param name="handler"></param>
		///<returns>WaitEvent that, when done, indicates to the callee that the button is finished animating into place.  </returns>
		public WaitEvent CreateCustomButton(IMediaSet mediaSet, string buttonMediaName,
			EventHandler<PressEventArgs> handler)
		{
			// All custom buttons share this one key value. Dictionary.Add throws on a duplicate
			// key, so only one custom button can be added per NavBar.
			var buttonName = (NavBarButton)CustomNavBarButtonEnumMark;
			// A null highlight graphic is passed, so only the normal and "_depressed" images are
			// requested.
			var buttonSprite = ButtonFactory.Create(mediaSet, buttonMediaName, null, buttonMediaName + "_depressed", NavBarBackground);
			buttonSprite.Y = ButtonY;

			buttonSprite.Pressed += handler;

			buttonSprite.SetLayer(SpriteConstants.UILayer);

			_buttons.Add(buttonName, buttonSprite);

			// The returned WaitEvent completes when the button's media has been downloaded.
			return buttonSprite.Download();
		}


		/// <summary>
		///     Enables the given navBarButton.
		/// </summary>
		/// <param name="navBarButton">To enable.</param>
		public void EnableButton(NavBarButton navBarButton)
		{
			if (_buttons.ContainsKey(navBarButton))
			{
				// A button is resized only once. Buttons that are already resized, or a scale of
				// 1.0, are left alone.
				if (!_buttons[navBarButton].IsResized && ScaleFactor != 1.0)
				{
					_buttons[navBarButton].Resize(ScaleFactor);
				}
				_buttons[navBarButton].Visible = true;
				_buttons[navBarButton].Enable();
				Update();
			}
		}

		/// <summary>
		///     Enables the given navBarButton. The older activities pass a second argument, which
		///     this bar does not use.
		/// </summary>
		public void EnableButton(NavBarButton navBarButton, bool isPriorityButton)
		{
			EnableButton(navBarButton);
		}

		/// <summary>
		///     Disables the given navBarButton.
		/// </summary>
		/// <param name="navBarButton"></param>
		/// <param name="update"></param>
		public void DisableButton(NavBarButton navBarButton, bool update = true)
		{
			if (_buttons.ContainsKey(navBarButton))
			{
				_buttons[navBarButton].Visible = false;
				_buttons[navBarButton].Disable();
				if (update)
				{
					Update();
				}
			}
		}

		/// <summary>
		///     Returns if the given NavBarButton is enabled or not.
		/// </summary>
		/// <param name="navBarButton"></param>
		/// <returns>True if enabled, false otherwise</returns>
		public bool IsButtonEnabled(NavBarButton navBarButton)
		{
			// Here "enabled" means visible. Keys that were never set up report false, which guards
			// the Highlight and flashing calls below.
			return _buttons.ContainsKey(navBarButton) ? _buttons[navBarButton].Visible : false;
		}

		/// <summary>
		///     Highlights the given NavBarButton with the "press" graphic.
		/// </summary>
		/// <param name="navBarButton">The button to highlight.</param>
		public void Highlight(NavBarButton navBarButton)
		{
			if (IsButtonEnabled(navBarButton))
				_buttons[navBarButton].Highlight();
		}

		/// <summary>
		///     Undoes the highlighting of the given NavBarButton.  Does nothing if the button is not highlighted.
		/// </summary>
		/// <param name="navBarButton">The button to unhighlight.</param>
		public void Unhighlight(NavBarButton navBarButton)
		{
			if (IsButtonEnabled(navBarButton))
				_buttons[navBarButton].Unhighlight();
		}

		///<summary>
		///Causes the NavBarButton to flash.
		///</summary>
		///<param name="navBarButton">The id of the NavBatButton.</param>
		public void StartFlashing(NavBarButton navBarButton)
		{
			if (IsButtonEnabled(navBarButton))
				_buttons[navBarButton].StartFlashing();
		}

		///<summary>
		///Causes the NavBarButton to stop flashing.
		///</summary>
		///<param name="navBarButton">The id of the NavBatButton.</param>
		public void StopFlashing(NavBarButton navBarButton)
		{
			if (IsButtonEnabled(navBarButton))
				_buttons[navBarButton].StopFlashing();
		}

		public virtual List<IDownloadable> GetSpritesUsed()
		{
			var sprites = new List<IDownloadable> { NavBarBackground };
			foreach (var button in _buttons.Values)
				sprites.Add(button);
			return sprites;
		}


		#region Private Methods

		/// <summary>
		///     Responsible for handling the concrete logic of showing the navbar.
		/// </summary>
		/// <param name="minimized">True if the navbar should minimize itself once it's shown, false otherwise.</param>
		/// <param name="pauseOnly"></param>
		private void ShowHelper(bool minimized, bool pauseOnly = false)
		{
			//Make the listen button visible 
			if (!pauseOnly)
				EnableButton(NavBarButton.Listen);

			EnableButton(NavBarButton.Pause);

			//Check to see if we're hidden 
			if (_showing == null)
			{
				_showing = true;
				//transition the navbar from hidden to visible
				if (minimized)
				{
					_showing = false;
					MoveNavBar(AnimationType.MinimizeOutward);
				}
				else
					MoveNavBar(AnimationType.Show);
			} //Check if the navbar is minimized
			else if (_showing == false)
			{
				_showing = !minimized;
				// Coming from minimized, the bar slides out only when minimized is false.
				if (minimized == false)
					MoveNavBar(AnimationType.ShowFromMinimized);
			}
			else
			{
				MoveNavBar(AnimationType.ShowFromShowing);
			}
		}

		/// <summary>
		///     Responsible for handling the concrete logic of hiding the navbar.
		/// </summary>
		/// <param name="minimized"></param>
		private void HideHelper(bool minimized)
		{
			DisableButton(NavBarButton.Listen);
			EnableButton(NavBarButton.Pause);

			// Hiding an already hidden bar does nothing beyond the button changes above. A
			// minimized bar only moves when minimized is false.
			if (_showing != null)
			{
				if (_showing == true)
				{
					if (minimized)
					{
						_showing = false;
						MoveNavBar(AnimationType.MinimizeInward);
					}
					else
					{
						_showing = null;
						MoveNavBar(AnimationType.Hide);
					}
				}
				else
				{
					if (minimized == false)
					{
						_showing = null;
						MoveNavBar(AnimationType.Hide);
					}
				}
			}
		}

		///<summary>
		///Animates the moving of the NavBar.  
		///</summary>
		private void MoveNavBar(AnimationType animationType)
		{
			// Every case except ShowFromShowing first snaps the bar to its start point, so the
			// animation begins from a known place wherever an earlier animation stopped.
			switch (animationType)
			{
				case AnimationType.MinimizeInward:
					SetVisibleButtonsPressable(false);
					NavBarBackground.Location = NavbarVisible;
					NavBarBackground.SlideTo(NavbarMinimized,
						TimeSpan.Parse(IN_DURATION).Milliseconds);
					break;

				case AnimationType.MinimizeOutward:
					SetVisibleButtonsPressable(false);
					NavBarBackground.Location = NavbarHidden;
					NavBarBackground.BounceTo(NavbarMinimized,
						TimeSpan.Parse(OUT_DURATION).Milliseconds);
					break;

				case AnimationType.Hide:
					SetVisibleButtonsPressable(false);
					NavBarBackground.Location = NavbarVisible;
					NavBarBackground.SlideTo(NavbarHidden,
						TimeSpan.Parse(IN_DURATION).Milliseconds);
					break;

				case AnimationType.Show:
					SetVisibleButtonsPressable(true);
					NavBarBackground.Location = NavbarHidden;
					NavBarBackground.BounceTo(NavbarVisible,
						TimeSpan.Parse(OUT_DURATION).Milliseconds);
					break;

				// There is no snap here. The bar bounces from its current spot to a visible X
				// recomputed for the buttons that are now visible.
				case AnimationType.ShowFromShowing:
					NavBarBackground.BounceTo(NavbarVisible,
						TimeSpan.Parse(OUT_DURATION).Milliseconds);
					break;

				case AnimationType.ShowFromMinimized:
					SetVisibleButtonsPressable(true);
					NavBarBackground.Location = NavbarMinimized;
					NavBarBackground.BounceTo(NavbarVisible,
						TimeSpan.Parse(OUT_DURATION).Milliseconds);
					break;

				case AnimationType.HideFromMinimized:
					SetVisibleButtonsPressable(false);
					NavBarBackground.Location = NavbarMinimized;
					NavBarBackground.SlideTo(NavbarHidden,
						TimeSpan.Parse(IN_DURATION).Milliseconds);
					break;
			}
		}

		private void SetVisibleButtonsPressable(bool enabled)
		{
			if (enabled)
			{
				foreach (var button in VisibleButtons())
				{
					button.Enable();
				}
			}
			else
			{
				// Pause is left pressable, so the learner can still pause while the bar is
				// minimized or sliding out.
				foreach (var button in VisibleButtonsExceptPause())
				{
					button.Disable();
				}
			}
		}

		public virtual void Dispose()
		{
			// Clearing the events drops all subscribers, so no press raised during teardown
			// reaches outside code.
			MoveOnButtonPressed = PauseButtonPressed = ListenButtonPressed = L1ButtonPressed = PrinterButtonPressed = PlayAgainButtonPressed = null;
			LetsGoButtonPressed = null;

			if (NavBarBackground != null)
			{
				// Unsubscribing is harmless even when the handler was never attached, because
				// removing a delegate that is absent does nothing.
				NavBarBackground.Pressed -= NavBarBackgroundPressed;
				NavBarBackground.Dispose();
				NavBarBackground = null;
			}

			foreach (var kv in _buttons)
			{
				switch (kv.Key)
				{
					case NavBarButton.Pause:
						kv.Value.Pressed -= OnPauseButtonPressed;
						break;
					case NavBarButton.Listen:
						kv.Value.Pressed -= OnListenButtonPressed;
						break;
					case NavBarButton.L1:
						kv.Value.Pressed -= OnL1ButtonPressed;
						break;
					case NavBarButton.Printer:
						kv.Value.Pressed -= OnPrinterButtonPressed;
						break;
					case NavBarButton.PlayAgain:
						kv.Value.Pressed -= OnPlayAgainButtonPressed;
						break;
					case NavBarButton.MoveOn:
						kv.Value.Pressed -= OnMoveOnButtonPressed;
						break;
					case NavBarButton.LetsGo:
						kv.Value.Pressed -= OnLetsGoButtonPressed;
						break;
				}

				kv.Value.Dispose();
			}

			_buttons.Clear();
			MediaSetGlobal = null;
		}

		#endregion

		///<summary>
		///Helper method indicating whether the given point is touching the specified button.
		///</summary>
		///<param name="point"></param>
		///<param name="button"></param>
		///<returns>True if the point overlaps or is contained in the specified button.  </returns>
		public bool IsIntersectingButton(Point point, NavBarButton button)
		{
			if (!_buttons.ContainsKey(button)) return false;

			return _buttons[button].HitTest(point);
		}

		public bool IsOverBar(Point point)
		{
			return NavBarBackground.HitTest(point);
		}

		#region Nested type: AnimationType

		private enum AnimationType
		{
			Hide,
			Show,
			ShowFromShowing,
			MinimizeInward,
			MinimizeOutward,
			ShowFromMinimized,
			HideFromMinimized
		}

		#endregion

		public virtual void Resize(double scaleFactor, bool resizeChildren = true)
		{
			// The scale accumulates. Calling Resize(2) twice leaves ScaleFactor at 4, and every
			// scaled width, margin and position is derived from it.
			ScaleFactor *= scaleFactor;
			NavBarBackground.Resize(scaleFactor, resizeChildren);
			Update();
			// This pins the bar to the bottom of a 600-unit-high screen. At scale 1.0 it gives 600
			// - 75 = 525, the same as _defaultY. At scale 0.5 it gives 600 - 37.5 = 562.5.
			Y = 600 - ScaledHeight;
		}

		/// <summary>
		/// Raises LetsGo directly, bypassing the _showing check that OnLetsGoButtonPressed applies,
		/// so it fires whether the bar is shown, minimized or hidden.
		/// </summary>
		public void LetsGoPressed()
		{
			LetsGoButtonPressed.RaiseEvent(this, new LetsGoButtonPressedEventArgs(new PressEventArgs()));
		}

		public ISprite GetButtonSprite(NavBarButton navBarButton)
		{
			// The indexer throws KeyNotFoundException for a button that was never set up.
			return _buttons[navBarButton];
		}
	}
}
