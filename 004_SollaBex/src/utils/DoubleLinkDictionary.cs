/*
 * Keeps two Dictionaries in step so a key finds its value and a value finds its key; each write
 * goes through Add or Remove, which update both.
 */
using System.Collections.Generic;

namespace SollaBex.utils
{
	/// <summary>
	/// Dictionary indexed both ways: by key to its value and by value to its key.
	/// </summary>
	public class DoubleLinkDictionary<TKey, TValue>
	{
		private readonly Dictionary<TKey, TValue> mByKey = new Dictionary<TKey, TValue>();
		private readonly Dictionary<TValue, TKey> mByValue = new Dictionary<TValue, TKey>();

		public TValue this[TKey key]
		{
			get { return mByKey[key]; }
			set
			{
				// Removing first lets the setter replace an existing key, where Add alone would
				// throw on the duplicate.
				Remove(key);
				Add(key, value);
			}
		}

		public TKey this[TValue value]
		{
			get { return mByValue[value]; }
		}

		public void Add(TKey key, TValue value)
		{
			mByKey.Add(key, value);
			mByValue[value] = key;
		}

		public bool ContainsKey(TKey key)
		{
			// A null key gives false here rather than the exception Dictionary.ContainsKey throws.
			return key != null && mByKey.ContainsKey(key);
		}

		public bool ContainsValue(TValue value)
		{
			return value != null && mByValue.ContainsKey(value);
		}

		public bool Remove(TKey key)
		{
			TValue value;
			if (key == null || !mByKey.TryGetValue(key, out value))
				return false;

			mByKey.Remove(key);
			mByValue.Remove(value);
			return true;
		}
	}
}
