// Stand-in for NGUI's UIEventListener: turns the NGUI messages sent to its object into delegate calls.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);

	/// <summary>
	/// Only these seven events are forwarded here, while NGUI's own listener also has delegates for
	/// hover, select, scroll, key, drop and others.
	/// </summary>
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	public ObjectDelegate onDragOver;
	public ObjectDelegate onDragOut;
	public VoidDelegate onDragEnd;

	/// <summary>The listener of the object, added if it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	private void OnClick() { if (onClick != null) onClick(gameObject); }
	private void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	private void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	private void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	private void OnDragOver(GameObject dragged) { if (onDragOver != null) onDragOver(gameObject, dragged); }
	private void OnDragOut(GameObject dragged) { if (onDragOut != null) onDragOut(gameObject, dragged); }
	private void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
}
