/*
 * UI element that exposes activation as delegates. Activate always fires Activated, but Deactivate
 * fires Deactivated only if the element was active, so deactivating twice in a row is silent.
 */
using System;
using QuaviTix.Extensions;
using UnityEngine;

namespace Imagine.Mercury
{
    public class ActivatableAction : MonoBehaviour, IActivatableUIElement
    {
        public Action Activated;
        public Action Deactivated;
        
        private bool _active = false;

        public void Activate()
        {
            _active = true;
            Activated.RaiseAction();
        }

        public void Deactivate()
        {
            if (_active)
            {
                Deactivated.RaiseAction();
                _active = false;
            }
        }
    }
}
