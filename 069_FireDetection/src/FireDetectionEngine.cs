/*
 * A singleton engine runs one background loop that cycles through registered channels in turn,
 * sends each channel's stored frame to a native detector and hands the returned per-zone float
 * array to DetectionCompleted subscribers. Channels are registered by id through AddChannel, which
 * starts the loop, and frames arrive through SetChannel; the loop clears each stored frame as it
 * takes it. FireZoneTracker consumes those arrays: it keeps the last three values per zone,
 * selects zones whose values stay above a threshold or passed it within a hold time, filters them
 * through RegionFilter, and flags results not overlapping the previous frame's rectangles as new.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using AnalyseTools.Base;
using AnalyseTools.MacroscopSdkTools;
using SmokeFireDetector;
using MacroscopSDK;
using CommonTools;

namespace FireDetection
{
	/// <summary>
	/// Pairs one detector output, one value per zone, with the channel and frame context the input
	/// came from.
	/// </summary>
	internal sealed class DetectionResult2
	{
		public Guid ChannelId { get; }
		public float[] Samples{ get; }
		public DetectionModels.FrameContext Source{ get; }

		public DetectionResult2(Guid channelId, float[] samples, DetectionModels.FrameContext source)
		{
			ChannelId = channelId;
			Samples = samples;
			Source = source;
		}
	}

	internal sealed class FireZoneTracker : IDisposable
	{
		/// <summary>
		/// Each zone's queue keeps at most this many recent values; ProcessFrame drops the oldest
		/// once a fourth is enqueued.
		/// </summary>
		private const int MAX_STORE_FRAMES = 3;
		/// <summary>
		/// With MAX_STORE_FRAMES also 3, a zone qualifies only when all three stored values exceed
		/// FireDetectorThreshold.
		/// </summary>
		private const int MIN_HEATMAP_QUEUE_LEN = 3;
		private const float FireDetectorThreshold = 0.99f;

		private readonly RegionFilter m_fireDetectorLogic;
		private readonly List<Queue<float>> m_heatmapQueue;
		/// <summary>
		/// Per zone, the frame time it last passed the threshold check; DateTime.MinValue puts a
		/// zone outside any hold window.
		/// </summary>
		private readonly List<DateTime> m_lastFalseDateTimeList;
		/// <summary>
		/// Rectangles RegionFilter returned for the previous frame, used to decide whether a
		/// current result is new.
		/// </summary>
		private List<Rect> m_lastIntersectRects;
		private readonly List<Rect> m_rectList;

		/// <summary>
		/// Index i of rectList corresponds to index i of each heatmap; one queue and one timestamp
		/// are created per zone.
		/// </summary>
		public FireZoneTracker(List<Rect> rectList)
		{
			m_rectList = rectList;
			m_fireDetectorLogic = new RegionFilter();
			m_lastFalseDateTimeList = new List<DateTime>(rectList.Count);
			m_heatmapQueue = new List<Queue<float>>(rectList.Count);
			m_lastIntersectRects = new List<Rect>();
			for(var i = 0; i < rectList.Count; i++)
			{
				m_heatmapQueue.Add(new Queue<float>(MAX_STORE_FRAMES));
				m_lastFalseDateTimeList.Add(DateTime.MinValue);
			}
		}

		/// <summary>
		/// rawHeatmap must not be longer than the zone list, or indexing m_heatmapQueue throws;
		/// zones beyond its length get no new value.
		/// </summary>
		public IReadOnlyList<DetectionResult> ProcessFrame(float[] rawHeatmap, DetectionModels.FrameContext frDescription)
		{
			var fireDetectorOutput = new List<DetectionResult>();
			for(var i = 0; i < rawHeatmap.Length; i++)
			{
				var currentHeatmapValue = rawHeatmap[i];
				m_heatmapQueue[i].Enqueue(currentHeatmapValue);
				if(m_heatmapQueue[i].Count > MAX_STORE_FRAMES)
					m_heatmapQueue[i].Dequeue();
			}

			// Example: values 0.995, 0.998, 0.999 select the zone and refresh its timestamp; if
			// the next value is 0.5 it stays selected until HOLD_TIME has passed since that
			// refresh.
			var rectList = GetRectListToProcess(frDescription.FrameDateTime);
			var rectangles = m_fireDetectorLogic.FilterRegions(frDescription, rectList);
			// A result is new only if it intersects none of the previous frame's rectangles, so on
			// the first frame every result is new.
			foreach(var item in rectangles)
			{
				var alreadyFound = false;
				foreach(var rect in m_lastIntersectRects)
				{
					if(item.IntersectsWith(rect))
					{
						alreadyFound = true;
						break;
					}
				}
				var isNewIntersectRect = !alreadyFound;
				fireDetectorOutput.Add(new DetectionResult(item, isNewIntersectRect, true));
			}

			// Replaced wholesale, so overlap is judged only against the immediately preceding
			// frame.
			m_lastIntersectRects = rectangles;
			return fireDetectorOutput;
		}

		/// <summary>
		/// Writes one line per zone whose full queue is above threshold, as its index followed by
		/// its values to two decimals; the text is empty when none qualify.
		/// </summary>
		public SmokeFireDetectorLogic.FireDebugEvent CreateDebugEvent(DateTime dateTimeNow)
		{
			var stringBuilder = new StringBuilder(m_heatmapQueue.Count * m_rectList.Count * 3);
			for(var i = 0; i < m_heatmapQueue.Count; i++)
			{
				var heatmapQueue = m_heatmapQueue[i];
				if(heatmapQueue.Count < MIN_HEATMAP_QUEUE_LEN)
					continue;

				var countLessThanOne = heatmapQueue.Count(elem => elem > FireDetectorThreshold);
				if(countLessThanOne < MIN_HEATMAP_QUEUE_LEN)
					continue;

				_ = stringBuilder.Append($"{i}:");
				foreach(var item in heatmapQueue)
					_ = stringBuilder.Append($" {item:F2}");
				_ = stringBuilder.AppendLine();
			}
			return new SmokeFireDetectorLogic.FireDebugEvent(stringBuilder.ToString(), dateTimeNow);
		}

		public void Dispose() => m_fireDetectorLogic.Dispose();

		private static bool CheckHeatmapQueue(Queue<float> queue)
		{
			var countLessThanOne = 0;
			foreach(var item in queue)
				if(item > FireDetectorThreshold)
					countLessThanOne++;
			return countLessThanOne >= MIN_HEATMAP_QUEUE_LEN;
		}

		private List<Rect> GetRectListToProcess(DateTime currentDateTime)
		{
			var rectList = new List<Rect>();
			for(var i = 0; i < m_heatmapQueue.Count; i++)
			{
				var heatmapQueue = m_heatmapQueue[i];
				// A zone with fewer than three stored values is skipped even if still inside its
				// hold time.
				if(heatmapQueue.Count < 3)
					continue;

				// Only a threshold pass refreshes the timestamp, so the hold window counts from
				// the latest qualifying frame.
				var isInHoldTimeRange = (currentDateTime - m_lastFalseDateTimeList[i]) < DetectionSettings.HOLD_TIME;
				var isAboveThreshold = CheckHeatmapQueue(heatmapQueue);
				if(isInHoldTimeRange || isAboveThreshold)
				{
					rectList.Add(m_rectList[i]);
					if(isAboveThreshold)
						m_lastFalseDateTimeList[i] = currentDateTime;
				}
			}
			return rectList;
		}
	}

	internal sealed class FireDetectionEngine
	{
		private const double INTERVAL_PRINT_STATISTICS_MSEC = 60000;
		/// <summary>
		/// Pause used when nothing can be processed, so idle polling does not spin.
		/// </summary>
		private const int MIN_DELAY_BEFORE_ENQUEUE_AGAIN_MSEC = 100;

		private static readonly Guid s_yoloV5ModuleId = new Guid("F41B3543-2738-4D8B-9FCE-E2399A7E9220");
		/// <summary>
		/// The constructor catches its own failures, so a failed build still yields an instance,
		/// with IsInitialized false.
		/// </summary>
		private static readonly Lazy<FireDetectionEngine> s_instance = new Lazy<FireDetectionEngine>(() => new FireDetectionEngine());

		private readonly ConcurrentQueue<Guid> m_channelIdQueue;
		/// <summary>
		/// A null value means the channel is registered but has no unprocessed frame.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, DetectionChannel?> m_videoChannelByChannelId;
		private readonly NativeDetector m_yoloV5Invoker;
		private readonly double m_processingThreadSleepTimeout;
		private readonly System.Timers.Timer m_statTimer;

		private volatile bool m_isEngineRunning;
		private CancellationTokenSource m_cancellationTokenSource;
		/// <summary>
		/// Moving average of per-channel processing time in milliseconds; zero means no sample
		/// since the last start or stop.
		/// </summary>
		private long m_averageMsec;
		private Action<DetectionResult2>? m_receiveFrameCallback;

		private FireDetectionEngine()
		{
			try
			{
				m_channelIdQueue = new ConcurrentQueue<Guid>();
				m_videoChannelByChannelId = new ConcurrentDictionary<Guid, DetectionChannel?>();
				var modulesPath = ModuleLocator.FindModuleDirectory(s_yoloV5ModuleId);
				// Returning here leaves the detector, timer and sleep factor unset, so later calls
				// depend on IsInitialized being checked first.
				if(modulesPath is null)
				{
					Logger.Instance?.WriteWarning("FireDetector: Folder with module not found. The module might not haven been installed.");
					IsInitialized = false;
					return;
				}
				var moduleLoader = new ModuleLoader(s_yoloV5ModuleId, true);
				var moduleHandle = moduleLoader.Load();
				m_yoloV5Invoker = new NativeDetector(moduleHandle);
				m_isEngineRunning = false;
				m_processingThreadSleepTimeout = 0.3;
				m_averageMsec = 0;
				m_statTimer = new System.Timers.Timer(INTERVAL_PRINT_STATISTICS_MSEC) { AutoReset = true };
				m_statTimer.Elapsed += PrintFireDetectionStatistics;
				IsInitialized = true;
				Logger.Instance?.WriteInfo("Fire detection engine created");
			}
			catch(Exception ex)
			{
				Logger.Instance?.WriteException(ex, "Fire detection engine initialize error");
				IsInitialized = false;
			}
		}

		~FireDetectionEngine()
		{
			try
			{
				m_statTimer?.Dispose();
				m_yoloV5Invoker?.Dispose();
			}
			catch(Exception ex)
			{
				Logger.Instance?.WriteException(ex, "Fire detection engine destructor error");
			}
		}

		public bool IsInitialized { get; }
		/// <summary>
		/// Turns false once the native detector reports a retried response exception.
		/// </summary>
		public bool IsStatusOk => !m_yoloV5Invoker.StatusCode.HasFlag(ModelInvokers.StatusCodes.ResponceExceptionRetried);

		public event Action<DetectionResult2> DetectionCompleted
		{
			add => m_receiveFrameCallback += value;
			remove => m_receiveFrameCallback -= value;
		}

		public static FireDetectionEngine Instance => s_instance.Value;

		/// <summary>
		/// Starts the loop when it is not running; a duplicate id fails TryAdd and is not queued
		/// again.
		/// </summary>
		public void AddChannel(Guid channelId)
		{
			if(!m_isEngineRunning)
				StartEngineProcessing();
			var innerResult = false;
			if(m_videoChannelByChannelId != null)
				innerResult = m_videoChannelByChannelId.TryAdd(channelId, null);
			if(innerResult)
			{
				Logger.Instance?.WriteInfo($"Channel added with id {channelId}");
				m_channelIdQueue.Enqueue(channelId);
			}
			else
				Logger.Instance?.WriteInfo($"Channel with id {channelId} cannot be added");
			return;
		}

		/// <summary>
		/// While other channels remain, the loop drops this id from its rotation when the lookup
		/// fails.
		/// </summary>
		public void RemoveChannel(Guid channelId)
		{
			var result = m_videoChannelByChannelId.TryRemove(channelId, out _);
			Logger.Instance?.WriteInfo(result ? $"Channel removed with id {channelId}" : $"Channel with id {channelId} cannot be removed");
			if(m_videoChannelByChannelId.Count == 0)
				StopEngineProcessing();
		}

		/// <summary>
		/// Overwrites any frame not yet processed; it also creates the entry for an unregistered
		/// id, though the loop only visits queued ids.
		/// </summary>
		public void SetChannel(DetectionChannel channel) => m_videoChannelByChannelId[channel.ChannelID] = channel;

		private void StartEngineProcessing()
		{
			m_isEngineRunning = true;
			m_cancellationTokenSource = new CancellationTokenSource();
			m_statTimer.Start();
			// The loop runs on the thread pool without being awaited; its errors are handled
			// inside RunDetectionEngineAsync.
			_ = Task.Run(() => RunDetectionEngineAsync(m_cancellationTokenSource.Token));
			Logger.Instance?.WriteInfo("Fire detection engine started");
		}

		private void StopEngineProcessing()
		{
			if(!m_isEngineRunning)
				return;

			m_isEngineRunning = false;
			m_cancellationTokenSource.Cancel();
			m_statTimer.Stop();
			m_averageMsec = 0;
			Logger.Instance?.WriteInfo("Fire detection engine stopped");
		}

		private async Task<float[]> ProcessProcessingZoneAsync(DetectionChannel channel, CancellationToken token)
		{
			var elapsedTime = Stopwatch.StartNew();
			var yoloV5Response = await Task.Run(() => Detect(channel), token);
			elapsedTime.Stop();
			// Pause after each computation proportionally to its duration so the processor is not held
			var sleepTime = elapsedTime.Elapsed <= DetectionSettings.MAXIMUM_SLEEP_TIME ? TimeSpan.FromSeconds(elapsedTime.Elapsed.TotalSeconds * m_processingThreadSleepTimeout) : DetectionSettings.MAXIMUM_SLEEP_TIME;
			// Example: with factor 0.3, a 200 ms detection is followed by a 60 ms pause; a
			// detection longer than MAXIMUM_SLEEP_TIME is followed by exactly that maximum.
			await Task.Delay(sleepTime, token);
			return yoloV5Response;
		}

		private float[] Detect(DetectionChannel channel) => m_yoloV5Invoker.Predict(channel.JpegBytes, channel.ScaledToNeuroDimensions());

		/// <summary>
		/// The first sample seeds the average and later ones weigh 10 percent: an average of 200
		/// and a 300 ms sample give 210.
		/// </summary>
		private void SetEMASpeedEvaluate(long localMsec)
		{
			if(m_averageMsec == 0)
			{
				m_averageMsec = localMsec;
				return;
			}
			m_averageMsec = (long)(m_averageMsec * 0.9 + localMsec * 0.1);
		}

		private void PrintFireDetectionStatistics(object? sender, System.Timers.ElapsedEventArgs e)
		{
			// Before any sample the divisor is zero, which in double arithmetic yields infinity
			// rather than an exception.
			var detectionFps = 1000 / (double)m_averageMsec;
			var currentZoneCount = m_videoChannelByChannelId.Count;
			Logger.Instance?.WriteInfo($"FireDetector: detectionFPS={detectionFps:F2}; zoneCount={currentZoneCount}");
		}

		private async Task RunDetectionEngineAsync(CancellationToken token)
		{
			try
			{
				while(!token.IsCancellationRequested)
				{
					// Each dequeued id that is still registered is pushed back to the tail, giving
					// a round-robin over channels.
					if(!m_channelIdQueue.TryDequeue(out var channelId))
					{
						await Task.Delay(MIN_DELAY_BEFORE_ENQUEUE_AGAIN_MSEC, token);
						continue;
					}
					if(!m_videoChannelByChannelId.TryGetValue(channelId, out var videoChannel))
					{
						await Task.Delay(MIN_DELAY_BEFORE_ENQUEUE_AGAIN_MSEC, token);
						continue;
					}
					m_channelIdQueue.Enqueue(channelId);
					// Clearing the slot marks the frame consumed; the channel is then skipped with
					// a short delay until SetChannel stores another.
					m_videoChannelByChannelId[channelId] = null;
					if(videoChannel is null)
					{
						await Task.Delay(MIN_DELAY_BEFORE_ENQUEUE_AGAIN_MSEC, token);
						continue;
					}
					var elapsedTime = Stopwatch.StartNew();
					// The measured time includes the pause, so the average and logged FPS reflect
					// the paced rate rather than bare detection time.
					var rawHeatmap = await ProcessProcessingZoneAsync(videoChannel, token);
					elapsedTime.Stop();
					SetEMASpeedEvaluate(elapsedTime.ElapsedMilliseconds);
					var frameEvent = new DetectionResult2(videoChannel.ChannelID, rawHeatmap, videoChannel.FrameContext);
					// Subscribers run on the loop's thread, and an exception they throw reaches
					// the catch below.
					m_receiveFrameCallback?.Invoke(frameEvent);
				}
			}
			catch(TaskCanceledException)
			{
				// ignored
			}
			catch(Exception e)
			{
				Logger.Instance?.WriteException(e, "Exception in fire detection engine");
				// After an unexpected error the loop restarts as a new task with the same token
				// unless stopping was requested.
				if(!token.IsCancellationRequested)
					_ = Task.Run(() => RunDetectionEngineAsync(token));
			}
		}
	}
}
