/*
 * Drives the whole application through StandInEngine to check that the player, character, unlock
 * and time profiles start new, survive a restart, recover from unreadable or unknown-version
 * saves, and react to the options screen. GameSession is the shared harness: FreshDevice points
 * the persistent data path at an empty folder, Start instantiates the application and steps one
 * frame so the profiles load, and End unregisters the saves and resets static state so the next
 * Start behaves like a new process. Tests call them in the order FreshDevice, Start, End, and may
 * repeat End and Start to relaunch on the same device.
 */
using System;
using System.IO;
using System.Reflection;
using BelmeZa;
using OptimizedSerialization;
using UnityEngine;
using Xunit;

/// <summary>
/// A run of the application: the ApplicationManager prefab as the boot scene instantiates it (the profiles' Start
/// registers and loads the saves), and its end, when the objects and the save registrations go.
/// </summary>
public static class GameSession
{
	/// <summary>
	/// Names of the quick saves the profiles register at Start; End unregisters each one so the
	/// next Start can register them again against the same files.
	/// </summary>
	private static readonly string[] s_Saves = { "PlayerProfile", "CharacterProfiles", "Unlocks", "TimeProfile" };

	public static void FreshDevice(string aName)
	{
		// Resetting first clears what the previous session left in the engine; the GUID suffix
		// gives each call a folder no earlier run has written to, so the first Start always finds
		// no saves.
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Path.Combine(Path.GetTempPath(), aName + "-" + Guid.NewGuid().ToString("N"));
	}

	public static GameObject Start()
	{
		GameObject application = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ApplicationManager"));
		// One step lets the instantiated objects run their Start methods, which is when the
		// profiles register and load; without it the profile instances are not ready.
		StandInEngine.Step();
		return application;
	}

	/// <summary>The object of that name under the component's object.</summary>
	public static GameObject Child(Component aRoot, string aName)
	{
		// Passing true includes inactive objects, so hidden buttons are found too; Array.Find
		// returns the first match in hierarchy order.
		return Array.Find(aRoot.GetComponentsInChildren<Transform>(true), aChild => aChild.name == aName).gameObject;
	}

	public static void End()
	{
		foreach (string save in s_Saves)
			ProfileManager.InstanceQuick.Unregister(save, true);
		StandInEngine.Reset();
		LocalizationTests.ForgetLanguage();
		// As in a new process, no scene waits for the managers' launch (a debug scene with its own OnDestroy keeps
		// its handler).
		typeof(ManagerLauncher).GetField("OnManagersLaunched", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}
}

/// <summary>
/// xUnit builds a new instance for each test, so the constructor gives every test its own empty
/// device and Dispose ends the session even when an assertion fails.
/// </summary>
public class ProfileTests : IDisposable
{
	public ProfileTests()
	{
		GameSession.FreshDevice("profile-tests");
	}

	public void Dispose()
	{
		GameSession.End();
	}

	private static string SaveFile(string aName)
	{
		// Rebuilds the quick save's file path from the manager's user folder, the current user,
		// the save name and the manager's extension, so a test can overwrite the file directly
		// between runs.
		return ProfileManager.Instance.PersistentUser + ProfileManager.Instance.CurrentUser + "/" + aName + "_Qu" + ProfileManager.Instance.m_ExtensionFile;
	}

