// Stand-in for FullSerializer's `fsProperty`: serializes a member under the given JSON name.
using System;

namespace FullSerializer
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class fsPropertyAttribute : Attribute
	{
		public fsPropertyAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
