// Stand-in for the Zenject dependency-injection library: what Bind<T>() returns (written from the callers).
using System;

namespace Zenject
{
    /// <summary>
    /// Completes a Bind&lt;TContract&gt;() by saying where instances come from. The binding is
    /// added to the container when one of the To* methods is called.
    /// </summary>
    public class BinderGeneric<TContract>
    {
        private readonly DiContainer _container;
        private readonly string _identifier;
        private readonly BindScope _scope;

        internal BinderGeneric(DiContainer container, string identifier, BindScope scope)
        {
            _container = container;
            _identifier = identifier;
            _scope = scope;
        }

        /// <summary>One shared TContract, built by the container on first resolve.</summary>
        public BindingConditionSetter ToSingle()
        {
            return ToSingle<TContract>();
        }

        /// <summary>
        /// One shared TConcrete, built on first resolve. Every contract bound ToSingle to the same
        /// TConcrete in this container gets that same object.
        /// </summary>
        public BindingConditionSetter ToSingle<TConcrete>() where TConcrete : TContract
        {
            return Add(new SingletonProvider(_container, typeof(TConcrete)));
        }

        /// <summary>The method is called on the first resolve; its result is shared afterwards.</summary>
        public BindingConditionSetter ToSingleMethod<TConcrete>(Func<InjectContext, TConcrete> method) where TConcrete : TContract
        {
            return Add(new SingletonMethodProvider<TConcrete>(method));
        }

        /// <summary>The method is called on every resolve.</summary>
        public BindingConditionSetter ToMethod(Func<InjectContext, TContract> method)
        {
            return Add(new MethodProvider<TContract>(method));
        }

        /// <summary>Every resolve gets this object.</summary>
        public BindingConditionSetter ToInstance(TContract instance)
        {
            return Add(new InstanceProvider(instance));
        }

        /// <summary>A new TContract on every resolve.</summary>
        public BindingConditionSetter ToTransient()
        {
            return ToTransient<TContract>();
        }

        /// <summary>A new TConcrete on every resolve.</summary>
        public BindingConditionSetter ToTransient<TConcrete>() where TConcrete : TContract
        {
            return Add(new TransientProvider(_container, typeof(TConcrete)));
        }

        private BindingConditionSetter Add(ProviderBase provider)
        {
            _container.RegisterProvider(typeof(TContract), _identifier, provider);
            if (_scope != null)
            {
                _scope.Added(typeof(TContract), _identifier, provider);
            }
            return new BindingConditionSetter(provider);
        }
    }
}
