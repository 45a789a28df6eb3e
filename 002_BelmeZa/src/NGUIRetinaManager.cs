using BelmeZa;
using UnityEngine;

/// <summary>
/// Chooses the atlas definition for the screen: "HD" from m_HDMinScreenHeight pixels high, else "SD".
/// </summary>
public class NGUIRetinaManager : MonoSingleton<NGUIRetinaManager>
{
	public int m_HDMinScreenHeight = 1080;

	public string CurrentDefUsed
	{
		get { return Screen.height >= m_HDMinScreenHeight ? "HD" : "SD"; }
	}
}
