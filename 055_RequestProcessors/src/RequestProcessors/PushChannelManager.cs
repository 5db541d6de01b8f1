/*
 * Keeps at most one PushChannelAgent per channel id, built from the channel's configuration, and
 * starts, stops and restarts these agents. Start, stop and both event handlers take the same lock
 * around the dictionary; because C# locks are reentrant, StopAll can call StopChannel and
 * OnAgentFailed can call StartChannel on the same thread. Each agent gets both handlers before it
 * starts: a failure removes it and starts a fresh agent for the channel after five seconds, while
 * a normal stop only removes it.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.Push;
using Gardalor.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;


using ChannelFullConfig = ServerCore.ChannelFullConfig;
namespace RequestProcessors
{
    public class PushChannelManager
    {
        /// <summary>
        /// Returns a new list each time, so callers cannot change the agent map through it.
        /// </summary>
        public List<Guid> ChannelIds => new List<Guid>(_agents.Keys);

        private readonly string _login;
        private readonly string _password;
        private readonly IChannelsConfigReader _channelsConfigReader;
        private readonly string _serverAddress;

        private readonly object _syncRoot = new object();
        private readonly Dictionary<Guid, PushChannelAgent> _agents =
            new Dictionary<Guid, PushChannelAgent>();

        private readonly Logging.Logger _logger;
        
        public PushChannelManager(IChannelsConfigReader channelsConfigReader, string serverAddress, string login, string password)
        {
            if (channelsConfigReader == null)
            {
                throw new ArgumentNullException(nameof(channelsConfigReader));
            }

            _channelsConfigReader = channelsConfigReader;
            _serverAddress = serverAddress;
            _login = login;
            _password = password;
            _logger = ServerCore.LoggerFactory.GetLogger("PushAgentServer");
        }
        
        public void StartChannel(Guid channelId)
        {
            lock (_syncRoot)
            {
                // A channel missing from the configuration is only logged; no agent is created.
                ChannelFullConfig config = _channelsConfigReader.FindChannelConfig(channelId);
                if (config == null)
                {
                    _logger.Info(string.Format("Attention!Channel {0} Does not exist in the configuration.Unable to run data transmission via a push channel.", channelId));
                    return;
                }

                SecChannel channel = config.ChDef;
                // A second start for a running channel is ignored with a log line, keeping one
                // agent per id.
                if (_agents.ContainsKey(channelId))
                {
                    _logger.Info(string.Format("Attention!Channel {0} c Id {1} already running.Re-launch canceled.", channel.Name, channel.Id));
                    return;
                }

                PushChannelAgent agent = new PushChannelAgent($"PushAgent {channel.Name}", _serverAddress, _login, _password, channel);
                // The agent is put in the map and given its handlers before Start, so an early
                // stop or failure finds it registered.
                _agents.Add(channelId, agent);
                agent.AddStoppedHandler(OnAgentStopped);
                agent.AddFailedHandler(OnAgentFailed);
                agent.Start();
                _logger.Info(string.Format("Channel {0} c Id {1} Starts.", channel.Name, channel.Id));
            }
        }

        public void StopChannel(Guid channelId)
        {
            lock (_syncRoot)
            {
                // Config is looked up only for logging; a running channel removed from the
                // configuration is still stopped and dropped from the map.
                ChannelFullConfig config = _channelsConfigReader.FindChannelConfig(channelId);
                if (config == null)
                {
                    PushChannelAgent orphan;
                    if (_agents.TryGetValue(channelId, out orphan))
                    {
                        orphan.Stop();
                        _agents.Remove(channelId);
                        return;
                    }
                    _logger.Info(string.Format("Attention!Channel {0} Does not exist in the configuration.Unable to stop the transfer of data through the Push channel.", channelId));
                    return;
                }

                SecChannel channel = config.ChDef;
                if (!_agents.ContainsKey(channelId))
                {
                    _logger.Info(string.Format("Attention!Channel {0} c Id {1} Not launched.", channel.Name, channel.Id));
                    return;
                }

                // If the agent's stopped handler has already removed the entry, Remove just
                // returns false.
                _agents[channelId].Stop();
                _agents.Remove(channelId);
                _logger.Info(string.Format("Channel {0} c Id {1} remaining.", channel.Name, channel.Id));
            }
        }

        public void StopAll()
        {
            lock (_syncRoot)
            {
                // The keys are copied first because StopChannel removes entries, and changing a
                // Dictionary while enumerating its keys throws.
                foreach (Guid guid in _agents.Keys.ToList())
                {
                    StopChannel(guid);
                }
            }
        }

        private void OnAgentFailed(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                PushChannelAgent agent = sender as PushChannelAgent;
                if (agent != null)
                {
                    ChannelFullConfig config = _channelsConfigReader.FindChannelConfig(agent.ChannelId);
                    // Without a configuration the channel is not restarted; only a log line is
                    // written.
                    if (config == null)
                    {
                        _logger.Info(string.Format("Attention!Push Channel with ID {0} ended with an error, however Channel {1} Does not exist in the configuration.Unable to restart the push channel.", agent.ChannelId, agent.ChannelId));
                        return;
                    }

                    SecChannel channel = config.ChDef;
                    _logger.Info(string.Format("Push Canal {0} with id {1} Ended with an error.Attempting to restart the canal.", channel.Name, channel.Id));
                    if (_agents.ContainsKey(agent.ChannelId))
                    {
                        _agents.Remove(agent.ChannelId);
                    }
                    // The five-second pause happens while the lock is held, so start and stop
                    // calls from other threads wait until the restart is done.
                    Thread.Sleep(5000);
                    // The id was removed above, so StartChannel builds a new agent instead of
                    // reporting the channel as already running.
                    StartChannel(agent.ChannelId);
                }
            }
        }

        private void OnAgentStopped(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                PushChannelAgent agent = sender as PushChannelAgent;
                // Only the entry for this sender's channel id is dropped; senders of other types
                // are ignored.
                if (agent != null && _agents.ContainsKey(agent.ChannelId))
                {
                    _agents.Remove(agent.ChannelId);
                }
            }
        }
    }
}
