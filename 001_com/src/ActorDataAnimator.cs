/*
 * Maps a level type to the animator controller resource: GetAnimatorControllerRdata scans the
 * serialized list in order and returns the resource of the first entry whose m_Level matches.
 */
using System;
using System.Collections.Generic;
using BelmeZa;

[Serializable]
public class ActorDataAnimator
{
    /// <summary>
    /// Permet de récupérer l’animator Controller à utiliser en fonction du level type
    /// </summary>
    public List<AnimationRdataInfo> m_AnimationRdataInfoList;
    public RData GetAnimatorControllerRdata(ELevelType aLevelType)
    {
        foreach( AnimationRdataInfo animationRdataInfo in m_AnimationRdataInfoList )
        {
            if( animationRdataInfo.m_Level == aLevelType )
            {
                return animationRdataInfo.m_AnimationInfoRdata;     
            }
        }
        // When no entry matches, including when the list is empty, an error is logged and null is
        // returned, so callers must handle null.
        Logger.Log.Error("There is no Animator controller defined for the level type " + aLevelType.ToString());
        return null;
    }
}


[Serializable]
public class AnimationRdataInfo
{
    public ELevelType m_Level;
    public RData m_AnimationInfoRdata;
}
