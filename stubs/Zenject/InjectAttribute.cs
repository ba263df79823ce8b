// Stand-in for the Zenject dependency-injection library: the [Inject] marker (written from the callers).
using System;

namespace Zenject
{
    /// <summary>
    /// Marks a constructor, field, property, method or parameter for injection. An identifier
    /// picks the binding made with Bind&lt;T&gt;(identifier).
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property
        | AttributeTargets.Method | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public class InjectAttribute : Attribute
    {
        public InjectAttribute()
        {
        }

        public InjectAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
    }
}
