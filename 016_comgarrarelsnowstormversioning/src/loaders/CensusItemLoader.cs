/*
 * Loads every census item of one type, keeping a fixed number of loads in flight at once. The
 * public Load builds a LoadingState and starts one chain of LoadNext calls per unit of
 * parallelism. Each chain takes an item from the shared queue and fetches its JSON through
 * LoadImpl. When that load finishes, the chain reports the result to the state and, if told to
 * continue, takes the next item. The state records every item under one lock and runs the
 * completion callback once the queue is empty and nothing is still loading.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.versioning.census;
using allalor.common.json;
using allalor.common.log;
using allalor.common.patterns;
using allalor.common.typeutils;


namespace com.garrarel.snowstorm.versioning.loaders
{
	/// <summary>
	/// Generic class for loading a specified number of items in parallel, from a given census item type.
	/// </summary>
	public class CensusItemLoader<TLoadedItem> where TLoadedItem : class
	{
		/// <summary>
		/// Key used to select items from the CensusCache type index.
		/// </summary>
		protected readonly string CensusItemType;
		/// <summary>
		/// Number of load chains started at once.
		/// </summary>
		protected readonly ushort Parallelism;


		public CensusItemLoader(ushort parallelism, string censusItemType)
		{
			if (string.IsNullOrEmpty(censusItemType))
				throw new ArgumentNullException("censusItemType");

			Parallelism = parallelism;
			CensusItemType = censusItemType;
		}


		/// <summary>
		/// Reads the items from the CensusCache singleton, so the census must already be upserted
		/// there before this is called.
		/// </summary>
		public ILoadingState Load(JSONLoader jsonLoader, Action<ILoadingState> completionCallback, Action<CensusItem, TLoadedItem> itemLoadComplete)
		{
			List<CensusItem> censusItems = Singleton<CensusCache>.Instance.GetByCensusItemType(CensusItemType);

			return Load(censusItems, jsonLoader, completionCallback, itemLoadComplete);
		}

		public ILoadingState Load(IEnumerable<CensusItem> itemsToLoad, JSONLoader jsonLoader, Action<ILoadingState> completionCallback, Action<CensusItem, TLoadedItem> itemLoadComplete)
		{
			if (jsonLoader == null)
				throw new ArgumentNullException("jsonLoader");
			if (completionCallback == null)
				throw new ArgumentNullException("completionCallback");
			if (itemLoadComplete == null)
				throw new ArgumentNullException("itemLoadComplete");

			Queue<CensusItem> remainingItems = new Queue<CensusItem>(itemsToLoad);
			LoadingState state = new LoadingState(remainingItems, completionCallback, itemLoadComplete);
			// With no items, the completion callback runs at once, before the state is even
			// returned.
			if (remainingItems.Count == 0)
			{
				completionCallback(state);
			}
			else
			{
				// Chains beyond the item count find an empty queue and stop. For example, 3 chains
				// over 5 items start 3 loads, and the first two to finish pick up items 4 and 5.
				for (int i = 0; i < Parallelism; i++)
				{
					LoadNext(jsonLoader, state);
				}
			}

			return state;
		}

		/// <summary>
		/// A null work item means the queue is drained, and this chain ends.
		/// </summary>
		private void LoadNext(JSONLoader jsonLoader, LoadingState state)
		{
			CensusItem toLoad = state.GetWorkItem();
			if(toLoad == null)
				return;
			
			LoadImpl(jsonLoader, toLoad, (loadedItem) =>
			{
				// LoadImpl signals failure with null, which is the default for the
				// class-constrained TLoadedItem.
				bool success = loadedItem != null;

				bool continueLoading = state.LoadComplete(success, toLoad, loadedItem);
				if(continueLoading)
					LoadNext(jsonLoader, state);
			});
		}

		/// <summary>
		/// Overrides must call itemLoadComplete exactly once per item, because LoadComplete throws
		/// if an item has already left the loading set.
		/// </summary>
		protected virtual void LoadImpl(JSONLoader jsonLoader, CensusItem item, Action<TLoadedItem> itemLoadComplete)
		{
			if (jsonLoader == null)
				throw new ArgumentNullException("jsonLoader");
			if (item == null)
				throw new ArgumentNullException("item");
			if (itemLoadComplete == null)
				throw new ArgumentNullException("itemLoadComplete");

			jsonLoader.Load(item.Path, item.Version, (json) =>
			{
				if (string.IsNullOrEmpty(json))
				{
					itemLoadComplete(default(TLoadedItem));
					return;
				}

				// The census item's CName is resolved to a runtime type. A null or object result
				// counts as unresolved.
				Type itemType = item.CName.GetTypeFromClassName();
				if (itemType == null || itemType == typeof(object))
				{
					Log.Error("Type '{0}' not found, census item '{1}' could not be loaded.", item.CName, item);
					itemLoadComplete(default(TLoadedItem));
					return;
				}

				TLoadedItem loadedItem;
				try
				{
					// A failed cast or a deserialization error counts as a failure.
					loadedItem = (TLoadedItem)JSON.FromJson(json, itemType);
				}
				catch (InvalidCastException)
				{
					Log.Error("Failed to cast loaded template for census item '{0}' from '{1}' to '{2}'.", item, itemType, typeof(TLoadedItem));
					itemLoadComplete(default(TLoadedItem));
					return;
				}
				catch (Exception e)
				{
					Log.Error("Failed to deserialize census item '{0}' as '{1}': {2}", item, itemType, e.Message);
					itemLoadComplete(default(TLoadedItem));
					return;
				}
				itemLoadComplete(loadedItem);
			});
		}

		#region Internals

		/// <summary>
		/// Tracks each item as it moves from remaining to loading, then to loaded or failed, with
		/// the sets changed only under _padlock.
		/// </summary>
		private class LoadingState : ILoadingState
		{
			public int Loaded
			{
				get
				{
					return _loadedItems.Count;
				}
			}

			public int Loading
			{
				get
				{
					return _loadingItems.Count;
				}
			}

			public int Remaining
			{
				get
				{
					return _remainingItems.Count;
				}
			}

			public int Failed
			{
				get
				{
					return _failedItems.Count;
				}
			}

			public bool IsComplete
			{
				get
				{
					lock (_padlock)
					{
						// A cancelled state reports complete straight away, even while loads are
						// still in flight.
						return IsCancelled || (Remaining == 0 && Loading == 0);
					}
				}
			}

			public bool Success
			{
				get
				{
					return Failed == 0 && IsComplete;
				}
			}

			public bool IsCancelled
			{
				get
				{
					return _isCancelled;
				}
			}



			private readonly object _padlock = new object();
		 

			private bool _isCancelled;

			private readonly Queue<CensusItem> _remainingItems;
			private readonly HashSet<CensusItem> _loadingItems;
			private readonly HashSet<CensusItem> _loadedItems;
			private readonly HashSet<CensusItem> _failedItems;

			private readonly Action<ILoadingState> _completionCallback;
			private readonly Action<CensusItem, TLoadedItem> _itemLoadCallback;


			public LoadingState(IEnumerable<CensusItem> toLoad, Action<ILoadingState> completionCallback, Action<CensusItem, TLoadedItem> itemLoadCallback)
			{
				if (completionCallback == null)
					throw new ArgumentNullException("completionCallback");
				if (itemLoadCallback == null)
					throw new ArgumentNullException("itemLoadCallback");

				_remainingItems = new Queue<CensusItem>(toLoad);

				_loadingItems = new HashSet<CensusItem>();
				_loadedItems = new HashSet<CensusItem>();
				_failedItems = new HashSet<CensusItem>();

				_completionCallback = completionCallback;
				_itemLoadCallback = itemLoadCallback;
			}

			public void Cancel()
			{
				lock (_padlock)
				{
					_isCancelled = true;
				}
			}

			/// <summary>
			/// Moves the item into the loading set in the same locked step, so LoadComplete can
			/// find it there later.
			/// </summary>
			public CensusItem GetWorkItem()
			{
				lock (_padlock)
				{
					if (_remainingItems.Count > 0)
					{
						CensusItem item = _remainingItems.Dequeue();
						_loadingItems.Add(item);
						return item;
					}
				}

				return null;
			}

			/// <summary>
			/// Runs the per-item and completion callbacks while holding the lock. It returns true
			/// only when the calling chain should fetch another item.
			/// </summary>
			public bool LoadComplete(bool success, CensusItem loadedCensusItem, TLoadedItem loadedItem)
			{
				lock (_padlock)
				{
					if (success)
					{
						// A success must carry a loaded object; otherwise the count of loaded
						// items would include a null.
						if (loadedItem == null)
							throw new ArgumentNullException("loadedItem", "Cannot be null if success is true.");

						_loadedItems.Add(loadedCensusItem);
					}
					else
					{
						_failedItems.Add(loadedCensusItem);
					}

					// After Cancel, results are still recorded but no longer passed to the caller.
					if (!_isCancelled)
						_itemLoadCallback(loadedCensusItem, loadedItem);

					if (!_loadingItems.Remove(loadedCensusItem))
						throw new ArgumentException("Loaded item was not considered as loading.");

					// An empty queue ends this chain. The completion callback fires only when the
					// last in-flight item finishes.
					if (_remainingItems.Count == 0)
					{
						if (_loadingItems.Count == 0)
						{
							_completionCallback(this);
						}

						return false;
					}
					else
					{
						return !_isCancelled;
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Handle returned to callers so they can poll progress counts or stop further loads.
		/// </summary>
		public interface ILoadingState
		{
			void Cancel();

			int Loaded { get; }
			int Loading { get; }
			int Remaining { get; }
			int Failed { get; }
			bool IsCancelled { get; }
			bool IsComplete { get; }
			bool Success { get; }
		}
	}
}
