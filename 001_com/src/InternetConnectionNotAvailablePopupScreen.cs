/*
 * Shows a popup for a missing internet connection and reports the outcome through a callback.
 * InitInfos expects an object array holding the callback and then its parameter array. Cancel
 * reports false. Retry reports true and closes only if DSPManager now finds a connection;
 * otherwise the popup stays open and the retry button is disabled for three seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class InternetConnectionNotAvailablePopupScreen : PopupScreen
{
	private Action<bool, object[]> m_CallbackInternetConnectionAvailable;
	private object[] m_ParamsInternetConnectionAvailable;

	public UIButton m_RetryButton;

	public override void InitInfos(object a_Infos)
	{
		object[] aInfoList = (object[])a_Infos;

		this.m_CallbackInternetConnectionAvailable = (Action<bool, object[]>)aInfoList[0];
		this.m_ParamsInternetConnectionAvailable = (object[])aInfoList[1];
	}

	public void OnClickCancel()
	{
		if (this.m_CallbackInternetConnectionAvailable != null)
		{
			this.m_CallbackInternetConnectionAvailable.Invoke(false, this.m_ParamsInternetConnectionAvailable);
		}

		this.OnClickClose();
	}

	public void OnClickRetry()
	{
		if (MonoSingleton<DSPManager>.Instance.CheckForInternetConnection() == true)
		{
			if (this.m_CallbackInternetConnectionAvailable != null)
			{
				this.m_CallbackInternetConnectionAvailable.Invoke(true, this.m_ParamsInternetConnectionAvailable);
			}

			this.OnClickClose();
		}
		else
		{
			// The popup stays open, and the cooldown stops the check from being repeated on every
			// tap.
			StartCoroutine(this.RetryButtonCooldown());
		}
	}

	private IEnumerator RetryButtonCooldown()
	{
		// The button is optional, so both toggles skip it when it is unassigned.
		if (m_RetryButton != null)
			m_RetryButton.enabled = false;

		yield return new WaitForSeconds(3f);

		if (m_RetryButton != null)
			m_RetryButton.enabled = true;
	}
}
