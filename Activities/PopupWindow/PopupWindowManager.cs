/*
 * Runs the popup windows drawn by a window controller: plain text and error boxes, a password
 * prompt, a warp dialog that jumps to a chosen activity and dataset, and a preferences editor.
 * Each window takes its ID from the controller, and the close, cancel and submit handlers finish
 * by calling RemoveWindowByID, which also clears the tracked password IDs. The warp and
 * preferences windows are built once and kept in fields; later calls Reset them and add them
 * again. Results leave through the Warped, ProtectedKeysActivated and SimplePreferencesActivated
 * events, through the activity loader when warping, and through the preferences store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins.Uniject.Implementation;
using Imagine.Framework;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.Tasks;
using UnityEngine;
using Rect = QuaviTix.Rect;
using Task = QuaviTix.Tasks.Task;
using UJButton = Uniject.Button;
using UJInputField = Uniject.InputField;
using UJLabel = Uniject.Label;
using UJPasswordField = Uniject.PasswordField;
using UJSubmitButton = Uniject.SubmitButton;
using UJTextField = Uniject.TextField;
using UJWindow = Uniject.Window;
using IWindowController = Uniject.IWindowController;
using IWindowControllerFactory = Uniject.IWindowControllerFactory;

namespace Imagine.Activities.PopupWindow
{
    public class PopupWindowManager : IPopupWindowManager
    {
        private readonly IMLFileFactory _imlFileFactory;
        private readonly ICameras _cameras;
        private readonly Interface.Primitives.IPreferences _preferences;
        private readonly ProductConfigurator _configurator;
        private readonly IActivityLoader _activityLoader;
        private readonly IApplication _application;

        /// <summary>
        /// A single controller, created once in the constructor, owns every window this class
        /// shows, and is the source of all IDs and lookups.
        /// </summary>
        private readonly IWindowController _windowController;
        /// <summary>
        /// -1 means no password prompt is tracked. RemoveWindow sets this back to -1, so
        /// PasswordWindowShowing depends on windows being removed through this class.
        /// </summary>
        private int _passwordWindowId = -1;
        /// <summary>
        /// Same -1 convention as the prompt ID. ShowPasswordInfo also resets it when the controller
        /// no longer holds that window.
        /// </summary>
        private int _passwordInfoWindowId = -1;

        /// <summary>
        /// Cached across calls so the warp dialog keeps its handlers and is only Reset when shown
        /// again.
        /// </summary>
        private WarpWindow _warpWindow;
        private PreferencesWindow _preferencesWindow;
        internal bool PasswordFocusSet;

        public PopupWindowManager(IMLFileFactory imlFileFactory,
            ICameras cameras,
            IWindowControllerFactory windowControllerFactory,
            Interface.Primitives.IPreferences preferences,
            ProductConfigurator configurator,
            IActivityLoader activityLoader,
            IApplication application)
        {
            _imlFileFactory = imlFileFactory;
            _cameras = cameras;
            _preferences = preferences;
            _configurator = configurator;
            _activityLoader = activityLoader;
            _application = application;
            // The controller is created here rather than injected, so each manager has its own set
            // of windows and ID sequence.
            _windowController = windowControllerFactory.Create();
            // Defaults to the normal activity list. Automation must be set before the first
            // ShowWarpDialog, because that call fixes which list the cached warp window holds.
            Automation = false;
        }

        public event EventHandler<PopupWindowButtonClickEventArgs> Warped;
        public event EventHandler<EventArgs> ProtectedKeysActivated;
        public event EventHandler<EventArgs> SimplePreferencesActivated;

        public bool PasswordWindowShowing
        {
            get
            {
                // Is true while either the prompt or the "wrong password" info box is tracked, so
                // ShowPasswordBox will not open a second prompt while the info box is still up.
                return _passwordWindowId != -1 || _passwordInfoWindowId != -1;
            }
        }

        public bool WarpWindowShowing
        {
            get
            {
                // Having a cached window is not enough, because it may have been closed. The
                // controller lookup confirms that it is currently added.
                return _warpWindow != null && _windowController.GetWindowByID(_warpWindow.ID) != null;
            }
        }

        public bool Automation { get; set; }

        public bool IsActive
        {
            get { return _windowController.IsActive; }
        }

        public int ShowText(string text)
        {
            var window = CreateAndAddBasicWindow(text);

            return window.ID;
        }

        public int ShowError(string error)
        {
            var window = CreateAndAddBasicWindow(string.Empty);
            // The error box replaces the basic rectangle. With an 800x600 camera it sits at (100,
            // 100) and is 600x400. Both offsets come from PixelWidth, and unlike the basic window
            // it ignores PixelRect's Left and Top.
            window.Rect = new Rect(_cameras.Main.PixelWidth / 8, _cameras.Main.PixelWidth / 8,
                3 * _cameras.Main.PixelWidth / 4, 2 * _cameras.Main.PixelHeight / 3);

            // The label is inset 60 from the left and 10 from the top. In the 600x400 example it
            // gets a 580x380 area, so it is sized from width minus 20 and not from the 60 offset.
            var label = new UJLabel
            {
                Rect = new Rect(60, 10, window.Rect.Width - 20,
                    window.Rect.Height - 20),
                Content = new GuiContent {Text = error}
            };
            window.Children.Add(label);

            return window.ID;
        }

        /// <summary>
        /// Builds a window centred-ish on the main camera and registers it with the controller. For
        /// an 800x600 camera at origin it gives (200, 200, 400, 150): both offsets are a quarter of
        /// the width, the size is half the width by a quarter of the height.
        /// </summary>
        private UJWindow CreateAndAddBasicWindow(string text)
        {
            var window = new UJWindow
            {
                Content = new GuiContent { Text = text },
                ID = _windowController.GenerateWindowID(),
                Rect = new Rect(_cameras.Main.PixelWidth / 4 + _cameras.Main.PixelRect.Left,
                    _cameras.Main.PixelWidth / 4 + _cameras.Main.PixelRect.Top,
                    _cameras.Main.PixelWidth / 2,
                    _cameras.Main.PixelHeight / 4)
            };

            // Wiring the close button before AddWindow means the window can be dismissed as soon
            // as it is drawn.
            window.CloseButton.Pressed += CloseButton_Pressed;
            _windowController.AddWindow(window);

            return window;
        }

        /// <summary>
        /// Shared close handler for every window's close button, and also for the Logs button. It
        /// removes by the WindowId carried in the event args, so one handler serves all windows.
        /// </summary>
        void CloseButton_Pressed(object sender,
            PopupWindowButtonClickEventArgs e)
        {
            // Remove the window
            RemoveWindowByID(e.WindowId);
        }

        public int ShowWarpDialog()
        {
            // When the dialog is already on screen, nothing is rebuilt or re-added, and the
            // existing ID is returned.
            if (!WarpWindowShowing)
            {
                if (_warpWindow == null)
                {
                    // The list is chosen only at first construction. Toggling Automation
                    // afterwards does not change the activities offered by the cached window.
                    if (!Automation)
                        _warpWindow = new WarpWindow(this.GetActivityNames(), _cameras.Main.PixelRect,
                            _cameras.Main.PixelWidth, _cameras.Main.PixelHeight, false);
                    else
                        _warpWindow = new WarpWindow(this.GetAutomationActivityTestNames(), _cameras.Main.PixelRect,
                            _cameras.Main.PixelWidth, _cameras.Main.PixelHeight, true);

                    // Handlers are attached once, inside the null branch, so showing the dialog
                    // repeatedly does not subscribe them more than once.
                    _warpWindow.ActivityButtonPressed += WarpActivityButtonPressed;
                    _warpWindow.ActivityFieldChanged += _warpWindow_ActivityFieldChanged;
                    _warpWindow.DatasetFieldChanged += _warpWindow_DatasetFieldChanged;
                    _warpWindow.DatasetButtonPressed += WarpDatasetButtonPressed;
                    _warpWindow.WarpButtonPressed += WarpButtonPressed;

                    _warpWindow.WireUpEvents();
                    _warpWindow.CloseButton.Pressed += CloseButton_Pressed;

                }
                else
                {
                    // The reused window is Reset so it opens clean after a previous warp or close.
                    _warpWindow.Reset();
                }

                _windowController.AddWindow(_warpWindow);
            }

            return _warpWindow.ID;
        }

        private void WarpButtonPressed(object sender, PopupWindowButtonClickEventArgs e)
        {
            //If everything is valid, we're good to warp
            if (_warpWindow != null && !String.IsNullOrEmpty(_warpWindow.ActivityToWarpTo) && _warpWindow.DataSetToWarpTo != -1)
            {
                //Close ourselves                
                RemoveWindowByID(_warpWindow.ID);

                // prepare a dictionary for possible data override
                Dictionary<string, string> activitySpecific = new Dictionary<string, string>();
                // read data inputs
                if (!String.IsNullOrEmpty(_warpWindow.ActivitySpecificKeyField.Text) && !String.IsNullOrEmpty(_warpWindow.ActivitySpecificValueField.Text))
                {
                    // Only one key/value override can be entered, and it is passed on only when
                    // both fields are filled in.
                    activitySpecific[_warpWindow.ActivitySpecificKeyField.Text] = _warpWindow.ActivitySpecificValueField.Text;
                }

                int timesThrough;
                // Falls back to the persisted TimesThrough when the field is empty or not a whole
                // number. For example, "abc" uses the stored value and "3" uses 3.
                if (!Int32.TryParse(_warpWindow.TimesThroughField.Text, out timesThrough))
                {
                    timesThrough = Interface.Static.Persistent.TimesThrough;
                }

                // The interrupt flag is read only in automation mode and only when that checkbox
                // exists. Otherwise it stays false.
                var interruptCloudMediaMode = false;
                if (Automation && _warpWindow.AutomationInterruptMediaModeCheckBox != null)
                {
                    interruptCloudMediaMode = _warpWindow.AutomationInterruptMediaModeCheckBox.Checked;
                }

                // raise an event
                Warped.RaiseEvent(
                    this,
                    new PopupWindowButtonClickEventArgs
                    {
                        Activity = _warpWindow.ActivityToWarpTo,
                        DataSet = _warpWindow.DataSetToWarpTo,
                        ActivitySpecific = activitySpecific,
						TimesThrough = timesThrough,
                        AutomationInterruptMedia = interruptCloudMediaMode
                    });

                // Subscribers to Warped have already received the dictionary, possibly empty. The
                // loader is given null instead of an empty dictionary when there is nothing to
                // override.
                if (activitySpecific.Count == 0) { activitySpecific = null; }

                // activity loader gets the warp activity and dataset
                _activityLoader.GetNextActivity(_warpWindow.ActivityToWarpTo,
                    _warpWindow.DataSetToWarpTo,
                    activitySpecific,
                    null,
					timesThrough);
            
            }
        }

        private void PopupWindowManagerOnSequenceProgressCleared(object sender, PopupWindowButtonClickEventArgs popupWindowButtonClickEventArgs)
        {
            // Resets the stored lesson pointer to 0.
            _preferences.SetInt("LessonPointer", 0);
        }

        private void WarpActivityButtonPressed(object sender, PopupWindowButtonClickEventArgs e)
        {
            // The pressed button's caption is the activity name, so the button list doubles as the
            // data source.
            var button = sender as UJButton;

            if (button != null && _warpWindow != null)
            {
                var text = button.Content.Text;

                _warpWindow.ActivityToWarpTo = text;
                // Picking a new activity clears the dataset to -1. The warp stays disabled until a
                // dataset button or a valid dataset field sets it again.
                _warpWindow.DataSetToWarpTo = -1;

                // Disable the warp button until we get our dataset specified
                _warpWindow.WarpButton.Enabled = false;

                // Datasets load asynchronously from the activity's IML file. ExecuteSynchronously
                // runs the scroll view update on whichever thread completes that load.
                GetDatasets(text)
                    .ContinueWith(x =>
                    {
                        _warpWindow.SetUpDataSetScrollView(x.Result);
                    }, TaskContinuationOptions.ExecuteSynchronously);
            }
        }

        private void WarpDatasetButtonPressed(object sender, PopupWindowButtonClickEventArgs e)
        {
            var button = sender as UJButton;

            if (button != null && null != _warpWindow)
            {
                var datasetNum = button.Content.Text;
                // Dataset captions may end in "x", which is stripped before parsing. For example,
                // "12x" becomes 12 and "7" stays 7.
                if (button.Content.Text.Substring(button.Content.Text.Length - 1) == "x")
                {
                    datasetNum = datasetNum.Substring(0, datasetNum.Length - 1);
                }
                
                // The dataset text field is kept in step with the button choice, so both input
                // paths show the same value.
                _warpWindow.DatasetToWarpToField.Text = datasetNum;
                var warpTo = int.Parse(datasetNum);

                _warpWindow.DataSetToWarpTo = warpTo;
                _warpWindow.WarpButton.Enabled = true;
            }
        }

        private void _warpWindow_ActivityFieldChanged(object sender, PopupWindowButtonInputEventArgs e)
        {
            var textField = sender as UJTextField;

            if (textField != null && null != _warpWindow)
            {
                var activityToWarpTo = textField.Text;

                // A typed name is accepted from either the normal or the automation list,
                // regardless of the Automation flag.
                if (GetActivityNames().Contains(activityToWarpTo) || GetAutomationActivityTestNames().Contains(activityToWarpTo))
                {
                    _warpWindow.ActivityToWarpTo = activityToWarpTo;

                    // Warp is enabled only when a dataset has already been chosen (any value above
                    // -1).
                    if (_warpWindow.DataSetToWarpTo > -1)
                    {
                        _warpWindow.WarpButton.Enabled = true;
                    }
                }
                else
                {
                    // An unknown name disables warp but leaves ActivityToWarpTo at its last valid
                    // value.
                    _warpWindow.WarpButton.Enabled = false;
                }
            }
        }

        private void _warpWindow_DatasetFieldChanged(object sender, PopupWindowButtonInputEventArgs e)
        {
            var textField = sender as UJTextField;

            if (textField != null && null != _warpWindow)
            {
                var dataSetToWarpToStr = textField.Text;

                try
                {
                    // int.Parse throws on empty or non-numeric text. The catch below turns that
                    // into a disabled warp button, and DataSetToWarpTo keeps its previous value.
                    var dataSetToWarpTo = int.Parse(dataSetToWarpToStr);

                    _warpWindow.DataSetToWarpTo = dataSetToWarpTo;

                    if (!String.IsNullOrEmpty(_warpWindow.ActivityToWarpTo))
                    {
                        _warpWindow.WarpButton.Enabled = true;
                    }
                }
                catch (Exception)
                {
                    _warpWindow.WarpButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Lists activity type names filtered by IsActivityInAlpha. Any product other than ENGLISH
        /// gets the Spanish types, and "AutomationClientMenu" is always appended at the end.
        /// </summary>
        private List<string> GetActivityNames()
        {
            List<string> activityNames;

            if (_configurator.ProductFeature != Product.ENGLISH)
            {
                activityNames = ActivityNameMap.GetSpanishActivityTypes()
                    .Where(ActivityNameMap.IsActivityInAlpha)
                    .Select(type => type.Name)
                    .ToList();
            }
            else
            {

                activityNames = ActivityNameMap.GetActivityTypes()
                    .Where(ActivityNameMap.IsActivityInAlpha)
                    .Select(type => type.Name)
                    .ToList();
            }

            //Add the 'AutomationClientMenu' activity to all activities
            activityNames.Add("AutomationClientMenu");

            return activityNames;
        }

        /// <summary>
        /// Adapts the IML file load into a task of two arrays: index 0 holds the file's datasets
        /// and index 1 its completed datasets. These feed the warp window's dataset scroll view.
        /// </summary>
        private QuaviTix.Tasks.Task<short[][]> GetDatasets(string activityName)
        {
            var tcs = new TaskCompletionSource<short[][]>();

            _imlFileFactory.CreateImlFile(activityName, true, null)
                .ContinueWith(x =>
                {
                    // The IML file is disposed once the two dataset arrays have been taken from
                    // it. The result keeps only those array references.
                    using (var imlFile = x.Result)
                    {
                        var datasets = new short[2][];
                        datasets[0] = imlFile.DataSets;
                        datasets[1] = imlFile.CompletedDataSets;

                        tcs.SetResult(datasets);
                    }
                }, TaskContinuationOptions.ExecuteSynchronously);

            return tcs.Task;
        }

        public int ShowPasswordInfo(string text)
        {
            // Reuses the tracked info window by updating its text. If the controller no longer has
            // it, the ID is cleared so that a fresh window is created below.
            if (_passwordInfoWindowId != -1)
            {
                var window = _windowController.GetWindowByID(_passwordInfoWindowId);

                if (window != null)
                {
                    window.Content.Text = text;
                }
                else
                {
                    _passwordInfoWindowId = -1;
                }
            }

            if (_passwordInfoWindowId == -1)
            {
                var window = CreateAndAddBasicWindow(text);
                // The flag marks this window as the password info box for the controller. The ID
                // is tracked so PasswordWindowShowing stays true until it is removed.
                window.IsPasswordInfoWindow = true;
                _passwordInfoWindowId = window.ID;
            }

            return _passwordInfoWindowId;
        }

        public int ShowPasswordBox()
        {
            if (!PasswordWindowShowing)
            {
                var window = new UJWindow
                {
                    Content = new GuiContent { Text = "Enter your password" },
                    ID = _windowController.GenerateWindowID(),
                    Rect = new Rect(_cameras.Main.PixelWidth / 4 + _cameras.Main.PixelRect.Left,
                    _cameras.Main.PixelWidth / 4 + _cameras.Main.PixelRect.Top,
                    _cameras.Main.PixelWidth / 2,
                    _cameras.Main.PixelHeight / 4)
                };
                // The ID is recorded before the children are built so the flag is already set by
                // the time the window is added.
                _passwordWindowId = window.ID;

                // Layout is relative to the window. For a 400x150 window, buttons are 100x50 at
                // y=90 with a spacer of 20: OK at x=20, Cancel at x=140, Logs at x=280. The
                // password field is 360x30 at (20, 30).
                var y = window.Rect.Height * 3 / 5;
                var buttonWidth = window.Rect.Width / 4;
                var buttonHeight = window.Rect.Height / 3;
                var buttonSpacer = window.Rect.Width / 20;

                window.CloseButton.Rect = new Rect((buttonSpacer * 2) + (buttonWidth), y,
                    buttonWidth, buttonHeight);
                window.CloseButton.Content.Text = "Cancel";
                // Cancel is the window's close button, so it goes through the shared close handler
                // and clears _passwordWindowId via RemoveWindow.
                window.CloseButton.Pressed += CloseButton_Pressed;

                var passwordField = new UJPasswordField
                {
                    Rect = new Rect(buttonSpacer, window.Rect.Height / 5, window.Rect.Width - buttonSpacer * 2, window.Rect.Height / 5)
                };

                var submitButton = new UJSubmitButton
                {
                    Rect = new Rect(buttonSpacer, y, buttonWidth, buttonHeight),
                    Content = new GuiContent { Text = "OK" },
                    FieldToSubmit = passwordField
                };
                submitButton.Pressed += CheckPasswordButtonPressed;

                var logsButton = new UJButton
                {
                    Rect = new Rect(window.Rect.Width - buttonWidth - buttonSpacer, y, buttonWidth, buttonHeight),
                    Content = new GuiContent { Text = "Logs" }
                };

                // Logs opens the on-screen logger and then reuses the close handler, so the prompt
                // is removed by the WindowId in the press arguments.
                logsButton.Pressed += (sender, args) =>
                {
                    OnScreenLogger.Show();
                    CloseButton_Pressed(sender, args);
                };

                window.Children.Add(passwordField);
                window.Children.Add(submitButton);
                window.Children.Add(logsButton);

                _windowController.AddWindow(window);
            }

            return _passwordWindowId;
        }

        /// <summary>
        /// Chooses between two fixed strings depending on the stored AppVersion preference.
        /// CheckPasswordButtonPressed compares the entered text against this first.
        /// </summary>
        private string GetPassword()
        {
            string appVersion = _preferences.GetString("AppVersion");
            if (appVersion == string.Empty || appVersion == "1.0.42")
            {
                return "a";
            }

            return "ildev";
        }

        /// <summary>
        /// A second accepted string, which opens the limited preferences path instead of the full
        /// one.
        /// </summary>
        private string GetLimitedPreferencesPassword()
        {
            return "BrideVik";
        }

        /// <summary>
        /// The full password is checked first, then the limited one. Any other text shows the info
        /// box. In all three cases the prompt is closed afterwards.
        /// </summary>
        private void CheckPasswordButtonPressed(object sender, PopupWindowButtonClickEventArgs e)
        {
            var submitButton = sender as UJSubmitButton;

            if (submitButton != null && submitButton.FieldToSubmit != null)
            {
                var password = submitButton.FieldToSubmit.Text;

                if (password == GetPassword())
                {
                    ProtectedKeysActivated.RaiseEvent(this, EventArgs.Empty);
                }
                else if (password == GetLimitedPreferencesPassword())
                {
                    SimplePreferencesActivated.RaiseEvent(this, EventArgs.Empty);
                }
                else
                {
                    // The info box is shown before the prompt is removed, so PasswordWindowShowing
                    // stays true without a gap.
                    ShowPasswordInfo("Wrong password");
                }
            }

            RemoveWindowByID(_passwordWindowId);
        }

        public int AddWindow(IWindow window)
        {
            // Any ID the caller set is overwritten with a fresh controller ID, and that new ID is
            // returned.
            window.ID = _windowController.GenerateWindowID();
            _windowController.AddWindow(window);
            return window.ID;
        }

        /// <summary>
        /// The single removal point that also clears the tracked password IDs. Callers that skip
        /// it, by removing windows through the controller directly, would leave
        /// PasswordWindowShowing true.
        /// </summary>
        public void RemoveWindow(IWindow window)
        {
            if (window != null)
            {
                if (window.ID == _passwordWindowId)
                {
                    _passwordWindowId = -1;
                }

                if (window.ID == _passwordInfoWindowId)
                {
                    _passwordInfoWindowId = -1;
                }

                _windowController.RemoveWindow(window);
            }
        }

        public void RemoveWindowByID(int id)
        {
            // Does nothing for unknown or already removed IDs, so close handlers can fire safely
            // after a window is gone.
            var window = _windowController.GetWindowByID(id);

            if (window != null)
            {
                RemoveWindow(window);
            }
        }

        public IWindow GetWindowByID(int id)
        {
            return _windowController.GetWindowByID(id);
        }

        private List<string> GetAutomationActivityTestNames()
        {
            List<Type> types;
            // Unlike GetActivityNames, this picks the Spanish list only for Spanish. Every other
            // product gets the default test list.
            if (_configurator.ProductFeature == Product.Spanish)
            {
                types = ActivityNameMap.GetSpanishTestActivityTypes().ToList();
            }
            else
            {
                 types = ActivityNameMap.GetTestActivityTypes().ToList();
            }

            return types.Select(type => type.Name).ToList();
        }

        public int ShowPreferencesWindow()
        {
            // Same caching scheme as the warp dialog. The window is built and wired once, then
            // Reset and re-added only when the controller no longer holds it.
            if (_preferencesWindow == null || _windowController.GetWindowByID(_preferencesWindow.ID) == null)
            {
                if (_preferencesWindow == null)
                {
                    _preferencesWindow = new PreferencesWindow(_preferences, _cameras.Main.PixelRect,
                        _cameras.Main.PixelWidth, _cameras.Main.PixelHeight, _application);
                    _preferencesWindow.CloseButton.Pressed += CloseButton_Pressed;
                    _preferencesWindow.SaveButton.Pressed += SaveButtonOnPressed;
                    _preferencesWindow.ClearPreferencesButton.Pressed += ClearPreferencesButtonPressed;
                    _preferencesWindow.ClearLogsToUpload.Pressed += ClearLogsToUploadOnPressed;
                }
                else
                {
                    _preferencesWindow.Reset();
                }

                _windowController.AddWindow(_preferencesWindow);
            }

            return _preferencesWindow.ID;
        }

        private void ClearLogsToUploadOnPressed(object sender, PopupWindowButtonClickEventArgs popupWindowButtonClickEventArgs)
        {
            // Only empties the log upload queue; the preferences window stays open.
            UploadLogger.ClearUploadQueue();
        }

        public void ClearPreferencesButtonPressed(object sender, PopupWindowButtonClickEventArgs popupWindowButtonClickEventArgs)
        {
            // clears the preferences
            _preferences.SetString("EngineAddress", string.Empty);
            // The same nine keys written by SaveButtonOnPressed are cleared here: EngineAddress
            // and CloudSiteCode become empty strings, and the other seven are deleted.
            _preferences.SetString("CloudSiteCode", string.Empty);
            _preferences.DeleteKey("CachingMode");
            _preferences.DeleteKey("MenuModeStudentL1");
            _preferences.DeleteKey("ProductFeature");
            _preferences.DeleteKey("AlternateProduct");
            _preferences.DeleteKey("MenuModeStudentLanguageSupportOptions");
            _preferences.DeleteKey("EnableHttps");
            _preferences.DeleteKey("DebugLogging");

            // removes the window
            RemoveWindowByID(_preferencesWindow.ID);
        }

        private void SaveButtonOnPressed(object sender, PopupWindowButtonClickEventArgs popupWindowButtonClickEventArgs)
        {
            //// save this to the preferences, and remove the window
            _preferences.SetString("EngineAddress", _preferencesWindow.EngineAddress.Text);
            _preferences.SetString("CloudSiteCode", _preferencesWindow.CloudSiteCode.Text);
            // Each list stores the first item of its selected option as a string. SelectedIndex
            // must be within Options for these lookups.
            _preferences.SetString("CachingMode", _preferencesWindow.CachingModeList.Options[_preferencesWindow.CachingModeList.SelectedIndex].Item1.ToString());
            _preferences.SetString("MenuModeStudentL1", _preferencesWindow.MenuLanguageList.Options[_preferencesWindow.MenuLanguageList.SelectedIndex].Item1.ToString());
            _preferences.SetString("ProductFeature", _preferencesWindow.ProductModeList.Options[_preferencesWindow.ProductModeList.SelectedIndex].Item1.ToString());
            _preferences.SetString("AlternateProduct", _preferencesWindow.AlternateProduct.Text);
            _preferences.SetString("MenuModeStudentLanguageSupportOptions", _preferencesWindow.MenuSupportList.Options[_preferencesWindow.MenuSupportList.SelectedIndex].Item1.ToString());
            // The two checkboxes are stored as booleans, matching the keys that
            // ClearPreferencesButtonPressed deletes.
            _preferences.SetBoolean("EnableHttps", _preferencesWindow.EnableHttps.Checked);
            _preferences.SetBoolean("DebugLogging", _preferencesWindow.DebugLogging.Checked);

            // The window closes only after all nine values are written.
            RemoveWindowByID(_preferencesWindow.ID);
        }
    }
}
