/*
 * When the out-of-time timer completes, disables the reset, undo and random navigation controls;
 * the LetsGo control is injected through the constructor and handed to the base timer with its
 * other dependencies.
 */
using Imagine.Mercury;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
  public class AvatarRewardGameTimer : DefaultRewardGameTimer
  {
    [Inject("Undo")]
    private INavMenuControl _undoButton;
    [Inject("Reset")]
    private INavMenuControl _resetButton;
    [Inject("Random")]
    private INavMenuControl _randomButton;

    public AvatarRewardGameTimer(ITimerFactory timerFactory, BoosterMessages boosterMessages, [Inject("LetsGo")] INavMenuControl navMenuButton, IPauseableManager pauseableManager) : base(timerFactory, boosterMessages, navMenuButton, pauseableManager)
    {
    }

    protected override void OutOfTimeTimerComplete()
    {
      _resetButton.DisableControl(true, true);
      _undoButton.DisableControl(true, true);
      _randomButton.DisableControl(true, true);
    }
  }
}
