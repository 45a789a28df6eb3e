/*
 * Tests the play area's decor. A decor is chosen as the list does it, through the Unlocks and
 * PlayerProfile calls followed by a HUD notice, and then the DecorLogic spawner loads the matching
 * loader and mesh. Rocks from PlayArea.SpawnRock are thrown or moved into trigger zones with
 * StandInEngine.SendContact. The rewards are read as reptool and dino XP. The dino's part is
 * computed with the same satisfaction bonus the game uses, so its value is never hard-coded.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The play area's decor (the scene's DecorLogic, loaded from the shipped TDecor* templates and their Decor/ Resources):
/// the six kinds, what each does with the rocks thrown at it and with who walks in, and the empty place.
/// </summary>
public class DecorTests
{
	/// <summary>Puts that decor in the play area as a choice in the list does, and waits until it stands.</summary>
	private static DecorDataMeshBase Choose(string aDecor, EDecorType aKind)
	{
		// The decor is unlocked first so that the choice counts; it is then saved as the current
		// decor and announced to the HUD.
		Unlocks.Instance.UnlockProp(aDecor);
		PlayerProfile.Instance.SetCurrentDecorLeft(aDecor);
		PlayArea.Hud.OnDecorLeftChanged(aDecor);
		// The spawner switches to the new kind within 30 frames, and one more step lets its mesh
		// child appear before it is returned.
		Assert.True(StandInEngine.RunUntil(() => PlayArea.Level.m_DecorSpawner.DecorType == aKind, 30));
		StandInEngine.Step();
		return PlayArea.Level.m_DecorSpawner.GetComponentInChildren<DecorDataMeshBase>();
	}

	// The XP of the reptool and of the dino.
	private static (int, int) Xp()
	{
		// Returned as (reptool XP, dino XP).
		return (CharacterProfiles.Instance.GetCharacterXP("Revvit"), CharacterProfiles.Instance.GetCharacterXP("Tyrux"));
	}

	// The dino's share of a decor's reward, with its satisfaction bonus.
	private static int DinoShare(int aReward)
	{
		// Runs the reward through ProcessBonusExperiece with the dino's current satisfaction
		// level, so the expected value follows any change in that level.
		return TExperienceConfigHelper.ProcessBonusExperiece(aReward, PlayArea.Level.m_DinoSpawner.GetComponent<NeedSystem>().CurrentSatisfactionLevel);
	}

	private static void Enter(Component aZone, Component aWho, string aMessage = "OnTriggerEnter")
	{
		// Delivers the trigger message to the zone with the first collider found under the
		// entering object.
		StandInEngine.SendContact(aZone.gameObject, aMessage, aWho.GetComponentInChildren<Collider>());
	}

	[Fact]
	public void EachOfTheSixDecorKindsLoadsWithItsOwnLoaderAndMeshAndTheEmptyPlaceLoadsNothing()
	{
		using (new PlayArea())
		{
			DecorLogic decor = PlayArea.Level.m_DecorSpawner;
			var kinds = new (string, EDecorType, Type, Type)[]
			{
				("Tower", EDecorType.Collider, typeof(DecorBundleLoaderCollider), typeof(DecorDataMeshCollider)),
				("Mixer", EDecorType.Animation, typeof(DecorBundleLoaderAnimation), typeof(DecorDataMeshAnimation)),
				("Dumpster", EDecorType.Container, typeof(DecorBundleLoaderContainer), typeof(DecorDataMeshContainer)),
				("Scaffolding", EDecorType.Destructible, typeof(DecorBundleLoaderDestructible), typeof(DecorDataMeshDestructible)),
				("Crusher", EDecorType.RockAnimation, typeof(DecorBundleLoaderRockAnimation), typeof(DecorDataMeshRockAnimation)),
				("Pump", EDecorType.LiquidPool, typeof(DecorBundleLoaderLiquidPool), typeof(DecorDataMeshLiquidPool)),
			};
			// Each choice replaces the one before it: the spawner holds a single mesh, and
			// DecorsManager lists only the spawner's object.
			foreach ((string name, EDecorType kind, Type loader, Type mesh) in kinds)
			{
				Assert.IsType(mesh, Choose(name, kind));
				Assert.Equal(name, decor.Decor.Name);
				Assert.IsType(loader, decor.GetComponent<DecorBundleLoaderBase>());
				Assert.Single(decor.GetComponentsInChildren<DecorDataMeshBase>());
				Assert.Equal(new[] { decor.gameObject }, DecorsManager.Instance.ListDecors);
				Assert.True(decor.GetComponentInChildren<DecorSelectionMesh>().m_ColliderClick.activeSelf);
			}

			// An empty decor name clears the place: no decor, no mesh, and an empty manager list.
			PlayerProfile.Instance.SetCurrentDecorLeft(string.Empty);
			PlayArea.Hud.OnDecorLeftChanged(string.Empty);
			StandInEngine.RunFrames(2);
			Assert.Null(decor.Decor);
			Assert.Empty(decor.GetComponentsInChildren<DecorDataMeshBase>());
			Assert.Empty(DecorsManager.Instance.ListDecors);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void ARockHittingAColliderDecorRewardsOncePerCooldownAndAnAnimationDecorWhenItsAnimationEnds()
	{
		using (new PlayArea())
		{
			RockHealth rock = PlayArea.SpawnRock();
			// No decor is chosen here, so the mesh already standing in the play area is the one
			// that gets hit.
			DecorDataMeshBase crane = PlayArea.Level.m_DecorSpawner.GetComponentInChildren<DecorDataMeshBase>();
			PlayArea.Hit(crane, rock.gameObject, 5f);
			// The reptool gets its 10 XP at once, while the dino's share arrives only after 10
			// frames.
			Assert.Equal((10, 0), Xp());
			StandInEngine.RunFrames(10);
			Assert.Equal((10, DinoShare(10)), Xp());
			// A second hit 10 frames after the first falls inside the cooldown and gives nothing;
			// after 40 frames in all, a third hit brings the reptool to 20.
			PlayArea.Hit(crane, rock.gameObject, 5f);
			StandInEngine.RunFrames(10);
			Assert.Equal((10, DinoShare(10)), Xp());
			StandInEngine.RunFrames(20);
			PlayArea.Hit(crane, rock.gameObject, 5f);
			Assert.Equal(20, Xp().Item1);

			DecorDataMeshAnimation mixer = (DecorDataMeshAnimation)Choose("Mixer", EDecorType.Animation);
			PlayArea.Hit(mixer, rock.gameObject, 5f);
			StandInEngine.RunFrames(20);
			// An animation decor holds its reward until its animation ends: nothing after 20
			// frames, then +10 after 40.
			Assert.Equal(20, Xp().Item1);
			StandInEngine.RunFrames(20);
			Assert.Equal(30, Xp().Item1);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void AContainerBreaksARockThatStaysInItAndACrusherTakesARockUpAndThrowsItBack()
	{
		using (new PlayArea())
		{
			DecorDataMeshBase dumpster = Choose("Dumpster", EDecorType.Container);
			RockHealth staying = PlayArea.SpawnRock();
			RockHealth leaving = PlayArea.SpawnRock();
			StandInEngine.Step();
			Enter(dumpster, staying);
			Enter(dumpster, leaving);
			StandInEngine.RunFrames(30);
			// The leaving rock exits after 30 frames; 35 frames later the rock that stayed is
			// broken, with a single ore dropped and 15 XP given, while the leaving rock is still
			// active.
			Enter(dumpster, leaving, "OnTriggerExit");
			StandInEngine.RunFrames(35);
			Assert.Equal((false, true), (staying.gameObject.activeSelf, leaving.gameObject.activeSelf));
			Assert.Single(PlayArea.Ores());
			Assert.Equal(15, Xp().Item1);

			DecorDataMeshRockAnimation crusher = (DecorDataMeshRockAnimation)Choose("Crusher", EDecorType.RockAnimation);
			// While no rock goes in, the arrow that points at the crusher fades in; a rock going in fades it out.
			Renderer arrow = crusher.GetComponent<DecorPointingArrow>().m_ArrowRenderer;
			// While no rock goes in, the arrow reaches full opacity within 15 * 30 frames.
			Assert.True(StandInEngine.RunUntil(() => arrow.material.color.a == 1f, 15 * 30));
			// The rock's parent is kept to check that the crusher later hands the rock back to it.
			Transform pile = leaving.transform.parent;
			Enter(crusher, leaving);
			StandInEngine.RunFrames(35);
			Assert.Equal(0f, arrow.material.color.a);
			// The crusher takes the rock under m_RockContainer and makes it kinematic, and the
			// reptool XP goes from 15 to 35.
			Assert.Same(crusher.m_RockContainer.transform, leaving.transform.parent);
			Assert.True(leaving.GetComponent<Rigidbody>().isKinematic);
			Assert.Equal(35, Xp().Item1);
			// Throwing the rock back restores its parent, its physics and its collider.
			Assert.True(StandInEngine.RunUntil(() => leaving.transform.parent == pile, 30));
			Assert.False(leaving.GetComponent<Rigidbody>().isKinematic);
			Assert.True(leaving.GetComponent<Collider>().enabled);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void ADestructibleDecorFallsAfterEnoughHardHitsRewardsAndLeavesItsPlaceEmpty()
	{
		using (new PlayArea())
		{
			DecorDataMeshDestructible scaffolding = (DecorDataMeshDestructible)Choose("Scaffolding", EDecorType.Destructible);
			RockHealth rock = PlayArea.SpawnRock();
			PlayArea.Hit(scaffolding, rock.gameObject, 2f);
			PlayArea.Hit(scaffolding, rock.gameObject, 5f);
			// A hit of 2 and a hit of 5 leave the scaffolding standing; it falls after the third
			// hit.
			Assert.Equal(EDecorType.Destructible, PlayArea.Level.m_DecorSpawner.DecorType);
			PlayArea.Hit(scaffolding, rock.gameObject, 5f);
			// The reward comes only once the fall ends, when the current decor is cleared, and it
			// is 30 XP.
			Assert.Equal(0, Xp().Item1);
			Assert.True(StandInEngine.RunUntil(() => PlayerProfile.Instance.GetCurrentDecorLeft() == string.Empty, 60));
			Assert.Equal(30, Xp().Item1);
			Assert.Null(PlayArea.Level.m_DecorSpawner.Decor);
			Assert.Empty(PlayArea.Level.m_DecorSpawner.GetComponentsInChildren<DecorDataMeshBase>());
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void ALiquidPoolOpensTheFloorSinksRocksForXpAndSlowsWhoWadesIn()
	{
		using (new PlayArea())
		{
			FloorPlayArea floor = GameObject.Find("Floor").GetComponent<FloorPlayArea>();
			// The pool collider stays off until the pump is chosen.
			Assert.False(floor.m_FloorCenterController.m_PoolCollider.activeSelf);
			DecorDataMeshLiquidPool pump = (DecorDataMeshLiquidPool)Choose("Pump", EDecorType.LiquidPool);
			Assert.True(floor.m_FloorCenterController.m_PoolCollider.activeSelf);
			Assert.Equal(LayerMask.NameToLayer("PoolFloor"), floor.m_FloorCenterController.m_NormalCollider.layer);
			// The pump reshapes the floor: the centre and left pieces are rescaled, and the floor
			// turns 30 degrees around Y.
			Assert.Equal((new Vector3(6f, 1f, 4f), new Vector3(9f, 1f, 4f), 30f), (floor.m_FloorCenter.localScale, floor.m_FloorLeft.localScale, floor.transform.rotation.eulerAngles.y));

			// A rock in the hole gets its drag and sinks; down at the pool's floor it gives its XP and goes.
			RockHealth rock = PlayArea.SpawnRock();
			StandInEngine.Step();
			Enter(floor.m_FloorCenterController.m_PoolSinkTrigger, rock);
			// The sink trigger sets the rock's drag to 8, and the rock is still active one step
			// later.
			Assert.Equal(8f, rock.GetComponent<Rigidbody>().drag);
			StandInEngine.Step();
			Assert.True(rock.gameObject.activeSelf);
			// Moving the rock down to the pool floor makes it give 10 XP and disappear on the next
			// step, with no ore dropped.
			rock.transform.position = new Vector3(0f, -2.5f, 2f);
			StandInEngine.Step();
			Assert.False(rock.gameObject.activeSelf);
			Assert.Empty(PlayArea.Ores());
			Assert.Equal(10, Xp().Item1);

			// The dino wades in: it slows down step by step, and gets its speed back out of it or when the pool goes, with a rock
			// still sinking in it.
			NavMeshAgent agent = PlayArea.Level.m_DinoSpawner.GetComponent<NavMeshAgent>();
			Enter(pump, PlayArea.Level.m_DinoSpawner);
			StandInEngine.RunFrames(10);
			// After 10 frames in the pool, the dino's NavMeshAgent speed is down to 1.5.
			Assert.Equal(1.5f, agent.speed);
			RockHealth sinking = PlayArea.SpawnRock();
			StandInEngine.Step();
			Enter(floor.m_FloorCenterController.m_PoolSinkTrigger, sinking);
			// Choosing the Crane removes the pool while a rock is still sinking; 10 frames later
			// the speed is back to 3, the rock is gone and the pool collider is off.
			Choose("Crane", EDecorType.Collider);
			StandInEngine.RunFrames(10);
			Assert.Equal(3f, agent.speed);
			Assert.False(sinking.gameObject.activeSelf);
			Assert.False(floor.m_FloorCenterController.m_PoolCollider.activeSelf);
			Assert.Empty(StandInEngine.Errors);
		}
	}
}
