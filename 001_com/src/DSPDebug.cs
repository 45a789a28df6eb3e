/*
 * Debug screen for DSPManager requests. After Init, OnGUI draws eleven buttons. The internet check
 * returns a value at once and is logged on the spot. Every other button calls a Test method that
 * issues one manager request, and all but the ping pass a callback. Each callback has the shape
 * (success, message, result code) and only logs its arguments. The account and event calls send
 * the inspector fields or fixed debug strings. Buttons are placed by a cursor reset every OnGUI
 * call and advanced by CreateGuiButton.
 */
using UnityEngine;

public class DSPDebug : SceneStarterBase
{
    private const int START_X = 10;
    private const int START_Y = 100;
    private const int BETWEEN_X = 155;
    private const int BETWEEN_Y = 55;
    private const int MAX_X = 800;
    private const int MAX_Y = 600;
    private const int WIDTH = 150;
    private const int HEIGHT = 50;
    //-------------------------------
    private int m_PositionX;
    private int m_PositionY;
    private bool m_IsReady = false;

    /// <summary>
    /// Test account values, editable in the inspector. They are passed as given to the access-token
    /// and create-user requests.
    /// </summary>
    public string m_Username = "testuser";
    public string m_Email = "test.user@mail.example";
    public string m_Password = "<password>";

    protected override void Init ()
    {
        m_IsReady = true;
	}

    void OnGUI()
    {
        if (m_IsReady)
        {
            // OnGUI runs per GUI event, so the cursor restarts each time to keep the buttons in
            // fixed places.
            ResetPosition();

            // The only synchronous check here; its result is logged straight away instead of
            // through a callback.
            if (CreateGuiButton("CheckInternet"))
            {
                bool _result = BelmeZa.MonoSingleton<DSPManager>.Instance.CheckForInternetConnection();
                Debug.Log("DSPDebug :: CheckInternet :: result=" + _result);
            }

            if (CreateGuiButton("TestPing"))
            {
                // Ping passes no callback, so this screen logs nothing for it.
                TestPing();
            }
            if (CreateGuiButton("TestReportCrash"))
            {
                TestReportCrash();
            }
            if (CreateGuiButton("TestGetAccessToken"))
            {
                TestGetAccessToken();
            }
            if (CreateGuiButton("TestGetCreateUser"))
            {
                TestGetCreateUser();
            }
            if (CreateGuiButton("TestLogout"))
            {
                TestLogout();
            }
            if (CreateGuiButton("Geolocation Session"))
            {
                TestGetGeolocationAndStartAnonymousSession();
            }
            if (CreateGuiButton("TestUpdateSession"))
            {
                TestUpdateSession();
            }
            if (CreateGuiButton("TestCloseSession"))
            {
                TestCloseSession();
            }
            if (CreateGuiButton("TestSendEventPoi"))
            {
                TestSendEventPoi();
            }
            if (CreateGuiButton("TestSendEventAd"))
            {
                TestSendEventAd();
            }
        }
    }

    private void TestPing()
    {
        BelmeZa.MonoSingleton<DSPManager>.Instance.DSPPingTest();
    }

    /// <summary>
    /// The Test methods are public, so other components can call them as well as the buttons.
    /// </summary>
    public void TestReportCrash()
    {
        BelmeZa.MonoSingleton<DSPManager>.Instance.DSPReportCrash(ReportCrashCallback);
    }

    /// <summary>
    /// A caller that omits the result code leaves it as ResultCode.No_Code, so that value appears
    /// in the log.
    /// </summary>
    private void ReportCrashCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
    {
        Debug.Log("DSPDebug :: ReportCrashCallback :: aSuccess=" + aSuccess + " aResultCode=" + aResultCode + " aMsg=" + aMsg);
    }

    public void TestGetAccessToken()
    {
        BelmeZa.MonoSingleton<DSPManager>.Instance.DSPGetAccessToken(m_Username, m_Password, GetAccessTokenCallback);
    }

    private void GetAccessTokenCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
    {
        Debug.Log("DSPDebug :: GetAccessTokenCallback :: aSuccess=" + aSuccess + " aResultCode=" + aResultCode + " aMsg=" + aMsg);
    }

    public void TestGetCreateUser()
    {
        BelmeZa.MonoSingleton<DSPManager>.Instance.DSPGetCreateUser(m_Username, m_Email, m_Password, GetCreateUserCallback);
    }

