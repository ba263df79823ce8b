/*
 * Reward game timer that takes the LetsGo button by its named binding and, when the forced Lets Go
 * timer completes, only raises the force-Lets-Go event.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class MazelCannonRewardGameTimer : DefaultRewardGameTimer
    {
        public MazelCannonRewardGameTimer(
            ITimerFactory timerFactory, BoosterMessages boosterMessages, [Inject("LetsGo")] INavMenuControl navMenuButton, IPauseableManager pauseableManager)
                : base(timerFactory, boosterMessages, navMenuButton, pauseableManager)
        {
        }

        protected override void ForceLetsGoTimerComplete()
        {
            RaiseForceLetsGo();
        }
    }
}
