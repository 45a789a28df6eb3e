/*
 * Marks a field or property so getFieldsAndProperties leaves it out when an object is serialized.
 */
using System;

namespace SollaBex.attribute
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class TransientAttribute : Attribute
    {
    }
}
