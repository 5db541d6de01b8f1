/*
 * Base for asynchronous discovery of device capabilities: it stores the connection parameters,
 * builds a network credential from the login when one is given, and leaves the Begin/End discovery
 * pair to subclasses.
 */
using System;
using System.Net;

namespace Mp4Boxes
{
    public abstract class DeviceCapabilityReader : IDiscoveryOperation
    {
        protected readonly SyncLockToken Gate = new SyncLockToken();
        protected Gardalor.RealTimeFrameProviding.ConnectionParameters Parameters;
        protected NetworkCredential Credential;

        protected DeviceCapabilityReader(Gardalor.RealTimeFrameProviding.ConnectionParameters parameters)
        {
            Parameters = parameters;

            // A null or empty login leaves Credential null, so subclasses see no credential for
            // such connections.
            if (!string.IsNullOrEmpty(parameters.Login))
            {
                Credential = new NetworkCredential(parameters.Login, parameters.Password);
            }
        }

        public abstract IAsyncResult BeginDiscover(AsyncCallback callback, object state);

        public abstract Gardalor.IpDevices.DeviceCapabilities EndDiscover(IAsyncResult asyncResult);
    }
}
