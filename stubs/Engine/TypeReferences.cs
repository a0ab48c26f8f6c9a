// Stand-in for the TypeReferences package: a serializable reference to a class, and the attribute
// that limits it to subclasses of a base type. Written from the game's callers.
using System;

namespace TypeReferences
{
    public class ClassTypeReference
    {
        public ClassTypeReference()
        {
        }

        public ClassTypeReference(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }

        public static implicit operator Type(ClassTypeReference typeReference)
        {
            return typeReference.Type;
        }

        public static implicit operator ClassTypeReference(Type type)
        {
            return new ClassTypeReference(type);
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ClassExtendsAttribute : Attribute
    {
        public ClassExtendsAttribute(Type baseType)
        {
            BaseType = baseType;
        }

        public Type BaseType { get; private set; }
    }
}
