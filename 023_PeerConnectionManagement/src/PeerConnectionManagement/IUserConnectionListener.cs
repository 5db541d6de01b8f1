/*
 * Background worker contract that receives cloud user connection information through one callback.
 */
using Gardalor.CloudIntegration.DataTransferObjects;
using Contracts;

namespace PeerConnectionManagement
{
    internal interface IUserConnectionListener : IBackgroundWorker
    {
        void OnUserConnectionInfo(CloudUserConnectionInformation connectionInformation);
    }
}
