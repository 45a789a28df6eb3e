/*
 * Tracks live ore objects without duplicates and raises OreAdded and OreRemoved on changes. It
 * also keeps one randomly chosen ore for a faceoff.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

public class OreManager : MonoSingleton<OreManager>
{
    /// <summary>
    /// Empty default handlers let these events be raised with no subscribers.
    /// </summary>
    public event System.Action<GameObject> OreAdded = (a)=>{};
    public event System.Action<GameObject> OreRemoved = (a)=>{};

    private List<GameObject> m_ExistingOre = new List<GameObject>();
    private GameObject m_SelectedOreFaceoff = null;

    public List<GameObject> ExistingOre
    {
        get { return m_ExistingOre; }
    }

    protected override void Init()
    {
    }

    public void RegisterOre(GameObject aOre)
    {
        if( !m_ExistingOre.Contains(aOre) )
        {
            m_ExistingOre.Add(aOre);
            OreAdded(aOre);
        }
    }

    public void UnregisterOre(GameObject aOre)
    {
        if( m_ExistingOre.Contains(aOre) )
        {
            m_ExistingOre.Remove(aOre);
            // Removing the selected ore picks a new one from those left, or null, before
            // OreRemoved is raised.
            if( m_SelectedOreFaceoff == aOre )
            {
                SelectRandomOreForFaceoff();
            }
            OreRemoved(aOre);
        }
    }

    public void SelectRandomOreForFaceoff()
    {
        if( m_ExistingOre.Count > 0 )
        {
            // The integer upper bound is exclusive: with 3 ores, the index is 0, 1 or 2.
            int oreIndex = Random.Range(0, m_ExistingOre.Count);
            m_SelectedOreFaceoff = m_ExistingOre[oreIndex];
        }
        else
        {
            m_SelectedOreFaceoff = null;
        }
    }

    public GameObject SelectedOreFaceoff
    {
        get { return m_SelectedOreFaceoff; }
    }
}
