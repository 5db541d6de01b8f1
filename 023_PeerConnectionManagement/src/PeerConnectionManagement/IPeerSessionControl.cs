/*
 * Declares a background worker that starts a peer session with credentials, port and server id,
 * and stops it asynchronously.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.DataTransferObjects;

namespace PeerConnectionManagement
{
  internal interface IPeerSessionControl : Contracts.IBackgroundWorker
  {
    Task StartSessionAsync(CloudAccountCredentials credentials, int port, Guid serverId);

    Task StopSessionAsync();

    /// <summary>
    /// Handlers get no arguments, so they learn nothing about the cause.
    /// </summary>
    event Action Disconnected;
  }
}
