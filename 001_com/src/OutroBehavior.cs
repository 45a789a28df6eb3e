/*
 * Walks an actor to a set target. PlayOutro adds a named navmesh layer to the agent's walkable
 * areas, pauses AI, disables player interaction, sets the destination and starts the moving
 * animation. Update then polls until the path is complete and the actor is within 1 unit or has no
 * remaining distance, then sets idle. Init must run first to supply the components and compute the
 * layer mask.
 */
using UnityEngine;

public class OutroBehavior : MonoBehaviour 
{
	public Transform m_OutroMoveTo;
	public string m_GaragePathNavmeshLayerName;

	private NavMeshAgent m_NavMeshAgent;
	private NeedSystem m_NeedSystem;
	private ActorPlayerInteraction m_PlayerInteract;
	private BTAnimController m_AnimController;
	private bool m_IsPlayingOutro = false;
	private int m_GaragePathNavmeshLayerMask;

	void Update()
	{
		if( m_IsPlayingOutro )
		{
			CheckEndOutro();
		}
	}

	public bool IsPlayingOutro 
	{
		get{return m_IsPlayingOutro;}
	}
		
	public void Init(NavMeshAgent aNavAgent, NeedSystem aNeedSys, ActorPlayerInteraction aPlayerInteract, BTAnimController aAnimController)
	{
		m_NavMeshAgent = aNavAgent;
		m_NeedSystem = aNeedSys;
		m_PlayerInteract = aPlayerInteract;
		m_AnimController = aAnimController;
		// Turns the layer index into a bit mask; for example, layer 3 gives 8.
		m_GaragePathNavmeshLayerMask = 1 << NavMesh.GetNavMeshLayerFromName(m_GaragePathNavmeshLayerName);
	}

	private void CheckEndOutro() 
	{
		float distance = Vector3.Distance (m_OutroMoveTo.position, transform.position);

		if ( m_NavMeshAgent.pathStatus == NavMeshPathStatus.PathComplete ) 
		{
			// Both end checks require a complete path, so a partial or invalid path keeps the
			// outro playing.
			if ( distance <= 1.0f || m_NavMeshAgent.remainingDistance == 0 ) 
			{
				// On remet l'animation en position initiale
				m_AnimController.SetState( m_AnimController.m_IdleBool );
				m_IsPlayingOutro = false;
			}
		}
	}


	public void PlayOutro() 
	{
		// Returns without starting when any of these references is missing.
		if(m_OutroMoveTo == null || m_NavMeshAgent == null || m_NeedSystem == null || m_PlayerInteract == null)
		{
			return;
		}

		m_NavMeshAgent.walkableMask |= m_GaragePathNavmeshLayerMask; // On utilise un layer de walkableMask pour le chemin du garage, car ce chemin passe un peu en dehors du navmesh principal
		m_NeedSystem.PauseAI ();
		m_PlayerInteract.DisableInteraction ();

		m_NavMeshAgent.SetDestination ( m_OutroMoveTo.position );
		m_AnimController.SetState( m_AnimController.m_MovingBool );
		m_IsPlayingOutro = true;
	}
}
