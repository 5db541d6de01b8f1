using System.Collections.Generic;
using System.Linq;

namespace CameraStreamsStatistics
{
	/// <summary>
	/// The key holding the smallest or largest value; on a tie the first such key in the
	/// dictionary's order. An empty dictionary throws.
	/// </summary>
	internal static class DictionaryValueKeys
	{
		public static TKey GetMinValueKey<TKey>(this Dictionary<TKey, double> values)
		{
			return values.Aggregate((best, next) => next.Value < best.Value ? next : best).Key;
		}

		public static TKey GetMaxValueKey<TKey>(this Dictionary<TKey, double> values)
		{
			return values.Aggregate((best, next) => next.Value > best.Value ? next : best).Key;
		}
	}
}
