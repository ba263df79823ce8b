/*
 * Extends the activity menu with a sidebar button that switches menu headers, labels and icons
 * between English and Spanish. The current language is kept in _spanishOrEnglish (true while
 * Spanish is applied) and mirrored into the "EnglishOrSpanish" session variable, so
 * InitializeInterface can restore it and PrepareView can reapply it after each rebuild.
 * DownloadIcons adds a Spanish graphic beside each normal icon and PrepareView hides it, so the
 * toggle only has to flip visibility. Text is swapped by matching each label's current text
 * against the English and Spanish fields of SpanishActivityMenu_SubMenu and
 * SpanishActivityMenu_ActivityInstance items under CurrentDisplayItem.
 */
using System;
using System.Linq;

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
using Imagine.Interface.Sprites;
using Imagine.Framework;

namespace Imagine.Activities.SpanishActivityMenu
{
  [ActivityVisibility(releaseLevel: ReleaseLevel.AllChannels, releaseVisibility: ReleaseVisibility.DeveloperTeacher)]
  [ProductFeature(Product.Imagine)]
  public class SpanishActivityMenu : ActivityMenu.ActivityMenu
  {
    #region Constants

    /// <summary>
    /// The toggle label names the language a press would switch to, so "Eng" is shown while Spanish
    /// is active and "Esp" while English is.
    /// </summary>
    private const string English = "Eng";
    private const string Spanish = "Esp";
    /// <summary>
    /// An activity type label longer than 13 characters sits at Y -40 rather than -20; a
    /// 14-character label gets -40 and a 13-character one gets -20.
    /// </summary>
    private const int NumCharsInLongActivityType = 13;
    private const int LongActivityTypeY = -40;
    private const int NormalActivityTypeY = -20;

    #endregion

    #region Private Variables

    private IText _spanishEnglishText;
    private IGraphic _sidebarSpanishEnglishIcon;
    /// <summary>
    /// False until the toggle is pressed or a saved session value says otherwise; true means the
    /// Spanish texts and icons are currently applied.
    /// </summary>
    private bool _spanishOrEnglish;
    /// <summary>
    /// White strip that is shown and enabled only when the menu background is "background".
    /// </summary>
    private IRectangleSprite _mainScreenTopBar;

    #endregion

    #region Constructor

    public SpanishActivityMenu(ActivityDependencies dependencies,
                               IProtectedKeysManager protectedKeysManager,
                               IPreferences preferences,
                               ITeacherSessionData teacherSessionData,
                               ActivitySpecificDataBuilder activitySpecificDataBuilder,
                               ICloudDetector cloudDetector, ICloudSiteCodeProvider cloudSiteCodeProvider)
      : base(dependencies, protectedKeysManager, preferences, teacherSessionData, activitySpecificDataBuilder, cloudDetector, cloudSiteCodeProvider)
    {
      // The Spanish data provider is set before GetMedia runs.
      _activityMenuData = new SpanishActivityMenuDataProvider(DynamicDataProvider);
      GetMedia();
    }

    //Allow derived class to retrieve different Media
    protected virtual void GetMedia()
    {
      // Pulls in the base ActivityMenu media set, which supplies the menu bars and icons this menu
      // uses.
      StateManager.WaitFor(AddMediaFromAnotherMediaSet("ActivityMenu", addItemsToMediaSetUsedByParent: true));
    }
    #endregion

    #region Download and Init Overrides

    /// <summary>
    /// Does not call the base download; it loads only the menu bars and the language icon, which is
    /// enabled and placed later in InitializeInterface.
    /// </summary>
    protected override void DownloadInterface()
    {
      DownloadMenuBars();
      _sidebarSpanishEnglishIcon = InitializeGraphic("icon_switchLanguage", _sidebar, createWhenParentCreates: false);
    }

    /// <summary>
    /// Reports and museum buttons are hidden here, and then the base hides its own set.
    /// </summary>
    protected override void HideSidebarIcons()
    {
      _sidebarReportsButton.Visible = false;
      _sidebarMuseumButton.Visible = false;
      base.HideSidebarIcons();
    }

