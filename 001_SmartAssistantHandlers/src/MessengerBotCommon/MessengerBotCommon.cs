// Written from the callers (this common layer exists in no part): logging entry points,
// the bot service's addresses, results of the bot account REST API, the bot's proxy, JSON, the
// server-state and system-event notices the module listens to, and the frame sources it reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;
using EventAttachments;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegrationDTO;
using Gardalor.MessengerBotIntegration.Responses;

namespace MessengerBotCommon
{
    /// <summary>Hands out the module's named loggers.</summary>
    public static class ErrorReporter
    {
        private static readonly ErrorLogger Default = new ErrorLogger("MessengerBotService");

        public static ErrorLogger GetLogger(string name) => new ErrorLogger(name);

        public static ErrorLogger CreateWithDefaultContext(string name) => new ErrorLogger(name);

        public static ErrorLogger GetInstance() => Default;

        public static void Log(Exception exception, string message) => Default.LogError(exception, message);

        public static void ExmRWlpQOA(Exception exception, string message) => Default.LogError(exception, message);

        public static void ReportError(string message) => Default.Error(message);

        public static void ReportError(Exception exception, string message) => Default.LogError(exception, message);

        public static void HandleException(Exception exception, string message) => Default.LogError(exception, message);
    }

    /// <summary>
    /// The addresses of the cloud bot service (its REST API and its SignalR hub under the same base)
    /// and of the smart assistant service.
    /// </summary>
    public abstract class BotUrlProvider
    {
        public abstract string BotUrl { get; set; }

        public abstract string SmartAssistantUrl { get; }

        /// <summary>The bot service's base address, ending in a slash.</summary>
        public string GetBaseUrl()
        {
            var url = BotUrl.Trim();
            return url.EndsWith("/") ? url : url + "/";
        }

        public string GetHubConnectionAddress() => GetBaseUrl();

        public string GetMessengerBotIntegrationUrl() => SmartAssistantUrl.Trim();
    }

    /// <summary>The bot service's users of this system, cached.</summary>
    public abstract class UserServiceBase
    {
    }

    /// <summary>The bot account REST API: the system's users.</summary>
    public interface IMessengerBotApi
    {
        Task<OperationResult> AddUserToSystem(AccountCredential credential, Guid systemId, BotUser user);

        Task<OperationResult> UpdateSystemUser(AccountCredential credential, Guid systemId, BotUser user);

        Task<OperationResult> RemoveSystemUser(AccountCredential credential, Guid systemId, Guid userToken);

        Task<OperationResult2<IEnumerable<BotUser>>> GetSystemUsers(AccountCredential credential, Guid systemId);
    }

    /// <summary>The bot account REST API: accounts, systems, licence, e-mail, codes, invites.</summary>
    public interface ISystemBotApi
    {
        Task<OperationResult> ChangePassword(AccountCredential credential, int confirmationCode);

        Task<OperationResult> CreateAccount(AccountCredential credential);

        Task<OperationResult> CreateSystem(AccountCredential credential, Guid systemId);

        Task<OperationResult> DeleteSystem(AccountCredential credential, Guid systemId);

        Task<OperationResult2<BotServiceLicenceParameters>> GetAccountLicence(AccountCredential credential, string accountId);

        Task<OperationResult2<BotServiceLicenceParameters>> GetAccountLicence(AccountCredential credential, string accountId, Guid licenceId);

        Task<OperationResult> UpdateAccountLicence(AccountCredential credential, string accountId, BotServiceLicenceParameters parameters);

        Task<OperationResult> SendEmail(AccountCredential credential, EmailParameters email);

        Task<OperationResult> CreateConfirmationCode(string resourceName, ConfirmationCodeType codeType);

        Task<OperationResult> ValidateConfirmationCode(string resourceName, int code);

        Task<OperationResult> SendUserInvite(AccountCredential credential, Guid systemId, BotUser user);
    }

    /// <summary>The outcome of a bot service request.</summary>
    public class OperationResult
    {
        public OperationResult(ResultStatus status)
        {
            Status = status;
        }

        public ResultStatus Status { get; }
    }

    /// <summary>The outcome of a bot service request with the value it read.</summary>
    public class OperationResult2<T> : OperationResult
    {
        public OperationResult2(ResultStatus status, T value) : base(status)
        {
            Value = value;
        }

