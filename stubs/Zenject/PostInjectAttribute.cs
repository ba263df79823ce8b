// Stand-in for the Zenject dependency-injection library: the [PostInject] marker (written from the callers).
using System;

namespace Zenject
{
    /// <summary>
    /// Marks a method the container calls once all fields, properties and [Inject] methods of the
    /// object have been injected.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class PostInjectAttribute : Attribute
    {
    }
}
