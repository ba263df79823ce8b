/*
 * Defines DataContract records for an activity menu tree, where every setting of a node is a
 * string and its Children list nests further nodes. ActivityMenuInstance adds an activity name,
 * type, data set, activity-specific value and language to a node. DataContractSerializer writes
 * base-class members before derived ones, so an instance's own fields come after the inherited
 * Children.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace QuaviTix.DynamicDataPOCOs {

    [DataContract]
    // ReSharper disable once InconsistentNaming
    public class ActivityMenuItem {

        [DataMember(Order = 1)]
        /*ITEM_KEY*/ public string ItemKey { get; set; }

        [DataMember(Order = 2)]
        /*SCREEN_HEADING*/ public string ScreenHeading { get; set; }

        [DataMember(Order = 3)]
        /*SUBHEADING*/ public string Subheading { get; set; }

        [DataMember(Order = 4)]
        /*TITLE*/ public string Title { get; set; }

        [DataMember(Order = 5)]
        /*ICON*/ public string Icon { get; set; }

        [DataMember(Order = 6)]
        /*POINT*/ public string Point { get; set; }

        [DataMember(Order = 7)]
        /*BACKGROUND*/ public string Background { get; set; }

        [DataMember(Order = 8)]
        /*TYPE*/ public string Type { get; set; }

        [DataMember(Order = 9)]
        /*DISPLAY_TEXT*/  public string DisplayText { get; set; }

        [DataMember(Order = 10)]
        /*ICON2*/  public string Icon2 { get; set; }

        [DataMember(Order = 11)]
        /*ENABLED*/  public string Enabled { get; set; }

        [DataMember(Order = 12)]
        /*VISIBLE*/  public string Visible { get; set; }

        [DataMember(Order = 13)]
        /*STYLE*/  public string Style { get; set; }

        [DataMember(Order = 14)]
        /*CORNER_TEXT*/  public string CornerText { get; set; }

        [DataMember(Order = 15)]
        /*BOTTOM_IMAGE*/  public string BottomImage { get; set; }

        [DataMember(Order = 16)]
        /*NAV_BAR_ENABLED*/  public string NavBarEnabled { get; set; }

        /// <summary>
        /// Order 100 puts Children after the sixteen plain settings.
        /// </summary>
        [DataMember(Order = 100)]
        /*CHILDREN*/  public List<ActivityMenuItem> Children { get; set; }

        /// <summary>
        /// Runs only for objects made with new; DataContractSerializer builds objects without
        /// calling constructors, so a deserialized node's Children comes from the data alone.
        /// </summary>
        public ActivityMenuItem() {
            Children = new List<ActivityMenuItem>();
        }
    }

    [DataContract]
    public class ActivityMenuInstance : ActivityMenuItem {

        /// <summary>
        /// Orders 20–24 only rank these among the derived class's own members.
        /// </summary>
        [DataMember(Order = 20)]
        /*ACTIVITY_NAME*/ public string ActivityName { get; set; }

        [DataMember(Order = 21)]
        /*ACTIVITY_TYPE*/ public string ActivityType { get; set; }

        [DataMember(Order = 22)]
        /*DATA_SET*/ public string DataSet { get; set; }

        [DataMember(Order = 23)]
        /*ACTIVITY_SPECIFIC*/ public string ActivitySpecific { get; set; }

        [DataMember(Order = 24)]
        /*LANGUAGE*/  public string Language { get; set; }
    }
}
