using log4net.Appender;
using log4net.Core;

namespace BelmeZa
{
    /// <summary>
    /// log4net appender that hands each rendered event to the in-game console, ConsolePlusScreen.
    /// </summary>
    public class ConsolePlusAppender : AppenderSkeleton
    {
        /// <summary>
        /// When set, the caller's location is taken with the event, so the line can name it.
        /// </summary>
        public bool FixLocationInfo { get; set; }

        protected override bool RequiresLayout
        {
            get { return true; }
        }

        protected override void Append(LoggingEvent aLoggingEvent)
        {
            if (FixLocationInfo)
                aLoggingEvent.Fix = FixFlags.LocationInfo;

            ConsolePlusScreen.AddLine(RenderLoggingEvent(aLoggingEvent));
        }
    }
}
