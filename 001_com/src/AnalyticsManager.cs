using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

/// <summary>
/// Starts analytics once the server config is known, then adds the analytics object and default
/// reports.
/// </summary>
public class AnalyticsManager : MonoSingleton<AnalyticsManager>
{    
    public RData m_GameAnalytics;

    protected override void Init()
    {
        StartCoroutine(InitGameAnalytics());
    }

    IEnumerator InitGameAnalytics()
    {
        // Load game analytics config base on the current server
        ServerConnections serverConnections = ServerConnectionsAcess.Instance;
        // Server connections must finish initialising before the current server's analytics info
        // is read.
        yield return StartCoroutine( serverConnections.Init() );
        AnalyticsUtils.SetGAServerInfo( serverConnections.GetCurrentServer().m_GaInfo );
              
        // Initialize GA. It can be initialize here safely because the 'GA' object won't create reports automatically.
        // Reports are only created if they are called.
        AnalyticsUtils.GAConnect();

        // Load GA2 object
        yield return m_GameAnalytics.Load();
        GameObject ga = (GameObject)Instantiate(m_GameAnalytics.target);
        ga.transform.SetParent(transform);
        // Disposed after instantiating, since the created object no longer needs the loaded data.
        m_GameAnalytics.Dispose();

        DefaultReporting();

        //register DSP for reporting error code
        if (MonoSingleton<DSPManagerIxlevia>.IsInstantiated)
        {
            MonoSingleton<DSPManagerIxlevia>.Instance.OnDSPManagerEvent += OnDSPManagerEvent;
        }
    }

    void OnDSPManagerEvent(DSPManagerEventType aEventType)
    {
        AnalyticsUtils.ReportDSPErrorCode(aEventType.ToString());
    }

    void DefaultReporting()
    {
        AnalyticsUtils.ReportSystemPlatform();
        AnalyticsUtils.ReportSystemLanguage();
    }
}
