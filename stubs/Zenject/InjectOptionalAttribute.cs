// Stand-in for the Zenject dependency-injection library: the [InjectOptional] marker (written from the callers).
using System;

namespace Zenject
{
    /// <summary>
    /// Like [Inject], but when nothing is bound the member is left alone and a parameter gets its
    /// default value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter,
        AllowMultiple = false, Inherited = true)]
    public class InjectOptionalAttribute : Attribute
    {
        public InjectOptionalAttribute()
        {
        }

        public InjectOptionalAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
    }
}
