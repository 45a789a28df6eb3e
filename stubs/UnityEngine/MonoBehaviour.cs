// Stand-in for UnityEngine's MonoBehaviour: the base of game scripts; messages are sent by StandInEngine, coroutines run in its frame step.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

		// The method is found by name whatever its visibility, as Unity does.
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = StandInEngine.FindMessage(GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = method.Invoke(this, null) as IEnumerator;
			}
			catch (System.Exception e)
			{
				StandInEngine.Report(e);
				return null;
			}
			return Coroutine.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { Coroutine.Stop(this, c => c.m_Root == routine); }

		public void StopCoroutine(string methodName) { Coroutine.Stop(this, c => c.m_MethodName == methodName); }

		public void StopAllCoroutines() { Coroutine.StopAll(this); }
	}
}
