/*
 * Gives a pooled rock hit points, turns collision impacts into damage, and destroys the rock when
 * its health runs out. OnEnable refills health each time the object becomes active, so pooled
 * rocks start fresh. Collisions go through ComputeDamage and ApplyDamage, which shake the camera,
 * update the crack value in the rock's material, and play a sound or call ExplodeRock. ExplodeRock
 * spawns child rocks, may drop ore, spawns an effect, returns the rock to the ROCK pool group and
 * raises OnRockDetroyed. RockInitializer fills the configuration fields.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.dinotrux.camera;
using com.garrarel.dinotrux.common;
using com.garrarel.dinotrux.config.spawnable;
using com.garrarel.dinotrux.spawnable.ore;
using com.garrarel.dinotrux.spawnable.rock;
using BelmeZa;

public class RockHealth : MonoBehaviour, IPoolableObject, IDestructibleObject
{
    /// <summary>
    /// Starts as an empty lambda, so DestroyRock can invoke it without a null check.
    /// </summary>
    public System.Action<GameObject> OnRockDetroyed = (a) => { };

    #region Constants

    /// <summary>
    /// Material vector property whose w component holds the crack amount; x, y and z are kept as
    /// they are.
    /// </summary>
    private const string CRACK_SHADER_VARIABLE = "_CrackSettings";

    #endregion

    #region Members

    /// <summary>
    /// Damage per collision is capped at m_MaxDamage, and impacts at or below m_MinImpactThreshold
    /// do no damage.
    /// </summary>
    public float    m_MaxHealth                 = 1000.0f;
    public float    m_MaxDamage                 = 100.0f;
    public float    m_MinImpactThreshold        = 25.0f;
    public ShakeData m_ShakeData                    = new ShakeData();
    /// <summary>
    /// Null by default; SpawnChildrenRocks reads its Count, so it must be assigned before the rock
    /// can explode.
    /// </summary>
    public List< string > m_RockToSpawnOnDestroy    = null;
    public string   m_RockFX;
    public string   m_Ore;
    /// <summary>
    /// A fraction compared with Random.value: 0 never drops ore, 0.25 drops it about one time in
    /// four.
    /// </summary>
    public float    m_DropOrePercentage         = 0.0f;

    /// <summary>
    /// Reaches zero or less exactly once per activation; every later damage path checks for this
    /// and does nothing.
    /// </summary>
    private float                           m_CurrentHealth     = 0.0f;
    private Rigidbody                       m_RigidBody         = null;
    private Renderer                        m_Renderer          = null;
    private Shaker                          m_CamShaker         = null;

    #endregion

    #region Public methods

    public void OnEnterPool()
    {
    }

    public void OnExitPool()
    {
    }

    /// <summary>
    /// Removal without reward: no ore roll and no explosion effect, but the rock is still released
    /// to the pool and the event still fires.
    /// </summary>
    public void DestructObject()
    {
        DestroyRock( false );
    }
    #endregion

    #region Unity Callbacks

    private void Awake()
    {
        // Looks for a renderer on this object first and then on its children; without one, the
        // crack updates are skipped.
        m_Renderer = renderer;

        if ( m_Renderer == null )
        {
            m_Renderer = GetComponentInChildren< UnityEngine.Renderer >();

            if ( m_Renderer == null )
            {
                Logger.Log.Error( "Could not find rock renderer." );
            }
        }

        m_RigidBody = rigidbody;

    }

    private void OnEnable()
    {
        // Refills health on every enable, which is what resets a rock taken back out of the pool.
        m_CurrentHealth = m_MaxHealth;
        UpdateColor();
        UpdateCracks();

        // Looked up again on each enable; with no main camera, or none that carries a Shaker, no
        // shake happens.
        m_CamShaker = Camera.main.GetComponent< Shaker >();
    }

    private void OnDisable()
    {
        ResetColor();
    }

    private void OnCollisionEnter( Collision aCol )
    {
        // objects that damage rocks themselves on contact are ignored here
        if (aCol.contacts[0].otherCollider.GetComponent< ApplyDamageOnRockOnContact >() != null )
        {
            return;
        }

        // Stops a rock that is already destroyed from taking more collision damage in the same
        // frame.
        if ( m_CurrentHealth <= 0.0f )
        {
            return;
        }

        ApplyDamage( ComputeDamage( aCol ) );
    }

    #endregion

    private float ComputeDamage( Collision aCol )
    {
        // The impact is the relative velocity along the first contact normal, times this rock's
        // mass. Example: mass 2 and a normal speed of 20 give 40; with a threshold of 25 that is
        // 15 damage; a speed of 80 gives 160, which is capped at 100.
        float lForce = Vector3.Dot( aCol.contacts[ 0 ].normal, aCol.relativeVelocity ) * m_RigidBody.mass;

        if ( lForce <= m_MinImpactThreshold )
        {
            return 0.0f;
        }

        return Mathf.Min( lForce - m_MinImpactThreshold, m_MaxDamage );
    }

    public void ApplyDamage( float aDamage )
    {
        // Zero damage from weak impacts returns here, so no shake, crack update or sound happens.
        if ( aDamage <= 0.0f || m_CurrentHealth <= 0.0f )
        {
            return;
        }

        m_CurrentHealth -= aDamage;
        // The shake uses the fixed m_ShakeData; the damage amount does not scale it.
        ApplyCameraShake( aDamage );
        UpdateColor();
        UpdateCracks();

        // Cracks are updated before the explosion check, so the final hit also sets the material.
        if ( m_CurrentHealth <= 0.0f )
        {
            ExplodeRock();
        }
        else
        {
            AudioManager.Instance.PlaySound( ESoundFX.SFX_Terrain_RockCollision.ToString(), 1, 0, 0 );
        }
    }

    public void ExplodeRock()
    {
        AudioManager.Instance.PlaySound( ESoundFX.TY_SMASH_1.ToString(), 1, 0, 0 );
	    // Children spawn before DestroyRock releases this rock, because they take its position and
	    // velocity.
	    SpawnChildrenRocks();
	    DestroyRock( true, true );
    }

    private void SpawnChildrenRocks()
    {
    	// An empty list spawns nothing.
    	if (m_RockToSpawnOnDestroy.Count > 0)
    	{
		    Vector3 lSpawningCenter = transform.position;

    	    for ( int i = 0; i < m_RockToSpawnOnDestroy.Count; ++i )
            {
		        string lSpecToSpawn	= m_RockToSpawnOnDestroy[ i ];
		        Quaternion lRotation= Random.rotation;

		        // Every child spawns at the parent's centre with a random rotation, by template
		        // name, from the ROCK pool group.
		        GameObject lRock	= RockManager.Instance.GetPoolGroup( PoolGroupName.ROCK ).Spawn( lSpecToSpawn, lSpawningCenter, lRotation, null );

		        Rigidbody lRigidbody= lRock.rigidbody;

		        if ( lRigidbody != null )
		        {
		            // Children inherit half the parent's linear and angular velocity.
		            lRigidbody.velocity         = 0.5f * m_RigidBody.velocity;
		            lRigidbody.angularVelocity  = 0.5f * m_RigidBody.angularVelocity;
                }
            }
    	}
    }

    public void DestroyRock( bool aGiveOre, bool aSpawnExplosionFX = false )
    {
        // Only ExplodeRock passes true; DestructObject removes the rock with no ore roll.
        if ( aGiveOre == true )
        {
            GiveOre();
        }

        if ( aSpawnExplosionFX )
        {
            SpawnExplosionFX();
        }
        
        // Released through PoolManager using the group name as a string, while spawning goes
        // through RockManager.
        PoolGroup lPoolGroup = PoolManager.Instance.GetPoolGroup( PoolGroupName.ROCK.ToString() );
        lPoolGroup.ReleaseInstance( gameObject );

        // Raised after the release, with the released GameObject as argument.
        OnRockDetroyed( gameObject );
    }

    private void GiveOre()
    {
        // The chance is rolled before the ore name is checked, so an empty name simply drops
        // nothing.
        if (Random.value < m_DropOrePercentage)
        {
            if (string.IsNullOrEmpty(m_Ore))
            {
                return;
            }

            Transform lTransform = transform;
            RockManager.Instance.GetPoolGroup(PoolGroupName.ORE).Spawn(m_Ore, lTransform.position, lTransform.rotation, null);
        }
    }

    private void SpawnExplosionFX()
    {
        if ( string.IsNullOrEmpty( m_RockFX ) )
        {
            return;
        }

        Transform lTransform = transform;
        // Effect spawned at the rock's current position and rotation; an empty name means no
        // effect.
        RockManager.Instance.GetPoolGroup( PoolGroupName.ROCK_FX ).Spawn( m_RockFX, lTransform.position, lTransform.rotation, null );
    }

    private void UpdateColor()
    {
    }

    private void UpdateCracks()
    {
        if ( m_Renderer == null )
        {
            return;
        }

        // The fraction of health left, clamped at zero. Example: 250 of 1000 gives 0.25, which
        // selects the crack to show.
        float lPercentageLeftHealth = Mathf.Max( 0.0f, m_CurrentHealth / m_MaxHealth );
        RockCrack lCrack = TSpawnableRockConfigHelper.GetRockCrackByPercentage( lPercentageLeftHealth );

        // Renderer.material gives this renderer its own material instance, so crack values do not
        // leak to other rocks.
        Vector4 lVector = m_Renderer.material.GetVector( CRACK_SHADER_VARIABLE );

        if ( lCrack != null )
        {
            lVector = new Vector4( lVector.x, lVector.y, lVector.z, lCrack.value );
        }
        else
        {
            // With no crack entry for this fraction, the crack value is cleared to zero.
            lVector = new Vector4( lVector.x, lVector.y, lVector.z, 0.0f );
        }

        m_Renderer.material.SetVector( CRACK_SHADER_VARIABLE, lVector );
    }

    private void ResetColor()
    {
    }

    private void ApplyCameraShake( float aAppliedDamage )
    {
        // Does nothing when OnEnable found no Shaker on the main camera.
        if ( m_CamShaker != null )
        {
           m_CamShaker.CustomShake( m_ShakeData );
        }
    }
}
