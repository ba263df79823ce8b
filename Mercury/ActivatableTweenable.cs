/*
 * Activates a UI element by tweening a set of components in and out. The inspector list holds
 * plain MonoBehaviours. After injection, ManualInjection keeps those that implement ITweenable and
 * logs an error for the rest. Activate and Deactivate then call TweenIn or TweenOut on each one
 * kept.
 */
using System.Collections.Generic;
using Imagine.Interface.Framework;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class ActivatableTweenable : MonoBehaviour, IActivatableUIElement
    {
        public List<MonoBehaviour> TweensInjection = new List<MonoBehaviour>();

        [Inject]
        private ILogger _logger;

        private List<ITweenable> _tweens = new List<ITweenable>();

        /// <summary>
        /// Runs after injection, so _logger exists for the error message. The working list is built
        /// only here, so Activate called before injection does nothing.
        /// </summary>
        [PostInject]
        public void ManualInjection()
        {
            for (int i = 0; i < TweensInjection.Count; i++)
            {
                if (TweensInjection[i] is ITweenable)
                {
                    _tweens.Add(TweensInjection[i] as ITweenable);
                }
                else
                {
                    _logger.Error(TweensInjection[i].name + " is not of type ITweenable!");
                }
            }
        }

        public void Activate()
        {
            for (int i = 0; i < _tweens.Count; i++)
            {
                if (_tweens[i] != null)
                {
                    _tweens[i].TweenIn();
                }
            }
        }

        public void Deactivate()
        {
            for (int i = 0; i < _tweens.Count; i++)
            {
                if (_tweens[i] != null)
                {
                    _tweens[i].TweenOut();
                }
            }
        }
    }
}
