/*
 * Serves an authenticated "flv" request by streaming a camera channel's H.264 video and optional
 * sound as FLV, either live or from the archive. ProcessRequest validates and parses the request,
 * then StartFrameFeed fills the shared frameRefQueue from a realtime channel or an archive feeder.
 * A write loop drains that queue, sends the video configuration tag at the first H.264 I-frame,
 * and hands frames to WriteSoundFrame or WriteVideoFrame until a write fails, the feed runs dry or
 * the request stops. Cleanup always detaches the queue and disposes the archive feeder afterwards.
 */
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Frames.Video;
using Gardalor.IpDevices;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Frames2;
using Imaging;
using ServerCore;

namespace CameraStreamsStatistics
{
	[RawRequestProcessorRegInfoAttribute(NeedAuth = true, NeedLicense = false, RequestName = "flv", RequestProcessorType = typeof(FlvRequestProcessor))]
	internal class FlvRequestProcessor : VideoRequestProcessorBase
	{
		private readonly IArchiveProvider archiveProvider;

		private readonly RtChannelsProvider realTimeChannelManagerWrapper;

		private readonly CameraSource taskManagerWrapper;

		/// <summary>
		/// Set once the configuration tag from the first H.264 I-frame has been written; until then
		/// every frame is dropped.
		/// </summary>
		private bool sequenceHeaderSent;

		private readonly IFrameConverter mp3FramePreprocessor;

		private ArchiveFrameFeeder archiveFramesQueueReader;

		private ChannelStreamTypes streamType;

		public ChannelStreamTypes? RequestedStreamType;

		/// <summary>
		/// Single queue shared by the frame source (realtime channel or archive feeder) and the
		/// write loop in ProcessRequest.
		/// </summary>
		private readonly FrameQueue frameRefQueue = new FrameQueue(300);

		/// <summary>
		/// Upper bound for one audio tag; WriteSoundFrame only ever lowers it, never below 50.
		/// </summary>
		private int maxAudioChunkLength = 200;

		/// <summary>
		/// Timestamp of the last accepted frame; MinValue means no frame has arrived yet, which the
		/// archive end-of-feed check relies on.
		/// </summary>
		private DateTime lastFrameTime = DateTime.MinValue;

		public FlvRequestProcessor(RequestContext writerProvider, IAuthorizator authorizator, FrameSourceFactory storageAccessor, IArchiveProvider archiveProvider, IChannelsConfigReader channelsConfigReader, RtChannelsProvider realTimeChannelManagerWrapper, CameraSource taskManagerWrapper) : 
			base(writerProvider, authorizator, channelsConfigReader, taskManagerWrapper)
		{
			this.archiveProvider = archiveProvider;
			this.realTimeChannelManagerWrapper = realTimeChannelManagerWrapper;
			this.taskManagerWrapper = taskManagerWrapper;
			mp3FramePreprocessor = storageAccessor.CreateFrameConverter();
		}

		/// <summary>
		/// Marks the response as FLV and sets no-cache headers with an expiry in the past, so
		/// clients do not cache the live stream.
		/// </summary>
		protected override void AfterConstruct()
		{
			base.GetResponse().SetContentType("video/x-flv");
			base.GetResponse().AddHeader("Cache-Control", "no-cache,no-store,max-age=0,must-revalidate");
			base.GetResponse().AddHeader("Pragma", "no-cache");
			base.GetResponse().AddHeader("Expires", "Sat, 26 Jul 1997 05:00:00 GMT");
		}

