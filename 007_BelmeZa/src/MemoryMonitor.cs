using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Object = UnityEngine.Object;

namespace BelmeZa
{
	/// <summary>
	/// Takes memory snapshots for the debug cheats.
	/// </summary>
	public static class MemoryMonitor
	{
		/// <summary>
		/// Objects whose type derives from one of aExcludedTypes are not counted.
		/// </summary>
		public static MemorySnapshot GetMemorySnapshot(List<Type> aExcludedTypes, SnapshotFlags aFlags, InitType aInitType)
		{
			var lSnapshot = new MemorySnapshot();
			if ((aFlags & SnapshotFlags.ManagedHeap) != 0)
				lSnapshot.m_ManagedBytes = GC.GetTotalMemory(aInitType == InitType.Before);

			if ((aFlags & SnapshotFlags.UnityObjects) != 0)
			{
				foreach (Object lObject in Resources.FindObjectsOfTypeAll<Object>())
				{
					Type lType = lObject.GetType();
					if (aExcludedTypes.Any(aExcluded => aExcluded.IsAssignableFrom(lType)))
						continue;
					int lCount;
					lSnapshot.m_ObjectCounts.TryGetValue(lType.Name, out lCount);
					lSnapshot.m_ObjectCounts[lType.Name] = lCount + 1;
				}
			}
			return lSnapshot;
		}
	}
}
