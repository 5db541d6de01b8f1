/*
 * Holds the settings and media track list for one RTSP session and acts as the IArchiveQuery
 * handed to callers. CreateDefault gives a bare description. CreateRealtime resolves the requested
 * channel through the registry, copies the playback settings from RequestParameters, and decides
 * which video and audio tracks to advertise. The other setters are public, so later code can
 * adjust the description after it is built.
 */
using System;
using System.Collections.Generic;
using Gardalor.ClientServer.Rtsp.Exceptions;
using Gardalor.Config;
using Logging;
using ServerCore;
using TrackType = Gardalor.StreamTypes;

namespace RequestProcessors
{
	class SessionDescription : IArchiveQuery
	{
		private bool _isArchive;
		private double _speed;
		private int _channelNumber;
		private bool _isEnabled;
		private bool _isSoundOn;
		private bool _isForward;
		private TrackType _streamType;
		private DateTime? _queryStartTime;
		private bool _isPaused;
		private uint? _priority;
		private DateTime? _startTime;
		private ushort? _limit;
		/// <summary>
		/// Tracks are kept in the order they are added. CreateRealtime adds video first and then
		/// audio, when audio is enabled.
		/// </summary>
		private readonly List<MediaTrack> _channels = new List<MediaTrack>();

		private SessionDescription()
		{
		}

		public Guid ChannelId { get; set; }

		public bool GetIsArchive() => _isArchive;
		public void SetIsArchive(bool value) => _isArchive = value;

		public double GetSpeed() => _speed;
		public void SetSpeed(double value) => _speed = value;

		public int GetChannelNumber() => _channelNumber;
		public void SetChannelNumber(int value) => _channelNumber = value;

		public bool GetIsEnabled() => _isEnabled;
		public void SetIsEnabled(bool value) => _isEnabled = value;

		public bool GetIsSoundOn() => _isSoundOn;
		public void SetIsSoundOn(bool value) => _isSoundOn = value;

		public bool GetIsForward() => _isForward;
		public void SetIsForward(bool value) => _isForward = value;

		public TrackType GetStreamType() => _streamType;
		public void SetStreamType(TrackType value) => _streamType = value;

		public ICollection<MediaTrack> Channels() => _channels;

		public DateTime? StartTime() => _queryStartTime;
		public void SetEndTime(DateTime? value) => _queryStartTime = value;

		public bool IsPaused() => _isPaused;
		public void IsPaused(bool value) => _isPaused = value;

		public uint? Priority() => _priority;
		public void Priority(uint? value) => _priority = value;

		public DateTime? GetStartTime() => _startTime;
		public void SetStartTime(DateTime? value) => _startTime = value;

		public ushort? Limit() => _limit;
		public void Limit(ushort? value) => _limit = value;

		/// <summary>
		/// The result has no tracks and no channel id: Main stream, speed 1 and forward playback.
		/// Every other setting keeps its type default.
		/// </summary>
		public static SessionDescription CreateDefault()
		{
			var descriptor = new SessionDescription();
			descriptor.SetStreamType(TrackType.Main);
			descriptor.SetSpeed(1);
			descriptor.SetIsForward(true);
			return descriptor;
		}

		public static SessionDescription CreateRealtime(RequestParameters channelParameters, IStreamRegistry channelsReader)
		{
			// A failed lookup becomes a bad-request error, whether the id is unknown or the
			// channel is disabled.
			if (!channelsReader.TryGetStream(channelParameters, out var channelInfo))
			{
				throw new RtspBadRequestException("Channel is disabled or channel id is incorrect");
			}

			// Sound requires both the channel and the request to enable it. Archive playback also
			// requires the channel to record sound. For example, sound=on on a channel with sound
			// but no sound recording gives audio for live view and none for archive.
			var isSoundReady = channelInfo.IsSoundOn && channelParameters.GetIsSoundOn();
			if (channelParameters.GetIsArchive())
			{
				isSoundReady = isSoundReady && channelInfo.IsSoundRecOn;
			}

			var descriptor = new SessionDescription
			{
				ChannelId = ((ChannelDescriptor)channelInfo).Id,
			};
			descriptor.SetIsArchive(channelParameters.GetIsArchive());
			descriptor.SetSpeed(channelParameters.GetSpeed());
			descriptor.SetIsSoundOn(isSoundReady);
			descriptor.SetIsForward(channelParameters.GetIsForward());
			descriptor.SetStreamType(channelParameters.GetStreamType());
			descriptor.SetStartTime(channelParameters.GetStartTime());

			MediaTrack videoStream;
			// The video format is looked up for the requested stream type, so each stream type of
			// a channel is resolved separately.
			var videoFormat = channelsReader.GetVideoFormats(channelInfo, channelParameters.GetStreamType());
			switch (videoFormat)
			{
				case VideoStreamFormats.MJPEG:
					// MJPEG and H.264 tracks take the trackID=0 id explicitly, while the HEVC
					// track is built with no arguments.
					videoStream = new MjpegTrack("trackID=0");
					break;
				case VideoStreamFormats.H264:
					videoStream = new H264Track("trackID=0", null, null);
					break;
				case VideoStreamFormats.Hevc:
					videoStream = new H265Track();
					break;
				default:
					// An unsupported format does not throw. It is logged, and the description
					// comes back with no tracks at all, audio included.
					LoggerFactory.Error($"Not supported video format: {videoFormat}");
					return descriptor;
			}
			descriptor.Channels().Add(videoStream);

			// Audio is added as trackID=1 only when the combined sound check above passed.
			if (isSoundReady)
			{
				descriptor.Channels().Add(new G711AudioTrack("trackID=1"));
			}
			return descriptor;
		}
	}
}
