extern alias rp055;
extern alias gw036;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using ChannelCommand = rp055::ServerCore.ChannelCommand;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// The events of one channel as the client receives them: which kinds it takes, whether it runs,
    /// and the handlers its events go to while it runs (ChannelEventReceiver feeds it from the info channels).
    /// </summary>
    public class EventReceiver
    {
        protected EventReceiver(Guid channelId)
        {
            ChannelId = channelId;
        }

        public Guid ChannelId { get; }

        public bool Active { get; private set; }

        public ChannelEventTypes ReceivingChannelEventTypes { get; private set; }

        /// <summary>An event of the channel, while the receiver runs.</summary>
        public event NewChannelEventEventHandler NewChannelEvent;

        public virtual void ApplyChannelEventTypes(ChannelEventTypes eventTypes) => ReceivingChannelEventTypes = eventTypes;

        public virtual void Start() => Active = true;

        public virtual void Stop() => Active = false;

        protected void FireEvent(NewChannelEventEventArgs e)
        {
            if (Active)
                NewChannelEvent?.Invoke(this, e);
        }
    }

    /// <summary>Raised on the client for a channel whose server's info channel is not connected.</summary>
    [Serializable]
    public class NoInfoChannelConnection : RawEvent
    {
    }

    /// <summary>Raised on the client for a channel whose server's info channel is connected (just started: still connecting).</summary>
    [Serializable]
    public class EstablishedInfoChannelConnectionEvent : RawEvent
    {
        public bool IsJustStarted { get; set; }
    }
}

namespace App.Archiving
{
    /// <summary>A command for the channel's camera itself, carried out by the client's device service.</summary>
    [Serializable]
    public class CameraCommand : ChannelCommand
    {
    }

    /// <summary>
    /// Carries a client channel's commands (055's ChannelCommand, what the server's ChannelCommandRequest
    /// takes): the owner sets it on the channel (RealTimeCameraChannel.ExecCommand hands it the command).
    /// </summary>
    public abstract class CommandProcessor : IChannelCommandProcessor
    {
        public IpDeviceCommandsService IpDeviceCommandsService { get; } = new IpDeviceCommandsService();

        public abstract void ExecCommand(ChannelCommand command, bool queued = true);

        void IChannelCommandProcessor.ExecCommand(object command, bool waitForResult)
        {
            var channelCommand = command as ChannelCommand
                ?? throw new NotSupportedException("Not a channel command: " + command.GetType().Name);
            // waiting for the result is sending at once; otherwise the command is queued
            ExecCommand(channelCommand, !waitForResult);
        }
    }

    /// <summary>
    /// The client's side of a directly connected camera: its PTZ and I/O controllers (from its camera
    /// service) and the channel's event receiver. A camera command goes to the PTZ controller when it
    /// takes commands; without one it is refused.
    /// </summary>
    public class IpDeviceCommandsService
    {
        public EventReceiver EventReceiver { get; private set; }

        public object PtzController { get; private set; }

        public object IoController { get; private set; }

        public void SetEventReceiver(EventReceiver eventReceiver) => EventReceiver = eventReceiver;

        public void InitPtz(object ptzController, List<PtzTour> tours, Dictionary<StreamTypes, CameraStreamSettings> streamsSettings) =>
            PtzController = ptzController;

        public void InitIo(object ioController) => IoController = ioController;

        public void ExecCameraCommand(CameraCommand command)
        {
            var processor = PtzController as IChannelCommandProcessor
                ?? throw new NotSupportedException("The camera of channel " + string.Join(", ", command.ChannelIds) + " takes no commands");
            processor.ExecCommand(command, true);
        }
    }

    /// <summary>055's channel command of one channel (the first it lists).</summary>
    public static class ChannelCommandExtensions
    {
        extension(ChannelCommand command)
        {
            public Guid ChannelId => command.ChannelIds.Count > 0 ? command.ChannelIds[0] : Guid.Empty;
        }
    }

    public partial class ChannelsConfigReader
    {
        /// <summary>The channel's parameters for a proxied connection: the channel id and its server's address; null for a channel not in the config.</summary>
        public ConnectionParameters ExtractProxyConnectionParameters(Guid channelId)
        {
            var channel = Config?.ChannelsConfig.GetChannel(channelId);
            if (channel == null)
                return null;
            var server = ServerForChannelResolver.FindServerByChannel(channelId);
            return new ConnectionParameters(channelId, server?.Ip, 0, channel.DevTypeId, false, false, channel.IsSoundOn, false, "", "",
                channel.IsCamMDEnabled, channel.IsPTZ, channel.IsIOProcessingOn, false, new Dictionary<int, ExternalNetworkPortInfo>(),
                default(PanoramicMode), null, null, false, false, false);
        }
    }
}

namespace DeviceTypes
{
    /// <summary>A device type's channel in one stream format, as the client's device-type catalogue describes it.</summary>
    public class ChannelInfo
    {
        public ChannelCapabilities Capabilities { get; set; } = new ChannelCapabilities();
    }

