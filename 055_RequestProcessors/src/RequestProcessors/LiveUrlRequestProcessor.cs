/*
 * Answers the getliveurl request through RtspUrlProcessorBase, and overrides only the transport
 * choice below.
 */
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;

namespace RequestProcessors
{
    [Gardalor.ClientServer.RawRequestProcessorRegInfo(RequestProcessorType = typeof(LiveUrlRequestProcessor)
                              , RequestName = "getliveurl", NeedAuth = false)]
    internal class LiveUrlRequestProcessor : RtspUrlProcessorBase
    {
        #region Overrides

        /// <summary>
        /// Returning false is the only difference from ArchiveUrlRequestProcessor, which returns
        /// true; the base class decides what the flag changes.
        /// </summary>
        protected override bool UseTcpTransport()
        {
            return false;
        }

        #endregion

        #region Construct

        public LiveUrlRequestProcessor(IChannelsConfigReader channelsConfigReader, IServerSettingsCache settingsCache, ILicenseParametersReader licenseParametersReader
                                  , ISingleServerConfigReader serverConfigReader, IServersConfigReader serversConfigReader)
            : base(channelsConfigReader, settingsCache, licenseParametersReader, serverConfigReader, serversConfigReader)
        {
        }

        #endregion
    }
}
