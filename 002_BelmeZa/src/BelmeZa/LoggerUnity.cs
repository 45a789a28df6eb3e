/*
 * Sends each ILogger call to Unity's console; message-only overloads pass a null context to the
 * two-argument form, which picks the Debug method by severity.
 */
using UnityEngine;
namespace BelmeZa
{
    public class LoggerUnity : ILogger
    {
        public void Log(string aMessage)
        {
            Log(aMessage, null);
        }
        public void Log(string aMessage, Object aObject)
        {
            Debug.Log(aMessage, aObject);
        }
        public void Info(string aMessage)
        {
            Info(aMessage, null);
        }
        public void Info(string aMessage, Object aObject)
        {
            // Same call as Log, so the console shows Info and Log entries alike.
            Debug.Log(aMessage, aObject);
        }
        public void Warn(string aMessage)
        {
            Warn(aMessage, null);
        }
        public void Warn(string aMessage, Object aObject)
        {
            Debug.LogWarning(aMessage, aObject);
        }
        public void Error(string aMessage)
        {
            Error(aMessage, null);
        }
        public void Error(string aMessage, Object aObject)
        {
            Debug.LogError(aMessage, aObject);
        }
        public void Fatal(string aMessage)
        {
            Fatal(aMessage, null);
        }
        public void Fatal(string aMessage, Object aObject)
        {
            // Fatal is logged as an ordinary error, and execution continues afterwards.
            Debug.LogError(aMessage, aObject);
        }
    }
}
