/*
 * Sets up the step table for the AllIncorrect test mode of the understanding-context activity,
 * which its attributes tie to that mode. Once the base constructor has run, the automation object
 * gets a new Flow dictionary. Its keys run from "10.0" to "70.0" in steps of ten, every value is
 * false, and "30.0" and "40.0" are present only when DataSet is at most 2. All other behaviour is
 * inherited.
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
using AllIncorrect = Imagine.Activities.Test_UnderstandingContext__AllIncorrect;
using Imagine.Automation;
using Imagine.Automation.Interface;




namespace Imagine.Activities.Test_UnderstandingContext__AllIncorrect
{
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.AllIncorrect, true)]
    class Test_UnderstandingContext__AllIncorrect : Test_UnderstandingContext.Test_UnderstandingContext
    {
        
        /// <summary>
        /// The parameters arrive in the same order the base constructor takes them, and the base
        /// runs before the table below is filled.
        /// </summary>
        public Test_UnderstandingContext__AllIncorrect(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies, auto, automationDetector, dateTime)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Flow is replaced before any Add, so the keys added below cannot collide with older
            // entries.
            _automation.Flow = new Dictionary<string, bool>();
            
            // "{0}.0" formatted with 10 gives "10.0"; each step is added as not yet done, with the
            // value false.
            _automation.Flow.Add(string.Format("{0}.0", 10), false);
            _automation.Flow.Add(string.Format("{0}.0", 20), false);
            // Both "30.0" and "40.0" depend on this check. DataSet 1 or 2 leaves seven keys;
            // DataSet 3 leaves five: "10.0", "20.0", "50.0", "60.0" and "70.0".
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
