/*
 * A rival Actor that, after base setup, records its spawn position, reports its entry to
 * ActorManager and keeps that position in the blackboard. DespawnRival reports leaving, unloads
 * the actor and raises OnDespawn.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.dinotrux.ai;

public class RivalActor : Actor
{
    public event System.Action<string> OnDespawn = delegate { };

	private Vector3 m_ReturnToPos;

    protected override void Start()
    {
        base.Start();

		m_ReturnToPos = transform.position;

		MonoSingleton<ActorManager>.Instance.ApplyStimuliRivalEnter(this);
	}

	protected override void Update()
    {
        base.Update();

        // The return point is added again whenever the current blackboard lacks the key.
        if (m_NeedSystem.CurrentBlackBoard != null && !m_NeedSystem.CurrentBlackBoard.ContainsKey(EBlackboardInformation.RIVAL_RETURN_POINT))
        {
            m_NeedSystem.CurrentBlackBoard.Add(EBlackboardInformation.RIVAL_RETURN_POINT, m_ReturnToPos);
        }
	}

	public void DespawnRival()
	{
		MonoSingleton<ActorManager>.Instance.ApplyStimuliRivalLeave(this);

		GetComponent<ActorLogic>().UnloadActor();

		OnDespawn(CharacterUniqueName);
	}
}
