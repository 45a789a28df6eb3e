using UnityEngine;

using BelmeZa;

public class DebugUI : UIScreen 
{
	public UILabel m_VersionLabel;
	public UILabel m_FPSLabel;
	public UILabel m_ServerConnected;

	private float m_Accum = 0;
	private int m_Frames = 0;
	private float m_Timeleft = 0;

	public float m_FPSUpdateInterval = 0.5f;//How often should the number be updated

	private void Start()
	{
		if(m_VersionLabel)
		{
			m_VersionLabel.text = "v." + GameClientInfo.ClientVersion;
		}

		if(m_ServerConnected)
		{
			m_ServerConnected.text = ServerConnectionsAcess.Instance.GetCurrentServer().m_ServerType.ToString();
		}

		//Set the timeleft to be updated 
		m_Timeleft = m_FPSUpdateInterval;
	}

	private void Update()
	{
		if (m_FPSLabel != null)
		{
			//increment time left before update fps
			m_Timeleft -= Time.deltaTime;

			//accumulate the time scale
			m_Accum += Time.timeScale/Time.deltaTime;

			//count frames
			++m_Frames;
		
			// Update the FPS
			if (m_Timeleft <= 0.0)
			{
				//accum of frames divided frames count
				float fps = m_Accum / (float)m_Frames;
				string format = string.Format("{0:F2} FPS",fps);

				//set label text to format string
				m_FPSLabel.text = format;

				// Below 10 shows red, 10 to under 30 yellow, 30 and above green.
				if(fps < 10)
				{
					m_FPSLabel.color = Color.red;
				}
				else if(fps < 30)
				{
					m_FPSLabel.color = Color.yellow;
				}
				else
				{
					m_FPSLabel.color = Color.green;
				}

				m_Timeleft = m_FPSUpdateInterval;
				m_Accum = 0.0f;
				m_Frames = 0;
			}
		}
	}

}
