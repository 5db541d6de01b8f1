using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer.RemoteClientControl;

namespace RequestProcessors
{
    /// <summary>
    /// Maps server session, then user Id, then the set of client Ids. Every public member locks
    /// m_SyncObj.
    /// </summary>
    internal class ClientConnectionRegistry : IRemoteClientRepository
    {
        public List<Guid> FindIdsByName(string sessionId)
        {
            lock (m_SyncObj)
            {
                if (!m_RestServerSessionToClientSessions.ContainsKey(sessionId))
                    return new List<Guid>();
                // Client Ids of all users in the session, with duplicates removed. An unknown
                // session gives an empty list.
                return m_RestServerSessionToClientSessions[sessionId].SelectMany(serverClientConnections => serverClientConnections.Value).Distinct().ToList();
            }
        }

	    public List<RemoteConnectionInfo> GetConnections(Guid userId)
	    {
	        lock (m_SyncObj)
	        {
	            var result = new List<RemoteConnectionInfo>();

	            foreach (var serverSessionClientsConnectionsKV in m_RestServerSessionToClientSessions)
	            {
	                if (!serverSessionClientsConnectionsKV.Value.TryGetValue(userId, out var clientIds))
	                    continue;

	                var userSessions = clientIds.Select(clientId => new RemoteConnectionInfo(clientId, serverSessionClientsConnectionsKV.Key));

	                result.AddRange(userSessions);
	            }

	            return result;
	        }
        }

	    /// <summary>
	    /// Creates missing session and user entries, then adds the client. Returns false when the
	    /// client was already present in that user's set.
	    /// </summary>
	    public bool IsConnectionOwned(string serverSession, Guid clientId, Guid userId)
		{
			lock (m_SyncObj)
			{
				if (!m_RestServerSessionToClientSessions.ContainsKey(serverSession))
					m_RestServerSessionToClientSessions[serverSession] = new Dictionary<Guid, HashSet<Guid>>();
				if (!m_RestServerSessionToClientSessions[serverSession].ContainsKey(userId))
					m_RestServerSessionToClientSessions[serverSession][userId] = new HashSet<Guid>();

				return m_RestServerSessionToClientSessions[serverSession][userId].Add(clientId);
			}
		}

		/// <summary>
		/// Removes the client, then prunes the user entry and the session entry once each is empty.
		/// Unknown sessions or users are ignored.
		/// </summary>
		public void RegisterConnection(string serverSession, Guid clientId, Guid userId)
		{
			lock (m_SyncObj)
			{
				if (!m_RestServerSessionToClientSessions.ContainsKey(serverSession))
					return;

				if (!m_RestServerSessionToClientSessions[serverSession].ContainsKey(userId))
					return;

				m_RestServerSessionToClientSessions[serverSession][userId].Remove(clientId);
				if (m_RestServerSessionToClientSessions[serverSession][userId].Count == 0)
					m_RestServerSessionToClientSessions[serverSession].Remove(userId);
				if (m_RestServerSessionToClientSessions[serverSession].Count == 0)
					m_RestServerSessionToClientSessions.Remove(serverSession);
			}
        }

	    /// <summary>
	    /// Drops the user from each listed session and removes a session once it has no users left.
	    /// </summary>
	    public void UpdateNames(List<string> serverSessions, Guid userId)
	    {
	        lock (m_SyncObj)
	        {
	            foreach (var serverSession in serverSessions)
	            {
	                if (!m_RestServerSessionToClientSessions.ContainsKey(serverSession))
	                    continue;

	                if (!m_RestServerSessionToClientSessions[serverSession].ContainsKey(userId))
	                    continue;

	                m_RestServerSessionToClientSessions[serverSession].Remove(userId);
	                if (m_RestServerSessionToClientSessions[serverSession].Count == 0)
	                    m_RestServerSessionToClientSessions.Remove(serverSession);
	            }
	        }
	    }

	    public void RemoveAllConnections(Guid userId)
	    {
	        lock (m_SyncObj)
	        {
	            // Unlike the other removals, this leaves session entries with no users in the map.
	            foreach (var serverSessionToClientSession in m_RestServerSessionToClientSessions.Values)
	                serverSessionToClientSession.Remove(userId);
	        }
	    }

	    public void AddConnections(Guid serverGuid, IEnumerable<RemoteConnectionInfo> restConnectionsInfo)
	    {
	        lock (m_SyncObj)
	        {
	            // Re-entering m_SyncObj inside IsConnectionOwned is allowed because C# locks are
	            // reentrant. Here UserName is used as the session key and serverGuid as the user
	            // key. The return value is ignored.
	            foreach (var restConnectionInfo in restConnectionsInfo)
	            {
	                IsConnectionOwned(restConnectionInfo.UserName, restConnectionInfo.ClientId, serverGuid);
	            }
	        }
	    }

		private readonly Dictionary<string, Dictionary<Guid, HashSet<Guid>>> m_RestServerSessionToClientSessions =
			new Dictionary<string, Dictionary<Guid, HashSet<Guid>>>();

		private readonly object m_SyncObj = new object();
	}
}
