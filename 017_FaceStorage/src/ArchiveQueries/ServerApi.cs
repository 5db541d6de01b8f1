using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using PluginContracts;
using Gardalor.Common;
using Newtonsoft.Json;

// The server's REST plug-in API as 017 calls it (server context with the server's channels,
// their plug-in settings and the command path to the face modules running on them; request
// resources with their parameters and user; the JSON reader), on the 029 plug-in host. The server
// fills the context; plug-ins read it through the host.
namespace ArchiveQueries
{
    /// <summary>
    /// Marks a type the REST layer serialises as JSON.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PIvZFiJVCxbvBblq5HLd : Attribute
    {
    }

    /// <summary>
    /// The configuration store a plug-in takes from its host.
    /// </summary>
    public static class ConfigurationStoreExtensions
    {
        public static ConfigurationStore GetConfigurationStore(this IPluginRegistrar host) => new ConfigurationStore();
    }

    /// <summary>
    /// The server context a plug-in takes from its host: one per host.
    /// </summary>
    public static class ServerContextExtensions
    {
        private static readonly ConditionalWeakTable<IPluginRegistrar, ServerContext> All = new ConditionalWeakTable<IPluginRegistrar, ServerContext>();

        public static ServerContext GetServerContext(this IPluginRegistrar host) => All.GetValue(host, h => new ServerContext(h));
    }

    /// <summary>
    /// The server's session (its channels and their plug-in settings) and the command path to the
    /// modules running on its channels, those of the running server the host is loaded in; both are
    /// null until the server has set them.
    /// </summary>
    public class ServerContext
    {
        private readonly IPluginRegistrar _host;

        public ServerContext(IPluginRegistrar host = null)
        {
            _host = host;
        }

        private Gardalor.PluginHosting.ServerPluginContext Server => Gardalor.PluginHosting.ServerPluginContext.Find(_host);

        public ServerSession GetServerSession() => Server == null ? null : new ServerSession(Server.Configuration);

        public CommandSender GetCommandSender() => Server == null ? null : new CommandSender(Server.SendCommand);
    }

    /// <summary>
    /// A channel of the server as its session lists it.
    /// </summary>
    public class CameraConfig
    {
        public List<Guid> AttachedAnalysts { get; } = new List<Guid>();

        public bool IsDisabled { get; set; }
    }

    public class ChannelInfo : CameraConfig
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The running server's channels and the plug-in settings on each, read from its system configuration.
    /// </summary>
    public class ServerSession
    {
        private readonly ISystemConfiguration _system;

        public ServerSession(ISystemConfiguration system)
        {
            _system = system;
        }

        public IEnumerable<CameraConfig> GetCurrentServerChannels() => _system.GetCurrentServerChannels().Select(c =>
        {
            var channel = new ChannelInfo { Id = c.Id, Name = c.Name, IsDisabled = c.IsDisabled };
            channel.AttachedAnalysts.AddRange(c.AttachedAnalysts);
            return (CameraConfig)channel;
        }).ToList();

        /// <summary>
        /// The plug-in's general settings and its settings on the channel.
        /// </summary>
        public PluginSettings GetFullPluginSettingsForChannel(Guid analystId, Guid channelId)
        {
            var pair = _system.GetFullPluginSettingsForChannel(analystId, channelId);
            return new PluginSettings { GeneralSettings = pair.First, ChannelSettings = pair.Second };
        }
    }

    /// <summary>
    /// Sends a command to the module of an analyst on a channel through the running server's command path and gives back its answer.
    /// </summary>
    public class CommandSender
    {
        private readonly Func<Guid, Guid, object, object> _server;

        public CommandSender(Func<Guid, Guid, object, object> server)
        {
            _server = server;
        }

        /// <summary>
        /// The module's answer, or null when no such module runs on the channel.
        /// </summary>
        public object SendCommand(Guid channelId, Guid analystId, object command) => _server(channelId, analystId, command);
    }

