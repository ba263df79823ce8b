namespace Imagine.Activities.FluentReader
{
  using QuaviTix;
  using QuaviTix.Extensions;
  using QuaviTix.Logging;
  using Imagine.Interface.Factory;
  using Imagine.Interface.Framework;
  using Imagine.Interface.Manager;
  using Imagine.Interface.Sprites;
  using Imagine.Interface.Enum;
  using Imagine.Interface.Logging;
  using Imagine.Interface.UI;
  using System.Collections.Generic;

  /// <summary>
  /// Module for allowing the user to confront a button and indicate their input through
  /// the button. The button may also be highlighted while it is pressed.
  /// </summary>
  internal class ButtonPressModule : BaseMultiStateActivityModule
  {
    private IAudio _btnAudio;
    private IGraphic _button;

    /// <summary>
    /// A fresh dictionary is built on each read; "Button" is the only clickable this module
    /// exposes.
    /// </summary>
    public override IDictionary<string, ISprite> Clickables
    {
      get { return new Dictionary<string, ISprite> { { "Button", _button } }; }
    }

    private IActivityTimerFactory _timerFactory;

    /// <summary>
    /// Gets or sets the location of the button
    /// </summary>
    public Point? ButtonLoc { get; set; }

    /// <summary>
    /// Gets or sets the Z index of the button
    /// </summary>
    public int? ButtonZIndex { get; set; }

    /// <summary>
    /// Gets or sets a bool indicating whether or not the button should do its
    /// highlight animation when it is pressed
    /// </summary>
    public bool HighlightOnPress { get; set; }

    /// <summary>
    /// Gets or sets the number of miliseconds to wait for the button to
    /// be pressed. Set to a negative number to wait indefinitely.
    /// </summary>
    public int ButtonTimeoutInterval { get; set; }

    /// <summary>
    /// Returns true if this button should timeout
    /// </summary>
    public bool HasTimeout
    {
      // Zero counts as a timeout, so an interval of 0 finishes almost at once; only negative
      // values wait forever.
      get { return this.ButtonTimeoutInterval >= 0; }
    }

    /// <summary>
    /// Gets or sets the button audio.
    /// </summary>
    public IAudio ButtonAudio
    {
      get { return _btnAudio; }
      set
      {
        _btnAudio = value;
        if (value != null)
        {
          // Null audio is stored but not registered for download.
          AddDownloadable(_btnAudio);
        }
      }
    }

    /// <summary>
    /// Gets or sets the module to transition to when the button is pressed.
    /// </summary>
    public IActivityModule OnButtonPressed
    {
      get { return this.Connections["OnButtonPressed"]; }
      set { this.Connections["OnButtonPressed"] = value; }
    }

    /// <summary>
    /// Gets or sets the module to transition to when the button has not been pressed
    /// before the timeout interval elapsed.
    /// </summary>
    public IActivityModule OnButtonTimeout
    {
      get { return this.Connections["OnButtonTimeout"]; }
      set { this.Connections["OnButtonTimeout"] = value; }
    }

    public ButtonPressModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager,
      INavBar navbar, IActivityTimerFactory timerFactory, IGraphic button)
      : base(stateManager, audioManager, timeoutManager, navbar)
    {
      _button = button;
      // The button is registered for download at construction so it is ready before the module
      // runs.
      this.AddDownloadable(_button);

      // Defaults place the button at the origin with Z index 1 unless the lesson data overrides
      // them.
      this.ButtonLoc = Point.Origin;
      this.ButtonZIndex = 1;
      this.HighlightOnPress = false;
      _timerFactory = timerFactory;
    }

    /// <summary>
    /// Runs this instance.
    /// </summary>
    protected override void InternalRun()
    {
      switch (_stateManager.Interaction)
      {
        case 0: // setup button
          if (this.ButtonLoc != null) _button.Location = this.ButtonLoc.Value;
          _button.Visible = true;
          if (this.ButtonZIndex != null) _button.ZIndex = this.ButtonZIndex.Value;
          // Pressed is hooked before the button is enabled, so no early press is lost.
          _button.Pressed += this.ButtonOnPressed;
          if (this.HighlightOnPress)
          {
            _button.PressBegan += HighlightableOnPressBegan;
            _button.PressEnded += HighlightableOnPressEnded;
          }
          // Press events may arrive in any later interaction, since ButtonOnPressed finishes the
          // module directly.
          _button.Enable();
          break;

        case 1: // play button audio
          if (this.ButtonAudio != null)
            _stateManager.WaitFor(_audioManager.Play(this.ButtonAudio, false));
          break;

        case 2: // enable inputs
          this.EnableUserInput();
          break;

        // With no timeout this case does nothing and case 4 finishes nothing, so the module waits
        // in the default case for a press.
        case 3: //wait timeout delay
          if (this.HasTimeout)
            WaitForDelay(ButtonTimeoutInterval, _timerFactory);
          break;

        // Reached only after the timeout delay elapses without a press ending the module first.
        case 4:
          if (this.HasTimeout)
            FinishModule(OnButtonTimeout);
          break;

        default:
          _stateManager.RepeatInteraction();
          break;
      }
    }

    public override void Dispose()
    {
      base.Dispose();

      _button.Pressed -= this.ButtonOnPressed;
      // Unsubscribing handlers that were never added is harmless for events, so these run even
      // when HighlightOnPress was false.
      _button.PressBegan -= HighlightableOnPressBegan;
      _button.PressEnded -= HighlightableOnPressEnded;
    }


    #region Touch Inputs

    // These methods handle touch input.

    private void ButtonOnPressed(object sender, PressEventArgs pressEventArgs)
    {
      // The same connection is used whether the press comes early or late; the lesson data points
      // both outcomes at the envelope move.
      FinishModule(OnButtonPressed);
    }

    #endregion    // Touch Inputs
  }
}
