/*
 * Caches one loaded asset per type T, because static fields are separate for each closed generic
 * type; subclasses supply the resource path and name.
 */
using BelmeZa;
using UnityEngine;

public abstract class SODataAcess<T> where T : ScriptableObject
{
    private static RData m_Rdata;
    private static T m_Instance;

    protected static T GetInstance(string aRDataPath, string aRDataName)
    {
        // The path arguments only matter until a load succeeds; later calls return the cached
        // instance and ignore them.
        if (m_Instance == null)
        {
            if (RData.IsNullOrEmpty(m_Rdata))
            {
                m_Rdata = new RData(aRDataPath, aRDataName, typeof(T));
            }
            
            m_Instance = m_Rdata.target as T;

            if (m_Instance == null)
            {
                throw new UnityException("SODataAcess:: Error loading data at path: " + m_Rdata.path + "/" + m_Rdata.name);
            }
        }

        return m_Instance;
    }
}
