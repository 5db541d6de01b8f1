using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.IpDevices;
using Gardalor.Logging;
using Gardalor.Ptz;
using Gardalor.RealTimeFrameProviding;
using Gardalor.SoundProcessing;
using PtzLevel = ConfigStorage.Rest.Configure.Objects.DeviceManufacturers.PtzPriorityLevel;

namespace HostHelpers
{
	/// <summary>Where the channel analysers write the frames of their channels (the server's archive).</summary>
	public interface IArchiveWriter
	{
		/// <summary>Writes a frame of the channel; false when the archive did not take it.</summary>
		bool WriteFrame(Guid channelId, FrameRef frame);

		/// <summary>Hands an event of the channel to the archive's event database (it keeps those of a save mode it stores).</summary>
		void WriteEvent(CoreEvent coreEvent);
	}

	/// <summary>The archive's synchronization with other servers (replication), as the analysers get it.</summary>
	public interface IArchiveSynchronizer
	{
	}

	/// <summary>Makes the reader of the archive's events the analysis hub shares.</summary>
	public interface IArchiveEventsReaderFactory
	{
		object CreateReader();
	}

	/// <summary>
	/// The server's state as the real-time core reads and writes it: the saved state (channel
	/// analyser states, PTZ tours) under the state manager's read or write access.
	/// </summary>
	public class AnalyzerMode
	{
		private readonly AppServices.ManagedServiceBase _states;

		public AnalyzerMode(AppServices.ManagedServiceBase states)
		{
			_states = states ?? throw new ArgumentNullException(nameof(states));
		}

		/// <summary>The saved state of the server.</summary>
		public ServerStateSaveable GetSavedState() => _states.GetSavedState();

		public ServerStateSaveable GetCurrentState() => _states.GetSavedState();

		public void ExecuteInLockAccess(ServerStateAccess access, Action action)
		{
			_states.BeginAccess(access);
			try
			{
				action();
			}
			finally
			{
				_states.EndAccess();
			}
		}
	}

	/// <summary>The time source of the analysis (UTC).</summary>
	public class ClockAdapter
	{
	}

	/// <summary>Turns the analysis results into server events.</summary>
	public class AnalysisEventAdapter
	{
	}

	/// <summary>
	/// What the channel analysers share: the common config, the archive's events reader and the
	/// analysis host that takes the frames each analyser decoded for analysis.
	/// </summary>
	public class ArchiveAnalysisHub : PluginContracts.AnalystHost
	{
		private readonly PluginContracts.AnalysisHost _host;

		public ArchiveAnalysisHub(ICommonConfigReader commonConfigReader, object eventsReader, ClockAdapter clock, AnalysisEventAdapter eventAdapter, PluginContracts.AnalysisHost host)
		{
			_host = host;
		}

		/// <summary>Whether the analysis takes the channel's frames decoded (the server says which channels it analyses).</summary>
		public bool WantsPictures(SecChannel channel) => _host != null && _host.WantsPictures(channel);

		public void OnAnalysisFrame(SecChannel channel, FrameRef frame, PluginContracts.ImageFrame picture) => _host?.OnFrame(channel, frame, picture);
	}

	/// <summary>The channel analysers of the server (main, backup, replication), by channel.</summary>
	public interface ChannelAnalysersController
	{
		void Initialize(IArchiveWriter archiveWriter, IArchiveSynchronizer archiveSynchronizer, IReplicationArchiveProvider replicationArchiveProvider);

		ChannelAnalyser CreateAnalyzer(Guid channelId, ServerEventReceiver eventReceiver, ChannelInServerType channelInServerType);

		void StopMainAnalyzer(Guid channelId);

		void SetAllEnabled(bool value);
	}

	/// <summary>Lookup of the channel analysers.</summary>
	public interface IAnalyzerRegistry
	{
		bool HasMainAnalyzer(Guid channelId);

		bool HasReplicationAnalyzer(Guid channelId);

		ChannelAnalyser GetMainAnalyzer(Guid channelId);

		ChannelAnalyser GetReplicationAnalyzer(Guid channelId);
	}

	/// <summary>The settings of a channel analyser: whether it works (the archive records).</summary>
	public class AnalyserSettings
	{
		public volatile bool Enabled;

		/// <summary>The enabled flag as the analysers' factory sets it at creation.</summary>
		public bool IsEnabled
		{
			get => Enabled;
			set => Enabled = value;
		}
	}

	/// <summary>
	/// The engine of one channel: while launched, its worker takes the frames the channel's camera put
	/// into the decoding queues (main and alternative), writes them to the archive (archive enabled,
	/// analyser enabled) and gives each queue a free item back; the analysis
	/// pipelines attached to it (decoding for the analysts) run while it is launched too. The
	/// channel's events come through its event receiver and are counted.
	/// </summary>
	public class ChannelAnalyser
	{
		public const int PoolSize = 50;

		private readonly SecChannel _channel;
		private readonly IArchiveWriter _archiveWriter;
		private readonly ServerEventReceiver _eventReceiver;
		private readonly PluginContracts.AnalystHost _analysisHub;
		private readonly FrameQueues _pipeline = new FrameQueues(PoolSize);
		private readonly List<AnalysisStreamPipeline> _analysisPipelines = new List<AnalysisStreamPipeline>();
		private readonly object _sync = new object();
		private Thread _worker;
		private volatile bool _stopping;
		private volatile bool _replicating;

