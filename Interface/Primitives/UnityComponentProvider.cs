using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Creates the component a wrapped engine object is asked for by interface. The
    /// implementation is the engine wrapper class that implements the interface and takes the
    /// owner and the engine object (for example ILight gives UnityLight); the choice is looked up
    /// once per interface. An interface with no such class is looked for among the behaviours
    /// already on the engine object.
    /// </summary>
    public class UnityComponentProvider
    {
        private static readonly Type[] ConstructorSignature = { typeof(GameObjectBase), typeof(GameObject) };

        private readonly Dictionary<Type, ConstructorInfo> _constructors = new Dictionary<Type, ConstructorInfo>();

        private readonly Dictionary<Type, Func<object>> _shared = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// Every object asking for a T gets the one component <paramref name="component"/> gives
        /// (the container's), not a wrapper of its own.
        /// </summary>
        public void Share<T>(Func<T> component) where T : class
        {
            _shared[typeof(T)] = component;
        }

        public T CreateComponent<T>(GameObjectBase owner, GameObject gameObject) where T : class
        {
            Func<object> shared;
            if (_shared.TryGetValue(typeof(T), out shared))
                return (T)shared();

            var constructor = FindConstructor(typeof(T));
            if (constructor != null)
                return (T)constructor.Invoke(new object[] { owner, gameObject });

            var existing = gameObject.GetComponent(typeof(T)) as T;
            if (existing != null)
                return existing;

            throw new InvalidOperationException("No component implements " + typeof(T).Name + ".");
        }

        private ConstructorInfo FindConstructor(Type componentType)
        {
            ConstructorInfo constructor;
            if (_constructors.TryGetValue(componentType, out constructor))
                return constructor;

            var candidates = typeof(UnityComponentProvider).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && componentType.IsAssignableFrom(t))
                .Select(t => t.GetConstructor(ConstructorSignature))
                .Where(c => c != null)
                .OrderBy(c => c.DeclaringType.Name.StartsWith("Unity") ? 0 : 1)
                .ThenBy(c => c.DeclaringType.Name, StringComparer.Ordinal)
                .ToList();

            constructor = candidates.FirstOrDefault();
            _constructors[componentType] = constructor;
            return constructor;
        }
    }
}
