/*
 * Tracks video wall licensing. UpdateLicenseState recomputes a flag from a common configuration,
 * and IsVideowallAllowed returns true for the first five minutes after construction and the flag
 * after that. The flag starts false, so later calls return false until an update succeeds.
 */
using System;
using System.Linq;
using System.Diagnostics;
using Gardalor.Config;
using AppEnvironment;

namespace AnalystConfiguration
{
	class VideowallLicenseGuard
    {
        /// <summary>
        /// 5 × 60 × 1000 = 300000 ms, compared with the stopwatch started in the constructor.
        /// </summary>
        private const long CheckLicInterval = 5 * 60 * 1000; // 5 minutes

        private bool isVideowallLicensed;

        private readonly Stopwatch uptime;
        private readonly AppSettings settings;

        public VideowallLicenseGuard(AppSettings settings)
        {
            this.settings = settings;
            isVideowallLicensed = false;
            uptime = Stopwatch.StartNew();
        }

        public void UpdateLicenseState(Gardalor.Config.CommonConfig config)
        {
            if (config == null)
                throw new ArgumentNullException("config");

            try
            {
                // Any server whose LicParams disable video walls clears the flag. Servers with
                // null LicParams count as licensed, and an empty server list gives true.
                isVideowallLicensed = !config.Servers.Any((SecServer server) => server.LicParams != null && server.LicParams.IsVideoWallDisabled);
            }
            catch(Exception exc)
            {
                // A failed check, for example when Servers is null, leaves the previous flag
                // unchanged.
                ErrorLog.GetLogger("VideowallLicenseProtector").Error(exc, "Error trying to update a video wall license");
            }
        }

        public bool IsVideowallAllowed()
        {
            if (uptime.ElapsedMilliseconds < CheckLicInterval)
                return true;

            if(!isVideowallLicensed)
            {
                // The log level follows the local license parameters: a warning when they allow
                // video walls, information when they disable them.
                if (!settings.GetLicParams().IsVideoWallDisabled)
                    StorageLoggers.MainLogger().Warning("UnlicensedVideOwallusage.Not licensed using video walls.");
                else
                    StorageLoggers.ServerLogger().Information("UnlicensedVideOwallusage.Not licensed using video walls.");
            }

            return isVideowallLicensed;
        }
    }
}
