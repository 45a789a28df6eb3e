/*
 * Exercises the PopupManager's popups and the parental gate, in the game booted to its title. Each
 * popup is shown through the manager and waited for. Its buttons are then tapped, and the
 * callbacks' reports are collected in a list. The gate's question is read back into digits through
 * the localized number words, so the tests can answer it right or wrong on purpose.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The popups of the PopupManager and the parental gate, in the game booted to its title scene.
/// </summary>
public class PopupTests : MenuGame
{
	// Shows the parental gate; its answer goes to the list.
	private static ParentZonePopupScreen Gate(List<bool> aAnswers)
	{
		// Only the first argument of the callback, whether the answer was right, is recorded.
		PopupManager.Instance.ShowParentZonePopup((aRight, aParams) => aAnswers.Add(aRight));
		ParentZonePopupScreen gate = WaitFor<ParentZonePopupScreen>();
		// Waits for all ten keypad keys, then steps once more so they can be clicked.
		Assert.True(StandInEngine.RunUntil(() => gate.GetComponentsInChildren<ParentZoneButtonItem>().Length == 10, 10));
		StandInEngine.Step();
		return gate;
	}

	// Taps the keypad key that reads the digit.
	private static void Key(ParentZonePopupScreen aGate, int aDigit)
	{
		// Finds the key by its label rather than its position, and expects exactly one key for
		// each digit.
		UICamera.Notify(aGate.GetComponentsInChildren<ParentZoneButtonItem>().Single(aKey => aKey.m_LabelText.text == aDigit.ToString()).gameObject, "OnClick", null);
	}

	// The digits the gate asks, read from its words.
	private static int[] Asked(ParentZonePopupScreen aGate)
	{
		// Splits the question on ", " and maps each word back to the digit whose localized
		// PARENT_QUESTION_ string equals it. A word matching no digit, or more than one, makes
		// Single throw.
		return aGate.m_QuestionLabel.text.Split(", ").Select(aWord => Enumerable.Range(0, 10).Single(aDigit => Localizer.GetString(LocalizationSection.dino_parent, "PARENT_QUESTION_" + aDigit) == aWord)).ToArray();
	}

	[Fact]
	public void TheParentalGateAsksFourDigitsInWordsAndTheRightKeysPassIt()
	{
		Title();
		List<bool> answers = new List<bool>();
		ParentZonePopupScreen gate = Gate(answers);
		Assert.Equal(("Parents only", "Tap these numbers in order:"), (gate.m_TitleLabel.text, gate.m_SubTitleLabel.text));
		int[] asked = Asked(gate);
		Assert.Equal(4, asked.Length);

		foreach (int digit in asked)
			Key(gate, digit);

		// The answer line shows the tapped digits separated by spaces.
		Assert.Equal(string.Join(" ", asked), gate.m_AnswerLabel.text);
		Assert.Equal(new[] { true }, answers);
		StandInEngine.Step();
		Assert.Null(Shown<ParentZonePopupScreen>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheGateFailsOnAWrongDigitOnlyAfterTheFourthKeyAndOnCancel()
	{
		Title();
		List<bool> answers = new List<bool>();
		ParentZonePopupScreen gate = Gate(answers);
		int[] asked = Asked(gate);
		Key(gate, asked[0]);
		// (asked[1] + 1) % 10 is always a different digit; 9, for example, gives 0.
		Key(gate, (asked[1] + 1) % 10);
		Key(gate, asked[2]);
		// A wrong digit gives no answer until the fourth key.
		Assert.Empty(answers);
		Key(gate, asked[3]);
		Assert.Equal(new[] { false }, answers);

		StandInEngine.Step();
		// Cancel on a fresh gate reports false as well and closes it.
		Tap(Gate(answers), "Cancel");
		Assert.Equal(new[] { false, false }, answers);
		Assert.Null(Shown<ParentZonePopupScreen>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void EachPopupShowsItsTextsAndReportsItsButtonToItsCaller()
	{
		Title();
		PopupManager popups = PopupManager.Instance;
		List<string> heard = new List<string>();
		object[] param = { "p" };

		popups.ShowDefaultMessagePopup("Title", "Text", "OK", aParams => heard.Add("message " + aParams[0]), param);
		DefaultMessagePopupSceen message = WaitFor<DefaultMessagePopupSceen>();
		Assert.Equal(("Title", "Text", "OK"), (message.m_TitleLabel.text, message.m_TextLabel.text, message.m_ButtonLabel.text));
		Tap(message, "OK");

		popups.ShowDefaultConfirmationPopup("Sure?", "Text", "Yes", "No", (aOk, aParams) => heard.Add("confirm " + aOk), param);
		Tap(WaitFor<ConfirmMessagePopupSceen>(), "OK");
		popups.ShowDefaultConfirmationPopup("Sure?", "Text", "Yes", "No", (aOk, aParams) => heard.Add("confirm " + aOk), param);
		Tap(WaitFor<ConfirmMessagePopupSceen>(), "Cancel");

		popups.ShowServerConnectionPopup((aServer, aParams) => heard.Add("server " + aServer));
		Tap(WaitFor<ServerConnectionPopupSceen>(), "Staging");

		popups.ShowLeaveAppConfirmationPopup(aParams => heard.Add("leave " + aParams[0]), param);
		Tap(WaitFor<LeaveAppConfirmationPopup>(), "Cancel");
		popups.ShowLeaveAppConfirmationPopup(aParams => heard.Add("leave " + aParams[0]), param);
		Tap(WaitFor<LeaveAppConfirmationPopup>(), "Confirm");

		popups.ShowLoadingPopup("Loading", aParams => heard.Add("loaded " + aParams[0]), param);
		Assert.Equal("Loading", WaitFor<LoadingPopupSceen>().m_TextLabel.text);
		popups.HideLoadingPopup();
		Assert.Null(Shown<LoadingPopupSceen>());
		// The loading popup calls back once it is gone, at the end of the frame.
		Assert.Equal(new[] { "message p", "confirm True", "confirm False", "server STAGING", "leave p" }, heard);
		StandInEngine.Step();
		Assert.Equal("loaded p", heard.Last());
		Assert.Null(Shown<PopupScreen>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ANewPopupReplacesTheOneShownAndHideAllTakesOnlyTheDefaultOnes()
	{
		Title();
		PopupManager popups = PopupManager.Instance;
		popups.ShowInternetConnectionNotAvailablePopup(null);
		WaitFor<InternetConnectionNotAvailablePopupScreen>();
		popups.ShowDefaultMessagePopup("Title", "Text", "OK");
		WaitFor<DefaultMessagePopupSceen>();
		// Showing the message popup took the connection popup away.
		Assert.Null(Shown<InternetConnectionNotAvailablePopupScreen>());
		Assert.True(popups.IsPopupShown());

		// Hide-all takes the message, confirmation and loading popups, not the others; hiding the layer takes all.
		popups.HideLastPopup();
		Assert.False(popups.IsPopupShown());
		popups.ShowLeaveAppConfirmationPopup(null);
		WaitFor<LeaveAppConfirmationPopup>();
		popups.HideLastPopup();
		// HideLastPopup leaves the leave-app popup on screen; HideLayer removes it.
		Assert.NotNull(Shown<LeaveAppConfirmationPopup>());
		popups.HideLayer();
		Assert.Null(Shown<LeaveAppConfirmationPopup>());
		Assert.Empty(StandInEngine.Errors);
	}
}
