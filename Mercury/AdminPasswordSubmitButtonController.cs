/*
 * Turns a click on the admin password button into an OnAdminPasswordMenuSubmit event that carries
 * the password field's current text. The other hook methods and Dispose have empty bodies, so
 * nothing is subscribed and nothing needs releasing.
 */
using UnityEngine;
using QuaviTix.Extensions;

namespace Imagine.Mercury
{
    public class AdminPasswordSubmitButtonController : System.IDisposable, IMonoBehaviourHookReceiver
    {
        private IEventBus _eventBus;
        private IUIInput _passwordField;

        public AdminPasswordSubmitButtonController(IEventBus eventBus, IUIInput passwordField)
        {
            _eventBus = eventBus;
            _passwordField = passwordField;
        }

        public void OnClick()
        {
            // The field is read when the click happens, not cached, so the event carries whatever
            // was typed last; the sender is passed as null.
            _eventBus.OnAdminPasswordMenuSubmit.RaiseEvent(null, new AdminPasswordMenuSubmitArgs(_passwordField.value));
        }

        #region Unused Methods
        public void OnPress() {}
        public void OnRelease() {}
        public void OnMouseDrag() {}
        public void Dispose() {}
        #endregion

        #region Required Interface for IMonoBehaviourHookReceiver
        public void Update() {}
        public void OnTriggerEnter(Collider other) {}
        public void OnTriggerExit(Collider other) {}
        public void OnTriggerStay(Collider other) {}
        public void OnCollisionEnter(Collision collision) {}
        public void OnCollisionExit(Collision collision) {}
        public void OnCollisionStay(Collision collision) {}
        public void OnDrawGizmosSelected() {}
        #endregion
    }
}
