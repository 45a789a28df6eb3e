using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using BelmeZa;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.config.content;
using com.garrarel.dinotrux.config.@global;
using com.garrarel.dinotrux.decor;
using com.garrarel.dinotrux.language;
using UnityEngine;
using Xunit;

/// <summary>
/// The online account: the parent zone's DSP flow (login, register and reset-password screens) and the two DSP clients,
/// run on the ApplicationManager prefab against the account service stand-in on a free loopback port (the loaded
/// ServerConnections asset's m_DSPInfo points at it), with the shipped content templates.
/// </summary>
public class AccountTests : IDisposable
{
	private const string PASSWORD = "dino2016x";
	private const int MAX_FRAMES = 600;

	private readonly DspServer m_Server = new DspServer(FreePort(), "test-app", "test-secret");
	private readonly DSPConnectionInfo m_Shipped;

	public AccountTests()
	{
		GameSession.FreshDevice("account-tests");
		m_Shipped = Connection.m_DSPInfo;
		Connection.m_DSPInfo = PointAt(m_Server.Url);
		LoadTemplates(5);
		Localizer.Load();
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ApplicationManager"));
		StandInEngine.RunFrames(3);
	}

	public void Dispose()
	{
		GameSession.End();
		Connection.m_DSPInfo = m_Shipped;
		m_Server.Dispose();
	}

	private static ServerConnection Connection
	{
		get { return ServerConnectionsAcess.Instance.m_Servers[0]; }
	}

	private static DSPConnectionInfo PointAt(string aUrl)
	{
		return new DSPConnectionInfo { m_UatUrl = aUrl, m_GeolocationUrl = aUrl + "/get_json.php?position=true", m_ClientId = "test-app", m_ClientSecret = "test-secret",
			m_ApplicationId = "dinotrux", m_ApplicationName = "Dinotrux", m_ApplicationVersion = "1.0.0" };
	}

	private static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// The shipped account content (logged-in decor and skin) and language, and a global config with the client time-out given.
	private static void LoadTemplates(float aTimeout, [CallerFilePath] string aThisFile = null)
	{
		string templates = Path.Combine(Path.GetDirectoryName(aThisFile), "..", "..", "cdn", "templates");
		Func<string, Type, (string, Type, string)> shipped = (aId, aType) => (aId, aType, File.ReadAllText(Path.Combine(templates, aId + ".json")));
		GameTemplates.Load(shipped("content_creation_config", typeof(TContentCreationConfig)), shipped("dino_tyrux", typeof(TCharacter)),
			shipped("actor_tyrux", typeof(TActor)), shipped("actor_tyrux_gold", typeof(TActor)), shipped("decor_scaffolding", typeof(TDecor)),
			shipped("language_en", typeof(TGameLanguage)), ("global_config", typeof(TGlobalConfig), "{\"defaultUnknowLanguage\":\"language_en\",\"serverTimeoutDelay\":" + aTimeout + "}"));
	}

	// ---- the device's screen: what shows, typing and tapping ----

	private static T Shown<T>() where T : Component
	{
		T shown = null;
		Assert.True(StandInEngine.RunUntil(() => (shown = ScreenManager.Instance.GetComponentInChildren<T>()) != null, MAX_FRAMES), typeof(T).Name + " never showed");
		return shown;
	}

	private static void Tap(Component aScreen, string aButton)
	{
		UICamera.Notify(GameSession.Child(aScreen, aButton), "OnClick", null);
	}

	// Waits for the message popup, gives its title and text, and closes it with its button.
	private static (string title, string text) ClosePopup()
	{
		DefaultMessagePopupSceen popup = Shown<DefaultMessagePopupSceen>();
		(string, string) shown = (popup.m_TitleLabel.text, popup.m_TextLabel.text);
		Tap(popup, "OK");
		StandInEngine.Step();
		return shown;
	}

	private static string Text(LocalizationContent aContent)
	{
		return Localizer.GetString(aContent);
	}

	private static ParentZoneScreen OpenParentZone()
	{
		GameObject zone = new GameObject("ParentalZone");
		GameObject login = new GameObject("Login");
		login.AddComponent<UIButton>();
		login.transform.SetParent(zone.transform);
		ParentZoneScreen screen = zone.AddComponent<ParentZoneScreen>();
		screen.m_LoginButtonGO = login;
		screen.m_DspFlowRef = new RData("Prefabs", "DspHudFlow", typeof(GameObject));
		screen.Init();
		return screen;
	}

	private static LoginScreen OpenLogin()
	{
		OpenParentZone().OnDspButtonClick();
		return Shown<LoginScreen>();
	}

	private static void LogIn(LoginScreen aLogin, string aUser, string aPassword)
	{
		aLogin.m_UserName.value = aUser;
		aLogin.m_Password.value = aPassword;
		Tap(aLogin, "Login");
	}

	private static RegisterScreen Register(LoginScreen aLogin, string aUser, string aAge, string aEmail)
	{
		Tap(aLogin, "Register");
		RegisterScreen register = Shown<RegisterScreen>();
		register.m_UserName.value = aUser;
		register.m_Age.value = aAge;
		register.m_Email.value = aEmail;
		register.m_Password.value = PASSWORD;
		register.m_PasswordConfirmation.value = PASSWORD;
		Tap(register, "Join");
		return register;
	}

	private static void ResetPassword(ResetPasswordScreen aReset, string aUser, string aEmail)
	{
		aReset.m_UserName.value = aUser;
		aReset.m_Email.value = aEmail;
		Tap(aReset, "ResetPassword");
	}

