// Written from the callers (no part has them): the module's registration form, the bot
// service's status mapping, its proxy, the Basic header, the reconnect delay and error watchdog,
// camera health for the server info.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using Gardalor.Config;
using Gardalor.MessengerBotIntegration.Responses;
using Gardalor.RealTimeFrameProviding;
using Gardalor.IpDevices;
using Localization;

namespace SmartAssistantHandlers
{
    /// <summary>The module's registration form on the host's service registry.</summary>
    internal static class ServiceRegistrarExtensions
    {
        public static void Register<TService, TImplementation>(this AppServices.ModuleServiceRegistry registrar) where TImplementation : TService
        {
            registrar.AddSingleton<TService, TImplementation>();
        }
    }

    /// <summary>The bot service's HTTP answers as result statuses.</summary>
    internal class StatusMapper : IStatusMapper
    {
        public ResultStatus MapStatus(HttpStatusCode statusCode)
        {
            int code = (int)statusCode;
            if (code >= 200 && code < 300)
                return ResultStatus.Success;
            switch (statusCode)
            {
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                    return ResultStatus.Unauthorized;
                case HttpStatusCode.NotFound:
                    return ResultStatus.NotFound;
                case HttpStatusCode.Conflict:
                    return ResultStatus.Conflict;
                case HttpStatusCode.BadRequest:
                    return ResultStatus.BadRequest;
                default:
                    return ResultStatus.Error;
            }
        }
    }

    /// <summary>The bot's proxy: the proxy server's address when the settings turn it on.</summary>
    internal class ProxyResolver : MessengerBotCommon.IProxyResolver
    {
        public IWebProxy GetProxy(MonitoringProxySettings settings)
        {
            if (settings == null || !settings.IsProxyServerEnabled || settings.ProxyServerUrls == null)
                return null;
            string url = !string.IsNullOrEmpty(settings.ProxyServerUrls.LocalUrl) ? settings.ProxyServerUrls.LocalUrl : settings.ProxyServerUrls.ExternalUrl;
            return string.IsNullOrEmpty(url) ? null : new WebProxy(url);
        }
    }

    internal static class AuthHeaderBuilder
    {
        /// <summary>"Basic base64(user:password)".</summary>
        public static string GetBasicAuthString(string user, string password)
        {
            return "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes((user ?? string.Empty) + ":" + (password ?? string.Empty)));
        }
    }

    internal static class RandomHelper
    {
        private static readonly Random Random = new Random();

        /// <summary>A number in [minimum, maximum).</summary>
        public static int GetRandomNumber(int minimum, int maximum)
        {
            lock (Random)
                return Random.Next(minimum, maximum);
        }
    }

    /// <summary>
    /// Reports connection errors without flooding the log: the first error of a kind is reported,
    /// repeats of it only once the wait time has passed since the last report.
    /// </summary>
    internal class ConnectionWatchdog
    {
        private readonly Action<Exception, string> _report;
        private readonly int _waitTimeMs;
        private readonly ConcurrentDictionary<string, DateTime> _lastReports = new ConcurrentDictionary<string, DateTime>();

        public ConnectionWatchdog(Action<Exception, string> report, int waitTimeMs, bool reportAtOnce)
        {
            _report = report;
            _waitTimeMs = waitTimeMs;
        }

        public void HandleError(string kind, Exception exception, string message, bool force)
        {
            DateTime now = DateTime.UtcNow;
            if (!force && _lastReports.TryGetValue(kind, out var last) && (now - last).TotalMilliseconds < _waitTimeMs)
                return;
            _lastReports[kind] = now;
            _report(exception, message);
        }
    }

    internal enum CameraStatus
    {
        Undefined,
        Notinitial = Undefined,
        Connected,
        Ready = Connected,
        Disconnected
    }

    /// <summary>A channel's name and connection state for the server info.</summary>
    internal class CameraStatistic
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public CameraStatus ConnectionStatus { get; set; }