    protected override void HandleBackgroundCreation(string menuBackground)
    {
      base.HandleBackgroundCreation(menuBackground);
      // Any background name other than exactly "background" hides and disables the top bar.
      if (menuBackground == "background")
      {
        _mainScreenTopBar.Visible = true;
        _mainScreenTopBar.Enable();
      }
      else
      {
        _mainScreenTopBar.Visible = false;
        _mainScreenTopBar.Disable();
      }
    }

    protected override void InitializeInterface()
    {
      // Menu bars and sidebar buttons are set up first, and the language icon is then laid out on
      // the sidebar.
      InitializeMenuBars();
      HideSidebarIcons();

      // Spanish Toggle
      _sidebarSpanishEnglishIcon.ZIndex = 100;
      _sidebarSpanishEnglishIcon.Enable();
      _sidebarSpanishEnglishIcon.Pressed += SpanishIsPressed;
      // Centred horizontally in the sidebar at a fixed Y of 169; with a sidebar 80 wide and an
      // icon 40 wide, X is 20.
      _sidebarSpanishEnglishIcon.Location = new Point((_sidebarWidth - _sidebarSpanishEnglishIcon.Width)/ 2, 169);

      // Starts as "Esp", which matches the English default used when no session value exists.
      _spanishEnglishText = InitializeText(Spanish, _sidebar);
      _spanishEnglishText.ZIndex = 100;
      _spanishEnglishText.TextAlignment = TextAlignment.Center;
      _spanishEnglishText.FontSize = 15;
      _spanishEnglishText.SetColor(Colors.White);
      _spanishEnglishText.BoldAllText();

      _mainScreenTopBar = InitializeRectangleSprite(new Rect(52, 0, 727, 38));
      _mainScreenTopBar.SetColor(Colors.White);
      _mainScreenTopBar.ZIndex = 99;

      // Restores the language chosen earlier in the session; without the key, _spanishOrEnglish
      // keeps its default of false.
      if (SessionVariables.ContainsKey("EnglishOrSpanish"))
      {
        _spanishOrEnglish = (bool)GetSessionVariable("EnglishOrSpanish");
        if (_spanishOrEnglish)
        {
          _spanishEnglishText.SetText(English);
          _loadingIndicator.SetText("Cargando");
        }
        else
        {
          _spanishEnglishText.SetText(Spanish);
          _loadingIndicator.SetText("Cargando");
        }
      }
      // Positioned after the text is set because the centring depends on the text's width, and
      // placed just below the icon.
      _spanishEnglishText.Location = new Point((_sidebarWidth - _spanishEnglishText.Width)/ 2, _sidebarSpanishEnglishIcon.Y + _sidebarSpanishEnglishIcon.Height);
    }

    protected override void HandleActivityType(IText text, int i)
    {
      // Only the text at index 1 gets the length-based Y placement used for activity type labels.
      if (i == 1)
      {
        if (text.GetText().Length > NumCharsInLongActivityType)
          text.Y = LongActivityTypeY;
        else
          text.Y = NormalActivityTypeY;
      }
    }
    #endregion

    #region Spanish Toggle

    private void SpanishIsPressed(object sender, PressEventArgs pressEventArgs)
    {
      // Flips the language and updates the label, the loading text and the stored flag together.
      if (!_spanishOrEnglish)
      {
        SetTextToSpanish(true);
        _spanishOrEnglish = true;
        _spanishEnglishText.SetText(English);
        _loadingIndicator.SetText("Cargando");
      }
      else
      {
        SetTextToSpanish(false);
        _spanishOrEnglish = false;
        _spanishEnglishText.SetText(Spanish);
        _loadingIndicator.SetText("Loading");
      }

      // Recentred because "Eng" and "Esp" can differ in width.
      _spanishEnglishText.X = (_sidebarWidth - _spanishEnglishText.Width) / 2;
      // Saved so that the next menu screen's InitializeInterface and PrepareView pick up the same
      // language.
      SessionVariables["EnglishOrSpanish"] = _spanishOrEnglish;
    }