	// An account made by the game's own registration call, for the tests that start from one.
	private static void Registered(string aUser, int aAge, string aEmail)
	{
		DSPManagerIxlevia dsp = DSPManagerIxlevia.Instance;
		DSPManagerEventType? result = null;
		Action<DSPManagerEventType> listen = aType => result = aType;
		dsp.OnDPSManagerEvent += listen;
		dsp.Register(aUser, PASSWORD, PASSWORD, aAge, aEmail);
		Assert.True(StandInEngine.RunUntil(() => result != null, MAX_FRAMES));
		dsp.OnDPSManagerEvent -= listen;
		Assert.Equal(DSPManagerEventType.RegistrationSuccess, result);
	}

	// ---- one test a job ----

	[Fact]
	public void ALoginFromTheParentZoneMarksTheProfileLoggedInAndUnlocksTheLoggedInDecorAndSkin()
	{
		Registered("rexy", 30, "rexy@home.example");
		ParentZoneScreen zone = OpenParentZone();
		zone.OnDspButtonClick();
		LoginScreen login = Shown<LoginScreen>();

		LogIn(login, "rexy", PASSWORD);

		Assert.Equal(Text(LocalizationContent_UI.POPUP_LOGIN_SUCCESS_TITLE), ClosePopup().title);
		StandInEngine.RunFrames(2);
		Assert.Null(ScreenManager.Instance.GetComponentInChildren<LoginScreen>());
		Assert.True(PlayerProfile.Instance.GetIsLogged());
		Assert.True(Unlocks.Instance.IsPropUnlocked("Scaffolding"));
		Assert.True(Unlocks.Instance.IsDinoSkinUnlocked("TyRux", "TyRux_Gold"));
		Assert.False(zone.m_LoginButtonGO.GetComponent<UIButton>().isEnabled);
		Assert.True(DSPManagerIxlevia.Instance.isLoggedIn);
		Assert.Contains("access_token", PlayerPrefs.GetString("DSPTokenInfo"));
		Assert.Single(m_Server.Sessions);
		Assert.Empty(StandInEngine.Errors);

		GameSession.End();
		GameSession.Start();
		Assert.True(PlayerProfile.Instance.GetIsLogged());
		Assert.True(Unlocks.Instance.IsPropUnlocked("Scaffolding"));
	}

	[Fact]
	public void RegisteringFromTheLoginScreenMakesTheAccountAndGoesBackToTheLogin()
	{
		LoginScreen login = OpenLogin();

		Register(login, "trexa", "30", "trexa@home.example");

		(string title, string text) popup = ClosePopup();
		Assert.Equal((Text(LocalizationContent_UI.POPUP_REGISTER_SUCCESS_TITLE), Text(LocalizationContent_UI.POPUP_REGISTER_SUCCESS_TEXT)), popup);
		LogIn(Shown<LoginScreen>(), "trexa", PASSWORD);
		Assert.Equal(Text(LocalizationContent_UI.POPUP_LOGIN_SUCCESS_TITLE), ClosePopup().title);
		Assert.Empty(m_Server.Mails);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void AResetFromTheLoginScreenSendsTheMailToTheAccountsAddress()
	{
		Registered("rexy", 30, "rexy@home.example");
		LoginScreen login = OpenLogin();
		Tap(login, "ResetPassword");

		ResetPassword(Shown<ResetPasswordScreen>(), "rexy", "rexy@home.example");

		Assert.Equal(Text(LocalizationContent_UI.POPUP_RESET_PASSWORD_SUCCESS_TITLE), ClosePopup().title);
		Assert.Equal("rexy@home.example", m_Server.Mails.Single().Key);
		Shown<LoginScreen>();
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheSignedClientOpensASessionSignsInSendsAnEventReportsACrashAndLogsOut()
	{
		DSPManager dsp = DSPManager.Instance;
		bool? done = null;
		StatusCallback callback = (aSuccess, aMessage, aCode) => done = aSuccess;
		Func<bool> Wait = () => { Assert.True(StandInEngine.RunUntil(() => done != null, MAX_FRAMES)); bool result = done.Value; done = null; return result; };

		dsp.DSPGetGeolocationAndStartAnonymousSession(callback);
		Assert.True(Wait());
		Assert.True(dsp.IsSessionOpen);
		dsp.DSPGetCreateUser("papa", "papa@home.example", PASSWORD, callback);
		Assert.True(Wait());
		new HttpClient().GetAsync(m_Server.Mails.Single().Value.Split(' ').Last()).Result.EnsureSuccessStatusCode();
		dsp.DSPGetAccessToken("papa", PASSWORD, callback);
		Assert.True(Wait());
		string user = dsp.LoggedUserId;
		Assert.True(StandInEngine.RunUntil(() => m_Server.Sessions.Values.Single().UserId == user, MAX_FRAMES));
		dsp.DSPSendEventPoi(DSPEventType.PoiEngagement, "garage", "game", "studio", callback);
		Assert.True(Wait());
		dsp.DSPReportCrash(callback);
		Assert.True(Wait());
		dsp.DSPLogout(callback);
		Assert.True(Wait());

		DspServer.Session session = m_Server.Sessions.Values.Single();
		Assert.Equal("ApplicationCrash", session.CloseReason);
		Assert.Equal(new[] { "PoiEngagement" }, session.Events);
		Assert.False(dsp.IsConnected);
		Assert.Empty(StandInEngine.Errors);
	}
}
