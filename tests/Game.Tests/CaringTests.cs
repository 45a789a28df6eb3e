using System;
using BelmeZa;
using com.garrarel.dinotrux.ai;
using UnityEngine;
using Xunit;

/// <summary>
/// Caring for the shipped characters in the garage: feed, wash, repair, talk and the touches on the body, driven through
/// the care screen's buttons and the NGUI events the body's colliders get.
/// </summary>
public class CaringTests
{
	private static ActorLogic Dino
	{
		get { return Garage.Level.m_DinoLoader; }
	}

	private static Animator DinoAnimator
	{
		get { return Dino.m_ActorBundleLoader.CurrentAnimator; }
	}

	/// <summary>Sets a need of a character as the play area leaves it in the character state.</summary>
	private static void SetNeed(string aCharacter, string aNeedId, int aValue)
	{
		TNeeds need = NeedsUtil.Clone(NeedsUtil.GetNeedsById(aNeedId));
		need.currentValue = aValue;
		CharacterStateManager.Instance.SetCharacterNeed(aCharacter, need);
	}

	private static int Need(ENeedType aNeed)
	{
		return CharacterStateManager.Instance.GetCharacterNeed("Tyrux", aNeed).currentValue;
	}

	private static bool ButtonsEnabled(GarageInsideInteraction aCare)
	{
		return Garage.Button(aCare, "Feed").isEnabled && Garage.Button(aCare, "Back").isEnabled;
	}

	private static void AnimationEnds(ActorLogic aCharacter, string aEvent)
	{
		aCharacter.m_ActorBundleLoader.CurrentAnimator.GetComponent<AnimEventListener>().AnimationEnd(aEvent);
	}

	[Fact]
	public void FeedingSpendsAnOreLowersHungerAndTheBiteEatsTheGivenOre()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			SetNeed("Tyrux", "need_eat", 70);
			GarageInsideInteraction care = Garage.Play("Tyrux");
			Garage.Tap(care, "Feed");
			StandInEngine.Step();
			Assert.Equal((9, "9", 30), (PlayerProfile.Instance.GetCurrentOreQuantity(), care.m_QuantityOreLabel.text, Need(ENeedType.EAT)));
			Assert.True(DinoAnimator.GetCurrentAnimatorStateInfo(0).IsName("EatTrigger"));
			Assert.False(ButtonsEnabled(care));
			Ore ore = UnityEngine.Object.FindObjectOfType<Ore>();
			Assert.Equal(new Vector3(0f, 1.5f, 2f), ore.transform.position);

			DinoAnimator.GetComponent<AnimEventListener>().AnimationTrigger("EatTrigger");
			StandInEngine.Step();
			Assert.False(ore.gameObject.activeInHierarchy);
			AnimationEnds(Dino, "EatEnd");
			Assert.True(ButtonsEnabled(care));
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void WithoutOreTheFeedButtonIsOffAndFeedingWaitsForTheDinoToFaceFront()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			PlayerProfile.Instance.RemoveOre(9);
			GarageInsideInteraction care = Garage.Play("Tyrux");

			// Turned by a tap, the dino turns back before it eats the last ore.
			GameObject body = Dino.m_ActorBundleLoader.GetColliderByName("Body").gameObject;
			UICamera.Notify(body, "OnPress", true);
			StandInEngine.Step();
			UICamera.Notify(body, "OnPress", false);
			Assert.True(StandInEngine.RunUntil(() => Dino.Rotator.CurrentAngleIndex == 1 && !Dino.Rotator.IsRotating, Garage.MAX_FRAMES));
			Garage.Tap(care, "Feed");
			StandInEngine.Step();
			Assert.Equal(1, PlayerProfile.Instance.GetCurrentOreQuantity());
			Assert.True(StandInEngine.RunUntil(() => Dino.Rotator.IsAtDefaultAngle && !Dino.Rotator.IsRotating, Garage.MAX_FRAMES));
			StandInEngine.Step();
			Assert.Equal(0, PlayerProfile.Instance.GetCurrentOreQuantity());
			AnimationEnds(Dino, "EatEnd");

			Assert.False(Garage.Button(care, "Feed").isEnabled);
			Assert.True(Garage.Button(care, "Wash").isEnabled);
			care.OnFeedButton();
			StandInEngine.Step();
			Assert.False(Dino.FeedInteract.IsInteracting());
			Assert.Equal(0, PlayerProfile.Instance.GetCurrentOreQuantity());
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void WashingSendsTheBabyTortoolsTheDirtGoesOverTheWashAndTheyWalkBack()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			SetNeed("Tyrux", "need_wash", 80);
			GarageInsideInteraction care = Garage.Play("Tyrux");
			Material body = Dino.m_ActorBundleLoader.DataMesh.m_MeshRenderer.materials[0];
			float dirty = body.GetFloat(ActorBundleLoader.DIRTY_TEXTURE_BLEND);
			Assert.Equal(Mathf.Log10(0.8f * 9f + 1f), dirty, 4);

			Garage.Tap(care, "Wash");
			StandInEngine.RunFrames(3);
			Assert.True(AudioController.IsPlaying(ESoundFX.PLACEHOLDER_WATER.ToString()));
			Assert.True(DinoAnimator.GetCurrentAnimatorStateInfo(0).IsName("WashTrigger"));
			Assert.False(ButtonsEnabled(care));
			StandInEngine.RunFrames(31);
			Assert.Equal(20, Need(ENeedType.WASH));
			Assert.Equal(Mathf.Log10(0.2f * 9f + 1f), body.GetFloat(ActorBundleLoader.DIRTY_TEXTURE_BLEND), 4);

