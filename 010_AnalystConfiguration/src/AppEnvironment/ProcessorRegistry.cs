using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ProcessorRegistry
    {
        /// <summary>The info-channel request workers running on this server (clients taking its events), by id.</summary>
        public static IEnumerable<KeyValuePair<Guid, Gardalor.Scenario.Value>> GetActiveChannelRequestWorkers()
        {
            lock (ChannelRequestWorkers)
                return new List<KeyValuePair<Guid, Gardalor.Scenario.Value>>(ChannelRequestWorkers);
        }

        public static readonly Dictionary<Guid, Gardalor.Scenario.Value> ChannelRequestWorkers = new Dictionary<Guid, Gardalor.Scenario.Value>();
        public static Dictionary<Guid, ClientSession> GetAllSessions()
        {
            lock (Sessions)
                return new Dictionary<Guid, ClientSession>(Sessions);
        }

        /// <summary>The client sessions open on this server, by id.</summary>
        public static readonly Dictionary<Guid, ClientSession> Sessions = new Dictionary<Guid, ClientSession>();
    }

    /// <summary>One client connected to this server; its event translator is the info channel of the client.</summary>
    public class ClientSession
    {
        private readonly object _eventTranslator;

        public ClientSession(object eventTranslator)
        {
            _eventTranslator = eventTranslator;
        }

        public object GetEventTranslator() => _eventTranslator;
    }
}
