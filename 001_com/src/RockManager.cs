/*
 * Keeps a duplicate-free list of rock objects with add and remove events, one ObjectSpawner per
 * pool group, and the last thrown rock. Invoking RockHeld or RockThrown applies the matching
 * stimulus to all need systems through handlers attached in Init. A throw also records the rock.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

public class RockManager : MonoSingleton<RockManager>
{
    private const string STIMULI_HOLD_ROCK              = "STIMULI_HOLD_ROCK";
    private const string STIMULI_RELEASE_HIT_ROCK       = "STIMULI_RELEASE_HIT_ROCK";      
    
    public event System.Action<GameObject> RockAdded = (a)=>{};
    public event System.Action<GameObject> RockRemoved = (a)=>{};

    /// <summary>
    /// These are plain public delegate fields rather than events, so outside code invokes them
    /// directly to report a hold or a throw.
    /// </summary>
    public System.Action<GameObject> RockHeld = (a)=>{};
    public System.Action<GameObject> RockThrown = (a)=>{};

    private List<GameObject> m_ExistingRocks = new List<GameObject>();
    private Dictionary<PoolGroupName, ObjectSpawner> m_SpawnerInfo;
    private GameObject m_LastThrownRock;

    protected override void Init()
    {
        // The spawner map exists only after Init, so pool groups must register after it.
        m_SpawnerInfo = new Dictionary<PoolGroupName, ObjectSpawner>();
        RockThrown += OnRockThrown;
        RockHeld += OnRockHeld;
    }

    private void OnRockHeld(GameObject aRock)
    {
        NeedSystem.ApplyStimulusToAllNeedSystem(STIMULI_HOLD_ROCK);
    }

    private void OnRockThrown(GameObject aRock)
    {
		NeedSystem.ApplyStimulusToAllNeedSystem(STIMULI_RELEASE_HIT_ROCK);  
		m_LastThrownRock = aRock;
    }

    /// <summary>
    /// A second spawner for the same group is refused with an error log and false; the first one
    /// stays registered.
    /// </summary>
    public bool RegisterPoolGroup( PoolGroupName aPoolGroupName, ObjectSpawner aObjectSpawner )
    {
        if( m_SpawnerInfo.ContainsKey(aPoolGroupName) )
        {
            Debug.LogError("We cannot handle more than 1 Spawner of each type");
            return false;
        }

        m_SpawnerInfo.Add(aPoolGroupName, aObjectSpawner);

        return true;
    }

    public void UnRegisterPoolGroup( PoolGroupName aPoolGroupName )
    {
        if( m_SpawnerInfo.ContainsKey(aPoolGroupName) )
        {
            m_SpawnerInfo.Remove(aPoolGroupName);
        }
    }

    /// <summary>
    /// Returns null for an unregistered group.
    /// </summary>
    public ObjectSpawner GetPoolGroup( PoolGroupName aPoolGroupName )
    {
        if( m_SpawnerInfo.ContainsKey(aPoolGroupName) )
        {
            return m_SpawnerInfo[aPoolGroupName];
        }

        return null;
    }

    public void RegisterRock(GameObject aRock)
    {
        if( !m_ExistingRocks.Contains(aRock) )
        {
            m_ExistingRocks.Add(aRock);
            RockAdded.Invoke(aRock);
        }
    }

    public void UnregisterRock(GameObject aRock)
    {
        if( m_ExistingRocks.Contains(aRock) )
        {
            m_ExistingRocks.Remove(aRock);
            RockRemoved.Invoke(aRock);
        }
    }

    public List<GameObject> ExistingRocks
    {
        get { return m_ExistingRocks; }
    }

    /// <summary>
    /// Null until the first throw, and not cleared when that rock is unregistered.
    /// </summary>
    public GameObject LastThrownRock
    {
        get { return m_LastThrownRock; }
    }
}
