/*
 * Keeps a list of IPauseable objects and calls Pause or Unpause on each in registration order.
 * Registering the same object twice makes it receive each call twice, and nothing is ever removed
 * from the list.
 */
using System.Collections.Generic;

namespace Imagine.Mercury
{
    public class PauseableManager : IPauseableManager
    {
        private List<IPauseable> _pauseables;

        public PauseableManager()
        {
            _pauseables = new List<IPauseable>();
        }
        
        public void Register(IPauseable pauseable)
        {
            _pauseables.Add(pauseable);
        }

        /// <summary>
        /// Virtual so a subclass can add to or replace the fan-out.
        /// </summary>
        public virtual void Pause()
        {
            for (int i = 0; i < _pauseables.Count; i++)
            {
                _pauseables[i].Pause();
            }
        }

        public virtual void Unpause()
        {
            for (int i = 0; i < _pauseables.Count; i++)
            {
                _pauseables[i].Unpause();
            }
        }
    }
}
