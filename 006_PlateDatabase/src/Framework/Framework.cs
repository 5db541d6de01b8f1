using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PluginContracts;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using MacroscopSdk;
using Newtonsoft.Json;

// The server's REST plug-in API and worker API as 006 calls them, on the
// 029 plug-in contract: the REST plug-in is a plug-in descriptor, its router a registered request handler; the
// worker is a server function (one per channel, commands through the server's function host).
namespace Framework
{
    /// <summary>
    /// A REST plug-in: a plug-in descriptor the server loads from its plug-ins folder.
    /// </summary>
    public interface IPlugin : IPluginDescriptor
    {
    }

    /// <summary>
    /// What the REST plug-in's Initialize calls on the host.
    /// </summary>
    public static class PluginContextCalls
    {
        public static IPluginHostProvider GetHostProvider(this IPluginRegistrar host) => PluginHostProviders.For(host);

        public static IJsonSerializer GetJsonSerializer(this IPluginRegistrar host) => new JsonSerializer();

        public static void Register<T>(this IPluginRegistrar host, T handler) => host.RegisterRequestHandler(handler);
    }

    /// <summary>
    /// The server's side the REST plug-in reads: its channels with their plug-in settings, and the client that
    /// sends commands to the modules running on them. One per host; the server sets both when it has them.
    /// </summary>
    public interface IPluginHostProvider
    {
        IPluginHost GetPluginHost();

        IRestClient GetRestClient();
    }

    public class PluginHostProvider : IPluginHostProvider
    {
        private readonly IPluginRegistrar host;

        public PluginHostProvider(IPluginRegistrar host = null)
        {
            this.host = host;
        }

        public IPluginHost PluginHost { get; set; }

        public IRestClient RestClient { get; set; }

        /// <summary>The channels set here, else those of the running server the host is loaded in (null before it has set its context).</summary>
        public IPluginHost GetPluginHost() => PluginHost ?? (Server == null ? null : new SystemConfigurationPluginHost(Server.Configuration));

        /// <summary>The client set here, else the running server's command path to the modules on a channel.</summary>
        public IRestClient GetRestClient()
        {
            var server = Server;
            return RestClient ?? (server == null ? null : new FunctionHostRestClient((moduleId, channelId, command) => server.SendCommand(channelId, moduleId, command)));
        }

        private Gardalor.PluginHosting.ServerPluginContext Server => Gardalor.PluginHosting.ServerPluginContext.Find(host);
    }

    public static class PluginHostProviders
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IPluginRegistrar, PluginHostProvider> All =
            new System.Runtime.CompilerServices.ConditionalWeakTable<IPluginRegistrar, PluginHostProvider>();

