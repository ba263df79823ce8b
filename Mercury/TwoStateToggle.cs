using System;
using System.Linq;
using QuaviTix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Imagine.Mercury {
    /// <summary>
    /// uGUI component for a toggle that toggles between two possible states defined in ToggleState. This component fades the alpha of two Graphics, so they can be put in front of each other to appear visible/non-visible. Note that this component requires a Button component in order to recieve OnClick events.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class TwoStateToggle : MonoBehaviour, ITwoStateToggle {
        #region Inspector Variables
        [SerializeField]
        [Tooltip("The default state.")]
        public ToggleState DefaultState;
        public Graphic GraphicA;
        public Graphic GraphicB;
        #endregion
        #region Member Variables
        private ToggleState _currentState;
        #endregion
        #region Properties
        public event EventHandler<TwoStateToggleEventArgs> OnToggleStateChanged;
        /// <summary>
        /// Start seeds the state straight from DefaultState instead of going through Set, so no
        /// change event is raised for the initial state. PlayEffect still runs so the graphics
        /// match it.
        /// </summary>
        public void Start() {
            _currentState = DefaultState;
            PlayEffect();
        }

        public ToggleState GetDefaultState() {
            return DefaultState;
        }

        /// <summary>
        /// Sets the current toggle state to be the value given
        /// </summary>
        /// <param name="value">The ToggleState value to set the State to</param>
        public ToggleState State {
            get { return _currentState; }
            private set { Set(value); }
        }

        /// <summary>
        /// Sets the internal state; when the value changes, plays the effect and raises OnToggleStateChanged
        /// </summary>
        /// <param name="value">The ToggleState value to set the internal state to</param>
        private void Set(ToggleState value) {
            // Assigning the state it already has does nothing: the effect is not replayed and no
            // event is raised.
            if (_currentState == value) {
                return;
            }

            // The state is stored before PlayEffect and the event, so both of them read the new
            // value.
            _currentState = value;

            PlayEffect();
            OnToggleStateChanged.RaiseEvent(null, new TwoStateToggleEventArgs(State));
        }
        #endregion
        #region Private
        /// <summary>
        /// Applies the visual effect based off of the current toggle state
        /// </summary>
        private void PlayEffect() {
            // If we don't have these configured, just exit this function;
            if (GraphicA == null || GraphicB == null) {
                return;
            }

            // A zero duration with ignoreTimeScale true makes the switch instant, even while time
            // is scaled to zero. The hidden graphic is only faded out and stays in the hierarchy.
            GraphicA.CrossFadeAlpha(State == ToggleState.A ? 1f : 0f, 0f, true);
            GraphicB.CrossFadeAlpha(State == ToggleState.B ? 1f : 0f, 0f, true);
        }
        
        #endregion
        #region Public

        /// <summary>
        /// Toggles the state from A to B or B to A.  Used as an enduser-utility to respond to input.
        /// </summary>
        public void Toggle() {
            // Only A gives B; any other value toggles to A.
            State = (State == ToggleState.A ? ToggleState.B : ToggleState.A);
        }

        #endregion
    }
}
