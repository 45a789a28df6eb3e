// Stand-in for NGUI's UICamera: the touch state the game reads, and Notify, which sends an NGUI event to an object.
using System;
using System.Reflection;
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
	/// the dragged object...) to the components of an active object, as a touch does, with SendMessage's
	/// rules: every MonoBehaviour of the object with a method of that name, whatever its visibility, taking
	/// no argument or one that obj fits. A press starts a new currentTouch, and a drag adds its delta to
	/// currentTouch.totalDelta before the message goes out. Exceptions go to StandInEngine.Errors, as Unity
	/// logs them and goes on.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (funcName == "OnPress" && obj is bool && (bool)obj) currentTouch = new MouseOrTouch();
		else if (funcName == "OnDrag" && obj is Vector2) currentTouch.totalDelta += (Vector2)obj;
		foreach (MonoBehaviour receiver in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo method = FindReceiver(receiver.GetType(), funcName, obj);
			if (method == null) continue;
			try { method.Invoke(receiver, method.GetParameters().Length == 0 ? null : new object[] { obj }); }
			catch (Exception e) { StandInEngine.Report(e); }
		}
	}

	private static MethodInfo FindReceiver(Type type, string name, object arg)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name != name) continue;
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 0) return m;
				if (p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg))) return m;
			}
		}
		return null;
	}
}
