using BelmeZa;

namespace Logger
{
    /// <summary>
    /// The log category of the debug cheats (Logger.PAL).
    /// </summary>
    public static class PAL
    {
        private static readonly LogWrapper s_Log = global::Debug.GetLogger("PAL");

        public static void Info(object aMessage)
        {
            s_Log.Info(aMessage);
        }
    }
}
