/*
 * Checks what the game reports to its analytics service. Each test opens a fresh device session
 * and clears the design events recorded by GA.API.Design. It then drives game code and compares
 * the recorded events, flattened by Sent into "name" or "name=value" strings. The constructor and
 * Dispose bracket every test with GameSession.FreshDevice and GameSession.End.
 */
using System;
using System.Linq;
using BelmeZa;
using com.garrarel.prehistorik;
using UnityEngine;
using Xunit;

public class AnalyticsTests : IDisposable
{
	public AnalyticsTests()
	{
		GameSession.FreshDevice("analytics-tests");
		GA.API.Design.Sent.Clear();
	}

	public void Dispose()
	{
		GameSession.End();
	}

	// Once connected, the manager holds the GameAnalytics object.
	private static void Connected(AnalyticsManager aAnalytics)
	{
		// Passes once an object named GA(Clone), Unity's default name for an instantiated copy,
		// appears within 10 frames.
		Assert.True(StandInEngine.RunUntil(() => GameObject.Find("GA(Clone)") != null, 10));
	}

	private static string[] Sent()
	{
		// A value follows an equals sign: an INVENTORY:ORE:ADD event with value 3 becomes
		// "INVENTORY:ORE:ADD=3".
		return GA.API.Design.Sent.Select(aEvent => aEvent.EventName + (aEvent.Value.HasValue ? "=" + aEvent.Value : "")).ToArray();
	}

	[Fact]
	public void AnalyticsConnectsWithTheServersKeysAndReportsTheSystemTheDspEventsAndTheGamesEvents()
	{
		// The ApplicationManager prefab, as the boot scene instantiates it.
		Connected(GameSession.Start().GetComponent<AnalyticsManager>());
		// A DSP event and an ore change after connecting, which are expected after the three
		// system events.
		DSPManagerIxlevia.Instance.HideLogInButtons();
		PlayerProfile.Instance.AddOre(3);

		// The LIVE_2 server's keys.
		Assert.Equal(("local-stand-in-game-key", "local-stand-in-secret-key"), (GA.API.Submit.GameKey, GA.API.Submit.SecretKey));
		// Order is checked too: the system events from connecting come first, then the DSP and ore
		// events in call order.
		Assert.Equal(new[] { "SYSTEM:PLATFORM:Android", "SYSTEM:DEVICE:StandIn", "SYSTEM:LANG_OS:English", "DSP:MITADEX_ERROR_CODE:HideLoginButton", "INVENTORY:ORE:ADD=3" }, Sent());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void DspEventsAreReportedOnlyWhenTheDspManagerWasUpBeforeAnalytics()
	{
		// Built without the prefab, so the DSP manager is not up before analytics. The object
		// stays inactive until m_GameAnalytics is copied from the prefab, so the reference is set
		// before Unity runs its activation callbacks.
		GameObject alone = new GameObject("AnalyticsManager");
		alone.SetActive(false);
		alone.AddComponent<AnalyticsManager>().m_GameAnalytics = Resources.Load<GameObject>("ApplicationManager").GetComponent<AnalyticsManager>().m_GameAnalytics;
		alone.SetActive(true);
		Connected(alone.GetComponent<AnalyticsManager>());
		// Drops the system events from connecting, so only what follows is counted.
		GA.API.Design.Sent.Clear();

		// Called only after analytics is connected, so this event must not reach Sent.
		DSPManagerIxlevia.Instance.HideLogInButtons();

		Assert.Empty(Sent());
	}

	[Fact]
	public void EventNamesJoinTheirPartsAndEventsWithAMissingIdAreNotSent()
	{
		// An empty step id drops the event, so only the next two tutorial calls show up below.
		AnalyticsUtils.ReportStartTutorialStep("Tutorial01", "");
		AnalyticsUtils.ReportStartTutorialStep("Tutorial01", "Step03");
		AnalyticsUtils.ReportCompleteTutorialStep("Tutorial01", "Step03");
		AnalyticsUtils.ReportTimeSpentInScreen("MainMenu", 12);
		AnalyticsUtils.ReportSelectCharacter("Tyrux", "Tyrux_Gold");
		AnalyticsUtils.ReportCharacterLevel("Tyrux", 3);
		AnalyticsUtils.ReportBodyPartLevel("Tyrux", "HEAD", 2);
		// Empty skin ids are handled differently per call: this DSP login unlock is dropped, while
		// the account-creation one below is sent with an empty part between two colons. With the
		// true flag, Tyrux_Gold is reported as DEFAULT_SKIN.
		AnalyticsUtils.ReportUnlockCharacterDSPLogin("Tyrux", "");
		AnalyticsUtils.ReportUnlockCharacterDSPLogin("Tyrux", "Tyrux_Gold", true);
		AnalyticsUtils.ReportUnlockCharacterAccountCreation("Tyrux", "");
		AnalyticsUtils.ReportUnlockDecorAccountCreation("Scaffolding");
		// A null video id sends nothing.
		AnalyticsUtils.ReportPlayVideo(null);
		// The flag maps true to UNMUTE and false to MUTE, as the expected list shows.
		AnalyticsUtils.ReportMusicMuteStatusChange(true);
		AnalyticsUtils.ReportSFXMuteStatusChange(false);

		Assert.Equal(new[] {
			"TUTORIAL:Tutorial01:Step03:START", "TUTORIAL:Tutorial01:Step03:COMPLETE", "SCREEN:MainMenu:TIME_SPENT_IN_SECONDS=12",
			"CHARACTER:SELECT:Tyrux:Tyrux_Gold", "PROGRESSION:Tyrux:GENERAL_LEVEL:3", "PROGRESSION:Tyrux:HEAD:2",
			"INVENTORY:CHARACTER:Tyrux:DEFAULT_SKIN:DSP_LOGIN_UNLOCK", "INVENTORY:CHARACTER:Tyrux::ACCOUNT_CREATION_UNLOCK",
			"INVENTORY:DECOR:Scaffolding:ACCOUNT_CREATION_UNLOCK", "SETTING:MUSIC:UNMUTE", "SETTING:SFX:MUTE" }, Sent());
	}
}
