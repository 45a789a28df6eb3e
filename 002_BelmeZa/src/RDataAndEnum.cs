using System;

namespace BelmeZa
{
	/// <summary>
	/// Serializable pair of an enum value and a resource, the value type of an <see cref="EnumMapper{TEnum, TValue}"/>.
	/// </summary>
	[Serializable]
	public class RDataAndEnum<TEnum>
	{
		public TEnum m_Enum;
		public RData m_RData;
	}
}
