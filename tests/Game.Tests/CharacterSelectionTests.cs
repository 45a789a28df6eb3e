/*
 * Tests the character selection screen by driving it through the Garage helper. They enter the
 * garage, tap cards and skin arrows, and step frames with StandInEngine. Then they check the name
 * label, the lock and coming-soon markers, which actor the care level loaded, and what the
 * profiles saved. Each test owns its Garage in a using block, so its Dispose ends the session even
 * when an assertion fails. Choice and Popup are looked up again on every read, because screens are
 * created and destroyed between frames.
 */
using System;
using BelmeZa;
using com.garrarel.dinotrux.character;
using UnityEngine;
using Xunit;

/// <summary>
/// The garage's character carousel: the shipped characters with their skins, states and messages, more info, and which
/// choice loads a character.
/// </summary>
public class CharacterSelectionTests
{
	/// <summary>
	/// Looked up on every read, so it is null once the screen has gone and no test keeps a
	/// reference to a destroyed screen.
	/// </summary>
	private static CharacterSelectionScreen Choice
	{
		get { return Garage.Screen<CharacterSelectionScreen>(); }
	}

	/// <summary>
	/// Null while no message popup is shown; TapCard relies on that to tell an accepted tap from a
	/// refused one.
	/// </summary>
	private static DefaultMessagePopupSceen Popup
	{
		get { return Garage.Screen<DefaultMessagePopupSceen>(); }
	}

	// Taps a card and answers the message it gives, if any; the text of that message.
	private static string TapCard(string aCharacter)
	{
		// Sends OnClick to the card's first collider trigger object, as the UI camera does on a
		// touch; the three frames give the card's handler and any popup time to appear.
		UICamera.Notify(Garage.Card(aCharacter).m_ColliderTriggerGO[0], "OnClick", null);
		StandInEngine.RunFrames(3);
		// No popup means the tap was accepted, and the caller goes on to wait for the care screen.
		if (Popup == null)
			return null;
		string text = Popup.m_TextLabel.text;
		// Answers with OK and then checks that the popup is gone, so the next tap cannot find a
		// leftover popup and read its text.
		Garage.Tap(Popup, "OK");
		StandInEngine.RunFrames(2);
		Assert.Null(Popup);
		return text;
	}

	[Fact]
	public void TheCarouselShowsTheCharactersAndTheirSkinsAndOnlyAnUnlockedOneIsPlayed()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			// The expected order is the order of the scroll's card children: Tyrux first, then
			// Revvit.
			Assert.Equal(new[] { "Tyrux", "Revvit" }, Array.ConvertAll(Choice.GetComponentsInChildren<ContentCharacterSelectionScroll>(), c => c.Character.Name));
			ContentCharacterSelectionScroll tyrux = Garage.Card("Tyrux");
			// Waits for the MoreInfo button to become enabled and treats that as the first card
			// being ready; the name label, the actor loader and the background colour are only
			// checked after it.
			Assert.True(StandInEngine.RunUntil(() => Garage.Button(Choice, "MoreInfo").isEnabled, Garage.MAX_FRAMES));
			Assert.Equal("Ty Rux", Choice.m_CharacterNameLabel.text);
			Assert.True(tyrux.m_ActorBundleLoader.IsLoaded);
			// The background must match the actor template's characterSelectionBgColor once
			// TemplateUtils.ToColor has converted it.
			Assert.Equal(TemplateUtils.ToColor(tyrux.Actor.characterSelectionBgColor), Choice.m_ColorBg[0].color);

			// The golden skin: only a signed-in player gets it, and the message says so.
			Garage.Tap(Choice, "NextSkin");
			StandInEngine.RunFrames(3);
			// One NextSkin from the default skin lands on the golden skin, and the lock object is
			// shown.
			Assert.Equal(("TyruxGold", "Golden Ty Rux", true), (tyrux.Actor.Name, Choice.m_CharacterNameLabel.text, tyrux.m_LockGO.activeSelf));
			Assert.Equal(Localizer.GetString(LocalizationContent_UI.UI_SKIN_NOT_UNLOCKED_GO_DSP_TEXT), TapCard("Tyrux"));
			// A refused tap must leave the level's DinoLoader uninitialised, so no dino was loaded
			// behind the message.
			Assert.False(Garage.Level.m_DinoLoader.IsInit);

			// The skins go round.
			Garage.Tap(Choice, "NextSkin");
			StandInEngine.RunFrames(3);
			Assert.Equal(("TyruxDefault", false), (tyrux.Actor.Name, tyrux.m_LockGO.activeSelf));
			// Two BackSkin taps in a row from the default skin go default to golden to default,
			// which shows that wrapping works backwards too.
			Garage.Tap(Choice, "BackSkin");
			Garage.Tap(Choice, "BackSkin");
			StandInEngine.RunFrames(3);
			Assert.Equal("TyruxDefault", tyrux.Actor.Name);

