/*
 * Extends MonoRdataCache with entry points that start cache loads of one RData or a list as
 * coroutines, logging when each load starts and ends. A static counter tags every load so the two
 * log lines of a single request can be matched.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using System.Collections.Generic;

public class MonoRdataCacheDebug : MonoRdataCache
{
    /// <summary>
    /// Static, so the numbering is shared by all instances and keeps counting across injections;
    /// the first load is tagged 0.
    /// </summary>
    static int m_UniqueId = 0;

    public void InjectRData(RData aRdata)
    {
        StartCoroutine(InternalWaiting(m_UniqueId++, aRdata));
    }

    public void InjectRData(List<RData> aListRdata)
    {
        StartCoroutine(InternalWaitingListRdata(m_UniqueId++, aListRdata));
    }

    public void ForceStopRdata()
    {
        // Delegates entirely to the base class's StopCoroutineAndCleanCache.
        StopCoroutineAndCleanCache();
    }

    private IEnumerator InternalWaitingListRdata(int aUniqueId, List<RData> aListRdata)
    {
        
        Debug.Log("PAL :: MonoRdataCacheDebug :: InternalWaitingListRdata :: Start Loading :: " + aUniqueId);
        // The end log line is written only after the cache load for the whole list has finished.
        yield return LoadRdataWithCache(aListRdata);
        Debug.Log("PAL :: MonoRdataCacheDebug :: InternalWaitingListRdata :: End Loading :: " + aUniqueId);
    }

    private IEnumerator InternalWaiting(int aUniqueId, RData aRdata)
    {
        Debug.Log("PAL :: MonoRdataCacheDebug :: InternalWaiting:: Start Loading :: " + aUniqueId);
        yield return LoadRdataWithCache(aRdata);
        Debug.Log("PAL :: MonoRdataCacheDebug :: InternalWaiting :: End Loading :: " + aUniqueId);
    }
}