		public readonly AnalyserSettings AnalyserSettings = new AnalyserSettings();

		public readonly ChannelProfile m_channelDebugLogger = new ChannelProfile();

		private static int _displayNumbers;

		private ChannelAnalyser(SecChannel channel, ChannelAnalyserState state, IArchiveWriter archiveWriter, ServerEventReceiver eventReceiver,
			PluginContracts.AnalystHost analysisHub)
		{
			_channel = channel;
			State = state;
			_archiveWriter = archiveWriter;
			_eventReceiver = eventReceiver;
			_analysisHub = analysisHub;
			DisplayChannelNumber = Interlocked.Increment(ref _displayNumbers);
			UncompressedSoundFramesList = new SoundFramesList(DisplayChannelNumber);
			_eventReceiver.EventGenerated += OnEvent;
		}

		/// <summary>An event of the channel (its event receiver) is counted and goes to the archive's event database.</summary>
		private void OnEvent(CoreEvent coreEvent)
		{
			if (m_channelDebugLogger.CountEvent() == 1)
				AppServices.Logger.Info("Channel analyser " + _channel.Name + " (" + ChannelId + "): first event " + coreEvent.RawEvent?.GetType().Name + " (" + coreEvent.EventCategory + ") to the archive.");
			try
			{
				_archiveWriter?.WriteEvent(coreEvent);
			}
			catch (Exception ex)
			{
				AppLogger.LogException(ex, "Channel analyser " + ChannelId + ": archive event");
			}
		}

		/// <summary>Makes the analyser of a channel (the saved state of the channel, or null).</summary>
		public static ChannelAnalyser Create(SecChannel cfg, ChannelAnalyserState state, IArchiveWriter archiveWriter, IArchiveSynchronizer archiveSynchronizer,
			ServerEventReceiver eventReceiver, bool isServerGu, IReplicationArchiveProvider replicationArchive, PluginContracts.AnalystHost analysisHub,
			IMultiServerConfigReader serverConfig, IChannelsConfigReader channelsConfig, bool simulation)
		{
			return new ChannelAnalyser(cfg, state, archiveWriter, eventReceiver, analysisHub);
		}

		public Guid ChannelId => _channel.Id;

		public ChannelAnalyserState State { get; }

		public AnalyserSettings Settings => AnalyserSettings;

		public int DisplayChannelNumber { get; }

		public DetectorData DetectorData { get; } = new DetectorData();

		public SoundFramesList UncompressedSoundFramesList { get; }

		/// <summary>The queue of the channel's events and sound frames for this analyser.</summary>
		public FrameQueue FramesQueue { get; } = new FrameQueue(PoolSize);

		private readonly FrameQueue _freeSoundFrames = FrameQueues.CreateFreeQueue(PoolSize);
		private readonly FrameQueue _freeEvents = FrameQueues.CreateFreeQueue(PoolSize);

		public FrameQueue GetFreeSoundFramesQueue() => _freeSoundFrames;

		public FrameQueue GetEventFreeQueue() => _freeEvents;

		public bool IsLaunched
		{
			get { lock (_sync) return _worker != null && _worker.IsAlive; }
		}

		public bool IsReplicating => _replicating;

		public FrameQueues GetDecoderPipeline() => _pipeline;

		/// <summary>The archive side of the analyser for its channel: the archive controller the channel keeps.</summary>
		public object CreateRawFramesProvidingService() => new ChannelArchiveController(this);

		public void AttachAnalysisStreamPipeline(AnalysisStreamPipeline pipeline)
		{
			lock (_sync)
			{
				_analysisPipelines.Add(pipeline);
				if (_worker != null && _worker.IsAlive)
					pipeline.Start(this);
			}
		}

		/// <summary>Counts the analysis channels of the request on the detector's pipelines.</summary>
		public static void AttachAnalyticChannel(VideoFrameRequest request, DetectorData detectorData)
		{
			detectorData.AttachAnalysis(request.AnalysisPipelinesCount);
		}

		/// <summary>Starts the worker (and the analysis pipelines); nothing when it runs already.</summary>
		public void LaunchChannel()
		{
			lock (_sync)
			{
				if (_worker != null && _worker.IsAlive)
					return;
				_stopping = false;
				_worker = new Thread(Work) { IsBackground = true, Name = "Channel analyser " + _channel.Name };
				_worker.Start();
				foreach (var pipeline in _analysisPipelines)
					pipeline.Start(this);
			}
		}

		public void Start() => LaunchChannel();

		public void Stop()
		{
			_stopping = true;
			lock (_sync)
				foreach (var pipeline in _analysisPipelines)
					pipeline.Stop();
		}

		/// <summary>Waits for the worker to end; true when it ended (or never ran) in time.</summary>
		public bool Join(int timeoutMs)
		{
			Thread worker;
			lock (_sync)
				worker = _worker;
			return worker == null || worker.Join(Math.Max(timeoutMs, 0));
		}

		public void Abort()
		{
			Thread worker;
			lock (_sync)
				worker = _worker;
			worker?.Abort();
		}

		/// <summary>Stops the worker and waits for it (10 s).</summary>
		public void FreeChannel()
		{
			Stop();
			if (!Join(10000))
				Abort();
		}

		public void FreeReplicaCommunicationChannelServiceChannel()
		{
			_replicating = false;
			FreeChannel();
		}

