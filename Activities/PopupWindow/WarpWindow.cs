/*
 * Builds a popup for jumping to a chosen activity and dataset, sizing and placing every widget as
 * a fraction of the screen dimensions. The constructor fills the left list with one button per
 * activity name; the dataset list stays empty until SetUpDataSetScrollView is given a dataset
 * array. The owner subscribes to the public events first and then calls WireUpEvents, which hands
 * each event's current handlers to the matching widgets. Reset clears the dataset list and blanks
 * the activity and dataset fields so the window can be shown again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using QuaviTix;
using Imagine.Interface.Static;
using Uniject;
using Button = Uniject.Button;
using CheckBox = Uniject.CheckBox;
using Label = Uniject.Label;
using ScrollView = Uniject.ScrollView;
using TextField = Uniject.TextField;
using Window = Uniject.Window;

namespace Imagine.Activities.PopupWindow
{
    public class WarpWindow : Window
    {
        #region Events

        /// <summary>
        /// Raised by the activity buttons, but only for handlers subscribed before WireUpEvents
        /// runs, because that call attaches the delegate value held at that moment.
        /// </summary>
        public event EventHandler<PopupWindowButtonClickEventArgs> ActivityButtonPressed;

        /// <summary>
        /// Attached to each dataset button inside SetUpDataSetScrollView, so handlers must be
        /// subscribed before that method is called.
        /// </summary>
        public event EventHandler<PopupWindowButtonClickEventArgs> DatasetButtonPressed;

        public event EventHandler<PopupWindowButtonClickEventArgs> WarpButtonPressed;

        /// <summary>
        /// Forwarded from the dataset text field's Changed event by WireUpEvents.
        /// </summary>
        public event EventHandler<PopupWindowButtonInputEventArgs> DatasetFieldChanged;

        public event EventHandler<PopupWindowButtonInputEventArgs> ActivityFieldChanged;

        #endregion

        #region Constructors

        public WarpWindow(List<string> activities, Rect screenRect, float screenWidth, float screenHeight, bool allowAutoSkip)
        {
            _buttonHeight = 20;
            _activityToWarpTo = string.Empty;
            // Writes the field directly, not the property, so the dataset text field is left
            // untouched; -1 means no dataset is chosen.
            _datasetToWarpTo = -1;

            Content = new GuiContent { Text = "Warp To Activity (WARNING: YOU MUST CHOOSE A VALID DATASET)" };
            // The window is inset by an eighth of the screen on the left and top, is three
            // quarters as wide and 80% as tall; on a 1024x768 screen it sits at (128, 96) offset
            // from screenRect and measures 768 by 614.4.
            Rect = new Rect((screenWidth / 8) + screenRect.Left, (screenHeight / 8) + screenRect.Top, screenWidth * 3 / 4, screenHeight / 1.25);

            // The cast binds before the division, so this is integer division: a height of 768
            // gives 25 here, and the next lines give 32, 12 and 51 for a 1024x768 screen.
            _buttonHeight = (int)screenHeight/30;
            int closeButtonSize = (int)screenWidth/32;
            int spaceBetweenWidgets = (int)screenWidth/80;
            int labelHeight = (int) screenHeight/15;

            // Places the square close button in the window's top-right corner, one spacing in from
            // the edge: 768 - 32 - 12 = 724 in the example.
            CloseButton.Rect = new Rect(Rect.Width - closeButtonSize - spaceBetweenWidgets, 0, closeButtonSize, closeButtonSize);
            CloseButton.Content.Text = "X";
            
            ActivityScrollView = new ScrollView
            {
                Name = "ActivityScrollView",
                Rect = new Rect(spaceBetweenWidgets, labelHeight, Rect.Width / 2, Rect.Height * 0.88),
            };
            // The content height must fit every activity row, e.g. 10 activities at 25 each give
            // 250; this rect has to exist before SetUpActivityButtons, which reads its width for
            // each button.
            ActivityScrollView.ChildrenContainerViewRect = new Rect(0, 0, ActivityScrollView.Rect.Width - labelHeight, activities.Count * _buttonHeight);
            SetUpActivityButtons(activities);
            Children.Add(ActivityScrollView);

            DatasetScrollView = new ScrollView
            {
                Name = "DataSetScrollView",
                Rect =
                    new Rect(ActivityScrollView.Rect.XMax + spaceBetweenWidgets, labelHeight, Rect.Width / 5.5, Rect.Height * 0.88),
            };
            // Height starts at 0 because no datasets are known yet; SetUpDataSetScrollView sets it
            // once the dataset count is known.
            DatasetScrollView.ChildrenContainerViewRect = new Rect(0, 0, DatasetScrollView.Rect.Width - labelHeight, 0);
            Children.Add(DatasetScrollView);

            // The fields form a column to the right of the dataset list; each one sits labelHeight
            // below the bottom of the one above, and its label starts half a labelHeight above the
            // field's top.
            ActivityToWarpToField = new TextField
            {
                Text = string.Empty,
                Rect = new Rect(DatasetScrollView.Rect.XMax + spaceBetweenWidgets, labelHeight, Rect.Width/4, Rect.Height/10),
                Enabled = true,
            };
            Children.Add(ActivityToWarpToField);

            ActivityToWarpToLabel = new Label
            {
                Content = new GuiContent { Text = "Activity"},
                Rect = new Rect(ActivityToWarpToField.Rect.X, ActivityToWarpToField.Rect.Y - labelHeight/2, Rect.Width/8, labelHeight),
            };
            Children.Add(ActivityToWarpToLabel);

            DatasetToWarpToField = new TextField
            {
                Text = string.Empty,
                Rect = new Rect(DatasetScrollView.Rect.XMax + spaceBetweenWidgets, ActivityToWarpToField.Rect.YMax + labelHeight, Rect.Width/4, Rect.Height/10),
                Enabled = true,
            };
            Children.Add(DatasetToWarpToField);

            DatasetToWarpToLabel = new Label
            {
                Content = new GuiContent { Text = "Dataset" },
                Rect = new Rect(DatasetToWarpToField.Rect.X, DatasetToWarpToField.Rect.Y - labelHeight/2, Rect.Width / 8, labelHeight),
            };
            Children.Add(DatasetToWarpToLabel);

            ActivitySpecificKeyField = new TextField
            {
                Text = string.Empty,
                Rect = new Rect(DatasetScrollView.Rect.XMax + spaceBetweenWidgets, DatasetToWarpToField.Rect.YMax + labelHeight, Rect.Width/8, Rect.Height/10),
                Enabled = true,
            };
            Children.Add(ActivitySpecificKeyField);

            ActivitySpecificKeyLabel = new Label
            {
                Content = new GuiContent { Text = "Key" },
                Rect = new Rect(ActivitySpecificKeyField.Rect.X, ActivitySpecificKeyField.Rect.Y - labelHeight/2, Rect.Width/8, labelHeight),
            };
            Children.Add(ActivitySpecificKeyLabel);

            // Shares the key field's row, one spacing to its right.
            ActivitySpecificValueField = new TextField
            {
                Text = string.Empty,
                Rect = new Rect(ActivitySpecificKeyField.Rect.XMax + spaceBetweenWidgets, DatasetToWarpToField.Rect.YMax + labelHeight, Rect.Width/8, Rect.Height/10),
                Enabled = true,
            };
            Children.Add(ActivitySpecificValueField);

            ActivitySpecificValueLabel = new Label
            {
                Content = new GuiContent { Text = "Value" },
                Rect = new Rect(ActivitySpecificValueField.Rect.X, ActivitySpecificValueField.Rect.Y - labelHeight/2, Rect.Width/8, labelHeight),
            };
            Children.Add(ActivitySpecificValueLabel);

            // Starts with the current Persistent.TimesThrough value, turned into text by the
            // string concatenation.
            TimesThroughField = new TextField
            {
                Text = string.Empty + Persistent.TimesThrough,
                Rect = new Rect(DatasetScrollView.Rect.XMax + spaceBetweenWidgets, ActivitySpecificKeyField.Rect.YMax + labelHeight, Rect.Width/8, Rect.Height/10),
                Enabled = true,
            };
            Children.Add(TimesThroughField);

            TimesThroughLabel = new Label
            {
                Content = new GuiContent { Text = "X Thru" },
                Rect = new Rect(TimesThroughField.Rect.X, TimesThroughField.Rect.Y - labelHeight/2, Rect.Width/8, labelHeight),
            };
            Children.Add(TimesThroughLabel);

            // When allowAutoSkip is false the checkbox is never created and the property stays
            // null.
            if (allowAutoSkip)
            {
                //locator for test developers placed in Name
                AutomationInterruptMediaModeCheckBox = new CheckBox("AutoSkip")
                {
                    Rect = new Rect(TimesThroughField.Rect.XMax + spaceBetweenWidgets, ActivitySpecificKeyField.Rect.YMax + labelHeight, Rect.Width / 8, Rect.Height / 10),
                    Enabled = true,
                };
                Children.Add(AutomationInterruptMediaModeCheckBox);
            }

            // The warp button sits at 74.8% of the window height in the right column, below the
            // other fields.
            WarpButton = new Button
            {
                Name = "WarpButton",
                Content = new GuiContent { Text = "WARP!" },
                Rect = new Rect(DatasetScrollView.Rect.XMax + spaceBetweenWidgets, (Rect.Height) * 0.748, Rect.Width / 4, Rect.Height / 10)
            };
            Children.Add(WarpButton);
         }

        #endregion

        #region Properties

        /// <summary>
        /// Row height shared by the activity and dataset lists; each button's top is its index
        /// times this value.
        /// </summary>
        private readonly int _buttonHeight;
        private string _activityToWarpTo;
        public ScrollView ActivityScrollView;
        public ScrollView DatasetScrollView;
        public Button WarpButton;
        public Label ActivityToWarpToLabel;
        public TextField ActivityToWarpToField;
        public Label DatasetToWarpToLabel;
        public TextField DatasetToWarpToField;
        public Label ActivitySpecificKeyLabel;
        public Label ActivitySpecificValueLabel;
        public Label TimesThroughLabel;
        public Label AutomationInterruptMediaLabel;
        public TextField ActivitySpecificKeyField { get; set; }
        public TextField ActivitySpecificValueField { get; set; }
        public TextField TimesThroughField { get; set; }
        public CheckBox AutomationInterruptMediaModeCheckBox { get; set; }
        public string ActivityToWarpTo
        {
            get { return _activityToWarpTo; }
            // Updates the stored value and the visible field together; typing in the field does
            // not change the stored value here.
            set { _activityToWarpTo = value; ActivityToWarpToField.Text = value; }
        }
        private int _datasetToWarpTo;
        public int DataSetToWarpTo
        {
            get { return _datasetToWarpTo; }
            set {
                _datasetToWarpTo = value;
                // -1 is shown as an empty field rather than as "-1".
                if (value != -1)
                    DatasetToWarpToField.Text = string.Empty + value;
                else
                    DatasetToWarpToField.Text = string.Empty;
            }
        }
        #endregion
        /// <summary>
        /// Clears only the dataset buttons, and the container keeps its old height; the activity
        /// buttons stay.
        /// </summary>
        public void Reset()
        {
            DatasetScrollView.Children.Clear();
            ActivityToWarpTo = string.Empty;
            DataSetToWarpTo = -1;
        }
        /// <summary>
        /// Each check skips a missing widget, and the button checks also skip an event with no
        /// subscribers, so later subscriptions are not forwarded.
        /// </summary>
        public void WireUpEvents()
        {
            if (WarpButton != null && WarpButtonPressed != null)
            {
                WarpButton.Pressed += WarpButtonPressed;
            }

            if (DatasetToWarpToField != null)
            {
                DatasetToWarpToField.Changed += DatasetFieldChanged;
            }

            if (ActivityToWarpToField != null)
            {
                ActivityToWarpToField.Changed += ActivityFieldChanged;
            }

            // Only Button children are hooked here; dataset buttons get their handler when
            // SetUpDataSetScrollView creates them.
            foreach (var child in ActivityScrollView.Children)
            {
                var childAsButton = child as Button;
                if (childAsButton != null && ActivityButtonPressed != null)
                {
                    childAsButton.Pressed += ActivityButtonPressed;
                }
            }
        }
        private void SetUpActivityButtons(List<string> activities)
        {
            int i = 0;
            foreach (var activity in activities)
            {
                
                // Stacks buttons by index: with a 25-pixel row the third activity (i = 2) starts
                // at y = 50, and each button fills the content width.
                var alphaButton = new Button { Rect = new Rect(0, _buttonHeight * i, ActivityScrollView.ChildrenContainerViewRect.Width, _buttonHeight), Content = new GuiContent { Text = activity } };
                ActivityScrollView.Children.Add(alphaButton);
                i++;
            }
        }
        /// <summary>
        /// Row 0 lists every dataset to show and row 1 lists the datasets that are available. For
        /// {5, 2, 9} and {2, 9} the buttons read "2", "5x", "9", with "x" marking values missing
        /// from row 1. Duplicates in row 0 produce duplicate buttons.
        /// </summary>
        public void SetUpDataSetScrollView(short[][] datasets)
        {
            DatasetScrollView.Children.Clear();
            int i = 0;
            // Sizes the scroll content to one row per entry in row 0, before any buttons are
            // added.
            DatasetScrollView.ChildrenContainerViewRect.Height = _buttonHeight * datasets[0].Length;
            // Sorts a copy, so the caller's array keeps its order.
            var sorted = new List<short>(datasets[0]);
            sorted.Sort();
            foreach (var dataset in sorted)
            {
                var text = string.Empty + dataset;
                // Row 1 is read only inside the loop, so an empty row 0 never touches it.
                if (!datasets[1].Contains(dataset))
                    text += "x";

                var alphaButton = new Button { Rect = new Rect(0, _buttonHeight * i, DatasetScrollView.ChildrenContainerViewRect.Width, _buttonHeight), Content = new GuiContent { Text =  text } };
                alphaButton.Pressed += DatasetButtonPressed;
                DatasetScrollView.Children.Add(alphaButton);
                i++;
            }
        }

    }
}
