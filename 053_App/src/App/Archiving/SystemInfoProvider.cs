/*
 * Records the system name under each saved config's id and maps every server in that config to the
 * system, so callers can go from a server id to a system id to a name. Unknown ids throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using DeviceTypes;

namespace App.Archiving
{
    public class SystemInfoProvider : IConfigStore, ISystemInfoProvider, IArchiveServerLocator
    {
        private readonly Dictionary<Guid, string> _systemNames = new Dictionary<Guid, string>();
        private readonly Dictionary<Guid, Guid> _systemIdsByServer = new Dictionary<Guid, Guid>();

        public Guid GetSystemIdByServer(Guid serverId)
        {
            if (!_systemIdsByServer.ContainsKey(serverId))
                throw new InvalidOperationException($"Unable to get a system ID for ID ={serverId}. {{E18C0363-A6B6-466E-9867-EBA8B68BEB9B}}");
            return _systemIdsByServer[serverId];
        }

        public string GetSystemName(Guid systemId)
        {
            if (!_systemNames.ContainsKey(systemId))
                throw new InvalidOperationException($"Unable to get the name of the ID ={systemId}. {{E18C0363-A6B6-466E-9867-EBA8B68BEB9A}}");
            return _systemNames[systemId];
        }

        public void SaveConfig(string systemName, CommonConfig config)
        {
            Guid systemId = config.Id;

            IEnumerable<Guid> serverIds = config.Servers.Select(s => s.Id);

            // The first name saved for a system id is kept: saving config S as "North" and then as
            // "South" leaves "North".
            if (!_systemNames.ContainsKey(systemId))
            {
                _systemNames.Add(systemId, systemName);
            }

            foreach (Guid serverId in serverIds)
            {
                // A server already mapped keeps its first system, even if a later config for
                // another system lists it.
                if (!_systemIdsByServer.ContainsKey(serverId))
                {
                    _systemIdsByServer.Add(serverId, systemId);
                }
            }
        }
    }
}
