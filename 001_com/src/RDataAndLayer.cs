/*
 * Serializable pair of an RData and a Layer, the Layer type reached through the static import of
 * ScreenManager.
 */
using System;
using UnityEngine;

using BelmeZa;
using static BelmeZa.ScreenManager;

[Serializable]
public struct RDataAndLayer
{
	public RData m_Screen;
	public Layer m_Layer;
}
