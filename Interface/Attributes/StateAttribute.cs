using System;

namespace Imagine.Interface.Attributes
{
    /// <summary>
    /// Marks a public activity method as the handler of state <see cref="Num"/>. The state manager
    /// maps each number to its method by reflection; a number declared again in a derived type
    /// replaces the base mapping.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class StateAttribute : Attribute
    {
        public StateAttribute(int num)
        {
            Num = num;
        }

        /// <summary>
        /// The state number this method handles.
        /// </summary>
        public int Num { get; private set; }
    }
}
