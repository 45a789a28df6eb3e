// Stand-in for UnityEngine's NavMesh and NavMeshAgent: no path finding; the walkable area is everywhere and an agent is placed at its destination at once.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2,
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
	}

	public static class NavMesh
	{
		/// <summary>Nav-mesh layer names (Unity's built-in ones by default), settable.</summary>
		public static readonly Dictionary<string, int> Layers = new Dictionary<string, int> { { "Default", 0 }, { "Not Walkable", 1 }, { "Jump", 2 } };

		public static int GetNavMeshLayerFromName(string layerName)
		{
			int layer;
			return layerName != null && Layers.TryGetValue(layerName, out layer) ? layer : -1;
		}

		/// <summary>
		/// This stub always reports a hit at the given position and ignores maxDistance and
		/// allowedMasks, unlike Unity, which returns false when no nav mesh point lies within
		/// range.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMasks)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		private Vector3 m_Destination;

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float radius { get; set; } = 0.5f;
		public int avoidancePriority { get; set; } = 50;
		public int walkableMask { get; set; } = -1;
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public Vector3 velocity { get; set; }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public float remainingDistance { get { return Vector3.Distance(transform.position, m_Destination); } }

		public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			if (updatePosition)
				transform.position = target;
			return true;
		}

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			// The path is always the straight segment from the agent to the target and the call
			// always succeeds, unlike Unity, which searches the nav mesh and can return false.
			path.corners = new[] { transform.position, targetPosition };
			return true;
		}

		public bool SetPath(NavMeshPath path)
		{
			if (path.corners.Length > 0)
				SetDestination(path.corners[path.corners.Length - 1]);
			return true;
		}

		public void Stop() { }
		public void Stop(bool stopUpdates) { }
	}
}
