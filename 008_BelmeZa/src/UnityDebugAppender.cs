using log4net.Appender;
using log4net.Core;

namespace BelmeZa
{
    /// <summary>
    /// log4net appender that writes each event, rendered through its layout, to Unity's console:
    /// errors and worse as errors, warnings as warnings, the rest as plain logs.
    /// </summary>
    public class UnityDebugAppender : AppenderSkeleton
    {
        protected override bool RequiresLayout
        {
            get { return true; }
        }

        protected override void Append(LoggingEvent aLoggingEvent)
        {
            string lMessage = RenderLoggingEvent(aLoggingEvent);

            if (aLoggingEvent.Level >= Level.Error)
                UnityEngine.Debug.LogError(lMessage);
            else if (aLoggingEvent.Level >= Level.Warn)
                UnityEngine.Debug.LogWarning(lMessage);
            else
                UnityEngine.Debug.Log(lMessage);
        }
    }
}
