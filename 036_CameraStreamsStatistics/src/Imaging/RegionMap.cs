using System.Collections.Generic;
using Gardalor;

namespace Imaging
{
	/// <summary>
	/// A value per stream type; a stream type never set reads as the map's default value.
	/// </summary>
	public class RegionMap<T>
	{
		private readonly T _defaultValue;
		private readonly Dictionary<StreamTypes, T> _values = new Dictionary<StreamTypes, T>();

		public RegionMap(T defaultValue)
		{
			_defaultValue = defaultValue;
		}

		public T Get(StreamTypes streamType)
		{
			return _values.TryGetValue(streamType, out var value) ? value : _defaultValue;
		}

		public void Set(StreamTypes streamType, T value)
		{
			_values[streamType] = value;
		}
	}
}
