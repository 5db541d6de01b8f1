using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
namespace ServerCore
{
    /// <summary>
    /// The server's edition and what it allows: the device-level features (network adapters, restart,
    /// drive hardware) belong to the appliance edition; logs and licence install to every edition.
    /// </summary>
    public static class MacroscopEditionCapabilities
    {
        public enum ServerEdition
        {
            Standard,
            Appliance
        }

        /// <summary>Set by the host at start from the licence.</summary>
        public static ServerEdition CurrentEdition { get; set; } = ServerEdition.Standard;

        public static ServerEdition GetCurrentServerEdition() => CurrentEdition;

        public static bool IsSupportNetworkInterfaces(ServerEdition edition) => edition == ServerEdition.Appliance;
        public static bool IsSupportRestart(ServerEdition edition) => edition == ServerEdition.Appliance;
        public static bool IsSupportDriveHadwareInfo(ServerEdition edition) => edition == ServerEdition.Appliance;
        public static bool IsSupportGetLogs(ServerEdition edition) => true;
        public static bool IsSupportInstallLicence(ServerEdition edition) => true;
    }
}
