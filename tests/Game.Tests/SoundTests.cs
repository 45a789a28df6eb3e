/*
 * Checks the audio path through its public calls: each test starts a session, loads the music,
 * effects and global voice-over banks, plays sounds, and reads the volumes of the live
 * AudioSources. xUnit makes a new instance per test, so FreshDevice runs before every test and End
 * after it. LoadBanks must follow GameSession.Start, because it drives the AudioManager and
 * VoiceOverPlayer instances through one coroutine and steps until that coroutine reports done.
 * Volumes come from PlayerProfile or from the options sliders, and are expected on each source
 * according to its category.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using com.garrarel.dinotrux.config.@global;
using UnityEngine;
using Xunit;

public class SoundTests : IDisposable
{
	public SoundTests()
	{
		GameSession.FreshDevice("sound-tests");
	}

	public void Dispose()
	{
		GameSession.End();
	}

	// The banks the boot loads: MainMusic and UISFX from the ESoundBankMap, then the config's global voice-over banks.
	private static void LoadBanks()
	{
		// GameTemplates.Load empties the template cache first, so only this global config exists.
		// GetListGlobalVO reads its one voice-over path inside Load, so it has to be in place
		// before the coroutine starts.
		GameTemplates.Load(("global", typeof(TGlobalConfig), "{\"globalDataVOPath\":[\"Sounds/VO/GlobalVO\"]}"));
		List<SoundBankInfo> banks = new List<SoundBankInfo> { ResourcesPaths.SoundBankInfoFromSoundBank(SoundBank.MainMusic), ResourcesPaths.SoundBankInfoFromSoundBank(SoundBank.UISFX) };
		// MainMusic is expected to map to Music and UISFX to SFX, so the category volumes set
		// later reach the right sounds.
		Assert.Equal(new[] { "Music", "SFX" }, banks.Select(aBank => aBank.m_Category));
		bool done = false;
		// The coroutine runs on AudioManager's MonoBehaviour, and done only flips after the last
		// voice bank. The assertion fails if that has not happened within RunUntil's limit.
		AudioManager.Instance.StartCoroutine(Load(banks, () => done = true));
		Assert.True(StandInEngine.RunUntil(() => done, 10));
	}

	private static IEnumerator Load(List<SoundBankInfo> aBanks, Action aDone)
	{
		// The music and effect banks finish before any voice bank starts, and the voice banks then
		// load one at a time in config order.
		yield return AudioManager.Instance.LoadSoundBanks(aBanks);
		foreach (RData voBank in TGlobalConfigHelper.GetListGlobalVO())
			yield return VoiceOverPlayer.Instance.LoadSoundBankByRdata(voBank);
		aDone();
	}

	// The volumes of the sounds of that audio ID playing now.
	private static float[] Playing(string aAudioID)
	{
		// FindObjectsOfTypeAll also returns inactive objects, hence the null check. The result is
		// an empty array when the ID is not playing, which the Assert.Empty checks rely on.
		return Resources.FindObjectsOfTypeAll<AudioObject>().Where(aSound => aSound != null && aSound.audioID == aAudioID && AudioController.IsPlaying(aAudioID))
			.Select(aSound => aSound.GetComponent<AudioSource>().volume).ToArray();
	}

	[Fact]
	public void BanksLoadAndMusicEffectsAndVoicesPlayAtTheirCategoryVolumes()
	{
		GameSession.Start();
		LoadBanks();
		Assert.True(AudioController.IsValidAudioID("Music_MainMenu_Intro") && AudioController.IsValidAudioID("Button") && AudioController.IsValidAudioID("OreAdded"));
		// Each category gets a distinct value, so each sound's volume shows which category scaled
		// it.
		PlayerProfile.Instance.SetMusicVolume(0.5f);
		PlayerProfile.Instance.SetSFXVolume(0.25f);
		PlayerProfile.Instance.SetVOVolume(0.75f);
		GameObject button = new GameObject("PlayButton", typeof(UIButton));
		button.AddComponent<ButtonPlaySound>().m_SoundToPlay = ESoundFX.Button;

		// The music, the button click sent through UICamera.Notify, and the voice line all start
		// before any Step, so their volumes are read in the same frame.
		AudioManager.Instance.StopMusic(1f);
		AudioManager.Instance.PlayMusic(EMusic.Music_MainMenu_Intro.ToString(), 1f, 0f, 0f);
		UICamera.Notify(button, "OnClick", null);
		VoiceOverPlayer.Instance.PlayVO(EVoiceOver.OreAdded.ToString());

		Assert.Equal(new[] { 0.5f }, Playing("Music_MainMenu_Intro"));
		Assert.Equal(new[] { 0.25f }, Playing("Button"));
		Assert.Equal(new[] { 0.75f }, Playing("OreAdded"));
		// This waits for the OreAdded line to end. By then the short Button effect is expected to
		// be gone as well.
		Assert.True(StandInEngine.RunUntil(() => !VoiceOverPlayer.Instance.IsVoPlaying("OreAdded"), 40));
		Assert.Empty(Playing("Button"));

		// After one Step the new track replaces the intro and still plays at the music volume of
		// 0.5.
		AudioManager.Instance.PlayMusic(EMusic.Music_General_Garage.ToString());
		StandInEngine.Step();
		Assert.Empty(Playing("Music_MainMenu_Intro"));
		Assert.Equal(new[] { 0.5f }, Playing("Music_General_Garage"));
		AudioManager.Instance.StopMusic();
		StandInEngine.Step();
		Assert.False(AudioController.IsPlaying("Music_General_Garage"));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheOptionsSlidersSetTheVolumeOfTheMusicPlayingAndTheNextStartKeepsIt()
	{
		GameSession.Start();
		LoadBanks();
		AudioManager.Instance.PlayMusic(EMusic.Music_MainMenu_Intro.ToString());
		// ShowAndGetScreen returns a Coroutine<UIScreen>, and its Value is only read after a Step.
		Coroutine<UIScreen> show = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.Option].m_Screen);
		StandInEngine.Step();
		OptionMenu options = (OptionMenu)show.Value;
		// The music slider starts at 1 on a fresh device.
		Assert.Equal(1f, options.m_Music.value);

		// Setting the slider values changes the music already playing at once, with no Step in
		// between. The voice-over value of 0 gives the next line a volume of 0.
		options.m_Music.value = 0.2f;
		options.m_VO.value = 0f;

		Assert.Equal(new[] { 0.2f }, Playing("Music_MainMenu_Intro"));
		VoiceOverPlayer.Instance.PlayVO(EVoiceOver.VO_Quotes_Dstructs_02.ToString());
		Assert.Equal(new[] { 0f }, Playing("VO_Quotes_Dstructs_02"));
		// Back is clicked before the session ends and starts again. The restarted intro playing at
		// 0.2 shows that the music setting outlived the session.
		UICamera.Notify(GameSession.Child(options, "Back"), "OnClick", null);

		GameSession.End();
		GameSession.Start();
		LoadBanks();
		AudioManager.Instance.PlayMusic(EMusic.Music_MainMenu_Intro.ToString());
		Assert.Equal(new[] { 0.2f }, Playing("Music_MainMenu_Intro"));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ANewLineStopsTheOnePlayingAndAVoiceBankStaysUntilItsLastLoaderLetsItGo()
	{
		GameSession.Start();
		LoadBanks();
		// A second loader of the global voice-over bank, as a character loading the same bank would be.
		RData globalVO = new RData("Sounds/VO", "GlobalVO", typeof(GameObject));

		// Starting a second voice line stops the first one.
		VoiceOverPlayer.Instance.PlayVO(EVoiceOver.OreAdded.ToString());
		VoiceOverPlayer.Instance.PlayVO(EVoiceOver.VO_Quotes_Dstructs_02.ToString());
		Assert.False(VoiceOverPlayer.Instance.IsVoPlaying("OreAdded"));
		Assert.True(VoiceOverPlayer.Instance.IsVoPlaying("VO_Quotes_Dstructs_02"));

		// This is the bank's second loader, so one unload leaves OreAdded valid. The second
		// unload, matching the load in LoadBanks, removes it.
		VoiceOverPlayer.Instance.LoadSoundBankByRdata(globalVO);
		VoiceOverPlayer.Instance.UnloadSoundBankByRdata(globalVO);
		StandInEngine.Step();
		Assert.True(AudioController.IsValidAudioID("OreAdded"));
		VoiceOverPlayer.Instance.UnloadSoundBankByRdata(globalVO);
		StandInEngine.Step();
		Assert.False(AudioController.IsValidAudioID("OreAdded"));
		// Once the bank is gone, PlaySound of its ID gives null, and loading a bank that does not
		// exist gives null instead of throwing.
		Assert.Null(AudioManager.Instance.PlaySound("OreAdded"));
		Assert.Null(VoiceOverPlayer.Instance.LoadSoundBankByRdata(new RData("Sounds/VO", "Missing", typeof(GameObject))));
	}
}
