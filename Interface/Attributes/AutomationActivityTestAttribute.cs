using System;

namespace Imagine.Interface.Attributes
{
    /// <summary>
    /// Marks an activity class as an automation test driver (the Test_X subclass of activity X).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class AutomationActivityTestAttribute : Attribute
    {
    }
}
