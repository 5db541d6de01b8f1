/*
 * Stores one shelf zone's settings: id, name, polygon, threshold, check interval, source image
 * size and a reference picture of the empty shelf.
 */
using System;
using System.Drawing;
using ShelfFullness.Sdk;
using Point = System.Windows.Point;
using ImageFrame = SerializationMarkers.PixelImage;

namespace ShelfFullness.Common
{
	[Serializable]
	[PluginSerializable]
	public sealed class ShelfFullnessZone
	{
		private readonly Point[] _polygonPoints;
		private readonly Threshold _emptynessThreshold;
		private readonly CheckInterval _checkInterval;
		private readonly byte[] _emptyShelfBytes;
		private readonly Size _emptyShelfSize;
		private readonly int _emptyShelfStride;
		private readonly Size _sourceImageSize;
		private readonly Guid _id;
		private readonly string _name;

		public ShelfFullnessZone(
			Guid id,
			Point[] polygonPoints,
			string name,
			Threshold emptynessThreshold,
			CheckInterval checkInterval,
			ImageFrame emptyShelf,
			Size sourceImageSize)
		{
			_id = id;
			_name = name;
			_emptynessThreshold = emptynessThreshold;
			_checkInterval = checkInterval;
			_sourceImageSize = sourceImageSize;

			// Copies the points into a new array, so later changes to the caller's array do not
			// reach the zone. A null array throws here.
			_polygonPoints = new Point[polygonPoints.Length];
			Array.Copy(
				sourceArray: polygonPoints,
				destinationArray: _polygonPoints,
				length: polygonPoints.Length);

			// Without a reference image, the zone keeps Size.Empty, an empty byte array and a zero
			// stride, and the EmptyShelf getter reads this as no image.
			if (emptyShelf == null)
			{
				_emptyShelfSize = Size.Empty;
				_emptyShelfBytes = new byte[0];
				_emptyShelfStride = 0;
			}
			else
			{
				_emptyShelfSize = new Size(emptyShelf.GetWidth(), emptyShelf.GetHeight());
				_emptyShelfBytes = emptyShelf.GetBytes();
				_emptyShelfStride = emptyShelf.GetStride();
			}
		}

		public Threshold EmptynessThreshold => _emptynessThreshold;

		public CheckInterval CheckInterval => _checkInterval;

		public ImageFrame EmptyShelf
		{
			get
			{
				// Builds a new ImageFrame on each read from the stored bytes, size and stride,
				// stamped with the current UTC time. It returns null when no image was stored.
				return _emptyShelfSize != Size.Empty
					? new ImageFrame(
						_emptyShelfSize.Width,
						_emptyShelfSize.Height,
						_emptyShelfBytes,
						DateTime.UtcNow,
						24, _emptyShelfStride)
					: null;
			}
		}

		public Size SourceImageSize => _sourceImageSize;

		public Guid Id => _id;

		public string Name => _name;

		/// <summary>
		/// Returns the internal array itself, not a copy.
		/// </summary>
		public Point[] PolygonPoints => _polygonPoints;
	}
}
