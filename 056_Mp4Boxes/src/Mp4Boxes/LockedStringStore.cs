/*
 * Keeps a string-keyed map of objects in which every operation locks the dictionary itself, so
 * add, remove, test and lookup never interleave across threads. Get returns null both for a
 * missing key and for a stored null value.
 */
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
	[Obsolete("Давно устарело, для совместимости", false)]
	public class LockedStringStore
	{
		private Dictionary<string, object> items = new Dictionary<string, object>();

		public bool Remove(string key)
		{
			lock (items)
			{
				if (items.ContainsKey(key))
				{
					items.Remove(key);
					return true;
				}
				return false;
			}
		}

		public bool Contains(string key)
		{
			lock (items)
			{
				return items.ContainsKey(key);
			}
		}

		public bool TryAdd(string key, object value)
		{
			lock (items)
			{
				if (!items.ContainsKey(key))
				{
					items.Add(key, value);
					return true;
				}
				return false;
			}
		}

		public object Get(string key)
		{
			lock (items)
			{
				if (items.ContainsKey(key))
				{
					return items[key];
				}
				return null;
			}
		}
	}
}
