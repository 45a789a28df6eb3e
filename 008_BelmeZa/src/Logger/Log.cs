using BelmeZa;

using Object = UnityEngine.Object;

namespace Logger
{
    /// <summary>
    /// The game's general log category: Logger.Log.Warn(...), or Log.Warn(...) under
    /// "using Logger;". Each category is a log4net logger of its own name.
    /// </summary>
    public static class Log
    {
        private static readonly LogWrapper s_Log = global::Debug.GetLogger("Log");

        public static void Debug(object aMessage)
        {
            s_Log.Debug(aMessage);
        }

        public static void Info(object aMessage, Object aContext)
        {
            s_Log.Info(aMessage, aContext);
        }

        public static void Warn(object aMessage)
        {
            s_Log.Warn(aMessage);
        }

        public static void Error(object aMessage)
        {
            s_Log.Error(aMessage);
        }
    }
}
