/*
 * Declares a background worker that requests the details a peer client needs to connect to a
 * server, sending the server address and id, account credentials and the client's own connection
 * info.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.DataTransferObjects;

namespace PeerConnectionManagement
{
  internal interface IPeerServerInfoProvider : Contracts.IBackgroundWorker
  {
    Task<CloudResponse<PeerServerConnectionInfoForClient>> RequestServerConnectionAsync(string serverAddress, CloudAccountCredentials credentials, Guid serverId, PeerClientConnectionInfo clientConnectionInfo);
  }
}
