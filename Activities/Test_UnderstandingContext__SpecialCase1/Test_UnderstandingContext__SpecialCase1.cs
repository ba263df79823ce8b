/*
 * Fills the step table for the SpecialCase1 test mode of the understanding-context activity, which
 * its attributes select. After the base constructor, the automation object gets a new Flow
 * dictionary keyed "10.0", "20.0", "30.0" only when DataSet is at most 2, then "50.0" and "60.0",
 * all set to false. This is the same key set the AllCorrect variant builds, and the rest of the
 * behaviour comes from the base.
 */
using System.Collections.Generic;
using Imagine.Activities;
using QuaviTix;
using Imagine.Interface.Activities;
using Imagine.Interface.Primitives;

using TestModes = Imagine.Interface.Attributes.TestModes;
using AutomationActivityTestAttribute = Imagine.Interface.Attributes.AutomationActivityTestAttribute;
using AutomationModeAttribute = Imagine.Interface.Attributes.AutomationModeAttribute;
using AutomationAttribute = Imagine.Interface.Attributes.AutomationAttribute;

using Imagine.Activities.Test_UnderstandingContext;
using SpecialCase1 = Imagine.Activities.Test_UnderstandingContext__SpecialCase1;
using Imagine.Automation;
using Imagine.Automation.Interface;



namespace Imagine.Activities.Test_UnderstandingContext__SpecialCase1
{
    [AutomationActivityTestAttribute] 
    [AutomationModeAttribute(TestModes.SpecialCase1, true)]
    class Test_UnderstandingContext__SpecialCase1 : Test_UnderstandingContext.Test_UnderstandingContext
    {
        
        /// <summary>
        /// Forwards its dependencies to the base constructor unchanged, and that constructor
        /// completes before Flow is rebuilt.
        /// </summary>
        public Test_UnderstandingContext__SpecialCase1(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies, auto, automationDetector, dateTime)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Assigning a new empty dictionary first keeps Dictionary.Add from throwing on
            // duplicates during the adds below.
            _automation.Flow = new Dictionary<string, bool>();
            
            // With the format "{0}.0", the number 20 becomes the key "20.0".
            _automation.Flow.Add(string.Format("{0}.0", 10), false);
            _automation.Flow.Add(string.Format("{0}.0", 20), false);
            
            // For DataSet 2 the table holds five keys, and for DataSet 3 it holds four, with
            // "30.0" left out. The key "40.0" is never added in this variant.
            if (DataSet <= 2)
                _automation.Flow.Add(string.Format("{0}.0", 30), false);
            
            _automation.Flow.Add(string.Format("{0}.0", 50), false);
            _automation.Flow.Add(string.Format("{0}.0", 60), false);
        }


    }
}
