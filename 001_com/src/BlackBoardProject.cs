using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class of data that can be shared everywhere.
/// Updated in real time by the needs and bt.
/// </summary>
public class BlackBoardProject
{
    /// <summary>
    /// Identifier for the actor reference in dynamic data.
    /// </summary>
    private const string ACTOR = "$Actor";

    /// <summary>
    /// Current Actor.
    /// </summary>
    private Actor m_CurrentActor;

    /// <summary>
    /// Dictionary of data (Need + custom).
    /// </summary>
    private Dictionary<string,object> m_DataInfo = new Dictionary<string, object>();

    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="aActor">Actor to set in the blackboard to share.</param>
    public BlackBoardProject(Actor aActor)
    {
        m_CurrentActor = aActor;
    }

    /// <summary>
    /// Returns the unique name of the current actor.
    /// </summary>
    public string CharacterName
    {
        get
        {
            // Throws if the blackboard was built with a null actor.
            return m_CurrentActor.CharacterUniqueName;
        }
    }

    /// <summary>
    /// Gets the current actor.
    /// </summary>
    /// <value>The current actor ref .</value>
    public Actor CurrentActor
    {
        get
        {
            return m_CurrentActor;
        }
    }

    /// <summary>
    /// Dispose this instance.
    /// </summary>
    public void Dispose()
    {
        m_DataInfo.Clear();
        // After Dispose the dictionary is null, so any later access on this blackboard throws.
        // Clear keeps the blackboard usable.
        m_DataInfo = null;
    }

    /// <summary>
    /// Clear all dynamic data information.
    /// </summary>
    public void Clear()
    {
        m_DataInfo.Clear();
    }

    /// <summary>
    /// Check if the key exist in the dictionnary.
    /// </summary>
    /// <returns><c>true</c> if this instance contains key the specified aKey; otherwise, <c>false</c>.</returns>
    /// <param name="aKey">A key.</param>
    public bool ContainsKey(string aKey)
    {
        return m_DataInfo.ContainsKey(aKey);
    }

    /// <summary>
    /// Check if the key exist in the dictionnary. (useful for not using ".ToString()" for custom keys.
    /// </summary>
    /// <returns><c>true</c> if this instance contains key the specified aKey; otherwise, <c>false</c>.</returns>
    /// <param name="aKey">A key.</param>
    public bool ContainsKey(EBlackboardInformation aKey)
    {
        // Enum keys are stored under their ToString name, so Add(EBlackboardInformation.X) and
        // Add("X") refer to the same entry.
        return m_DataInfo.ContainsKey(aKey.ToString());
    }

    /// <summary>
    /// Remove the value from the key in the dictionnary.
    /// </summary>
    /// <param name="aKey">A key.</param>
    public void RemoveKey(EBlackboardInformation aKey)
    {
        if (m_DataInfo.ContainsKey(aKey.ToString()))
        {
            m_DataInfo.Remove(aKey.ToString());
        }
    }

    /// <summary>
    /// Adds the specified data on the key in the dictionnary.
    /// </summary>
    /// <param name="aKey">A key.</param>
    /// <param name="aValue">A value.</param>
    public void Add(string aKey, object aValue)
    {
        // The indexer overwrites an existing key instead of throwing on duplicates.
        m_DataInfo[aKey] = aValue;
    }


    /// <summary>
    /// Adds the specified data on the key in the dictionnary. (under 'EBlackboardInformation' enum)
    /// </summary>
    /// <param name="aKey">A key.</param>
    /// <param name="aValue">A value.</param>
    public void Add(EBlackboardInformation aKey, object aValue)
    {
        Add(aKey.ToString(), aValue);
    }

    /// <summary>
    /// Gets the value of the key from the dictionnary. (under 'EBlackboardInformation' enum)
    /// </summary>
    /// <param name="aKey">A key (EBlackboardInformation).</param>
    /// <returns>Returns a object, must be cast by yourself.</returns>
    public object GetValue(EBlackboardInformation aKey)
    {
        // The indexer throws KeyNotFoundException for a missing key. Check ContainsKey first.
        return m_DataInfo[aKey.ToString()];
    }

    /// <summary>
    /// Gets the value of the key from the dictionnary.
    /// </summary>
    /// <param name="aKey">A key (String).</param>
    /// <returns>Returns a object, must be cast by yourself.</returns>
    public object GetValue(string aKey)
    {
        // The full string is used as the key, including any leading "$" that parameter values
        // carry.
        return m_DataInfo[aKey.ToString()];
    }

    /// <summary>
    /// A Dictionary reference for debugging purpose only.
    /// </summary>
    /// <value>The data debug.</value>
    public Dictionary<string, object> DataDebug { get { return m_DataInfo; } }

    /// <summary>
    /// Prints the data in the current blackboard.
    /// </summary>
    public void DebugPrintData()
    {
        foreach(KeyValuePair <string, object> tInfo in m_DataInfo)
        {
            // Values are printed with their ToString output, and null values print as empty text.
            Debug.Log(string.Empty + tInfo.Key + " : " + tInfo.Value);
        }
    }

    /// <summary>
    /// Shows the value.
    /// </summary>
    /// <param name="a_Key">A key.</param>
    public void DebugShowValue(string a_Key)
    {
        if (m_DataInfo.ContainsKey(a_Key))
        {
            Debug.Log(m_DataInfo[a_Key]);
        }
    }
}