        public T Value { get; }
    }

    /// <summary>The proxy the bot service is reached through.</summary>
    public interface IProxyResolver
    {
        /// <summary>The proxy the settings name, or null for a direct connection.</summary>
        IWebProxy GetProxy(MonitoringProxySettings settings);
    }

    /// <summary>JSON of the bot service's REST bodies.</summary>
    public static class JsonSerializer
    {
        public static string ToJsonString(object value) => Newtonsoft.Json.JsonConvert.SerializeObject(value);

        public static T Deserialize<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }

    /// <summary>Tells its subscribers the server's state code whenever the state changes.</summary>
    public class ServerStateNotifier
    {
        private event Action<int> StateChanged;

        public void Subscribe(Action<int> handler) => StateChanged += handler;

        public void Unsubscribe(Action<int> handler) => StateChanged -= handler;

        public void Notify(int state) => StateChanged?.Invoke(state);
    }

    /// <summary>A system event: what it is about (issue code) and the object it concerns.</summary>
    public class SystemEventArgs : EventArgs
    {
        public SystemEventArgs(Gardalor.SelfDiagnostics.Issues.IssueCode issueCode, Guid id, string name)
        {
            IssueCode = issueCode;
            Id = id;
            Name = name;
        }

        public Gardalor.SelfDiagnostics.Issues.IssueCode IssueCode { get; }

        public Guid Id { get; }

        public string Name { get; }
    }

    public delegate void SystemEventHandler(SystemEventArgs eventArgs);

    /// <summary>The server's system events (self-diagnostics issues) for its listeners.</summary>
    public interface IEventBus
    {
        void Subscribe(SystemEventHandler handler);

        void Unsubscribe(SystemEventHandler handler);
    }

    /// <summary>
    /// Delivers each published system event to every subscribed handler. While it has subscribers it follows the
    /// server's channels each second and publishes a channel status change for each channel whose connection status
    /// (as the bot is told it, CameraStatisticsFactory) differs from the one last seen (undefined when not seen yet).
    /// </summary>
    public class SystemEventBus : IEventBus
    {
        private readonly object _sync = new object();
        private SystemEventHandler _handlers;
        private readonly ISingleServerConfigReader _configReader;
        private readonly Gardalor.RealTimeFrameProviding.IRtChannelsProvider _channelsProvider;
        private readonly Dictionary<Guid, SmartAssistantHandlers.CameraStatus> _statuses = new Dictionary<Guid, SmartAssistantHandlers.CameraStatus>();
        private System.Threading.Timer _timer;

        public SystemEventBus(ISingleServerConfigReader configReader, Gardalor.RealTimeFrameProviding.IRtChannelsProvider channelsProvider)
        {
            _configReader = configReader;
            _channelsProvider = channelsProvider;
        }

        public void Subscribe(SystemEventHandler handler)
        {
            lock (_sync)
            {
                _handlers += handler;
                if (_timer == null)
                    _timer = new System.Threading.Timer(_ => FollowChannels(), null, 0, 1000);
            }
        }

        public void Unsubscribe(SystemEventHandler handler)
        {
            lock (_sync)
            {
                _handlers -= handler;
                if (_handlers == null && _timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                    _statuses.Clear();
                }
            }
        }

        private void FollowChannels()
        {
            try
            {
                var channels = _configReader.TryGetSingleServerConfig().Config.GetServerChannels(_configReader.TryGetServerId());
                var records = new ArchiveRecordProvider(_channelsProvider);
                foreach (var channel in channels.Where(x => !x.IsDisabled))
                {
                    var status = SmartAssistantHandlers.CameraStatisticsFactory.CreateStatistic(channel, records, _channelsProvider).ConnectionStatus;
                    lock (_sync)
                    {
                        if (_timer == null || (_statuses.TryGetValue(channel.Id, out var last) ? last : SmartAssistantHandlers.CameraStatus.Undefined) == status)
                            continue;
                        _statuses[channel.Id] = status;
                    }
                    Publish(new SystemEventArgs(Gardalor.SelfDiagnostics.Issues.IssueCode.ChannelStatusChanged, channel.Id, channel.Name));
                }
            }
            catch (Exception e)
            {
                ErrorReporter.GetLogger("MessengerChannelsMonitoring").Error(e, e.Message);
            }
        }

