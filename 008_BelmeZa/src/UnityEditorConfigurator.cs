using System.IO;
using log4net.Config;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Config asset (Resources "Configs/UnityEditorConfigurator") holding a log4net XML
    /// configuration that Init applies to the repository of the game's assembly.
    /// </summary>
    public class UnityEditorConfigurator : ScriptableObject
    {
        public TextAsset m_Log4NetConfig;

        public void Init()
        {
            using (var lStream = new MemoryStream(m_Log4NetConfig.bytes))
            {
                XmlConfigurator.Configure(log4net.LogManager.GetRepository(typeof(UnityEditorConfigurator).Assembly), lStream);
            }
        }

        /// <summary>
        /// Unity 4.5.5 and later hand their own console messages on without this call (see the
        /// obsolete note on Debug.StartListeningToUnityNativeMessages), so there is nothing to start.
        /// </summary>
        public static void StartListeningToUnityNativeMessages()
        {
        }
    }
}
