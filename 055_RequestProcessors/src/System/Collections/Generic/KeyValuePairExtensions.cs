using System.Collections.Generic;

namespace System.Collections.Generic
{
    /// <summary>Deconstruction of a dictionary entry (the newer frameworks have it built in; net48 does not).</summary>
    internal static class KeyValuePairExtensions
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
