/*
 * Data model for the activity menu tree built from JSON: a shared base with the display fields and
 * child list, a submenu subtype that adds a background name, and an activity subtype that adds the
 * activity name, data set number and type fields.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.ActivityMenu
{
    public abstract class ActivityMenu_DisplayItem
    {
        /// <summary>
        /// Defaults give every item an empty child list, an enabled state and an empty Type, so
        /// callers read Children.Count and call Type.Contains without null checks.
        /// </summary>
        protected ActivityMenu_DisplayItem()
        {
            Children = new List<ActivityMenu_DisplayItem>();
            Enabled = true;
            Type = string.Empty;
        }

        public string ScreenHeading { get; set; }
        public string Title { get; set; }
        public string Subheading { get; set; }
        public string MediaName { get; set; }
        /// <summary>
        /// Filled only on submenus; activity items keep the empty default list.
        /// </summary>
        public List<ActivityMenu_DisplayItem> Children { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// Null when the JSON gave no Point.
        /// </summary>
        public Point? Point { get; set; }
        public string Type { get; set; }
        public string DisplayText { get; set; }
        public string Icon2 { get; set; }
        public string Key { get; set; }
        public string Style { get; set; }
        public bool IsSecondaryNavBarEnabled { get; set; }
    }

    public class ActivityMenu_SubMenu : ActivityMenu_DisplayItem
    {
        public string Background { get; set; }
    }

    public class ActivityMenu_ActivityInstance : ActivityMenu_DisplayItem
    {
        public int DataSet { get; set; }
        public string ActivityName { get; set; }
        public string ActivityType { get; set; }
        public string ActivitySpecific { get; set; }
    }
}
