/*
 * Holds the last cloud connection information pushed through OnUserConnectionInfo and answers
 * queries about it. GetConnectionInfo and HasServerUrl throw InvalidOperationException until the
 * first push, whereas IsCloudOnly returns false in that case.
 */
using System;
using System.Linq;

using Gardalor.CloudIntegration.DataTransferObjects;

namespace PeerConnectionManagement
{
    internal class CloudConnectionStore: CloudMergeUtilities.IConnectionInfoHolder,
                                             Contracts.IBackgroundWorker,
                                             IUserConnectionListener
    {
        private CloudUserConnectionInformation connectionInfo;
        private bool isSaved;

        public bool IsSaved()
        {
            return this.isSaved;
        }

        private void SetSaved(bool value)
        {
            this.isSaved = value;
        }

        public bool IsCloudOnly()
        {
            if (!this.IsSaved())
            {
                return false;
            }
            // Cloud-only means the saved information carries no main server data.
            return !(this.connectionInfo.MainServerConnectionInformation != null);
        }

        public CloudUserConnectionInformation GetConnectionInfo()
        {
            this.EnsureSaved();
            return this.connectionInfo;
        }

        public bool HasServerUrl(string serverUrl)
        {
            this.EnsureSaved();
            // Compares with ordinal, case-sensitive string equality against each listed system's
            // ServerUrl.
            return this.connectionInfo.SystemsInformation.Any((CloudSystemInfo info) => info.ServerUrl == serverUrl);
        }

        public void OnUserConnectionInfo(CloudUserConnectionInformation info)
        {
            // A later call replaces the stored information, and the saved flag stays true.
            this.connectionInfo = info;
            this.SetSaved(true);
        }

        private void EnsureSaved()
        {
            if (!this.IsSaved())
            {
                throw new InvalidOperationException("CloudUserConnectionInformation not saved");
            }
        }
    }
}
