/*
 * Records which activity should load next in the static Persistent state and then asks the
 * application to load. Menu requests are routed through LoadActivityMenu, which chooses the
 * English or Spanish menu from the ProductFeature preference. After the Persistent update, the
 * analytics prefix is built from whatever Persistent then holds.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities;
using Imagine.Activities.Framework;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using Uniject.Impl;

namespace Imagine.Framework
{
    public class ActivityLoader : IActivityLoader
    {
        private readonly IPreferences _preferences;
        private readonly IApplication _application;
        private readonly OverlayScreen _overlayScreen;
        private readonly AuthenticationManager _authenticationManager;

        public ActivityLoader(IPreferences preferences,
          IApplication application,
          OverlayScreen overlayScreen,
          AuthenticationManager authenticationManager)
        {
            _preferences = preferences;
            _application = application;
            _overlayScreen = overlayScreen;
            _authenticationManager = authenticationManager;
        }

        private void LoadActivityMenu()
        {
            Product productFeature = default(Product);
            // An unreadable or missing preference falls back to the English product.
            if (!_preferences.GetString("ProductFeature").ToEnum(out productFeature))
            {
                productFeature = Product.licensed_imagine_english;
            }

            // Product values other than the two listed leave Persistent unchanged.
            switch (productFeature)
            {
                case Product.licensed_imagine_english:
                    Persistent.LoadMenuNext(string.Empty);
                    break;

                case Product.licensed_imagine_espanol:
                    Persistent.LoadMenuNext("Spanish");
                    break;
            }
        }

        /// <summary>
        /// Chooses the automation client menu or the product menu, then dispatches with dataset 0
        /// using Persistent.NextActivity as read after that choice.
        /// </summary>
        public void GetNextActivity()
        {
            if (_authenticationManager.IsAutomationClient(Persistent.NextActivity))
            {
                Persistent.LoadAutomationClientMenu();
            }
            else
            {
                LoadActivityMenu();
            }

            GetNextActivity(Persistent.NextActivity, 0, null);
        }

        public virtual void GetNextActivity(string activity, int dataSet, Dictionary<string, string> activitySpecific = null,
          Guid? reviewableActivityNode = null, int? timesThrough = null)
        {
            _overlayScreen.Show();

            // Both menu names go to the same method, which picks the language from the preference
            // rather than from the name; dataSet and activitySpecific are ignored for menus.
            if (activity == "ActivityMenu")
            {
                LoadActivityMenu();
            }
            else if (activity == "SpanishActivityMenu")
            {
                LoadActivityMenu();
            }
            else
            {
                Persistent.NextActivity = activity;
                Persistent.DataSet = dataSet;
                Persistent.ActivitySpecific = activitySpecific;
                if (timesThrough != null)
                {
                    // A null timesThrough leaves the stored count as it was.
                    Persistent.TimesThrough = (int)timesThrough;
                }
            }

            // For NextActivity "Reading" and DataSet 3 the prefix is "Reading_3_".
            string analyticsPrefix = Persistent.NextActivity + "_" + Persistent.DataSet + "_";
            Analytics.newLevelAnalyticsEventPrefix = analyticsPrefix;

            // Runs after the overlay is shown and Persistent is updated, so the load sees the new
            // selection.
            _application.Load();
        }
    }
}
