/*
 * Wraps the engine's input state with members named after UnityEngine.Input's. It covers mouse
 * position and buttons by index, keys by name or KeyCode, buttons and axes by name, touches and
 * acceleration events as arrays or by index, joystick names, and a reset of input axes. GetTouch
 * returns the engine's Touch, while Touches gives InputTouch values.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Imagine.Interface.Primitives
{
    public interface IInput
    {
        Vector3 MousePosition { get; }
        bool AnyKey { get; }
        bool AnyKeyDown { get; }
        string InputString { get; }
        Vector3 Acceleration { get; }
        AccelerationEvent[] AccelerationEvents { get; }
        int AccelerationEventCount { get; }
        InputTouch[] Touches { get; }
        int TouchCount { get; }
        bool MultiTouchEnabled { get; }
        float GetAxis(string name);
        float GetAxisRaw(string name);
        bool GetButton(string name);
        bool GetButtonDown(string name);
        bool GetButtonUp(string name);
        bool GetKey(string name);
        bool GetKey(KeyCode key);
        bool GetKeyDown(string name);
        bool GetKeyDown(KeyCode key);
        bool GetKeyUp(string name);
        bool GetKeyUp(KeyCode key);
        string[] GetJoystickNames();
        bool GetMouseButton(int button);
        bool GetMouseButtonDown(int button);
        bool GetMouseButtonUp(int button);
        void ResetInputAxes();
        AccelerationEvent GetAccelerationEvent(int index);
        Touch GetTouch(int index);
    }
}