        public static PluginHostProvider For(IPluginRegistrar host) => All.GetValue(host, h => new PluginHostProvider(h));
    }

    /// <summary>
    /// A channel of the server as the REST plug-in sees it.
    /// </summary>
    public class ServerChannel
    {
        public Guid Id { get; set; }

        public bool IsDisabled { get; set; }

        public List<Guid> AttachedAnalysts { get; set; } = new List<Guid>();
    }

    /// <summary>
    /// A plug-in's settings on a channel (the channel part is PluginSettings).
    /// </summary>
    public class FullPluginSettings
    {
        public object GeneralSettings { get; set; }

        public object PluginSettings { get; set; }
    }

    public interface IPluginHost
    {
        IEnumerable<ServerChannel> GetCurrentServerChannels();

        FullPluginSettings GetFullPluginSettingsForChannel(Guid analystId, Guid channelId);
    }

    /// <summary>
    /// The server's channels and the plug-in settings on each.
    /// </summary>
    public class ServerPluginHost : IPluginHost
    {
        private readonly List<ServerChannel> channels = new List<ServerChannel>();
        private readonly Dictionary<Tuple<Guid, Guid>, FullPluginSettings> settings = new Dictionary<Tuple<Guid, Guid>, FullPluginSettings>();

        public void AddChannel(ServerChannel channel, Guid analystId, FullPluginSettings channelSettings)
        {
            lock (channels)
            {
                channels.Add(channel);
                settings[Tuple.Create(analystId, channel.Id)] = channelSettings;
            }
        }

        public IEnumerable<ServerChannel> GetCurrentServerChannels()
        {
            lock (channels)
                return channels.ToList();
        }

        public FullPluginSettings GetFullPluginSettingsForChannel(Guid analystId, Guid channelId)
        {
            lock (channels)
                return settings.TryGetValue(Tuple.Create(analystId, channelId), out var s) ? s : new FullPluginSettings();
        }
    }

    /// <summary>
    /// The running server's channels and the plug-in settings on each, read from its system configuration.
    /// </summary>
    public class SystemConfigurationPluginHost : IPluginHost
    {
        private readonly Gardalor.Common.ISystemConfiguration system;

        public SystemConfigurationPluginHost(Gardalor.Common.ISystemConfiguration system)
        {
            this.system = system;
        }

        public IEnumerable<ServerChannel> GetCurrentServerChannels() => system.GetCurrentServerChannels()
            .Select(c => new ServerChannel { Id = c.Id, IsDisabled = c.IsDisabled, AttachedAnalysts = c.AttachedAnalysts.ToList() }).ToList();

        public FullPluginSettings GetFullPluginSettingsForChannel(Guid analystId, Guid channelId)
        {
            var pair = system.GetFullPluginSettingsForChannel(analystId, channelId);
            return new FullPluginSettings { GeneralSettings = pair.First, PluginSettings = pair.Second };
        }
    }

    /// <summary>
    /// Sends a command to the module of an analyst on a channel; null when none answers.
    /// </summary>
    public interface IRestClient
    {
        object ExecutePluginCommand(Guid channelId, Guid moduleId, object command);
    }

    /// <summary>
    /// Commands go to the server's function host, which runs one worker per function and channel.
    /// </summary>
    public class FunctionHostRestClient : IRestClient
    {
        private readonly Func<Guid, Guid, object, object> send;

        public FunctionHostRestClient(Func<Guid, Guid, object, object> send)
        {
            this.send = send;
        }

        public object ExecutePluginCommand(Guid channelId, Guid moduleId, object command) => send(moduleId, channelId, command);
    }

    public interface IJsonSerializer
    {
        T ParseContent<T>(string content);

        T Deserialize<T>(string content);

        string Serialize(object value);
    }

    public class JsonSerializer : IJsonSerializer
    {
        public T ParseContent<T>(string content)
        {
            var result = JsonConvert.DeserializeObject<T>(content);
            if (result == null)
                throw new JsonSerializationException("Empty body");
            return result;
        }

        public T Deserialize<T>(string content) => ParseContent<T>(content);

        public string Serialize(object value) => JsonConvert.SerializeObject(value);
    }

    /// <summary>
    /// Marks a type the REST layer gives out or reads as JSON.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class JsonDtoAttribute : Attribute
    {
    }

    /// <summary>
    /// Finds the resource of a request path ("/api/...").
    /// </summary>
    public interface IRestRouter
    {
        bool TryGetResource(string route, out IRestResource routeHandler);
    }

    /// <summary>
    /// Marks a source of the car queries.
    /// </summary>
    public interface ICarQueryBase
    {
    }

    /// <summary>
    /// The request's query string.
    /// </summary>
    public class RequestContext : IQueryParameters
    {
        private readonly Dictionary<string, string> query;

        public RequestContext(IDictionary<string, string> query)
        {
            this.query = new Dictionary<string, string>(query ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
        }

        public bool HasQuery(string name) => query.ContainsKey(name);

        public string GetQuery(string name) => query[name];

        public bool HasParameter(string name) => HasQuery(name);

        public string GetStringParameter(string name) => GetQuery(name);

        public int GetIntParameter(string name) => new QueryParameters(this).GetIntParameter(name);
    }

    public interface IQueryParameters
    {
        bool HasParameter(string name);

        int GetIntParameter(string name);

        string GetStringParameter(string name);
    }

    public class QueryParameters : IQueryParameters
    {
        private readonly RequestContext context;

        public QueryParameters(RequestContext context)
        {
            this.context = context;
        }

        public bool HasParameter(string name) => context.HasQuery(name);

        public string GetStringParameter(string name) => context.GetQuery(name);

        public int GetIntParameter(string name)
        {
            if (!int.TryParse(GetStringParameter(name), out var value))
                throw new RestParsingException("Incorrect value of parameter \"" + name + "\"");
            return value;
        }
    }

    /// <summary>
    /// The user a request comes from: name, the modules (ids) the user has rights to and whether the user may edit.
    /// </summary>
    public class UserInfo
    {
        private readonly List<Guid> rightsIds;
        private readonly bool canEdit;

        public UserInfo(IEnumerable<Guid> rightsIds, bool canEdit)
        {
            this.rightsIds = rightsIds.ToList();
            this.canEdit = canEdit;
        }

        public List<Guid> GetUserRightsIds() => rightsIds;

        public bool AccessToExchange() => canEdit;
    }

    public class RestClientInfo
    {
        private readonly string name;
        private readonly UserInfo userInfo;

        public RestClientInfo(string name, UserInfo userInfo)
        {
            this.name = name;
            this.userInfo = userInfo;
        }

        public string GetName() => name;

        public UserInfo GetUserInfo() => userInfo;
    }

    /// <summary>
    /// A REST resource: the server sets the request's context and client, then calls the method's handler.
    /// A method the resource does not offer answers "not found".
    /// </summary>
    public abstract class IRestResource
    {
        private RestClientInfo client;

        public RequestContext Context { get; private set; } = new RequestContext(null);

        public void SetRequest(RequestContext context, RestClientInfo requestClient)
        {
            Context = context;
            client = requestClient;
        }

        public RestClientInfo GetClient() => client;

        public IQueryParameters GetQueryParameters() => new QueryParameters(Context);

        public virtual object Get() => throw new RestNotFoundException("GET is not supported here");

        public virtual object Post(string requestContent) => throw new RestNotFoundException("POST is not supported here");

        public virtual object Put(string requestContent) => throw new RestNotFoundException("PUT is not supported here");

        public virtual void Delete() => throw new RestNotFoundException("DELETE is not supported here");
    }
}
