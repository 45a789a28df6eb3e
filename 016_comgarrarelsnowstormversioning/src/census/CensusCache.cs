using System;
using System.Collections.Generic;
using System.Linq;
using allalor.common.caching;
using allalor.common.patterns;
using allalor.common.typeutils;


namespace com.garrarel.snowstorm.versioning.census
{
	/// <summary>
	/// Provides access to cached census items via an ID key and a CName secondary key.
	/// Also maintains a secondary key on path, which can result in multiple census items if the same item has multiple paths. The first item added will be returned.
	/// Certain functions may fail while the cache has not been populated with census items.
	/// </summary>
	public class CensusCache : Singleton<CensusCache>
	{
		/// <summary>
		/// The primary key is the item id; a later upsert with the same id replaces the earlier
		/// item.
		/// </summary>
		public readonly Cache<CensusItem, string> Cache = new Cache<CensusItem, string>((i) => i.Id);

		protected readonly Cache<CensusItem, string>.SecondaryKey<string> CNameSecondaryKey;
		protected readonly Cache<CensusItem, string>.SecondaryKey<string> CensusItemTypeSecondaryKey;
		protected readonly Cache<CensusItem, string>.SecondaryKey<string> PathSecondaryKey;

		protected CensusCache()
		{
			// Items with a null or empty CName are left out of this key, so GetByType never
			// returns them.
			CNameSecondaryKey = Cache.AddSecondaryKey((i) => i.CName, (i) => !string.IsNullOrEmpty(i.CName));
			// Path and type keys take every item, so several items can share one path.
			PathSecondaryKey = Cache.AddSecondaryKey((i) => i.Path);
			CensusItemTypeSecondaryKey = Cache.AddSecondaryKey((i) => i.CensusItemType);

			// Constructing the deserialization targets once here keeps them from throwing during
			// build.
			new Census(); // Initialize deserialize targets, else they cause exceptions during build.
			new CensusItem();
		}


		/// <summary>
		/// Number of items in the cache.
		/// </summary>
		public int Count
		{
			get
			{
				return Cache.Count;
			}
		}

		/// <summary>
		/// Gets all census items.
		/// </summary>
		public IEnumerable<CensusItem> GetAll()
		{
			return Cache.Values;
		}

		/// <summary>
		/// Gets a census item by its ID.
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown if id is <code>null</code> or empty.</exception>
		public CensusItem Get(string id)
		{
			if (string.IsNullOrEmpty(id))
				throw new ArgumentNullException("id");

			return Cache[id];
		}

		/// <summary>
		/// Gets census items by their <see cref="Type"/>, based on the registered class name.
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown if type is <code>null</code>.</exception>
		public List<CensusItem> GetByType(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");

			string key = type.GetRegisteredClassName();

			// The lookup key is the registered class name, matching the "canonicalName" field
			// rather than the CLR type name.
			return CNameSecondaryKey[key];
		}

		/// <summary>
		/// Gets census items by their census item type.
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown if censusItemType is <code>null</code> or empty.</exception>
		public List<CensusItem> GetByCensusItemType(string censusItemType)
		{
			if (string.IsNullOrEmpty(censusItemType))
				throw new ArgumentNullException("censusItemType");

			return CensusItemTypeSecondaryKey[censusItemType];
		}

		/// <summary>
		/// Gets a census item by its path. Returns the first census item in the list of items with that path, if any. Others are ignored.
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown if path is <code>null</code> or empty.</exception>
		public CensusItem GetByPath(string path)
		{
			if (string.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");

			// Only the first item with this path is returned; yields null when no item has the
			// path.
			return PathSecondaryKey[path].FirstOrDefault();
		}


		/// <summary>
		/// Internal, so only loading code in this assembly fills the cache.
		/// </summary>
		internal void Upsert(IEnumerable<CensusItem> items)
		{
			Cache.Upsert(items);
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			Cache.Clear();
		}
	}
}
