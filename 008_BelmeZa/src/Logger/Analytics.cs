using BelmeZa;

namespace Logger
{
    /// <summary>
    /// The log category of the analytics reports (Logger.Analytics).
    /// </summary>
    public static class Analytics
    {
        private static readonly LogWrapper s_Log = global::Debug.GetLogger("Analytics");

        public static void Info(object aMessage)
        {
            s_Log.Info(aMessage);
        }
    }
}
