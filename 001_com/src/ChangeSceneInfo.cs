/*
 * A one-shot flag: reading IsChangeFromPlayArea returns the stored value and resets it, so only
 * the first read sees true.
 */
using UnityEngine;


public static class ChangeSceneInfo
{
    static bool m_IsChangeFromPlayArea = false;

    public static bool IsChangeFromPlayArea
    {
        get
        {
            bool result = m_IsChangeFromPlayArea;
            m_IsChangeFromPlayArea = false;
            return result;
        }
        set
        {
            m_IsChangeFromPlayArea = value;
        }
    }
}
