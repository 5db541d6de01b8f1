/*
 * Runs a worker thread that resolves a channel from the request, opens a live or archive frame
 * session and drains its frame queue until stopped, disposed or cancelled. Each frame is converted
 * (key-frame gating, JPEG recompression after Huffman errors, sound transcoding to G711U), used to
 * rebuild the session description's track list from H.264/H.265 parameter sets or MJPEG,
 * packetized into RTP packets and passed to frameReceived subscribers. sourceInfo is shared
 * between the worker and callers under syncRoot, and sourceInfoReady is signalled once tracks are
 * known so WaitForFrame callers can then read GetSourceInfo. Start launches the worker, Stop
 * clears running and waits up to a second for it, and Dispose releases waiters and drops handlers.
 */
using Gardalor;
using Gardalor.ClientServer.Rtsp.Exceptions;
using Gardalor.ClientServer.Rtsp.MediaSources;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Logging;
using ServerCore;
using System;
using System.Linq;
using System.Threading;
using TimeHelper = ServerCore.TimeHelper;
namespace RequestProcessors
{
	/// <summary>
	/// Also exposes the packetizer's per-track RTP timestamp and sequence counters through
	/// IChannelCounterSource.
	/// </summary>
	internal class RtspMediaSource : IDisposable, IChannelCounterSource
	{
		/// <summary>
		/// Per-run state owned by the receive loop on the worker thread only; created fresh in each
		/// ReceiveFrames call.
		/// </summary>
		private class SoundTranscodeState
		{
			public readonly SoundTranscoder soundTranscoder;

			/// <summary>
			/// Set when RtspHuffmanCoeffsException is caught; from then on MJPEG frames are
			/// re-encoded and throttled instead of copied.
			/// </summary>
			public bool huffmanCoeffError;

			/// <summary>
			/// Tick of the last logged sound transcoding error, so such errors are logged at most
			/// once per 10 seconds.
			/// </summary>
			public int lastSoundErrorTick;

			/// <summary>
			/// Passed by reference to TimeHelper.HasElapsed to throttle re-encoded MJPEG frames.
			/// </summary>
			public int throttleCounter;

			/// <summary>
			/// Starts at construction time, so the no-video timeout counts from the start of the
			/// loop even before any video arrives.
			/// </summary>
			public int lastVideoTick = Environment.TickCount;

			/// <summary>
			/// Frames are dropped while this is true; ConvertFrame clears it on the first
			/// H.264/H.265 I-frame or accepted MJPEG frame.
			/// </summary>
			public bool waitingForKeyFrame = true;

			public SoundTranscodeState(SoundTranscoder transcoder)
			{
				if (transcoder == null)
				{
					throw new ArgumentNullException("soundTranscoder");
				}
				soundTranscoder = transcoder;
			}
		}

		private sealed class FrameTypeFilter
		{
			/// <summary>
			/// Captured by MatchesFrameType so it can be passed as a FirstOrDefault predicate.
			/// </summary>
			public RtpFrameTypes frameType;

			internal bool MatchesFrameType(MediaTrack track)
			{
				return track.AcceptsFrameType(frameType);
			}
		}

		private readonly RequestParameters parameters;

		private readonly IStreamRegistry streamRegistry;

		private readonly Logging.BufferAllocator bufferAllocator;

		private readonly ServerCore.ArchiveFramesReceiverFabric archiveReceiverFabric;

		private readonly ServerCore.FrameDecodingService frameDecodingService;

		/// <summary>
		/// In milliseconds; used both as the queue dequeue wait and as the longest allowed gap
		/// between video frames.
		/// </summary>
		private readonly int frameTimeout;

		private readonly RtpFramePacketizer packetizer;

		/// <summary>
		/// Volatile because the worker thread reads it without taking syncRoot.
		/// </summary>
		private volatile bool disposed = false;

		private volatile bool running = false;

