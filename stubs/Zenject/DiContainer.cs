// Stand-in for the Zenject dependency-injection library: the container (written from the callers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    /// <summary>
    /// Holds bindings and builds objects from them. A resolve looks at this container's bindings,
    /// then at the FallbackProvider (normally another container), and only when nothing is bound
    /// anywhere does it build a concrete class itself (a new one each time) or hand a List&lt;T&gt;
    /// of everything bound to T. Built objects get constructor, field, property and [Inject] method
    /// injection, then their [PostInject] methods are called. The container binds itself, so
    /// objects it builds can take the DiContainer.
    /// </summary>
    public class DiContainer
    {
        private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly Dictionary<BindingId, List<ProviderBase>> _providers = new Dictionary<BindingId, List<ProviderBase>>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public DiContainer()
        {
            Bind<DiContainer>().ToInstance(this);
        }

        /// <summary>Where resolves go that this container has no binding for; null for none.</summary>
        public ProviderBase FallbackProvider { get; set; }

        public BinderGeneric<TContract> Bind<TContract>()
        {
            return new BinderGeneric<TContract>(this, null, null);
        }

        public BinderGeneric<TContract> Bind<TContract>(string identifier)
        {
            return new BinderGeneric<TContract>(this, identifier, null);
        }

        /// <summary>Removes this container's bindings of TContract, then binds it anew.</summary>
        public BinderGeneric<TContract> Rebind<TContract>()
        {
            _providers.Remove(new BindingId(typeof(TContract), null));
            return Bind<TContract>();
        }

        /// <summary>Bindings made through the returned scope last until it is disposed.</summary>
        public BindScope CreateScope()
        {
            return new BindScope(this);
        }

        /// <summary>Builds the installer (injecting it) and runs its InstallBindings against this container.</summary>
        public void Install<T>() where T : Installer
        {
            var installer = (T)InstantiateInternal(typeof(T));
            installer.InstallBindings();
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            return Resolve(new InjectContext(this, type));
        }

        public object Resolve(InjectContext context)
        {
            object instance;
            if (TryResolve(context, out instance))
            {
                return instance;
            }
            if (context.Optional)
            {
                return null;
            }
            throw new ZenjectResolveException("Unable to resolve type '" + Describe(context) + "'"
                + (context.ObjectType == null ? "" : " while building object with type '" + context.ObjectType + "'") + ".");
        }

        /// <summary>Everything bound to T here and in the fallback containers.</summary>
        public List<T> ResolveAll<T>()
        {
            var instances = new List<object>();
            GetAllBound(new InjectContext(this, typeof(T)), instances, true);
            return instances.Cast<T>().ToList();
        }

        /// <summary>Fills the object's [Inject]/[InjectOptional] fields and properties, calls its [Inject] and then its [PostInject] methods.</summary>
        public void Inject(object injectable)
        {
            var objectType = injectable.GetType();
            var types = InjectableTypes(objectType);

            foreach (var type in types)
            {
                foreach (var field in type.GetFields(MemberFlags))
                {
                    bool optional;
                    string identifier;
                    if (IsInjected(field, out optional, out identifier))
                    {
                        object value;
                        if (TryResolveMember(field.FieldType, identifier, optional, objectType, field.Name, out value))
                        {
                            field.SetValue(injectable, value);
                        }
                    }
                }

                foreach (var property in type.GetProperties(MemberFlags))
                {
                    bool optional;
                    string identifier;
                    if (property.GetIndexParameters().Length == 0 && property.SetMethod != null
                        && IsInjected(property, out optional, out identifier))
                    {
                        object value;
                        if (TryResolveMember(property.PropertyType, identifier, optional, objectType, property.Name, out value))
                        {
                            property.SetValue(injectable, value);
                        }
                    }
                }
            }

            foreach (var method in InjectMethods<InjectAttribute>(types))
            {
                method.Invoke(injectable, ResolveParameters(method.GetParameters(), objectType));
            }

            foreach (var method in InjectMethods<PostInjectAttribute>(types))
            {
                method.Invoke(injectable, ResolveParameters(method.GetParameters(), objectType));
            }
        }

        internal void RegisterProvider(Type contractType, string identifier, ProviderBase provider)
        {
            var id = new BindingId(contractType, identifier);
            List<ProviderBase> list;
            if (!_providers.TryGetValue(id, out list))
            {
                list = new List<ProviderBase>();
                _providers.Add(id, list);
            }
            list.Add(provider);
        }

        internal void RemoveProvider(BindingId id, ProviderBase provider)
        {
            List<ProviderBase> list;
            if (_providers.TryGetValue(id, out list))
            {
                list.Remove(provider);
                if (list.Count == 0)
                {
                    _providers.Remove(id);
                }
            }
        }

        internal object GetSingleton(Type concreteType)
        {
            object instance;
            if (!_singletons.TryGetValue(concreteType, out instance))
            {
                instance = InstantiateInternal(concreteType);
                _singletons[concreteType] = instance;
            }
            return instance;
        }

        /// <summary>Resolves through bindings only: this container's first, then the fallback's.</summary>
        internal bool TryResolveBound(InjectContext context, out object instance)
        {
            var matches = LocalMatches(context);
            if (matches.Count > 1)
            {
                throw new ZenjectResolveException("Found multiple matches when only one was expected for type '" + Describe(context) + "'"
                    + (context.ObjectType == null ? "" : " while building object with type '" + context.ObjectType + "'") + ".");
            }
            if (matches.Count == 1)
            {
                instance = matches[0].GetInstance(context);
                return true;
            }
            if (FallbackProvider != null)
            {
                return FallbackProvider.TryGetInstance(context, out instance);
            }
            instance = null;
            return false;
        }

        internal void GetAllBound(InjectContext context, List<object> instances, bool includeFallback)
        {
            foreach (var provider in LocalMatches(context))
            {
                instances.Add(provider.GetInstance(context));
            }
            if (includeFallback && FallbackProvider != null)
            {
                FallbackProvider.GetAllInstances(context, instances);
            }
        }

        /// <summary>Builds a new object of the concrete type with this container's bindings.</summary>
        internal object InstantiateInternal(Type concreteType)
        {
            var constructor = PickConstructor(concreteType);
            object instance;
            if (constructor == null)
            {
                instance = Activator.CreateInstance(concreteType);
            }
            else
            {
                var arguments = ResolveParameters(constructor.GetParameters(), concreteType);
                try
                {
                    instance = constructor.Invoke(arguments);
                }
                catch (TargetInvocationException e)
                {
                    throw new ZenjectResolveException("Error occurred while instantiating object with type '" + concreteType + "'", e.InnerException);
                }
            }
            Inject(instance);
            return instance;
        }

        private bool TryResolve(InjectContext context, out object instance)
        {
            if (TryResolveBound(context, out instance))
            {
                return true;
            }

            var type = context.MemberType;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.GetGenericArguments()[0];
                var all = new List<object>();
                GetAllBound(context.ForMemberType(elementType), all, true);
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in all)
                {
                    list.Add(item);
                }
                instance = list;
                return true;
            }

            if (context.Identifier == null && IsAutoCreatable(type))
            {
                instance = InstantiateInternal(type);
                return true;
            }

            instance = null;
            return false;
        }

        private List<ProviderBase> LocalMatches(InjectContext context)
        {
            List<ProviderBase> list;
            if (!_providers.TryGetValue(new BindingId(context.MemberType, context.Identifier), out list))
            {
                return new List<ProviderBase>();
            }
            return list.Where(p => p.Matches(context)).ToList();
        }

        private static bool IsAutoCreatable(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters
                && type != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(type)
                && !typeof(UnityEngine.Object).IsAssignableFrom(type);
        }

        private bool TryResolveMember(Type memberType, string identifier, bool optional, Type objectType, string memberName, out object value)
        {
            var context = new InjectContext(this, memberType, identifier, optional, objectType);
            if (TryResolve(context, out value))
            {
                return true;
            }
            if (optional)
            {
                return false;
            }
            throw new ZenjectResolveException("Unable to resolve type '" + Describe(context) + "' while injecting member '"
                + memberName + "' of object with type '" + objectType + "'.");
        }

        private object[] ResolveParameters(ParameterInfo[] parameters, Type objectType)
        {
            var arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var parameter = parameters[i];
                bool optional;
                string identifier;
                IsInjected(parameter, out optional, out identifier);

                object value;
                if (TryResolveMember(parameter.ParameterType, identifier, optional, objectType, parameter.Name, out value))
                {
                    arguments[i] = value;
                }
                else if (parameter.HasDefaultValue)
                {
                    arguments[i] = parameter.DefaultValue;
                }
                else if (parameter.ParameterType.IsValueType)
                {
                    arguments[i] = Activator.CreateInstance(parameter.ParameterType);
                }
            }
            return arguments;
        }

        /// <summary>The [Inject] constructor if there is one, otherwise the public (failing that, any) constructor with the most parameters.</summary>
        private static ConstructorInfo PickConstructor(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var marked = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), false));
            if (marked != null)
            {
                return marked;
            }
            var candidates = constructors.Where(c => c.IsPublic).ToArray();
            if (candidates.Length == 0)
            {
                candidates = constructors;
            }
            return candidates.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
        }

        /// <summary>The object's type and its bases, base first, leaving out object and the engine's own classes.</summary>
        private static List<Type> InjectableTypes(Type type)
        {
            var types = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
            {
                types.Insert(0, t);
            }
            return types;
        }

        private static bool IsEngineType(Type type)
        {
            return type.Namespace != null && (type.Namespace == "UnityEngine" || type.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        /// <summary>Methods carrying the attribute, base class first; an overridden method is called once.</summary>
        private static List<MethodInfo> InjectMethods<TAttribute>(List<Type> types) where TAttribute : Attribute
        {
            var methods = new List<MethodInfo>();
            var seen = new HashSet<MethodInfo>();
            foreach (var type in types)
            {
                foreach (var method in type.GetMethods(MemberFlags))
                {
                    if (method.IsDefined(typeof(TAttribute), false) && seen.Add(method.GetBaseDefinition()))
                    {
                        methods.Add(method);
                    }
                }
            }
            return methods;
        }

        private static bool IsInjected(ICustomAttributeProvider member, out bool optional, out string identifier)
        {
            var inject = (InjectAttribute)member.GetCustomAttributes(typeof(InjectAttribute), false).FirstOrDefault();
            var injectOptional = (InjectOptionalAttribute)member.GetCustomAttributes(typeof(InjectOptionalAttribute), false).FirstOrDefault();
            optional = injectOptional != null;
            identifier = inject != null ? inject.Id : injectOptional != null ? injectOptional.Id : null;
            return inject != null || injectOptional != null;
        }

        private static string Describe(InjectContext context)
        {
            return new BindingId(context.MemberType, context.Identifier).ToString();
        }
    }
}
