/*
 * Forwards Unity lifecycle, mouse and physics messages from a GameObject to a plain C# receiver
 * set through Receiver. This lets classes such as AudioSourceManager get Update and Dispose
 * without being MonoBehaviours. Every forwarder first checks for a receiver and, when none is set,
 * logs an error naming the GameObject. Destroying the GameObject disposes the receiver. Mouse
 * down, up and click are dropped while UICamera reports a hovered object.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class MonoBehaviourHook : MonoBehaviour, IMonoBehaviourHook
    {
        private IMonoBehaviourHookReceiver _receiver = null;

        /// <summary>
        /// A public field, so Unity shows it in the Inspector; Start fills it with the receiver's
        /// type name.
        /// </summary>
        public string ReceiverName;

        public IMonoBehaviourHookReceiver Receiver {
            get {
                return this._receiver;
            }
            set {
                this._receiver = value;
            }
        }

        public void Start()
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this.ReceiverName = this._receiver.GetType().Name;
        }

        public void Update()
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.Update();
        }

        public void OnDestroy()
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.Dispose();
        }

        public void OnClick()
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.OnClick();
        }

        /// <summary>
        /// A single message with a flag; true maps to the receiver's OnPress and false to
        /// OnRelease.
        /// </summary>
        public void OnPress(bool pressed)
        {
            if (ReceiverIsNull())
            {
                return;
            }

            if (pressed)
            {
                this._receiver.OnPress();
            }
            else
            {
                this._receiver.OnRelease();
            }
        }

        public void OnMouseUp()
        {
            // The receiver check runs first, so a missing receiver is still logged even while
            // something is hovered.
            if (ReceiverIsNull() || UICamera.hoveredObject != null)
            {
                return;
            }

            this._receiver.OnRelease();
        }

        public void OnMouseDown()
        {
            if (ReceiverIsNull() || UICamera.hoveredObject != null)
            {
                return;
            }

            this._receiver.OnPress();
        }

        public void OnMouseUpAsButton()
        {
            if (ReceiverIsNull() || UICamera.hoveredObject != null)
            {
                return;
            }

            this._receiver.OnClick();
        }

        public void OnMouseDrag()
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.OnMouseDrag();
        }

        public void OnTriggerEnter(Collider collider)
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.OnTriggerEnter(collider);
        }

        public void OnTriggerExit(Collider collider)
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.OnTriggerExit(collider);
        }

        public void OnTriggerStay(Collider collider)
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.OnTriggerStay(collider);
        }

        public void OnCollisionEnter(Collision collision)
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.OnCollisionEnter(collision);
        }

        public void OnCollisionExit(Collision collision)
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.OnCollisionExit(collision);
        }

        public void OnCollisionStay(Collision collision)
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.OnCollisionStay(collision);
        }

        public void OnDrawGizmosSelected()
        {
            if (ReceiverIsNull())
            {
                return;
            }
            
            this._receiver.OnDrawGizmosSelected();
        }

        /// <summary>
        /// Logs on every call, so a missing receiver produces an error every frame through Update.
        /// </summary>
        private bool ReceiverIsNull()
        {
            if (this._receiver == null)
            {
                Debug.LogError ("Missing Controller on " + this.gameObject.name);
                return true;
            }
            return false;
        }
    }
}
