/*
 * Creates the step table for the SpecialCase3 test mode of the understanding-context activity,
 * which its attributes register. After the base constructor, the automation object gets a new Flow
 * dictionary keyed "10.0" through "70.0" in steps of ten, each false, with "30.0" and "40.0" added
 * only when DataSet is at most 2. Its content is the same as the AllIncorrect and SpecialCase2
 * tables.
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
using SpecialCase3 = Imagine.Activities.Test_UnderstandingContext__SpecialCase3;
using Imagine.Automation;
using Imagine.Automation.Interface;




namespace Imagine.Activities.Test_UnderstandingContext__SpecialCase3
{
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.SpecialCase3, true)]
    class Test_UnderstandingContext__SpecialCase3 : Test_UnderstandingContext.Test_UnderstandingContext
    {
                
        /// <summary>
        /// Passes every dependency straight through to the base constructor, which completes before
        /// the table below is built.
        /// </summary>
        public Test_UnderstandingContext__SpecialCase3(ActivityDependencies dependencies,IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies, auto, automationDetector, dateTime)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Because the new dictionary replaces Flow before any Add, no duplicate key can make
            // Add throw.
            _automation.Flow = new Dictionary<string, bool>();
            
            // The "{0}.0" pattern gives the key "10.0" here and "20.0" on the next line.
            _automation.Flow.Add(string.Format("{0}.0", 10), false);
            _automation.Flow.Add(string.Format("{0}.0", 20), false);
            // When DataSet is at most 2, two keys go in here, for seven in total. Any larger
            // DataSet leaves five keys, from "10.0", "20.0", "50.0", "60.0" and "70.0".
            if(DataSet <= 2)
            {
                _automation.Flow.Add(string.Format("{0}.0", 30), false);
                _automation.Flow.Add(string.Format("{0}.0", 40), false);
            }
            _automation.Flow.Add(string.Format("{0}.0", 50), false);
            _automation.Flow.Add(string.Format("{0}.0", 60), false);
            _automation.Flow.Add(string.Format("{0}.0", 70), false);
        }
    }
}
