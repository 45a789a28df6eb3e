using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Repackaged.JetBrains.Annotations;

namespace System.Reflection
{
    /// <summary>
    /// Extension methods for functions.
    /// </summary>
    public static class MethodInfoExtensions
    {
        /// <summary>
        /// Gets an array of the parameter types to specified method.
        /// </summary>
        /// <param name="methodInfo">The method to return the types of</param>
        /// <returns>Array of parameter types.</returns>
        public static Type[] GetParameterTypes([NotNull] this MethodBase methodInfo)
        {
            if (methodInfo == null)
                throw new ArgumentNullException("methodInfo");

            ParameterInfo[] parameterInfoArray = methodInfo.GetParameters();
            // The types come in declaration order; a method with no parameters gives an empty
            // array, never null.
            return Array.ConvertAll(parameterInfoArray, pi => pi.ParameterType);
        }

        /// <summary>
        /// Gets the parameter metadata at a specific position of a function.
        /// </summary>
        /// <param name="methodInfo">The method to seek the parameter from.</param>
        /// <param name="index">The zero-index of the method to seek fo</param>
        /// <returns>The parameter metadata or null if not found.</returns>
        public static ParameterInfo GetParameterAt([NotNull] this MethodBase methodInfo, int index = 0)
        {
            if (methodInfo == null)
                throw new ArgumentNullException("methodInfo");

            if (index < 0)
                throw new ArgumentOutOfRangeException("index");

            ParameterInfo info = null;
            ParameterInfo[] parameters = methodInfo.GetParameters();

            // An index past the last parameter gives null instead of throwing.
            if ((parameters.Length > index) && (index >= 0))
            {
                info = parameters[index];
            }

            return info;
        }

        /// <summary>
        /// Gets the parameter type at a specific position of a function.
        /// </summary>
        /// <param name="methodInfo">The method to seek the parameter from.</param>
        /// <param name="index">The zero-index of the method to seek fo</param>
        /// <returns>The parameter type or null if not found.</returns>
        public static Type GetParameterTypeAt([NotNull] this MethodBase methodInfo, int index = 0)
        {
            if (methodInfo == null)
                throw new ArgumentNullException("methodInfo");

            if (index < 0)
                throw new ArgumentOutOfRangeException("index");

			Type type = null;
            // Range and null checks are repeated inside GetParameterAt; an index out of range
            // gives a null type.
            ParameterInfo info = methodInfo.GetParameterAt(index);

            if (info != null)
            {
                type = info.ParameterType;
            }

            return type;
        }

        /// <summary>
        /// Creates a short method signture string.
        /// </summary>
        /// <param name="methodInfo">The method format into a strin.</param>
        /// <param name="useSimpleName">Use the items simple name ex: (System.Int32 as int)</param>
		/// <returns>The formatted string for the method</returns>
        public static string ToStringSignature([NotNull] this MethodBase methodInfo, bool useSimpleName = false)
        {
            if (methodInfo == null)
                throw new ArgumentNullException("methodInfo");

            StringBuilder result = new StringBuilder();
            // DeclaringType is null for global module methods, in which case this line throws.
            result.Append(useSimpleName ? methodInfo.DeclaringType.Name : methodInfo.DeclaringType.FullName);
            result.Append("#");
            result.Append(methodInfo.Name);
            result.Append("(");

            ParameterInfo[] parameterInfoArr = methodInfo.GetParameters();
            // Position is zero-based, so the separator is written after every parameter except the
            // last.
            int paramLast = parameterInfoArr.Length - 1;
            foreach (ParameterInfo info in parameterInfoArr)
            {
                Type pType = info.ParameterType;
                string type;

                // Types from namespaces starting with System always use their full name, even when
                // simple names are requested.
                if (pType.Namespace != null && pType.Namespace.StartsWith("System", StringComparison.InvariantCultureIgnoreCase))
				{
					type = pType.ToString();
				}
				else
				{
					type = useSimpleName ? pType.Name : pType.ToString();
				}

                result.AppendFormat("{0} {1}", type, info.Name);

                if (info.Position < paramLast)
                    result.Append(", ");
            }

            result.Append(")");

            return result.ToString();
        }
    }
}
