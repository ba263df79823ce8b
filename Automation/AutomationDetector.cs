/*
 * Reports automation state by reading Persistent.NextActivity and Persistent.ActivitySpecific each
 * time a property is read. Automation means the next activity starts with "Test_" or contains
 * "AutomationClient" or "ActivityFrameworkTester". Fast mode requires an "Auto-FastMode" entry
 * equal to "true" in any letter case.
 */
using System;
using System.Linq;
using Imagine.Automation.Interface;
using QuaviTix.Extensions;
using Imagine.Interface.Static;

namespace Imagine.Automation
{
	public class AutomationDetector : IAutomationDetector
	{
        public AutomationDetector()
        {
            // GUI mode starts on and only changes when a caller sets it.
            IsGUIMode = true;
        }

		public bool IsAutomation
		{
            get { return Persistent.NextActivity.StartsWith("Test_") || Persistent.NextActivity.Contains("AutomationClient") || Persistent.NextActivity.Contains("ActivityFrameworkTester"); }
		}

        public bool IsTest
        {
            get { return Persistent.NextActivity.Equals("Test_Initial"); }
        }

        public bool IsGUIMode { get; set; }

        public bool IsFastMode
        {
            get
            {
                return Persistent.ActivitySpecific != null && Persistent.ActivitySpecific.ContainsKey("Auto-FastMode") && Persistent.ActivitySpecific["Auto-FastMode"].ToLower() == "true";
            }
        }
	}
}
