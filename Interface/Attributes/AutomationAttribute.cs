using System;

namespace Imagine.Interface.Attributes
{
    /// <summary>
    /// Marks a type as belonging to the automation layer.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public class AutomationAttribute : Attribute
    {
    }
}
