using UnityEngine;

/// <summary>
/// Flat shadow under its parent: it stays on the floor (height 0), facing up, whatever the
/// parent's height and rotation.
/// </summary>
public class BlobShadow : MonoBehaviour
{
	protected virtual float FloorHeight { get { return 0f; } }

	void LateUpdate()
	{
		Transform parent = transform.parent;
		if (parent == null)
		{
			return;
		}
		transform.position = new Vector3(parent.position.x, FloorHeight, parent.position.z);
		transform.rotation = Quaternion.identity;
	}
}
