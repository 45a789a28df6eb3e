/*
 * Debug screen for the DSPManagerIxlevia account flow. Init subscribes to the manager's event
 * before unlocking six buttons. The register, log in, log out and reset password buttons send the
 * inspector fields. The two validation buttons check the password and email fields and get a bool
 * back at once. The register, login, logout and reset password buttons report back only through
 * OnDSPManagerEvent.
 */
using UnityEngine;

/// <summary>
/// Account screen for DSPManagerIxlevia. Apart from the two validation results, only the manager
/// events are logged.
/// </summary>
public class DSPDebugIxlevia : SceneStarterBase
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

    public string m_Username = "testuser";
    public string m_Email = "test.user@mail.example";
    public string m_Password = "<password>";
    /// <summary>
    /// Age is sent only with Register.
    /// </summary>
    public int m_Age = 20;

	protected override void Init ()
    {
        // The subscription is made before m_IsReady turns true, so every request sent from a
        // button already has a listener.
        BelmeZa.MonoSingleton<DSPManagerIxlevia>.Instance.OnDSPManagerEvent += OnDSPManagerEvent;
        m_IsReady = true;
	}

    private void OnDSPManagerEvent(DSPManagerEventType aType)
    {
        Debug.Log("PAL :: OnDSPManagerEvent :: " + aType);
    }

    void OnGUI()
    {
        if (m_IsReady)
        {
            ResetPosition();

            if (CreateGuiButton("Register"))
            {
                // m_Password fills both the second and the third argument.
                BelmeZa.MonoSingleton<DSPManagerIxlevia>.Instance.Register(m_Username, m_Password, m_Password, m_Age, m_Email);
            }

            if (CreateGuiButton("Login - User/Password"))
            {
                BelmeZa.MonoSingleton<DSPManagerIxlevia>.Instance.LogIn(m_Username, m_Password);
            }

            if (CreateGuiButton("Logout"))
            {
                BelmeZa.MonoSingleton<DSPManagerIxlevia>.Instance.LogOut();
            }

            if (CreateGuiButton("Reset Password"))
            {
                BelmeZa.MonoSingleton<DSPManagerIxlevia>.Instance.ResetPassword(m_Username, m_Email);
            }

            if (CreateGuiButton("Password Validation"))
            {
                // Answers immediately, with no manager event involved.
                bool _valid = BelmeZa.MonoSingleton<DSPManagerIxlevia>.Instance.PasswordValidation(m_Password);
                Debug.Log("PAL :: Password Validation :: " + _valid);
            }

            if (CreateGuiButton("Email Validation"))
            {
                bool _valid = BelmeZa.MonoSingleton<DSPManagerIxlevia>.Instance.EmailValidation(m_Email);
                Debug.Log("PAL :: Email Validation :: " + _valid);
            }
        }
    }

    private void ResetPosition()
    {
        // Each OnGUI call restarts the cursor so the buttons keep the same rectangles across event
        // passes.
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    private void SetNextPosition()
    {
        // Rows run from y 100 to 595 in 55 px steps, so all six buttons fit in the first column.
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
        bool _return = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();
        return _return;
    }
}
