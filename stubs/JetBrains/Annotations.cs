// Stand-in for the repackaged JetBrains code annotations: attributes only, with no effect.
using System;

namespace Repackaged.JetBrains.Annotations
{
	/// <summary>Marks a value that is never null.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class NotNullAttribute : Attribute
	{
	}

	/// <summary>Marks a method whose parameter of that name is a format string.</summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
	public sealed class StringFormatMethodAttribute : Attribute
	{
		public StringFormatMethodAttribute(string formatParameterName)
		{
			FormatParameterName = formatParameterName;
		}

		public string FormatParameterName { get; private set; }
	}
}
