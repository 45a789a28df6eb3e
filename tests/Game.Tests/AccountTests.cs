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
	/// <summary>
	/// A password that mixes letters and digits; the field cases further down show that "dino2016"
	/// is kept while "dinosaur" and "20162016" turn the field red.
	/// </summary>
	private const string PASSWORD = "dino2016x";
	/// <summary>
	/// At the default 1/30 s per frame, 600 frames are 20 seconds of game time. While a WWW request
	/// is pending, each Step also waits up to 33 ms for it, so a wait can take about as long in
	/// real time.
	/// </summary>
	private const int MAX_FRAMES = 600;

	/// <summary>
	/// Each test instance gets its own server on a port found free. The client id and secret match
	/// the ones PointAt writes into the DSP info.
	/// </summary>
	private readonly DspServer m_Server = new DspServer(FreePort(), "test-app", "test-secret");
	private readonly DSPConnectionInfo m_Shipped;

	public AccountTests()
	{
		GameSession.FreshDevice("account-tests");
		// Saved so that Dispose can put the shipped DSP info back, since tests replace it and
		// change its fields.
		m_Shipped = Connection.m_DSPInfo;
		// 5 is the client time-out written into the global config; the time-out test loads the
		// templates again with 1.
		LoadTemplates(5);
		Localizer.Load();
	}

	// The application's managers, as the boot makes them, with the account service at the address given.
	private void StartGame(string aDspUrl = null)
	{
		// Set before GameSession.Start so that the managers it builds read the test server's
		// address.
		Connection.m_DSPInfo = PointAt(aDspUrl ?? m_Server.Url);
		GameSession.Start();
		// Three frames let the new behaviours run their pending Starts and first updates before a
		// test acts.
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
		// The loaded asset's first server entry. It is static, so a change made here stays for
		// later tests unless Dispose restores it.
		get { return ServerConnectionsAcess.Instance.m_Servers[0]; }
	}

	private static DSPConnectionInfo PointAt(string aUrl)
	{
		// The geolocation address sits on the same server; one test points only this field
		// elsewhere.
		return new DSPConnectionInfo { m_UatUrl = aUrl, m_GeolocationUrl = aUrl + "/get_json.php?position=true", m_ClientId = "test-app", m_ClientSecret = "test-secret",
			m_ApplicationId = "dinotrux", m_ApplicationName = "Dinotrux", m_ApplicationVersion = "1.0.0" };
	}

	private static int FreePort()
	{
		// Port 0 lets the system pick a free loopback port. The probe is stopped at once so the
		// server can bind that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// The shipped account content (logged-in decor and skin) and language, and a global config with the client
	// time-out given.
	private static void LoadTemplates(float aTimeout, [CallerFilePath] string aThisFile = null)
	{
		// CallerFilePath fills in this source file's path at compile time, so cdn/templates is
		// found two folders above this folder whatever the working directory.
		string templates = Path.Combine(Path.GetDirectoryName(aThisFile), "..", "..", "cdn", "templates");
		// Turns an id into the (id, type, json) triple GameTemplates.Load takes, reading
		// "<id>.json" from the templates folder.
		Func<string, Type, (string, Type, string)> shipped = (aId, aType) => (aId, aType, File.ReadAllText(Path.Combine(templates, aId + ".json")));
		// The global config is built inline: with aTimeout 5 it reads
		// {"defaultUnknowLanguage":"language_en","serverTimeoutDelay":5}.
		GameTemplates.Load(shipped("content_creation_config", typeof(TContentCreationConfig)), shipped("tyrux", typeof(TCharacter)),
			shipped("tyrux_default", typeof(TActor)), shipped("tyrux_gold", typeof(TActor)), shipped("decor_scaffolding", typeof(TDecor)),
			shipped("language_en", typeof(TGameLanguage)), ("global_config", typeof(TGlobalConfig), "{\"defaultUnknowLanguage\":\"language_en\",\"serverTimeoutDelay\":" + aTimeout + "}"));
	}

	// ---- the device's screen: what shows, typing and tapping ----

	// The screen or popup of that kind once it shows.
	private static T Shown<T>() where T : Component
	{
		T shown = null;
		// The lambda stores the found component in shown, so the caller gets it without searching
		// again. On failure the message lists the engine's recorded errors.
		Assert.True(StandInEngine.RunUntil(() => (shown = ScreenManager.Instance.GetComponentInChildren<T>()) != null, MAX_FRAMES), typeof(T).Name + " never showed " + string.Join("\n", StandInEngine.Errors));
		// The player sees it on the next frame.
		StandInEngine.Step();
		return shown;
	}

	private static void Tap(Component aScreen, string aButton)
	{
		// Sends OnClick to the child named aButton under the screen, as a tap would. No frame is
		// stepped here, so anything that happens during a frame shows only after the next Step.
		UICamera.Notify(GameSession.Child(aScreen, aButton), "OnClick", null);
	}

	// Waits for the message popup, gives its title and text, and closes it with its button.
	private static (string title, string text) ClosePopup()
	{
		DefaultMessagePopupSceen popup = Shown<DefaultMessagePopupSceen>();
		(string, string) shown = (popup.m_TitleLabel.text, popup.m_TextLabel.text);
		Tap(popup, "OK");
		// One frame lets the close, and any destroy it asked for, go through: destroys run at the
		// end of Step.
		StandInEngine.Step();
		return shown;
	}

	private static string Text(LocalizationContent aContent)
	{
		return Localizer.GetString(aContent);
	}

	// The parent opens the link of the service's last e-mail.
	private void OpenMailLink()
	{
		// The link is taken as the last space-separated word of the newest mail's text. Result
		// blocks until the server answers, and EnsureSuccessStatusCode fails the test on any
		// non-success status.
		using (HttpClient browser = new HttpClient())
			browser.GetAsync(m_Server.Mails.Last().Value.Split(' ').Last()).Result.EnsureSuccessStatusCode();
	}

	// The parent zone's view, shown through the screen map and initialised as the main menu does it.
	private static ParentZoneScreen OpenParentZone()
	{
		// Opened through the screen map entry for the parental zone, as the game opens it.
		ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.ParentalZone].m_Screen);
		ParentZoneScreen zone = Shown<ParentZoneScreen>();
		zone.Init();
		return zone;
	}

	private static LoginScreen OpenLogin()
	{
		Tap(OpenParentZone(), "Account");
		return Shown<LoginScreen>();
	}

	private static void LogIn(LoginScreen aLogin, string aUser, string aPassword)
	{
		// Setting value runs the field's check; the red-field test shows the colour changes on
		// each assignment.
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
		// Stays null until the manager raises an event, so RunUntil can tell when the registration
		// has answered.
		DSPManagerEventType? result = null;
		Action<DSPManagerEventType> listen = aType => result = aType;
		// Subscribed before Register is called, so an answer that comes within the first frame is
		// not missed. It is unsubscribed afterwards so later events in the test do not overwrite
		// result.
		dsp.OnDSPManagerEvent += listen;
		dsp.Register(aUser, PASSWORD, PASSWORD, aAge, aEmail);
		Assert.True(StandInEngine.RunUntil(() => result != null, MAX_FRAMES));
		dsp.OnDSPManagerEvent -= listen;
		Assert.Equal(DSPManagerEventType.RegistrationSuccess, result);
	}

	// ---- the account's main flows, one test each: logging in, registering, resetting the password, the signed client's session ----

	[Fact]
	public void ALoginFromTheParentZoneMarksTheProfileLoggedInAndUnlocksTheLoggedInDecorAndSkin()
	{
		StartGame();
		Registered("rexy", 30, "rexy@home.example");
		ParentZoneScreen zone = OpenParentZone();
		Tap(zone, "Account");
		LoginScreen login = Shown<LoginScreen>();
		// The placeholder texts the empty fields show.
		Assert.Equal(("User name", "Password"), (login.m_UserName.defaultText, login.m_Password.defaultText));

		LogIn(login, "rexy", PASSWORD);

		Assert.Equal(Text(LocalizationContent_UI.POPUP_LOGIN_SUCCESS_TITLE), ClosePopup().title);
		StandInEngine.RunFrames(2);
		Assert.Null(ScreenManager.Instance.GetComponentInChildren<LoginScreen>());
		Assert.True(PlayerProfile.Instance.GetIsLogged());
		Assert.True(Unlocks.Instance.IsPropUnlocked("Scaffolding"));
		Assert.True(Unlocks.Instance.IsDinoSkinUnlocked("Tyrux", "TyruxGold"));
		Assert.False(zone.m_LoginButtonGO.GetComponent<UIButton>().isEnabled);
		Assert.True(DSPManagerIxlevia.Instance.isLoggedIn);
		Assert.Contains("access_token", PlayerPrefs.GetString("DSPTokenInfo"));
		// The login left exactly one session on the server.
		Assert.Single(m_Server.Sessions);
		Assert.Empty(StandInEngine.Errors);

		// Ending and starting the session again builds fresh managers. The logged-in state and the
		// unlock must therefore come back from what was saved, not from memory.
		GameSession.End();
		GameSession.Start();
		Assert.True(PlayerProfile.Instance.GetIsLogged());
		Assert.True(Unlocks.Instance.IsPropUnlocked("Scaffolding"));
	}

	[Fact]
	public void RegisteringFromTheLoginScreenMakesTheAccountAndGoesBackToTheLogin()
	{
		StartGame();
		LoginScreen login = OpenLogin();

		Register(login, "trexa", "30", "trexa@home.example");

		(string title, string text) popup = ClosePopup();
		Assert.Equal((Text(LocalizationContent_UI.POPUP_REGISTER_SUCCESS_TITLE), Text(LocalizationContent_UI.POPUP_REGISTER_SUCCESS_TEXT)), popup);
		LogIn(Shown<LoginScreen>(), "trexa", PASSWORD);
		Assert.Equal(Text(LocalizationContent_UI.POPUP_LOGIN_SUCCESS_TITLE), ClosePopup().title);
		// An adult's registration sends no mail.
		Assert.Empty(m_Server.Mails);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void AResetFromTheLoginScreenSendsTheMailToTheAccountsAddress()
	{
		StartGame();
		Registered("rexy", 30, "rexy@home.example");
		LoginScreen login = OpenLogin();
		Tap(login, "ResetPassword");

		ResetPassword(Shown<ResetPasswordScreen>(), "rexy", "rexy@home.example");

		Assert.Equal(Text(LocalizationContent_UI.POPUP_RESET_PASSWORD_SUCCESS_TITLE), ClosePopup().title);
		Assert.Equal("rexy@home.example", m_Server.Mails.Single().Key);
		Shown<LoginScreen>();
		Assert.Empty(StandInEngine.Errors);
	}

	// The signed client's callback, and its answer once it comes.
	private bool? m_Done;

	private void Callback(bool aSuccess, string aMessage, ResultCode aCode)
	{
		m_Done = aSuccess;
	}

	private bool Wait()
	{
		Assert.True(StandInEngine.RunUntil(() => m_Done != null, MAX_FRAMES));
		bool result = m_Done.Value;
		m_Done = null;
		return result;
	}

	[Fact]
	public void TheSignedClientOpensASessionSignsInSendsAnEventReportsACrashAndLogsOut()
	{
		StartGame();
		DSPManager dsp = DSPManager.Instance;

		dsp.DSPGetGeolocationAndStartAnonymousSession(Callback);
		Assert.True(Wait());
		Assert.True(dsp.IsSessionOpen);
		dsp.DSPGetCreateUser("papa", "papa@home.example", PASSWORD, Callback);
		Assert.True(Wait());
		// The server refuses an access token until the confirmation link is opened (the
		// pending-approval case below).
		OpenMailLink();
		dsp.DSPGetAccessToken("papa", PASSWORD, Callback);
		Assert.True(Wait());
		string user = dsp.LoggedUserId;
		// The server's session learns the user id through a later request, so the test steps
		// frames until it does.
		Assert.True(StandInEngine.RunUntil(() => m_Server.Sessions.Values.Single().UserId == user, MAX_FRAMES));
		dsp.DSPSendEventPoi(DSPEventType.PoiEngagement, "garage", "game", "studio", Callback);
		Assert.True(Wait());
		dsp.DSPReportCrash(Callback);
		Assert.True(Wait());
		dsp.DSPLogout(Callback);
		Assert.True(Wait());

		DspServer.Session session = m_Server.Sessions.Values.Single();
		// The crash report closed the session with this reason, and the logout that followed did
		// not change it.
		Assert.Equal("ApplicationCrash", session.CloseReason);
		Assert.Equal(new[] { "PoiEngagement" }, session.Events);
		Assert.False(dsp.IsConnected);
		Assert.Empty(StandInEngine.Errors);
	}

	// ---- the rules, branches and error paths they rest on ----

	[Fact]
	public void TheSignedClientCallsBackWhenNoAnswerComesAndAClosedSessionIsNoLongerOpen()
	{
		StartGame();
		// A free port with nothing listening, so each request there fails instead of hanging.
		string nobody = "http://127.0.0.1:" + FreePort();
		// Only geolocation is redirected: the session is still opened on the real server, just
		// without coordinates.
		Connection.m_DSPInfo.m_GeolocationUrl = nobody + "/get_json.php?position=true";
		DSPManager dsp = DSPManager.Instance;

		// No geolocation answer: the session opens without coordinates.
		dsp.DSPGetGeolocationAndStartAnonymousSession(Callback);
		Assert.True(Wait());
		Assert.Single(m_Server.Sessions);
		dsp.DSPGetCreateUser("papa", "papa@home.example", PASSWORD, Callback);
		Assert.True(Wait());
		OpenMailLink();
		dsp.DSPGetAccessToken("papa", PASSWORD, Callback);
		Assert.True(Wait());

		// From here every request goes to the address with nothing listening, so each callback
		// gets false.
		Connection.m_DSPInfo = PointAt(nobody);
		dsp.DSPReportCrash(Callback);
		Assert.False(Wait());
		dsp.DSPUpdateSession(dsp.LoggedUserId, Callback);
		Assert.False(Wait());
		dsp.DSPLogout(Callback);
		Assert.False(Wait());
		// The logout request failed, so the client still counts itself connected.
		Assert.True(dsp.IsConnected);
		dsp.DSPGetAccessToken("papa", PASSWORD, Callback);
		Assert.False(Wait());

		// Back on the real server, closing the session works and marks it no longer open.
		Connection.m_DSPInfo = PointAt(m_Server.Url);
		dsp.DSPCloseSession(Callback);
		Assert.True(Wait());
		Assert.False(dsp.IsSessionOpen);
		Assert.Empty(StandInEngine.Errors);
	}

	private static bool Red(UIInput aField)
	{
		// A field counts as red when its sprite's colour is exactly Color.red.
		return aField.GetComponent<UISprite>().color == Color.red;
	}

	[Fact]
	public void EachFieldTurnsRedUntilItKeepsItsRuleAndAFormWithARedFieldSendsNothing()
	{
		StartGame();
		LoginScreen login = OpenLogin();
		login.m_UserName.value = "rex";
		Assert.True(Red(login.m_UserName));
		login.m_UserName.value = "rexy";
		Assert.False(Red(login.m_UserName));
		// (password, kept) cases: a password is kept only with at least eight characters holding
		// both letters and digits, as "dino201" and "dinosaur" show.
		foreach ((string password, bool kept) in new[] { ("dinosaur", false), ("20162016", false), ("dino201", false), ("dino2016", true), ("2016dino", true) })
		{
			login.m_Password.value = password;
			Assert.Equal(!kept, Red(login.m_Password));
		}
		login.m_Password.value = "dinosaur";
		Tap(login, "Login");
		// The loading indicator stays off because a form with a red field sends nothing.
		Assert.False(login.m_LoadingGO[0].activeSelf);

		Tap(login, "Register");
		RegisterScreen register = Shown<RegisterScreen>();
		foreach ((string age, bool kept) in new[] { ("0", false), ("200", false), ("ten", false), ("1", true), ("199", true) })
		{
			register.m_Age.value = age;
			Assert.Equal(!kept, Red(register.m_Age));
		}
		// Age 12 labels the e-mail field as the parent's e-mail and 13 as the user's own, which
		// puts the boundary between them.
		register.m_Age.value = "12";
		Assert.Equal(Text(LocalizationContent_UI.REGISTER_SCREEN_PARENT_EMAIL), register.m_Email.label.text);
		register.m_Age.value = "13";
		Assert.Equal(Text(LocalizationContent_UI.REGISTER_SCREEN_EMAIL), register.m_Email.label.text);
		foreach ((string email, bool kept) in new[] { ("rexy@home", false), ("rexy.home.example", false), ("rexy@home.example", true) })
		{
			register.m_Email.value = email;
			Assert.Equal(!kept, Red(register.m_Email));
		}
		register.m_UserName.value = "rexy";
		register.m_Password.value = "dino2016";
		register.m_PasswordConfirmation.value = "dino2017";
		Assert.True(Red(register.m_PasswordConfirmation));
		register.m_Password.value = "dinosaur";
		register.m_PasswordConfirmation.value = "dinosaur";
		// A confirmation that matches is still red while the password itself breaks the rule.
		Assert.True(Red(register.m_PasswordConfirmation));
		Tap(register, "Join");
		// Ten frames give any request that had been sent time to show a popup or reach the server;
		// none should.
		StandInEngine.RunFrames(10);

		Assert.False(register.m_LoadingGO[0].activeSelf);
		Assert.Null(ScreenManager.Instance.GetComponentInChildren<DefaultMessagePopupSceen>());
		Assert.Empty(m_Server.Sessions);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void AWrongPasswordIsRefusedAndALogOutEndsTheSessionAndShowsTheLoginButtonAgain()
	{
		StartGame();
		Registered("rexy", 30, "rexy@home.example");
		LoginScreen login = OpenLogin();

		LogIn(login, "rexy", "dino2017");

		Assert.Equal(Text(LocalizationContent_UI.POPUP_LOGIN_FAILED_TITLE), ClosePopup().title);
		Assert.False(DSPManagerIxlevia.Instance.isLoggedIn);
		Assert.False(PlayerProfile.Instance.GetIsLogged());
		Assert.False(login.m_LoadingGO[0].activeSelf);

		LogIn(login, "rexy", PASSWORD);
		Assert.Equal(Text(LocalizationContent_UI.POPUP_LOGIN_SUCCESS_TITLE), ClosePopup().title);
		DSPManagerEventType? shown = null;
		DSPManagerIxlevia.Instance.OnDSPManagerEvent += aType => shown = aType;
		// Counts the server's sessions that have no close reason yet.
		Func<int> open = () => m_Server.Sessions.Values.Count(aSession => aSession.CloseReason == null);
		// Waits until the server holds both sessions, so the count before the logout is not taken
		// while one is still being made.
		Assert.True(StandInEngine.RunUntil(() => m_Server.Sessions.Count == 2, MAX_FRAMES));
		int before = open();
		DSPManagerIxlevia.Instance.LogOut();

		Assert.Equal(DSPManagerEventType.ShowLoginButton, shown);
		Assert.False(DSPManagerIxlevia.Instance.isLoggedIn);
		Assert.True(StandInEngine.RunUntil(() => open() == before - 1, MAX_FRAMES));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ALoginScreenClosedBeforeTheAnswerShowsNoPopupAfterIt()
	{
		StartGame();
		Registered("rexy", 30, "rexy@home.example");
		LoginScreen login = OpenLogin();
		LogIn(login, "rexy", PASSWORD);
		// Closed before the server answers; the answer still logs the manager in, but no popup may
		// appear.
		Tap(login, "Close");

		Assert.True(StandInEngine.RunUntil(() => DSPManagerIxlevia.Instance.isLoggedIn, MAX_FRAMES));
		StandInEngine.RunFrames(10);
		Assert.Null(ScreenManager.Instance.GetComponentInChildren<DefaultMessagePopupSceen>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ALoginThatTheServerNeverAnswersEndsOnTheTimeOutPopup()
	{
		// This listener takes connections but never answers, so the login request hangs until the
		// client's own time-out fires.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		try
		{
			// Templates loaded again with a 1-second time-out, so the time-out popup comes well
			// within MAX_FRAMES.
			LoadTemplates(1);
			StartGame("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
			LoginScreen login = OpenLogin();

			LogIn(login, "rexy", PASSWORD);

			// The loading indicator shows while the request waits.
			Assert.True(login.m_LoadingGO[0].activeSelf);
			Assert.Equal(Text(LocalizationContent_UI.POPUP_DSP_TIME_OUT_FROM_CLIENT_TITLE), ClosePopup().title);
			Assert.False(login.m_LoadingGO[0].activeSelf);
			Assert.False(PlayerProfile.Instance.GetIsLogged());
			Assert.Empty(StandInEngine.Errors);
		}
		finally
		{
			silent.Stop();
		}
	}

	[Fact]
	public void AChildUnderThirteenRegistersThroughTheParentsConsentAndSignsInOnceTheParentAgrees()
	{
		StartGame();
		LoginScreen login = OpenLogin();

		Register(login, "kiddo", "9", "mum@home.example");

		// A nine-year-old's registration ends on the parent's-consent text and mails the parent.
		Assert.Equal(Text(LocalizationContent_UI.POPUP_REGISTER_SUCCESS_PARENT_TEXT), ClosePopup().text);
		Assert.Equal("mum@home.example", m_Server.Mails.Single().Key);
		RegisterScreen again = Register(Shown<LoginScreen>(), "kiddo", "30", "kiddo@home.example");
		// The name is taken even though that account is still waiting for consent.
		Assert.Equal(Text(LocalizationContent_UI.POPUP_REGISTER_FAILED_USERNAME_ALREADY_TAKEN_TITLE), ClosePopup().title);
		Tap(again, "Close");
		login = Shown<LoginScreen>();
		LogIn(login, "kiddo", PASSWORD);
		// The login fails until the parent opens the consent link.
		Assert.Equal(Text(LocalizationContent_UI.POPUP_LOGIN_FAILED_TITLE), ClosePopup().title);

		OpenMailLink();
		LogIn(login, "kiddo", PASSWORD);
		Assert.Equal(Text(LocalizationContent_UI.POPUP_LOGIN_SUCCESS_TITLE), ClosePopup().title);
		Assert.True(PlayerProfile.Instance.GetIsLogged());
		// Still only the consent mail: the logins sent none.
		Assert.Single(m_Server.Mails);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void AResetThatFindsNoAccountByTheEmailIsTriedAgainWithTheNameAndTheParentsEmail()
	{
		StartGame();
		Registered("kiddo", 9, "mum@home.example");
		Tap(OpenLogin(), "ResetPassword");
		ResetPasswordScreen reset = Shown<ResetPasswordScreen>();

		ResetPassword(reset, "kiddo", "mum@home.example");
		// The first reset, searching by the e-mail, finds no account. Tapping again retries with
		// the name and the parent's e-mail, and that one succeeds.
		Assert.Equal(Text(LocalizationContent_UI.POPUP_RESET_PASSWORD_FAILED_TITLE), ClosePopup().title);
		Tap(reset, "ResetPassword");

		Assert.Equal(Text(LocalizationContent_UI.POPUP_RESET_PASSWORD_SUCCESS_TITLE), ClosePopup().title);
		// The consent mail from Registered, then the reset mail, both sent to the parent.
		Assert.Equal(new[] { "mum@home.example", "mum@home.example" }, m_Server.Mails.Select(aMail => aMail.Key));
		Assert.Contains("new password", m_Server.Mails[1].Value);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheSignedClientTellsAWrongPasswordAPendingApprovalAndATakenName()
	{
		StartGame();
		DSPManager dsp = DSPManager.Instance;
		(bool, string, ResultCode)? result = null;
		StatusCallback callback = (aSuccess, aMessage, aCode) => result = (aSuccess, aMessage, aCode);
		// A local Wait that hides the instance one and returns the whole (success, message, code)
		// answer, then clears it for the next call.
		Func<(bool, string, ResultCode)> Wait = () => { Assert.True(StandInEngine.RunUntil(() => result != null, MAX_FRAMES)); var got = result.Value; result = null; return got; };

		dsp.DSPGetCreateUser("papa", "papa@home.example", PASSWORD, callback);
		Assert.Equal((true, Text(LocalizationContent_DSP.DSP_CREATE_ACCOUNT_CHECK_EMAIL), ResultCode.No_Code), Wait());
		dsp.DSPGetAccessToken("papa", PASSWORD, callback);
		Assert.Equal((false, Text(LocalizationContent_DSP.DSP_LOGIN_FAILED_PENDING), ResultCode.Pending_Approval), Wait());
		dsp.DSPGetAccessToken("papa", "dino2017", callback);
		Assert.Equal((false, Text(LocalizationContent_DSP.DSP_LOGIN_FAILED_PASSWORD_ERROR), ResultCode.Username_Password_Error), Wait());
		dsp.DSPGetCreateUser("papa", "other@home.example", PASSWORD, callback);
		Assert.Equal((false, Text(LocalizationContent_DSP.DSP_CREATE_ACCOUNT_FAILED_USERNAME_TAKEN), ResultCode.No_Code), Wait());

		// No access token was ever granted, so the client never counted itself connected.
		Assert.False(dsp.IsConnected);
		Assert.Single(m_Server.Mails);
		Assert.Empty(StandInEngine.Errors);
	}
}
