using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Network;

namespace AppServices
{
    /// <summary>
    /// The operator client's login to its working server: the address it connected to, who logged
    /// in, the index of the working server among that user's servers and the transport used.
    /// </summary>
    public class ClientSession
    {
        private readonly string _serverAddress;
        private readonly AuthInfo _authInfo;
        private readonly NetworkProtocol _networkProtocol;

        public ClientSession(string serverAddress, AuthInfo authInfo, int workingServerIndex = 0, NetworkProtocol networkProtocol = NetworkProtocol.Tcp)
        {
            _serverAddress = serverAddress;
            _authInfo = authInfo;
            WorkingServerIndex = workingServerIndex;
            _networkProtocol = networkProtocol;
        }

        public string UserLogin => _authInfo?.UserName;

        /// <summary>This login's id, sent with the requests that tell the server which client session asks.</summary>
        public System.Guid SessionId { get; } = System.Guid.NewGuid();

        public int WorkingServerIndex { get; }

        public AuthInfo GetAuthInfo() => _authInfo;

        public string GetServerAddress() => _serverAddress;

        public NetworkProtocol GetNetworkProtocol() => _networkProtocol;
    }

    /// <summary>
    /// The client's current login (none until <see cref="Start"/>), read by the services that talk to
    /// the servers.
    /// </summary>
    public static class AppSession
    {
        private static volatile ClientSession _current;

        public static void Start(ClientSession session)
        {
            _current = session;
            AuthInfo.SetCurrent(session?.GetAuthInfo());
        }

        public static ClientSession GetCurrentSession() => _current;

        public static ClientSession GetConnectionInfo() => _current;

        public static NetworkProtocol GetNetworkProtocol() => _current?.GetNetworkProtocol() ?? NetworkProtocol.Tcp;

        public static ConfigRequestContext GetConfigRequestContext() => new ConfigRequestContext(_current);

        /// <summary>The current login's request context; null before a login.</summary>
        public static ConfigRequestContext GetRequestContext() => _current == null ? null : new ConfigRequestContext(_current);

        /// <summary>The user of the current login (its name and password hash, as the servers sign it in); null before a login.</summary>
        public static Gardalor.Config.User GetCurrentUser()
        {
            var authInfo = _current?.GetAuthInfo();
            return authInfo == null ? null : new Gardalor.Config.User { Name = authInfo.UserName, PassHash = authInfo.Password, IsExternal = authInfo.IsExternalUser };
        }
    }

    /// <summary>Who asks for the config, and from which server address.</summary>
    public class ConfigRequestContext
    {
        private readonly ClientSession _session;

        public ConfigRequestContext(ClientSession session)
        {
            _session = session;
        }

        public string GetServerCloudIp() => _session?.GetServerAddress();

        public string GetUserName() => _session?.UserLogin;

        public System.Guid SessionId => _session?.SessionId ?? System.Guid.Empty;

        /// <summary>The URL of the server the login connected to.</summary>
        public string GetServerUrl() => _session?.GetServerAddress();

        public AuthInfo GetAuthInfo() => _session?.GetAuthInfo();

        public NetworkProtocol GetNetworkProtocol() => _session?.GetNetworkProtocol() ?? NetworkProtocol.Tcp;

        /// <summary>The host of the server's URL.</summary>
        public string Ip => ServerUri?.Host;

        /// <summary>The port of the server's URL.</summary>
        public int Port => ServerUri?.Port ?? 0;

        private System.Uri ServerUri => System.Uri.TryCreate(GetServerUrl(), System.UriKind.Absolute, out var uri) ? uri : null;
    }
}

namespace Gardalor.ServerWeb.Interfaces.Auth
{
    using AppServices;

    /// <summary>
    /// The user authentication service of the client: the current session and the context of the
    /// last successful login (both the session <see cref="AppSession"/> holds).
    /// </summary>
    public class ArchiveServices
    {
        public ClientSession CurrentSession() => AppSession.GetCurrentSession();

        public ClientSession GetLastLoginSuccessLoginContext() => AppSession.GetCurrentSession();
    }
}