        public void Publish(SystemEventArgs eventArgs)
        {
            SystemEventHandler handlers;
            lock (_sync)
                handlers = _handlers;
            handlers?.Invoke(eventArgs);
        }
    }

    /// <summary>A decoded frame of a channel.</summary>
    public interface IFrameSource : IDisposable
    {
        Bitmap ToBitmap();

        DateTime GetFrameTime();
    }

    /// <summary>The current (real-time) or archived frame of a channel.</summary>
    public interface IFrameProvider
    {
        bool TryGetRealTimeFrame(Guid channelId, out IFrameSource frame);

        bool TryGetArchiveFrame(Guid channelId, DateTime time, out IFrameSource frame, out DateTime actualFrameTime);
    }
}

namespace MessengerBotCommon
{
    /// <summary>This assembly, for the request-processor scan.</summary>
    public static class AssemblyScanner
    {
        public static System.Reflection.Assembly GetExecutingAssembly() => typeof(AssemblyScanner).Assembly;
    }

    /// <summary>The product the server belongs to, as the bot service is told it.</summary>
    public class ProductInfoProvider
    {
        private static readonly ProductInfoProvider Current = new ProductInfoProvider();

        public static ProductInfoProvider GetCurrent() => Current;

        public string GetProductType() => AppServices.AppInfo.GetApplicationName();
    }

    /// <summary>How the server's own HTTP API is reached on this machine.</summary>
    public class ConnectionSettings
    {
        private readonly int _port;

        public ConnectionSettings(int port)
        {
            _port = port;
        }

        public string GetServerUrl(string host) => "http://" + host + ":" + _port;
    }

    /// <summary>The record fragments of one channel's media in one archive of this server (014's archive key).</summary>
    public class GetRecordFragmentsRequest
    {
        public GetRecordFragmentsRequest(Gardalor.NewArchive.ArchiveTypes archiveType, Gardalor.NewArchive.MediaTypes mediaType, Guid channelId)
        {
            Key = new ArchiveCommon.ArchiveKey(archiveType, mediaType, channelId);
        }

        public ArchiveCommon.ArchiveKey Key { get; }
    }

    /// <summary>A query on this server's archive (014's reader of one archive key).</summary>
    public sealed class ArchiveQueryRunner : IDisposable
    {
        private readonly ArchiveCommon.ILayerSource<ArchiveCommon.ArchiveKey> _reader;

        public ArchiveQueryRunner(ArchiveCommon.ILayerSource<ArchiveCommon.ArchiveKey> reader)
        {
            _reader = reader;
        }

        /// <summary>The recorded fragments around the time.</summary>
        public List<Gardalor.NewArchive.RecordFragment> GetRecordsForDateTime(DateTime timeUtc) => _reader.FindFragmentsAt(timeUtc);

        public void Dispose() => _reader.Dispose();
    }

    /// <summary>Which channels of this server are recording, from their real-time channels.</summary>
    public class ArchiveRecordProvider
    {
        private readonly Gardalor.RealTimeFrameProviding.IRtChannelsProvider _channels;

        public ArchiveRecordProvider(Gardalor.RealTimeFrameProviding.IRtChannelsProvider channels)
        {
            _channels = channels;
        }

        /// <summary>The query on the server's archive (055's view of the running server); null when the archive has no such key.</summary>
        public ArchiveQueryRunner enqueueArchiveQuery(GetRecordFragmentsRequest query)
        {
            var reader = ServerCore.ServerCoreAccessor.GetArchiveService().GetEventReader(query.Key);
            return reader == null ? null : new ArchiveQueryRunner(reader);
        }

        public bool IsRecording(Guid channelId)
        {
            var channel = _channels?.GetRealTimeCameraChannel(channelId);
            return channel != null && channel.State.ArchiveRec;
        }
    }

    /// <summary>
    /// The server's archive and connection facts the bot module reads: the local HTTP address and
    /// the recording state of the channels.
    /// </summary>
    public class ArchiveSettings : ServerCore.ApiClientFactory
    {
        private readonly Gardalor.ConfigProviding.ISingleServerConfigReader _configReader;
        private readonly Gardalor.RealTimeFrameProviding.IRtChannelsProvider _channels;

