/*
 * Builds the activity menu tree from parsed JSON held by an IDynamicDataProvider. Each constructor
 * fills the provider, either from a given JSON string or, when nothing is parsed yet, from the
 * file at Persistent.ActivityMenuJsonPath, and then TrySetRoot turns the provider's ParsedObjects
 * into Root. ConvertToActivityMenu walks the dictionaries recursively. A node with an ActivityName
 * in a matching language becomes an ActivityMenu_ActivityInstance leaf, and any other node becomes
 * an ActivityMenu_SubMenu that holds its converted children. Nodes whose activity type is missing
 * or not released are dropped, as are enabled submenus left empty, so Root can end up null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Basic;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Static;
using Imagine.Interface.Enum;
using QuaviTix.Extensions;

namespace Imagine.Activities.ActivityMenu
{
    public class ActivityMenuDataProvider
    {
        /// <summary>
        /// Shared source of parsed data: constructors load it, TrySetRoot reads ParsedObjects from
        /// it, and ConvertToActivityMenu uses it to turn a Children value into dictionaries.
        /// </summary>
        protected IDynamicDataProvider _dynamicDataProvider;
        /// <summary>
        /// Top of the converted tree, titled "Main Menu"; stays null when nothing has been parsed
        /// or when the whole tree converts to nothing.
        /// </summary>
        public virtual ActivityMenu_DisplayItem Root { get; private set; }

        public ActivityMenuDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;

            // Uses whatever the provider already parsed; only when that yields no root is the menu
            // file loaded, which calls TrySetRoot a second time.
            TrySetRoot();
            if (Root == null)
                LoadMenuJson();
        }

        /// <summary>
        /// Parses the given JSON instead of the menu file; there is no file fallback here, so Root
        /// stays null if this JSON yields no tree.
        /// </summary>
        public ActivityMenuDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
            _dynamicDataProvider.LoadJson(json);

            TrySetRoot();
        }

        protected virtual void LoadMenuJson()
        {
            _dynamicDataProvider.LoadJsonFile(Persistent.ActivityMenuJsonPath);

            TrySetRoot();
        }

        protected virtual void TrySetRoot()
        {
            // Leaves Root untouched when the provider has parsed nothing, so any earlier value is
            // kept.
            if (_dynamicDataProvider.ParsedObjects != null)
                Root = ParseActivityTree(_dynamicDataProvider.ParsedObjects);
        }

        /// <summary>
        /// Converts the top node and replaces its title with "Main Menu"; a null result, meaning
        /// the top node was filtered out, is returned as is.
        /// </summary>
        public ActivityMenu_DisplayItem ParseActivityTree(Dictionary<string, object> json)
        {
            var result = ConvertToActivityMenu(json);

            if (result != null)
                result.Title = "Main Menu";

            return result;
        }

        /// <summary>
        /// Converts one node and, for submenus, its whole subtree. Every value is cast to string,
        /// so Point, DataSet, Enabled and NavBarEnabled arrive as text and are parsed here. DataSet
        /// and Enabled use Parse and throw on bad text, while NavBarEnabled uses TryParse and stays
        /// false on bad text.
        /// </summary>
        public virtual ActivityMenu_DisplayItem ConvertToActivityMenu(Dictionary<string, object> item)
        {
            // Activities whose class is unknown or not released are filtered before anything else
            // is read, so their node disappears from the menu entirely.
            var isLabledIncomplete = item.ContainsKey("ActivityName") && IsActivityLabledIncomplete((string)item["ActivityName"]);
            if (isLabledIncomplete)
                return null;

            Point? point = null;
            if (item.ContainsKey("Point"))
            {
                // Point is "x,y" text, e.g. "120,45" gives Point(120, 45); values after the second
                // are ignored, and fewer than two parts or a non-integer part throws.
                var pointArray = ((string)item["Point"]).Split(',');
                var pointIntArray = pointArray.Select(x => int.Parse(x)).ToArray();
                point = new Point(pointIntArray[0], pointIntArray[1]);
            }

            string mediaName = item.ContainsKey("Icon") ? (string)item["Icon"] : null;
            string type = item.ContainsKey("Type") ? (string)item["Type"] : string.Empty;

            string icon2 = item.ContainsKey("Icon2") ? (string)item["Icon2"] : null;
            string key = item.ContainsKey("ItemKey") ? (string)item["ItemKey"] : null;
            string displayText = item.ContainsKey("DisplayText") ? (string)item["DisplayText"] : null;
            // Title falls back to ItemKey when the node has none.
            string title = item.ContainsKey("Title") ? (string)item["Title"] : key;
            string style = item.ContainsKey("Style") ? (string)item["Style"] : null;

            var navBarEnabled = false;
            if (item.ContainsKey("NavBarEnabled"))
                bool.TryParse((string)item["NavBarEnabled"], out navBarEnabled);
			
			// The menu text encodes line breaks as a character reference, so "&#x000a;" becomes a
			// real newline.
			if(title != null)
			 	title = title.Replace("&#x000a;", "\n");

            string subheading = item.ContainsKey("Subheading") ? (string)item["Subheading"] : "";
            string screenHeading = item.ContainsKey("ScreenHeading") ? (string)item["ScreenHeading"] : null;

            string language = item.ContainsKey("Language") ? (string)item["Language"] : null;

            // A node with no Language applies to every learner; otherwise its lower-cased Language
            // must equal the ISO abbreviation of Student.L1, e.g. "ES" passes only when that
            // abbreviation is "es".
            bool l1 = language == null || language.ToLower() == Student.L1.ToIsoAbbreviation();

            // An ActivityName node in another language is not discarded here; it falls into the
            // submenu branch, which drops it unless it has children or is disabled.
            if (item.ContainsKey("ActivityName") && l1)
            {
                var name = (string)item["ActivityName"];

                if(title == null)
                    title = key;

                // DataSet must be present on activity nodes; a missing key throws.
                return new ActivityMenu_ActivityInstance
                {
                    Title = title,
                    ActivityName = name,
                    MediaName = mediaName,
                    DataSet = int.Parse((string)item["DataSet"]),
                    ActivityType = item.ContainsKey("ActivityType") ? (string)item["ActivityType"] : null,
                    Enabled = true,
                    Point = point,
                    Type = type,
                    ActivitySpecific = item.ContainsKey("ActivitySpecific") ? (string)item["ActivitySpecific"] : null,
                    Icon2 = icon2,
                    Key = key,
                    DisplayText = displayText,
                    Style = style,
                    IsSecondaryNavBarEnabled = navBarEnabled,
                };
            }
            else
            {
				// Enabled defaults to "True"; bool.Parse accepts true or false in any casing.
				string enabled = item.ContainsKey("Enabled") ? (string)item["Enabled"] : "True";
                var subMenu = new ActivityMenu_SubMenu
                    {
                        ScreenHeading = screenHeading,
                        Title = title,
                        Subheading = subheading,
                        MediaName = mediaName,
                        Background = item.ContainsKey("Background") ? (string)item["Background"] : null,
                        Type = type,
                        DisplayText = displayText,
                        Icon2 = icon2,
                        Key = key,
                        Enabled = bool.Parse(enabled),
                        Point = point,
                        Style = style,
                        IsSecondaryNavBarEnabled = navBarEnabled,
                    };

                // Null entries and children that convert to null are skipped, so the filtering
                // applies at every depth of the tree.
                var children = item.ContainsKey("Children") ? _dynamicDataProvider.ToArrayOfDictionaries(item["Children"]) : null;
                if (children != null)
                    foreach (var child in children)
                    {
                        if (child != null)
                        {
                            var newChild = ConvertToActivityMenu(child);

                            if (newChild != null)
                                subMenu.Children.Add(newChild);
                        }
                    }

                // An enabled submenu with no surviving children is removed, which makes empty
                // sections vanish; a disabled submenu is kept even when empty.
                if (subMenu.Children.Count == 0 && subMenu.Enabled)
                    return null;

                return subMenu;
            }
        }

        /// <summary>
        /// Resolves the activity class by the pattern Imagine.Activities.&lt;name&gt;.&lt;name&gt;
        /// in the Imagine.Activities assembly, e.g. "Spelling" looks for
        /// Imagine.Activities.Spelling.Spelling. Returns true, meaning hide, when the type is not
        /// found, has no ActivityVisibilityAttribute, or its attribute gives neither Visible nor
        /// ShowBlended visibility nor a Complete release level.
        /// </summary>
        protected virtual bool IsActivityLabledIncomplete(string activityName)
        {
            var activityType = Type.GetType("Imagine.Activities." + activityName + "." + activityName + ", Imagine.Activities");
            if (activityType == null)
            {
                activityType = Type.GetType("Imagine.Activities." + activityName + "." + activityName + ", Imagine.Activities");
                if (activityType == null)
                    return true;
            }

            if (Attribute.IsDefined(activityType, typeof(ActivityVisibilityAttribute), false))
            {
                var attr = (ActivityVisibilityAttribute)Attribute.GetCustomAttribute(activityType, typeof(ActivityVisibilityAttribute));
                if (attr.ActivityReleaseVisibility == ReleaseVisibility.ShowBlended || attr.ActivityReleaseVisibility == ReleaseVisibility.Visible)
                    return false;
                if (attr.ActivityReleaseLevel == ReleaseLevel.Complete)
                    return false;
            }

            return true;
        }
    }
}