    public class ChannelCapabilities
    {
        /// <summary>The stream types (video, sound...) the channel gives in this format.</summary>
        public ChannelStreamTypes SupportedStreamTypes { get; set; }
    }

    /// <summary>The stream formats of each device type; a device type the catalogue does not list has none.</summary>
    public class StreamFormatCatalog
    {
        private readonly Dictionary<Guid, Dictionary<VideoStreamFormats, ChannelInfo>> _byDeviceType = new Dictionary<Guid, Dictionary<VideoStreamFormats, ChannelInfo>>();

        public Dictionary<VideoStreamFormats, ChannelInfo> this[Guid devTypeId]
        {
            get
            {
                lock (_byDeviceType)
                {
                    if (!_byDeviceType.TryGetValue(devTypeId, out var formats))
                        _byDeviceType[devTypeId] = formats = new Dictionary<VideoStreamFormats, ChannelInfo>();
                    return formats;
                }
            }
        }
    }
}

namespace AppServices
{
    /// <summary>
    /// The client's link to a proxied channel on its server: 036's gateway link (an open stream is one
    /// connection to the server's request port carrying its ProxyRequest with the signed-in user's
    /// credentials), pointed at the server the channel is on.
    /// </summary>
    public class ProxyCameraService : gw036::CameraStreamsStatistics.CameraService
    {
        public ProxyCameraService(Gardalor.Config.ConfigProviding.IServerForChannelResolver serverForChannelResolver, IMultiServerConfigReader serversReader,
            ConnectionParameters connectionParameters, SubStreamParameters[] subStreams)
            : base(null, null, ProxyTarget(serverForChannelResolver, connectionParameters), subStreams,
                AppServices.AppSession.GetCurrentUser()?.GetAuthInfo())
        {
        }

        /// <summary>The channel's server (its URL for the session's protocol); null when the channel is on no server.</summary>
        private static gw036::CameraStreamsStatistics.ProxyConnectionParameters ProxyTarget(
            Gardalor.Config.ConfigProviding.IServerForChannelResolver resolver, ConnectionParameters parameters)
        {
            var server = resolver.FindServerByChannel(parameters.Id);
            var url = server?.GetServerUrls(AppServices.AppSession.GetNetworkProtocol())?.LocalUrl;
            if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out var uri))
                return null;
            return new gw036::CameraStreamsStatistics.ProxyConnectionParameters(parameters.Id, server.Id, uri.Host, uri.Port);
        }
    }

    public partial class ApplicationContext
    {
        /// <summary>The stream formats per device type (the client's device-type catalogue fills it).</summary>
        public DeviceTypes.StreamFormatCatalog StreamFormatsByDeviceType { get; } = new DeviceTypes.StreamFormatCatalog();

        /// <summary>The client's device drivers: the camera service of a channel the client reaches directly (not through its server).</summary>
        public Func<SecChannel, ICameraService> CameraServiceFactory { get; set; }

        public ICameraService CreateCameraService(SecChannel channelDef) =>
            CameraServiceFactory?.Invoke(channelDef)
            ?? throw new NotSupportedException("No device driver on this client for channel " + channelDef.Name + " (device type " + channelDef.DevTypeId + ")");
    }
}

namespace ServerRequestHelpers
{
    /// <summary>The client's connection for one request (AppServices.ArchiveConnection); its command form gives the refusal back.</summary>
    public class ServerRequestExecutor : AppServices.ArchiveConnection
    {
        public ServerRequestExecutor(Gardalor.ClientServer.ServerRequest request) : base(request)
        {
        }

        /// <summary>Sends the command request; the server's refusal or a failed connection is returned, null when it was done.</summary>
        public static new Exception ExecuteServerCommand(Gardalor.ClientServer.ServerRequest request)
        {
            try
            {
                AppServices.ArchiveConnection.ExecuteServerCommand(request);
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }
    }

    /// <summary>The client's request-layer log.</summary>
    public static class Logger
    {
        public static void LogException(Exception exception, string message) => AppServices.ErrorLogger.LogError(exception, message);

        public static void Exception(Exception exception, string message) => AppServices.ErrorLogger.LogError(exception, message);

        public static void Verbose(string message) => AppServices.ErrorLogger.Debug(message);
    }
}

namespace Utilities
{
    public static class CloneHelper
    {
        /// <summary>A copy through binary serialisation (the commands are serializable).</summary>
        public static T DeepClone<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}

namespace AppServices
{
    /// <summary>Times moved by a span, kept within the calendar (the playback's fragment windows reach its ends).</summary>
    public static class TimeWindowCalculator
    {
        public static DateTime AddTimeSpan(DateTime time, TimeSpan span)
        {
            if (span.Ticks > 0 && DateTime.MaxValue.Ticks - time.Ticks < span.Ticks)
                return DateTime.MaxValue;
            if (span.Ticks < 0 && time.Ticks - DateTime.MinValue.Ticks < -span.Ticks)
                return DateTime.MinValue;
            return time.Add(span);
        }
    }
}