		/// <summary>
		/// Archive mode is parsed before the permission checks because IsArchive selects the
		/// archive check; the realtime permission is required in both modes.
		/// </summary>
		private bool PrepareRequest()
		{
			if (!ValidateRequest())
			{
				return false;
			}
			ParseArchiveMode();
			ParseCommonParameters();
			ParseStreamType();
			if (IsArchive && !CheckArchivePermission())
			{
				return false;
			}
			if (!CheckRealtimePermission())
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only "mainvideo" and "alternativevideo" are matched, case-insensitively; any other value
		/// or a missing parameter leaves RequestedStreamType null, which SelectStreamType treats as
		/// MainVideo.
		/// </summary>
		protected void ParseStreamType()
		{
			if (base.GetQueryParameters().ContainsKey("streamtype") && base.GetQueryParameters().TryGetValue("streamtype", out string value))
			{
				switch (value.ToLowerInvariant())
				{
				case "mainvideo":
					RequestedStreamType = ChannelStreamTypes.MainVideo;
					break;
				case "alternativevideo":
					RequestedStreamType = ChannelStreamTypes.AlternativeVideo;
					break;
				}
			}
		}

		protected void StartFrameFeed()
		{
			lastFrameTime = DateTime.MinValue;
			// Live mode attaches frameRefQueue under requestId to the chosen video stream, and
			// also to the matching sound stream (MainSound for MainVideo, AlternativeSound
			// otherwise) when sound is allowed.
			if (!IsArchive)
			{
				RealTimeCameraChannel realTimeCameraChannel = realTimeChannelManagerWrapper.GetOrCreateChannel(GetChannelId(), base.GetUser());
				streamType = SelectStreamType(realTimeCameraChannel);
				realTimeCameraChannel.AttachFrameQueue(streamType, requestId, frameRefQueue);
				if (CanPlaySound())
				{
					ChannelStreamTypes type = ((streamType == ChannelStreamTypes.MainVideo) ? ChannelStreamTypes.MainSound : ChannelStreamTypes.AlternativeSound);
					realTimeCameraChannel.AttachFrameQueue(type, requestId, frameRefQueue);
				}
				return;
			}
			// Archive mode instead builds a search from StartTime, playback speed, key-frame-only
			// and sound flags and lets ArchiveFrameFeeder push into the same queue.
			ArchiveSearchQuery writeRequest = new ArchiveSearchQuery(GetChannelId(), StartTime, base.GetUser(), PlaybackSpeed, IsKeyFrameOnly, CanPlaySound(), default(SearchTypes));
			archiveFramesQueueReader = new ArchiveFrameFeeder(archiveProvider, writeRequest, frameRefQueue, true);
		}

		private ChannelStreamTypes SelectStreamType(RealTimeCameraChannel channel)
		{
			SecChannel chDef = channel.ChDef;
			// Throws when the channel has no H.264 stream at all: main is not H.264 and either
			// alternatives are off or the alternative is not H.264 too.
			bool mainNotH264WithoutAlternative = chDef.MainStreamSettings.StreamFormat != VideoStreamFormats.H264 && !chDef.UseAlternativeStreams;
			bool noH264Streams = chDef.MainStreamSettings.StreamFormat != VideoStreamFormats.H264 && chDef.UseAlternativeStreams && chDef.AlternativeStreamSettings.StreamFormat != VideoStreamFormats.H264;
			if (mainNotH264WithoutAlternative || noH264Streams)
			{
				base.SetErrorMessage("Only h264 streams supported. No H264 video on this channel.");
				throw new GardalorException($"Requested H264 FLV for channel with no H264 stream, channelId={channel.ChannelId}");
			}
			ChannelStreamTypes channelStreamTypes = RequestedStreamType ?? ChannelStreamTypes.MainVideo;
			// An alternative request on a channel without alternatives falls back to MainVideo; a
			// non-H.264 main forces AlternativeVideo regardless of the request, which the check
			// above guarantees is H.264.
			if (!chDef.UseAlternativeStreams && channelStreamTypes == ChannelStreamTypes.AlternativeVideo)
			{
				return ChannelStreamTypes.MainVideo;
			}
			if (chDef.MainStreamSettings.StreamFormat != VideoStreamFormats.H264)
			{
				return ChannelStreamTypes.AlternativeVideo;
			}
			return channelStreamTypes;
		}

		public override void ProcessRequest()
		{
			if (!PrepareRequest())
			{
				return;
			}
			base.GetRequest().GetInputStream().Close();
			// Counts consecutive one-second dequeue timeouts; ten in a row (about ten seconds
			// without frames) ends the stream.
			int emptyReads = 0;
			base.GetResponse().SetContentEncoding(System.Text.Encoding.UTF8);
			using IResponseStream responseStream = taskManagerWrapper.GetStreamFactory().CreateStream(base.GetResponse().GetOutputStream(), 1, 0);
			try
			{
				// Runs inside try so a stream-type exception from SelectStreamType is logged and
				// Cleanup still runs.
				StartFrameFeed();
				ChannelParameters channelParameters = new ChannelParameters();
				channelParameters.SetIsKeyFrameOnly(IsKeyFrameOnly);
				channelParameters.SetGopLength(PlaybackSpeed);
				channelParameters.SetChannelId(GetChannelId());
				channelParameters.SetUsesGop(IsArchive);
				channelParameters.SetStreamType(streamType);
				channelParameters.SetUser(base.GetUser());
				FlvStreamWriter flvWriter = TimeSourceFactory.CreateWriter(channelParameters);
				// The FLV header and metadata go out before any frame, whatever the source.
				byte[] buffer = FlvStreamWriter.FlvHeader();
				responseStream.Write(buffer, 0, buffer.Length, false);
				byte[] buffer2 = FlvStreamWriter.MetaBytes();
				responseStream.Write(buffer2, 0, buffer2.Length, false);
				while (!IsStopped)
				{
					if (emptyReads >= 10)
					{
						IsStopped = true;
						break;
					}
					using (FrameRef frameRef = frameRefQueue.Dequeue(1000))
					{
						if (frameRef == null)
						{
							if (archiveFramesQueueReader != null)
							{
								// Archive finished without a single frame ever arriving: send a
								// keep-alive tag and stop.
								if (archiveFramesQueueReader.IsFinished() && lastFrameTime == DateTime.MinValue)
								{
									byte[] buffer3 = flvWriter.KeepAliveTag(DateTime.UtcNow);
									responseStream.Write(buffer3, 0, buffer3.Length, false);
									IsStopped = true;
									break;
								}
								// Archive finished after frames were sent and the queue is
								// drained: send a metadata keep-alive tag and stop.
								if (archiveFramesQueueReader.IsFinished() && !frameRefQueue.HasData)
								{
									byte[] buffer4 = flvWriter.MetaKeepAliveTag(DateTime.UtcNow);
									responseStream.Write(buffer4, 0, buffer4.Length, false);
									IsStopped = true;
									break;
								}
							}
							emptyReads++;
							continue;
						}
						emptyReads = 0;
						// Any frame that is neither H.264 nor sound aborts the request through the
						// catch below.
						if (!frameRef.FrameWrapper.IsH264() && !frameRef.FrameWrapper.IsSoundFrame())
						{
							throw new Exception("Received wrong frame. Only H264 channels can be requested.");
						}
						// Updated before the sequence-header check, so frames skipped while
						// waiting for an I-frame still count as received.
						lastFrameTime = frameRef.FrameWrapper.TimeStamp;
						if (!sequenceHeaderSent)
						{
							// Sound and non-I-frames are dropped until an H.264 I-frame supplies
							// SpecInitData for the configuration tag.
							if (!frameRef.FrameWrapper.IsH264() || !frameRef.FrameWrapper.IsIFrame())
							{
								continue;
							}
							sequenceHeaderSent = true;
							byte[] buffer5 = FlvStreamWriter.VideoConfigurationTag(((RawH264IFrame)frameRef.FrameWrapper.Frame).SpecInitData);
							responseStream.Write(buffer5, 0, buffer5.Length, false);
						}
						DateTime moment = frameRef.FrameWrapper.TimeStamp;
						if (frameRef.FrameWrapper.IsSoundFrame())
						{
							if (WriteSoundFrame(responseStream, flvWriter, frameRef, moment))
							{
								continue;
							}
						}
						else if (WriteVideoFrame(responseStream, flvWriter, frameRef, moment))
						{
							continue;
						}
						// Reached only when a write reported failure, which ends the loop.
						break;
					}
				}
			}
			catch (Exception arg)
			{
				Log.Error(arg, "Exception in FLV Request Processor");
				IsStopped = true;
			}
			finally
			{
				Cleanup();
			}
		}

		/// <summary>
		/// A null conversion result is skipped and counts as success. Example: with max 200, a
		/// 120-long chunk lowers max to 120 and is written whole; a later 300-long chunk then
		/// exceeds 120 and goes through WriteSplitAudio.
		/// </summary>
		private bool WriteSoundFrame(IResponseStream stream, FlvStreamWriter flvWriter, FrameRef frameRef, DateTime moment)
		{
			using EventStreamChunk soundChunk = mp3FramePreprocessor.ConvertSound(frameRef);
			if (soundChunk == null)
			{
				return true;
			}
			if (soundChunk.GetLength() < maxAudioChunkLength)
			{
				maxAudioChunkLength = ((soundChunk.GetLength() <= 50) ? 50 : soundChunk.GetLength());
			}
			if (soundChunk.GetLength() <= maxAudioChunkLength)
			{
				if (!WriteAudioChunk(stream, flvWriter, soundChunk, moment))
				{
					return false;
				}
			}
			else if (!WriteSplitAudio(stream, flvWriter, soundChunk, moment))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Splits into ceil(length / max) near-equal parts, with the last part taking the
		/// remainder. Example: length 250, max 120 gives 3 parts of 83, 83 and 84; each part's
		/// timestamp advances by GetDurationMs(83) = 10 ms, so offsets are 0, 10 and 20.
		/// </summary>
		private bool WriteSplitAudio(IResponseStream stream, FlvStreamWriter flvWriter, EventStreamChunk mp3FramesGroup, DateTime moment)
		{
			int partsCount = mp3FramesGroup.GetLength() / maxAudioChunkLength;
			if (mp3FramesGroup.GetLength() % maxAudioChunkLength != 0)
			{
				partsCount++;
			}
			int basicLength = mp3FramesGroup.GetLength() / partsCount;
			int remainder = mp3FramesGroup.GetLength() % partsCount;
			int offsetMs = 0;
			int offset = 0;
			for (int i = 0; i < partsCount; i++)
			{
				int length = GetPartLength(i, partsCount, remainder, basicLength);
				using EventStreamChunk src = mp3FramesGroup.Slice(offset, length);
				offset += length;
				DateTime partMoment = moment.AddMilliseconds(offsetMs);
				// Duration is computed from basicLength for every part, so the longer last part
				// does not shift the timing.
				int durationMs = GetDurationMs(basicLength);
				offsetMs += durationMs;
				if (!WriteAudioChunk(stream, flvWriter, src, partMoment))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Divides the length by 8 (8000 per second over 1000 ms), truncating; for example 100
		/// gives 12.
		/// </summary>
		private static int GetDurationMs(int i)
		{
			int millisecondsPerSecond = 1000;
			int samplesPerMs = 8000 / millisecondsPerSecond;
			return i / samplesPerMs;
		}

		/// <summary>
		/// Only the last part receives the remainder, so the part lengths always add up to the full
		/// chunk.
		/// </summary>
		private static int GetPartLength(int taskNumber, int tasksCount, int tasksAdditionalData, int tasksBasicData)
		{
			int additional = ((taskNumber == tasksCount - 1) ? tasksAdditionalData : 0);
			return tasksBasicData + additional;
		}

		private static bool WriteAudioChunk(IResponseStream stream, FlvStreamWriter flvWriter, EventStreamChunk data, DateTime moment)
		{
			byte[] buffer = flvWriter.AudioTag(data, moment);
			if (!stream.Write(buffer, 0, buffer.Length, false))
			{
				return false;
			}
			return true;
		}

		private static bool WriteVideoFrame(IResponseStream stream, FlvStreamWriter flvWriter, FrameRef frameRef, DateTime moment)
		{
			// Two writes per video frame: the SequenceNumber bytes for the moment first, then the
			// video tag carrying the undecoded data and the key-frame flag; a failure of either
			// stops the stream.
			byte[] buffer = flvWriter.SequenceNumber(moment);
			if (!stream.Write(buffer, 0, buffer.Length, false))
			{
				return false;
			}
			EventStreamChunk undecodedRefData = frameRef.FrameWrapper.UndecodedRefData;
			bool isIFrame = frameRef.FrameWrapper.IsIFrame();
			buffer = flvWriter.VideoTag(undecodedRefData, isIFrame, moment);
			if (!stream.Write(buffer, 0, buffer.Length, false))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Detaches everything registered under requestId from the realtime channel in both modes,
		/// then disposes the archive feeder if one was created.
		/// </summary>
		private void Cleanup()
		{
			realTimeChannelManagerWrapper.GetOrCreateChannel(GetChannelId(), base.GetUser()).FullDetachFrameQueue(requestId);
			if (archiveFramesQueueReader != null)
			{
				archiveFramesQueueReader.Dispose();
			}
		}
	}
}
