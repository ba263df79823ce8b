// Stand-in for the game engine's UnityEngine.UI.Toggle and ToggleGroup: headless, written from the callers.
// A click flips the toggle; a toggle turned on in a group turns the group's others off; changes call the
// onValueChanged listeners.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null)
                {
                    _group.UnregisterToggle(this);
                }
                _group = value;
                if (_group != null)
                {
                    _group.RegisterToggle(this);
                    if (_isOn)
                    {
                        _group.NotifyToggleOn(this);
                    }
                }
            }
        }

        /// <summary>
        /// isOn is internal here, while Unity's Toggle.isOn is public.
        /// </summary>
        internal bool isOn
        {
            get { return _isOn; }
            set { Set(value); }
        }

        private void Set(bool value)
        {
            if (_isOn == value)
            {
                return;
            }
            if (!value && _group != null && !_group.allowSwitchOff && _group.ActiveToggles().All(t => t == this))
            {
                // The last toggle on in a group that may not be empty stays on.
                return;
            }
            _isOn = value;
            if (value && _group != null)
            {
                _group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(_isOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button flips the toggle; Unity's Toggle reacts
            // only to the left button.
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        internal bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        /// <summary>Turns the group's other toggles off.</summary>
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in _toggles.ToArray())
            {
                if (other != toggle && other.isOn)
                {
                    bool keep = allowSwitchOff;
                    allowSwitchOff = true;
                    other.isOn = false;
                    allowSwitchOff = keep;
                }
            }
        }

        internal IEnumerable<Toggle> ActiveToggles()
        {
            return _toggles.Where(t => t.isOn);
        }
    }
}