		public void StartReplication()
		{
			_replicating = true;
		}

		/// <summary>Whether the analysis of the channel takes its frames decoded now.</summary>
		internal bool WantsPictures() => (_analysisHub as ArchiveAnalysisHub)?.WantsPictures(_channel) ?? false;

		/// <summary>Analysed frames (with their decoded picture, or null) go to the analysis host shared by the analysers.</summary>
		internal void OnAnalysisFrame(FrameRef frame, PluginContracts.ImageFrame picture)
		{
			if (m_channelDebugLogger.CountAnalysed() == 1)
				AppServices.Logger.Info("Channel analyser " + _channel.Name + " (" + ChannelId + "): first frame given to the analysis.");
			if (picture != null && Interlocked.Increment(ref _decodedForAnalysis) == 1)
				AppServices.Logger.Info("Channel analyser " + _channel.Name + " (" + ChannelId + "): first decoded picture given to the analysis (" + picture.yWRJBfJAlO0() + "x" + picture.fieJBZUDgb3() + ").");
			(_analysisHub as ArchiveAnalysisHub)?.OnAnalysisFrame(_channel, frame, picture);
		}

		private int _decodedForAnalysis;

		private long _manualRecordingEnd;
		private long _rateLimitLiftedEnd;

		/// <summary>Manual recording: the channel's frames are archived for the interval (ms) even when its archive is off; 0 ends it.</summary>
		internal void RecordManually(int intervalMs) => Interlocked.Exchange(ref _manualRecordingEnd, intervalMs > 0 ? DateTime.UtcNow.AddMilliseconds(intervalMs).Ticks : 0);

		internal bool IsRecordingManually => DateTime.UtcNow.Ticks < Interlocked.Read(ref _manualRecordingEnd);

		/// <summary>
		/// Lifts the channel's archive record-rate limit for the interval (minutes, as the recording interval is given).
		/// This engine thins no frames (029's channel config carries no limited rate), so nothing it writes changes.
		/// </summary>
		internal void LiftRecordRateLimit(int minutes) => Interlocked.Exchange(ref _rateLimitLiftedEnd, DateTime.UtcNow.AddMinutes(Math.Max(minutes, 0)).Ticks);

		internal bool IsRecordRateLimitLifted => DateTime.UtcNow.Ticks < Interlocked.Read(ref _rateLimitLiftedEnd);

		private void Work()
		{
			while (!_stopping)
			{
				bool any = Take(_pipeline.GetDecodingFramesQueue(), _pipeline.GetFreeFramesQueue(), 50);
				any |= Take(_pipeline.GetAlterDecodingFramesQueue(), _pipeline.GetAlterFreeFramesQueue(), any ? 0 : 50);
			}
		}

		private bool Take(FrameQueue frames, FrameQueue free, int timeoutMs)
		{
			var frame = frames.Dequeue(timeoutMs);
			if (frame == null)
				return false;
			try
			{
				m_channelDebugLogger.CountReceived();
				if ((_channel.ArchiveEnabled || IsRecordingManually) && AnalyserSettings.Enabled && _archiveWriter != null)
				{
					if (_archiveWriter.WriteFrame(ChannelId, frame) && m_channelDebugLogger.CountArchived() == 1)
						AppServices.Logger.Info("Channel analyser " + _channel.Name + " (" + ChannelId + "): first frame archived.");
				}
			}
			catch (Exception ex)
			{
				AppLogger.LogException(ex, "Channel analyser " + ChannelId + ": archive write");
			}
			finally
			{
				free.Enqueue(FrameQueues.FreeItem);
			}
			return true;
		}
	}

	/// <summary>The archive side of a channel's analyser: whether its frames are written now.</summary>
	public class ChannelArchiveController
	{
		private readonly ChannelAnalyser _analyser;

		public ChannelArchiveController(ChannelAnalyser analyser)
		{
			_analyser = analyser;
		}

		public bool IsRecording => _analyser.IsLaunched && _analyser.Settings.Enabled;

		internal ChannelAnalyser Analyser => _analyser;
	}

	/// <summary>
	/// The decoding queues of a channel analyser, main and alternative stream, each with its free
	/// queue (filled with the pool's items: a frame is put into a decoding queue only when it took a
	/// free item, so a slow analyser drops frames instead of queueing them without end).
	/// </summary>
	public class FrameQueues
	{
		internal static readonly FrameRef FreeItem = new FrameRef(new Gardalor.RealTimeFrameProviding.RawFrameWrapper[0], Guid.Empty);

		private readonly FrameQueue _decoding;
		private readonly FrameQueue _free;
		private readonly FrameQueue _alterDecoding;
		private readonly FrameQueue _alterFree;

		public FrameQueues(int poolSize)
		{
			_decoding = new FrameQueue(poolSize);
			_alterDecoding = new FrameQueue(poolSize);
			_free = CreateFreeQueue(poolSize);
			_alterFree = CreateFreeQueue(poolSize);
		}

		internal static FrameQueue CreateFreeQueue(int poolSize)
		{
			var queue = new FrameQueue(poolSize);
			for (int i = 0; i < poolSize; i++)
				queue.Enqueue(FreeItem);
			return queue;
		}

		public FrameQueue GetDecodingFramesQueue() => _decoding;

		public FrameQueue GetFreeFramesQueue() => _free;

		public FrameQueue GetAlterDecodingFramesQueue() => _alterDecoding;

