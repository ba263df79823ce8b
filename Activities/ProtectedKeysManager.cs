/*
 * Turns protected key presses from the input controller into events, popup windows and an on/off
 * state. The password key always toggles access: while the keys are off it opens the password box,
 * while on it turns them off; every other action is acted on only while the keys are on. The popup
 * manager's ProtectedKeysActivated event turns the keys on, and each change is written to
 * Persistent.
 */
using Imagine.Activities.PopupWindow;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Static;
using System;
using QuaviTix;
using Uniject;

namespace Imagine.Activities
{
    /// <summary>
    /// This class listens for keys and then processes them
    /// </summary>
    /// <seealso cref="IProtectedKeysManager" />
    public class ProtectedKeysManager : IProtectedKeysManager
    {
        private readonly PopupWindowManager _popupWindowManager;

        public ProtectedKeysManager(IInputController inputController, PopupWindowManager popupWindowManager)
        {
            _popupWindowManager = popupWindowManager;
            // Enabling from the popup goes straight through the setter, so, unlike
            // EnableProtectedKeys, no info message is shown.
            _popupWindowManager.ProtectedKeysActivated += (_, args) => IsEnabled = true;
            inputController.ProtectedKeys += ProtectedKeys;
        }

        public event EventHandler<ProtectedKeysToggledEventArgs> Toggled;
        public event EventHandler<ProtectedKeysEventArgs> ActivitySkipped;
        public event EventHandler Interrupted;
        public event EventHandler TimedOut;
        public event EventHandler DebugStatusToggled;

        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // Toggled fires only on a real change and before the field is updated, so a
                // handler that reads IsEnabled still sees the old value.
                if (_isEnabled != value)
                {
                    Toggled.RaiseEvent(this, new ProtectedKeysToggledEventArgs { NewValue = value });
                }
                _isEnabled = value;
                // Persistent is written on every set, even when the value is unchanged.
                Persistent.ProtectedKeysEnabled = value;
            }
        }

        public bool IsSimplePreferencesEnabled { get; set; }

        private void ProtectedKeys(object sender, ProtectedKeysEventArgs protectedKeysEventArgs)
        {
            // While simple preferences are on, every protected key, the password key included, is
            // ignored.
            if (IsSimplePreferencesEnabled)
            {
                return;
            }

            if (protectedKeysEventArgs.Action == ProtectedKeyAction.Password)
            {
                if (!IsEnabled)
                {
                    _popupWindowManager.ShowPasswordBox();
                }
                else
                {
                    DisableProtectedKeys();
                }
            }
            else if (IsEnabled)
            {
                // Actions not listed in this switch are dropped silently.
                switch (protectedKeysEventArgs.Action)
                {
                    case (ProtectedKeyAction.Interrupt):
                        Interrupted.RaiseEvent(this, new EventArgs());
                        break;
                    case (ProtectedKeyAction.SkipActivity):
                        ActivitySkipped.RaiseEvent(this, protectedKeysEventArgs);
                        break;
                    case (ProtectedKeyAction.Warp):
                        _popupWindowManager.ShowWarpDialog();
                        break;
                    case (ProtectedKeyAction.Timeout):
                        TimedOut.RaiseEvent(this, new EventArgs());
                        break;
                    case (ProtectedKeyAction.Preferences):
                        _popupWindowManager.ShowPreferencesWindow();
                        break;
                    case (ProtectedKeyAction.ShowDebugInformation):
                        DebugStatusToggled.RaiseEvent(this, new EventArgs());
                        break;
                }
            }
        }

        /// <summary>
        /// Turning off goes through the setter, so Toggled fires and Persistent is updated before
        /// the info popup is shown.
        /// </summary>
        internal void DisableProtectedKeys()
        {
           IsEnabled = false;
           _popupWindowManager.ShowPasswordInfo("Disabled Protected Keys"); 
        }

        internal void EnableProtectedKeys()
        {
            IsEnabled = true;
            _popupWindowManager.ShowPasswordInfo("Enabled Protected Keys"); 
        }
    }
}
