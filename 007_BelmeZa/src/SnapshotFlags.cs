using System;

namespace BelmeZa
{
	/// <summary>
	/// What a MemorySnapshot holds: the managed heap size and the count of live Unity objects by
	/// type.
	/// </summary>
	[Flags]
	public enum SnapshotFlags
	{
		ManagedHeap = 1,
		UnityObjects = 2,
		All = ManagedHeap | UnityObjects
	}
}
