// Stand-in for NGUI's UICamera: the touch state the game reads, and Notify, which sends an NGUI event to an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>One finger or the mouse.</summary>
	public class MouseOrTouch
	{
		/// <summary>How far the touch has moved since it was pressed.</summary>
		public Vector2 totalDelta;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition;
	public static Vector3 lastWorldPosition;

	/// <summary>The ray from the main camera through the last touch position.</summary>
	public static Ray currentRay
	{
		get
		{
			Camera cam = Camera.main;
			return cam != null ? cam.ScreenPointToRay(new Vector3(lastTouchPosition.x, lastTouchPosition.y, 0f)) : default(Ray);
		}
	}

	/// <summary>
	/// Sends an NGUI event ("OnClick", "OnPress" with a bool, "OnDrag" with a Vector2, "OnDragOver" with
	/// the dragged object...) to the components of an active object, as a touch does. A press starts a
	/// new currentTouch and a drag adds its delta to currentTouch.totalDelta before the message goes out.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (funcName == "OnPress" && obj is bool && (bool)obj) currentTouch = new MouseOrTouch();
		else if (funcName == "OnDrag" && obj is Vector2) currentTouch.totalDelta += (Vector2)obj;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
