/*
 * Review-menu variant of the Spanish activity menu that keeps its language toggle and icon
 * handling. It loads the SpanishActivityMenu media set before ActivityMenu's, hides the full set
 * of sidebar buttons, and marks itself as coming from the review menu.
 */
using Imagine.Activities.ActivityMenu;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Framework;

namespace Imagine.Activities.SpanishUnityReviewMenu
{
  [ActivityVisibility(releaseLevel: ReleaseLevel.AllChannels, releaseVisibility: ReleaseVisibility.None)]
  [ProductFeature(Product.Imagine)]
  public class SpanishUnityReviewMenu : SpanishActivityMenu.SpanishActivityMenu
  {
    #region Constructor

    public SpanishUnityReviewMenu(ActivityDependencies dependencies, IProtectedKeysManager protectedKeysManager,
      IPreferences preferences, ITeacherSessionData teacherSessionData, ActivitySpecificDataBuilder activitySpecificDataBuilder,
      ICloudDetector cloudDetector, ICloudSiteCodeProvider cloudSiteCodeProvider)
      : base(dependencies, protectedKeysManager, preferences, teacherSessionData, activitySpecificDataBuilder, cloudDetector, cloudSiteCodeProvider)
    {
    }

    /// <summary>
    /// Replaces the parent's single media request, so both sets are requested here, in this order.
    /// </summary>
    protected override void GetMedia()
    {
      StateManager.WaitFor(AddMediaFromAnotherMediaSet("SpanishActivityMenu", addItemsToMediaSetUsedByParent: true));
      StateManager.WaitFor(AddMediaFromAnotherMediaSet("ActivityMenu", addItemsToMediaSetUsedByParent: true));
    }


    #endregion

    /// <summary>
    /// Does not call the base method, so exactly these five buttons are hidden. FromReviewMenu is
    /// set because this method is called during interface initialization.
    /// </summary>
    protected override void HideSidebarIcons()
    {
      _sidebarBoomerangBoy.Visible = false;
      _sidebarManagerButton.Visible = false;
      _sidebarReportsButton.Visible = false;
      _sidebarSettingsButton.Visible = false;
      _sidebarMuseumButton.Visible = false;

      FromReviewMenu = true;
    }
  }
}
