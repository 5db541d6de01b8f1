/*
 * Keeps a connection to a signal server in step with the cloud settings and reconnects after the
 * session drops. UpdateSettingsAsync syncs the cloud client, stores the new settings and then
 * connects, disconnects or leaves the session as it is. A connection comes from
 * ConnectSignalServerAsync, a retry loop that UpdateSettingsAsync runs with a 10-second wait and
 * OnDisconnected runs in the background with a 60-second wait. The isConnected and isStarted flags
 * and the stored cloudSettings are shared by all these paths.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.PeerToPeer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Util.TaskUtility;
using CloudIntegration.PeerToPeer.SignalServerIntegration.Exceptions;
using CloudMergeUtilities;
using Contracts;

namespace PeerConnectionManagement
{
    internal class PeerToPeerController : PeerClientBase, IBackgroundWorker
    {
        public PeerToPeerController(IPeerSessionControl sessionControl,
            ISingleServerConfigReader configReader,
            CloudClient cloudClient,
            PeerConnection peerConnection)
        {
            this.sessionControl = sessionControl;
            this.configReader = configReader;
            this.cloudClient = cloudClient;
            this.peerConnection = peerConnection;
            // Each Disconnected event starts a background reconnect loop through OnDisconnected.
            this.sessionControl.Disconnected += OnDisconnected;
        }

        public async Task UpdateSettingsAsync(CommonConfig newConfig)
        {
            try
            {
                // Cancels the sync or connect loop of an earlier update still in flight. That call
                // then fails with a cancellation exception, which its catch block logs.
                updateCancellation?.Cancel();
                updateCancellation?.Dispose();
                updateCancellation = new CancellationTokenSource();
                await cloudClient.SynchronizeAsync(newConfig, cloudSettings, updateCancellation.Token);
                // Must run before cloudSettings is replaced on the next line, since it compares
                // the old system id with the new one.
                var systemIdChanged = cloudSettings.PeerToPeerSettings.SystemId != newConfig.CloudSettings.PeerToPeerSettings.SystemId;

                cloudSettings = newConfig.CloudSettings;
                if (!newConfig.CloudSettings.PeerToPeerSettings.IsPeerToPeerEnabled)
                {
                    await DisconnectSignalServerAsync();
                    peerConnection.CloseAllPeers(PeerCloseStatusCode.Normal);
                    return;
                }
                // With the same system id and a live session, there is nothing to reconnect.
                if (!systemIdChanged && isConnected)
                    return;
                var credentials = newConfig.CloudSettings.CloudAccountCredentials;
                var systemId = newConfig.CloudSettings.PeerToPeerSettings.SystemId;
                var serverId = configReader.TryGetServerId();
                // Waits 10 seconds between failed attempts until it connects or a newer update
                // cancels the token.
                await ConnectSignalServerAsync(credentials, systemId, serverId, 10, updateCancellation.Token);
                isStarted = true;
                // Only reached on success, so a later update finds no source to cancel.
                updateCancellation.Dispose();
                updateCancellation = null;
            }
            catch (Exception e)
            {
                FeatureFlags.PeerToPeer.Error(e, "Error during update peer to peer settings");
            }
        }

        public async Task StopPeerToPeerAsync()
        {
            // isStarted is set only after UpdateSettingsAsync connects, so this does nothing
            // before that.
            if (!isStarted)
                return;
            try
            {
                await DisconnectSignalServerAsync();
                peerConnection.CloseAllPeers(PeerCloseStatusCode.Normal);
                isStarted = false;
            }
            catch (Exception e)
            {
                FeatureFlags.PeerToPeer.Error(e, "Error during stop peer to peer");
            }
        }

        private async Task ConnectSignalServerAsync(CloudAccountCredentials credentials,
            int systemId,
            Guid serverId,
            int retrySeconds,
            CancellationToken cancelToken)
        {
            // Only SignalServerConnectionException is logged and retried. Any other exception from
            // StartSessionAsync ends the loop and goes to the caller. A cancel during the wait
            // throws from Task.Delay.
            while (!cancelToken.IsCancellationRequested)
            {
                try
                {
                    // Stops the old session first, so two sessions are never started.
                    if (isConnected)
                        await DisconnectSignalServerAsync();
                    await sessionControl.StartSessionAsync(credentials, systemId, serverId);
                    FeatureFlags.PeerToPeer.Info(
                    "Connection to signal server done successfully");
                    isConnected = true;
                    return;
                }
                catch (SignalServerConnectionException e)
                {
                    FeatureFlags.PeerToPeer.Error(e, "Error during connect to signal server.");
                    if (e.InnerException != null)
                        FeatureFlags.PeerToPeer.Error(e.InnerException,
                            "Inner exception in error connect to signal server");
                }

                // For example, 60 retry seconds gives 60000 ms.
                await Task.Delay(retrySeconds * 1000, cancelToken);
            }
        }

        private void OnDisconnected()
        {
            // Ends any earlier reconnect loop before starting a new one.
            reconnectCancellation?.Cancel();
            reconnectCancellation?.Dispose();
            reconnectCancellation = new CancellationTokenSource();
            // Uses the settings stored by the last UpdateSettingsAsync call.
            var credentials = cloudSettings.CloudAccountCredentials;
            var systemId = cloudSettings.PeerToPeerSettings.SystemId;
            var serverId = configReader.TryGetServerId();
            TaskLauncher.LaunchTask(() => ConnectSignalServerAsync(credentials, systemId, serverId, 60,
                reconnectCancellation.Token), "Exception during task execution");
        }

        private async Task DisconnectSignalServerAsync()
        {
            // Repeated calls do nothing once the session is stopped.
            if (!isConnected)
                return;
            await sessionControl.StopSessionAsync();
            FeatureFlags.PeerToPeer.Info(
            "Disconnect from signal server done successfully");
            isConnected = false;
        }

        private readonly IPeerSessionControl sessionControl;
        private readonly ISingleServerConfigReader configReader;
        private readonly CloudClient cloudClient;
        private readonly PeerConnection peerConnection;
        private bool isStarted;
        private bool isConnected;
        /// <summary>
        /// Starts as an empty object, so the first update compares against default settings.
        /// </summary>
        private CloudSettings cloudSettings = new CloudSettings();
        private CancellationTokenSource updateCancellation;
        private CancellationTokenSource reconnectCancellation;
    }
}
