using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using BelmeZa;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.versioning.census;
using UnityEngine;
using Xunit;

/// <summary>
/// The game booted against the shipped cdn/ (served on loopback) and taken to the garage interior, the scene the host's
/// builder makes, the way the title's Play does.
/// </summary>
public sealed class Garage : IDisposable
{
	public const int MAX_FRAMES = 3000;
	private static readonly string[] s_Saves = { "PlayerProfile", "CharacterProfiles", "Unlocks", "TimeProfile" };

	private readonly string m_Root = Path.Combine(Path.GetTempPath(), "garage-tests-" + Guid.NewGuid().ToString("N"));
	private readonly string m_ShippedCdn;
	private readonly BootTests.FolderServer m_Server;

	public Garage([CallerFilePath] string aThisFile = null)
	{
		m_ShippedCdn = Cdn.m_CDNTemplate;
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Path.Combine(m_Root, "persistent");
		StandInEngine.SceneBuilders[Program.FIRST_SCENE] = Program.BuildFirstScene;
		StandInEngine.SceneBuilders[Program.GARAGE_INTERIOR_SCENE] = Program.BuildGarageInterior;
		typeof(AppVersionVerificator).GetField("m_AppVersionConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		m_Server = new BootTests.FolderServer(Path.Combine(Path.GetDirectoryName(aThisFile), "..", "..", "cdn"));
		Cdn.m_CDNTemplate = m_Server.Url;
		StandInEngine.LoadScene(Program.FIRST_SCENE);
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "TitleScreen", MAX_FRAMES));
	}

	private static CensusInfo Cdn
	{
		get { return ServerConnectionsAcess.Instance.m_Servers[0].m_Server.m_CensusInfo[0]; }
	}

	public void Dispose()
	{
		StandInEngine.Reset();
		foreach (string save in s_Saves)
			ProfileManager.InstanceQuick.Unregister(save, true);
		m_Server.Dispose();
		StandInEngine.SceneBuilders.Remove(Program.GARAGE_INTERIOR_SCENE);
		Cdn.m_CDNTemplate = m_ShippedCdn;
		CensusCache.Instance.Clear();
		TemplateManager.Instance.TemplateCache.Clear();
		Directory.Delete(m_Root, true);
	}

	/// <summary>Changes to the garage interior as the title's Play does, and waits for the HUD's first screen.</summary>
	public void Enter()
	{
		MonoSingleton<LoadingTransitionManager>.Instance.ChangeScene(new RData(string.Empty, Program.GARAGE_INTERIOR_SCENE, typeof(UnityEngine.Object)));
		Assert.True(StandInEngine.RunUntil(() => GarageInteriorLevelController.IsInstantiated && Hud != null && !Hud.m_IsShowing, MAX_FRAMES));
	}

	public static GarageInsideHudFlow Hud
	{
		get { return GarageInteriorLevelController.IsInstantiated ? GarageInteriorLevelController.Instance.HudFlow : null; }
	}

	public static T Screen<T>() where T : UIScreen
	{
		return ScreenManager.Instance.GetComponentInChildren<T>();
	}

	public static GarageInteriorLevelController Level
	{
		get { return GarageInteriorLevelController.Instance; }
	}

	public static UIButton Button(Component aScreen, string aName)
	{
		return Array.Find(aScreen.GetComponentsInChildren<UIButton>(true), aButton => aButton.name == aName);
	}

	/// <summary>Taps a button of a screen through NGUI's event entry.</summary>
	public static void Tap(Component aScreen, string aButton)
	{
		UICamera.Notify(Button(aScreen, aButton).gameObject, "OnClick", null);
	}

	/// <summary>The carousel's card of a character.</summary>
	public static ContentCharacterSelectionScroll Card(string aCharacter)
	{
		return Array.Find(Screen<CharacterSelectionScreen>().GetComponentsInChildren<ContentCharacterSelectionScroll>(), aCard => aCard.Character.Name == aCharacter);
	}

	/// <summary>Taps a character's card, then waits until its care screen is open and its greeting is over.</summary>
	public static GarageInsideInteraction Play(string aCharacter)
	{
		UICamera.Notify(Card(aCharacter).m_ColliderTriggerGO[0], "OnClick", null);
		return WaitForCare();
	}

	public static GarageInsideInteraction WaitForCare()
	{
		Assert.True(StandInEngine.RunUntil(() => Screen<GarageInsideInteraction>() != null && Button(Screen<GarageInsideInteraction>(), "Back").isEnabled, MAX_FRAMES));
		return Screen<GarageInsideInteraction>();
	}
}

