/*
 * A menu screen for the Unity product that reuses the general activity menu, registered as hidden
 * at production release level. It passes every dependency to the base menu, loads that menu's
 * media set, and overrides the sidebar step to hide five sidebar controls.
 */
using Imagine.Activities.ActivityMenu;
using Imagine.Activities.Framework;
using Imagine.Framework;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.UnityReviewMenu
{
	[ActivityVisibility(ReleaseLevel.Production, ReleaseVisibility.Hidden)]
	[ProductFeature(Product.Unity)]
	public class UnityReviewMenu : ActivityMenu.ActivityMenu
	{
		public UnityReviewMenu(ActivityDependencies dependencies,
			IProtectedKeysManager protectedKeysManager, IPreferences preferences,
			ITeacherSessionData teacherSessionData, ActivitySpecificDataBuilder activitySpecificDataBuilder,
			ICloudDetector cloudDetector, ICloudSiteCodeProvider cloudSiteCodeProvider)
			: base(dependencies, protectedKeysManager, preferences, teacherSessionData, activitySpecificDataBuilder,
				cloudDetector, cloudSiteCodeProvider)
		{
			// Hands the load of the "ActivityMenu" media set to StateManager.WaitFor, so this
			// subclass draws on the base menu's media.
			StateManager.WaitFor(AddMediaFromAnotherMediaSet("ActivityMenu", true));
		}
		
		protected override void HideSidebarIcons()
		{
			_sidebarBoomerangBoy.Visible = false;
			_sidebarManagerButton.Visible = false;
			_sidebarReportsButton.Visible = false;
			_sidebarSettingsButton.Visible = false;
			_sidebarMuseumButton.Visible = false;
			// Besides hiding the controls, this override also sets FromReviewMenu.
			FromReviewMenu = true;
		}
	}
}
