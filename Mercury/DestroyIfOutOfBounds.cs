/*
 * Removes its game object once it has fallen below a fixed height. Update is the only hook with
 * code: on each call it reads the object's world y and destroys the object when y is under -2.
 * Every other hook is empty.
 */
namespace Imagine.Mercury
{
    using System;
    using UnityEngine;

    public class DestroyIfOutOfBounds : IDisposable, IMonoBehaviourHookReceiver
    {
        private GameObject _gameObject;

        public DestroyIfOutOfBounds(GameObject gameObject)
        {
            this._gameObject = gameObject;
        }

        public void Update()
        {
            // The test is strict. At y = -2 the object stays, and at y = -2.01 it is destroyed.
            if (this._gameObject.transform.position.y < -2f)
            {
                UnityEngine.Object.Destroy(this._gameObject);
            }
        }

        public void Dispose() { }
        public void OnClick() { }
        public void OnPress() { }
        public void OnRelease() { }
        public void OnMouseDrag() { }
        public void OnTriggerEnter(Collider other) { }
        public void OnTriggerExit(Collider other) { }
        public void OnTriggerStay(Collider other) { }
        public void OnCollisionEnter(Collision collision) { }
        public void OnCollisionExit(Collision collision) { }
        public void OnCollisionStay(Collision collision) { }
        public void OnDrawGizmosSelected() { }
    }
}
