/*
 * Holds one named random odd: an integer drawn within an inclusive range and stored as a float. It
 * starts reset, so the first Calculate draws. Later calls redraw only after Reset, or once the
 * reset time in real seconds has passed when time-based reset is on; otherwise the previous value
 * is kept.
 */
using UnityEngine;

public class OddsInfo 
{
	private string m_Key;
	private Vector2 m_Range;
	private bool m_IsResetByTime;
	private float m_ResetTime;
	private bool m_IsReset;
	private float m_Value;
	private float m_LastResetTime;
	
	public OddsInfo(string aKey, Vector2 aRange, bool aResetByTime, float aResetTime = 0.0f)
	{	
		m_Key = aKey;
		m_Range = aRange;
		m_IsResetByTime = aResetByTime;
		m_ResetTime = aResetTime;
		m_IsReset = true;
	}
	
	public void Calculate()
	{
		if (m_IsReset == false && m_IsResetByTime == true && Time.realtimeSinceStartup - m_LastResetTime >= m_ResetTime)
		{
			m_IsReset = true;
		}
		
		if (m_IsReset == true)
		{			
			// Integer Random.Range excludes its maximum, hence the +1: a range of (1, 3) yields 1,
			// 2 or 3, and fractional bounds are truncated first.
			m_Value = Random.Range((int)m_Range.x, (int)m_Range.y + 1);						
			m_IsReset = false;
			m_LastResetTime = Time.realtimeSinceStartup;
			
			if (CheatModule.m_IsDisplayAiOdds == true)
			{				
				Debug.Log("Odd [" + m_Key + "] : " + m_Value);
			}
		}		
	}
	
	public string Key
	{
		get
		{
			return m_Key;
		}
	}
	public float Value 
	{
		get 
		{
			return m_Value;
		}
		set
		{
			m_Value = value;
		}
	}
	public bool IsResetByTime
	{
		get
		{
			return m_IsResetByTime;
		}
	}
	
	public void Reset()
	{
		m_IsReset = true;
	}
	
	public override string ToString ()
	{
		return string.Format ("[Key={0} Range=({1},{2}) Value={3} ResetByTime={4} ResetTime={5} IsReset={6} LastResetTime={7}]", m_Key, m_Range.x, m_Range.y, Value, m_IsResetByTime, m_ResetTime, m_IsReset, m_LastResetTime);
	}
}
