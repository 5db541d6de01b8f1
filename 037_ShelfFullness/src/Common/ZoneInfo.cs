/*
 * Immutable snapshot of one zone for display: id, name, polygon, current fullness, a full flag and
 * RelRect. ShelfVisualizationEvent carries it, and the points list is kept by reference, not
 * copied.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ShelfFullness.Sdk;

namespace ShelfFullness.Common
{
	[Serializable]
	[PluginSerializable]
	public sealed class ZoneInfo
	{
		private readonly int _currentFullness;
		private readonly Guid _id;
		/// <summary>
		/// Set by the caller; this class does not check it against CurrentFullness.
		/// </summary>
		private readonly bool _isFull;
		private readonly string _name;
		private readonly IReadOnlyList<Point> _polygonPoints;
		private readonly Rect _relRect;

		public ZoneInfo(
			Guid id,
			string name,
			IReadOnlyList<Point> polygonPoints,
			int currentFullness,
			bool isFull,
			Rect relRect)
		{
			_id = id;
			_name = name;
			_polygonPoints = polygonPoints;
			_currentFullness = currentFullness;
			_isFull = isFull;
			_relRect = relRect;
		}

		public Guid Id => _id;

		public string Name => _name;

		public IReadOnlyList<Point> PolygonPoints => _polygonPoints;

		public Rect RelRect => _relRect;

		public int CurrentFullness => _currentFullness;

		public bool IsFull => _isFull;
	}
}
