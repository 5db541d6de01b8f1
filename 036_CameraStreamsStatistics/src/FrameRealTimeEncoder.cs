/*
 * Replays recorded video for one session. ArchiveSession starts an archive stream client on a
 * channel and copies its frames into a rotating frame pipeline, whose output fills a per-session
 * queue that callers drain with DequeueFrame. FfmpegInteropDemo is a separate static entry point
 * that runs one of five interop probes chosen by a number, and in the recording case passes ANSI
 * copies of two strings to a native handle.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor;
using Gardalor.Config;
using Frames2;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Imaging;

namespace CameraStreamsStatistics
{
    public class ArchiveSession : IDisposable
    {
	private RotatingFramePipeline mFrameEncoderChannel;
	private IArchiveStreamClient mArchiveStreamClient;
	/// <summary>
	/// Set once a frame opens a new sequence; until then an empty output queue does not count as
	/// end of archive.
	/// </summary>
	private bool mIsFirstFrameReceived;
        private readonly Guid Id = Guid.NewGuid();
        /// <summary>
        /// Output queue that the pipeline fills through the subscription made at the end of the
        /// constructor; IsEndOfArchive and DequeueFrame both read it.
        /// </summary>
        private readonly DependentFrameQueue frameQueue = new DependentFrameQueue(1, 5000, false);

	public ArchiveSession(FrameSourceFactory frameSourceFactory,
	    IArchiveProvider archiveProvider,
	    Guid channelId,
	    DateTime archiveFrom,
	    double playbackSpeed,
	    bool isReverse,
	    bool isOneFrame,
	    User user,
	    int resolutionX,
	    int resolutionY,
	    int channelNumber,
	    RotationModes rotationModes)
	{
	    frameQueue.IsClientServerQueue = true;

	    // With no gateway instance, construction throws before any client or pipeline exists, so
	    // nothing is left to release.
	    if (!GatewayService.TryGetInstance(
		out var gatewayService))
		throw new GardalorException("null reference gateway server builder, construct archive session");

	    var settings = gatewayService.Settings;

	    mFrameEncoderChannel = new RotatingFramePipeline(
		frameSourceFactory,
		resolutionX,
		resolutionY,
	        settings.FpsLimit,
	        settings.UsePFrames,
		false,
		rotationModes,
		false);

	    mArchiveStreamClient = new ArchiveStreamClient(
		archiveProvider,
		channelId,
		user,
		null,
		false);

	    // The handler is attached before StartProvider so the client has a receiver from the first
	    // frame of playback.
	    mArchiveStreamClient.AddFrameHandler(
		ArchiveStreamClientOnFrameRecieved);

	    mArchiveStreamClient.StartProvider(
		isReverse,
		playbackSpeed,
		true,
		false,
		VideoTypes.Mts,
		archiveFrom,
		false,
		true,
		true,
		default(SearchTypes));

	    mFrameEncoderChannel.Subscribe(Id, frameQueue, channelNumber, true);
	}

	/// <summary>
	/// Runs on the archive client's callback. Each enqueue pushes a copy from GetCopy, not the
	/// message's own frame, and any exception is logged and swallowed so it never returns to the
	/// client.
	/// </summary>
	private void ProcessArchiveFrame(ArchiveFrameMessage frame)
	{
	    try
	    {
		if (frame.BeginNewSequenceInfo.HasValue)
		{
		    mIsFirstFrameReceived = true;

		    if (frame.CurrentFrame != null)
		    {
			mFrameEncoderChannel.FrameQueue().Enqueue(
			    frame.CurrentFrame.GetCopy());
		    }
		}

		if (frame.CurrentFrame != null &&
		    RawFramesExtensions.IsVideoFrame(
			frame.CurrentFrame.FrameWrapper))
		    mFrameEncoderChannel.FrameQueue().Enqueue(frame.CurrentFrame.GetCopy());
	    }
	    catch (Exception ex)
	    {
		Log.GardalorException(ex, "Error in recieving frames from archive");
	    }
	}

	public bool IsEndOfArchive()
	{
	    // True only after a sequence has started and the output queue is empty; before the first
	    // sequence an empty queue reads as not finished.
	    return frameQueue.Count == 0 &&
		mIsFirstFrameReceived;
	}

	public FrameRef DequeueFrame(int i)
	{
	    return frameQueue.Dequeue(i);
	}

	public void Dispose()
	{
	    // The client is stopped before it is disposed, and each field is nulled so a repeated
	    // Dispose skips it; frameQueue is disposed on every call.
	    if (mArchiveStreamClient != null)
	    {
		mArchiveStreamClient.Stop();
		((IDisposable)mArchiveStreamClient).Dispose();
		mArchiveStreamClient = null;
	    }

	    if (mFrameEncoderChannel != null)
	    {
		mFrameEncoderChannel.Dispose();
		mFrameEncoderChannel = null;
	    }

	    frameQueue.Dispose();
	}

	private void ArchiveStreamClientOnFrameRecieved(
	    Guid key,
	    ArchiveFrameMessage frame)
	{
	    ProcessArchiveFrame(frame);
	}
    }

    [System.Obsolete("24.10.2014", false)]
    class FfmpegInteropDemo
    {
	/// <summary>
	/// Indexes 0 and 1 of param are read before the switch for every type, so param needs at least
	/// two entries; a type outside 1 to 5 does nothing.
	/// </summary>
	internal static void RunDemo(string[] param, int type = 1)
	{
	    var streamUrl = param[0];
	    var filePath = param[1];
	    var dataBuffer = new byte[0];

	    switch (type)
	    {
		case 1:
		    var eventSink = new NoOpHlsEventSink();

		    var timeMapper = new TimeMapper(30d);

		    var customIo = new CustomIoFabric(eventSink, filePath, timeMapper);

		    CreateAVRecord(streamUrl, filePath, customIo);
		    break;
		case 2:
		    CreateHLSStream();
		    break;
		case 3:
		    CreateInputDeviceTest();
		    break;
		case 4:
		    PressBufferEncoder(dataBuffer);
		    break;
		case 5:
		    CreateInputMediaFile(streamUrl);
		    break;
	    }
	}

	private static void PressBufferEncoder(byte[] dataBuffer)
	{
	    using (ReadOnlyMemoryIo p = new ReadOnlyMemoryIo(IntPtr.Zero, null, dataBuffer, string.Empty))
	    {
		p.ReadProbe();
	    }
	}

	private static void CreateInputMediaFile(string path)
	{
	    using (FileIoInstance d = new FileIoInstance(IntPtr.Zero, null, 0, path, string.Empty))
	    {
		d.ReadProbe();
	    }
	}

	private static void CreateInputDeviceTest()
	{
	    using (WritableMemoryIo g = new WritableMemoryIo(IntPtr.Zero, null, string.Empty, SymeZo.Hls.FFmpeg.Interop.IoType.Misc))
	    {
		g.WriteProbe();
	    }
	}

	private static void CreateHLSStream()
	{
	    using (CustomIoFabric av = new CustomIoFabric(null, "balabla.m3u8", null))
	    {
		av.Start();
	    }
	}

	private static void CreateAVRecord(string streamUrl, string filePath, CustomIoFabric customIo)
	{
	    // Both strings are copied into unmanaged ANSI memory for the native call, and the nested
	    // finally blocks free each copy even when a later step throws.
	    IntPtr unmanagedStreamUrl = IntPtr.Zero;
            try
            {
                unmanagedStreamUrl = Marshal.StringToHGlobalAnsi(streamUrl);
		IntPtr unmanagedFilePath = IntPtr.Zero;
		try
		{
		    unmanagedFilePath = Marshal.StringToHGlobalAnsi(filePath);
		    FfmpegInteropHelpers.SetAnsiString(customIo.GetHandle(), unmanagedStreamUrl, unmanagedFilePath);
		}
                finally
                {
                   Marshal.FreeHGlobal(unmanagedFilePath);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(unmanagedStreamUrl);
            }
	}
    }
}
