/*
 * WebClient that sets the given timeout on every request it creates; WebRequest.Timeout is in
 * milliseconds, so 5000 means five seconds.
 */
using System;
using System.Net;

using UnityEngine;

using BelmeZa;

public class WebClientWithTimeout : WebClient
{
	private int _timeout;

	public WebClientWithTimeout(int aTimeout)
	{
		_timeout = aTimeout;
	}

	protected override WebRequest GetWebRequest(Uri address)
	{
		WebRequest lWebRequest = base.GetWebRequest(address);
		lWebRequest.Timeout = _timeout;
		return lWebRequest;
	}
}
