// Stand-in for the Zenject dependency-injection library: the key of a binding (contract type + identifier).
using System;

namespace Zenject
{
    internal struct BindingId : IEquatable<BindingId>
    {
        public readonly Type Type;
        public readonly string Identifier;

        public BindingId(Type type, string identifier)
        {
            Type = type;
            Identifier = identifier;
        }

        public bool Equals(BindingId other)
        {
            return Type == other.Type && Identifier == other.Identifier;
        }

        public override bool Equals(object obj)
        {
            return obj is BindingId && Equals((BindingId)obj);
        }

        public override int GetHashCode()
        {
            return (Type == null ? 0 : Type.GetHashCode()) * 397 ^ (Identifier == null ? 0 : Identifier.GetHashCode());
        }

        public override string ToString()
        {
            return Identifier == null ? Type.FullName : Type.FullName + " (\"" + Identifier + "\")";
        }
    }
}