		/// <summary>
		/// Set when a track list is first built, or on Dispose so WaitForFrame callers are
		/// released.
		/// </summary>
		private readonly ManualResetEvent sourceInfoReady = new ManualResetEvent(initialState: false);

		private readonly object syncRoot = new object();

		/// <summary>
		/// Null until the worker builds it in Run; all reads and writes go through syncRoot.
		/// </summary>
		private SessionDescription sourceInfo;

		private ThreadWrapper workerThread;

		private Action stopped;

		private Action<RtpFrame> frameReceived;

		public event Action Stopped
		{
			// Lock-free add: if another thread changed the field between the read and the
			// exchange, CompareExchange returns the newer value and the combine is retried.
			add
			{
				Action action = stopped;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref stopped, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action action = stopped;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref stopped, value2, action2);
				}
				while (action != action2);
			}
		}

		/// <summary>
		/// Handlers run synchronously on the worker thread, and the RtpFrame they receive is
		/// disposed as soon as they return.
		/// </summary>
		public void SubscribeValueChanged(Action<RtpFrame> handler)
		{
			Action<RtpFrame> action = frameReceived;
			Action<RtpFrame> action2;
			do
			{
				action2 = action;
				Action<RtpFrame> value2 = (Action<RtpFrame>)Delegate.Combine(action2, handler);
				action = Interlocked.CompareExchange(ref frameReceived, value2, action2);
			}
			while (action != action2);
		}

		public void UnsubscribeValueChanged(Action<RtpFrame> handler)
		{
			Action<RtpFrame> action = frameReceived;
			Action<RtpFrame> action2;
			do
			{
				action2 = action;
				Action<RtpFrame> value2 = (Action<RtpFrame>)Delegate.Remove(action2, handler);
				action = Interlocked.CompareExchange(ref frameReceived, value2, action2);
			}
			while (action != action2);
		}

		/// <summary>
		/// The packetizer is built here, seeded with the optional initial timestamp and sequence
		/// number, so the counters are readable before Start.
		/// </summary>
		public RtspMediaSource(RequestParameters requestParameters, IStreamRegistry registry, Logging.BufferAllocator allocator, ServerCore.ArchiveFramesReceiverFabric receiverFabric, ServerCore.FrameDecodingService decodingService, int timeout, uint? initialTimestamp, ushort? initialSequenceNumber)
		{
			if (decodingService == null)
			{
				throw new ArgumentNullException("frameDecodingService");
			}
			parameters = requestParameters;
			streamRegistry = registry;
			bufferAllocator = allocator;
			archiveReceiverFabric = receiverFabric;
			frameDecodingService = decodingService;
			frameTimeout = timeout;
			packetizer = new RtpFramePacketizer(allocator, requestParameters, registry, initialTimestamp, initialSequenceNumber);
		}

		/// <summary>
		/// Returns null before the worker has built the description; the returned object keeps
		/// being updated by the worker under syncRoot.
		/// </summary>
		public SessionDescription GetSourceInfo()
		{
			lock (syncRoot)
			{
				if (disposed)
				{
					throw new ObjectDisposedException("FramesReceiver.MediaSourceInfo");
				}
				return sourceInfo;
			}
		}

		public void Start()
		{
			// Calling Start twice is a no-op; the flag is set before the thread is launched, since
			// the worker leaves its loop at once when it finds the flag still off.
			if (running)
			{
				return;
			}
			running = true;
			// Round-trip "o" format; an empty string when the request has no start time.
			string startTime = parameters.GetStartTime()?.ToString("o") ?? "";
			string threadName = string.Format("RtspSource: id={0},", parameters.ChannelId) + string.Format("num={0},", parameters.GetChannelNumber()) + "time=" + startTime;
			workerThread = ThreadWrapper.RunWithParameter(parameters, Run, threadName, ThreadPriority.BelowNormal, ThreadUtils.ThreadMaxStackSize);
		}

		public void Stop()
		{
			// The loop notices this only after the current Dequeue returns, which can take up to
			// frameTimeout, while TryJoin waits at most 1000 ms.
			running = false;
			workerThread.TryJoin(1000);
		}

		public void Dispose()
		{
			// Does not join the thread; setting disposed makes the receive loop exit, and Set
			// wakes WaitForFrame callers.
			if (!disposed)
			{
				disposed = true;
				sourceInfoReady.Set();
				stopped = null;
				frameReceived = null;
			}
		}

		uint IChannelCounterSource.GetFrameCount(MediaTrack track)
		{
			// The packetizer's current RTP timestamp for the track.
			return packetizer.GetTimestamp(track);
		}

		ushort IChannelCounterSource.GetSequenceNumber(MediaTrack track)
		{
			return packetizer.GetSequenceNumber(track);
		}

		/// <summary>
		/// True once the track list is built or the source is disposed; false if the timeout passes
		/// first.
		/// </summary>
		public bool WaitForFrame(int timeout)
		{
			return sourceInfoReady.WaitOne(timeout);
		}

		private void Run(ThreadArgs args)
		{
			try
			{
				RequestParameters request = (RequestParameters)args.Parameter;
				try
				{
					IIdentifiedSource session;
					// The same queue is handed to the session, which fills it, and to
					// ReceiveFrames, which drains it.
					FrameQueueOptions frameQueue = new FrameQueueOptions(150, 30);
					ChannelInfo2 channel = ChannelResolver.ResolveChannel(request, streamRegistry);
					if (channel == null)
					{
						throw new RtspException("RtspSource->Not found Channel.");
					}
					Guid id = ((ChannelDescriptor)channel).Id;
					// Sound needs both the channel and the request to allow it; archive playback
					// also requires that sound was recorded.
					bool isSoundOn = channel.IsSoundOn && request.GetIsSoundOn();
					if (request.GetIsArchive())
					{
						if (!channel.ArchiveEnabled)
						{
							throw new RtspException("RtspSource->Archiving disabled.");
						}
						isSoundOn = isSoundOn && channel.IsSoundRecOn;
						User user = streamRegistry.Authenticate(request.GetLogin(), request.GetPassword());
						if (user == null)
						{
							throw new RtspException("RtspSource->Not found user.");
						}
						DateTime? startTime;
						// On a later run, the start time already stored in sourceInfo is preferred
						// over the request's.
						lock (syncRoot)
						{
							startTime = sourceInfo?.StartTime() ?? request.GetStartTime();
						}
						// Without any start time the archive search starts from DateTime.MinValue,
						// looking for the nearest I-frame.
						DateTime archiveStart = startTime ?? DateTime.MinValue;
						ArchiveSearchRequest archiveSource = new ArchiveSearchRequest(id, archiveStart, user, request.GetSpeed(), request.GetIsForward(), isSoundOn, SearchTypes.NearestIFrame);
						// For example, speed 8.0 turns the flag on, while 4.0 leaves it off.
						bool uAPmode = request.GetSpeed() > 4.0;
						session = new ArchiveStreamSession(archiveReceiverFabric, archiveSource, frameQueue, uAPmode);
					}
					else
					{
						session = new LiveStreamSession(new LiveStreamRequest(id, isSoundOn, request.GetStreamType()), frameQueue);
					}
					lock (syncRoot)
					{
						// Built only on the first run, so a later run keeps the existing track
						// list.
						if (sourceInfo == null)
						{
							sourceInfo = SessionDescription.CreateDefault();
							sourceInfo.ChannelId = id;
							sourceInfo.SetIsArchive(request.GetIsArchive());
							sourceInfo.SetSpeed(request.GetSpeed());
							sourceInfo.SetIsSoundOn(isSoundOn);
							sourceInfo.SetIsForward(request.GetIsForward());
							sourceInfo.SetStreamType(request.GetStreamType());
							sourceInfo.SetStartTime(request.GetStartTime());
						}
					}
					try
					{
						ReceiveFrames(frameQueue, args.CancellationToken);
					}
					finally
					{
						// Runs even when ReceiveFrames throws, such as on a queue timeout.
						session.Dispose();
					}
				}
				finally
				{
					// Raised on the worker thread once the channel lookup has begun, whether the
					// loop ends normally or with an exception.
					stopped?.Invoke();
				}
			}
			catch (TimeoutException ex)
			{
				// ReceiveFrames throws TimeoutException when the queue stays empty; it is logged
				// at debug level, and every other exception as an error.
				MediaLog.LogDebugError(ex, "Rtsp->MediaSource");
			}
			catch (Exception ex2)
			{
				MediaLog.LogError(ex2, "Rtsp->MediaSource");
			}
		}

		private void ReceiveFrames(FrameQueueOptions queue, CancellationToken cancellationToken)
		{
			using SoundTranscoder transcoder = new SoundTranscoder(FrameEncodingFormats.G711U, frameDecodingService);
			SoundTranscodeState state = new SoundTranscodeState(transcoder);
			while (!cancellationToken.IsCancellationRequested && !disposed && running)
			{
				using FrameRef frame = queue.Dequeue(frameTimeout);
				// Checked again because Dequeue may block up to frameTimeout, during which Stop or
				// Dispose may have been called.
				if (disposed || !running)
				{
					break;
				}
				// A null frame means nothing arrived within frameTimeout, which ends the worker.
				if (frame == null)
				{
					throw new TimeoutException("Couldn't receive frame for allotted time: server configuration was changed or error occurred.");
				}
				// Done before conversion so that a stream carrying only sound frames still times
				// out.
				CheckVideoTimeout(frame, state);
				try
				{
					using (FrameRef frameRef = ConvertFrame(frame, state))
					{
						FrameTypeFilter filter = new FrameTypeFilter();
						// Null comes from a throttled MJPEG frame or a failed sound transcode.
						if (frameRef == null)
						{
							continue;
						}
						// The frame that clears the gate passes, because ConvertFrame has already
						// set the flag to false.
						if (state.waitingForKeyFrame)
						{
							continue;
						}
						// May throw RtspException for missing parameter sets; the general catch
						// below logs it and the loop goes on.
						UpdateTracks(frameRef);
						filter.frameType = GetRtpFrameType(frameRef);
						lock (syncRoot)
						{
							// Drops frames that no track accepts, such as sound frames when no
							// G711 track was added.
							if (sourceInfo.Channels().FirstOrDefault(filter.MatchesFrameType) == null)
							{
								continue;
							}
							DateTime? timeStamp = frameRef.FrameWrapper.TimeStamp;
							sourceInfo.SetEndTime(timeStamp);
						}
						using ReferencedList<RtpPacket> referencedList = packetizer.Packetize(frameRef);
						if (referencedList == null || referencedList.Count == 0)
						{
							continue;
						}
						lock (syncRoot)
						{
							// Records the last packet's timestamp and sequence number in the
							// shared description.
							sourceInfo.Priority(referencedList.Last().Timestamp);
							sourceInfo.Limit(referencedList.Last().SequenceNumber);
						}
						using RtpFrame rtpFrame = new RtpFrame(filter.frameType, referencedList);
						frameReceived?.Invoke(rtpFrame);
					}
				}
				catch (RtspHuffmanCoeffsException)
				{
					// Nothing in this loop resets the flag, so recompression stays on for the rest
					// of the run.
					state.huffmanCoeffError = true;
				}
				catch (Exception ex)
				{
					MediaLog.LogError(ex, "Rtsp raw frames receiving->TryConvertFrame");
				}
			}
		}

		private void UpdateTracks(FrameRef frame)
		{
			// The first two NAL units of an H.264 I-frame's additional data are taken as SPS and
			// PPS, in that order.
			if (RawFramesExtensions.IsH264(frame.FrameWrapper) && RawFramesExtensions.IsIFrame(frame.FrameWrapper))
			{
				byte[] additionalData = frame.FrameWrapper.GetAdditionalData();
				using (RequestProcessors.ByteSegment segment = bufferAllocator.Wrap(additionalData))
				{
					using ReferencedList<RequestProcessors.ByteSegment> referencedList = NalUnitSplitter.SplitNalUnits(segment, false);
					if (referencedList.Count < 2)
					{
						throw new RtspException("RtspSource->Not found correct H.264 SPS PPS");
					}
					RequestProcessors.ByteSegment sps = referencedList[0];
					RequestProcessors.ByteSegment pps = referencedList[1];
					lock (syncRoot)
					{
						sourceInfoReady.Set();
						// An existing H.264 track with byte-equal SPS and PPS leaves the list
						// unchanged; otherwise the whole list is replaced, re-adding audio if
						// sound is on.
						if (sourceInfo.Channels().FirstOrDefault((MediaTrack track) => track.AcceptsFrameType(RtpFrameTypes.H264I)) is H264Track h264Track && NalUnitComparer.AreEqual(h264Track.spsPacket, sps) && NalUnitComparer.AreEqual(h264Track.ppsPacket, pps))
						{
							return;
						}
						sourceInfo.Channels().Clear();
						sourceInfo.Channels().Add(new H264Track("trackID=0", sps, pps));
						if (sourceInfo.GetIsSoundOn())
						{
							sourceInfo.Channels().Add(new G711AudioTrack("trackID=1"));
						}
					}
				}
			}
			if (RawFramesExtensions.IsMjpeg(frame.FrameWrapper))
			{
				lock (syncRoot)
				{
					sourceInfoReady.Set();
					if (sourceInfo.Channels().FirstOrDefault((MediaTrack track) => track.AcceptsFrameType(RtpFrameTypes.Mjpeg)) != null)
					{
						return;
					}
					sourceInfo.Channels().Clear();
					sourceInfo.Channels().Add(new MjpegTrack("trackID=0"));
					if (sourceInfo.GetIsSoundOn())
					{
						sourceInfo.Channels().Add(new G711AudioTrack("trackID=1"));
					}
				}
			}
			else
			{
				// Only HEVC I-frames carry the parameter sets; every other frame leaves the tracks
				// as they are.
				if (!RawFramesExtensions.IsHevc(frame.FrameWrapper) || !RawFramesExtensions.IsIFrame(frame.FrameWrapper))
				{
					return;
				}
				byte[] additionalData2 = frame.FrameWrapper.GetAdditionalData();
				using RequestProcessors.ByteSegment segment2 = bufferAllocator.Wrap(additionalData2);
				using ReferencedList<RequestProcessors.ByteSegment> referencedList2 = NalUnitSplitter.SplitNalUnits(segment2, false);
				// Needs VPS, SPS and PPS as the first three NAL units, in that order.
				if (referencedList2.Count < 3)
				{
					throw new RtspException("RtspSource -> Correct H.265 VPS SPS PPS wasn't found");
				}
				RequestProcessors.ByteSegment vps = referencedList2[0];
				RequestProcessors.ByteSegment sps2 = referencedList2[1];
				RequestProcessors.ByteSegment pps2 = referencedList2[2];
				lock (syncRoot)
				{
					sourceInfoReady.Set();
					if (!(sourceInfo.Channels().FirstOrDefault((MediaTrack track) => track.AcceptsFrameType(RtpFrameTypes.H265I)) is H265Track h265Track) || !NalUnitComparer.AreEqual(h265Track.vpsPacket, vps) || !NalUnitComparer.AreEqual(h265Track.spsPacket, sps2) || !NalUnitComparer.AreEqual(h265Track.ppsPacket, pps2))
					{
						sourceInfo.Channels().Clear();
						sourceInfo.Channels().Add(new H265Track(vps, sps2, pps2));
						if (sourceInfo.GetIsSoundOn())
						{
							sourceInfo.Channels().Add(new G711AudioTrack("trackID=1"));
						}
					}
				}
			}
		}

		private void CheckVideoTimeout(FrameRef frame, SoundTranscodeState state)
		{
			int tickCount = Environment.TickCount;
			// A tick below lastVideoTick means Environment.TickCount wrapped, so the reference is
			// reset instead of measuring a negative gap.
			if (RawFramesExtensions.IsVideoFrame(frame.FrameWrapper) || state.lastVideoTick > tickCount)
			{
				state.lastVideoTick = tickCount;
			}
			else if (tickCount - state.lastVideoTick > frameTimeout)
			{
				throw new RtspException("RtspSource->No Video frames timeout");
			}
		}

		/// <summary>
		/// Returns a new FrameRef that the caller disposes, or null to drop the frame; the input is
		/// never returned itself.
		/// </summary>
		private FrameRef ConvertFrame(FrameRef frame, SoundTranscodeState state)
		{
			if (RawFramesExtensions.IsIFrame(frame.FrameWrapper) && (RawFramesExtensions.IsH264(frame.FrameWrapper) || RawFramesExtensions.IsHevc(frame.FrameWrapper)))
			{
				state.waitingForKeyFrame = false;
				return frame.GetCopy();
			}
			// When the registry is not enabled, MJPEG frames fall through to the plain copy below
			// and do not clear the key-frame gate.
			if (RawFramesExtensions.IsMjpeg(frame.FrameWrapper) && streamRegistry.IsEnabled())
			{
				state.waitingForKeyFrame = false;
				FrameRef result;
				if (state.huffmanCoeffError)
				{
					if (!TimeHelper.HasElapsed(ref state.throttleCounter, 450.0))
					{
						return null;
					}
					result = FrameJpegEncoder.RecompressFrameAsJpeg(frame);
				}
				else
				{
					result = frame.GetCopy();
				}
				return result;
			}
			if (RawFramesExtensions.IsSoundFrame(frame.FrameWrapper))
			{
				FrameRef frameRef;
				try
				{
					frameRef = state.soundTranscoder.TranscodeSound(frame);
				}
				catch (Exception ex)
				{
					int num = Environment.TickCount - state.lastSoundErrorTick;
					// A negative difference means the tick counter wrapped, so the error is logged
					// and the reference reset.
					if (num > 10000 || num < 0)
					{
						state.lastSoundErrorTick = Environment.TickCount;
						MediaLog.LogError(ex, "RtspSource->SoundTranscoding");
					}
					frameRef = null;
				}
				return frameRef;
			}
			// P-frames, B-frames and any other formats are copied unchanged.
			return frame.GetCopy();
		}

		private static RtpFrameTypes GetRtpFrameType(FrameRef frame)
		{
			// Anything that is not H.264, HEVC or MJPEG, including transcoded sound, is treated as
			// G711U.
			RtpFrameTypes result = RtpFrameTypes.G711U;
			if (RawFramesExtensions.IsH264(frame.FrameWrapper))
			{
				// An H.264 frame that is neither an I-frame nor a P-frame maps to H264B.
				result = ((!RawFramesExtensions.IsIFrame(frame.FrameWrapper)) ? (RawFramesExtensions.IsPFrame(frame.FrameWrapper) ? RtpFrameTypes.H264P : RtpFrameTypes.H264B) : RtpFrameTypes.H264I);
			}
			if (RawFramesExtensions.IsHevc(frame.FrameWrapper))
			{
				result = (RawFramesExtensions.IsIFrame(frame.FrameWrapper) ? RtpFrameTypes.H265I : RtpFrameTypes.H265P);
			}
			if (RawFramesExtensions.IsMjpeg(frame.FrameWrapper))
			{
				result = RtpFrameTypes.Mjpeg;
			}
			return result;
		}
	}
}
