using System;
using System.Net.Sockets;
using Gardalor;
using Gardalor.Config;
using Gardalor.Network;
using Imaging;

namespace ServerConnection
{
    /// <summary>Finds the server that holds a channel (the gateway asks its own server, on loopback).</summary>
    public interface IServerForChannelResolver
    {
        Guid GetServerForChannel(Guid channelId);
    }

    /// <summary>The server of a channel as the config names it: the channel's attached server.</summary>
    public class ConfigServerForChannelResolver : IServerForChannelResolver
    {
        private readonly ICommonConfigReader _configReader;

        public ConfigServerForChannelResolver(ICommonConfigReader configReader)
        {
            _configReader = configReader;
        }

        public ICommonConfigReader ConfigReader => _configReader;

        public Guid GetServerForChannel(Guid channelId)
        {
            var config = _configReader.GetCommonConfig();
            var server = config == null ? null : config.GetServerByChannel(channelId);
            return server == null ? Guid.Empty : server.Id;
        }
    }

    /// <summary>Sends requests to the main server over the info channel.</summary>
    public class RequestSender
    {
    }

    /// <summary>
    /// Where the gateway's own requests to a server are read from and sent through. An instance sends one
    /// typed request about a channel to the channel's server (as the config names it, else the gateway's own
    /// server on loopback) over its request port, and reads the objects answered; an exception answered is
    /// thrown.
    /// </summary>
    public class ServerRequestReader : IDisposable
    {
        public static IServerForChannelResolver ServerForChannelResolver { get; set; }
        public static RequestSender RequestSender { get; set; }

        private readonly TcpClient _client;
        private readonly System.IO.Stream _stream;

        public ServerRequestReader(Gardalor.ClientServer.ServerRequest request)
        {
            var configReader = (ServerForChannelResolver as ConfigServerForChannelResolver)?.ConfigReader;
            var server = configReader == null ? null : new ChannelsConfigReader(configReader).ExtractProxyConnectionParameters(request.ChannelId);
            if (server == null)
                throw new GardalorException("No server known for the channel " + request.ChannelId);
            _client = new TcpClient();
            if (!_client.ConnectAsync(server.Host, server.Port).Wait(5000))
            {
                _client.Close();
                throw new TimeoutException("Connecting to the server " + server.Host + ":" + server.Port + " timed out");
            }
            _stream = _client.GetStream();
            _stream.ReadTimeout = request.TimeoutMs;
            RequestFraming.WriteObject(_stream, request);
        }

        /// <summary>The next object the server answered; null once it has answered all.</summary>
        public object GetNextObject()
        {
            if (!RequestFraming.TryReadObject(_stream, out var answer))
                return null;
            if (answer is Exception error)
                throw error;
            return answer;
        }

        public void Dispose()
        {
            _client.Close();
        }
    }

    /// <summary>
    /// The gateway's info channel to its own server: the address it was configured with and whether the
    /// server answered on it (a TCP connection on loopback).
    /// </summary>
    public static class ForLocalGatewayResolver
    {
        private static readonly object Sync = new object();

        public static string Host { get; private set; }
        public static int Port { get; private set; }
        public static NetworkProtocol Protocol { get; private set; }
        public static bool IsConnected { get; private set; }

        public static void Reset()
        {
            lock (Sync)
            {
                Host = null;
                Port = 0;
                IsConnected = false;
            }
        }

        public static void Configure(string host, int port, NetworkProtocol protocol, CommonConfig config)
        {
            lock (Sync)
            {
                Host = host;
                Port = port;
                Protocol = protocol;
            }
        }

        /// <summary>Connects to the configured server; a refused connection throws SocketException.</summary>
        public static void Connect(CommonConfig config, AuthInfo authInfo)
        {
            lock (Sync)
            {
                using (var client = new TcpClient())
                {
                    var connecting = client.BeginConnect(Host, Port, null, null);
                    if (!connecting.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(3)))
                        throw new SocketException((int)SocketError.TimedOut);
                    client.EndConnect(connecting);
                }
                IsConnected = true;
            }
        }
    }

    /// <summary>The connection channels to servers, with the user each one signs in as.</summary>
    public static class NetworkProtocolProvider
    {
        private static readonly System.Collections.Generic.List<Tuple<MacroscopServerConnectionChannel, User>> Channels =
            new System.Collections.Generic.List<Tuple<MacroscopServerConnectionChannel, User>>();

        public static void Register(MacroscopServerConnectionChannel channel, User user)
        {
            lock (Channels)
            {
                Channels.RemoveAll(c => c.Item1.Host == channel.Host && c.Item1.Port == channel.Port);
                Channels.Add(Tuple.Create(channel, user));
            }
        }

        /// <summary>The protocol the gateway reaches servers by: the program's app setting "NetworkProtocol"
        /// (a NetworkProtocol name), TCP where it names none.</summary>
        public static NetworkProtocol GetProtocolFromAppConfig()
        {
            NetworkProtocol protocol;
            var setting = System.Configuration.ConfigurationManager.AppSettings["NetworkProtocol"];
            return Enum.TryParse(setting, true, out protocol) ? protocol : NetworkProtocol.Tcp;
        }
    }

    /// <summary>How the gateway reaches one server: address, protocol and sign-in.</summary>
    public class MacroscopServerConnectionChannel
    {
        public MacroscopServerConnectionChannel(string host, int port, NetworkProtocol protocol, string login, string passHash,
            UserType userType, AuthenticationMode authenticationMode)
        {
            Host = host;
            Port = port;
            Protocol = protocol;
            Login = login;
            PassHash = passHash;
            UserType = userType;
            AuthenticationMode = authenticationMode;
        }

        public string Host { get; }
        public int Port { get; }
        public NetworkProtocol Protocol { get; }
        public string Login { get; }
        public string PassHash { get; }
        public UserType UserType { get; }
        public AuthenticationMode AuthenticationMode { get; }
    }
}

namespace ServerConnection
{
    /// <summary>How a connection signs in: with the system's own users, or through Active Directory.</summary>
    public enum AuthenticationMode
    {
        Gardalor,
        ActiveDirectory
    }
}
