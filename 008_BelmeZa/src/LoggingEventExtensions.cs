/*
 * Returns true only when the event has at least one property and every property value implements
 * IFixingRequired; null or empty properties give false.
 */
using System.Collections.Generic;
using log4net.Core;

namespace BelmeZa
{
    public static class LoggingEventExtensions
    {
        public static bool CanFixProperties(this LoggingEvent aLogEvt)
        {
            var ret = false;
            if (aLogEvt.Properties != null && aLogEvt.Properties.Count > 0)
            {
                ret = true;
                foreach (var property in (IEnumerable<KeyValuePair<string, object>>)aLogEvt.Properties)
                {
                    ret = ret && property.Value is IFixingRequired;
                }
            }
            return ret;
        }
    }
}
