using log4net.Core;

using Object = UnityEngine.Object;

namespace BelmeZa
{
    /// <summary>
    /// A log message together with the Unity object it concerns. It renders as the message, and
    /// fixes to that text when log4net keeps the event past the call.
    /// </summary>
    public class LogMessageWithContext : IFixingRequired
    {
        public LogMessageWithContext(object aMessage, Object aContext)
        {
            Message = aMessage;
            Context = aContext;
        }

        public object Message { get; private set; }

        public Object Context { get; private set; }

        public object GetFixedObject()
        {
            return ToString();
        }

        public override string ToString()
        {
            return Message == null ? string.Empty : Message.ToString();
        }
    }
}
