namespace BelmeZa
{
	/// <summary>
	/// When MemoryMonitor collects garbage for a snapshot: Before takes it after a full collection.
	/// </summary>
	public enum InitType
	{
		Before
	}
}
