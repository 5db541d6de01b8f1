using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor.IpDevices.Storage.Archive;

namespace ServerCore
{
    /// <summary>The kind of result a connection's method gives; the plug-in command answers as an output stream.</summary>
    public enum MethodResultType
    {
        OutputStream
    }

    /// <summary>
    /// A camera's own (device) archive as its driver serves it: play from a time, or list its fragments.
    /// No driver of the camera kit keeps one.
    /// </summary>
    public interface IDeviceArchive
    {
        void PlayFrom(DateTime startTime, object dvrSearchMode, bool forward, double speed);

        CancellationTokenSource RequestFragments(DateTime startTime, DateTime endTime, Action<DateTime, DateTime, List<ArchiveFragment>> onFragments);
    }

    /// <summary>The names the proxy and plug-in command processors (RequestProcessors.cs) call.</summary>
    public static class ProxyProcessorsExtensions
    {
        /// <summary>The device archive of a channel's camera service.</summary>
        public static IDeviceArchive GetDeviceArchive(this object cameraService) =>
            cameraService as IDeviceArchive ?? throw new NotSupportedException("The channel's camera keeps no device archive");

        /// <summary>Releases a camera service made for one request.</summary>
        public static void ReleaseCameraService(this object cameraService) => (cameraService as IDisposable)?.Dispose();

        public static ResponseStream CreateResponseStream(this RequestConnection connection, MethodResultType resultType, int timeoutSeconds, int flags) =>
            connection.CreateResponseStream(resultType.ToString(), timeoutSeconds, flags);

        /// <summary>A channel's analytics session, from the sessions the server runs (045's analysts' feeder); null when it runs none there.</summary>
        public static AnalyticsSession FindSession(this AnalyticsSessionProvider provider, Guid channelId, bool local, bool create, bool wait) =>
            System.Linq.Enumerable.FirstOrDefault(provider.GetSessions(), s => s.ChannelId == channelId);

        /// <summary>A plug-in command to the session's analyst of that plug-in id.</summary>
        public static object ProcessAnalystCommand(this AnalyticsSession session, Guid clientId, Guid pluginId, object command) =>
            (session.Command ?? throw new NotSupportedException("The session takes no plug-in commands"))(pluginId, command);
    }
}
