/*
 * Drives one collectible ore piece taken from the ORE pool. Manually collected ore registers with
 * OreManager while enabled; auto-collected ore instead counts down m_AutoCollectDelay in Update
 * and collects itself. Collection credits the player profile and saves unless it is for a rival,
 * then DestroyOre plays an effect and hands the parent object back to the pool; the same path runs
 * when the object is destroyed through IDestructibleObject. Tapping a rival faceoff ore pushes its
 * rigidbody.
 */
using UnityEngine;
using System;
using BelmeZa;
using AllalorTools;


/// <summary>
/// Ore.
/// </summary>
public class Ore : MonoBehaviour, IAttributed, IDestructibleObject
{
	public bool m_IsAutoCollected;
	public float m_AutoCollectDelay = 5.0f;
	private float m_AutoCollectTimer;
    private bool m_Attributed;

	/// <summary>
	/// Starts as an empty delegate so it can be invoked without a null check; listeners receive the
	/// ore's position.
	/// </summary>
	public static Action<Vector3> OnOreCollected = ((Vector3 a) => { });

	void IDestructibleObject.DestructObject()
	{
		CollectOre_Internal();
	}

    public bool IsRivalFaceoffOre
    {
        get;
        set;
    }

	private void OnEnable()
	{
		// The timer resets on each enable, so a pooled ore reused later gets the full delay again.
		m_AutoCollectTimer = m_AutoCollectDelay;
		
		if (!m_IsAutoCollected) {
			MonoSingleton<OreManager>.Instance.RegisterOre(gameObject);
		}
	}

	private void OnDisable()
	{
        // Clears the per-use flags so a pooled instance comes back unflagged.
        IsRivalFaceoffOre = false;
        m_Attributed = false;

		if (MonoSingleton<OreManager>.IsInstantiated && !m_IsAutoCollected) {
			MonoSingleton<OreManager>.Instance.UnregisterOre(gameObject);
		}
	}

	// Update is called once per frame
	private void Update()
	{
		if(m_IsAutoCollected)
		{
			m_AutoCollectTimer -= Time.deltaTime;
			if( m_AutoCollectTimer <= 0.0f)
			{
				CollectOre_Internal();
			}
		}	
	}
	
	public void CollectOre(bool aIsRival = false)
	{
		if(m_IsAutoCollected)
		{
			return;
		}

		CollectOre_Internal(aIsRival);
		
	}

	private void CollectOre_Internal(bool aIsRival = false)
	{
		// Rival collection skips the event and the profile credit but still destroys the ore.
		if(!aIsRival)
		{
			OnOreCollected(transform.position);
			MonoSingleton<PlayerProfile>.Instance.AddOre(1);
            MonoSingleton<PlayerProfile>.Instance.SaveAll();
		}
		
		DestroyOre();
	}
		
	public void DestroyOre(String aOreVfxOverride = null)
	{
        // Null plays the default OreDeath effect, an empty string plays none, and any other value
        // names the effect to play.
        if (aOreVfxOverride == null)
        {
            TriggerVfx("OreDeath", transform.position, transform.rotation);
        }
        else if (aOreVfxOverride != string.Empty)
        {
            TriggerVfx(aOreVfxOverride, transform.position, transform.rotation);
        }

		PoolGroup lPoolGroup = MonoSingleton<PoolManager>.Instance.GetPoolGroup(PoolGroupName.ORE.ToString());
		
        // Releases the parent object, not this one, to the ORE pool group.
        lPoolGroup.ReleaseInstance(transform.parent.gameObject);
	}

    public bool IsAttributed
    {
        get { return m_Attributed; }
        set { m_Attributed = value; }
    }

    private void TriggerVfx(string aVfxName, Vector3 aPosition, Quaternion aRotation)
    {
        ObjectSpawner fxSpawner = MonoSingleton<RockManager>.Instance.GetPoolGroup(PoolGroupName.FX);
        if (fxSpawner != null)
        {
            fxSpawner.Spawn(aVfxName, aPosition, aRotation, null);
        }
    }

	private void OnPress(bool aIsDown)
	{
		if (!aIsDown) return;

        if (IsRivalFaceoffOre)
        {
            Rigidbody orerigidBody = GetComponentInParent<Rigidbody>();
            if (orerigidBody != null)
            {
                TGlobalConfigHelper.RivalOreConfig oreConfig = TGlobalConfigHelper.GetRivalOreConfig();
                Vector3 pos = orerigidBody.position;
                // Taps push only while the ore is inside the configured X limit; the push is a
                // 45-degree up-and-sideways velocity, sideways sign taken from TapVelocity and
                // length from its magnitude, e.g. TapVelocity -4 gives about (-2.83, 2.83, 0).
                if (Mathf.Abs(pos.x) < Mathf.Abs(oreConfig.PosXLimit))
                {
                    Vector3 newTapVel = Mathf.Sign(oreConfig.TapVelocity)*Vector3.right + Vector3.up;
                    newTapVel.Normalize();
                    newTapVel *= Mathf.Abs(oreConfig.TapVelocity);
                    orerigidBody.AddForce(newTapVel, ForceMode.VelocityChange);
                }
            }
        }
	}
}
