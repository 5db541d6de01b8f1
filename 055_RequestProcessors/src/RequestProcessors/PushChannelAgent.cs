/*
 * Runs one push connection for a single channel as a worker state machine: each ProcessState call
 * takes one step, from NoConnection (close and wait) to ConnectToDevice (handshake with the
 * server) to Active (read and answer one command). Server commands can redirect the agent to
 * another host, ask for credentials or the channel definition, or request a stream, which a
 * TargetStreamer serves on its own session. The host and port fields are handed to each new
 * TargetStreamer, so a redirect also changes where later streams connect.
 */
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Push;
using Gardalor.Util;
using Gardalor.Config;
using Gardalor.Rtsp;
using System;
using System.Threading;

namespace RequestProcessors
{
    /// <summary>
    /// PushAgent
    /// Instance allocated per virtual channel
    /// </summary>
    public class PushChannelAgent : ServerCore.WorkerAgentBase
    {
        private string _serverHost;
        private int _serverPort;
        private readonly Guid _channelId;
        private readonly string _login;
        private readonly string _password;

        /// <summary>
        /// Starts in NoConnection, so the first pass closes everything and waits before the first
        /// connect.
        /// </summary>
        private PushAgentState _state = PushAgentState.NoConnection;
        private readonly ServerCore.PushSession _session;

        private TargetStreamer _streamer;
        private readonly PushChannelDefinition _channelDefinition;

        public Guid ChannelId
        {
            get { return _channelId; }
        }
    
        /// <summary>
        /// Pause in milliseconds before every reconnect attempt, taken in the NoConnection state.
        /// </summary>
        private int _reconnectDelayMs = 500;

        public PushChannelAgent(string name, string serverAddress, string login, string password, SecChannel channel)
            : base(name, true)
        {
            // The address must be "host:port": a missing port makes the index throw and a
            // non-numeric port makes int.Parse throw. For "host:9000" the host is "host" and the
            // port 9000.
            string host = serverAddress.Split(':')[0];
            int port = int.Parse(serverAddress.Split(':')[1]);

            _login = login;
            _password = password;
            _channelId = channel.Id;

            _session = new ServerCore.PushSession();
            SetServerAddress(host, port);
            // A broken link fails the worker, so the manager starts the channel's agent again.
            MaxFailedPasses = 1;
            // A channel's config may keep no settings of a stream (then its format is unknown).
            Func<StreamTypes, object> format = type => channel.StreamsSettings.TryGetValue(type, out var settings) ? (object)settings.Parameters?.StreamFormat : null;

            _channelDefinition = new PushChannelDefinition
            {
                ChannelId = channel.Id,
                ChannelName = channel.Name,
                UseAlternativeStream = channel.UseAlternativeStreams,
                Login = channel.Login,
                Password = channel.Password,
                DevTypeId = channel.DevTypeId,
                PushDeviceChannel = true,
                MainStreamFormat = format(StreamTypes.Main),
                AltStreamFormat = format(StreamTypes.Alternative),
                SecondAltStreamFormat = format(StreamTypes.SecondAlternative),
                ThirdAltStreamFormat = format(StreamTypes.ThirdAlternative)
            }; 
        }

        protected override void ProcessState()
        {
            switch (_state)
            {
                case PushAgentState.NoConnection:
                    CloseAll(); // Close everything regardless
                    Thread.Sleep(_reconnectDelayMs);
                    _state = PushAgentState.ConnectToDevice;
                    break;
                case PushAgentState.ConnectToDevice:
                    // An exception from any handshake step leaves _state at ConnectToDevice and
                    // propagates to the worker base.
                    _session.Connect(_serverHost, _serverPort);
                    _session.SendChannelId(_channelId);
                    // A refused acknowledgement sends the agent back to NoConnection, so the next
                    // pass closes the session and retries after the delay.
                    if (!_session.ReadAck())
                    {
                        _state = PushAgentState.NoConnection;
                        return;
                    }
                    _session.SendState(ConnectionState.AwaitingCommand);
                    _state = PushAgentState.Active;
                    break;
                case PushAgentState.Active:
                    PushCommand command = ProcessCommand();
                    // Only Redirect changes state; Error and the other commands keep the agent
                    // Active and reading. The next NoConnection pass closes the old session before
                    // connecting to the host set in ProcessCommand.
                    if (command == PushCommand.Redirect)
                    {
                        _state = PushAgentState.NoConnection;
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps the four-letter command tokens; any other text, including null, yields Error.
        /// </summary>
        private PushCommand ParseCommand(string text)
        {
            switch (text)
            {
                case "sett":
                    return PushCommand.Configuration;
                case "cnct":
                    return PushCommand.Connect;
                case "redr":
                    return PushCommand.Redirect;
                case "auth":
                    return PushCommand.Authenticate;
                default:
                    return PushCommand.Error;
            }
        }

        private PushCommand ProcessCommand()
        {
            string text = _session.Read();
            PushCommand command = ParseCommand(text);
            if (command == PushCommand.Redirect)
            {
                // A redirect carries only the new host, read right after the command; the port
                // stays the same.
                string host = _session.Read();
                SetServerAddress(host, _serverPort);
            }
            if (command == PushCommand.Authenticate)
            {
                _session.SendCredentials(_login, _password);
                // A refused credentials or configuration acknowledgement turns the result into
                // Error, which the caller handles like any other non-Redirect command.
                if (!_session.ReadAck())
                {
                    command = PushCommand.Error;
                }
            }
            if (command == PushCommand.Configuration)
            {
                _session.Send(_channelDefinition);
                if (!_session.ReadAck())
                {
                    command = PushCommand.Error;
                }
            }
            // Each Connect creates a new TargetStreamer with its own session; the earlier streamer
            // is stopped first.
            if (command == PushCommand.Connect)
            {
                // The request id read here goes to the new streamer, which sends it back on its
                // own session.
                var request = ((PushRequest) _session.Read());
                if (_streamer != null)
                {
                    _streamer.Stop();
                }
                _streamer = new TargetStreamer(_serverHost, _serverPort, _channelId, request.Id);
                _streamer.Start();
            }
            
            return command;
        }

        private void SetServerAddress(string host, int port)
        {
            _serverHost = host;
            _serverPort = port;
        }

        private void CloseAll()
        {
            if (_streamer != null)
            {
                _streamer.Stop();
            }
            _session.Close();
        }
        
        /// <summary>
        /// The base worker is stopped first, then the streamer and session are closed.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            CloseAll();
        }
    }
}