    private void GetCreateUserCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
    {
        Debug.Log("DSPDebug :: GetCreateUserCallback :: aSuccess=" + aSuccess + " aResultCode=" + aResultCode + " aMsg=" + aMsg);
    }

    public void TestLogout()
    {
        BelmeZa.MonoSingleton<DSPManager>.Instance.DSPLogout(LogoutCallback);
    }

    private void LogoutCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
    {
        Debug.Log("DSPDebug :: LogoutCallback :: aSuccess=" + aSuccess + " aResultCode=" + aResultCode + " aMsg=" + aMsg);
    }

    public void TestGetGeolocationAndStartAnonymousSession()
    {
        BelmeZa.MonoSingleton<DSPManager>.Instance.DSPGetGeolocationAndStartAnonymousSession(GetGeolocationAndStartAnonymousSessionCallback);
    }

    private void GetGeolocationAndStartAnonymousSessionCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
    {
        Debug.Log("DSPDebug :: GetGeolocationAndStartAnonymousSessionCallback :: aSuccess=" + aSuccess + " aResultCode=" + aResultCode + " aMsg=" + aMsg);
    }

    /// <summary>
    /// Reads the manager's LoggedUserId at click time. What it holds before a login or session
    /// start is up to DSPManager.
    /// </summary>
    public void TestUpdateSession()
    {
        BelmeZa.MonoSingleton<DSPManager>.Instance.DSPUpdateSession(BelmeZa.MonoSingleton<DSPManager>.Instance.LoggedUserId, UpdateSessionCallback);
    }

    private void UpdateSessionCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
    {
        // The log tag names the test rather than the callback.
        Debug.Log("DSPDebug :: TestUpdateSession :: aSuccess=" + aSuccess + " aResultCode=" + aResultCode + " aMsg=" + aMsg);
    }

    public void TestCloseSession()
    {        
        BelmeZa.MonoSingleton<DSPManager>.Instance.DSPCloseSession(CloseSessionCallback);
    }

    private void CloseSessionCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
    {
        Debug.Log("DSPDebug :: CloseSessionCallback :: aSuccess=" + aSuccess + " aResultCode=" + aResultCode + " aMsg=" + aMsg);
    }

    public void TestSendEventPoi()
    {
        // Sends a PoiEngagement event built from fixed debug strings.
        BelmeZa.MonoSingleton<DSPManager>.Instance.DSPSendEventPoi(DSPEventType.PoiEngagement, "Debug_Event_Poi", "Debug", "Garrarel", SendEventPoiCallback);
    }

    private void SendEventPoiCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
    {
        Debug.Log("DSPDebug :: TestSendEventPoi :: aSuccess=" + aSuccess + " aResultCode=" + aResultCode + " aMsg=" + aMsg);
    }

    public void TestSendEventAd()
    {
        // Sends an AdImpression event built from fixed debug strings.
        BelmeZa.MonoSingleton<DSPManager>.Instance.DSPSendEventAd(DSPEventType.AdImpression, "Debug_Event_Ad", "Garrarel", SendEventAdCallback);
    }

    private void SendEventAdCallback(bool aSuccess, string aMsg, ResultCode aResultCode = ResultCode.No_Code)
    {
        Debug.Log("DSPDebug :: SendEventAdCallback :: aSuccess=" + aSuccess + " aResultCode=" + aResultCode + " aMsg=" + aMsg);
    }

    private void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    private void SetNextPosition()
    {
        // Worked example: rows run from y 100 to 595 in 55 px steps, ten per column. The eleventh
        // button, TestSendEventAd, therefore opens a second column at x 165. Columns continue at
        // 320, 475, 630 and 785, and the next at 940 would log the error.
        m_PositionY += BETWEEN_Y;

        if (m_PositionY > MAX_Y)
        {
            m_PositionX += BETWEEN_X;
            m_PositionY = START_Y;
        }

        if (m_PositionX > MAX_X)
        {
            Debug.LogError("Debug Error MAX X!");
        }
    }

    private bool CreateGuiButton(string aText)
    {
        // Returns the click result only after moving the cursor, so each button takes one slot
        // whether or not it was clicked.
        bool _return = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();
        return _return;
    }
}