			// The wash clip ends; the helpers turn at their clip's event and walk back to their start spots.
			AnimationEnds(Dino, "WashEnd");
			StandInEngine.Step();
			WashingBabyTortool[] helpers = UnityEngine.Object.FindObjectOfType<WashingBabyTortoolsController>().GetComponentsInChildren<WashingBabyTortool>();
			Assert.Equal(2, helpers.Length);
			Assert.False(ButtonsEnabled(care));
			foreach (WashingBabyTortool helper in helpers)
				UICamera.Notify(helper.gameObject, "OnTriggerMoveBackAnimEvent", null); // the clip's animation event
			Assert.True(StandInEngine.RunUntil(() => ButtonsEnabled(care), Garage.MAX_FRAMES));
			Assert.False(AudioController.IsPlaying(ESoundFX.PLACEHOLDER_WATER.ToString()));
			Assert.All(helpers, h => Assert.False(h.m_Renderer.enabled));
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void RepairIsPlayedByTheRepairReptoolAndLowersTheRepairNeed()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			SetNeed("Tyrux", "need_repair", 60);
			GarageInsideInteraction care = Garage.Play("Tyrux");
			ReptoolRepairBehavior revvit = Garage.Level.m_ReptoolLoader.GetComponentInChildren<ReptoolRepairBehavior>();
			Transform camera = Garage.Level.m_MainCamera.transform;
			Vector3 view = camera.position;
			Assert.True(Garage.Button(care, "Repair").gameObject.activeSelf);
			Assert.False(revvit.m_ReptoolRenderer.enabled);

			Garage.Tap(care, "Repair");
			StandInEngine.Step();
			Assert.True(AudioController.IsPlaying(ESoundFX.REVVIT_DRILL.ToString()));
			Assert.True(revvit.m_ReptoolRenderer.enabled);
			Assert.True(DinoAnimator.GetBool("IsRepairing"));
			Assert.False(ButtonsEnabled(care));

			// In, the repair itself (with its camera cut), out: a second each.
			StandInEngine.RunFrames(31);
			Assert.Equal(new Vector3(4f, 1f, -1f), camera.position);
			StandInEngine.RunFrames(31);
			Assert.Equal(20, Need(ENeedType.REPAIR));
			Assert.Equal(view, camera.position);
			Assert.False(DinoAnimator.GetBool("IsRepairing"));
			Assert.True(StandInEngine.RunUntil(() => ButtonsEnabled(care), Garage.MAX_FRAMES));
			Assert.False(revvit.m_ReptoolRenderer.enabled);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void ADinoWithoutARepairReptoolHasNoRepairButton()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			TCommonItemHelper.GetCharacterByName("Tyrux").repairReptool = string.Empty;
			GarageInsideInteraction care = Garage.Play("Tyrux");
			Assert.False(Garage.Button(care, "Repair").gameObject.activeSelf);
			Assert.False(Garage.Level.m_ReptoolLoader.IsInit);
			care.OnRepairButton();
			StandInEngine.Step();
			Assert.False(DinoAnimator.GetBool("IsRepairing"));
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void TalkingListensThroughTheMicrophoneUnderAnEmoteAndALoudVoicePleasesTheDino()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			Microphone.devices = new[] { "Built-in Microphone" };
			Microphone.InputLevel = 0.5f;
			GarageInsideInteraction care = Garage.Play("Tyrux");
			EmoteDisplay bubble = UnityEngine.Object.FindObjectOfType<EmoteDisplay>();
			Assert.False(bubble.m_Background.gameObject.activeSelf);

			Garage.Tap(care, "Talk");
			StandInEngine.RunFrames(2);
			Assert.True(DinoAnimator.GetBool("IsListening"));
			Assert.True(care.m_ListGoTalkMode[0].activeSelf);
			Assert.False(ButtonsEnabled(care));
			Assert.Equal(("EmoteListening", true), (bubble.m_Emote.spriteName, bubble.m_Background.gameObject.activeSelf));
			Transform anchor = Dino.m_ActorBundleLoader.DataMesh.GetComponent<EmoteViewer>().m_EmoteAnchor;
			Assert.Equal(UIScreenPosition.GetScreenPosition(bubble.GetComponentInParent<UIRoot>(), anchor.position), bubble.transform.localPosition);

			// The mean of 30 readings of about +14 dB passes the -20 dB threshold well before the 3 s.
			Assert.True(StandInEngine.RunUntil(() => !DinoAnimator.GetBool("IsListening"), 60));
			Assert.True(DinoAnimator.GetBool("IsHappyToHear"));
			Assert.False(care.m_ListGoTalkMode[0].activeSelf);
			Assert.True(ButtonsEnabled(care));
			StandInEngine.RunFrames(10);
			Assert.Equal(0f, bubble.m_Background.alpha);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void TalkingToASilentOrMissingMicrophoneEndsAfterItsTimeWithoutAReaction()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			GarageInsideInteraction care = Garage.Play("Tyrux");
			foreach (string[] devices in new[] { new string[0], new[] { "Built-in Microphone" } })
			{
				Microphone.devices = devices;
				Garage.Tap(care, "Talk");
				StandInEngine.RunFrames(80);
				Assert.True(DinoAnimator.GetBool("IsListening"));
				Assert.True(StandInEngine.RunUntil(() => !DinoAnimator.GetBool("IsListening"), 20));
				Assert.False(DinoAnimator.GetBool("IsHappyToHear"));
				Assert.True(ButtonsEnabled(care));
			}
			Assert.Empty(StandInEngine.Errors);
		}
	}
}