		public FrameQueue GetAlterFreeFramesQueue() => _alterFree;
	}

	/// <summary>The analysis pipelines of a channel's detector: how many it has and how many are taken.</summary>
	public class DetectorData
	{
		private int _attached;

		public int AvailableAnalysisPiplelinesCount { get; } = Environment.ProcessorCount;

		public int AttachedAnalysisCount => _attached;

		internal void AttachAnalysis(int count) => Interlocked.Add(ref _attached, count);
	}

	/// <summary>The sound frames of a channel analyser and the sound analysis attached to them.</summary>
	public class SoundFramesList
	{
		private readonly List<SoundProcessor> _processors = new List<SoundProcessor>();

		public SoundFramesList(int displayChannelNumber)
		{
			DisplayChannelNumber = displayChannelNumber;
		}

		public int DisplayChannelNumber { get; }

		public void AttachAnalysisStreamPipeline(SoundProcessor processor)
		{
			lock (_processors)
				_processors.Add(processor);
		}
	}

	/// <summary>The decoding asked for by a channel's analysis: channel number, what to decode, on how many pipelines.</summary>
	public class VideoFrameRequest
	{
		public VideoFrameRequest(int displayChannelNumber, Gardalor.VideoRequiredTypes requiredTypes, int analysisPipelinesCount)
		{
			DisplayChannelNumber = displayChannelNumber;
			RequiredTypes = requiredTypes;
			AnalysisPipelinesCount = analysisPipelinesCount;
		}

		public int DisplayChannelNumber { get; }

		public Gardalor.VideoRequiredTypes RequiredTypes { get; }

		public int AnalysisPipelinesCount { get; }

		public AnalyticChannelsWorkInfo AnalyticChannelsWorkInfo { get; } = new AnalyticChannelsWorkInfo();
	}

	public class AnalyticChannelsWorkInfo
	{
		public FrameDecoding.AdditionalDecodingInfo AdditionalDecodingInfo { get; set; }
	}

	/// <summary>
	/// The decoding of the channels' frames for their analysis: a pipeline takes the frames of one
	/// stream of a frame provider (the channel) through its own queue.
	/// </summary>
	public class FrameDecodingService
	{
		public AnalysisStreamPipeline AttachDecodingChannel(AppServices.IRawFramesProvider provider, ChannelStreamTypes streamType, VideoFrameRequest request)
		{
			return new AnalysisStreamPipeline(provider, streamType, request);
		}

		public SoundProcessor GetRawFramesForAnalyster(RealTimeCameraChannel channel, ChannelStreamTypes streamType, VideoFrameRequest request)
		{
			return new SoundProcessor(channel.ChannelId, streamType);
		}
	}

	/// <summary>
	/// One stream of a channel decoded for its analysis: while started, the frames of the stream
	/// come through its queue (attached to the provider under its own worker id) and go to the
	/// analyser's analysis host; while the analysis takes the channel's pictures, each frame is
	/// decoded by 033's decoders (H.264, HEVC, MJPEG) to a 24-bit BGR picture first.
	/// </summary>
	public class AnalysisStreamPipeline
	{
		private readonly AppServices.IRawFramesProvider _provider;
		private readonly ChannelStreamTypes _streamType;
		private readonly Guid _workerId = Guid.NewGuid();
		private readonly FrameQueue _queue = new FrameQueue(ChannelAnalyser.PoolSize);
		private Thread _thread;
		private volatile bool _stopping;

		public AnalysisStreamPipeline(AppServices.IRawFramesProvider provider, ChannelStreamTypes streamType, VideoFrameRequest request)
		{
			_provider = provider;
			_streamType = streamType;
			Request = request;
		}

		public VideoFrameRequest Request { get; }

		internal void Start(ChannelAnalyser analyser)
		{
			lock (this)
			{
				if (_thread != null && _thread.IsAlive)
					return;
				_stopping = false;
				_provider.AttachFrameQueue(_streamType, _workerId, _queue);
				_thread = new Thread(() =>
				{
					while (!_stopping)
					{
						var frame = _queue.Dequeue(50);
						if (frame != null)
							analyser.OnAnalysisFrame(frame, analyser.WantsPictures() ? Decode(frame) : Forget());
					}
				}) { IsBackground = true, Name = "Analysis " + analyser.ChannelId };
				_thread.Start();
			}
		}

		internal void Stop()
		{
			lock (this)
			{
				_stopping = true;
				_provider.DetachFrameQueue(_streamType, _workerId);
			}
		}

		private static readonly FrameDecoding.FFmpegDecoderFactory Decoders =
			new FrameDecoding.FFmpegDecoderFactory(new FrameDecoding.CameraStreamsInfoList(), new FrameDecoding.SoftwareRendering());

		private FrameDecoding.VideoDecoderBase2 _decoder;
		private FrameEncodingFormats _decoderFormat;
		private bool _keyFrameSeen;

