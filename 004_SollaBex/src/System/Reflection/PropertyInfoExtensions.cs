/*
 * Adds two PropertyInfo tests used when choosing members to serialize: whether a
 * TransientAttribute is present, and whether the public getter takes index parameters.
 */
using System.Reflection;


namespace System.Reflection
{
    public static class PropertyInfoExtensions
    {
        public static bool IsTransient(this PropertyInfo propertyInfo)
        {
            return propertyInfo.GetCustomAttributes(typeof(SollaBex.attribute.TransientAttribute), true).Length > 0;
        }

        public static bool IsMultidimensional(this PropertyInfo propertyInfo)
        {
            // An indexer's getter has one parameter per index, so any parameter at all marks the
            // property as indexed.
            MethodInfo getter = propertyInfo.GetGetMethod();
            ParameterInfo[] indexParameters = getter.GetParameters();
            return (indexParameters.Length > 0);
        }
    }
}
