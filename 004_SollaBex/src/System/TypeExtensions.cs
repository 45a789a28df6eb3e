/*
 * Adds Type helpers: GetClassAlias forwards to AssemblyTypeUtil.GetRegisteredClassName, and
 * IsStruct is true only for value types that are neither primitive nor enums, such as DateTime or
 * decimal.
 */
using SollaBex.attribute;
using SollaBex.utils;
using System;

namespace System
{
    public static partial class TypeExtensions
    {
        public static string GetClassAlias(this Type type)
        {
            return AssemblyTypeUtil.GetRegisteredClassName(type);
        }

        public static bool IsStruct(this Type type)
        {
            var isStruct = type.IsValueType;
            isStruct = isStruct ? !type.IsPrimitive : false;
            isStruct = isStruct ? !type.IsEnum : false;
            return isStruct;
        }
    }
}
