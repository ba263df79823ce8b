using Agatha.Common.InversionOfControl;
using System;
using System.Collections;

namespace QuaviTix.IoC
{
    /// <summary>
    /// Exposes additional methods to the IContainer interface.
    /// </summary>
    /// <seealso cref="Agatha.Common.InversionOfControl.IContainer" />
    public interface IContainerEx : IContainer
    {
        /// <summary>
        /// Registers an implementation of an interface with specific properties.
        /// </summary>
        /// <param name="componentType"></param>
        /// <param name="implementationType"></param>
        /// <param name="lifeStyle"></param>
        /// <param name="parameters"></param>
        void RegisterWithProperties(Type componentType, Type implementationType, Lifestyle lifeStyle, IDictionary parameters);

        /// <summary>
        /// Register and satisfy dependencies in the constructor
        /// </summary>
        /// <param name="componentType"></param>
        /// <param name="implementationType"></param>
        /// <param name="lifeStyle"></param>
        /// <param name="parameters"></param>
        void RegisterWithDependency(Type componentType, Type implementationType, Lifestyle lifeStyle, IDictionary parameters);
    }
}
