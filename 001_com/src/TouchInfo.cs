/*
 * One touch seen in a frame: its position, finger id and trail object.
 */
using UnityEngine;

internal class TouchInfo
{
	public Vector2 m_Position;

	public int m_UniqueIndex;

	public GameObject m_TrailGo;

	public TouchInfo(Vector2 aPosition, int aUniqueIndex)
	{
		m_Position = aPosition;
		m_UniqueIndex = aUniqueIndex;
		m_TrailGo = null;
	}
}
