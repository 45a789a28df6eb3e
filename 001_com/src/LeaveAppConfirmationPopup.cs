/*
 * A confirm or cancel popup. InitInfos takes an object array holding a callback and its
 * parameters. Confirm invokes the callback and then closes; cancel only closes.
 */
using System;
using BelmeZa;
using UnityEngine;

public class LeaveAppConfirmationPopup : PopupScreen
{
	private Action<object[]> m_CallbackInternetConnectionAvailable;
	private object[] m_Params;

	public override void InitInfos(object a_Infos)
	{
		object[] aInfoList = (object[])a_Infos;

		this.m_CallbackInternetConnectionAvailable = (Action<object[]>)aInfoList[0];
		this.m_Params = (object[])aInfoList[1];
	}

	public void OnClickCancel()
	{
		this.OnClickClose();
	}

	public void OnClickConfirm()
	{
		if (this.m_CallbackInternetConnectionAvailable != null)
		{
			this.m_CallbackInternetConnectionAvailable.Invoke(this.m_Params);
		}

		this.OnClickClose();
	}
}
