using System;
using Abstractions;
using Gardalor.Frames;
using Gardalor.RealTimeFrameProviding;
using Localization;
using Mp4Boxes;

namespace Gardalor.IpDevices
{
	/// <summary>
	/// A channel's camera service over the frame channel a camera driver of the kit gives: streams are
	/// opened and closed on it by stream type, and its frames are handed on with their stream type;
	/// sound sent to the camera goes to the driver's output sound stream.
	/// </summary>
	public class KitCameraService : ICameraService, ICameraSoundOutput
	{
		private readonly StreamingChannel _channel;

		public KitCameraService(StreamingChannel channel)
		{
			_channel = channel ?? throw new ArgumentNullException(nameof(channel));
			_channel.AddFrameReceived(OnFrame);
		}

		public event Action<ChannelStreamTypes, RawFrame> FrameReceived;

		public object CreatePTZController() => _channel.GetPtzFeature();

		public object CreateAnalyticEventsService() => _channel.GetIoFeature();

		public void StartStream(ChannelStreamTypes streamType) => _channel.EnsureStream(streamType);

		public void StopStream(ChannelStreamTypes streamType) => _channel.StopStream(streamType);

		/// <summary>To the camera's speaker: the driver's output sound stream (dropped when it has none).</summary>
		public void SendSound(Gardalor.Frames.Sound.RawSoundFrame frame) => _channel.SendSound(frame);

		public void Dispose()
		{
			_channel.RemoveFrameReceived(OnFrame);
			_channel.StopAllStreams();
		}

		private void OnFrame(object sender, ChannelFrameBase e)
		{
			FrameReceived?.Invoke(e.GetStreamType(), e.GetFrame());
		}
	}

	/// <summary>The server's log as a driver plug-in writes to it.</summary>
	internal sealed class KitLogger : Mp4Boxes.ILogger
	{
		private readonly ComponentLogger _log;

		public KitLogger(string name)
		{
			Name = name;
			_log = AppServices.Logger.GetLogger(name);
		}

		public string Name { get; }

		public void Trace(string message)
		{
		}

		public void Debug(string message)
		{
			if (AppServices.Logger.IsDebugEnabled())
				_log.Info(message);
		}

		public void Info(string message) => _log.Info(message);

		public void Info(string message, string context) => _log.Info(message + " " + context);

		public void Warn(string message) => _log.Warn(message);

		public void Error(Exception exception, string message) => _log.Error(exception, message);

		public void Exception(Exception exception, string message) => _log.Error(exception, message);

		public ILog GetLogger(string name) => new KitLogger(name);
	}

	/// <summary>The server-wide settings and texts a driver plug-in reads.</summary>
	internal sealed class KitSettings : ISettings, IStringTransformer
	{
		public static readonly KitSettings Instance = new KitSettings();

		public BufferPool CreateBufferPool(long totalSize, int blockSize) => new BufferPool(totalSize, blockSize);

		public RtspTcpClientFactory CreateTcpClientFactory(ConnectionParameters connection) => new RtspTcpClientFactory();

		public string Transform(string key) => LocalizationStore.GetInstance().GetString(key);
	}
}
