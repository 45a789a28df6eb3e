using System;

namespace BelmeZa
{
	/// <summary>
	/// Option of a DefaultPool: how many copies it adds when a GetInstance finds it empty.
	/// </summary>
	public class DefaultPoolOption : IPoolOption
	{
		/// <summary>
		/// 0 keeps the pool at its start size; GetInstance then gives null when it is empty.
		/// </summary>
		public int m_GrowQuantity = 1;

		public Type GetImplementationType()
		{
			return typeof(DefaultPool);
		}
	}
}
