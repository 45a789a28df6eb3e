/*
 * A popup for choosing a server environment. InitInfos expects an object array holding the label
 * text, a callback taking an EServerType and parameters, and the parameter array. Each of the six
 * buttons passes its own EServerType and the stored parameters to the callback, if one is set, and
 * then closes the popup.
 */
using System;
using BelmeZa;
using UnityEngine;

public class ServerConnectionPopupSceen : PopupScreen
{
	private Action<EServerType, object[]> m_Callback;
	private object[] m_Params;

	public override void InitInfos(object a_Infos)
	{
		object[] aInfoList = (object[])a_Infos;

		// This sets the text directly instead of calling base.InitInfos, since the argument is an
		// array, not a string.
		this.m_TextLabel.text = (string)aInfoList[0];
		this.m_Callback = (Action<EServerType, object[]>)aInfoList[1];
		this.m_Params = (object[])aInfoList[2];
	}

	public void OnClickDev()
	{
		if (this.m_Callback != null)
		{
			this.m_Callback.Invoke(EServerType.DEV, this.m_Params);
		}

		this.OnClickClose();
	}

	public void OnClickQA()
	{
		if (this.m_Callback != null)
		{
			this.m_Callback.Invoke(EServerType.QA, this.m_Params);
		}

		this.OnClickClose();
	}

	public void OnClickStable()
	{
		if (this.m_Callback != null)
		{
			this.m_Callback.Invoke(EServerType.STABLE, this.m_Params);
		}

		this.OnClickClose();
	}

	public void OnClickStaging()
	{
		if (this.m_Callback != null)
		{
			this.m_Callback.Invoke(EServerType.STAGING, this.m_Params);
		}

		this.OnClickClose();
	}

	public void OnClickLive1()
	{
		if (this.m_Callback != null)
		{
			this.m_Callback.Invoke(EServerType.LIVE_1, this.m_Params);
		}

		this.OnClickClose();
	}

	public void OnClickLive2()
	{
		if (this.m_Callback != null)
		{
			this.m_Callback.Invoke(EServerType.LIVE_2, this.m_Params);
		}

		this.OnClickClose();
	}
}