			// A null result means no popup, so the tap was accepted; WaitForCare returns once the
			// care screen is up, and by then DinoLoader holds the chosen skin.
			Assert.Null(TapCard("Tyrux"));
			Garage.WaitForCare();
			Assert.Equal("TyruxDefault", Garage.Level.m_DinoLoader.ActorName);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void ASkinIsComingSoonUntilItsDateLockedUntilUnlockedAndThenPlayedAndKept()
	{
		using (Garage garage = new Garage())
		{
			// The server's clock says the golden skin is announced but not out.
			TimeProfile.Instance.SetServerTime(new DateTime(2016, 3, 1, 0, 0, 0, DateTimeKind.Utc));
			garage.Enter();
			Garage.Tap(Choice, "NextSkin");
			StandInEngine.RunFrames(3);
			Assert.True(Garage.Card("Tyrux").m_ComingSoonGO.activeSelf);
			// A coming-soon skin gives its own message, which differs from the locked-skin message
			// checked further on.
			Assert.Equal(Localizer.GetString(LocalizationContent_UI.UI_CHARACTER_NOT_AVAILABLE_YET_TEXT), TapCard("Tyrux"));

			// Out, but locked; a skin no sign-in gives gets the plain message.
			TimeProfile.Instance.SetServerTime(new DateTime(2016, 7, 1, 0, 0, 0, DateTimeKind.Utc));
			TContentCreationConfigHelper.SpecialActorUnlockedsLogged.Clear();
			// The card already shows the golden skin, so two NextSkin taps go golden to default to
			// golden and redraw it under the new server time.
			Garage.Tap(Choice, "NextSkin");
			Garage.Tap(Choice, "NextSkin");
			StandInEngine.RunFrames(3);
			Assert.True(Garage.Card("Tyrux").m_LockGO.activeSelf);
			Assert.Equal(Localizer.GetString(LocalizationContent_UI.UI_CHARACTER_NOT_UNLOCKED_TEXT), TapCard("Tyrux"));

			// Unlocked (as a sign-in does), it plays, and the choice is kept for the next visit.
			Unlocks.Instance.UnlockDinoSkin("Tyrux", "TyruxGold");
			Garage.Tap(Choice, "NextSkin");
			Garage.Tap(Choice, "NextSkin");
			StandInEngine.RunFrames(3);
			Assert.False(Garage.Card("Tyrux").m_LockGO.activeSelf);
			Assert.Null(TapCard("Tyrux"));
			GarageInsideInteraction care = Garage.WaitForCare();
			Assert.Equal("TyruxGold", Garage.Level.m_DinoLoader.ActorName);
			// The choice is stored per character in CharacterProfiles, which is where the card
			// reads it on the next visit.
			Assert.Equal("TyruxGold", CharacterProfiles.Instance.GetCharacterSkin("Tyrux"));
			Garage.Tap(care, "Back");
			// Going back has finished once the selection screen exists, the HUD no longer reports
			// showing, and the Tyrux card exists again.
			Assert.True(StandInEngine.RunUntil(() => Choice != null && !Garage.Hud.m_IsShowing && Garage.Card("Tyrux") != null, Garage.MAX_FRAMES));
			Assert.Equal("TyruxGold", Garage.Card("Tyrux").Actor.Name);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void MoreInfoTellsAboutTheCharacterWithItsVoiceAndCloses()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			Assert.True(StandInEngine.RunUntil(() => Garage.Button(Choice, "MoreInfo").isEnabled, Garage.MAX_FRAMES));
			Garage.Tap(Choice, "MoreInfo");
			CharacterMoreInfoScreen info = null;
			// The assignment inside the lambda keeps the screen found on the last frame, so info
			// is usable after the wait.
			Assert.True(StandInEngine.RunUntil(() => (info = Garage.Screen<CharacterMoreInfoScreen>()) != null, Garage.MAX_FRAMES));
			StandInEngine.RunFrames(3);
			Assert.Equal(("Ty Rux", "Jaws", "Revvit fixes him."), (info.m_CharacterName.text, info.m_Panel1Title.text, info.m_Panel3Text.text));
			Assert.True(VoiceOverPlayer.Instance.IsVoPlaying("VO_Tyrux_MoreInfo"));
			// While the info screen is open, the selection screen's HUD camera is turned off; it
			// comes back on only after Close.
			Assert.False(Choice.m_HudCamera.activeSelf);

			Garage.Tap(info, "Close");
			StandInEngine.RunFrames(2);
			Assert.Null(Garage.Screen<CharacterMoreInfoScreen>());
			// Closing the info screen must also stop its voice-over.
			Assert.False(VoiceOverPlayer.Instance.IsVoPlaying("VO_Tyrux_MoreInfo"));
			Assert.True(Choice.m_HudCamera.activeSelf);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void TheReptoolIsCaredForWithoutTheDinoOnlyButtons()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			// Scrolls the carousel to index 1, which is the Revvit card in the order the first
			// test checks.
			Choice.m_Scroll.ScrollTo(1, 0f);
			StandInEngine.RunFrames(2);
			GarageInsideInteraction care = Garage.Play("Revvit");
			// A reptool loads through ReptoolLoader only; DinoLoader staying uninitialised shows
			// that no dino came with it.
			Assert.Equal(("Revvit", false), (Garage.Level.m_ReptoolLoader.CharacterName, Garage.Level.m_DinoLoader.IsInit));
			// The Repair and PlayArea buttons are switched off entirely for a reptool, while Feed
			// stays usable.
			Assert.False(Garage.Button(care, "Repair").gameObject.activeSelf);
			Assert.False(Garage.Button(care, "PlayArea").gameObject.activeSelf);
			Assert.True(Garage.Button(care, "Feed").isEnabled);
			// The chosen reptool is saved as the player's current reptool.
			Assert.Equal("Revvit", PlayerProfile.Instance.GetCurrentReptool());
			Assert.Empty(StandInEngine.Errors);
		}
	}
}
