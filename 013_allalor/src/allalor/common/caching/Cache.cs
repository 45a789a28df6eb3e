using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace allalor.common.caching
{
    /// <summary>
    /// Generic cache where access to objects is primary key based. Membership is defined by primary key only, not value so
    /// inserting objects with identical primary keys but different values will throw an exception.</br>
    /// This class is basically a Dictionary with crazy powers: You can add Secondary keys to it which comes in handy when
    /// there are more than 1 properties of a cached object where you'd like to access it. For example, on a User object,
    /// both Id and Username properties are valid keys but they are of different types. The one that defines membership -
    /// the primary key - is Id and you can add Username as a secondary key.
    /// </summary>
    /// <typeparam name="TCachedObjectType">Type of objects being cached.</typeparam>
    /// <typeparam name="TPrimaryKeyType">Type of members used for primary key.</typeparam>
    public sealed class Cache<TCachedObjectType, TPrimaryKeyType> : IDisposable
        where TCachedObjectType : class
    {
        /// <summary>
        /// Primary index and the sole definition of membership. Every secondary key is built from
        /// and kept in step with this dictionary.
        /// </summary>
        private Dictionary<TPrimaryKeyType, TCachedObjectType>   cache;
        /// <summary>
        /// Every registered secondary key. Each one must see every Put, Upsert, Remove and Clear so
        /// that it never lists objects the primary index no longer holds.
        /// </summary>
        private List<SecondaryKeyBase>                           secondaries;

        /// <summary>
        /// Selector delegate to extract the primary key from a cached object.
        /// </summary>
        public Func<TCachedObjectType, TPrimaryKeyType> PrimaryKeySelector { get; private set; }

        //constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="primaryKeySelector">Primary key value selector. It is both the cache's internal index and 
        /// defines object membership.</param>
        public Cache(Func<TCachedObjectType, TPrimaryKeyType> primaryKeySelector)
        {
            // The selector is not null-checked here; a null selector only fails later, on the
            // first Put, Upsert or Remove by object.
            PrimaryKeySelector = primaryKeySelector;

            cache = new Dictionary<TPrimaryKeyType, TCachedObjectType>();
            secondaries = new List<SecondaryKeyBase>();
        }

        /// <summary>
        /// Dispose operation as part of the Disposable pattern.
        /// </summary>
        public void Dispose()
        {
            if (cache != null)
            {
                // Clear runs before the dictionary is nulled so that the secondary keys are
                // emptied through the normal path first.
                Clear();
                cache = null;
            }

            PrimaryKeySelector = null;

            if (secondaries != null)
            {
                // Each key is disposed before the list is dropped, which releases their reference
                // to the primary dictionary they share.
                foreach (SecondaryKeyBase key in secondaries)
                    key.Dispose();

                secondaries.Clear();
                secondaries = null;
            }
        }

        /// <summary>
        /// Creates a Batch query object. Batch queries can be used to filter the cache using multiple criteria (constraints).
        /// </summary>
        /// <returns>Batch instance to be used over the cache.</returns>
        public BatchGet CreateBatch()
        {
            // The batch holds no reference to this cache; it only sees data through the
            // SecondaryKey instances passed to AddConstraint.
            return new BatchGet();
        }

        //generic access
        /// <summary>
        /// Gets or sets an object via its primary key.
        /// </summary>
        /// <param name="primaryKey">Value of the primary key.</param>
        /// <returns>Object associated</returns>
        public TCachedObjectType this[TPrimaryKeyType primaryKey]
        {
            get { return Get(primaryKey); }
            // The setter ignores the index argument and stores the value under its own selected
            // primary key, so cache[5] = obj with a key of 7 stores obj under 7. Put also throws
            // if a different object already holds that key.
            set { this.Put(value); }
        }

        /// <summary>
        /// Retrieves an object from the cache by its primary key. Returns null if it cannot be retrieved.
        /// </summary>
        /// <param name="primaryKey">Value of the primary key.</param>
        /// <returns>Retrieved object or null if no object is cached under this key.</returns>
        public TCachedObjectType Get(TPrimaryKeyType primaryKey)
        {
            TCachedObjectType obj;

            if (cache.TryGetValue(primaryKey, out obj))
                return obj;

            return null;
        }

        /// <summary>
        /// Sorts an arbitrary list of objects cached by their primary key. This method only works on the provided storage and
        /// not the Cache instance itself.
        /// </summary>
        /// <param name="toSort">List of objects to sort.</param>
        public void SortOnPrimaryKey(List<TCachedObjectType> toSort)
        {
            SortOnPrimaryKey(toSort, Comparer<TPrimaryKeyType>.Default);
        }

        /// <summary>
        /// Sorts an arbitrary list of objects cached by their primary key with a custom comparer. This method only works on the
        /// provided storage and not the Cache instance itself.
        /// </summary>
        /// <param name="toSort">List of objects to sort.</param>
        /// <param name="comparer">Comparer to use in sorting.</param>
        public void SortOnPrimaryKey(List<TCachedObjectType> toSort, IComparer<TPrimaryKeyType> comparer)
        {
            if (toSort == null)
                throw new ArgumentNullException("toSort");

            if (comparer == null)
                throw new ArgumentNullException("comparer");

            // Only the list passed in is reordered; the cache dictionary is never touched. The
            // selector runs twice per comparison.
            toSort.Sort(
                delegate(TCachedObjectType a, TCachedObjectType b)
                { return comparer.Compare(PrimaryKeySelector(a), PrimaryKeySelector(b)); }
            );
        }

        //secondary keys addition
        /// <summary>
        /// Adds a secondary key to the Cache's indexes which makes the cached items accessible by their primary keys as well.
        /// This key supports duplication and NULLS.
        /// </summary>
        /// <typeparam name="TKeyType">Type of the keys for the secondary index.</typeparam>
        /// <param name="selector">Selector to extract a secondary key from each cached object.</param>
        /// <returns>Instance of a SecondaryKey associated with the cache. You can inspect and use it.</returns>
        public SecondaryKey<TKeyType> AddSecondaryKey<TKeyType>(Func<TCachedObjectType, TKeyType> selector)
        {
            // The shared DEFAULT_VALIDATOR instance is passed so that the secondary key can
            // recognise it by reference and skip calling it.
            return AddSecondaryKey(selector, SecondaryKey<TKeyType>.DEFAULT_VALIDATOR );
        }

        /// <summary>
        /// Adds a secondary key to the Cache's indexes which makes the cached items accessible by their primary keys as well.
        /// This key supports duplication and NULLS.
        /// </summary>
        /// <typeparam name="TKeyType">Type of the keys for the secondary index.</typeparam>
        /// <param name="selector">Selector to extract a secondary key from each cached object.</param>
        /// <param name="validator">Delegate to filter objects before insertion.</param>
        /// <returns>Instance of a SecondaryKey associated with the cache. You can inspect and use it.</returns>
        public SecondaryKey<TKeyType> AddSecondaryKey<TKeyType>(Func<TCachedObjectType, TKeyType> selector, Func<TCachedObjectType, bool> validator)
        {
            return AddSecondaryKey(selector, validator, EqualityComparer<TKeyType>.Default);
        }

        /// <summary>
        /// Adds a secondary key to the Cache's indexes which makes the cached items accessible by their primary keys as well.
        /// This key supports duplication and NULLS.
        /// </summary>
        /// <typeparam name="TKeyType">Type of the keys for the secondary index.</typeparam>
        /// <param name="selector">Selector to extract a secondary key from each cached object.</param>
        /// <param name="equalityComparer">Specifies how secondary keys are implicitly compared to retrieve objects for a given key.</param>
        /// <returns>Instance of a SecondaryKey associated with the cache. You can inspect and use it.</returns>
        public SecondaryKey<TKeyType> AddSecondaryKey<TKeyType>(Func<TCachedObjectType, TKeyType> selector, IEqualityComparer<TKeyType> equalityComparer)
        {
            return AddSecondaryKey(selector, SecondaryKey<TKeyType>.DEFAULT_VALIDATOR, equalityComparer);
        }

        /// <summary>
        /// Adds a secondary key to the Cache's indexes which makes the cached items accessible by their primary keys as well.
        /// This key supports duplication and NULLS.
        /// </summary>
        /// <typeparam name="TKeyType">Type of the keys for the secondary index.</typeparam>
        /// <param name="selector">Selector to extract a secondary key from each cached object.</param>
        /// <param name="equalityComparer">Specifies how secondary keys are implicitly compared to retrieve objects for a given key.</param>
        /// <param name="validator">Delegate to filter objects before insertion.</param>
        /// <returns>Instance of a SecondaryKey associated with the cache. You can inspect and use it.</returns>
        public SecondaryKey<TKeyType> AddSecondaryKey<TKeyType>(Func<TCachedObjectType, TKeyType> selector, Func<TCachedObjectType, bool> validator, IEqualityComparer<TKeyType> equalityComparer)
        {
            // The key receives the live primary dictionary itself, not a copy, so Refresh always
            // rebuilds from the current contents.
            SecondaryKey<TKeyType> key = new SecondaryKey<TKeyType>(cache, selector, equalityComparer, validator);

            // Add existing cache values to this key
            key.Put(cache.Values);

            // Track this key
			secondaries.Add( key );
			// The key is registered only after it has been filled from the existing values.
			// Objects added later reach it through Put and Upsert.
			return key;
        }

        /// <summary>
        /// Removes the specified secondary key which was previously added.
        /// </summary>
        /// <param name="key">Key to remove.</param>
        public void RemoveSecondaryKey(SecondaryKeyBase key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            // Only keys registered on this cache can be removed; a key belonging to another cache
            // is rejected before anything is disposed.
            if (!ContainsSecondaryKey(key))
                throw new ArgumentException("Specified key is not associated with this cache.", "key");
 
            key.Dispose();
            secondaries.Remove(key);
        }

        /// <summary>
        /// Tells whether a SecondaryKey is registered to the cache.
        /// </summary>
        public bool ContainsSecondaryKey(SecondaryKeyBase key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            return secondaries.Contains(key);
        }

        //upserts
        /// <summary>
        /// Inserts provided objects of updates them if they already exist in the cache. This operation is an upsert. Like
        /// inserts, it defines cache membership with primary keys.
        /// </summary>
        /// <param name="objects">Objects to be inserted or updated.</param>
        /// <exception cref="ArgumentNullException">Thrown when requested object, or an object to be inserted is null.</exception>
        public void Upsert(params TCachedObjectType[] objects)
        {
            if (objects == null)
                throw new ArgumentNullException("objects");

            // A single argument takes the direct path and avoids enumerating the array. Both paths
            // give the same result.
            if (objects.Length == 1)
                UpsertImpl(objects[0]);
            else
                Upsert((IEnumerable<TCachedObjectType>)objects);
        }

        /// <summary>
        /// Inserts provided objects of updates them if they already exist in the cache. This operation is an upsert. Like
        /// inserts, it defines cache membership with primary keys.
        /// </summary>
        /// <param name="objects">Enumerator of objects to upsert.</param>
        /// <exception cref="ArgumentNullException">Thrown when provided value is null.</exception>
        public void Upsert(IEnumerable<TCachedObjectType> objects)
        {
            if (objects == null)
                throw new ArgumentNullException("objects");

            // Objects are applied one at a time, so if one fails with a null, the ones before it
            // stay upserted.
            foreach (TCachedObjectType obj in objects)
                UpsertImpl(obj);
        }
        
        /// <summary>
        /// Implementation of an upsert we use.
        /// </summary>
        /// <param name="obj">Object to be inserted or updated.</param>
        private void UpsertImpl(TCachedObjectType obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            // The old instance is kept so that every secondary key can drop its entry before the
            // new instance is indexed.
            bool isUpdate = false;

            // Get the primary key for our cache
            TPrimaryKeyType primaryKey = PrimaryKeySelector(obj);

            // Check if we already have it.
            TCachedObjectType oldValueForIndexes;
            // An existing entry is removed and then re-added, because Dictionary.Add throws on a
            // duplicate key.
            if (cache.TryGetValue(primaryKey, out oldValueForIndexes))
            {
                // Remove PK
                // No other type of upsert supports values that replace existing ones so you need to remove the values before inserting new ones.
                isUpdate = true;
                // Unlike PutImpl, this path has no null-key check, so a null primary key fails
                // inside the dictionary call instead.
                cache.Remove(primaryKey);
            }

            // Insert this object
            cache.Add(primaryKey, obj);

            // Add to all Secondary Key cache's as well
            foreach (SecondaryKeyBase key in secondaries)
            {
                // Update secondary key to remove old value
                if (isUpdate)
                    key.Remove(oldValueForIndexes);

                // The old value is removed before the new one is put, so an object whose secondary
                // key changed ends up only under its new secondary key.
                key.Put(obj);
            }
        }

        //inserts
        /// <summary>
        /// Inserts provided objects. Does NOT update if they already exist in the cache. Primary keys for them not to be present in
        /// the cache. Cache membership is based on primary keys so inserting an object with an identical primary key but different
        /// value is an error.
        /// </summary>
        /// <param name="objects">Objects to insert.</param>
        /// <exception cref="ArgumentNullException">Thrown when requested object, or an object to be inserted is null.</exception>
        /// <exception cref="ArgumentException">Thrown when attempting to insert a non-member object - another object with an identical primary key but
        /// different value.</exception>
        /// <exception cref="InvalidOperationException">Thrown when attempting to cache by a null primary key.</exception>
        public void Put(params TCachedObjectType[] objects)
        {
            if (objects == null)
                throw new ArgumentNullException("objects");

            // As with Upsert, a single object skips the enumerable overload without changing the
            // result.
            if (objects.Length == 1)
                PutImpl(objects[0]);
            else
                Put((IEnumerable<TCachedObjectType>)objects);
        }

        /// <summary>
        /// Inserts provided objects. Does NOT update if they already exist in the cache. Primary keys for them not to be present in
        /// the cache. Cache membership is based on primary keys so inserting an object with an identical primary key but different
        /// value is an error.
        /// </summary>
        /// <param name="objects">Enumerator of objects to insert.</param>
        /// <exception cref="ArgumentNullException">Thrown when provided value is null.</exception>
        /// <exception cref="ArgumentException">Thrown when attempting to insert a non-member object - another object with an identical primary key but
        /// different value.</exception>
        /// <exception cref="InvalidOperationException">Thrown when attempting to cache by a null primary key.</exception>
        public void Put(IEnumerable<TCachedObjectType> objects)
        {
            if (objects == null)
                throw new ArgumentNullException("objects");

            // Insertion is not atomic; objects inserted before a failing one stay in the cache.
            foreach (TCachedObjectType obj in objects)
                PutImpl(obj);
        }

        /// <summary>
        /// Implementation of a put we use. Does NOT update if they already exist in the cache. Primary keys for them not to be present in
        /// the cache. Cache membership is based on primary keys so inserting an object with an identical primary key but different
        /// value is an error.
        /// </summary>
        /// <param name="obj">Object to insert.</param>
        private void PutImpl(TCachedObjectType obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            TPrimaryKeyType primaryKey = PrimaryKeySelector(obj);

            // Checked before the lookup so that the caller gets a descriptive error rather than
            // the dictionary's own null-key exception.
            if (primaryKey == null)
            {
                throw new InvalidOperationException("Primary Key value selector returned null");
            }

            TCachedObjectType existing;

            if (cache.TryGetValue( primaryKey, out existing ))
            {
                // Putting the same instance again does nothing. Only a different instance with an
                // equal key is an error, even if its contents are identical.
                if (!ReferenceEquals(existing, obj))
                {
                    throw new ArgumentException("A different object with the same primary key already exists in cache.", "obj");
                }
            }
            else
            {
                // Secondary keys are updated only for new entries, so a repeated Put never indexes
                // the same instance twice.
                cache.Add( primaryKey, obj );

                // Add to all Secondary Key cache's as well
                foreach (SecondaryKeyBase key in secondaries)
                    key.Put( obj );
            }
        }

        //removal
        /// <summary>
        /// Removes an object from the cache by it's primary key.
        /// </summary>
        /// <param name="key">Primary key of object to remove.</param>
        public void Remove(TPrimaryKeyType key)
        {
            TCachedObjectType obj;
            if (cache.TryGetValue(key, out obj))
            {
                cache.Remove(key);

                // The instance that was actually stored is removed from the secondary keys, not
                // whatever object the caller used to look it up.
                foreach (SecondaryKeyBase secondaryKey in secondaries)
                    secondaryKey.Remove(obj);
            }
        }

        /// <summary>
        /// Removes an object from the cache using its primary key.
        /// </summary>
        /// <param name="primaryKeys">Primary key of object to remove.</param>
        /// <exception cref="ArgumentNullException">Thrown when provided value is null.</exception>
        public void Remove(IEnumerable<TPrimaryKeyType> primaryKeys)
        {
            if (primaryKeys == null)
                throw new ArgumentNullException("primaryKeys");

            foreach (TPrimaryKeyType key in primaryKeys)
                Remove(key);
        }

        /// <summary>
        /// Removes a member object from the cache using its primary key.
        /// </summary>
        /// <param name="obj">Object instance to remove.</param>
        /// <exception cref="ArgumentNullException">Thrown when provided value is null.</exception>
        public void Remove(TCachedObjectType obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            TPrimaryKeyType primaryKey = PrimaryKeySelector(obj);
            // The lookup goes by key, so any object with the same primary key removes the stored
            // instance, even if it is a different instance.
            Remove(primaryKey);
        }

        /// <summary>
        /// Removes the provided objects from the cache.
        /// </summary>
        /// <param name="objects">Enumerator of objects to remove.</param>
        public void Remove(IEnumerable<TCachedObjectType> objects)
        {
            // There is no null check on the sequence, unlike the other overloads.
            foreach (TCachedObjectType obj in objects)
                Remove(obj);
        }

        //proxying
        /// <summary>
        /// All primary keys of objects in the cache.
        /// </summary>
        public Dictionary<TPrimaryKeyType, TCachedObjectType>.KeyCollection Keys
        {
            // These are live views of the internal dictionary; modifying the cache while
            // enumerating them throws.
            get { return cache.Keys; }
        }

        /// <summary>
        /// All instances of cached objects.
        /// </summary>
        public Dictionary<TPrimaryKeyType, TCachedObjectType>.ValueCollection Values
        {
            get { return cache.Values; }
        }

        /// <summary>
        /// Count of items in the cache.
        /// </summary>
        public int Count
        {
            get { return cache.Count; }
        }

        /// <summary>
        /// Determines whether the cache contains an item with the provided primary key.
        /// </summary>
        /// <param name="key">Primary key to check.</param>
        /// <returns>Whether such item exists in the cache.</returns>
        public bool ContainsKey(TPrimaryKeyType key)
        {
            return cache.ContainsKey(key);
        }

        /// <summary>
        /// Determines whether the cache contains an item with the primary key of provided object.
        /// </summary>
        /// <param name="key">Primary key to check.</param>
        /// <returns>Whether such item exists in the cache.</returns>
        public bool ContainsKey(TCachedObjectType obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            return ContainsKey(PrimaryKeySelector(obj));
        }

        /// <summary>
        /// Determines whether this cache contains exact instance of this object.
        /// </summary>
        /// <param name="key">Object to check.</param>
        /// <returns>Whether such object exists inside the cache.</returns>
        public bool ContainsValue(TCachedObjectType obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            // This compares by value equality, in a linear scan over all cached values.
            return cache.ContainsValue(obj);
        }

        /// <summary>
        /// Removes all items from the cache.
        /// </summary>
        public void Clear()
        {
            cache.Clear();

            foreach (SecondaryKeyBase key in secondaries)
                key.Clear();
        }

        #region Batch
        //batch get operation

        /// <summary>
        /// Batch get operation.
        /// </summary>
        public sealed class BatchGet : IDisposable
        {
            /// <summary>
            /// A null result means no constraint has been added yet, which differs from an empty
            /// result. Intersect is deferred and only evaluated in Result.
            /// </summary>
            private IEnumerable<TCachedObjectType> result;

            /// <summary>
            /// Constructor.
            /// </summary>
            internal BatchGet() { }

            /// <summary>
            /// Cached objects entailed by this Batch operation.
            /// </summary>
            public List<TCachedObjectType> Result
            {
                get
                {
                    // With no constraints the result is empty, not the whole cache.
                    if (result == null)
                        return new List<TCachedObjectType>(0);
                    else
                        return result.ToList();
                }
            }

            /// <summary>
            /// Dispose procedure.
            /// </summary>
            public void Dispose()
            {
                // This only drops the query state; it never touches the cache.
                result = null;
            }

            /// <summary>
            /// Adds a constraint to this batch query. Intersects previous results or if no constraint exists yet
            /// treats this request as initial one.
            /// </summary>
            /// <typeparam name="TKeyType">Type of constraint key.</typeparam>
            /// <param name="key">SecondaryKey to relate value to.</param>
            /// <param name="value">Value to seek for.</param>
            public BatchGet AddConstraint<TKeyType>(SecondaryKey<TKeyType> key, TKeyType value)
            {
                if (key == null)
                    throw new ArgumentNullException("key");

                // Get constrained set
                List<TCachedObjectType> newSet = key.Get(value);

                // Complete current query
                if (result == null)
                    result = newSet;
                else
                    result = result.Intersect(newSet);

                return this;
            }
        }
        #endregion

        #region SecondaryKeyBase
        /// <summary>
        /// Contract for a Secondary Key.
        /// </summary>
        public abstract class SecondaryKeyBase
        {
            /// <summary>
            /// These members are internal so that only the owning cache can change an index, which
            /// keeps it in step with the primary dictionary.
            /// </summary>
            internal abstract void Put(TCachedObjectType obj);

            internal abstract void Put(IEnumerable<TCachedObjectType> objects);

            internal abstract void Remove(TCachedObjectType obj);

            internal abstract void Remove(IEnumerable<TCachedObjectType> objects);

            internal abstract void Clear();

            internal abstract void Dispose();

            /// <summary>
            /// Rebuilds the index from the primary dictionary. This is needed when the values that
            /// the selector or validator read have changed in place.
            /// </summary>
            public abstract void Refresh();
        }
        #endregion
        #region SecondaryKey<TSecondaryKeyType>
        /// <summary>
        /// A secondary index built to be used on the cache. Like the primary cache, it associates objects to a given key but unlike the primary one
        /// duplicate key entries - multiple objects associated with a same key - are supported and NULLS.
        /// </summary>
        /// <typeparam name="TSecondaryKeyType">Type of key this secondary key is built on.</typeparam>
        public sealed class SecondaryKey<TSecondaryKeyType> : SecondaryKeyBase
        {
            /// <summary>
            /// A single shared instance that other members compare by reference to skip validator
            /// calls. It must stay one static readonly delegate.
            /// </summary>
            internal static readonly Func<TCachedObjectType, bool> DEFAULT_VALIDATOR = _ => true;

            private Dictionary<TSecondaryKeyType, List<TCachedObjectType>>  cache;
            /// <summary>
            /// This is the owning cache's dictionary itself. It is only read, in Refresh.
            /// </summary>
            private Dictionary<TPrimaryKeyType, TCachedObjectType>          primaryCacheReference;

            internal SecondaryKey(Dictionary<TPrimaryKeyType, TCachedObjectType> primaryCacheReference, Func<TCachedObjectType, TSecondaryKeyType> secondaryKeyValueSelector, IEqualityComparer<TSecondaryKeyType> equalityComparer, Func<TCachedObjectType, bool> validator)
            {
                if (primaryCacheReference == null)
                    throw new ArgumentNullException( "primaryCacheReference" );

                if (secondaryKeyValueSelector == null)
                    throw new ArgumentNullException("secondaryKeyValueSelector");

                // A null validator or comparer falls back to the defaults, so later code never
                // needs to check them for null.
                if (validator == null)
                    validator = DEFAULT_VALIDATOR;

                if (equalityComparer == null)
                    equalityComparer = EqualityComparer<TSecondaryKeyType>.Default;

                this.primaryCacheReference = primaryCacheReference;
                Validator = validator;
                SecondaryKeyValueSelector = secondaryKeyValueSelector;

                EqualityComparer = equalityComparer;
                cache = new Dictionary<TSecondaryKeyType, List<TCachedObjectType>>();
            }

            //properties
            /// <summary>
            /// Selector delegate to extract secondary key from a cached object.
            /// </summary>
            public Func<TCachedObjectType, TSecondaryKeyType> SecondaryKeyValueSelector { get; private set; }

            /// <summary>
            /// Comparer for secondary key values, must be consistent with GetHashCode().
            /// </summary>
            public IEqualityComparer<TSecondaryKeyType> EqualityComparer { get; private set; }

            /// <summary>
            /// Delegate to filter objects for validity.
            /// </summary>
            public Func<TCachedObjectType, bool> Validator { get; private set; }

            //generic access
            /// <summary>
            /// Returns all objects associated with the specified key.
            /// </summary>
            /// <param name="key">Key of objects to return.</param>
            /// <returns>Objects associated with the specified key.</returns>
            public List<TCachedObjectType> this[TSecondaryKeyType key]
            {
                get { return Get(key); }
            }

            //proxying
            /// <summary>
            /// Keys this secondary key is cached by.
            /// </summary>
            public Dictionary<TSecondaryKeyType, List<TCachedObjectType>>.KeyCollection Keys
            {
                get { return cache.Keys; }
            }

            /// <summary>
            /// Count of objects cached by this cache.
            /// </summary>
            public int Count
            {
                get { return cache.Count; }
            }

            internal override void Dispose()
            {
                SecondaryKeyValueSelector = null;
                EqualityComparer = null;
                Validator = null;

                if (cache != null)
                {
                    cache.Clear();
                }

                cache = null;
            }

            public override void Refresh()
            {
                // Refresh calls no null check on the key, unlike Put, so objects with a null
                // secondary key fail in the dictionary instead.
                cache.Clear();

                TSecondaryKeyType key;
                List<TCachedObjectType> container;

                foreach (TCachedObjectType obj in primaryCacheReference.Values)
                {
                    // Objects rejected by the validator are left out of the rebuilt index, as they
                    // are in Put.
                    if (Validator == DEFAULT_VALIDATOR || Validator(obj))
                    {
                        key = SecondaryKeyValueSelector.Invoke(obj);
                        container = GetContainer(key);

                        container.Add(obj);
                    }
                }
            }

            internal override void Put(TCachedObjectType obj)
            {
                // Objects rejected by the validator are not indexed. Remove applies the same test,
                // so both must give the same answer for an object.
                if (Validator != DEFAULT_VALIDATOR && !Validator(obj))
                    return;

                TSecondaryKeyType key = SecondaryKeyValueSelector.Invoke(obj);

                // Despite the class summary, a null secondary key is rejected because the
                // dictionary cannot hold a null key.
                if (key == null)
                {
                    throw new InvalidOperationException("Secondary Key value selector returned null.");
                }

                List<TCachedObjectType> container = GetContainer(key);
                container.Add(obj);
            }

            internal override void Put(IEnumerable<TCachedObjectType> objects)
            {
                IEnumerable<TCachedObjectType> all = objects;

                if (Validator != DEFAULT_VALIDATOR)
                    all = all.Where( Validator );

                // The GroupBy below uses the default equality, not EqualityComparer, and a null
                // key fails in GetContainer rather than giving the message that the single Put
                // gives.
                IEnumerable<IGrouping<TSecondaryKeyType, TCachedObjectType>> grouped = all.GroupBy(SecondaryKeyValueSelector);

                List<TCachedObjectType> container;
                foreach(IGrouping<TSecondaryKeyType, TCachedObjectType> group in grouped)
                {
                    container = GetContainer(group.Key);
                    container.AddRange(group);
                }
            }

            private List<TCachedObjectType> GetContainer(TSecondaryKeyType key)
            {
                return GetContainerFromDictionary(key, cache);
            }

            private static List<TCachedObjectType> GetContainerFromDictionary(TSecondaryKeyType key, Dictionary<TSecondaryKeyType, List<TCachedObjectType>> from)
            {
                List<TCachedObjectType> container;
                // Creates the list for a key the first time it is seen, so callers can always add
                // to the list that is returned.
                if (!from.TryGetValue(key, out container))
                {
                    container = new List<TCachedObjectType>();
                    from.Add(key, container);
                }

                return container;
            }

            //removal
            internal override void Remove(TCachedObjectType obj)
            {
                // Mind validator, nothing to remove if this element was not cached by this index
                if (Validator != DEFAULT_VALIDATOR && !Validator(obj))
                {
                    return;
                }

                // Remove the item from the set
                TSecondaryKeyType key = SecondaryKeyValueSelector(obj);

                if (cache.ContainsKey(key))
                {
                    List<TCachedObjectType> container = GetContainer(key);
                    // The list comparison uses the objects' own equality, and only the first match
                    // is removed.
                    container.Remove(obj);

                    // Delete list if empty
                    if (!container.Any())
                    {
                        // Empty lists are dropped so that Keys and Count only reflect keys that
                        // still have objects.
                        cache.Remove(key);
                    }
                }
            }

            internal override void Remove(IEnumerable<TCachedObjectType> objects)
            {
                // Remove any invalid items
                IEnumerable<TCachedObjectType> all = objects;
                if (Validator != DEFAULT_VALIDATOR)
                {
                    all = all.Where(Validator);
                }

                // Group by secondary key
                IEnumerable<IGrouping<TSecondaryKeyType, TCachedObjectType>> grouped = all.GroupBy(SecondaryKeyValueSelector);

                List<TCachedObjectType> container;
                foreach (IGrouping<TSecondaryKeyType, TCachedObjectType> group in grouped)
                {
                    // Groups whose key was never indexed are skipped, so removing unknown objects
                    // does nothing.
                    if (cache.ContainsKey(group.Key))
                    {
                        container = GetContainer(group.Key);

                        foreach (TCachedObjectType obj in group)
                            container.Remove(obj);

                        if (!container.Any())
                            cache.Remove(group.Key);
                    }
                }
            }

            /// <summary>
            /// Tries to retrieve an object from the cache by a secondary key. If it cannot retrieve any objects for the given key the
            /// returned list will be an empty enumerator. The result cannot be null.
            /// </summary>
            /// <param name="searchFor">Value of the matching secondary key.</param>
            /// <returns>Retrieved objects if query is successful.</returns>
            public List<TCachedObjectType> Get(TSecondaryKeyType searchFor)
            {
                // Get default
                if (EqualityComparer.Equals(EqualityComparer<TSecondaryKeyType>.Default))
                {
                    List<TCachedObjectType> found;
                    if (!cache.TryGetValue(searchFor, out found))
                        return new List<TCachedObjectType>();

                    // A copy is returned so that callers cannot change the index.
                    return found.ToList();
                }

                // Get with comparer
                List<TCachedObjectType> collected = new List<TCachedObjectType>();
                foreach (KeyValuePair<TSecondaryKeyType, List<TCachedObjectType>> kvp in cache)
                {
                    // Several stored keys can match one search value, for example with a
                    // case-insensitive comparer, so their lists are combined.
                    if (EqualityComparer.Equals(kvp.Key, searchFor))
                    {
                        collected.AddRange(kvp.Value);
                    }
                }

                return collected;
            }

            internal override void Clear()
            {
                cache.Clear();
            }
        }
        #endregion
    }
}
