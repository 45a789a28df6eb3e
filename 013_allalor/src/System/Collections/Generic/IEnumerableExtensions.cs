using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace System.Collections.Generic
{
    /// <summary>
    /// Extension methods for IEnumerable classes.
    /// </summary>
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Get a custom string representation of IEnumerable's contents rather than the default of the IEnumerables ToString
        /// implementation which doesn't typically iterate the container and returns the type name of the container instead.
        /// </summary>
        /// <param name="IEnumerable">IEnumerable instance to process.</param>
        public static string ToStringElement(this IEnumerable enumerable)
        {
            if (enumerable == null)
                throw new ArgumentNullException("enumerable");

            return enumerable.ToStringElement(false);
        }

        /// <summary>
        /// Get a custom string representation of IEnumerable's contents rather than the default of the IEnumerables ToString
        /// implementation which doesn't typically iterate the container and returns the type name of the container instead.
        /// </summary>
        /// <param name="IEnumerable">IEnumerable instance to process.</param>
        public static string ToStringElement(this IEnumerable enumerable, bool indent)
        {
            if (enumerable == null)
                throw new ArgumentNullException("enumerable");

            // A fresh enumerator is taken, so the enumerable itself is not consumed. Passing an
            // enumerator directly consumes it from its current position.
            return enumerable.GetEnumerator().ToStringElement(indent);
        }

        /// <summary>
        /// Get a custom string representation of IEnumerator's contents rather than the default of the IEnumerators ToString
        /// implementation which doesn't typically iterate the container and returns the type name of the container instead.
        /// </summary>
        /// <param name="IEnumerator">IEnumerator instance to process.</param>
        public static string ToStringElement(this IEnumerator enumerator)
        {
            if (enumerator == null)
                throw new ArgumentNullException("enumerator");

            return enumerator.ToStringElement(false);
        }

        /// <summary>
        /// Get a custom string representation of IEnumerator's contents rather than the default of the IEnumerators ToString
        /// implementation which doesn't typically iterate the container and returns the type name of the container instead.
        /// </summary>
        /// <param name="IEnumerator">IEnumerator instance to process.</param>
        public static string ToStringElement(this IEnumerator enumerator, bool indent)
        {
            if (enumerator == null)
                throw new ArgumentNullException("enumerator");

            StringBuilder sb = new StringBuilder();

            if (indent)
            {
                enumerator.ToStringElement(sb, 0);
            }
            else
            {
                enumerator.ToStringElement(sb);
            }

            return sb.ToString();
        }

        private static void ToStringElement(this IEnumerator enumerator, StringBuilder sb)
        {
            // The output is flat, with nested collections inlined. A list of 1, "a" and null
            // prints as {1, "a", null}.
            sb.Append("{");

            // The next element is read ahead so that a separator is written only between elements,
            // never after the last one.
            bool hasNext = enumerator.MoveNext();
            while (hasNext)
            {
                object current = enumerator.Current;

                if (current == null)
                {
                    sb.Append("null");
                }
                else if (current is string)
                {
                    // A string is IEnumerable, so it must be tested before the IEnumerable case;
                    // otherwise it would print as a set of characters.
                    sb.AppendFormat("\"{0}\"", current);
                }
                else if (current is IEnumerable)
                {
                    ToStringElement(((IEnumerable)current).GetEnumerator(), sb);
                }
                else if (current is IEnumerator)
                {
                    ToStringElement((IEnumerator)current, sb);
                }
                else
                {
                    sb.Append(current);
                }

                hasNext = enumerator.MoveNext();
                if (hasNext)
                {
                    sb.Append(", ");
                }
            }

            sb.Append("}");
        }

        private static void ToStringElement(this IEnumerator enumerator, StringBuilder sb, int indent)
        {
            // Four spaces per depth level; depth 2 gives 8 spaces.
            Func<int, string> createdIndent = i => new string(' ', (i * 4));

            sb.AppendFormat("{0}{1}", createdIndent(indent), "{");
            sb.AppendLine();
            indent++;

            // Every element, including the last, ends its own line, so this mode writes no commas.
            while(enumerator.MoveNext())
            {
                object current = enumerator.Current;

                if (current == null)
                {
                    // Unlike the other branches, null is written without indentation.
                    sb.Append("null");
                }
                else if (current is string)
                {
                    // Strings are tested before IEnumerable for the same reason as in the flat
                    // version.
                    sb.AppendFormat("{0}\"{1}\"", createdIndent(indent), current);
                }
                else if (typeof(IEnumerable).IsAssignableFrom(current.GetType()))
                {
                    ToStringElement(((IEnumerable)current).GetEnumerator(), sb, indent);
                }
                else if (typeof(IEnumerator).IsAssignableFrom(current.GetType()))
                {
                    ToStringElement((IEnumerator)current, sb, indent);
                }
                else
                {
                    sb.AppendFormat("{0}{1}", createdIndent(indent), current);
                }

                sb.AppendLine();
            }

            // The closing brace goes back to the opening brace's depth and gets no newline of its
            // own; the caller's loop adds one.
            indent--;
            sb.AppendFormat("{0}{1}", createdIndent(indent), "}");
        }
    }
}
