// Stand-in for the Zenject dependency-injection library: the source of instances behind a binding.
using System;
using System.Collections.Generic;

namespace Zenject
{
    /// <summary>
    /// Gives out instances for one binding (or, as a container's FallbackProvider, for everything
    /// the container itself cannot resolve). A condition set by When/WhenInjectedInto limits the
    /// resolves the binding answers.
    /// </summary>
    public abstract class ProviderBase
    {
        internal Func<InjectContext, bool> Condition { get; set; }

        public abstract object GetInstance(InjectContext context);

        internal virtual bool Matches(InjectContext context)
        {
            return Condition == null || Condition(context);
        }

        /// <summary>Used when this provider is a fallback: false when it has nothing for the context.</summary>
        internal virtual bool TryGetInstance(InjectContext context, out object instance)
        {
            if (!Matches(context))
            {
                instance = null;
                return false;
            }
            instance = GetInstance(context);
            return true;
        }

        internal virtual void GetAllInstances(InjectContext context, List<object> instances)
        {
            if (Matches(context))
            {
                instances.Add(GetInstance(context));
            }
        }
    }

    /// <summary>ToInstance: always the same given object.</summary>
    internal class InstanceProvider : ProviderBase
    {
        private readonly object _instance;

        public InstanceProvider(object instance)
        {
            _instance = instance;
        }

        public override object GetInstance(InjectContext context)
        {
            return _instance;
        }
    }

    /// <summary>ToTransient: a new object each resolve, built by the container that holds the binding.</summary>
    internal class TransientProvider : ProviderBase
    {
        private readonly DiContainer _container;
        private readonly Type _concreteType;

        public TransientProvider(DiContainer container, Type concreteType)
        {
            _container = container;
            _concreteType = concreteType;
        }

        public override object GetInstance(InjectContext context)
        {
            return _container.InstantiateInternal(_concreteType);
        }
    }

    /// <summary>
    /// ToSingle: one object per concrete type per container, shared by every contract bound to
    /// that concrete type in the container.
    /// </summary>
    internal class SingletonProvider : ProviderBase
    {
        private readonly DiContainer _container;
        private readonly Type _concreteType;

        public SingletonProvider(DiContainer container, Type concreteType)
        {
            _container = container;
            _concreteType = concreteType;
        }

        public override object GetInstance(InjectContext context)
        {
            return _container.GetSingleton(_concreteType);
        }
    }

    /// <summary>ToMethod: the method is called on every resolve.</summary>
    internal class MethodProvider<T> : ProviderBase
    {
        private readonly Func<InjectContext, T> _method;

        public MethodProvider(Func<InjectContext, T> method)
        {
            _method = method;
        }

        public override object GetInstance(InjectContext context)
        {
            return _method(context);
        }
    }

    /// <summary>ToSingleMethod: the method is called on the first resolve only; its result is kept.</summary>
    internal class SingletonMethodProvider<T> : ProviderBase
    {
        private readonly Func<InjectContext, T> _method;
        private bool _created;
        private T _instance;

        public SingletonMethodProvider(Func<InjectContext, T> method)
        {
            _method = method;
        }

        public override object GetInstance(InjectContext context)
        {
            if (!_created)
            {
                _instance = _method(context);
                _created = true;
            }
            return _instance;
        }
    }
}
