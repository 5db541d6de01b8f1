/*
 * Serves a single JPEG frame over HTTP for a camera channel, either live or from the archive.
 * ProcessRequest validates the query, starts or rejoins a shared source, waits for one frame,
 * encodes it into the response, and releases its share in a finally block. Live encoders are
 * shared per channel and stream key in static dictionaries, and archive sessions are shared
 * through a session id returned in a header. When the last user leaves, a DelayedAction frees the
 * source after a delay, and a request that arrives in time takes the source over and stops that
 * action.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Statistics;
using Frames2;
using Imaging;

namespace CameraStreamsStatistics
{
    [RawRequestProcessorRegInfo(NeedAuth = true,
        NeedLicense = false,
        RequestName = "site",
        RequestProcessorType = typeof(SiteVideoRequestProcessor))]
    class SiteVideoRequestProcessor : VideoRequestProcessorBase
    {
	private readonly IArchiveProvider mArchiveProvider;
	private readonly FrameSourceFactory mFrameSourceFactory;
	private readonly RtChannelsProvider mRtChannelsProvider;
        private readonly CameraSource mCameraSource;
	private readonly CameraStreamsSource mCameraStreamsSource;
	private readonly ICameraStreamSettingsProvider mStreamSettingsProvider;
	/// <summary>
	/// Queue owned by this request alone; it is created in InitRealTimeStream and disposed in
	/// ReleaseSession.
	/// </summary>
	private FrameQueue mLocalStreamQueue;
	private StreamTypes _realTimeStreamType;
	/// <summary>
	/// Stays Guid.Empty until an id is parsed from the query or a new session is created; one-frame
	/// requests reset it to Empty.
	/// </summary>
	private Guid mSessionId = Guid.Empty;

	public SiteVideoRequestProcessor(RequestContext requestContext,
	    IAuthorizator authenticator,
	    IArchiveProvider archiveProvider,
	    FrameSourceFactory frameSourceFactory,
	    IChannelsConfigReader channelsConfigReader,
	    RtChannelsProvider rtChannelsProvider,
	    CameraSource cameraSource,
	    CameraStreamsSource cameraStreamsSource)
	    : base(requestContext, authenticator, channelsConfigReader, cameraSource)
	{
	    mArchiveProvider = archiveProvider;
	    mFrameSourceFactory = frameSourceFactory;
	    mRtChannelsProvider = rtChannelsProvider;
	    mCameraSource = cameraSource;
	    mCameraStreamsSource = cameraStreamsSource;
	    mStreamSettingsProvider = new CameraStreamSettingsProvider(
		channelsConfigReader);
	}

	protected void StartStream()
	{
	    Logger.Locale("SiteVideo");

	    // Filled only when the reused source had a pending release; stopping it after the
	    // subscription keeps the source alive for this request.
	    DelayedAction realTimeFrameEncoderSwitcher = null;

	    if (!IsArchive)
	    {
		InitRealTimeStream(ref realTimeFrameEncoderSwitcher);
	    }
	    else
	    {
		InitArchiveSession(ref realTimeFrameEncoderSwitcher);
	    }

	    if (realTimeFrameEncoderSwitcher != null)
	    {
		realTimeFrameEncoderSwitcher.Stop();
	    }
	}

	/// <summary>
	/// Without an id, or with an id missing from ArchiveSessions, a new session is made under a
	/// fresh id. A known id reuses its session, and any pending switch-off is handed back and
	/// removed from the map, so its callback finds nothing to do.
	/// </summary>
	private void InitArchiveSession(ref DelayedAction sessionSwitcher)
	{
	    if (mSessionId == Guid.Empty)
	    {
		lock (ArchiveSessions)
		{
		    mSessionId = Guid.NewGuid();
		    // QualityLevel fills the session's vertical resolution argument.
		    ArchiveSessions.Add(mSessionId,
			new ArchiveSession(mFrameSourceFactory,
			    mArchiveProvider,
			    GetChannelId(),
			    StartTime,
			    PlaybackSpeed,
			    IsReverse,
			    IsUseOneFrame,
			    GetUser(),
			    ResolutionX,
			    QualityLevel,
			    ChannelNumber,
			    Rotation));
		}
	    }
	    else
	    {
		lock (ArchiveSessions)
		{
		    ArchiveSession archiveSession;
		    if (!ArchiveSessions.TryGetValue(
			mSessionId,
			out archiveSession))
		    {
			mSessionId = Guid.NewGuid();
			ArchiveSessions.Add(mSessionId,
			    new ArchiveSession(mFrameSourceFactory,
				mArchiveProvider,
				GetChannelId(),
				StartTime,
				PlaybackSpeed,
				IsReverse,
				IsUseOneFrame,
				GetUser(),
				ResolutionX,
				QualityLevel,
				ChannelNumber,
				Rotation));
			return;
		    }

		    if (realTimeFrameEncodersSwitchOff.TryGetValue(
			archiveSession,
			out sessionSwitcher))
		    {
			realTimeFrameEncodersSwitchOff.Remove(
			    archiveSession);
		    }
		}
	    }
	}

	private void InitRealTimeStream(ref DelayedAction streamSwitcher)
	{
	    mLocalStreamQueue = new FrameQueue(1);
	    mLocalStreamQueue.IsClientServerQueue = true;

	    lock (rtStreams)
	    {
		Dictionary<int, FrameStreamEncoder> streams;
		if (!rtStreams.TryGetValue(
		    GetChannelId(),
		    out streams))
		{
		    streams = new Dictionary<int, FrameStreamEncoder>();
		    rtStreams.Add(GetChannelId(),
			streams);
		}

		// Requests with the same channel, size and stream type share one encoder.
		var streamKey = GetStreamKey(
		    ResolutionX,
		    QualityLevel,
		    _realTimeStreamType);

		FrameStreamEncoder stream;
		if (!streams.TryGetValue(streamKey, out stream))
		{
		    GatewayService gatewayService;
		    if (!GatewayService.TryGetInstance(
			out gatewayService))
			throw new GardalorException("null reference gateway server builder, init realtime");

		    var settings = gatewayService.Settings;

		    var channel = mRtChannelsProvider.
			GetOrCreateChannel(GetChannelId(),
			    GetUser());

		    stream = new RealTimeCameraStreamSource(mFrameSourceFactory,
			channel,
			mStreamSettingsProvider,
			mCameraStreamsSource,
			ResolutionX,
			QualityLevel,
			settings.FpsLimit,
			settings.UsePFrames,
			false,
			Rotation,
			_realTimeStreamType,
			false);

		    streams.Add(streamKey, stream);
		}
		else if (realTimeFrameEncoderStopWatches
		    .ContainsKey(stream))
		{
		    streamSwitcher =
			realTimeFrameEncoderStopWatches[stream];

		    realTimeFrameEncoderStopWatches
			.Remove(stream);
		}

		// Subscribing inside the lock means a pending release cannot remove the encoder between
		// the lookup and the subscription.
		stream.Subscribe(requestId, mLocalStreamQueue, 0, true);
	    }
	}

	protected void ReleaseSession()
	{
	    if (!IsArchive)
	    {
		CloseSessionRealTimeEncoder();
		mLocalStreamQueue.Dispose();
		return;
	    }

	    ReleaseArchiveSession();
	}

	/// <summary>
	/// A completed session is removed and disposed at once. Otherwise a switch-off is scheduled for
	/// 15000 ms unless one is already pending, and the next request with the same id cancels it in
	/// InitArchiveSession.
	/// </summary>
	private void ReleaseArchiveSession()
	{
	    ArchiveSession archiveSession;
	    lock (ArchiveSessions)
	    {
		if (ArchiveSessions.TryGetValue(
		    mSessionId, out archiveSession))
		{
		    if (IsCompleted)
		    {
			lock (ArchiveSessions)
			{
			    ArchiveSessions.Remove(mSessionId);
			}
			archiveSession.Dispose();
			return;
		    }

		    if (!realTimeFrameEncodersSwitchOff.ContainsKey(archiveSession))
		    {
			var sessionSwitcher = new DelayedAction(
			    "ArchiveSessionSwitchOff",
			    () =>
			    {
				try
				{
				    lock (ArchiveSessions)
				    {
					// If a later request removed this entry, the session is kept.
					if (!realTimeFrameEncodersSwitchOff.
					    ContainsKey(archiveSession))
					    return;

					realTimeFrameEncodersSwitchOff.
					    Remove(archiveSession);

					ArchiveSessions.Remove(mSessionId);
				    }
				    archiveSession.Dispose();
				}
				catch (ThreadAbortException)
				{
				}
				catch (Exception ex)
				{
				    Log.GardalorException(ex, string.Empty);
				}
			    });

			realTimeFrameEncodersSwitchOff.Add(archiveSession,
			    sessionSwitcher);
			sessionSwitcher.Start(15000);
		    }
		}
	    }
	}

	/// <summary>
	/// Unsubscribes this request and keeps the encoder while others remain. With no subscribers
	/// left, a completed request releases it now; otherwise release waits 30000 ms.
	/// </summary>
	private void CloseSessionRealTimeEncoder()
	{
	    lock (rtStreams)
	    {
		if (!rtStreams.TryGetValue(
		    GetChannelId(),
		    out var streams))
		    return;

		var streamKey = GetStreamKey(ResolutionX,
		    QualityLevel,
		    _realTimeStreamType);

		if (!streams.TryGetValue(streamKey, 
		    out var streamChannel))
		    return;

		streamChannel.Unsubscribe(requestId);

		if (streamChannel.SubscriberCount() != 0)
		    return;

		if (IsCompleted)
		{
		    streams.Remove(streamKey);

		    if (streams.Count == 0)
		        rtStreams
			    .Remove(GetChannelId());

		    ReleaseRealTimeStreamChannel(streamChannel);
		    return;
		}

		if (!realTimeFrameEncoderStopWatches
		    .ContainsKey(streamChannel))
		{
		    var stopWatch = new DelayedAction(
			"FrameEncoderSwitchOff",
			() =>
			{
			    try
			    {
				lock (rtStreams)
				{
				    // Checked again under the lock: a request that rejoined either removed this
				    // entry or added a subscriber, and both cases keep the encoder.
				    if (!realTimeFrameEncoderStopWatches.
					ContainsKey(streamChannel) ||
					streamChannel.
					SubscriberCount() != 0)
					return;

				    realTimeFrameEncoderStopWatches.
					Remove(streamChannel);

				    streams.Remove(streamKey);

				    // The channel's inner map is dropped once empty, so rtStreams keeps only
				    // channels that still have encoders.
				    if (streams.Count == 0)
				        rtStreams
					    .Remove(GetChannelId());
				}
				ReleaseRealTimeStreamChannel(streamChannel);
			    }
			    catch (ThreadAbortException)
			    {
			    }
			    catch (Exception ex)
			    {
				Log.GardalorException(ex, string.Empty);
			    }
			});

		    realTimeFrameEncoderStopWatches.Add(streamChannel,
			stopWatch);
		    stopWatch.Start(30000);
		}
	    }
	}

	/// <summary>
	/// Detaches the encoder's queue from the full channel by InstanceId, then disposes the encoder;
	/// a null channel skips the detach.
	/// </summary>
	private void ReleaseRealTimeStreamChannel(FrameStreamEncoder streamChannel)
	{
	    var fullChannel = mRtChannelsProvider.GetOrCreateChannel(
		base.GetChannelId(),
		base.GetUser());

	    fullChannel?.FullDetachFrameQueue(streamChannel.InstanceId());
	    streamChannel.Dispose();
	}

	private bool IsValidParametrs()
	{
	    if (!base.IsValidMultiImageParametrs())
	    {
		return false;
	    }

	    ParseArchiveMode();

	    if (IsArchive)
	    {
		if (base.GetQueryParameters().ContainsKey("sessionid"))
		{
		    try
		    {
			mSessionId = Guid.Parse(
			    base.GetQueryParameters()["sessionid"]);
		    }
		    catch
		    {
			base.SendError(
			    "Parsing \"Sessionid\" parameter is failed");
			return false;
		    }
		}
		else if (!this.IsValidCommonArchParametrs())
		    return false;
	    }

	    if (base.GetQueryParameters().ContainsKey("fps"))
	    {
		try
		{
		    // The fps query value is stored in ChannelNumber, which later reaches the archive
		    // pipeline subscription.
		    this.ChannelNumber = int.Parse(
			base.GetQueryParameters()["fps"]);
		}
		catch
		{
		    base.SendError("Parsing \"fps\" parameter is failed");
		    return false;
		}
	    }

	    if (!this.IsValidResolutionParametrs())
	    {
		return false;
	    }

	    if (base.GetQueryParameters().ContainsKey("resolutionx"))
	    {
		try
		{
		    this.ResolutionX = int.Parse(
			base.GetQueryParameters()["resolutionx"]);
		}
		catch
		{
		    base.SendError(
			"Parsing \"resolutionX\" parameter is failed");
		    return false;
		}
	    }

	    if (base.GetQueryParameters().ContainsKey("resolutiony"))
	    {
		try
		{
		    // resolutiony goes into QualityLevel, which serves as the height in stream keys and
		    // frame sizes.
		    this.QualityLevel = int.Parse(
			base.GetQueryParameters()["resolutiony"]);
		}
		catch
		{
		    base.SendError(
			"Parsing \"resolutionY\" parameter is failed");
		    return false;
		}
	    }

	    if (base.GetQueryParameters().ContainsKey("oneframeonly"))
	    {
		try
		{
		    this.IsUseOneFrame = bool.Parse(
			base.GetQueryParameters()["oneframeonly"]);
		}
		catch
		{
		    base.SendError(
			"Parsing \"OneFrameOnly\" parameter is failed");
		    return false;
		}
	    }

	    StreamTypes? requerName = null;
	    if (base.GetQueryParameters().ContainsKey("streamtype"))
	    {
		requerName = GatewayHelpers.ParseStreamType(
		    base.GetQueryParameters()["streamtype"],
		    StreamTypes.Main);
	    }

	    var mobileStreams = mStreamSettingsProvider
		.GetAllStreamTypesByRole(
		    GetChannelId(),
		    CameraStreamRole.MobileClient);

	    var isStreamTypeParamExist = requerName.HasValue;

	    // Archive requests use the channel's archive-role stream. Live requests use an explicit
	    // streamtype only if it has the mobile-client role, and otherwise StreamSelector picks
	    // among mobile-client streams for the requested size.
	    if (IsArchive)
	    {
		_realTimeStreamType = mStreamSettingsProvider
		    .GetAnyStreamTypeByRole(
			GetChannelId(),
			CameraStreamRole.Archive);
	    }
	    else if (isStreamTypeParamExist)
	    {
		if (!mobileStreams.Contains(requerName.Value))
		{
		    // The rejection is sent as a 200 OK text response, not through SendError.
		    base.SendResponse(
			HttpStatusCode.OK,
			string.Format(
			    "Requeried stream type ({0}) hasn't mobile clients role",
			    requerName.Value));
		    return false;
		}

		_realTimeStreamType = requerName.Value;
	    }
	    else
	    {
		var size = new FrameSize(
			ResolutionX,
			QualityLevel);

		var bestPick = new StreamSelector(
		    GetChannelId(),
		    mStreamSettingsProvider,
		    mCameraStreamsSource,
		    mobileStreams,
		    size);

		_realTimeStreamType = bestPick.SelectStream();
	    }

	    // A one-frame request never joins an existing archive session, even when it sent a
	    // sessionid.
	    if (IsUseOneFrame)
		mSessionId = Guid.Empty;

	    // Both dimensions are clamped to 64..2048, so 4000x30 becomes 2048x64 and each value fits
	    // in the 16 bits GetStreamKey gives it.
	    if (ResolutionX < 64)
		ResolutionX = 64;

	    if (ResolutionX > 2048)
		ResolutionX = 2048;

	    if (QualityLevel < 64)
		QualityLevel = 64;

	    if (QualityLevel > 2048)
		QualityLevel = 2048;

	    if (!this.IsValidSessionParams())
		return false;

	    var streamSettings = mStreamSettingsProvider.GetStreamSettings(
		GetChannelId(),
		_realTimeStreamType);

	    // Rotation comes from the chosen stream's settings and replaces any earlier value.
	    Rotation = streamSettings.RotationMode;

	    return true;
	}

	public override void ProcessRequest()
	{
	    // The request body is closed unread; all input comes from the query string.
	    base.GetRequest()
		.GetInputStream()
		.Close();

	    if (!IsLicenseEnabled())
		return;

	    if (!IsValidParametrs())
		return;

	    var user = GetUser();

	    if (!user.Group.CanGetTranscodedVideoFromMobileServer)
	    {
		base.SendError("Access to SymeZo denied for this usergroup");
		return;
	    }

	    try
	    {
		StartStream();
		FrameRef videoFrame;
		if (!IsArchive)
		{
		    // Waits up to 15000 ms; a null result sends no image, but the finally block still
		    // releases the session.
		    videoFrame = mLocalStreamQueue.Dequeue(15000);
		}
		else
		{
		    ArchiveSession archiveSession;
		    lock (ArchiveSessions)
		    {
			if (!ArchiveSessions.TryGetValue(
			    mSessionId,
			    out archiveSession))
			    return;
		    }

		    if (archiveSession.IsEndOfArchive())
		    {
			SendError("End of archive");
			return;
		    }

		    videoFrame = archiveSession.DequeueFrame(15000);
		}

		if (videoFrame != null)
		{
		    try
		    {
			GetResponse().SetContentType("image/jpeg");
			GetResponse().AddHeader("Cache-Control",
			    "no-cache,no-store,max-age=0,must-revalidate");
			GetResponse().AddHeader("Pragma", "no-cache");
			GetResponse().AddHeader("Expires",
			    "Sat, 26 Jul 1997 05:00:00 GMT");
			// Only multi-frame archive responses carry the SessionId header, which the client
			// sends back as sessionid to continue the same playback.
			if (IsArchive && !IsUseOneFrame)
			{
			    GetResponse().AddHeader("SessionId", mSessionId.ToString());
			}

			// The frame's undecoded data is passed to the JPEG encoder, which writes straight to
			// the response stream.
			using (var encoder = mCameraSource.GetJpegEncoderTask().CreatePureEncoder(
			    GetResponse().GetOutputStream(), 1, 5000))
			{
			    encoder.AddFrameRaw(
				videoFrame.FrameWrapper.UndecodedRefData.GetDataBlock(),
				videoFrame.FrameWrapper.UndecodedRefData.GetDataSize(),
				videoFrame.FrameWrapper.UndecodedRefData.GetMetaDataTag(),
				false);
			}
		    }
		    finally
		    {
			videoFrame.Dispose();
		    }
		}

		// Marking one-frame requests as completed makes ReleaseSession free their source at once
		// instead of scheduling a delayed release.
		if (IsUseOneFrame)
		    IsCompleted = true;
	    }
	    catch (HttpListenerException)
	    {
		// Listener and null-reference errors are only logged; other exceptions propagate after the
		// finally release.
		Log.ColorMessage("Write HttpListenerException.");
	    }
	    catch (NullReferenceException)
	    {
		Log.ColorMessage("Write NullReferenceException.");
	    }
	    finally
	    {
		ReleaseSession();
	    }
	}

	/// <summary>
	/// Puts the stream type in bit 31, the height from bit 16 up, and the width in the low bits.
	/// For width 640, height 480 and type value 1: 0x80000000 | 0x01E00000 | 0x280 = 0x81E00280.
	/// Only the lowest bit of the type value reaches the key.
	/// </summary>
	private int GetStreamKey(int width, int height, StreamTypes streamType)
	{
	    const int shift = sizeof(int) * 8 - 1;
	    var key = Convert.ToInt32(streamType) << shift;
	    key |= (height << 16);
	    key |= width;

	    return key;
        }

        /// <summary>
        /// Pending releases of live encoders that have no subscribers; access is guarded by locking
        /// rtStreams.
        /// </summary>
        private static readonly Dictionary<FrameStreamEncoder,
        DelayedAction> realTimeFrameEncoderStopWatches =
	    new Dictionary<FrameStreamEncoder, DelayedAction>();

	/// <summary>
	/// Live encoders by channel id, then by GetStreamKey; shared by all requests and locked on
	/// itself.
	/// </summary>
	private static readonly Dictionary<Guid,
        Dictionary<int, FrameStreamEncoder>> rtStreams =
	    new Dictionary<Guid, Dictionary<int, FrameStreamEncoder>>();

	public static readonly Dictionary<Guid, ArchiveSession>
	    ArchiveSessions = new Dictionary<Guid, ArchiveSession>();

	/// <summary>
	/// Pending switch-offs for archive sessions that no request is using; access is guarded by
	/// locking ArchiveSessions.
	/// </summary>
	private static readonly Dictionary<ArchiveSession,
        DelayedAction> realTimeFrameEncodersSwitchOff =
	    new Dictionary<ArchiveSession, DelayedAction>();
    }
}
