/*
 * Prepares the step table for the SpecialCase2 test mode of the understanding-context activity, a
 * mode its attributes declare. When the base constructor has finished, the automation object
 * receives a new Flow dictionary whose keys go from "10.0" to "70.0" in steps of ten, all false.
 * The keys "30.0" and "40.0" appear only for DataSet values of 2 or less. The table matches the
 * one the AllIncorrect variant builds.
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
using SpecialCase2 = Imagine.Activities.Test_UnderstandingContext__SpecialCase2;
using Imagine.Automation;
using Imagine.Automation.Interface;




namespace Imagine.Activities.Test_UnderstandingContext__SpecialCase2
{
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.SpecialCase2, true)]
    class Test_UnderstandingContext__SpecialCase2 : Test_UnderstandingContext.Test_UnderstandingContext
    {
                
        /// <summary>
        /// The base constructor gets the same arguments in the same order and runs before the
        /// constructor body below.
        /// </summary>
        public Test_UnderstandingContext__SpecialCase2(ActivityDependencies dependencies,IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies, auto, automationDetector, dateTime)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Flow starts from a new empty dictionary, so the adds cannot meet an existing key.
            _automation.Flow = new Dictionary<string, bool>();
            
            // string.Format with "{0}.0" and 10 yields "10.0"; every step begins as false.
            _automation.Flow.Add(string.Format("{0}.0", 10), false);
            _automation.Flow.Add(string.Format("{0}.0", 20), false);
            // This check controls two keys at once. DataSet 2 produces seven entries, while
            // DataSet 5 produces five and skips both "30.0" and "40.0".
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
