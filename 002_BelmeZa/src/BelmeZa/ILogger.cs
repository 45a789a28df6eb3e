/*
 * Declares five logging severities, each with a message-only overload and one taking a context
 * Object, which resolves to UnityEngine.Object through the using directive.
 */
using UnityEngine;

namespace BelmeZa
{
    public interface ILogger
    {
        void Error(string aMessage);
        void Error(string aMessage, Object Object);
        void Log(string aMessage);
        void Log(string aMessage, Object aObject);
        void Info(string aMessage);
        void Info(string aMessage, Object aObject);
        void Warn(string aMessage);
        void Warn(string aMessage, Object aObject);
        void Fatal(string aMessage);
        void Fatal(string aMessage, Object aObject);
    }
}
