/*
 * Read-only lookup of external port information by port number, backed by a dictionary that the
 * caller supplies.
 */
namespace Gardalor.Common
{
    public class ExternalPortInfoIndexer
    {
        private readonly System.Collections.Generic.Dictionary<int, Gardalor.RealTimeFrameProviding.ExternalNetworkPortInfo> _hostPortDescriptors;

        public Gardalor.RealTimeFrameProviding.ExternalNetworkPortInfo this[int portNumber]
        {
            get
            {
                // A missing port yields a new ExternalNetworkPortInfo(portNumber, false) that is
                // never stored, so looking up absent port 80 twice returns two separate instances.
                return !_hostPortDescriptors.ContainsKey(portNumber) ? new Gardalor.RealTimeFrameProviding.ExternalNetworkPortInfo(portNumber, false) : _hostPortDescriptors[portNumber];
            }
        }

        /// <summary>
        /// Keeps the caller's dictionary reference, so later changes to it show up in lookups.
        /// </summary>
        public ExternalPortInfoIndexer(System.Collections.Generic.Dictionary<int, Gardalor.RealTimeFrameProviding.ExternalNetworkPortInfo> hostPortDescriptors)
        {
            _hostPortDescriptors = hostPortDescriptors;
        }
    }
}