        public ArchiveSettings(Gardalor.ConfigProviding.ISingleServerConfigReader configReader, Gardalor.RealTimeFrameProviding.IRtChannelsProvider channels)
        {
            _configReader = configReader;
            _channels = channels;
        }

        public ConnectionSettings GetConnectionSettings()
        {
            var config = _configReader.TryGetSingleServerConfig().Config;
            var server = config.GetServer(_configReader.TryGetServerId());
            return new ConnectionSettings(server.ServerNetworkInfo.Port);
        }

        public ArchiveRecordProvider GetRecordProvider() => new ArchiveRecordProvider(_channels);

        public ArchiveRecordProvider GetMobileProvider() => GetRecordProvider();

        /// <summary>This server's id in the config.</summary>
        public Guid GetShortServerId() => _configReader.TryGetServerId();

        public ArchiveRecordProvider GetCameraStatisticsProviderImpl() => GetRecordProvider();
    }

    /// <summary>
    /// Frames of this server's channels read through its own HTTP API as single JPEG frames
    /// ("mobile?oneframeonly"), current or from the archive, as the super user.
    /// </summary>
    public class DecodingFrameProvider : IFrameProvider
    {
        private readonly ArchiveSettings _archiveSettings;
        private readonly Gardalor.ConfigProviding.ISingleServerConfigReader _configReader;

        public DecodingFrameProvider(ArchiveSettings archiveSettings, Gardalor.ConfigProviding.ISingleServerConfigReader configReader)
        {
            _archiveSettings = archiveSettings;
            _configReader = configReader;
        }

        public bool TryGetRealTimeFrame(Guid channelId, out IFrameSource frame)
        {
            frame = TryReadFrame(channelId, null);
            return frame != null;
        }

        public bool TryGetArchiveFrame(Guid channelId, DateTime time, out IFrameSource frame, out DateTime actualFrameTime)
        {
            frame = TryReadFrame(channelId, time);
            actualFrameTime = frame?.GetFrameTime() ?? default(DateTime);
            return frame != null;
        }

        /// <summary>No frame (null) when the server's API cannot be reached.</summary>
        private IFrameSource TryReadFrame(Guid channelId, DateTime? time)
        {
            try
            {
                return ReadFrame(channelId, time);
            }
            catch (System.Net.Http.HttpRequestException e)
            {
                ErrorReporter.Log(e, "No frame of channel " + channelId + " from the server's mobile API");
                return null;
            }
        }

        private IFrameSource ReadFrame(Guid channelId, DateTime? time)
        {
            string url = _archiveSettings.GetConnectionSettings().GetServerUrl("127.0.0.1")
                + "/mobile?oneframeonly=true&channelid=" + channelId + "&withcontenttype=true";
            if (time.HasValue)
                url += "&mode=archive" + string.Format("&starttime={0:dd.MM.yyyy HH:mm:ss.fff}", time.Value);
            var config = _configReader.TryGetSingleServerConfig().Config;
            using (var client = new AuthorizedHttpClient())
            {
                HttpRequestSender.Authorize(client, Gardalor.AuthInfo.CreateFromStrings(config.SuperUser, config.SuperPass));
                using (var response = client.SendGetAsync(url).GetAwaiter().GetResult())
                {
                    if (!response.IsSuccessStatusCode)
                        return null;
                    byte[] data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    int start = IndexOfHeaderEnd(data);
                    if (data.Length - start <= 0)
                        return null;
                    using (var stream = new System.IO.MemoryStream(data, start, data.Length - start))
                        return new BitmapFrame(new Bitmap(stream), time ?? DateTime.UtcNow);
                }
            }
        }

        /// <summary>The frame follows its content-type header block ("\r\n\r\n"), when there is one.</summary>
        private static int IndexOfHeaderEnd(byte[] data)
        {
            for (int i = 0; i + 3 < data.Length && i < 256; i++)
            {
                if (data[i] == '\r' && data[i + 1] == '\n' && data[i + 2] == '\r' && data[i + 3] == '\n')
                    return i + 4;
            }
            return 0;
        }

        private sealed class BitmapFrame : IFrameSource
        {
            private readonly Bitmap _bitmap;
            private readonly DateTime _time;

            public BitmapFrame(Bitmap bitmap, DateTime time)
            {
                _bitmap = bitmap;
                _time = time;
            }

            public Bitmap ToBitmap() => new Bitmap(_bitmap);

