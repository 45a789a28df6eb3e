// Stand-in for NGUI's EventDelegate: a target and a method name, called through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	/// <summary>Calls the target's parameterless method of that name, whatever its visibility.</summary>
	public bool Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo method = t.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
			if (method == null) continue;
			try { method.Invoke(target, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}
		Debug.LogWarning("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
		return false;
	}

	/// <summary>Runs every delegate of the list; a delegate may remove itself from the list meanwhile.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}
}
