/*
 * Plays a repair effect whose particles hop between containers. StartRepair plays every particle
 * system and starts a loop that reparents m_FXGO to a random container every m_DelayCHangePosition
 * seconds. StopRepair stops the particles and clears the flag, which ends the loop at its next
 * check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RepairFXHandler : MonoBehaviour 
{
    public List<GameObject> m_ContainerFX;
    public List<ParticleSystem> m_FX;
    public GameObject m_FXGO;

	public float m_DelayCHangePosition;
	
	private IEnumerator m_ChangePositionCoroutine;
	private bool m_IsPlaying;

	void Start () 
	{
		EnableParticle(false);

		m_IsPlaying = false;
	}

	public void StartRepair()
	{
		m_IsPlaying = true;
		m_ChangePositionCoroutine = ChangePosition();
		StartCoroutine(m_ChangePositionCoroutine);

        EnableParticle(true);
    }
	
	private IEnumerator ChangePosition()
	{
		while(m_IsPlaying == true)
		{
			ChangeContainerParticle();
       		yield return new WaitForSeconds(m_DelayCHangePosition);
		}
    }

    private void ChangeContainerParticle()
    {
        int lRandomContainer = Random.Range(0, m_ContainerFX.Count);

        Transform lTransformTarget = m_ContainerFX[lRandomContainer].transform;
        // worldPositionStays false keeps the effect's local pose, so it snaps onto the chosen
        // container.
        m_FXGO.transform.SetParent(lTransformTarget, false);
    }

	public void StopRepair()
	{
		EnableParticle(false);

		m_IsPlaying = false;
	}

	private void EnableParticle(bool aIsEnable)
	{
		foreach(ParticleSystem lFxParticle in m_FX)
		{
			if(aIsEnable == true)
			{
				lFxParticle.Play();
			}
			else
			{
				lFxParticle.Stop();
			}
		}
	}
}
