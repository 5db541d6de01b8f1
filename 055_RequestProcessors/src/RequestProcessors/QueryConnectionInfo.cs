/*
 * Holds an immutable record of a query id, the connection id it belongs to and a flag, as built by
 * the channel registry when listing a connection's queries.
 */
using System;

namespace RequestProcessors
{
    internal class QueryConnectionInfo
    {
        private readonly Guid _queryId;
        private readonly Guid _connectionId;
        private readonly bool _isLocal;

        public QueryConnectionInfo(Guid queryId, Guid connectionId, bool isLocal)
        {
            _queryId = queryId;
            _connectionId = connectionId;
            _isLocal = isLocal;
        }

        public Guid GetQueryId() => _queryId;

        public Guid GetConnectionId() => _connectionId;

        public bool GetIsLocal() => _isLocal;
    }
}
