/*
 * Switches a floor between normal and pool modes by toggling the pool collider and moving the
 * normal collider to the matching named layer. It also passes drag values, the sink trigger and a
 * height offset on to the pool parts.
 */
using UnityEngine;

public class FloorPlayAreaCenter : MonoBehaviour {

	public GameObject m_NormalCollider;
	public GameObject m_PoolCollider;

	public string m_NormalLayerName;
	public string m_PoolActiveLayerName;

	public LiquidPoolSinkRockTrigger m_PoolSinkTrigger;

	public void SetHoleEnabled(bool aIsPoolColliderEnabled)
	{
		m_PoolCollider.SetActive(aIsPoolColliderEnabled);

		// The layer is looked up by name on each call, so both layer names must exist in the
		// project's layer settings.
		if(aIsPoolColliderEnabled)
			m_NormalCollider.layer = LayerMask.NameToLayer(m_PoolActiveLayerName);
		else
			m_NormalCollider.layer = LayerMask.NameToLayer(m_NormalLayerName);
	}

	public void SetPoolSinkTriggerValue(float aDrag, float aDragAngular)
	{
		m_PoolSinkTrigger.m_DragValue = aDrag;
		m_PoolSinkTrigger.m_DragAngularValue = aDragAngular;
	}

	public void SetPoolTriggerToDecor(DecorLogic aDecorLogic)
	{
		aDecorLogic.SetPoolTriggerToDecor(m_PoolSinkTrigger);
	}

	public void SetYOffset(float aYOffset)
	{
		m_PoolCollider.transform.localPosition = new Vector3(0f, aYOffset, 0f);
	}
}
