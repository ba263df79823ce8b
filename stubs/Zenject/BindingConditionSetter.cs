// Stand-in for the Zenject dependency-injection library: conditions on a binding (written from the callers).
using System;

namespace Zenject
{
    /// <summary>Returned by the To* calls; limits when the binding just made applies.</summary>
    public class BindingConditionSetter
    {
        private readonly ProviderBase _provider;

        internal BindingConditionSetter(ProviderBase provider)
        {
            _provider = provider;
        }

        /// <summary>The binding answers only the resolves for which the condition is true.</summary>
        public void When(Func<InjectContext, bool> condition)
        {
            _provider.Condition = condition;
        }

        /// <summary>The binding answers only when injecting into a T (or a type derived from T).</summary>
        public void WhenInjectedInto<T>()
        {
            _provider.Condition = context => context.ObjectType != null && typeof(T).IsAssignableFrom(context.ObjectType);
        }
    }
}