		/// <summary>
		/// The frame's picture (24-bit BGR, original size), or null: a format of no decoder here, a
		/// dependent frame before the first key frame, or a frame the decoder refused.
		/// </summary>
		private PluginContracts.ImageFrame Decode(FrameRef frame)
		{
			var wrapper = frame.FrameWrapper;
			if (wrapper?.UndecodedRefData == null)
				return null;
			var format = wrapper.EncodingFormat;
			FrameDecoderTypes type;
			bool key;
			switch (format)
			{
				case FrameEncodingFormats.H264_I: case FrameEncodingFormats.H264_P: case FrameEncodingFormats.H264_B:
					type = FrameDecoderTypes.FFmpegH264Lav53;
					key = format == FrameEncodingFormats.H264_I;
					break;
				case FrameEncodingFormats.HevcI: case FrameEncodingFormats.HevcP: case FrameEncodingFormats.HevcB:
					type = FrameDecoderTypes.FFmpegHevc;
					key = format == FrameEncodingFormats.HevcI;
					break;
				case FrameEncodingFormats.MJPEG:
					return DecodeJpeg(wrapper.UndecodedRefData.GetPixels(), frame);
				default:
					return null;
			}
			if (_decoder != null && (_decoderFormat == FrameEncodingFormats.H264_I) != (type == FrameDecoderTypes.FFmpegH264Lav53))
				Forget();
			if (_decoder == null)
			{
				var parameters = new DecodingSubscriberParams { PostDecodingParameters = new Gardalor.DecodingSystem.VideoConvertorParameters { PixelFormat = McPixelFormats.BGR } };
				_decoder = (FrameDecoding.VideoDecoderBase2)Decoders.CreateDecoder(type, parameters);
				_decoderFormat = type == FrameDecoderTypes.FFmpegH264Lav53 ? FrameEncodingFormats.H264_I : FrameEncodingFormats.HevcI;
				_decoder.Init(new byte[3]);
				_keyFrameSeen = false;
			}
			if (!key && !_keyFrameSeen)
				return null;
			_keyFrameSeen = true;
			// a key frame carries its parameter sets (SPS/PPS) beside its data: they go in front of it
			byte[] data = wrapper.UndecodedRefData.GetPixels();
			byte[] parameterSets = (wrapper.Frame as Gardalor.Frames.Video.RawH264IFrame)?.SpecInitData ?? (wrapper.Frame as Gardalor.Frames.Video.RawHevcIFrame)?.SpecInitData;
			if (parameterSets != null && parameterSets.Length > 3)
				data = parameterSets.Concat(data).ToArray();
			var encoded = new FrameDecoding.EncodedVideoFrame(new BufferContracts.UndecodedData(data),
				key ? Gardalor.Decoders.Frames.VideoCodecFrameType.Iframe : Gardalor.Decoders.Frames.VideoCodecFrameType.Pframe);
			return Picture((FrameDecoding.VideoDecodingParams parameters, ref FrameDecoding.VideoConversionRequest request) => _decoder.Decode_A(encoded, parameters, ref request), frame);
		}

		private delegate Gardalor.Decoders.Decoders.Video.Common.DecodeStatus DecodeCall(FrameDecoding.VideoDecodingParams parameters, ref FrameDecoding.VideoConversionRequest request);

		/// <summary>The picture a decoder's call gives (24-bit BGR, original size), or null when refused or failed.</summary>
		private PluginContracts.ImageFrame Picture(DecodeCall decode, FrameRef frame)
		{
			var request = new FrameDecoding.VideoConversionRequest();
			try
			{
				if (decode(new FrameDecoding.VideoDecodingParams(BufferContracts.FrameSize.Flex, VideoRequiredTypes.ImageBgrBuffer), ref request) != Gardalor.Decoders.Decoders.Video.Common.DecodeStatus.Success
					|| request.SourceBuffer == null)
					return null;
			}
			catch (Exception ex)
			{
				AppLogger.LogException(ex, "Analysis decoding of channel " + frame.SrcId);
				Forget();
				return null;
			}
			return new PluginContracts.ImageFrame(request.Target.Width, request.Target.Height, request.Target.Width * 3, request.SourceBuffer);
		}

		private FrameDecoding.FfmpegLockedDecoder _jpegDecoder;

		/// <summary>An MJPEG frame's picture (24-bit BGR, original size) by 033's FFmpeg MJPEG decoder, or null when refused.</summary>
		private PluginContracts.ImageFrame DecodeJpeg(byte[] data, FrameRef frame)
		{
			if (_jpegDecoder == null)
				_jpegDecoder = (FrameDecoding.FfmpegLockedDecoder)Decoders.CreateDecoder(FrameDecoderTypes.FFmpegMjpegDecoder,
					new DecodingSubscriberParams { PostDecodingParameters = new Gardalor.DecodingSystem.VideoConvertorParameters { PixelFormat = McPixelFormats.BGR } });
			var encoded = new FrameDecoding.EncodedVideoFrame(new BufferContracts.UndecodedData(data), Gardalor.Decoders.Frames.VideoCodecFrameType.Iframe);
			return Picture((FrameDecoding.VideoDecodingParams parameters, ref FrameDecoding.VideoConversionRequest request) => _jpegDecoder.DecodeFrame(encoded, parameters, ref request), frame);
		}

		/// <summary>Drops the decoders (the channel's pictures are not taken now); the next decoding starts at a key frame.</summary>
		private PluginContracts.ImageFrame Forget()
		{
			if (_decoder != null)
			{
				_decoder.FreeUnmanaged();
				_decoder = null;
			}
			if (_jpegDecoder != null)
			{
				_jpegDecoder.Dispose();
				_jpegDecoder = null;
			}
			return null;
		}
	}

