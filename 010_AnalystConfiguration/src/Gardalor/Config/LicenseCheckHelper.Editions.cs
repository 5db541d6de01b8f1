using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
    /// <summary>
    /// A server's licence against a config: the edition the licence grants (none without licence parameters),
    /// and what of the config exceeds it (the server's own config check and the client's config validation).
    /// </summary>
    public partial class LicenseCheckHelper
    {
        public static SystemEditions DetermineSystemEdition(LicParams licence)
        {
            return licence == null ? SystemEditions.Unknown : licence.SystemEdition;
        }

        /// <summary>
        /// The enabled channels the config binds to the server and the channels it reserves there must fit
        /// the licence; no licence allows none.
        /// </summary>
        public static List<string> GetLicErrorsForServer(LicParams licence, CommonConfig config, Guid serverId)
        {
            var errors = new List<string>();
            var allowedCameras = licence?.MaxCameras ?? 0;
            var allowedReserved = licence?.MaxReservedChannels ?? 0;
            var cameras = config.GetServerChannels(serverId).Count(x => !x.IsDisabled);
            var reserved = config.GetServerReservedChannels(serverId).Count(x => !x.IsDisabled);
            if (cameras > allowedCameras)
                errors.Add($"{cameras} channels on the server, the licence allows {allowedCameras}");
            if (reserved > allowedReserved)
                errors.Add($"{reserved} reserved channels on the server, the licence allows {allowedReserved}");
            return errors;
        }
    }
}
