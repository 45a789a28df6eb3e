using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BelmeZa
{
	/// <summary>
	/// Memory use at one moment: managed heap bytes and live Unity objects per type. Subtracting an
	/// older snapshot gives the change between the two; ToString lists it for the log.
	/// </summary>
	public class MemorySnapshot
	{
		internal long m_ManagedBytes;
		internal Dictionary<string, int> m_ObjectCounts = new Dictionary<string, int>();

		public static MemorySnapshot operator -(MemorySnapshot aNewer, MemorySnapshot aOlder)
		{
			var lDiff = new MemorySnapshot { m_ManagedBytes = aNewer.m_ManagedBytes - aOlder.m_ManagedBytes };
			foreach (string lType in aNewer.m_ObjectCounts.Keys.Union(aOlder.m_ObjectCounts.Keys))
			{
				int lNew, lOld;
				aNewer.m_ObjectCounts.TryGetValue(lType, out lNew);
				aOlder.m_ObjectCounts.TryGetValue(lType, out lOld);
				if (lNew != lOld)
					lDiff.m_ObjectCounts[lType] = lNew - lOld;
			}
			return lDiff;
		}

		public override string ToString()
		{
			var lText = new StringBuilder("Managed heap: " + m_ManagedBytes + " bytes");
			foreach (var lPair in m_ObjectCounts.OrderBy(aPair => aPair.Key))
				lText.Append("\n" + lPair.Key + ": " + lPair.Value);
			return lText.ToString();
		}
	}
}