	/// <summary>Whether an analyst of a channel needs the channel's video frames.</summary>
	public interface IChannelAnalyst
	{
		bool NeedsVideoFrames();
	}

	/// <summary>
	/// The services of a plug-in analyst the server's registry holds (a frame or video analyst, not
	/// an IChannelAnalyst itself): the server feeds each one the channel's decoded video frames.
	/// </summary>
	public class PluginAnalystServices : IChannelAnalyst
	{
		public bool NeedsVideoFrames() => true;
	}

	/// <summary>
	/// The push notifications of the server to the operators' devices. No push service is reachable
	/// from here: it keeps what it was asked to send.
	/// </summary>
	public class PushSubsystem
	{
	}

	/// <summary>
	/// The camera service of a channel whose device pushes its video through a push service. No push
	/// service is reachable from here (a stand-in): it opens no stream and gives no frame.
	/// </summary>
	public class PushCameraService : ICameraService
	{
		public PushCameraService(object serverForChannelResolver, PushSubsystem pushSubsystem, ConnectionParameters connection, SubStreamParameters[] subStreams)
		{
		}

		public event Action<ChannelStreamTypes, Gardalor.Frames.RawFrame> FrameReceived
		{
			add { }
			remove { }
		}

		public object CreatePTZController() => null;

		public object CreateAnalyticEventsService() => null;

		public void StartStream(ChannelStreamTypes streamType)
		{
		}

