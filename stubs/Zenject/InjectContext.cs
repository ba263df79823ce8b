// Stand-in for the Zenject dependency-injection library: what is being resolved, and for whom.
using System;

namespace Zenject
{
    /// <summary>
    /// Describes one resolve: the contract type asked for, the identifier, whether it may be
    /// missing, and the type of the object being injected into (null for a direct Resolve call).
    /// Binding conditions (When, WhenInjectedInto) and ToMethod factories receive it.
    /// </summary>
    public class InjectContext
    {
        public InjectContext(DiContainer container, Type memberType, string identifier, bool optional, Type objectType)
        {
            Container = container;
            MemberType = memberType;
            Identifier = identifier;
            Optional = optional;
            ObjectType = objectType;
        }

        public InjectContext(DiContainer container, Type memberType)
            : this(container, memberType, null, false, null)
        {
        }

        /// <summary>The container the resolve was asked of.</summary>
        public DiContainer Container { get; private set; }

        /// <summary>The contract type asked for.</summary>
        public Type MemberType { get; private set; }

        public string Identifier { get; private set; }

        public bool Optional { get; private set; }

        /// <summary>The type of the object receiving the value; null when resolved directly.</summary>
        public Type ObjectType { get; private set; }

        internal InjectContext ForContainer(DiContainer container)
        {
            return new InjectContext(container, MemberType, Identifier, Optional, ObjectType);
        }

        internal InjectContext ForMemberType(Type memberType)
        {
            return new InjectContext(Container, memberType, Identifier, Optional, ObjectType);
        }
    }
}
