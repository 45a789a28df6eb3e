using log4net;

namespace BelmeZa
{
    /// <summary>
    /// The logger the framework's own classes get from Debug.GetInternalLogger: a LogWrapper under
    /// the name they keep it by.
    /// </summary>
    public class InternalLogWrapper : LogWrapper
    {
        public InternalLogWrapper(ILog aLog) : base(aLog)
        {
        }
    }
}