		public void StopStream(ChannelStreamTypes streamType)
		{
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Carries the commands of a channel: PTZ and device outputs to its device (PTZ tours, I/O, work-state events),
	/// manual recording and the record-rate limit to its archive side (the channel's analyser). The commands are
	/// the command layer's (010's named commands and ptz request), told apart by their type's name.
	/// </summary>
	public class ServerCommandProcessor : IChannelCommandProcessor
	{
		private readonly RealTimeCameraChannel _channel;
		private bool _ptzInitialized;
		private dynamic _holder;

		public ServerCommandProcessor(RealTimeCameraChannel channel)
		{
			_channel = channel;
			IpDeviceCommandsService = new IpDeviceCommandsService(channel);
		}

		public IpDeviceCommandsService IpDeviceCommandsService { get; }

		/// <summary>Carries the command out before returning; a command the channel has no service for is refused.</summary>
		public void ExecCommand(object command, bool waitForResult)
		{
			dynamic c = command;
			var archive = _channel.ArchiveConroller as ChannelArchiveController;
			switch (command.GetType().Name)
			{
				case "EnableRecordingCommand":
					var analyser = Need(archive).Analyser;
					if (_channel.ChDef != null && !_channel.ChDef.ArchiveEnabled)
					{
						// the archive queue is attached only to channels whose archive is on (RealTimeChannelController)
						var pipeline = analyser.GetDecoderPipeline();
						_channel.AttachFrameQueue(ChannelStreamTypes.UncompressedMainStream, pipeline.GetDecodingFramesQueue(), pipeline.GetFreeFramesQueue());
						_channel.StartReceivingFrames(ChannelStreamTypes.UncompressedMainStream);
					}
					analyser.RecordManually((int)c.Interval);
					break;
				case "DisableRecordingCommand": Need(archive).Analyser.RecordManually(0); break;
				case "LimitArchiveRecordRateCommand": Need(archive).Analyser.LiftRecordRateLimit((int)c.Interval); break;
				case "SetDigitalOutputCommand":
					Need(IpDeviceCommandsService.AnalyticEventsService as Mp4Boxes.CameraDeviceContract).SetOutput((int)c.OutputIndex, (int)c.OutputValue);
					break;
				case "GoToPresetPtzCommand": Ptz().GoToPreset((int)c.Index - 1); break;   // 1-based (010 ptz: presetindex + 1)
				case "GoHomePtzCommand": Ptz().GoHome(); break;
				case "StopPtzCommand": Ptz().Stop(); break;
				case "MovePtzCommand": Ptz().MoveRelative((int)c.Xstep, (int)c.Ystep); break;
				case "StartMovePtzCommand": Ptz().Move((int)c.Panspeed, (int)c.Tiltspeed); break;
				case "StartZoomPtzCommand": Ptz().SetZoomSpeed((int)c.Speed); break;
				case "ZoomPtzCommand": ((Mp4Boxes.IPtzControl)Ptz()).MoveRelativeSteps(0, 0, (int)c.ZoomValue); break;
				case "StartChangeFocusPtzCommand": Ptz().SetFocusSpeed((int)c.Speed); break;
				case "SetAutoFoucsPtzCommand": Ptz().AutoFocus(); break;
				case "MoveToPtzCommand":
					Ptz().ZoomToPoint(new System.Drawing.Point((int)c.Point.X, (int)c.Point.Y), new System.Drawing.Size((int)c.Size.Width, (int)c.Size.Height));
					break;
				case "ShowRectPtzCommand":
					Ptz().ZoomToArea(new System.Drawing.Rectangle((int)c.Rect.X, (int)c.Rect.Y, (int)c.Rect.Width, (int)c.Rect.Height),
						new System.Drawing.Size((int)c.Size.Width, (int)c.Size.Height));
					break;
				// the queries' answers go to the channel's event queues (010's ptz request waits for them there)
				case "GetCapabilitiesPtzCommand": Answer(new Gardalor.RealTimeFrameProviding.Statistics.PtzCapabilitiesEvent { Capabilities = Ptz().GetPtzCapabilities() }); break;
				case "PresetsQueryPtzCommand": Answer(new Gardalor.RealTimeFrameProviding.Statistics.PtzPresetRefreshEvent { PresetsNames = Ptz().GetPresets() }); break;
				case "PriorityLevelQueryPtzCommand":
					lock (this)
						Answer(new Gardalor.RealTimeFrameProviding.Statistics.PtzPriorityLevelStateEvent
							{ PriorityLevel = _holder != null ? (PtzLevel)_holder.PtzPriorityLevel : PtzLevel.Lowest });
					break;
				default: throw new NotSupportedException("Channel " + _channel.Name + " takes no " + command.GetType().Name);
			}
			TrackHolder(command);
		}

		/// <summary>
		/// A continuous move (start move, zoom, focus) holds the camera for its user until a stop of that user
		/// or of one with at least its priority; the priority query answers the holder's level.
		/// </summary>
		private void TrackHolder(object command)
		{
			var name = command.GetType().Name;
			dynamic c = command;
			lock (this)
			{
				if (name == "StartMovePtzCommand" || name == "StartZoomPtzCommand" || name == "StartChangeFocusPtzCommand")
					_holder = c;
				else if (name == "StopPtzCommand" && _holder != null && (Equals(c.PtzPriorityToken, _holder.PtzPriorityToken)
					|| (int)c.PtzPriorityLevel >= (int)_holder.PtzPriorityLevel))
					_holder = null;
			}
		}

		private void Answer(RawEvent answer) =>
			_channel.DeliverEvent(CoreEvent.CreateChannelEvent(_channel.ChannelId, answer, new SystemInitiator(SystemInitiatorTypes.Server)));

		/// <summary>The camera's PTZ, initialised (its presets read) at the first command.</summary>
		private Mp4Boxes.IPtzExtended Ptz()
		{
			var ptz = Need(IpDeviceCommandsService.GetPtzController()?.PtzController as Mp4Boxes.IPtzExtended);
			lock (this)
			{
				if (!_ptzInitialized)
					ptz.Initialize();
				_ptzInitialized = true;
			}
			return ptz;
		}

		private T Need<T>(T service) where T : class =>
			service ?? throw new NotSupportedException("Channel " + _channel.Name + " has no " + typeof(T).Name + " for this command");
	}

	/// <summary>
	/// The device side of a channel's commands: its PTZ (tours played by a PtzTourPlayer over the
	/// driver's PTZ), its analytic I/O service, and the work-state changes it reports to the
	/// channel's event receiver.
	/// </summary>
	public class IpDeviceCommandsService
	{
		private readonly RealTimeCameraChannel _channel;
		private PtzTourPlayer _ptz;

		public IpDeviceCommandsService(RealTimeCameraChannel channel)
		{
			_channel = channel;
		}

		public ServerEventReceiver WorkStateReceiver { get; private set; }

		public object AnalyticEventsService { get; private set; }

		public void SubscribeToWorkStateChange(ServerEventReceiver receiver) => WorkStateReceiver = receiver;

		public void CheckPtzProtocol(object ptzController, List<PtzTour> tours, Dictionary<StreamTypes, CameraStreamSettings> streamsSettings)
		{
			_ptz = new PtzTourPlayer(ptzController, tours);
		}

		public void CheckAnalyticProtocol(object analyticEventsService) => AnalyticEventsService = analyticEventsService;

		public PtzTourPlayer GetPtzController() => _ptz;
	}

	/// <summary>Counts of the server's channels for its diagnostics, by channel.</summary>
	public class PerformanceRegistry
	{
		private static readonly PerformanceRegistry Instance = new PerformanceRegistry();
		private readonly Dictionary<Guid, Tuple<RtPerformanceCounter, ChannelProfile>> _channels = new Dictionary<Guid, Tuple<RtPerformanceCounter, ChannelProfile>>();

		public static PerformanceRegistry GetInstance() => Instance;

		public void AddGettingDebugValues(Guid channelId, RtPerformanceCounter counter, ChannelProfile profile)
		{
			lock (_channels)
				_channels[channelId] = Tuple.Create(counter, profile);
		}

		public void RemoveGettingDebugValues(Guid channelId)
		{
			lock (_channels)
				_channels.Remove(channelId);
		}

		public bool TryGetValues(Guid channelId, out RtPerformanceCounter counter, out ChannelProfile profile)
		{
			lock (_channels)
			{
				counter = null;
				profile = null;
				if (!_channels.TryGetValue(channelId, out var values))
					return false;
				counter = values.Item1;
				profile = values.Item2;
				return true;
			}
		}
	}
}

namespace PluginContracts
{
	/// <summary>
	/// The host of the channels' analysis: the frames the analysers decoded for analysis go to the
	/// handler the server sets (its analysts).
	/// </summary>
	public class AnalysisHost
	{
		/// <summary>The channel, the frame's time and its decoded picture (24-bit BGR; null when not decoded).</summary>
		public event Action<Gardalor.Config.SecChannel, DateTime, ImageFrame> FrameReady;

		/// <summary>Which channels' frames are decoded for the analysis (set by the server: those its analysts or its motion detection take).</summary>
		public Func<Gardalor.Config.SecChannel, bool> PicturesWanted;

		public bool WantsPictures(Gardalor.Config.SecChannel channel) => PicturesWanted != null && PicturesWanted(channel);

