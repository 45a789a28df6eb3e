/*
 * Gives a spawned ore its physics and pickup behavior from a TSpawnableOre. Init adds a Rigidbody
 * with the ore's drag, angular drag and mass to this object, an Ore with its auto-collect settings
 * to the collider's object, and a CamTrackableObject.
 */
using com.garrarel.dinotrux.spawnable.ore;
using UnityEngine;

public class OreInitializer : MonoBehaviour 
{
    public Collider m_Collider;

	public void Init(TSpawnableOre aOreInfo)
    {
        AddRigidBodyScript(aOreInfo);
        AddOreScript(aOreInfo);

        gameObject.AddComponent<CamTrackableObject>();
	}

    private void AddRigidBodyScript(TSpawnableOre aOreInfo)
    {
        Rigidbody lRigidBodyScript = gameObject.AddComponent<Rigidbody>();
        lRigidBodyScript.angularDrag = aOreInfo.rigidbodyAngularDrag;
        lRigidBodyScript.drag = aOreInfo.rigidbodyDrag;
        lRigidBodyScript.mass = aOreInfo.rigidbodyMass;
    }

    private void AddOreScript(TSpawnableOre aOreInfo)
    {
        Ore lOreScript = m_Collider.gameObject.AddComponent<Ore>();
        lOreScript.m_AutoCollectDelay = aOreInfo.autoCollectDelay;
        lOreScript.m_IsAutoCollected = aOreInfo.isAutoCollect;
    }
}