    #region Spanish code

    /// <summary>
    /// setting true applies Spanish and false restores English. The header is replaced only when
    /// its text exactly matches the current sub-menu's Title or DisplayText, or their Spanish
    /// forms, and an empty Spanish value leaves the English text in place. The icon and label
    /// passes follow.
    /// </summary>
    private void SetTextToSpanish(bool setting)
    {
      SpanishActivityMenu_SubMenu old = CurrentDisplayItem as SpanishActivityMenu_SubMenu;
      if (old != null)
      {
        if (setting)
        {
          if (Header.GetText() == old.Title)
          {
            if (!string.IsNullOrEmpty(old.SpanishTitle))
              Header.SetText(old.SpanishTitle);
          }
          if (Header.GetText() == old.DisplayText)
          {
            if (!string.IsNullOrEmpty(old.DisplayTextSpanish))
              Header.SetText(old.DisplayTextSpanish);
          }
        }
        else
        {
          if (Header.GetText() == old.SpanishTitle)
          {
            Header.SetText(old.Title);
          }
          if (Header.GetText() == old.DisplayTextSpanish)
          {
            Header.SetText(old.DisplayText);
          }
        }
      }
      SetMainIconsToggle(setting);
      // Each icon is passed to both toggles. The failed cast yields null, and each toggle ignores
      // null, so only the matching kind is changed.
      foreach (var icon in Icons)
      {
        var activity = icon as ActivitySection;
        ActivitySectionToggle(activity, setting);
        var lesson = icon as LessonItem;
        LessonItemToggle(lesson, setting);
      }
    }

