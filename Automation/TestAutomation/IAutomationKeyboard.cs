using QuaviTix;
using Imagine.Interface.Enum.Automation;
using Uniject;

namespace Imagine.Automation.TestAutomation
{
    /// <summary>
    /// Interface to create a fake keyboard from automation that can
    /// be disabled in play mode.
    /// </summary>
    public interface IAutomationKeyboard : IKeyboard
    {        
        /// <summary>
        /// Update the current text
        /// </summary>
        /// <param name="str"></param>
        /// <param name="eventType"></param>
        void SetString(string str,  KeyboardEvent eventType = KeyboardEvent.Changed);

        /// <summary>
        /// Send a key code or a character key 
        /// </summary>
        /// <param name="keyCode"></param>
        void PressKey(KeyCode keyCode, KeyboardEvent eventType = KeyboardEvent.Changed);

        /// <summary>
        /// Disabled fake automation keyboard
        /// </summary>
        void DisableAutomaton();

        /// <summary>
        /// Raises the keyboard's Changed event. This matches KeyboardEvent.Changed, the default
        /// event type for SetString and PressKey.
        /// </summary>
        void RaiseChangedEvent(object o, InputArgs args);

        /// <summary>
        /// Raises the completion event, matching the KeyboardEvent.Completed flag.
        /// </summary>
        void RaiseCompleteEvent(object o, InputArgs args);

        /// <summary>
        /// Raises the next-input event, matching the KeyboardEvent.Next flag.
        /// </summary>
        void RaiseNextInputEvent(object o, InputArgs args);
    }
}
