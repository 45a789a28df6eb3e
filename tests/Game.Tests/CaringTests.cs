/*
 * Drives care in the garage from start to finish. Each test opens a Garage, enters it, sometimes
 * sets a need or the profile, then opens the care screen for Tyrux with Garage.Play and presses
 * its buttons or sends NGUI events to the dino's body colliders. Time moves frame by frame through
 * StandInEngine. Results are read from the character's needs, the player's ore, the dino's
 * Animator parameters and states, and the HUD buttons. ButtonsEnabled is the sign that an
 * interaction is over, and every test ends by requiring that no errors were logged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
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
		// The dino loaded by the garage level; its bundle loader holds the animator, mesh and
		// colliders read below.
		get { return Garage.Level.m_DinoLoader; }
	}

	private static Animator DinoAnimator
	{
		get { return Dino.m_ActorBundleLoader.CurrentAnimator; }
	}

	/// <summary>Sets a need of a character as the play area leaves it in the character state.</summary>
	private static void SetNeed(string aCharacter, string aNeedId, int aValue)
	{
		// Works on a clone of the need found by id, sets its value, and stores the clone as this
		// character's need.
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
		// Feed and Back both on marks the HUD as free. With no ore, Feed stays off, which is why
		// the no-ore test watches the Wash button instead.
		return Garage.Button(aCare, "Feed").isEnabled && Garage.Button(aCare, "Back").isEnabled;
	}

	[Fact]
	public void FeedingSpendsAnOreLowersHungerAndTheBiteEatsTheGivenOre()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			// Hunger starts at 70, and one feed is expected to lower it to 30.
			SetNeed("Tyrux", "need_eat", 70);
			GarageInsideInteraction care = Garage.Play("Tyrux");
			Garage.Tap(care, "Feed");
			StandInEngine.Step();
			// On the frame after the tap, ore falls from the first-launch 10 to 9, the label shows
			// 9, and hunger falls from 70 to 30.
			Assert.Equal((9, "9", 30), (PlayerProfile.Instance.GetCurrentOreQuantity(), care.m_QuantityOreLabel.text, Need(ENeedType.EAT)));
			Assert.True(DinoAnimator.GetCurrentAnimatorStateInfo(0).IsName("Eat"));
			Assert.False(ButtonsEnabled(care));
			Ore ore = UnityEngine.Object.FindObjectOfType<Ore>();
			// The ore that is given appears at this fixed position.
			Assert.Equal(new Vector3(0f, 1.5f, 2f), ore.transform.position);

			// The eat clip's bite, then its end.
			Assert.True(StandInEngine.RunUntil(() => !ore.gameObject.activeInHierarchy, 30));
			Assert.False(ButtonsEnabled(care));
			// The buttons come back only after the eat clip ends, not at the bite.
			Assert.True(StandInEngine.RunUntil(() => ButtonsEnabled(care), 30));
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void WithoutOreTheFeedButtonIsOffAndFeedingWaitsForTheDinoToFaceFront()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			// Removing 9 of the first-launch 10 ore leaves one, so the next feed spends the last
			// one.
			PlayerProfile.Instance.RemoveOre(9);
			GarageInsideInteraction care = Garage.Play("Tyrux");

			// Turned by a tap, the dino turns back before it eats the last ore.
			GameObject body = Dino.m_ActorBundleLoader.GetColliderByName("Body").gameObject;
			UICamera.Notify(body, "OnPress", true);
			StandInEngine.Step();
			UICamera.Notify(body, "OnPress", false);
			// A press and release one frame apart is a tap, which turns the dino to angle index 1.
			Assert.True(StandInEngine.RunUntil(() => Dino.Rotator.CurrentAngleIndex == 1 && !Dino.Rotator.IsRotating, Garage.MAX_FRAMES));
			Garage.Tap(care, "Feed");
			StandInEngine.Step();
			// While the dino is turned, feeding is held back, so ore stays at 1.
			Assert.Equal(1, PlayerProfile.Instance.GetCurrentOreQuantity());
			Assert.True(StandInEngine.RunUntil(() => Dino.Rotator.IsAtDefaultAngle && !Dino.Rotator.IsRotating, Garage.MAX_FRAMES));
			StandInEngine.Step();
			// The last ore is spent only on the frame after the dino faces front again.
			Assert.Equal(0, PlayerProfile.Instance.GetCurrentOreQuantity());

			// Wash coming back on shows that feeding is over; Feed stays off because ore is now 0.
			Assert.True(StandInEngine.RunUntil(() => Garage.Button(care, "Wash").isEnabled, 60));
			Assert.False(Garage.Button(care, "Feed").isEnabled);
			// Calling the handler directly, past the disabled button, must start no feeding and
			// spend nothing.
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
			// The dirt blend is log10(need × 9 + 1) with the need as a fraction, which maps 0 to 0
			// and 100 to 1. At 80 that is log10(8.2), about 0.914; at 20 it is log10(2.8), about
			// 0.447.
			Assert.Equal(Mathf.Log10(0.8f * 9f + 1f), dirty, 4);

			Garage.Tap(care, "Wash");
			// After three frames the wash has started: the water sound plays and the wash clip
			// runs.
			StandInEngine.RunFrames(3);
			Assert.True(AudioController.IsPlaying(ESoundFX.PLACEHOLDER_WATER.ToString()));
			Assert.True(DinoAnimator.GetCurrentAnimatorStateInfo(0).IsName("Wash"));
			Assert.False(ButtonsEnabled(care));
			// After 31 more frames, wash has fallen from 80 to 20 and the blend has followed it.
			StandInEngine.RunFrames(31);
			Assert.Equal(20, Need(ENeedType.WASH));
			Assert.Equal(Mathf.Log10(0.2f * 9f + 1f), body.GetFloat(ActorBundleLoader.DIRTY_TEXTURE_BLEND), 4);

			// The wash clip ends; the helpers turn at their clip's event and walk back to their start spots.
			List<WashingBabyTortool> helpers = UnityEngine.Object.FindObjectOfType<WashingBabyTortoolsController>().m_BabyTortools;
			// Two helpers take part in the wash.
			Assert.Equal(2, helpers.Count);
			Assert.True(StandInEngine.RunUntil(() => ButtonsEnabled(care), Garage.MAX_FRAMES));
			Assert.False(AudioController.IsPlaying(ESoundFX.PLACEHOLDER_WATER.ToString()));
			// Once the wash is over, every helper's renderer is off.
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
			// The repair reptool's renderer stays off until a repair starts.
			ReptoolRepairBehavior revvit = Garage.Level.m_ReptoolLoader.GetComponentInChildren<ReptoolRepairBehavior>();
			Transform camera = Garage.Level.m_MainCamera.transform;
			// The camera position before the repair, checked again after the camera cut ends.
			Vector3 view = camera.position;
			// Tyrux has a repair reptool, so the Repair button is shown.
			Assert.True(Garage.Button(care, "Repair").gameObject.activeSelf);
			Assert.False(revvit.m_ReptoolRenderer.enabled);

			Garage.Tap(care, "Repair");
			StandInEngine.Step();
			Assert.True(AudioController.IsPlaying(ESoundFX.REVVIT_DRILL.ToString()));
			Assert.True(revvit.m_ReptoolRenderer.enabled);
			Assert.True(DinoAnimator.GetBool("IsRepairing"));
			Assert.False(ButtonsEnabled(care));
			// The dino's repair clip starts and stops its sparks.
			RepairFXHandler sparks = DinoAnimator.GetComponent<RepairFXHandler>();
			// m_IsPlaying is private, so reflection is used to read whether the sparks are on.
			Func<bool> sparking = () => (bool)typeof(RepairFXHandler).GetField("m_IsPlaying", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sparks);
			StandInEngine.Step();
			Assert.True(sparking());

			// In, the repair itself (with its camera cut), out: a second each.
			StandInEngine.RunFrames(30);
			// Thirty frames in, the repair phase has cut the camera to this fixed position.
			Assert.Equal(new Vector3(4f, 1f, -1f), camera.position);
			// After 31 more frames the out phase has ended: the sparks stop, repair falls from 60
			// to 20, and the camera is back at the saved view.
			StandInEngine.RunFrames(31);
			Assert.False(sparking());
			Assert.Equal(20, Need(ENeedType.REPAIR));
			Assert.Equal(view, camera.position);
			Assert.False(DinoAnimator.GetBool("IsRepairing"));
			// The buttons come back within MAX_FRAMES, and by then the reptool is hidden again.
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
			// An empty repairReptool on the character template hides the Repair button and leaves
			// the reptool loader uninitialised.
			TCommonItemHelper.GetCharacterByName("Tyrux").repairReptool = string.Empty;
			GarageInsideInteraction care = Garage.Play("Tyrux");
			Assert.False(Garage.Button(care, "Repair").gameObject.activeSelf);
			Assert.False(Garage.Level.m_ReptoolLoader.IsInit);
			// Calling the handler anyway must not start a repair.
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
			// One device with an input level of 0.5 gives the loud voice this test needs.
			Microphone.devices = new[] { "Built-in Microphone" };
			Microphone.InputLevel = 0.5f;
			GarageInsideInteraction care = Garage.Play("Tyrux");
			EmoteDisplay bubble = UnityEngine.Object.FindObjectOfType<EmoteDisplay>();
			Assert.False(bubble.m_Background.gameObject.activeSelf);

			Garage.Tap(care, "Talk");
			// Two frames after the tap, the dino is listening, the first talk-mode object is
			// shown, and the bubble shows the listening emote.
			StandInEngine.RunFrames(2);
			Assert.True(DinoAnimator.GetBool("IsListening"));
			Assert.True(care.m_ListGoTalkMode[0].activeSelf);
			Assert.False(ButtonsEnabled(care));
			Assert.Equal(("EmoteListening", true), (bubble.m_Emote.spriteName, bubble.m_Background.gameObject.activeSelf));
			Transform anchor = Dino.m_ActorBundleLoader.DataMesh.GetComponent<EmoteViewer>().m_EmoteAnchor;
			// The bubble sits at the screen position of the emote anchor on the dino's mesh,
			// measured under the UI root.
			Assert.Equal(UIScreenPosition.GetScreenPosition(bubble.GetComponentInParent<UIRoot>(), anchor.position), bubble.transform.localPosition);

			// The mean of 30 readings of about +14 dB passes the -20 dB threshold well before the 3 s.
			Assert.True(StandInEngine.RunUntil(() => !DinoAnimator.GetBool("IsListening"), 60));
			Assert.True(DinoAnimator.GetBool("IsHappyToHear"));
			Assert.False(care.m_ListGoTalkMode[0].activeSelf);
			Assert.True(ButtonsEnabled(care));
			StandInEngine.RunFrames(10);
			// Ten frames after listening ends, the bubble has faded to fully transparent.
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
			// The loop covers an empty device list and a microphone that is present but silent,
			// tapping Talk again each time once the buttons are free.
			foreach (string[] devices in new[] { new string[0], new[] { "Built-in Microphone" } })
			{
				Microphone.devices = devices;
				Garage.Tap(care, "Talk");
				// After 80 frames the dino is still listening, since nothing loud enough has been
				// heard.
				StandInEngine.RunFrames(80);
				Assert.True(DinoAnimator.GetBool("IsListening"));
				// Listening then ends within 20 more frames, without the happy reaction.
				Assert.True(StandInEngine.RunUntil(() => !DinoAnimator.GetBool("IsListening"), 20));
				Assert.False(DinoAnimator.GetBool("IsHappyToHear"));
				Assert.True(ButtonsEnabled(care));
			}
			Assert.Empty(StandInEngine.Errors);
		}
	}

	private static GameObject Part(string aCollider)
	{
		return Dino.m_ActorBundleLoader.GetColliderByName(aCollider).gameObject;
	}

	private static int Count(EBodyPartType aPart)
	{
		// Counts are read from the character profile by body-part name.
		return CharacterProfiles.Instance.GetCharacterBodyPartInteractionCount("Tyrux", aPart.ToString());
	}

	[Fact]
	public void TheBodyAnswersItsTouchesAndCountsThemPerBodyPart()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			GarageInsideInteraction care = Garage.Play("Tyrux");

			// Touch (the head): its trigger, and the HUD waits for its clip to end.
			UICamera.Notify(Part("Head"), "OnClick", null);
			StandInEngine.Step();
			Assert.True(DinoAnimator.GetCurrentAnimatorStateInfo(0).IsName("HeadTouch"));
			Assert.False(ButtonsEnabled(care));
			// The HUD stays off for the head-touch clip and comes back within 60 frames.
			Assert.True(StandInEngine.RunUntil(() => ButtonsEnabled(care), 60));

			// Rub (the back): the drag's speed fills the blend, which goes down once the rubbing stops.
			GameObject back = Part("Back");
			UICamera.Notify(back, "OnDragStart", null);
			UICamera.Notify(back, "OnDragOver", back);
			for (int i = 0; i < 10; i++)
			{
				// Ten drags of 200 pixels, one per frame, are expected to push RubBlend above 0.2.
				UICamera.Notify(back, "OnDrag", new Vector2(200f, 0f));
				StandInEngine.Step();
			}
			Assert.True(DinoAnimator.GetBool("IsRubbed"));
			float rubbed = DinoAnimator.GetFloat("RubBlend");
			Assert.True(rubbed > 0.2f);
			UICamera.Notify(back, "OnDragEnd", null);
			// Fifteen frames after the drag ends, the rub flag is off and the blend has gone down.
			StandInEngine.RunFrames(15);
			Assert.False(DinoAnimator.GetBool("IsRubbed"));
			Assert.True(DinoAnimator.GetFloat("RubBlend") < rubbed);

			// Drag (the tail): a quarter of the screen's width is the full blend, which goes back after the release.
			GameObject tail = Part("Tail");
			UICamera.Notify(tail, "OnPress", true);
			// A leftward drag of exactly a quarter of the screen's width gives the full
			// TailDragBlend of 1.
			UICamera.Notify(tail, "OnDrag", new Vector2(-Screen.width / 4f, 0f));
			Assert.Equal((true, 1f), (DinoAnimator.GetBool("IsTailDragged"), DinoAnimator.GetFloat("TailDragBlend")));
			UICamera.Notify(tail, "OnPress", false);
			// Sixteen frames after release, both the flag and the blend are back at rest.
			StandInEngine.RunFrames(16);
			Assert.Equal((false, 0f), (DinoAnimator.GetBool("IsTailDragged"), DinoAnimator.GetFloat("TailDragBlend")));

			// Touch-hold (the jaw): only a press held past the tap delay.
			GameObject jaw = Part("Jaw");
			UICamera.Notify(jaw, "OnPress", true);
			// Three frames are still within the tap delay; after eight frames the press counts as
			// a hold.
			StandInEngine.RunFrames(3);
			Assert.False(DinoAnimator.GetBool("IsJawHeld"));
			StandInEngine.RunFrames(5);
			Assert.True(DinoAnimator.GetBool("IsJawHeld"));
			UICamera.Notify(jaw, "OnPress", false);
			// Releasing ends the hold on the next frame.
			StandInEngine.Step();
			Assert.False(DinoAnimator.GetBool("IsJawHeld"));

			// Texture animation (the treads): held, the treads' texture scrolls.
			Material treads = Dino.m_ActorBundleLoader.DataMesh.m_MeshRenderer.materials[0];
			UICamera.Notify(Part("Legs"), "OnPress", true);
			// Held for 20 frames and then released, the treads keep scrolling afterwards and have
			// stopped within 40 frames, as the unchanged offset 5 frames later shows.
			StandInEngine.RunFrames(20);
			UICamera.Notify(Part("Legs"), "OnPress", false);
			float scrolled = treads.GetTextureOffset("_TreadTex").y;
			Assert.True(scrolled > 0f);
			StandInEngine.RunFrames(40);
			float stopped = treads.GetTextureOffset("_TreadTex").y;
			Assert.True(stopped > scrolled);
			StandInEngine.RunFrames(5);
			Assert.Equal(stopped, treads.GetTextureOffset("_TreadTex").y);

			// Toggle (the tongue), default (the belly).
			UICamera.Notify(Part("Tongue"), "OnClick", null);
			Assert.True(DinoAnimator.GetBool("IsTongueOut"));
			// A second click puts the tongue back, so this part toggles.
			UICamera.Notify(Part("Tongue"), "OnClick", null);
			Assert.False(DinoAnimator.GetBool("IsTongueOut"));
			// The belly is reached as a Belly child object of the mesh, not through
			// GetColliderByName.
			UICamera.Notify(GameSession.Child(Dino.m_ActorBundleLoader.DataMesh, "Belly"), "OnClick", null);
			StandInEngine.Step();
			Assert.True(DinoAnimator.GetCurrentAnimatorStateInfo(0).IsName("Belly"));

			// Expected counts: one each for HEAD, CORE, JAW, LEGS and TONGUE, and none for TAIL;
			// the two tongue clicks add only one.
			Assert.Equal((1, 1, 0, 1, 1, 1), (Count(EBodyPartType.HEAD), Count(EBodyPartType.CORE), Count(EBodyPartType.TAIL), Count(EBodyPartType.JAW), Count(EBodyPartType.LEGS), Count(EBodyPartType.TONGUE)));
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void ATapTurnsTheDinoToItsNextAngleWithTheHudOffWhileAHoldDoesNot()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			GarageInsideInteraction care = Garage.Play("Tyrux");
			GameObject body = Part("Body");
			UICamera.Notify(body, "OnPress", true);
			// A press held for 8 frames is a hold, not a tap, so the dino does not turn.
			StandInEngine.RunFrames(8);
			UICamera.Notify(body, "OnPress", false);
			StandInEngine.RunFrames(3);
			Assert.False(Dino.Rotator.IsRotating);

			UICamera.Notify(body, "OnPress", true);
			StandInEngine.Step();
			UICamera.Notify(body, "OnPress", false);
			// A press of one frame is a tap: the dino starts turning, RotateBool is set, and the
			// HUD goes off.
			StandInEngine.RunFrames(2);
			Assert.True(Dino.Rotator.IsRotating);
			Assert.True(DinoAnimator.GetBool("RotateBool"));
			Assert.False(ButtonsEnabled(care));

			// A running interaction keeps the others off the body.
			UICamera.Notify(Part("Head"), "OnClick", null);
			StandInEngine.Step();
			Assert.False(DinoAnimator.GetCurrentAnimatorStateInfo(0).IsName("HeadTouch"));
			Assert.True(StandInEngine.RunUntil(() => !Dino.Rotator.IsRotating, 60));
			// The next angle is 90 degrees about the y axis, compared to one decimal place.
			Assert.Equal(90f, Dino.transform.rotation.eulerAngles.y, 1);
			Assert.True(ButtonsEnabled(care));
			// The head click that was ignored left the head count at 0.
			Assert.Equal(0, Count(EBodyPartType.HEAD));
			Assert.Empty(StandInEngine.Errors);
		}
	}
}