            public DateTime GetFrameTime() => _time;

            public void Dispose() => _bitmap.Dispose();
        }
    }

    /// <summary>
    /// A frame shown letterboxed (the picture inside black bars) is sent without its bars.
    /// </summary>
    public static class ImageUtility
    {
        private const int DarkLimit = 16;

        public static bool IsFullScreen(Bitmap image)
        {
            var content = FindContent(image);
            return content.Width > 0 && content.Height > 0 && (content.Width < image.Width || content.Height < image.Height);
        }

        public static Bitmap CutOutScreen(Bitmap image)
        {
            var content = FindContent(image);
            return image.Clone(content, image.PixelFormat);
        }

        private static Rectangle FindContent(Bitmap image)
        {
            int top = 0, bottom = image.Height - 1, left = 0, right = image.Width - 1;
            while (top <= bottom && IsDarkRow(image, top)) top++;
            while (bottom >= top && IsDarkRow(image, bottom)) bottom--;
            while (left <= right && IsDarkColumn(image, left, top, bottom)) left++;
            while (right >= left && IsDarkColumn(image, right, top, bottom)) right--;
            return top > bottom || left > right ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        private static bool IsDark(Color c) => c.R <= DarkLimit && c.G <= DarkLimit && c.B <= DarkLimit;

        private static bool IsDarkRow(Bitmap image, int y)
        {
            for (int x = 0; x < image.Width; x++)
                if (!IsDark(image.GetPixel(x, y)))
                    return false;
            return true;
        }

        private static bool IsDarkColumn(Bitmap image, int x, int top, int bottom)
        {
            for (int y = top; y <= bottom; y++)
                if (!IsDark(image.GetPixel(x, y)))
                    return false;
            return true;
        }
    }

    /// <summary>An HTTP client that carries the server user's authorisation.</summary>
    public class AuthorizedHttpClient : System.Net.Http.HttpClient
    {
        public Task<System.Net.Http.HttpResponseMessage> SendGetAsync(string url) => GetAsync(url);
    }

    /// <summary>Requests to the server's REST API: the local address first, then the external one.</summary>
    public static class HttpRequestSender
    {
        public static void Authorize(System.Net.Http.HttpClient client, Gardalor.AuthInfo authInfo)
        {
            var token = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(authInfo.UserName + ":" + authInfo.Password));
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", token);
        }

        public static void ApplyAuthorization(System.Net.Http.HttpClient client, Gardalor.AuthInfo authInfo) => Authorize(client, authInfo);

        public static Task<System.Net.Http.HttpResponseMessage> SendRestApiGetRequest(System.Net.Http.HttpClient client, Gardalor.ClientServer.ServerUrls urls, System.Threading.CancellationToken token)
            => Send(client, urls, url => new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url), token);

        public static Task<System.Net.Http.HttpResponseMessage> SendRestApiDeleteRequest(System.Net.Http.HttpClient client, Gardalor.ClientServer.ServerUrls urls, System.Threading.CancellationToken token)
            => Send(client, urls, url => new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Delete, url), token);

        public static Task<System.Net.Http.HttpResponseMessage> SendRestApiPutRequest(System.Net.Http.HttpClient client, Gardalor.ClientServer.ServerUrls urls, System.Net.Http.HttpContent content, System.Threading.CancellationToken token)
            => Send(client, urls, url => new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Put, url) { Content = content }, token);

        public static Task<System.Net.Http.HttpResponseMessage> SendPostRequest(System.Net.Http.HttpClient client, Gardalor.ClientServer.ServerUrls urls, System.Net.Http.HttpContent content, System.Threading.CancellationToken token)
            => Send(client, urls, url => new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url) { Content = content }, token);

        private static async Task<System.Net.Http.HttpResponseMessage> Send(System.Net.Http.HttpClient client, Gardalor.ClientServer.ServerUrls urls,
            Func<string, System.Net.Http.HttpRequestMessage> create, System.Threading.CancellationToken token)
        {
            try
            {
                return await client.SendAsync(create(urls.LocalUrl), token);
            }
            catch (System.Net.Http.HttpRequestException) when (!string.IsNullOrEmpty(urls.ExternalUrl))
            {
                return await client.SendAsync(create(urls.ExternalUrl), token);
            }
        }
    }
}
