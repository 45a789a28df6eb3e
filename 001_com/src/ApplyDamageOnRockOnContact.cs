/*
 * Turns collisions of a dino body part with rocks into impulse, damage, blackboard entries and XP.
 * On the first contact with a rock while enabled, the blackboard state is matched against the
 * actor's animation-to-body-part templates to find which body part hit. With a match, the rock is
 * recorded, moved to an impulse layer, pushed, damaged, added to the blackboard hit list and
 * counted for XP, and per-body-part stats can scale force and damage. OnDisable returns recorded
 * rocks to the Rocks layer and clears the record, so each rock is hit at most once per enabled
 * period. Init must supply the NeedSystem before collisions occur.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using allalor.common.patterns;
using allalor.common.utils;
using BelmeZa;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.character;
using com.garrarel.snowstorm.template;

/// <summary>
/// Classe permettant de détecter les contacts d'une partie du corps d'une dino avec un rocher pour soit le destoyassassiner
/// </summary>
public class ApplyDamageOnRockOnContact : MonoBehaviour 
{
	/// <summary>
	/// Pitch applied to the rock's flat heading around the horizontal axis at right angles to it;
	/// -45 tilts the push 45 degrees upward.
	/// </summary>
	private const float FORCE_ANGLE = -45.0f;

    private NeedSystem m_NeedSystem;
    /// <summary>
    /// Fallback damage passed by ref to TryGetStatValue when no per-body-part stat is found.
    /// </summary>
    private float m_Damage = 100.0f;
    private int m_RocksLayer;
    private int m_ApplyImpulseLayer;
    /// <summary>
    /// Rocks already hit in this enabled period; it blocks repeat damage on later contacts and
    /// tells OnDisable which layers to restore.
    /// </summary>
    private List<RockHealth> m_HitRocks = new List<RockHealth>();

    void Awake()
    {
        m_RocksLayer = LayerMask.NameToLayer( "Rocks" );
        m_ApplyImpulseLayer = LayerMask.NameToLayer( "RocksNoActorInteraction" );
    }

	/// <summary>
	/// Méthode permettant l'initialisation des données
	/// </summary>
	public void Init(NeedSystem aNeedSystem)
	{
        m_NeedSystem = aNeedSystem;
    }

    void OnDisable()
    {
        foreach( RockHealth rockHealth in m_HitRocks )
        {
            if( rockHealth != null )
            {
                // Rocks destroyed in the meantime compare equal to null in Unity and are skipped.
                rockHealth.gameObject.layer = m_RocksLayer;
            }
        }         
        m_HitRocks.Clear();
    }
	
	/// <summary>
	/// Méthode appelée lors du Collision enter sur le gameobject au niveau du GameObject de l'animation
	/// Sert pour destroy rocher / applique dégâts rochers en fonction de l'ID de la collision
	/// </summary>
	void OnCollisionEnter(Collision aCol)
	{
        // Unity still sends collision messages to disabled components, so enabled is checked here.
        if( !enabled )
        {
            return;
        }
        RockHealth rockHealth = aCol.gameObject.GetComponent<RockHealth>();

        if (rockHealth != null)
        {
            // Pour éviter de le casser plusieurs fois
            if (m_HitRocks.Contains(rockHealth))
            {
                return;
            }

            // With no match, the current animation uses no hitting body part; the rock is left
            // alone and not recorded, so a later contact can still hit it.
            EBodyPartType bodyPartAssociated = GetBodyPartAssociated();

            if (bodyPartAssociated == EBodyPartType.NONE)
            {
                return;
            }
          
            m_HitRocks.Add(rockHealth);

            // The layer is switched before the push and restored only in OnDisable.
            rockHealth.gameObject.layer = m_ApplyImpulseLayer;
            ApplyForce(rockHealth, bodyPartAssociated);
            ApplyDamage(rockHealth, bodyPartAssociated);
            AddToBlackBoard(aCol.gameObject);
            // The XP effect spawns at the transform of this object's collider taken from the first
            // contact.
            GiveXP(bodyPartAssociated, aCol.contacts[0]);
        }
    }

    private void ApplyForce(RockHealth aRock, EBodyPartType aCurrentBodyPartUsed )
    {
        // Example: velocity (3, -2, 4) flattens to (3, 0, 4) and normalizes to (0.6, 0, 0.8), is
        // tilted 45 degrees up, then is scaled by the multiplier; zero or purely vertical velocity
        // gives no push.
        Vector3 dirForce = aRock.rigidbody.velocity;
        dirForce.y = 0;
        dirForce.Normalize();

        Vector3 around = Vector3.Cross(Vector3.up, dirForce);
        dirForce = Quaternion.AngleAxis(FORCE_ANGLE, around) * dirForce;

        float forceMultiplier = 1.0f;
        BodyPartLevelUtil.TryGetStatValue(m_NeedSystem.m_Actor.CharacterUniqueName, aCurrentBodyPartUsed, EBodyPartStatType.HIT_ROCK_FORCE_MULTIPLIER, ref forceMultiplier);
        dirForce *= forceMultiplier;

        aRock.rigidbody.AddForce(dirForce, ForceMode.VelocityChange);
    }

    private void ApplyDamage(RockHealth aRock, EBodyPartType aCurrentBodyPartUsed )
    {
        float damages = m_Damage;
        BodyPartLevelUtil.TryGetStatValue(m_NeedSystem.m_Actor.CharacterUniqueName, aCurrentBodyPartUsed, EBodyPartStatType.HIT_ROCK_DAMAGE, ref damages);

        aRock.ApplyDamage(damages);
    }

    private void GiveXP(EBodyPartType aCurrentBodyPartUsed, ContactPoint aContactPoint)
    {
        // Adds one interaction per rock hit, keyed by the body part enum name.
        MonoSingleton<CharacterProfiles>.Instance.IncreaseCharacterBodyPartInteractionCount(m_NeedSystem.m_Actor.CharacterUniqueName, aCurrentBodyPartUsed.ToString(), 1);

		// The XP amount depends on the need system's current satisfaction level.
		int experienceGain = TExperienceConfigHelper.GetExperienceDinoHitRock( m_NeedSystem.CurrentSatisfactionLevel );
		GameObject extraXpFx = SpawnVFX("PropsExtraXp", aContactPoint.thisCollider.transform.position, aContactPoint.thisCollider.transform.rotation);

		if(extraXpFx != null) 
		{
			AutoDespawnFX autodespawnScript = extraXpFx.GetComponent<AutoDespawnFX> ();
			if ( autodespawnScript != null )
			{
				FXEtraXPBehavior extraXpBehavior = extraXpFx.GetComponent<FXEtraXPBehavior> ();
				// The behaviour is added only when absent, so an FX object spawned again keeps the
				// one already set up; Init runs on every spawn.
				if(extraXpBehavior == null) 
				{
						extraXpBehavior = extraXpFx.AddComponent<FXEtraXPBehavior> ();
						extraXpBehavior.m_ParticleSystem = autodespawnScript.m_ParticleSys;
						extraXpBehavior.m_TimeToPause = 0.2f;
				}
				extraXpBehavior.Init (PlayerProfile.Instance.GetCurrentDino(), experienceGain);
			}           
		}
	}

    protected GameObject SpawnVFX( string aName,Vector3 aPosition, Quaternion aRotation )
    {
        // Returns null when there is no FX pool group, and GiveXP then skips the XP effect.
        var spawner = RockManager.Instance.GetPoolGroup( PoolGroupName.FX );
        if (spawner != null)
        {
            return spawner.Spawn(aName, aPosition, aRotation);
        }
        return null;
    }

    /// <summary>
    /// Donne la partie du corps associé au collider ayant touché un rocher
    /// </summary>
    private EBodyPartType GetBodyPartAssociated()
    {
        // The blackboard STATE string is compared with the valueName of each animation bool below.
        string state = (string)m_NeedSystem.CurrentBlackBoard.GetValue(EBlackboardInformation.STATE);

        TActor templateActor = m_NeedSystem.GetComponent<ActorLogic>().TemplateActor;
        if( templateActor == null )
        {
            return EBodyPartType.NONE;
        }
        TAnimationBehavior templateAnimBehav = (TAnimationBehavior)Singleton<TemplateManager>.Instance.TemplateCache.Get(templateActor.animationBehavior);
        TAnimationBoolBodyPartAssociation templateAnimBoolBodyParts = (TAnimationBoolBodyPartAssociation)Singleton<TemplateManager>.Instance.TemplateCache.Get(templateAnimBehav.animationBoolBodyPartAssocation);

        // Set a non-null default value to avoid any NRE later
        EBodyPartType result = EBodyPartType.NONE;

        // There is no break, so when several associations match the state, the last one wins.
        foreach ( AnimationBoolBodyPartAssociation association in templateAnimBoolBodyParts.animationBoolBodyPartAssociation)
        {
            TAnimationBool animBool = (TAnimationBool)Singleton<TemplateManager>.Instance.TemplateCache.Get( association.animationBool );

            if ( animBool.valueName == state)
            {
                result = (EBodyPartType)association.bodyPart;
            }
        }
        return result;
    }

    private void AddToBlackBoard (GameObject aGameObject) {
        if (m_NeedSystem != null && m_NeedSystem.CurrentBlackBoard != null) {

            List<GameObject> blackboardList;

            // The hit list is created on the blackboard on first use and then shared by reference,
            // so later additions go into the stored list.
            if (m_NeedSystem.CurrentBlackBoard.ContainsKey (EBlackboardInformation.HIT_ROCK_LIST)) {
                blackboardList = (List<GameObject>)m_NeedSystem.CurrentBlackBoard.GetValue (EBlackboardInformation.HIT_ROCK_LIST);
            } else {

                blackboardList = new List<GameObject> ();

                m_NeedSystem.CurrentBlackBoard.Add (EBlackboardInformation.HIT_ROCK_LIST, blackboardList);
            }

            // Each rock GameObject appears in the list only once.
            if (!blackboardList.Contains (aGameObject)) {

                blackboardList.Add (aGameObject);

            }
        }
    }
}
