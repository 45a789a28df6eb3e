/*
 * Holds the special material list that the destructible loader loads and places into renderer
 * slots by index.
 */
using UnityEngine;
using System.Collections.Generic;
using com.garrarel.dinotrux.decor;
using BelmeZa;

#region Data Classes
public class DecorDataInfoDestructible : DecorDataInfoBase
{
    public List<DataTextureInfo> m_ListMaterialsSpecial;
}
#endregion