        public bool IsRecording { get; set; }
    }

    internal static class CameraStatisticsFactory
    {
        /// <summary>
        /// A channel with no running real-time channel is undefined; connected while its main stream
        /// delivers frames (running, and a frame in the last 5 s once the channel measures its streams).
        /// </summary>
        public static CameraStatistic CreateStatistic(SecChannel channel, MessengerBotCommon.ArchiveRecordProvider recordProvider, Gardalor.RealTimeFrameProviding.IRtChannelsProvider channelsProvider)
        {
            var statistic = new CameraStatistic { Id = channel.Id, Name = channel.Name, IsRecording = recordProvider.IsRecording(channel.Id) };
            var rtChannel = channelsProvider.GetRealTimeCameraChannel(channel.Id);
            if (rtChannel == null)
                statistic.ConnectionStatus = CameraStatus.Undefined;
            else
                statistic.ConnectionStatus = rtChannel.State.GetStreamState(ChannelStreamTypes.MainVideo) == StreamState.Running
                    && (!rtChannel.GetStreamsStatistics().TryGetStreamStatistics(ChannelStreamTypes.MainVideo, out var main) || main.TryGetAvgFrameBitrate5Sec(out _))
                    ? CameraStatus.Connected : CameraStatus.Disconnected;
            return statistic;
        }
    }

    internal static class SecChannelAnalystExtensions
    {
        public static bool IsAttachedAnalyst(this SecChannel channel, Guid analystId) => channel.AttachedAnalysts.Contains(analystId);

        public static bool IsAttachedAnalyst(this SecChannel channel, string analystId) => channel.IsAttachedAnalyst(new Guid(analystId));

        /// <summary>The analysts the channel runs (none while its analytics are off).</summary>
        public static IEnumerable<Guid> GetAvailableAnalystPlugins(this SecChannel channel, Guid channelId) =>
            channel.UseAnalysts ? channel.AttachedAnalysts : new List<Guid>();
    }

    internal static class XmlConfigPreparer
    {
        /// <summary>The offset (minutes) of the time zone of the channel's server from UTC now; 0 when unknown.</summary>
        public static int GetChannelTimeZoneOffset(SecChannel channel, CommonConfig config)
        {
            if (!config.ChannelsBindings.TryGetValue(channel.Id, out var binding))
                return 0;
            var server = config.GetServer(binding.ServerId);
            if (server == null || string.IsNullOrEmpty(server.TimeZoneId))
                return 0;
            try
            {
                return (int)TimeZoneInfo.FindSystemTimeZoneById(server.TimeZoneId).GetUtcOffset(DateTime.UtcNow).TotalMinutes;
            }
            catch (TimeZoneNotFoundException)
            {
                return 0;
            }
        }
    }

    internal static class BinaryHelper
    {
        /// <summary>Where pattern first starts in data at or after start, looking up to count bytes; -1 if nowhere.</summary>
        public static int FindArray(byte[] data, byte[] pattern, int start, int count)
        {
            int end = Math.Min(data.Length - pattern.Length, start + count);
            for (int i = start; i <= end; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }

    internal static class IdentifiedFacesHelper
    {
        /// <summary>Outlines the recognised face (its box in frame fractions) on the frame.</summary>
        public static void DrawFaceRegionOnFaceImage(System.Drawing.Bitmap bitmap, EventAttachments.AttachmentInfo attachment)
        {
            if (attachment == null || attachment.FaceRegion.IsEmpty)
                return;
            var r = attachment.FaceRegion;
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (var pen = new System.Drawing.Pen(System.Drawing.Color.LimeGreen, Math.Max(2, bitmap.Width / 320)))
                graphics.DrawRectangle(pen, r.X * bitmap.Width, r.Y * bitmap.Height, r.Width * bitmap.Width, r.Height * bitmap.Height);
        }
    }

    /// <summary>The face server's error texts an add-face answer is matched against.</summary>
    internal static class FaceErrorCatalog
    {
        internal static class FaceErrorTexts
        {
            public static string FaceNotFound() => PluginStrings.FaceRecognitionLight.FaceNotFound;
            public static string InvertedImage() => LocalizationStore.GetInstance().GetString("SmartAssistant.FaceErrors.InvertedImage");
            public static string BlurredImage() => PluginStrings.FaceRecognitionLight.FaceBlurred;
            public static string LowQuality() => PluginStrings.FaceRecognitionLight.FaceLowNorm;
            public static string SmallSize() => PluginStrings.FaceRecognitionLight.FaceTooSmall;
        }
    }

    internal static class PersonErrorTexts
    {
        public static string MaxPersonInDbReached() => LocalizationStore.GetInstance().GetString("SmartAssistant.FaceErrors.MaxPersonInDbReached");
    }
}
