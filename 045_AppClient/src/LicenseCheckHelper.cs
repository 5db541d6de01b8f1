using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace App.Client
{
    /// <summary>
    /// The licence check of a new common config for this server: the enabled channels it binds to
    /// the server and the channels it reserves there must fit the licence; no licence allows none.
    /// </summary>
    internal static class LicenseCheckHelper
    {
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
