/*
 * Answers the getarchiveurl request through RtspUrlProcessorBase, and overrides only the transport
 * choice below.
 */
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;

namespace RequestProcessors
{
    [Gardalor.ClientServer.RawRequestProcessorRegInfo(RequestProcessorType = typeof(ArchiveUrlRequestProcessor)
                              , RequestName = "getarchiveurl", NeedAuth = false)]
    internal class ArchiveUrlRequestProcessor : RtspUrlProcessorBase
    {
        #region Overrides

        /// <summary>
        /// Returning true is the only difference from LiveUrlRequestProcessor, which returns false;
        /// the base class decides what the flag changes.
        /// </summary>
        protected override bool UseTcpTransport()
        {
            return true;
        }

        #endregion

        #region Construct
        public ArchiveUrlRequestProcessor(IChannelsConfigReader channelsConfigReader, IServerSettingsCache settingsCache, ILicenseParametersReader licenseParametersReader
                                  , ISingleServerConfigReader serverConfigReader, IServersConfigReader serversConfigReader)
            : base(channelsConfigReader, settingsCache, licenseParametersReader, serverConfigReader, serversConfigReader)
        {
        }

        #endregion
    }
}
