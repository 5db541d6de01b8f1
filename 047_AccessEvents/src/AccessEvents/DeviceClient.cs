using System;
using System.ComponentModel;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Localization;

namespace AccessEvents
{
    /// <summary>
    /// The HTTP client of one connection to the ZKBioSecurity server: every request carries the access
    /// token (query parameter access_token) and must answer JSON with a REST code of 0 or more.
    /// </summary>
    public class DeviceClient : IRequestSender, IDisposable
    {
        private readonly string _baseUrl;
        private readonly string _accessToken;
        private readonly HttpClient _httpClient = HttpClientFactory.Create();

        public DeviceClient(string baseUrl, string accessToken)
        {
            _baseUrl = baseUrl.TrimEnd('/');
            _accessToken = accessToken;
        }

        /// <summary>
        /// Checks the server and the token with the smallest request: one transaction of the last minute.
        /// </summary>
        public async Task LoginAsync(CancellationToken cancellationToken)
        {
            var now = DateTime.Now;
            await SendAsync("/api/transaction/list?pageNo=1&pageSize=1&startDate=" + Uri.EscapeDataString(EventTimeFormat.FormatEventTime(now.AddMinutes(-1)))
                + "&endDate=" + Uri.EscapeDataString(EventTimeFormat.FormatEventTime(now)), cancellationToken);
        }

        public async Task<string> SendAsync(string url, CancellationToken cancellationToken)
        {
            var separator = url.Contains("?") ? "&" : "?";
            using (var response = await _httpClient.GetAsync(_baseUrl + url + separator + "access_token=" + Uri.EscapeDataString(_accessToken ?? ""), cancellationToken))
            {
                await RestResponseHelper.EnsureJsonContentAsync(response);
                return await response.Content.ReadAsStringAsync();
            }
        }

        public void Dispose()
        {
            _httpClient.Dispose();
        }
    }

    /// <summary>
    /// The wait between two polls.
    /// </summary>
    internal class PollTimer
    {
        private readonly int _intervalMs;

        public PollTimer(int intervalMs)
        {
            _intervalMs = intervalMs;
        }

        public Task WaitAsync(CancellationToken cancellationToken) => Task.Delay(_intervalMs, cancellationToken);
    }

    /// <summary>
    /// Base of the JSON models the server answers.
    /// </summary>
    internal abstract class ModelBase
    {
    }

    /// <summary>
    /// Base of the server's answers that carry a list of T.
    /// </summary>
    internal abstract class ResponseBase<T>
    {
    }

    /// <summary>
    /// An answer that is not the JSON expected; the answer is kept.
    /// </summary>
    public class ResponseParseException : Exception
    {
        public ResponseParseException(string response, Exception innerException)
            : base("ZkBioSecurity. Unreadable answer: " + response, innerException)
        {
            Response = response;
        }

        public string Response { get; }
    }

    /// <summary>
    /// The server refused a request (a negative or unreadable REST code).
    /// </summary>
    public class RestCallException : Exception
    {
        public RestCallException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The server answered something else than JSON.
    /// </summary>
    public class InvalidContentTypeException : Exception
    {
        public InvalidContentTypeException(string contentType)
            : base("ZkBioSecurity. Unexpected content type: " + contentType)
        {
        }
    }
}

namespace PluginContracts
{
    /// <summary>
    /// Marks the plug-in's events and settings for the server (saved and edited).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal class PIvZFiJVCxbvBblq5HLdAttribute : Attribute
    {
    }
}

namespace LocalizedTexts
{
    /// <summary>
    /// An enum value's text: its Description key, from 008.
    /// </summary>
    internal static class EnumTexts
    {
        public static string GetText(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description == null ? value.ToString() : LocalizationStore.GetInstance().GetString(description.Description);
        }
    }
}

namespace LocalizedTexts.Plugins.Integration
{
    /// <summary>
    /// The ZKBioSecurity event texts, from 008.
    /// </summary>
    internal static class ZkBioSecurityTexts
    {
        private static string Text(string key) => LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity." + key);

        internal static class Events
        {
            public static string GetEventTitle() => Text("Events.EventTitle");

            internal static class UnifiedLog
            {
                public static string GetEventType() => Text("Events.UnifiedLog.EventType");

                public static string GetArea() => Text("Events.UnifiedLog.Area");

                public static string GetEventPoint() => Text("Events.UnifiedLog.EventPoint");

                public static string GetUserName() => Text("Events.UnifiedLog.UserName");

                public static string GetDevice() => Text("Events.UnifiedLog.Device");

                public static string GetDoor() => Text("Events.UnifiedLog.Door");

                public static string GetReader() => Text("Events.UnifiedLog.Reader");
            }
        }

        internal static class EventTypes
        {
            public static string GetUnknownEventType() => Text("EventTypes.Unknown");
        }
    }
}