public class GarageInsideTests
{
	[Fact]
	public void PlayingACharacterOpensItsCareAndBackReturnsToTheChoice()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			GarageInteriorLevelController level = Garage.Level;
			Vector3 defaultView = level.m_MainCamera.transform.position;
			Assert.Equal("TyruxDefault", Garage.Card("Tyrux").Actor.Name);

			GarageInsideInteraction care = Garage.Play("Tyrux");
			Assert.Null(Garage.Screen<CharacterSelectionScreen>());
			Assert.Equal("10", care.m_QuantityOreLabel.text);
			Assert.True(Garage.Button(care, "Feed").isEnabled);
			Assert.Equal(new Vector3(0f, 2f, -6f), level.m_MainCamera.transform.position);
			Assert.True(level.m_DinoLoader.IsActorLoaded);
			Assert.Equal("Revvit", level.m_ReptoolLoader.CharacterName);
			Assert.False(level.m_DinoLoader.InteractStarter.enabled);
			Assert.Equal("Tyrux", PlayerProfile.Instance.GetCurrentDino());

			Garage.Tap(care, "Back");
			Assert.True(StandInEngine.RunUntil(() => Garage.Screen<CharacterSelectionScreen>() != null && !Garage.Hud.m_IsShowing, Garage.MAX_FRAMES));
			Assert.False(level.m_DinoLoader.IsInit);
			StandInEngine.RunFrames(60);
			Assert.Equal(defaultView, level.m_MainCamera.transform.position);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void ThePlayAreaButtonTakesTheDinoOutAndComingBackOpensItsCareAtOnce()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			GarageInsideInteraction care = Garage.Play("Tyrux");
			ActorLogic dino = Garage.Level.m_DinoLoader;
			Garage.Tap(care, "PlayArea");
			StandInEngine.RunFrames(5);
			Assert.True(dino.m_ActorBundleLoader.CurrentAnimator.GetBool("MoveBool"));
			Assert.True(dino.transform.position.z > 0f);
			Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "GaragePlayArea", Garage.MAX_FRAMES));

			// The play area's way back: the flag, then the same scene change.
			ChangeSceneInfo.IsChangeFromPlayArea = true;
			garage.Enter();
			Assert.Null(Garage.Screen<CharacterSelectionScreen>());
			Assert.Equal("Tyrux", Garage.WaitForCare() != null ? Garage.Level.m_DinoLoader.CharacterName : null);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void OptionsOpenOverTheChoiceAndCloseLeavesForTheTitle()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			CharacterSelectionScreen choice = Garage.Screen<CharacterSelectionScreen>();
			Garage.Tap(choice, "Option");
			Assert.True(StandInEngine.RunUntil(() => Garage.Screen<OptionMenu>() != null, Garage.MAX_FRAMES));
			Garage.Tap(Garage.Screen<OptionMenu>(), "Back");
			StandInEngine.RunFrames(2);
			Assert.Null(Garage.Screen<OptionMenu>());

			Garage.Tap(choice, "Close");
			Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "TitleScreen", Garage.MAX_FRAMES));
			Assert.Null(Garage.Screen<CharacterSelectionScreen>());
			Assert.Empty(StandInEngine.Errors);
		}
	}
}
