using System;
using System.IO;
using System.Linq;
using BelmeZa;
using com.garrarel.prehistorik;
using UnityEngine;
using Xunit;

public class AnalyticsTests : IDisposable
{
	private readonly string m_Root = Path.Combine(Path.GetTempPath(), "analytics-tests-" + Guid.NewGuid().ToString("N"));

	// The server settings asset, last in line, for a run where the game's own is not shipped.
	public AnalyticsTests()
	{
		GameSession.FreshDevice("analytics-tests");
		Directory.CreateDirectory(Path.Combine(m_Root, "Configs"));
		File.WriteAllText(Path.Combine(m_Root, "Configs", "ServerConnections.json"), "{\"type\": \"ServerConnections\", \"fields\": {\"m_Servers\": [{\"m_ServerType\": \"LIVE_2\", " +
			"\"m_Server\": {\"m_CensusInfo\": []}, \"m_GaInfo\": {\"m_GameKey\": \"game-key\", \"m_SecretKey\": \"secret-key\"}, \"m_DSPInfo\": {\"m_UatUrl\": \"127.0.0.1\"}}]}}");
		StandInEngine.ResourceRoots.Add(m_Root);
		GA.API.Design.Sent.Clear();
	}

	public void Dispose()
	{
		GameSession.End();
		StandInEngine.ResourceRoots.Remove(m_Root);
		Directory.Delete(m_Root, true);
	}

	// The analytics manager on the application's object, with the GameAnalytics prefab set in the inspector.
	private static AnalyticsManager StartAnalytics()
	{
		GameObject application = new GameObject("ApplicationManager");
		application.SetActive(false);
		AnalyticsManager analytics = application.AddComponent<AnalyticsManager>();
		analytics.m_GameAnalytics = new RData("Analytics", "GameAnalytics", typeof(GameObject));
		application.SetActive(true);
		Assert.True(StandInEngine.RunUntil(() => analytics.transform.childCount > 0, 10));
		return analytics;
	}

	private static string[] Sent()
	{
		return GA.API.Design.Sent.Select(aEvent => aEvent.EventName + (aEvent.Value.HasValue ? "=" + aEvent.Value : "")).ToArray();
	}

	[Fact]
	public void AnalyticsConnectsWithTheServersKeysAndReportsTheSystemTheDspEventsAndTheGamesEvents()
	{
		GameSession.Start();
		DSPManagerIxlevia dsp = DSPManagerIxlevia.Instance;

		AnalyticsManager analytics = StartAnalytics();
		dsp.HideLogInButtons();
		PlayerProfile.Instance.AddOre(3);

		GameAnalyticsConnectionInfo keys = ServerConnectionsAcess.Instance.GetCurrentServer().m_GaInfo;
		Assert.Equal((keys.m_GameKey, keys.m_SecretKey), (GA.API.Submit.GameKey, GA.API.Submit.SecretKey));
		Assert.Equal("GA(Clone)", analytics.transform.GetChild(0).name);
		Assert.Equal(new[] { "SYSTEM:PLATFORM:Android", "SYSTEM:DEVICE:StandIn", "SYSTEM:LANG_OS:English", "DSP:MITADEX_ERROR_CODE:HideLoginButton", "INVENTORY:ORE:ADD=3" }, Sent());
		// The DSP channel is switched off: no DSP session is opened for the events.
		Assert.False(MonoSingleton<DSPManager>.IsInstantiated);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void DspEventsAreReportedOnlyWhenTheDspManagerWasUpBeforeAnalytics()
	{
		StartAnalytics();
		GA.API.Design.Sent.Clear();

		DSPManagerIxlevia.Instance.HideLogInButtons();

		Assert.Empty(Sent());
	}

	[Fact]
	public void EventNamesJoinTheirPartsAndEventsWithAMissingIdAreNotSent()
	{
		AnalyticsUtils.ReportStartTutorialStep("Tutorial01", "");
		AnalyticsUtils.ReportStartTutorialStep("Tutorial01", "Step03");
		AnalyticsUtils.ReportCompleteTutorialStep("Tutorial01", "Step03");
		AnalyticsUtils.ReportTimeSpentInScreen("MainMenu", 12);
		AnalyticsUtils.ReportSelectCharacter("Tyrux", "Tyrux_Gold");
		AnalyticsUtils.ReportCharacterLevel("Tyrux", 3);
		AnalyticsUtils.ReportBodyPartLevel("Tyrux", "HEAD", 2);
		AnalyticsUtils.ReportUnlockCharacterDSPLogin("Tyrux", "");
		AnalyticsUtils.ReportUnlockCharacterDSPLogin("Tyrux", "Tyrux_Gold", true);
		AnalyticsUtils.ReportUnlockCharacterAccountCreation("Tyrux", "");
		AnalyticsUtils.ReportUnlockDecorAccountCreation("Scaffolding");
		AnalyticsUtils.ReportPlayVideo(null);

		Assert.Equal(new[] {
			"TUTORIAL:Tutorial01:Step03:START", "TUTORIAL:Tutorial01:Step03:COMPLETE", "SCREEN:MainMenu:TIME_SPENT_IN_SECONDS=12",
			"CHARACTER:SELECT:Tyrux:Tyrux_Gold", "PROGRESSION:Tyrux:GENERAL_LEVEL:3", "PROGRESSION:Tyrux:HEAD:2",
			"INVENTORY:CHARACTER:Tyrux:DEFAULT_SKIN:DSP_LOGIN_UNLOCK", "INVENTORY:CHARACTER:Tyrux::ACCOUNT_CREATION_UNLOCK",
			"INVENTORY:DECOR:Scaffolding:ACCOUNT_CREATION_UNLOCK" }, Sent());
	}
}
