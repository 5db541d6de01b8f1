using System;
using System.Collections.Generic;

namespace Gardalor.Util
{
    /// <summary>
    /// Arrays of small structures by key. Each array is kept as a copy, so a caller may reuse the
    /// array it stored and gets a fresh copy back on every read.
    /// </summary>
    public class UnmanagedArrayDictionary<TKey, TValue> where TValue : struct
    {
        private readonly Dictionary<TKey, TValue[]> items = new Dictionary<TKey, TValue[]>();

        public TValue[] this[TKey key]
        {
            set => items[key] = value == null ? null : (TValue[])value.Clone();
        }

        public bool TryGetValue(TKey key, out TValue[] value)
        {
            if (items.TryGetValue(key, out var stored))
            {
                value = stored == null ? null : (TValue[])stored.Clone();
                return true;
            }
            value = null;
            return false;
        }

        public bool Remove(TKey key) => items.Remove(key);

        public int Count => items.Count;
    }
}