	[Fact]
	public void ProfilesStartNewKeepWhatWasSavedAtTheNextStartAndResetAnUnreadableSave()
	{
		GameSession.Start();
		// On the first run nothing is on disk, so every getter returns the new-profile default:
		// full music volume, no ore, notifications on and no dino chosen; the time check is false
		// because no server time has been set.
		Assert.False(PlayerProfile.Instance.HaveSavedData);
		Assert.Equal((1f, 0, true, ""), (PlayerProfile.Instance.GetMusicVolume(), PlayerProfile.Instance.GetCurrentOreQuantity(), PlayerProfile.Instance.GetNotification(), PlayerProfile.Instance.GetCurrentDino()));
		Assert.False(TimeProfile.Instance.IsDatePassed(new DateTime(2000, 1, 1)));

		Unlocks.Instance.UnlockDino("Tyrux");
		Unlocks.Instance.UnlockDinoSkin("Tyrux", "Tyrux_Gold");
		// Unlocks and CharacterProfiles are written through SaveAll, while the player and time
		// setters below get no save call; the relaunch shows their values reached disk anyway.
		Unlocks.Instance.SaveAll();
		PlayerProfile.Instance.SetCurrentDino("Tyrux");
		PlayerProfile.Instance.SetMusicVolume(0.25f);
		PlayerProfile.Instance.AddOre(7);
		PlayerProfile.Instance.SetTemplateVersion(0, 42);
		PlayerProfile.Instance.AddTutorialDone("Tutorial01");
		CharacterProfiles.Instance.SetCharacterSkin("Tyrux", "Tyrux_Gold");
		CharacterProfiles.Instance.AddCharacterXP("Tyrux", 40);
		// One increase takes the body part to level 2, as the reload check confirms.
		CharacterProfiles.Instance.IncreaseCharacterBodyPartLevel("Tyrux", "3");
		CharacterProfiles.Instance.SaveAll();
		TimeProfile.Instance.SetServerTime(new DateTime(2016, 3, 1, 12, 0, 0));

		GameSession.End();
		// Ending and starting again reloads every profile from the files just written, as a
		// relaunch on the same device would.
		GameSession.Start();

		PlayerProfile player = PlayerProfile.Instance;
		Assert.True(player.HaveSavedData);
		Assert.Equal((0.25f, 7, "Tyrux", 42), (player.GetMusicVolume(), player.GetCurrentOreQuantity(), player.GetCurrentDino(), player.GetTemplateVersion(0)));
		Assert.True(player.IsTutorialDone("Tutorial01"));
		Assert.True(Unlocks.Instance.IsDinoUnlocked("Tyrux"));
		Assert.Equal(new[] { "Tyrux_Gold" }, Unlocks.Instance.GetDinoUnlockedSkins("Tyrux"));
		Assert.Equal(("Tyrux_Gold", 40, 2), (CharacterProfiles.Instance.GetCharacterSkin("Tyrux"), CharacterProfiles.Instance.GetCharacterXP("Tyrux"), CharacterProfiles.Instance.GetCharacterBodyPartLevel("Tyrux", "3")));
		// The restored clock has passed a minute before the time that was set, but not the
		// following day.
		Assert.True(TimeProfile.Instance.IsDatePassed(new DateTime(2016, 3, 1, 11, 59, 0)));
		Assert.False(TimeProfile.Instance.IsDatePassed(new DateTime(2016, 3, 2)));

		// A save that cannot be read starts the profile anew, though the game still counts it as saved data.
		GameSession.End();
		// Only the player file is overwritten, so the unlocks loaded from their own file still
		// show the dino unlocked after the restart.
		File.WriteAllText(SaveFile("PlayerProfile"), "not a save");
		GameSession.Start();
		Assert.True(PlayerProfile.Instance.HaveSavedData);
		Assert.Equal((1f, 0, ""), (PlayerProfile.Instance.GetMusicVolume(), PlayerProfile.Instance.GetCurrentOreQuantity(), PlayerProfile.Instance.GetCurrentDino()));
		Assert.True(Unlocks.Instance.IsDinoUnlocked("Tyrux"));
		// The unreadable file resets the profile without logging an error.
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void AnOlderPlayerSaveStillLoadsAndAnUnknownVersionResetsTheProfile()
	{
		// A version 3 player save, with one census number, written as that version of the game did.
		SaveMethodQuick oldGame = new SaveMethodQuick();
		// Load and reset callbacks are null because only writing is needed; the writer lays out
		// three volumes, the ore count, four selection strings and one template version, in the
		// order the game reads a version 3 player save.
		oldGame.Register("PlayerProfile", null, aWriter =>
		{
			foreach (float volume in new[] { 0.5f, 0.75f, 0f })
				OptzSerializer<float>.Write(aWriter, volume);
			OptzSerializer<int>.Write(aWriter, 12);
			foreach (string selection in new[] { "Tyrux", "Revvit", "", "" })
				OptzSerializer<string>.Write(aWriter, selection);
			OptzSerializer<int>.Write(aWriter, 30);
		}, null, 3, true, false);
		// Writes into the same device folder Start will use, where the game's quick save looks for
		// PlayerProfile.
		oldGame.SaveDataToFile("PlayerProfile", true);

		GameSession.Start();

		PlayerProfile player = PlayerProfile.Instance;
		Assert.True(player.HaveSavedData);
		Assert.Equal((0.5f, 0.75f, 0f, 12), (player.GetMusicVolume(), player.GetSFXVolume(), player.GetVOVolume(), player.GetCurrentOreQuantity()));
		// Only one template version was written, so index 0 reads 30 and index 1 keeps the -1 of a
		// missing entry.
		Assert.Equal(("Tyrux", "Revvit", 30, -1), (player.GetCurrentDino(), player.GetCurrentReptool(), player.GetTemplateVersion(0), player.GetTemplateVersion(1)));
		// The version 3 layout carries no notification flag, and the loaded profile reports it
		// off, unlike the on of a new profile.
		Assert.False(player.GetNotification());

		// A save from a later version than this game knows is dropped for the new profile's values.
		GameSession.End();
		SaveMethodQuick laterGame = new SaveMethodQuick();
		// Version 8 with a single float: the body never matters, since the whole save is discarded
		// in favour of defaults.
		laterGame.Register("PlayerProfile", null, aWriter => OptzSerializer<float>.Write(aWriter, 0.5f), null, 8, true, false);
		laterGame.SaveDataToFile("PlayerProfile", true);
		GameSession.Start();
		// Defaults again: full music volume, notifications on, no template version.
		Assert.Equal((1f, true, -1), (PlayerProfile.Instance.GetMusicVolume(), PlayerProfile.Instance.GetNotification(), PlayerProfile.Instance.GetTemplateVersion(0)));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void SelectionsRefuseLockedItemsAndKeepThePreviousOne()
	{
		GameSession.Start();
		PlayerProfile player = PlayerProfile.Instance;
		// Only one dino and one prop are unlocked; every other selection below names something
		// locked.
		Unlocks.Instance.UnlockDino("Tyrux");
		Unlocks.Instance.UnlockProp("Scaffolding");

		player.SetCurrentDino("Tyrux");
		player.SetCurrentDino("Ton-Ton");
		player.SetCurrentReptool("Revvit");
		player.SetCurrentDecorLeft("Scaffolding");
		player.SetCurrentDecorLeft("TarPit");
		player.SetCurrentDecorRight("");

		// Worked through: the locked dino leaves the unlocked one chosen, the locked reptool
		// leaves it empty, the locked decor keeps the unlocked prop, and an empty right decor
		// stays empty.
		Assert.Equal(("Tyrux", "", "Scaffolding", ""), (player.GetCurrentDino(), player.GetCurrentReptool(), player.GetCurrentDecorLeft(), player.GetCurrentDecorRight()));
	}

	[Fact]
	public void TheServerClockRunsOnSavesEveryFewSecondsAndOnlyAServerDateMarksItAsFromTheServer()
	{
		GameSession.Start();
		TimeProfile clock = TimeProfile.Instance;
		DateTime server = new DateTime(2016, 3, 1, 12, 0, 0);
		// No time counts as from the server until SetServerTime is called.
		Assert.False(clock.IsTimeFromServerSetted);

		clock.SetServerTime(server);

		Assert.True(clock.IsTimeFromServerSetted);
		Assert.False(clock.IsDatePassed(server));
		// The clock must advance on its own: not past the set time at the moment it is set, it
		// passes the set time plus 59.5 seconds within 2000 frames.
		Assert.True(StandInEngine.RunUntil(() => clock.IsDatePassed(server.AddSeconds(59.5)), 2000));

		GameSession.End();
		GameSession.Start();
		// After a relaunch the flag is false again, since only SetServerTime sets it, yet the
		// loaded clock lies between 59.5 and 61 seconds past the set time, so what was saved
		// followed the running clock.
		Assert.False(TimeProfile.Instance.IsTimeFromServerSetted);
		Assert.True(TimeProfile.Instance.IsDatePassed(server.AddSeconds(59.5)));
		Assert.False(TimeProfile.Instance.IsDatePassed(server.AddSeconds(61)));
	}

	[Fact]
	public void TheOptionsToggleUnregistersAndRegistersPushNotificationsAndTheNextStartKeepsTheChoice()
	{
		GameSession.Start();
		RData optionsView = EScreenMap.Value[EScreen.Option].m_Screen;
		Coroutine<UIScreen> show = ScreenManager.Instance.ShowAndGetScreen(optionsView);
		StandInEngine.Step();
		OptionMenu options = (OptionMenu)show.Value;
		GameObject toggle = options.m_Notification.gameObject;
		PushNotificationsAndroid device = PushNotificationsManager.Instance.GetComponent<PushNotificationsAndroid>();
		// A new profile has notifications on, yet the device is not registered after boot.
		Assert.True(toggle.GetComponent<UIToggle>().value);
		Assert.False(device.IsRegistered);

		// Each click flips the profile flag and registers or unregisters the device to match: off,
		// on, then off again.
		UICamera.Notify(toggle, "OnClick", null);
		Assert.False(PlayerProfile.Instance.GetNotification());
		Assert.False(device.IsRegistered);
		UICamera.Notify(toggle, "OnClick", null);
		Assert.True(PlayerProfile.Instance.GetNotification());
		Assert.True(device.IsRegistered);
		UICamera.Notify(toggle, "OnClick", null);
		Assert.False(device.IsRegistered);
		UICamera.Notify(GameSession.Child(options, "Back"), "OnClick", null);
		// One step lets the Back click finish removing the screen.
		StandInEngine.Step();
		Assert.False(ScreenManager.Instance.ContainsScreen(optionsView));

		GameSession.End();
		GameSession.Start();
		// The last click left notifications off and the relaunch loads that choice; turning them
		// on through the profile registers the device without the options screen.
		Assert.False(PlayerProfile.Instance.GetNotification());
		PlayerProfile.Instance.SetNotification(true);
		Assert.True(PushNotificationsManager.Instance.GetComponent<PushNotificationsAndroid>().IsRegistered);
		Assert.Empty(StandInEngine.Errors);
	}
}
