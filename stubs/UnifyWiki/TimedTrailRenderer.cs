// Stand-in for the Unify-wiki TimedTrailRenderer: a component that keeps whether emission is paused; draws no trail.
using UnityEngine;

public class TimedTrailRenderer : MonoBehaviour
{
	public bool PauseEmit;
}
