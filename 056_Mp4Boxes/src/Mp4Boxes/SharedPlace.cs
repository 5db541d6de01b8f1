/*
 * Provides two lock-guarded dictionaries with add-if-absent, remove, test and get. SharedCache is
 * one static store per key and value type pair, while LockedDictionary is a per-instance store.
 * Each lock is taken on the dictionary object. Get returns the type's default both for a missing
 * key and for a stored default.
 */
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
	[Obsolete("Следует использовать SafeSharedPlace")]
	public static class SharedCache<TKey, TValue>
	{
		public static bool Remove(TKey key)
		{
			lock (Entries)
			{
				if (Entries.ContainsKey(key))
				{
					Entries.Remove(key);
					return true;
				}
				return false;
			}
		}

		public static bool Contains(TKey key)
		{
			lock (Entries)
			{
				return Entries.ContainsKey(key);
			}
		}

		public static bool TryAdd(TKey key, TValue value)
		{
			lock (Entries)
			{
				if (!Entries.ContainsKey(key))
				{
					Entries.Add(key, value);
					return true;
				}
				return false;
			}
		}

		public static TValue Get(TKey key)
		{
			lock (Entries)
			{
				if (Entries.TryGetValue(key, out TValue value))
				{
					return value;
				}
				return default(TValue);
			}
		}

		#region NewRegion

		/// <summary>
		/// Static, so it is shared by all callers of this type pair; the methods above lock on this
		/// object.
		/// </summary>
		public static Dictionary<TKey, TValue> Entries = new Dictionary<TKey, TValue>();

		#endregion NewRegion
	}

    [Obsolete("Следует использовать SafeSharedPlace")]
    public class LockedDictionary<TKey, TValue>
	{
        public Dictionary<TKey, TValue> entries = new Dictionary<TKey, TValue>();

        public bool Remove(TKey key)
		{
			lock (entries)
			{
				if (entries.ContainsKey(key))
				{
					entries.Remove(key);
					return true;
				}
				return false;
			}
		}

		public bool Contains(TKey key)
		{
			lock (entries)
			{
				return entries.ContainsKey(key);
			}
		}

		public bool TryAdd(TKey key, TValue value)
		{
			lock (entries)
			{
				// The test and the add run under one lock, so of two threads adding the same key
				// only one gets true.
				if (!entries.ContainsKey(key))
				{
					entries.Add(key, value);
					return true;
				}
				return false;
			}
		}

        public TValue Get(TKey key)
		{
			lock (entries)
			{
				if (entries.TryGetValue(key, out TValue value))
				{
					return value;
				}
				return default(TValue);
			}
		}
	}
}