    /// <summary>
    /// Two passes. Section heading texts are matched against child sub-menus' Subheading. Then each
    /// activity's texts are matched against the activity instances one level deeper, by DisplayText
    /// and by upper-cased ActivityType.
    /// </summary>
    private void ActivitySectionToggle(ActivitySection icon, bool setting)
    {
      var activity = icon;
      if (activity != null)
      {
        foreach (var text in ((ActivityMenuItem)activity).Texts)
        {
          foreach (var child in CurrentDisplayItem.Children)
          {
            var subMenu = child as SpanishActivityMenu_SubMenu;
            if (subMenu != null)
            {
              if (setting)
              {
                if (subMenu.Subheading == text.GetText())
                {
                  if (!string.IsNullOrEmpty(subMenu.SubHeadingSpanish))
                    text.SetText(subMenu.SubHeadingSpanish);
                }
              }
              else
              {
                if (subMenu.SubHeadingSpanish == text.GetText())
                {
                  text.SetText(subMenu.Subheading);
                }
              }
            }
          }
        }
        foreach (var activityItem in activity.Activities)
        {
          foreach (var text in ((ActivityMenuItem)activityItem).Texts)
          {
            foreach (var displayItem in CurrentDisplayItem.Children)
            {
              foreach (var child in displayItem.Children)
              {
                var activityInstance = child as SpanishActivityMenu_ActivityInstance;
                if (activityInstance != null)
                {
                  if (setting)
                  {
                    if (child.DisplayText == text.GetText())
                    {
                      if (!string.IsNullOrEmpty(activityInstance.DisplayTextSpanish))
                        text.SetText(activityInstance.DisplayTextSpanish);
                    }

                    // Activity types are shown in upper case, so the comparison upper-cases
                    // ActivityType. The Spanish replacement is also upper-cased, and its Y is
                    // reset by length because the new label may be longer or shorter.
                    if (activityInstance.ActivityType != null && activityInstance.ActivityType.ToUpper() == text.GetText())
                    {
                      if (!string.IsNullOrEmpty(activityInstance.ActivityTypeSpanish))
                      {
                        text.SetText(activityInstance.ActivityTypeSpanish.ToUpper());
                        if (text.GetText().Length > NumCharsInLongActivityType)
                          text.Y = LongActivityTypeY;
                        else
                          text.Y = NormalActivityTypeY;
                      }
                    }
                  }
                  else
                  {
                    if (activityInstance.DisplayTextSpanish == text.GetText())
                    {
                      text.SetText(child.DisplayText);
                    }
                    // The null check guards ToUpper; the English value is put back upper-cased and
                    // its Y is recalculated the same way.
                    if (activityInstance.ActivityTypeSpanish != null && activityInstance.ActivityTypeSpanish.ToUpper() == text.GetText())
                    {
                      text.SetText(activityInstance.ActivityType.ToUpper());
                      if (text.GetText().Length > NumCharsInLongActivityType)
                        text.Y = LongActivityTypeY;
                      else
                        text.Y = NormalActivityTypeY;
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// When the lesson has an icon, the Spanish sprite under its background (matched by the
    /// sub-menu's SpanishIcon media name) is shown or hidden opposite to lesson.Icon. Then its
    /// texts are swapped via the sub-menu DisplayText pair.
    /// </summary>
    private void LessonItemToggle(LessonItem icon, bool setting)
    {
      var lesson = icon;
      if (lesson != null)
      {
        if (lesson.Icon != null)
        {
          foreach (var sprite in icon.BackgroundSprite.Children)
          {
            foreach (var displayItem in CurrentDisplayItem.Children)
            {
              var subMenu = displayItem as SpanishActivityMenu_SubMenu;
              if (subMenu != null && subMenu.SpanishIcon == sprite.MediaName)
              {
                if (setting)
                {
                  sprite.Visible = true;
                  lesson.Icon.Visible = false;
                }
                else
                {
                  sprite.Visible = false;
                  lesson.Icon.Visible = true;
                }
              }
            }
          }
        }
        foreach (var text in ((ActivityMenuItem)lesson).Texts)
        {
          foreach (var child in CurrentDisplayItem.Children)
          {
            var subMenu = child as SpanishActivityMenu_SubMenu;
            if (subMenu != null)
            {
              if (setting)
              {
                if (child.DisplayText == text.GetText())
                {
                  if (!string.IsNullOrEmpty(subMenu.DisplayTextSpanish))
                    text.SetText(subMenu.DisplayTextSpanish);
                }
              }
              else
              {
                if (subMenu.DisplayTextSpanish == text.GetText())
                {
                  text.SetText(subMenu.DisplayText);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Acts only on layouts with no Icons, where graphics sit on PlacedIconsPanel. The Spanish
    /// sprite is paired with the English sprite whose name is SpanishIcon minus "_esp"; for
    /// example, "map_esp" pairs with "map". Exactly one of the two is shown.
    /// </summary>
    private void SetMainIconsToggle(bool set)
    {
      if (Icons.Count < 1)
      {
        foreach (var child in CurrentDisplayItem.Children)
        {
          var subMenu = child as SpanishActivityMenu_SubMenu;
          if (Icons.Count < 1)
          {
            foreach (var sprite in PlacedIconsPanel.Children)
            {
              if (subMenu != null && subMenu.SpanishIcon == sprite.MediaName)
              {
                if (set)
                {
                  sprite.Visible = true;
                }
                else
                {
                  sprite.Visible = false;
                }
              }
              else if ((subMenu != null && !string.IsNullOrEmpty(subMenu.SpanishIcon) && (sprite.MediaName == subMenu.SpanishIcon.Replace("_esp",""))))
              {
                if (set)
                {
                  sprite.Visible = false;
                }
                else
                {
                  sprite.Visible = true;
                }
              }
            }
          }
        }
      }
    }
    #endregion

    #endregion

    #region PrepareView and DownLoad

    /// <summary>
    /// Runs after the base builds the view. It hides the Spanish sprites added in DownloadIcons,
    /// moves them to the icon origin, sizes placed ones to match their English counterpart, and
    /// reapplies Spanish if that language is active.
    /// </summary>
    protected override void PrepareView()
    {
      base.PrepareView();
      foreach (var child in CurrentDisplayItem.Children)
      {
        var subMenu = child as SpanishActivityMenu_SubMenu;
        foreach (var icon in Icons)
        {
          foreach (var sprite in icon.BackgroundSprite.Children)
          {
            if (subMenu != null && subMenu.SpanishIcon == sprite.MediaName)
            {
              sprite.Location = Point.Origin;
              sprite.Visible = false;
            }
            // Every background sprite of every icon moves up 7 for each child whose Spanish
            // subheading equals this exact string.
            if (subMenu != null && subMenu.SubHeadingSpanish == "Lección 1: Sílabas Abiertas")
            {
              sprite.Y -= 7;
            }
          }
        }
        if (Icons.Count < 1)
        {
          // Takes the size of the last placed sprite whose media name equals the child's. It is
          // reset to 0 after being copied to a Spanish sprite, so a second match for the same
          // child gets 0 by 0.
          double tempWidth = 0;
          double tempHeight = 0;
          foreach (var sprite in PlacedIconsPanel.Children)
          {
            if (subMenu != null && child.MediaName == sprite.MediaName)
            {
              tempWidth = sprite.Width;
              tempHeight = sprite.Height;
            }
          }

          foreach (var sprite in PlacedIconsPanel.Children)
          {
            if (subMenu != null && subMenu.SpanishIcon == sprite.MediaName)
            {
              sprite.Visible = false;
              sprite.Width = tempWidth;
              sprite.Height = tempHeight;
              tempWidth = 0;
              tempHeight = 0;
            }
          }
        }
      }
      if (_spanishOrEnglish)
      {
        SetTextToSpanish(true);
      }
    }

    /// <summary>
    /// Adds a Spanish graphic for each child that has a SpanishIcon. On icon layouts it is parented
    /// to the matching icon's background sprite by key. With no Icons, it goes on PlacedIconsPanel
    /// at the child's point.
    /// </summary>
    protected override void DownloadIcons()
    {
      base.DownloadIcons();
      foreach (var child in CurrentDisplayItem.Children)
      {
        var subMenu = child as SpanishActivityMenu_SubMenu;
        foreach (var icon in Icons)
        {
          if (subMenu != null && child.Key == icon.DisplayItem.Key && !string.IsNullOrEmpty(subMenu.SpanishIcon))
          {
            var graphic = InitializeGraphic(subMenu.SpanishIcon);
            graphic.ChangeParentTo(icon.BackgroundSprite);
          }
        }
        if ((Icons.Count < 1) && (subMenu != null && !string.IsNullOrEmpty(subMenu.SpanishIcon)))
        {
          var graphic = InitializeGraphic(subMenu.SpanishIcon, null);
          graphic.ChangeParentTo(PlacedIconsPanel);
          // Turns the point's text form into "x,y"; for example, "(300, 120)" becomes "300,120",
          // and with a sidebar width of 80 the graphic lands at (220, 120). Non-numeric parts
          // would make Convert.ToInt32 throw.
          var pointText = child.Point.ToString().Replace("(", "").Replace(")", "").Replace(" ", "");
          var values = pointText.Split(',');
          graphic.Location = new Point(Convert.ToInt32(values[0]) - _sidebarWidth, Convert.ToInt32(values[1]));
          graphic.ZIndex = 50;
        }
      }
    }

    /// <summary>
    /// Both extra graphics are always null. The icon is the child's media name, or "LessonTile"
    /// when it has none, except that keys containing "syl_formation", "syl_counting" or "rvocab"
    /// use the colour scheme's outline button; for example, "green" gives "green_outline_button".
    /// </summary>
    protected override void SetUpWordTile(ActivityMenu_DisplayItem child, out string extraGraphic, out string extraGraphic2, out string icon)
    {
      extraGraphic = null;
      extraGraphic2 = null;
      icon = child.MediaName ?? "LessonTile";

      if (child.Key.Contains("syl_formation") || child.Key.Contains("syl_counting") || child.Key.Contains("rvocab"))
      {
        icon = _currentColorSchemeColor + "_outline_button";
      }
    }

    #endregion
  }
}
