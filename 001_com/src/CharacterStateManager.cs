/*
 * Holds need values in memory for each character unique name, as lists of TNeeds with one entry
 * per need type. It also exposes the current dino's satisfaction level. SetCharacterNeed stores
 * the result of NeedsUtil.Clone, while SetNeedToMaxValue and SetNeedValue change stored entries in
 * place. Only SetNeedValue raises OnNeedValueChanged.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.garrarel.dinotrux.ai;
using BelmeZa;

public class CharacterStateManager : MonoSingleton<CharacterStateManager>
{    
    public event Action OnNeedValueChanged = () => { };
    
    /// <summary>
    /// Keyed by character unique name. SetCharacterNeed keeps one entry per need value in each
    /// list.
    /// </summary>
    private Dictionary<string, List<TNeeds>> m_CharacterNeeds = new Dictionary<string, List<TNeeds>>();

    protected override void Init()
    {

    }
    
    public TNeeds GetCharacterNeed(string aCharUniqueName, ENeedType aNeedType)
    {
        List<TNeeds> tCharacterNeeds = GetCharacterNeeds(aCharUniqueName);

        if (tCharacterNeeds != null)
        {
            return tCharacterNeeds.Find(x => x.need == (int)aNeedType);
        }

        return null;
    }

    public List<TNeeds> GetCharacterNeeds( string aCharUniqueName )
    {
        if( m_CharacterNeeds.ContainsKey( aCharUniqueName ) )
        {
            return m_CharacterNeeds[aCharUniqueName];     
        }

        return null;
    }
    
    /// <summary>
    /// Removes any entry with the same need before appending, so the replaced need moves to the end
    /// of the list.
    /// </summary>
    public void SetCharacterNeed(string aCharUniqueName, TNeeds aNeed)
    {
        if ( GetCharacterNeeds( aCharUniqueName ) == null) 
        {
            m_CharacterNeeds[aCharUniqueName] = new List<TNeeds>();
        }
        
        TNeeds tExistingNeed = m_CharacterNeeds[aCharUniqueName].Find(x => x.need == aNeed.need);
        if (tExistingNeed != null)
        {
            m_CharacterNeeds[aCharUniqueName].Remove(tExistingNeed);
        }

        m_CharacterNeeds[aCharUniqueName].Add( NeedsUtil.Clone(aNeed) );
    }
    
    /// <summary>
    /// Creates an empty list for an unknown character but changes nothing when the need is absent.
    /// No event is raised.
    /// </summary>
    public void SetNeedToMaxValue(string aCharUniqueName, ENeedType aNeedType)
    {
        if ( GetCharacterNeeds( aCharUniqueName ) == null) 
        {
            m_CharacterNeeds[aCharUniqueName] = new List<TNeeds>();
        }
        
        TNeeds tExistingNeed = m_CharacterNeeds[aCharUniqueName].Find(x => x.need == (int)aNeedType);
        if (tExistingNeed != null)
        {
            tExistingNeed.currentValue = tExistingNeed.maxValue;
        }
    }

    /// <summary>
    /// Recomputed on every read for PlayerProfile's current dino. When that dino has no needs
    /// stored, null is passed to SatisfactionLevelUtil.
    /// </summary>
    public ESatisfactionLevel CurrentSatisfactionLevel
    {
        get
        {
            var characterNeeds = GetCharacterNeeds(PlayerProfile.Instance.GetCurrentDino());
            return SatisfactionLevelUtil.ComputeSatisfactionLevel(characterNeeds);
        }
    }

    /// <summary>
    /// A null need is ignored without raising the event.
    /// </summary>
    public void SetNeedValue(TNeeds aNeed, int aValue)
    {
        if (aNeed != null)
        {
            aNeed.currentValue = aValue;
            OnNeedValueChanged();
        }       
    }

}