		public void OnFrame(Gardalor.Config.SecChannel channel, FrameRef frame, ImageFrame picture) =>
			FrameReady?.Invoke(channel, frame.FrameWrapper?.TimeStamp ?? DateTime.UtcNow, picture);
	}
}

namespace Gardalor.Logging
{
	/// <summary>The counts of a channel analyser: frames received, archived, analysed, events.</summary>
	public class ChannelProfile
	{
		private long _received;
		private long _archived;
		private long _analysed;
		private long _events;

		public long Received => Interlocked.Read(ref _received);

		public long Archived => Interlocked.Read(ref _archived);

		public long Analysed => Interlocked.Read(ref _analysed);

		public long Events => Interlocked.Read(ref _events);

		internal void CountReceived() => Interlocked.Increment(ref _received);

		internal long CountArchived() => Interlocked.Increment(ref _archived);

		internal long CountAnalysed() => Interlocked.Increment(ref _analysed);

		internal long CountEvent() => Interlocked.Increment(ref _events);
	}
}

namespace Gardalor.SoundProcessing
{
	/// <summary>The sound frames of one stream of a channel given to its sound analysis.</summary>
	public class SoundProcessor
	{
		public SoundProcessor(Guid channelId, Gardalor.IpDevices.ChannelStreamTypes streamType)
		{
			ChannelId = channelId;
			StreamType = streamType;
		}

		public Guid ChannelId { get; }

		public Gardalor.IpDevices.ChannelStreamTypes StreamType { get; }
	}
}

namespace Gardalor.RawFrameProviding
{
	/// <summary>
	/// The frames of a reserve channel as its analysis takes them: the channel's frames, under a
	/// worker id of its own so the reserve's attachments never replace the main channel's.
	/// </summary>
	public class RawFramesProviderForReserving : AppServices.IRawFramesProvider
	{
		private readonly AppServices.IRawFramesProvider _channel;
		private readonly Guid _reserveId = Guid.NewGuid();

		public RawFramesProviderForReserving(AppServices.IRawFramesProvider channel)
		{
			_channel = channel;
		}

		public Guid SourceId => _channel.SourceId;

		private Guid ReserveWorker(Guid workerId)
		{
			var bytes = workerId.ToByteArray();
			var reserve = _reserveId.ToByteArray();
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] ^= reserve[i];
			return new Guid(bytes);
		}

		public void AttachFrameQueue(Gardalor.IpDevices.ChannelStreamTypes streamType, Guid workerId, ColorTools.IDataQueue<Gardalor.RealTimeFrameProviding.FrameRef> queue) =>
			_channel.AttachFrameQueue(streamType, ReserveWorker(workerId), queue);

		public void DetachFrameQueue(Gardalor.IpDevices.ChannelStreamTypes streamType, Guid workerId) =>
			_channel.DetachFrameQueue(streamType, ReserveWorker(workerId));
	}
}

namespace Gardalor.Ptz
{
	using Gardalor.Tour;

	/// <summary>
	/// Plays the PTZ tours of a channel over its driver's PTZ: the current tour and position, and
	/// the handlers told when either changes.
	/// </summary>
	public class PtzTourPlayer
	{
		private readonly List<Gardalor.Config.PtzTour> _tours;
		private EventHandler<TourStateChangedEventArgs> _positionChanged;
		private EventHandler<TourChangedEventArgs> _tourChanged;

		public PtzTourPlayer(object ptzController, List<Gardalor.Config.PtzTour> tours)
		{
			PtzController = ptzController;
			_tours = tours ?? new List<Gardalor.Config.PtzTour>();
		}

		public object PtzController { get; }

		public Guid CurrentTourId { get; private set; }

		public int CurrentPosition { get; private set; }

		/// <summary>Starts the tour from the position (a tour the channel does not have is refused).</summary>
		public void ExecuteTour(Guid tourId, int position, bool restart)
		{
			var tour = _tours.FirstOrDefault(x => x.Id == tourId);
			if (tour == null)
				throw new ArgumentException("The channel has no tour " + tourId);
			CurrentTourId = tourId;
			CurrentPosition = tour.Positions.Count == 0 ? 0 : Math.Max(0, Math.Min(position, tour.Positions.Count - 1));
			_tourChanged?.Invoke(this, new TourChangedEventArgs(tourId));
			_positionChanged?.Invoke(this, new TourStateChangedEventArgs(CurrentPosition));
		}

		public void AddPositionChangedHandler(EventHandler<TourStateChangedEventArgs> handler) => _positionChanged += handler;

		public void AddTourChangedHandler(EventHandler<TourChangedEventArgs> handler) => _tourChanged += handler;
	}
}

namespace Gardalor.Tour
{
	public class TourStateChangedEventArgs : EventArgs
	{
		private readonly int _position;

		public TourStateChangedEventArgs(int position)
		{
			_position = position;
		}

		public int GetTourPosition() => _position;
	}

	public class TourChangedEventArgs : EventArgs
	{
		private readonly Guid _tourId;

		public TourChangedEventArgs(Guid tourId)
		{
			_tourId = tourId;
		}

		public Guid GetTourId() => _tourId;
	}
}

namespace Gardalor.Protocol
{
	/// <summary>An offline config of an event processor (rule engine or plug-in), as stored in the channel settings.</summary>
	public interface IConfigRemoteStorage
	{
	}
}
