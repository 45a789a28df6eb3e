/*
 * Result codes and the callback signatures for HTTP replies and status reports, where the code
 * argument defaults to No_Code.
 */
using UnityEngine;

public enum ResultCode
{
	No_Code = 0,
	Username_Password_Error,
	Pending_Approval,
}

public delegate void HttpRequestCallback(bool aSuccess, WWW aWWWResult);
public delegate void StatusCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code);