    /// <summary>
    /// Reads request bodies (JSON) into the REST objects.
    /// </summary>
    public class ConfigurationStore
    {
        public T Parse<T>(string body)
        {
            var result = JsonConvert.DeserializeObject<T>(body);
            if (result == null)
                throw new JsonSerializationException("Empty body");
            return result;
        }

        public T Deserialize<T>(string body) => Parse<T>(body);
    }

    public interface ICatalogSource
    {
    }

    /// <summary>
    /// Finds the REST resource for a request path.
    /// </summary>
    public interface IApiResourceResolver
    {
        bool TryGetResource(string method, out IRestResource resource);
    }

    /// <summary>
    /// A request's query parameters.
    /// </summary>
    public interface IRequestParameters
    {
        bool HaveKey(string key);

        int GetInt(string key);

        string GetString(string key);

        bool IsParameterExist(string key);

        string FindParameterValue(string key);

        bool GetBoolParameter(string key);
    }

    public class RequestParameters : IRequestParameters
    {
        private readonly Dictionary<string, string> _values;

        public RequestParameters(IDictionary<string, string> values)
        {
            _values = new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase);
        }

        public bool HaveKey(string key) => _values.ContainsKey(key);

        public bool IsParameterExist(string key) => HaveKey(key);

        public string GetString(string key) => _values[key];

        public string FindParameterValue(string key) => _values.TryGetValue(key, out var v) ? v : string.Empty;

        public int GetInt(string key)
        {
            if (!int.TryParse(GetString(key), out var value))
                throw new Gardalor.Rest.Exceptions.RestParsingException("Incorrect value of parameter \"" + key + "\"");
            return value;
        }

        public bool GetBoolParameter(string key)
        {
            if (!bool.TryParse(GetString(key), out var value))
                throw new Gardalor.Rest.Exceptions.RestParsingException("Incorrect value of parameter \"" + key + "\"");
            return value;
        }
    }

    /// <summary>
    /// The user a request comes from, with the face databases it may use.
    /// </summary>
    public class RestUser
    {
        private readonly string _name;
        private readonly FacesModuleAccess _access;

        public RestUser(string name, FacesModuleAccess access)
        {
            _name = name;
            _access = access;
        }

        public string GetName() => _name;

        public FacesModuleAccess GetFacesModuleAccess() => _access;
    }

    public class FacesModuleAccess
    {
        private readonly List<Guid> _databases;
        private readonly bool _canEdit;

        public FacesModuleAccess(IEnumerable<Guid> databases, bool canEdit)
        {
            _databases = databases.ToList();
            _canEdit = canEdit;
        }

        public List<Guid> GetFacesDatabasesIds() => _databases;

        public bool GetCanAddAndEditFacesInDatabases() => _canEdit;
    }

    /// <summary>
    /// A REST resource: the server sets the request's parameters and user, then calls the method
    /// the request's verb names; what a resource does not answer is refused.
    /// </summary>
    public abstract class IRestResource
    {
        private IRequestParameters _request;
        private RestUser _user;

        public void SetRequest(IRequestParameters request, RestUser user)
        {
            _request = request;
            _user = user;
        }

        public IRequestParameters GetRequestFacade() => _request;

        public RestUser GetCurrentUser() => _user;

        public virtual object GetFaces() => throw NotAnswered();

        public virtual object AddFace(string body) => throw NotAnswered();

        public virtual object GetFace() => throw NotAnswered();

        public virtual object UpdateFace(string body) => throw NotAnswered();

        public virtual void DeleteFace() => throw NotAnswered();

        public virtual object GetGroups() => throw NotAnswered();

        public virtual object CreateGroup(string body) => throw NotAnswered();

        public virtual object GetGroup() => throw NotAnswered();

        public virtual object UpdateGroup(string body) => throw NotAnswered();

        public virtual void DeleteGroup() => throw NotAnswered();

        public virtual object GetModulesConfigurations() => throw NotAnswered();

        private static Exception NotAnswered() => new Gardalor.Rest.Exceptions.RestUnknownException("Method is not supported by the resource");
    }
}
