using System;
using System.Linq;
using System.Reflection;

namespace System.Reflection
{
    /// <summary>
    /// Extension methods for MemberInfo class and derived ones.
    /// </summary>
    public static class MemberInfoExtensions
    {
        /// <summary>
        /// Gets a custom attribute for a given type.
        /// </summary>
        /// <typeparam name="T">Type of the custom attribute.</typeparam>
        /// <returns>An instance of T or null if failed.</returns>
        public static T GetCustomAttribute<T>(this MemberInfo memberInfo, bool inherit) where T : System.Attribute
        {
            // The cast cannot fail, because the lookup filters on typeof(T), and a null result
            // stays null.
            return (T)GetCustomAttribute(memberInfo, typeof(T), inherit);
        }

        /// <summary>
        /// Gets a custom attribute for a given type.
        /// </summary>
        /// <typeparam name="T">Type of the custom attribute.</typeparam>
        /// <returns>An instance of the attribute or null if failed.</returns>
        public static object GetCustomAttribute(this MemberInfo memberInfo, Type attributeType, bool inherit)
        {
            if (memberInfo == null)
                throw new ArgumentNullException("memberInfo");

            if (attributeType == null)
                throw new ArgumentNullException("attributeType");

            // Checked here with a clear message before reflection is asked for a type that is not
            // an attribute.
            if (!typeof(System.Attribute).IsAssignableFrom(attributeType))
                throw new ArgumentException("The 'attributeType' parameter must derived from 'System.Attribute'.");

            object[] attributes = memberInfo.GetCustomAttributes(attributeType, inherit);
            // The first match is returned when the attribute allows several instances; the order
            // follows what reflection gives back.
            return attributes == null ? null : attributes.FirstOrDefault();
        }

        /// <summary>
        /// Gets custom attributes for a given type.
        /// </summary>
        /// <typeparam name="T">Type of the custom attributes.</typeparam>
        /// <returns>Instances of T or null if failed.</returns>
        public static T[] GetCustomAttributes<T>(this MemberInfo memberInfo, bool inherit) where T : System.Attribute
        {
            if (memberInfo == null)
                throw new ArgumentNullException("memberInfo");

            Type type = typeof(T);
            object[] attributes = memberInfo.GetCustomAttributes(type, inherit);

            // Here attributes are not null-checked, unlike in the single-attribute lookup.
            return attributes.Cast<T>().ToArray();
        }

        /// <summary>
        /// Determines if a given custom attribute was applied to this <see cref="MemberInfo"/> instance.
        /// </summary>
        /// <typeparam name="T">Type of the custom attribute to look for.</typeparam>
        /// <returns>Whether the custom attribute was applied to this member.</returns>
        [Obsolete("Please use the Attribute.IsDefined() static method.")]
        public static bool HasCustomAttribute<T>(this MemberInfo memberInfo, bool inherit) where T : System.Attribute
        {
            // The inherit argument is ignored; Attribute.IsDefined always searches inherited
            // attributes.
            return Attribute.IsDefined(memberInfo, typeof(T));
        }

        /// <summary>
        /// Determines if a given custom attribute was applied to this <see cref="MemberInfo"/> instance.
        /// </summary>
        /// <typeparam name="T">Type of the custom attribute to look for.</typeparam>
        /// <returns>Whether the custom attribute was applied to this member.</returns>
        [Obsolete("Please use MemberInfo.IsDefined<T>(out T attribute, bool inherit) method.")]
        public static bool HasCustomAttribute<T>(this MemberInfo memberInfo, out T attribute, bool inherit) where T : System.Attribute
        {
            attribute = GetCustomAttribute<T>(memberInfo, inherit);
            return attribute != null;
        }

        /// <summary>
        /// Determines if a given custom attribute was applied to this <see cref="MemberInfo"/> instance.
        /// </summary>
        /// <typeparam name="T">Type of the custom attribute to look for.</typeparam>
        /// <returns>Whether the custom attribute was applied to this member.</returns>
        [Obsolete("Please use the Attribute.IsDefined() static method.")]
        public static bool HasCustomAttribute(this MemberInfo memberInfo, Type attributeType, bool inherit)
        {
            // The inherit argument is ignored here as well.
            return Attribute.IsDefined(memberInfo, attributeType);
        }

        /// <summary>
        /// Determines if a given custom attribute was applied to this <see cref="MemberInfo"/> instance.
        /// </summary>
        /// <typeparam name="T">Type of the custom attribute to look for.</typeparam>
        /// <returns>Whether the custom attribute was applied to this member and returns said custom attribute.</returns>
        public static bool IsDefined<T>(this MemberInfo memberInfo, out T attribute, bool inherit) where T : System.Attribute
        {
            // A null member throws ArgumentNullException from the underlying lookup.
            attribute = GetCustomAttribute<T>(memberInfo, inherit);
            return attribute != null;
        }
    }
}
