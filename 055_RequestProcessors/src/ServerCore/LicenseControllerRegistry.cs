using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>
    /// The plug-ins' licence controllers by plug-in type id. No plug-in this server loads has one (the plate
    /// recognition plug-in, 068, whose licence provider would be it, is not loaded), so none is found.
    /// </summary>
    public class LicenseControllerRegistry
    {
        public bool TryGetController(Guid pluginTypeId, out Logging.ILicenseController controller)
        {
            controller = null;
            return false;
        }
    }
}

namespace Logging
{
    /// <summary>A plug-in's licence: activates a licence (a trial) of the kind the info names.</summary>
    public interface ILicenseController
    {
        void ActivateLicense(PluginLicenseInfo licenseInfo);

        /// <summary>The installed key's licence; false without one.</summary>
        bool TryGetLicenseInfo(out PluginLicenseInfo licenseInfo);
    }
}
