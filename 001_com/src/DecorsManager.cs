/*
 * Keeps a list of registered decor GameObjects without duplicates: registering an object twice, or
 * unregistering one that is not in the list, changes nothing. The list is created in Init, and
 * ListDecors returns that same list, so changes made through it skip the duplicate check.
 */
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class DecorsManager : MonoSingleton<DecorsManager>
{
    #region Variables
    private List<GameObject> m_ListDecors;
    #endregion

    #region Properties
    public List<GameObject> ListDecors
    {
        get { return m_ListDecors; }
    }
    #endregion

    #region Init
    protected override void Init()
    {
        m_ListDecors = new List<GameObject>();
    }
    #endregion

    #region Methods
    ///<summary>Register the decor</summary>
    public void RegisterDecor(GameObject aDecorGO)
    {
        if (!m_ListDecors.Contains(aDecorGO))
        {
            m_ListDecors.Add(aDecorGO);
        }
    }

    ///<summary>UnRegister the decor</summary>
    public void UnRegisterDecor(GameObject aDecorGO)
    {
        if (m_ListDecors.Contains(aDecorGO))
        {
            m_ListDecors.Remove(aDecorGO);
        }
    }
    #endregion
}
