/*
 * A popup that shows a text and runs a callback when it is destroyed. InitInfos expects the text,
 * the callback and its parameters, in that order.
 */
using System;
using BelmeZa;
using UnityEngine;

public class LoadingPopupSceen : PopupScreen
{
	private Action<object[]> m_Callback;
	private object[] m_Params;

	public override void InitInfos(object a_Infos)
	{
		object[] aInfoList = (object[])a_Infos;

		this.m_TextLabel.text = (string)aInfoList[0];
		this.m_Callback = (Action<object[]>)aInfoList[1];
		this.m_Params = (object[])aInfoList[2];
	}

	/// <summary>
	/// The callback runs on any destruction of this object, with the parameters stored by
	/// InitInfos.
	/// </summary>
	protected override void OnDestroy()
	{
		if (this.m_Callback != null)
		{
			this.m_Callback.Invoke(this.m_Params);
		}
	}
}
