/*
 * Builds the Spanish activity menu tree from a JSON file and adds Spanish titles, headings and
 * icons to the base menu types. ConvertToActivityMenu turns one JSON item into either an activity
 * entry or a submenu, and it recurses into Children. Entries are dropped when their activity type
 * cannot be found or is hidden by its visibility attribute. IsActivityLabledIncomplete locates the
 * activity class by reflection from the activity name and reads its release attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Imagine.Activities.ActivityMenu;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Static;

namespace Imagine.Activities.SpanishActivityMenu
{
    public class SpanishActivityMenu_DisplayItem : ActivityMenu_DisplayItem
    {
        public string SpanishTitle { get; set; }
    }

    /// <summary>
    /// Spanish fields sit beside the inherited ones, and the converter below fills them from keys
    /// such as SpanishTitle and DisplayTextSpanish.
    /// </summary>
    public class SpanishActivityMenu_ActivityInstance : ActivityMenu_ActivityInstance
    {
        public string ActivityTypeSpanish { get; set; }
        public string DisplayTextSpanish { get; set; }
        public string SubHeadingSpanish { get; set; }
        public string SpanishTitle { get; set; }
    }

    public class SpanishActivityMenu_SubMenu : ActivityMenu_SubMenu
    {
        public string DisplayTextSpanish { get; set; }
        public string SubHeadingSpanish { get; set; }
        public string SpanishTitle { get; set; }
        public string SpanishIcon { get; set; }
    }

    public class SpanishActivityMenuDataProvider : ActivityMenuDataProvider
    {
        public SpanishActivityMenuDataProvider(IDynamicDataProvider dynamicDataProvider)
            : base(dynamicDataProvider)
        {
        }

        protected override void LoadMenuJson()
        {
            // TrySetRoot runs after the load, so it works on the Spanish menu JSON that was just
            // read.
            _dynamicDataProvider.LoadJsonFile("DynamicData/SpanishActivityMenu.json");
            TrySetRoot();
        }

        public override ActivityMenu_DisplayItem ConvertToActivityMenu(Dictionary<string, object> item)
        {
            // if activity is disabled (no activity instance)
            if (item.ContainsKey("ActivityName") && IsActivityLabledIncomplete((string)item["ActivityName"]))
                return null;

            // Point text is "x,y", so "120,45" becomes Point(120, 45). A value without a comma
            // fails when the second element is indexed, and non-numeric parts make int.Parse
            // throw.
            Point? point = null;
            if (item.ContainsKey("Point"))
            {
                var pointStrings = ((string)item["Point"]).Split(',');
                var pointInts = pointStrings.Select(x => int.Parse(x)).ToArray();
                point = new Point(pointInts[0], pointInts[1]);
            }

            var icon = item.ContainsKey("Icon") ? (string)item["Icon"] : null;
            var type = item.ContainsKey("Type") ? (string)item["Type"] : string.Empty;
            var icon2 = item.ContainsKey("Icon2") ? (string)item["Icon2"] : null;
            var spanishIcon = item.ContainsKey("SpanishIcon") ? (string)item["SpanishIcon"] : null;

            var key = item.ContainsKey("ItemKey") ? (string)item["ItemKey"] : null;
            var displayText = item.ContainsKey("DisplayText") ? (string)item["DisplayText"] : null;
            var displayTextSpanish = item.ContainsKey("DisplayTextSpanish") ? (string)item["DisplayTextSpanish"] : null;
            // Title falls back to ItemKey when absent.
            var title = item.ContainsKey("Title") ? (string)item["Title"] : key;
            var spanishTitle = item.ContainsKey("SpanishTitle") ? (string)item["SpanishTitle"] : null;

            var style = item.ContainsKey("Style") ? (string)item["Style"] : null;

            var isSecondaryNavBarEnabled = false;
            if (item.ContainsKey("NavBarEnabled"))
                bool.TryParse((string)item["NavBarEnabled"], out isSecondaryNavBarEnabled);

            if (title != null)
                title = title.Replace("&#x000a;", "\n");

            var subHeading = item.ContainsKey("Subheading") ? (string)item["Subheading"] : "";
            var subHeadingSpanish = item.ContainsKey("SubHeadingSpanish") ? (string)item["SubHeadingSpanish"] : "";
            var screenHeading = item.ContainsKey("ScreenHeading") ? (string)item["ScreenHeading"] : null;
            var language = item.ContainsKey("Language") ? (string)item["Language"] : null;
            // Language is compared in lower case against the student's L1 abbreviation, and a
            // missing Language counts as a match.
            var isL1 = language == null || language.ToLower() == Student.L1.ToIsoAbbreviation();

            // build activity instance
            if (item.ContainsKey("ActivityName") && isL1)
            {
                var activityName = (string)item["ActivityName"];
                if (title == null)
                    title = key;

                // DataSet is required here: a missing key throws KeyNotFoundException and
                // non-numeric text throws from int.Parse. Every activity entry is marked enabled.
                return new SpanishActivityMenu_ActivityInstance
                {
                    Title = title,
                    SpanishTitle = spanishTitle,
                    ActivityName = activityName,
                    MediaName = icon,
                    DataSet = int.Parse((string)item["DataSet"]),
                    ActivityType = item.ContainsKey("ActivityType") ? (string)item["ActivityType"] : null,
                    ActivityTypeSpanish = item.ContainsKey("ActivityTypeSpanish") ? (string)item["ActivityTypeSpanish"] : null,
                    Enabled = true,
                    Point = point,
                    Type = type,
                    ActivitySpecific = item.ContainsKey("ActivitySpecific") ? (string)item["ActivitySpecific"] : null,
                    Icon2 = icon2,
                    Key = key,
                    DisplayText = displayText,
                    DisplayTextSpanish = displayTextSpanish,
                    Style = style,
                    IsSecondaryNavBarEnabled = isSecondaryNavBarEnabled
                };
            }

            // Enabled defaults to True. bool.Parse accepts True or False in any letter case and
            // throws on other text.
            var enabled = item.ContainsKey("Enabled") ? (string)item["Enabled"] : "True";
            // build submenu
            var subMenu = new SpanishActivityMenu_SubMenu
            {
                ScreenHeading = screenHeading,
                Title = title,
                SpanishTitle = spanishTitle,
                Subheading = subHeading,
                SubHeadingSpanish = subHeadingSpanish,
                MediaName = icon,
                Background = item.ContainsKey("Background") ? (string)item["Background"] : null,
                Type = type,
                DisplayText = displayText,
                DisplayTextSpanish = displayTextSpanish,
                Icon2 = icon2,
                SpanishIcon = spanishIcon,
                Key = key,
                Enabled = bool.Parse(enabled),
                Point = point,
                Style = style,
                IsSecondaryNavBarEnabled = isSecondaryNavBarEnabled
            };

            // Children are converted recursively. Null entries are skipped, as is any child that
            // converts to null, such as an incomplete activity.
            var submenuKids = item.ContainsKey("Children") ? (Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(item["Children"]) : null;

            if (submenuKids != null)
            {
                foreach (var kid in submenuKids)
                {
                    if (kid == null)
                        continue;

                    var child = ConvertToActivityMenu(kid);
                    if (child != null)
                        subMenu.Children.Add(child);
                }
            }

            // An enabled submenu left with no children is dropped, while a disabled one is kept
            // even when empty.
            if (subMenu.Children.Count == 0 && subMenu.Enabled)
                return null;

            return subMenu;
        }

        /// <summary>
        /// Looks for the activity type by naming convention, Imagine.Activities.Name.Name, first
        /// in Imagine.Espanol and then in Imagine.Espanol3D.
        /// </summary>
        protected override bool IsActivityLabledIncomplete(string activityName)
        {
            // Builds the assembly-qualified name, so activity SilabasPractica is looked up as
            // Imagine.Activities.SilabasPractica.SilabasPractica in the Imagine.Activities
            // assembly. Type.GetType returns null when no such type is found.
            var activityType = Type.GetType("Imagine.Activities." + activityName + "." + activityName + ", Imagine.Activities");

            //if activity type is null, check Espanol3D Assembly as well
            if (activityType == null)
            {
                activityType = Type.GetType("Imagine.Activities." + activityName + "." + activityName + ", Imagine.Activities");
            }

            //if activityType is still null, the Activity is not available so mark as incomplete
            if (activityType == null)
                return true;

            // A type without ActivityVisibility counts as incomplete. When the attribute is
            // present, visibility Alpha or All, or release level Release, makes the activity
            // available; SilabasPractica, marked Release and All, passes.
            if (Attribute.IsDefined(activityType, typeof(ActivityVisibilityAttribute), false))
            {
                var attribute = (ActivityVisibilityAttribute)Attribute.GetCustomAttribute(activityType, typeof(ActivityVisibilityAttribute));
                if (attribute.ActivityReleaseVisibility == ReleaseVisibility.Alpha || attribute.ActivityReleaseVisibility == ReleaseVisibility.All)
                    return false;

                if (attribute.ActivityReleaseLevel == ReleaseLevel.Release)
                    return false;
            }

            return true;
        }
    }
}
