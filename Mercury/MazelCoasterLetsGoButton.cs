/*
 * Holds back the base Lets Go action while the track manager says a ride is playing. In that case
 * LetsGo only sets a waiting flag, and when riding stops the flag makes LetsGo run again.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class MazelCoasterLetsGoButton : uLetsGoButton
    {
        [Inject]
        private ITrackManager _trackManager;

        private bool _waitingToFinish;

        public override void Start()
        {
            base.Start();

            _trackManager.StoppedRiding += StoppedRiding;
        }

        private void StoppedRiding()
        {
            if (_waitingToFinish)
                LetsGo();
        }

        protected override void LetsGo()
        {
            if (_trackManager.IsPlaying)
                _waitingToFinish = true;
            else
                base.LetsGo();
        }
    }
}
