using log4net;

namespace BelmeZa
{
    /// <summary>
    /// The InternalLogWrapper that Debug.GetInternalLogger builds over a log4net logger.
    /// </summary>
    public class DefaultLogWrapper : InternalLogWrapper
    {
        public DefaultLogWrapper(ILog aLog) : base(aLog)
        {
        }
    }
}
