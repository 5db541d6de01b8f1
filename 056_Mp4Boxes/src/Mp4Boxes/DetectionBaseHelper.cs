/*
 * Defines a frame region stored in coordinates normalized to the frame size, and a generic base
 * that runs subclass detection over a list of such regions and reports the active ones. Subclasses
 * fill the region list through AddArea inside _UpdateAreaSettings. The base builds each new list
 * separately and swaps it in atomically, so ProcessDetectionData always iterates a complete list.
 * After Initialize, an optional background thread refreshes the regions every minute until
 * FreeResources stops it. For each data batch, the enabled regions' rectangles are reported, or
 * the no-detection callback runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Alarm.Detection;
using Mp4Boxes;

namespace Mp4Boxes
{
	public class DetectionArea
	{
		public bool IsEnabled { get; set; }

		public int Index { get; protected set; }

		public double X { get; protected set; }

		public double NormalizedWidth { get; protected set; }

		public double Y { get; protected set; }

		public double NormalizedHeight { get; protected set; }

		public double Width { get; protected set; }

		public double Height { get; protected set; }

		public double FrameHeight { get; protected set; }

		public double FrameWidth { get; protected set; }

		public double Threshold { get; protected set; }

		public DetectionArea()
		{
			Index = 0;
			IsEnabled = false;
			X = 0.0;
			Y = 0.0;
			// The parameterless form covers the whole frame from the origin, with a normalized
			// size of 1.0 by 1.0.
			Width = NormalizedWidth = 1.0;
			Height = NormalizedHeight = 1.0;
			Threshold = 50.0;
		}

		public DetectionArea(int index, double x, double y, double x2, double y2, int frameWidth, int frameHeight, int threshold = 50, bool isSize = false)
		{
			Index = index;
			IsEnabled = false;
			// The frame size must be stored first because the Normalize calls below divide by it.
			FrameWidth = frameWidth;
			FrameHeight = frameHeight;
			X = NormalizeX(x);
			Y = NormalizeY(y);
			NormalizedWidth = NormalizeX(x2);
			NormalizedHeight = NormalizeY(y2);
			Threshold = threshold;
			// Example with a 640x480 frame, x=64, y=48, x2=320, y2=240: X=Y=0.1 and the normalized
			// corners are 0.5, so Width=Height=0.4. With isSize true, the 0.5 values are taken as
			// the size itself.
			if (!isSize)
			{
				Width = NormalizedWidth - X;
				Height = NormalizedHeight - Y;
				return;
			}
			Width = NormalizedWidth;
			Height = NormalizedHeight;
		}

		public double NormalizeX(double value)
		{
			return value / FrameWidth;
		}

		public double NormalizeY(double value)
		{
			return value / FrameHeight;
		}

		public override bool Equals(object obj)
		{
			// Reference-identical objects match at once; otherwise every property, IsEnabled
			// included, must be equal.
			return this == obj || obj is DetectionArea && Equals((DetectionArea)obj);
		}

		public override int GetHashCode()
		{
			// A constant hash stays consistent with the member-wise Equals even though IsEnabled
			// changes during detection.
			return 1;
		}

		protected bool Equals(DetectionArea other)
		{
			return IsEnabled == other.IsEnabled && Index == other.Index && X.Equals(other.X) && NormalizedWidth.Equals(other.NormalizedWidth) && Y.Equals(other.Y) && NormalizedHeight.Equals(other.NormalizedHeight) && Width.Equals(other.Width) && Height.Equals(other.Height) && FrameHeight.Equals(other.FrameHeight) && FrameWidth.Equals(other.FrameWidth) && Threshold.Equals(other.Threshold);
		}
	}
}

namespace Basic.Device.Alarm.Detection
{
	public abstract class DetectionBaseHelper<TData, TArea> where TArea : DetectionArea, new()
	{
		protected ConnectionParameters ConParams;
		/// <summary>
		/// Target list for AddArea: either a fresh list awaiting the swap or, in SetDefaultArea,
		/// the live list itself.
		/// </summary>
		private List<TArea> _areasUpdating;
		/// <summary>
		/// Volatile because the updater thread replaces this reference while detection reads it.
		/// </summary>
		private volatile List<TArea> _areas = new List<TArea>();
		private ThreadWorker _thUpdater;
		private readonly Action<Rect[]> _proccessMDresults;
		private readonly Action _processNoDetection;
		private readonly bool _isUsingAreasUpdating;
		private int? _lastStateUpdateTime;
		private NoOpDisposable _leaksSentinel;

		protected IWebRequestClient CgiCommandExecutor = CgiExecutorHolder.GetDefault();

		protected DetectionBaseHelper(ConnectionParameters connectionParameters, Action<Rect[]> proccessMDresults, Action processNoDetection, bool isUsingAreasUpdating)
		{
			ConParams = connectionParameters;
			_proccessMDresults = proccessMDresults;
			_processNoDetection = processNoDetection;
			_isUsingAreasUpdating = isUsingAreasUpdating;
		}

		public virtual void Initialize()
		{
			_areas = new List<TArea>();
			UpdateAreaSettings();

			// The base _UpdateAreaSettings always adds one full-frame region, so this default path
			// runs only when an override adds none or the update threw before the swap.
			if (_areas.Count == 0)
				SetDefaultArea();
			if (_isUsingAreasUpdating)
			{
				_thUpdater = ThreadWorker.StartNamed(AreasUpdateThreadFunc, "MotionDetectionUpdateAreasThread-" + ConParams.Address);
				_leaksSentinel = new NoOpDisposable(this);
			}
		}

		protected abstract bool? _ProcessDetectionData(DetectionArea area, TData rawDetectionData);

		protected virtual bool IsNullableDataAllowed => false;

		public void FreeResources()
		{
			try
			{
				if (_thUpdater != null)
				{
					_leaksSentinel.Dispose();
					_thUpdater.Stop();
					_thUpdater = null;
				}
			} catch (OutOfMemoryException){ throw; }
			catch (Exception ex) {LogHelper.LogError(ex, "An error occurred when referring resources"); }
		}

		protected virtual void _UpdateAreaSettings()
		{
			var item = new TArea();
			AddArea(item);
		}

		private void UpdateAreaSettings()
		{
			try
			{
				_areasUpdating = new List<TArea>();
				_UpdateAreaSettings();
				// Swapped in only after the subclass has finished filling the new list; if the
				// subclass throws, the old list stays in use.
				Interlocked.Exchange(ref _areas, _areasUpdating);
			} catch (OutOfMemoryException){ throw; }
			catch (Exception ex) {LogHelper.LogError(ex, "An error occurred when updating zones"); }
		}

		protected virtual void _SetDefaultArea()
		{

		}

		private void SetDefaultArea()
		{
			try
			{
				// Pointing the target at the live list makes AddArea calls from _SetDefaultArea,
				// and the fallback below, change _areas directly.
				_areasUpdating = _areas;
				_SetDefaultArea();
			} catch (OutOfMemoryException){ throw; }
			catch (Exception ex) {LogHelper.LogError(ex, "An error occurred when installing the default zone");}

			if (_areas.Count > 0)
				return;
			LogHelper.LogDebug("No camera motion detection areas were set - will use default area");
			AddArea(new TArea());
		}

		private void AreasUpdateThreadFunc(CancellationContext threadArgs)
		{
			try
			{
				var cancellationToken = threadArgs.Token;
				while (!cancellationToken.IsCancellationRequested)
				{
					// Regions are refreshed once per minute, and the cancellation token is checked
					// once per cycle.
					Thread.Sleep(60000);

					UpdateAreaSettings();
					if (_areas.Count > 0)
						continue;
					LogHelper.LogDebug("No camera motion detection areas were received - will use default area");
					AddArea(new TArea());
				}
			} catch (Exception ex) {LogHelper.LogError(ex, "An error occurred when updating zones"); }
		}

		public void ProcessDetectionData(TData rawDetectionData)
		{
			// Stays true only if no region's detection state flips in this batch. Any flip sets it
			// false, so the result is reported immediately instead of going through the timeout
			// check below.
			var stateChanged = true;
			var areas = new List<Rect>();

			if (rawDetectionData == null && !IsNullableDataAllowed)
				return;

			foreach (var area in _areas)
			{
				bool? isDetected;
				try
				{
					// A null verdict keeps the region's previous state, while a thrown exception
					// counts as no detection.
					isDetected = _ProcessDetectionData(area, rawDetectionData);
				}catch (OutOfMemoryException){ throw; }
				catch (Exception ex)
				{
					isDetected = false;
					LogHelper.LogError(ex, "An error occurred when processing detection data");
				}

				if (isDetected != null)
				{
					if (isDetected != area.IsEnabled)
					{
						stateChanged = false;
						area.IsEnabled = isDetected.Value;
					}
				}

				if (area.IsEnabled)
					areas.Add(new Rect(area.X, area.Y, area.Width, area.Height));
			}

			//Проверяем, что если состояния не изменились, то хватит проверять его чаще чем раз в секунду
			if (stateChanged && !Timeouts.CheckTimeout(ref _lastStateUpdateTime, 1000.0, false))
				return;

			if (areas.Count > 0)
				_proccessMDresults.Invoke(areas.ToArray());
			else
				_processNoDetection.Invoke();
		}

		protected void AddArea(TArea area)
		{
			_areasUpdating.Add(area);
		}

		protected int AreasCount => _areas.Count;
	}
}
