// Stand-in for the Zenject dependency-injection library: temporary bindings (DiContainer.CreateScope).
using System;
using System.Collections.Generic;

namespace Zenject
{
    /// <summary>
    /// Bindings made through the scope go into the container that created it, so resolves on that
    /// container see them, and are removed again when the scope is disposed.
    /// </summary>
    public class BindScope : IDisposable
    {
        private readonly DiContainer _container;
        private readonly List<KeyValuePair<BindingId, ProviderBase>> _added = new List<KeyValuePair<BindingId, ProviderBase>>();

        internal BindScope(DiContainer container)
        {
            _container = container;
        }

        public BinderGeneric<TContract> Bind<TContract>()
        {
            return new BinderGeneric<TContract>(_container, null, this);
        }

        public BinderGeneric<TContract> Bind<TContract>(string identifier)
        {
            return new BinderGeneric<TContract>(_container, identifier, this);
        }

        internal void Added(Type contractType, string identifier, ProviderBase provider)
        {
            _added.Add(new KeyValuePair<BindingId, ProviderBase>(new BindingId(contractType, identifier), provider));
        }

        public void Dispose()
        {
            foreach (var pair in _added)
            {
                _container.RemoveProvider(pair.Key, pair.Value);
            }
            _added.Clear();
        }
    }
}
