extern alias a010;
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace App.Client
{
    /// <summary>
    /// The licence check of a new common config for this server (010's, which the client's config
    /// validation uses too): the enabled channels it binds to the server and the channels it reserves
    /// there must fit the licence; no licence allows none.
    /// </summary>
    internal static class LicenseCheckHelper
    {
        public static List<string> GetLicErrorsForServer(LicParams licence, CommonConfig config, Guid serverId) =>
            a010::Gardalor.Config.LicenseCheckHelper.GetLicErrorsForServer(licence, config, serverId);
    }
}
