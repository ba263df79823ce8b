/*
 * Builds the ordered step table for the AllCorrect test mode of the understanding-context
 * activity, which is marked for that mode by its attributes. After the base constructor runs, the
 * automation object gets a new Flow dictionary with keys "10.0", "20.0", sometimes "30.0", then
 * "50.0" and "60.0", each mapped to false. Everything else comes from the base class.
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
using AllCorrect = Imagine.Activities.Test_UnderstandingContext__AllCorrect;
using Imagine.Automation;
using Imagine.Automation.Interface;




namespace Imagine.Activities.Test_UnderstandingContext__AllCorrect
{
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.AllCorrect , true)]
    class Test_UnderstandingContext__AllCorrect : Test_UnderstandingContext.Test_UnderstandingContext
    {

        /// <summary>
        /// Receives the detector before the automation object, unlike the sibling variants, but
        /// hands both to the base constructor in the base's own order. The base constructor
        /// finishes before any Flow entry below is built.
        /// </summary>
        public Test_UnderstandingContext__AllCorrect(ActivityDependencies dependencies, IAutomationDetector automationDetector, IAutomation auto, IDateTime dateTime)
            : base(dependencies, auto, automationDetector, dateTime)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // A fresh empty dictionary goes in before the adds, so Dictionary.Add cannot throw on
            // a key left over from earlier.
            _automation.Flow = new Dictionary<string, bool>();
            
            // The "{0}.0" format turns 10 into the key "10.0", and every step starts as false.
            _automation.Flow.Add(string.Format("{0}.0", 10), false);
            _automation.Flow.Add(string.Format("{0}.0", 20), false);
            
            // DataSet is read here, after the base constructor has run. With DataSet 2 Flow ends
            // with five keys; with 3 it ends with four and has no "30.0".
            if (DataSet <= 2)
                _automation.Flow.Add(string.Format("{0}.0", 30), false);
            
            _automation.Flow.Add(string.Format("{0}.0", 50), false);
            _automation.Flow.Add(string.Format("{0}.0", 60), false);
        }
    }   
}
