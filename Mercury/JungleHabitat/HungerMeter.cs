/*
 * Holds an energy value from 0 to 1 and eases a progress bar toward it every frame, while
 * ActionPerformed lowers it by 0.1 per call. The energy is static, so every instance shares it and
 * each constructor resets it to full. Dispose and the hook receiver methods do nothing.
 */
using System;
using QuaviTix.Extensions;
using UnityEngine;
namespace Imagine.Mercury.JungleHabitat
{
    public class HungerMeter : IDisposable, IMonoBehaviourHookReceiver
    {
        private static float _currentEnergy;

        private const float BANANA_ENERGY = 0.5f;

        private IEventBus _eventBus;
        private UIProgressBar _progressBar;

        private const float MIN_SCALE = 0.0f;
        private const float MAX_SCALE = 1.0f;
        private const float DECREMENT = 0.1f;

        public HungerMeter(IEventBus eventBus, UIProgressBar progressBar)
        {
            _eventBus = eventBus;
            _progressBar = progressBar;
            // Resets the shared energy, so creating another meter also refills the value any
            // existing meter is drawing.
            _currentEnergy = MAX_SCALE;
        }

        public void Dispose()
        {
        }

        public void Update()
        {
            // Moves the bar by Time.deltaTime * 10 of the remaining gap each frame, about 0.17 at
            // 60 frames per second; Mathf.Lerp clamps that factor to 1, so a frame longer than 0.1
            // seconds snaps the bar to the target.
            _progressBar.value = Mathf.Lerp(_progressBar.value, _currentEnergy, Time.deltaTime * 10f);
        }

        #region IMonoBehaviourHookReceiver Members

        public void OnClick()
        {

        }

        public void OnPress()
        {

        }

        public void OnRelease()
        {

        }

        public void OnMouseDrag()
        {
        }

        public void OnTriggerEnter(Collider other)
        {

        }

        public void OnTriggerExit(Collider other)
        {

        }

        public void OnTriggerStay(Collider other)
        {

        }

        public void OnCollisionEnter(Collision collision)
        {

        }

        public void OnCollisionExit(Collision collision)
        {

        }

        public void OnCollisionStay(Collision collision)
        {

        }

        public void OnDrawGizmosSelected()
        {

        }

        #endregion IMonoBehaviourHookReceiver Members

        public void ActionPerformed(object sender, EventArgs e)
        {
            float newEnergy = _currentEnergy - DECREMENT;
            // Clamps at zero: 0.05 - 0.1 gives -0.05, which is replaced by 0.
            if (newEnergy >= MIN_SCALE)
            {
                _currentEnergy = newEnergy;
            }
            else
            {
                _currentEnergy = MIN_SCALE;
            }
        }

        private void MonkeyFed(object sender, EventArgs e)
        {
            float newEnergy = _currentEnergy + BANANA_ENERGY;
            if (newEnergy <= MAX_SCALE - DECREMENT)
            {
                _currentEnergy = newEnergy;
            }
            else
            {
                _currentEnergy = MAX_SCALE;
                _eventBus.OnHungerMeterFull.RaiseEvent(null, new EventArgs());
            }
        }
    }
}
