using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// Type-safe enum of the pool kinds. Each kind is registered by name in m_EPoolTypes, the names
	/// the PoolTypeAttribute picker offers, and carries the option its pools are made with.
	/// </summary>
	public class EPoolType
	{
		public static readonly Dictionary<string, EPoolType> m_EPoolTypes = new Dictionary<string, EPoolType>();

		/// <summary>
		/// A DefaultPool that adds one copy whenever it runs empty.
		/// </summary>
		public static readonly EPoolType DefaultPool = new EPoolType("DefaultPool", new DefaultPoolOption());

		public IPoolOption PoolOption { get; private set; }

		private EPoolType(string aName, IPoolOption aPoolOption)
		{
			PoolOption = aPoolOption;
			m_EPoolTypes.Add(aName, this);
		}
	}
}
