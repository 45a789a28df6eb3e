using System;
using FullSerializer;


namespace com.garrarel.snowstorm.versioning.census
{
	/// <summary>
	/// One entry of the census, deserialized by FullSerializer through the fsProperty names below.
	/// </summary>
	public class CensusItem
	{
		/// <summary>
		/// Reference ID.
		/// </summary>
		[fsProperty("id")]
		public string Id
		{
			get;
			internal set;
		}

		/// <summary>
		/// Auto generated path based on type and template filename.
		/// </summary>
		[fsProperty("path")]
		public string Path
		{
			get;
			internal set;
		}

		/// <summary>
		/// The current revision number of the census item.
		/// </summary>
		[fsProperty("version")]
		public int Version
		{
			get;
			internal set;
		}

		/// <summary>
		/// Registered class name.
		/// </summary>
		[fsProperty("canonicalName")]
		public string CName
		{
			get;
			internal set;
		}

		/// <summary>
		/// Census item type (<see cref="CensusItemTypes"/>).
		/// </summary>
		[fsProperty("type")]
		public string CensusItemType
		{
			get;
			internal set;
		}

		[fsProperty("archived")]
		public bool Archived
		{
			get;
			internal set;
		}


		/// <summary>
		/// Equality compares every field, but the hash uses only Id; items equal by Equals always
		/// share a hash.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			CensusItem item = obj as CensusItem;
			if (item == null)
			{
				return false;
			}
			else
			{
				return Id == item.Id && Path == item.Path && Version == item.Version && CName == item.CName && CensusItemType == item.CensusItemType && Archived == item.Archived;
			}
		}

		public override int GetHashCode()
		{
			// Throws if Id is null, so an item without an id cannot go into a HashSet or keyed
			// cache.
			return this.Id.GetHashCode();
		}

		public override string ToString()
		{
			return String.Format("[CensusItem Id={0}, Path={1}, Version={2}, CName={3}, CensusItemType={4}, Archived={5}]", Id, Path, Version, CName, CensusItemType, Archived);
		}

	}
}
