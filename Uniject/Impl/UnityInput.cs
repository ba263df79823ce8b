/*
 * Exposes Unity's static Input class as an IInput instance. Every member reads Unity's state when
 * it is called, so the key, button and mouse Down/Up checks reflect the current frame. Only
 * Touches does more than forward: it copies each touch into an InputTouch.
 */
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityInput : IInput
    {
        public UnityInput()
        {
        }
        public Vector3 MousePosition { get { return Input.mousePosition; } }

        public bool AnyKey { get { return Input.anyKey; } }

        public bool AnyKeyDown { get { return Input.anyKeyDown; } }

        public string InputString { get { return Input.inputString; } }

        public Vector3 Acceleration { get { return Input.acceleration; } }

        public AccelerationEvent[] AccelerationEvents { get { return Input.accelerationEvents; } }

        public int AccelerationEventCount { get { return Input.accelerationEventCount; } }

        public InputTouch[] Touches
        {
            get
            {
                // A new array is built on every read, so callers get a snapshot of this frame's
                // touches that later frames do not change.
                InputTouch[] inputTouches = new InputTouch[Input.touches.Length];
                // Input.touches is read again for the length and for every field; within one frame
                // these reads describe the same touches.
                for (int i = 0; i < Input.touches.Length; i++)
                {
                    inputTouches[i] = new InputTouch
                                          {
                                              DeltaPosition = Input.touches[i].deltaPosition,
                                              DeltaTime =  Input.touches[i].deltaTime,
                                              FingerId = Input.touches[i].fingerId,
                                              Phase =  Input.touches[i].phase,
                                              Position = Input.touches[i].position,
                                              TapCount = Input.touches[i].tapCount,
                                          };
                }
                return inputTouches;
            }
        }

        public int TouchCount { get { return Input.touchCount; } }

        public bool MultiTouchEnabled { get { return Input.multiTouchEnabled; } }

        /// <summary>
        /// The name must be an axis defined in Unity's input settings; Unity rejects an undefined
        /// name with an ArgumentException.
        /// </summary>
        public float GetAxis(string name)
        {
            return Input.GetAxis(name);
        }

        public float GetAxisRaw(string name)
        {
            return Input.GetAxisRaw(name);
        }

        public bool GetButton(string name)
        {
            return Input.GetButton(name);
        }

        public bool GetButtonDown(string name)
        {
            // True only in the frame the button went down; GetButton stays true while the button
            // is held, and GetButtonUp is true in the release frame.
            return Input.GetButtonDown(name);
        }

        public bool GetButtonUp(string name)
        {
            return Input.GetButtonUp(name);
        }

        public bool GetKey(string name)
        {
            return Input.GetKey(name);
        }

        public bool GetKey(KeyCode key)
        {
            return Input.GetKey(key);
        }

        public bool GetKeyDown(string name)
        {
            return Input.GetKeyDown(name);
        }

        public bool GetKeyDown(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }

        public bool GetKeyUp(string name)
        {
            return Input.GetKeyUp(name);
        }


        public bool GetKeyUp(KeyCode key)
        {
            return Input.GetKeyUp(key);
        }

        public string[] GetJoystickNames()
        {
            return Input.GetJoystickNames();
        }

        /// <summary>
        /// Button 0 is the primary mouse button and 1 the secondary; the input controller treats
        /// either one as a press.
        /// </summary>
        public bool GetMouseButton(int button)
        {
            return Input.GetMouseButton(button);
        }

        public bool GetMouseButtonDown(int button)
        {
            return Input.GetMouseButtonDown(button);
        }

        public bool GetMouseButtonUp(int button)
        {
            return Input.GetMouseButtonUp(button);
        }

        /// <summary>
        /// Zeroes all axes, so GetAxis returns 0 until fresh input arrives.
        /// </summary>
        public void ResetInputAxes()
        {
            Input.ResetInputAxes();
        }

        public AccelerationEvent GetAccelerationEvent(int index)
        {
            return Input.GetAccelerationEvent(index);
        }

        /// <summary>
        /// Returns Unity's raw Touch rather than an InputTouch; index must be below TouchCount.
        /// </summary>
        public Touch GetTouch(int index)
        {
            return Input.GetTouch(index);
        }
    }
}
