/*
 * Asset of glow settings per selection type; GetConfigType returns the first entry matching the
 * type, or null.
 */
using System.Collections.Generic;
using BelmeZa;
using Rotorz.Games.Collections;
using UnityEngine;

public class PartGlowConfig : ScriptableObject
{
    public List<ConfigSelectionPartGlow> m_GlowTypeConfig;

    public ConfigSelectionPartGlow GetConfigType(ESelectionPartConfigType aType)
    {
        return m_GlowTypeConfig.Find(x => x.m_Type == aType);
    }
}
