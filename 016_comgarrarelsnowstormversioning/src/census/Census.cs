using System.Collections.Generic;
using FullSerializer;


namespace com.garrarel.snowstorm.versioning.census
{
	/// <summary>
	/// Census wrapper and deserialization target.
	/// </summary>
	public class Census
	{
		/// <summary>
		/// Maps the "elements" JSON key; a census without it leaves this null, which makes the
		/// upsert throw.
		/// </summary>
		[fsProperty("elements")]
		public List<CensusItem> Elements;
	}
}
