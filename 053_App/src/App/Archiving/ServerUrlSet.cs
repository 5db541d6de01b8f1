/*
 * Collects distinct server URL sets. When none have been added, GetServerUrls returns a single
 * entry built from the current session's server address.
 */
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer;
using DeviceTypes;

namespace App.Archiving
{
    internal class ServerUrlSet : IServerUrlSource, IArchiveServerLocator
    {
        private readonly HashSet<ServerUrls> _serverUrls;

        public ServerUrlSet()
        {
            _serverUrls = new HashSet<ServerUrls>();
        }

        public void AddServerUrl(ServerUrls serverUrls)
        {
            if (_serverUrls.Contains(serverUrls))
                return;
            _serverUrls.Add(serverUrls);
        }

        public List<ServerUrls> GetServerUrls()
        {
            if (_serverUrls.Any())
            {
                return _serverUrls.ToList();
            }

            // The fallback entry is not stored, so the first AddServerUrl call replaces it in
            // later results.
            ServerUrls defaultUrls = new ServerUrls(AppServices.AppSession.GetConnectionInfo().GetServerAddress());
            return new List<ServerUrls> {defaultUrls};
        }
    }
}
