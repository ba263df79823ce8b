using Zenject;

namespace Imagine.Mercury.JungleHabitat
{
    /// <summary>
    /// The jungle habitat keeps the default reward game timing: a warning, then out of time, then
    /// Let's Go forced.
    /// </summary>
    public class JungleHabitRewardGameTimer : DefaultRewardGameTimer
    {
        public JungleHabitRewardGameTimer(
            ITimerFactory timerFactory, BoosterMessages boosterMessages, [Inject("LetsGo")] INavMenuControl navMenuButton, IPauseableManager pauseableManager)
                : base(timerFactory, boosterMessages, navMenuButton, pauseableManager)
        {
        }
    }
}
