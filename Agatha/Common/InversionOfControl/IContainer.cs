/*
 * Declares a container contract: components are registered by type pair with a Lifestyle or as an
 * existing instance, then resolved by type and released by the caller.
 */
using System;

namespace Agatha.Common.InversionOfControl
{
    public interface IContainer
    {
        void Register(Type componentType, Type implementationType, Lifestyle lifeStyle);

        void Register<TComponent, TImplementation>(Lifestyle lifestyle)
                    where TImplementation : TComponent;
        void RegisterInstance(Type componentType, object instance);

        void RegisterInstance<TComponent>(TComponent instance);

        TComponent Resolve<TComponent>();
        object Resolve(Type componentType);

        void Release(object component);
    }
}
