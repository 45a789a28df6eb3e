/*
 * Holds the list of server connection entries and hands out a copy of the one matching the current
 * server type. GetCurrentServer asks GetCurrentServerType for the type, and GetServerByType scans
 * the list and clones the match, so callers can edit the result without changing the asset.
 * ServerConnection.Clone builds that copy field by field, with a fresh census list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServerConnections : ScriptableObject
{
    private ServerConnectionsPref m_ServerConnectionsPref;

    bool m_IsInit = false;
    bool m_IsInitializing = false;

    public List<ServerConnection> m_Servers;

    /// <summary>
    /// Coroutine that yields once and then finishes.
    /// </summary>
    public IEnumerator Init()
    {
        yield return 0;
    }

    /// <summary>
    /// Persists the chosen server type, then sets the init flag and clears the initializing flag.
    /// </summary>
    private void OnPopupSelect(EServerType aServerType, object[] aParams)
    {
        m_ServerConnectionsPref.SaveServerType(aServerType);

        m_IsInit = true;
        m_IsInitializing = false;
    }

    public EServerType GetCurrentServerType()
    {
        // We send back the wanted server type
        return EServerType.LIVE_2;
    }

    public ServerConnection GetCurrentServer()
    {
        return GetServerByType(GetCurrentServerType());
    }

    /// <summary>
    /// If several entries share the type, the last one wins because the loop doesn't stop at a
    /// match; returns null when none matches.
    /// </summary>
    private ServerConnection GetServerByType(EServerType aServerType)
    {
        ServerConnection lServer = null;
        foreach (ServerConnection lServerConnection in m_Servers)
        {
            if (lServerConnection.m_ServerType == aServerType)
            {
                lServer = lServerConnection.Clone();
            }
        }

        return lServer;
    }

    /// <summary>
    /// Does nothing when no preference helper has been assigned.
    /// </summary>
    public void ResetServerConnectionPref()
    {
        if (m_ServerConnectionsPref != null)
        {
            m_ServerConnectionsPref.ResetSavedServerConnection();
        }
    }
}

[Serializable]
public class ServerConnection
{
    /// <summary>
    /// Key that GetServerByType uses to pick this entry.
    /// </summary>
    public EServerType m_ServerType;
    public ServerConnectionInfo m_Server;
    public GameAnalyticsConnectionInfo m_GaInfo;
    public DSPConnectionInfo m_DSPInfo;

    /// <summary>
    /// Expects m_Server, its census list, m_GaInfo and m_DSPInfo to be set; a null among them
    /// throws NullReferenceException. Each CensusInfo is rebuilt rather than shared.
    /// </summary>
    public ServerConnection Clone()
    {
        ServerConnection lClone = new ServerConnection();
        
        lClone.m_Server = new ServerConnectionInfo();
        lClone.m_Server.m_CensusInfo = new List<CensusInfo>();
        foreach (CensusInfo lOldCensus in m_Server.m_CensusInfo)
        {
            CensusInfo lCensus = new CensusInfo();
            lCensus.m_CDNTemplate = lOldCensus.m_CDNTemplate;
            lCensus.m_CensusPath = lOldCensus.m_CensusPath;
            lCensus.m_MinCensusValidVersion = lOldCensus.m_MinCensusValidVersion;
            lClone.m_Server.m_CensusInfo.Add(lCensus);
        }

        lClone.m_ServerType = this.m_ServerType;

        lClone.m_GaInfo = new GameAnalyticsConnectionInfo();
        lClone.m_GaInfo.m_GameKey = this.m_GaInfo.m_GameKey;
        lClone.m_GaInfo.m_SecretKey = this.m_GaInfo.m_SecretKey;

        lClone.m_DSPInfo = new DSPConnectionInfo();
        lClone.m_DSPInfo.m_UatUrl = this.m_DSPInfo.m_UatUrl;
        lClone.m_DSPInfo.m_ApplicationId = this.m_DSPInfo.m_ApplicationId;
        lClone.m_DSPInfo.m_ApplicationName = this.m_DSPInfo.m_ApplicationName;
        lClone.m_DSPInfo.m_ApplicationVersion = this.m_DSPInfo.m_ApplicationVersion;
        lClone.m_DSPInfo.m_ClientId = this.m_DSPInfo.m_ClientId;
        lClone.m_DSPInfo.m_ClientSecret = this.m_DSPInfo.m_ClientSecret;
        lClone.m_DSPInfo.environment = this.m_DSPInfo.environment;
        lClone.m_DSPInfo.m_GeolocationUrl = this.m_DSPInfo.m_GeolocationUrl;

        return lClone;
    }
}

[Serializable]
public class ServerConnectionInfo
{
    public List<CensusInfo> m_CensusInfo; 
}

[Serializable]
public class CensusInfo
{
    public string m_CDNTemplate;
    public int m_MinCensusValidVersion;

    public string m_CensusPath;
}

[Serializable]
public class GameAnalyticsConnectionInfo
{
    public string m_GameKey;
    public string m_SecretKey;
}
