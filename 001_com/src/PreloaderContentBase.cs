/*
 * Provides the shared state, events and progress contract for one preload step. A driver is
 * expected to call Init with a server connection, subscribe to the events, call
 * StartPreloadContent, and then poll the flags and LoadingProgression. Subclasses report their
 * outcome through PreloadingCompleted or PreloadingError, which set the flags before raising the
 * events.
 */
using UnityEngine;
using System;

public class PreloaderContentBase : MonoBehaviour
{
    protected bool m_IsPreloaderStarted = false;
    protected bool m_IsPreloaderCompleted = false;
    protected bool m_IsPreloaderError = false;

    /// <summary>
    /// Each event starts with an empty delegate, so the protected raisers can invoke it without a
    /// null check.
    /// </summary>
    public event Action OnPreloadingCompleted = delegate {};
    public event Action OnOfflineDetected = delegate {};
    public event Action<PreloaderErrorCodes> OnPreloadingError = delegate {};

    protected ServerConnection m_ServerConnection = null;
    public float m_ProgressionRatio = 1.0f;
    public float m_MinimumProgression = 0.0f;
    
    
    public bool IsPreloadingCompleted
    {
        get
        {
            return m_IsPreloaderCompleted;
        }
    }

    public bool IsPreloaderStarted
    {
        get
        {
            return m_IsPreloaderStarted;
        }
    }

    public bool IsPreloaderError
    {
        get
        {
            return m_IsPreloaderError;
        }
    }

    public int NumberOfTemplate
    {
        get
        {
            // Throws if Init has not supplied a connection first.
            return m_ServerConnection.m_Server.m_CensusInfo.Count;
        }
    }

    public void Init(ServerConnection aServerConnection)
    {
        m_ServerConnection = aServerConnection;
    }

    public virtual float LoadingProgression
    {
        get
        {
            return 1.0f;
        }
    }

    /// <summary>
    /// The default step completes immediately and synchronously. This means OnPreloadingCompleted
    /// fires before this call returns.
    /// </summary>
    public virtual void StartPreloadContent(int aIndex)
    {
        m_IsPreloaderStarted = true;
        PreloadingCompleted();
    }

    protected void PreloadingCompleted()
    {
        m_IsPreloaderCompleted = true;
        OnPreloadingCompleted();
    }

    protected void PreloadingError(PreloaderErrorCodes aErrorCode)
    {
        m_IsPreloaderError = true;
        OnPreloadingError(aErrorCode);
    }

    protected void OfflineDetected()
    {
        OnOfflineDetected();
    }
}
