/*
 * Adds an IsTransient test to FieldInfo, true when GetCustomAttributes finds at least one
 * TransientAttribute.
 */
using System.Reflection;

namespace System.Reflection
{
    public static class FieldInfoExtensions
    {
        public static bool IsTransient(this FieldInfo fieldInfo)
        {
            return fieldInfo.GetCustomAttributes(typeof(SollaBex.attribute.TransientAttribute), true).Length > 0;
        }
    }
}
