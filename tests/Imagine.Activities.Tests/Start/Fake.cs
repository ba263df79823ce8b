using System;
using System.Collections.Generic;
using System.Reflection;

namespace Imagine.Activities.Tests.Start
{
    /// <summary>Any interface: its properties keep what is set, its other calls give defaults.</summary>
    public class Fake : DispatchProxy
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static T Of<T>() => Create<T, Fake>();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            // A getter that was never set falls through to the defaults below.
            if (method.Name.StartsWith("set_")) _values[method.Name.Substring(4)] = args[0];
            else if (method.Name.StartsWith("get_") && _values.TryGetValue(method.Name.Substring(4), out var value)) return value;
            var type = method.ReturnType;
            // Each call builds a new fake, found by reflection because the type is known only at
            // runtime.
            if (type.IsInterface) return typeof(Fake).GetMethod("Of").MakeGenericMethod(type).Invoke(null, null);
            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
