// Stand-in for the Zenject dependency-injection library: a provider that defers to another container.
using System.Collections.Generic;

namespace Zenject
{
    /// <summary>
    /// Set as a container's FallbackProvider: whatever that container has no binding for is looked
    /// up in the given container (and in its own fallback, and so on). Objects come from the
    /// container whose binding supplies them.
    /// </summary>
    public class DiContainerProvider : ProviderBase
    {
        private readonly DiContainer _container;

        public DiContainerProvider(DiContainer container)
        {
            _container = container;
        }

        public override object GetInstance(InjectContext context)
        {
            return _container.Resolve(context.ForContainer(_container));
        }

        internal override bool TryGetInstance(InjectContext context, out object instance)
        {
            return _container.TryResolveBound(context.ForContainer(_container), out instance);
        }

        internal override void GetAllInstances(InjectContext context, List<object> instances)
        {
            _container.GetAllBound(context.ForContainer(_container), instances, true);
        }
    }
}
