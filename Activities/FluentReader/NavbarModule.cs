namespace Imagine.Activities.FluentReader
{
  using Imagine.Interface.Enum;
  using Imagine.Interface.Manager;
  using Imagine.Interface.UI;
  using Imagine.Interface.Factory;

  /// <summary>
  /// Applies enable and disable lists to the navbar, then shows or hides it and finishes.
  /// </summary>
  internal class NavbarModule : BaseMultiStateActivityModule
  {
    private INavBar _navbar;

    /// <summary>
    /// Gets or sets a bool indicating whether or not the navbar should be shown
    /// </summary>
    public bool ShowNavbar { get; set; }

    /// <summary>
    /// Gets or setes an array of navbar buttons to enable on the navbar
    /// </summary>
    public NavBarButton[] ButtonsToEnable { get; set; }

    /// <summary>
    /// Gets or sets an array of navbar buttons to disable on the navbar
    /// </summary>
    public NavBarButton[] ButtonsToDisable { get; set; }

    /// <summary>
    /// Gets or sets the module to transition to when the navbar is done.
    /// </summary>
    public IActivityModule OnNavbarDone
    {
      get { return this.Connections["OnNavbarDone"]; }
      set { this.Connections["OnNavbarDone"] = value; }
    }

    public NavbarModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager,
      INavBar navbar)
      : base(stateManager, audioManager, timeoutManager, navbar)
    {
      // Null arrays mean no buttons are changed in cases 0 and 1.
      this.ButtonsToEnable = null;
      this.ButtonsToDisable = null;
      _navbar = navbar;
    }

    protected override void InternalRun()
    {
      switch (_stateManager.Interaction)
      {
        case 0:
          if (this.ButtonsToEnable != null)
          {
            // The false argument here and true in case 1 are passed through as the navbar expects;
            // their meaning lies in INavBar.
            foreach (NavBarButton navBarButton in this.ButtonsToEnable)
              _navbar.EnableButton(navBarButton, false);
          }
          break;

        case 1:
          if (this.ButtonsToDisable != null)
          {
            foreach (NavBarButton navBarButton in this.ButtonsToDisable)
              _navbar.DisableButton(navBarButton, true);
          }
          break;

        // Shows the navbar by enabling input when requested, otherwise hides it, before finishing.
        case 2:
          if (this.ShowNavbar)
            this.EnableUserInput();
          else
            _navbar.LegacyHide(false);
          break;

        case 3:
          this.FinishModule(OnNavbarDone);
          break;

        default:
          _stateManager.RepeatInteraction();
          break;
      }
    }
  }
}
