/*
 * Tests the notification manager's banners. They are queued and shown one at a time, and a touch
 * on an interactive banner calls back once. A dismissal reports whether the banner timed out, and
 * an always-shown banner stays until it is removed. Removing or clearing takes queued banners out.
 * Each test starts a fresh device session in the constructor and ends it in Dispose. The Touched
 * and Dismissed callbacks append to m_Calls so the asserts can check order and count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>
/// The notification banners of the ApplicationManager prefab's NotificationManager: queued and shown one at a time on
/// their layer, touched (NGUI's click on the banner), dismissed, timed out, removed and cleared.
/// </summary>
public class NotificationTests : IDisposable
{
	private readonly List<string> m_Calls = new List<string>();

	public NotificationTests()
	{
		GameSession.FreshDevice("notification-tests");
	}

	public void Dispose()
	{
		GameSession.End();
	}

	private static void Launch()
	{
		GameSession.Start();
		StandInEngine.RunFrames(2);
	}

	private static NotificationManager Notifications
	{
		get { return NotificationManager.Instance; }
	}

	// The banners on screen.
	private static UIScreen[] Banners()
	{
		// Only banners the screen manager currently shows are counted, not components left in the
		// hierarchy.
		return ScreenManager.Instance.GetComponentsInChildren<UIScreen>().Where(aScreen => aScreen is INotification && ScreenManager.Instance.ContainsScreen(aScreen)).ToArray();
	}

	private static T Banner<T>() where T : UIScreen
	{
		T banner = null;
		// The wait allows up to 30 frames for a banner of that type to appear.
		Assert.True(StandInEngine.RunUntil(() => (banner = Banners().OfType<T>().FirstOrDefault()) != null, 30));
		return banner;
	}

	private static void Tap(Component aBanner, string aButton)
	{
		UICamera.Notify(GameSession.Child(aBanner, aButton), "OnClick", null);
	}

	private void Touched(Guid aID, object aObject)
	{
		m_Calls.Add("touch " + aObject);
	}

	private void Dismissed(Guid aID, object aObject, bool aTimedOut)
	{
		m_Calls.Add("dismiss " + aObject + (aTimedOut ? " timed out" : string.Empty));
	}

	[Fact]
	public void TheDebugScenesNotificationsShowInTurnAndATouchClosesTheInteractiveOne()
	{
		Program.AddDebugScenes();
		StandInEngine.LoadScene("NotificationDebug");
		StandInEngine.Step();
		GUI.Press("Passive Notification");
		StandInEngine.Step();
		GUI.Press("Interactive Notification");
		StandInEngine.Step();

		PassiveNotification passive = Banner<PassiveNotification>();
		// The passive banner shows its title and the default icon, and sits under the
		// Notifications layer.
		Assert.Equal(("Test Title", "notification_default", "Notifications"), (passive.m_TextLabel.text, passive.m_Icon.spriteName, passive.transform.parent.name));
		Assert.Single(Banners());
		// Shown for 3 seconds, then it tweens out and the queued one comes in.
		StandInEngine.RunFrames(80);
		// After 80 frames the passive banner is still the only one shown, and the interactive one
		// waits in the queue.
		Assert.Same(passive, Banners().Single());
		InteractiveNotification interactive = Banner<InteractiveNotification>();
		// The passive banner has been destroyed by the time the interactive one shows.
		Assert.True(passive == null);

		Tap(interactive, "Banner");
		Assert.True(StandInEngine.RunUntil(() => Banners().Length == 0, 30));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ATouchCallsBackOnceAndTheDismissSaysWhetherTheBannerTimedOut()
	{
		Launch();
		Notifications.ShowInteractiveNotification("Ore", NotificationIcon.Avatar_Tyrux, Touched, Dismissed, "a", 1f);
		Notifications.ShowInteractiveNotification("Wash", NotificationIcon.Error, Touched, Dismissed, "b", 1f);
		Notifications.ShowPassiveNotification("Rock", NotificationIcon.Refresh, Touched, "c", 1f);
		InteractiveNotification first = Banner<InteractiveNotification>();
		Assert.Equal("avatar_tyrux", first.m_Icon.spriteName);
		Tap(first, "Banner");
		// A second tap on the same banner does not call back again.
		Tap(first, "Banner");
		Assert.Equal(new[] { "touch a" }, m_Calls);

		// The next one is dismissed by its button, with no touch after that.
		InteractiveNotification second = null;
		Assert.True(StandInEngine.RunUntil(() => (second = Banners().OfType<InteractiveNotification>().FirstOrDefault(b => b.m_TextLabel.text == "Wash")) != null, 30));
		Tap(second, "Dismiss");
		// Once dismissed, the banner ignores a tap.
		Tap(second, "Banner");
		Assert.Equal(new[] { "touch a", "dismiss b" }, m_Calls);

		// A passive banner leaves by itself after its delay; an interactive one that does says it timed out.
		Assert.Equal("Rock", Banner<PassiveNotification>().m_TextLabel.text);
		Notifications.ShowInteractiveNotification("Feed", NotificationIcon.Default, Touched, Dismissed, "d", 1f);
		// Over up to 120 frames, "Rock" leaves by itself, and then "Feed" times out and reports
		// it.
		Assert.True(StandInEngine.RunUntil(() => m_Calls.Count == 3, 120));
		Assert.Equal("dismiss d timed out", m_Calls[2]);
		Assert.True(StandInEngine.RunUntil(() => Banners().Length == 0, 30));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void AnAlwaysShownBannerStaysUntilRemovedAndRemovingOrClearingTakesQueuedOnesOut()
	{
		Launch();
		Guid kept = Notifications.ShowPassiveNotification("Kept", aAlwaysShow: true);
		Guid removed = Notifications.ShowPassiveNotification("Removed");
		Notifications.ShowPassiveNotification("Cleared");
		PassiveNotification shown = Banner<PassiveNotification>();
		// After 150 frames only the always-shown banner is up, with the others held behind it.
		StandInEngine.RunFrames(150);
		Assert.Equal("Kept", Banners().Cast<PassiveNotification>().Single().m_TextLabel.text);

		// Removing the queued banner first means it is skipped when "Kept" is removed, so
		// "Cleared" shows next.
		Notifications.RemoveNotification(removed);
		Notifications.RemoveNotification(kept);
		StandInEngine.RunFrames(10);
		Assert.True(shown == null);
		Assert.Equal("Cleared", Banner<PassiveNotification>().m_TextLabel.text);

		Notifications.ShowPassiveNotification("Queued");
		// ClearQueue drops "Queued"; the shown "Cleared" leaves after its own delay.
		Notifications.ClearQueue();
		StandInEngine.RunFrames(150);
		Assert.Empty(Banners());
		Assert.Empty(StandInEngine.Errors);
	}
}
