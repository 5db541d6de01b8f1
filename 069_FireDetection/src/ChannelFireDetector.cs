/*
 * Keeps a sliding window of the last nine frames for one channel and, on every ninth frame, hands
 * that window, a fixed grid of overlapping regions and the newest frame to the shared detection
 * engine. The engine reports completions for every channel through one event, so
 * OnDetectionCompleted passes only this channel's results to the zone tracker and raises
 * ZonesDetected with the tracked zones and the source frame's timestamp. The constructor
 * subscribes to the engine and registers the channel; Dispose undoes both and disposes the
 * tracker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using DetectionModels;
using Rect = System.Windows.Rect;

namespace FireDetection
{
	internal sealed class ChannelFireDetector : IDisposable
	{
		private readonly FireDetectionEngine _engine;

		private readonly Guid _channelId;

		private readonly FireZoneTracker _zoneTracker;

		private readonly List<FrameContext> _frames;

		private readonly List<Rectangle> _regions;

		private readonly int _columnCount;

		private readonly int _rowCount;

		private int _frameCounter;

		public event Action<IReadOnlyList<DetectionResult>, DateTime> ZonesDetected;

		public ChannelFireDetector(Guid channelId)
		{
			_channelId = channelId;
			// Counts grid cells on a 32-pixel step, leaving room for the 64-pixel region size: an
			// input width of 320 gives (320 - 32) / 32 = 9 columns, the last starting at x = 256
			// and ending at 320.
			_columnCount = (DetectionSettings.InputSize.Width - 32) / 32;
			_rowCount = (DetectionSettings.InputSize.Height - 32) / 32;
			_frames = new List<FrameContext>();
			_regions = BuildRegions();
			List<Rect> relativeRegions = ToRelativeRects(_regions);
			_zoneTracker = new FireZoneTracker(relativeRegions);
			_engine = FireDetectionEngine.Instance;
			// The engine check runs before the handler is attached, so a failed construction
			// leaves nothing registered on the engine.
			if (!_engine.IsInitialized)
			{
				throw new Exception("FireDetector: neural net detector has not been initialized.");
			}
			// The handler is attached before AddChannel, so results for this channel can arrive as
			// soon as it is registered.
			_engine.DetectionCompleted += OnDetectionCompleted;
			_engine.AddChannel(_channelId);
		}

		public void AddFrame(FrameContext frame)
		{
			if (!_engine.IsInitialized)
			{
				return;
			}
			PushFrame(frame);
			// PushFrame resets the counter to zero only after the ninth frame, so a request is
			// sent on frames 9, 18, 27 and so on, always with a full window.
			if (_frameCounter != 0)
			{
				return;
			}
			DetectionChannel channel = new DetectionChannel(_channelId, _frames, _regions, frame);
			_engine.SetChannel(channel);
		}

		public SmokeFireDetectorLogic.FireDebugEvent CreateDebugEvent(DateTime time)
		{
			return _zoneTracker.CreateDebugEvent(time);
		}

		public void Dispose()
		{
			_engine.DetectionCompleted -= OnDetectionCompleted;
			_engine.RemoveChannel(_channelId);
			_zoneTracker.Dispose();
		}

		private void OnDetectionCompleted(DetectionResult2 result)
		{
			// The engine event is shared by every channel detector, so results for other channel
			// ids are ignored here.
			if (result.ChannelId == _channelId)
			{
				IReadOnlyList<DetectionResult> zones = _zoneTracker.ProcessFrame(result.Samples, result.Source);
				ZonesDetected?.Invoke(zones, result.Source.GetTimestamp());
			}
		}

		/// <summary>
		/// Converts pixel regions to fractions of the input size, the form FireZoneTracker
		/// receives: with a 320 by 320 input, region (32, 32, 64, 64) becomes (0.1, 0.1, 0.2, 0.2).
		/// </summary>
		private static List<Rect> ToRelativeRects(List<Rectangle> regions)
		{
			List<Rect> list = new List<Rect>(regions.Count);
			foreach (Rectangle region in regions)
			{
				double x = region.X;
				System.Drawing.Size size = DetectionSettings.InputSize;
				double relativeX = x / (float)size.Width;
				double y = region.Y;
				size = DetectionSettings.InputSize;
				double relativeY = y / (float)size.Height;
				double width = region.Width;
				size = DetectionSettings.InputSize;
				double relativeWidth = width / (float)size.Width;
				double height = region.Height;
				size = DetectionSettings.InputSize;
				double relativeHeight = height / (float)size.Height;
				Rect rect = new Rect(relativeX, relativeY, relativeWidth, relativeHeight);
				list.Add(rect);
			}
			return list;
		}

		private void PushFrame(FrameContext frame)
		{
			_frames.Add(frame);
			// Caps the window at nine frames by dropping the oldest, so _frames holds the newest
			// frames in arrival order.
			if (_frames.Count > 9)
			{
				_frames.RemoveAt(0);
			}
			_frameCounter++;
			if (_frameCounter >= 9)
			{
				_frameCounter = 0;
			}
		}

		/// <summary>
		/// Builds a row-major grid of 64 by 64 regions on a 32-pixel step, so each region overlaps
		/// its right and lower neighbours by half.
		/// </summary>
		private List<Rectangle> BuildRegions()
		{
			List<Rectangle> list = new List<Rectangle>();
			for (int row = 0; row < _rowCount; row++)
			{
				int y = row * 32;
				for (int column = 0; column < _columnCount; column++)
				{
					int x = column * 32;
					Rectangle region = new Rectangle(x, y, 64, 64);
					list.Add(region);
				}
			}
			return list;
		}
	}
}
