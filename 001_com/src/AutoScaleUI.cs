/*
 * Grows a UIWidget from the size it had at first enable, adding a fixed fraction of that size each
 * frame until either side reaches m_MaxRelativeSize times its start. Each enable restarts from the
 * recorded start size.
 */
using UnityEngine;

public class AutoScaleUI : MonoBehaviour 
{
	public float m_SpeedX;
	public float m_SpeedY;
	public float m_MaxRelativeSize;

	private UIWidget	m_UI;
	private int			m_StartSizeX;
	private int			m_StartSizeY;
	private bool		m_IsReady;
	private float		m_SizeX;
	private float		m_SizeY;
	private bool		m_IsFirstEnable = true;

	public void StartScale()
	{
		m_UI = GetComponent<UIWidget>();
		m_IsReady = (m_UI != null);

		if ( m_IsReady )
		{
			if ( m_IsFirstEnable )
			{
				m_IsFirstEnable = false;
				m_StartSizeX = m_UI.width;
				m_StartSizeY = m_UI.height;
			}
			SetDimension( m_StartSizeX, m_StartSizeY );
		}
	}

	private void OnEnable()
	{
		StartScale();
	}

	private void Update () 
	{
		if ( m_IsReady )
		{
			// E.g. start 100, speed 0.1, max 2: adds 10 per frame and stops at 200.
			SetDimension( m_SizeX + m_StartSizeX * m_SpeedX,
						  m_SizeY + m_StartSizeY * m_SpeedY );

			if ( m_SizeX >= m_StartSizeX * m_MaxRelativeSize ||
				 m_SizeY >= m_StartSizeY * m_MaxRelativeSize )
			{
				m_IsReady =  false;
			}
		}
	}

	private void SetDimension( float aNewDimensionX, float aNewDimensionY  )
	{
		// Sizes are kept as floats so fractional steps add up despite the int cast.
		m_SizeX = aNewDimensionX;
		m_SizeY = aNewDimensionY;

		m_UI.SetDimensions( (int) m_SizeX, (int)m_SizeY );
	}

}
