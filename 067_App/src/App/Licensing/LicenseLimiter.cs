/*
 * Compares how many configured channels a server uses for each counted licence element, as
 * ServerLicsUsageDistribution derives them from the config, against the limits in LicParams. The
 * two excess methods trim usage from the end of an element's list until it fits, and return what
 * they trimmed. GetUsedLicParams reports the raw counts in LicParams form. Each method builds its
 * own distribution, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace App.Licensing
{
    public class LicenseLimiter
    {
        public static Dictionary<Guid, string> GetExcessLicenseElements(LicParams parameters, CommonConfig config, Guid currentServerGuid)
        {
            var removedChannels = new Dictionary<Guid, string>();
            var serverUsage = new ServerLicsUsageDistribution(config, currentServerGuid);

            var enumValues = Enum.GetValues(typeof(CountedLicElements));
            foreach (CountedLicElements element in enumValues)
            {
                // ClusterSM is skipped, so it never adds to the excess, even though
                // GetUsedLicParams reports its count.
                if (element == CountedLicElements.ClusterSM)
                    continue;

                // Example: 12 channels used against a limit of 10 gives 2, so the last two ids are
                // removed. A count at or under the limit gives zero or less, and the element is
                // skipped.
                var redundantChannelsCount = serverUsage[element].Count - parameters[element];
                if (redundantChannelsCount <= 0)
                continue;

                for (var i = 0; i < redundantChannelsCount; i++)
                {
                    var lastChannelId = serverUsage[element].Last();
                    // The channel is removed before the next Last() call, so each pass takes a
                    // different channel instead of the same one again.
                    serverUsage.RemoveChannel(lastChannelId);
                    // Dictionary.Add throws ArgumentException if the same channel id is added a
                    // second time.
                    removedChannels.Add(lastChannelId, LicenseCheckHelper.GetLicElementNotLocalizedName(element));
                }
            }
            return removedChannels;
        }

        public static List<Guid> GetExcessCameraChannels(LicParams parameters, CommonConfig config, Guid currentServerGuid)
        {
            var removedDevices = new List<Guid>();
            var serverUsage = new ServerLicsUsageDistribution(config, currentServerGuid);
            // Only the CamerasUnlimited count is checked here, against MaxCameras. The ids come
            // back in the order they were removed, starting with the last channel.
            var usageCameraMaxLicense = serverUsage[CountedLicElements.CamerasUnlimited].Count - parameters.MaxCameras;

            if (usageCameraMaxLicense <= 0)
                return removedDevices;

            for (var i = 0; i < usageCameraMaxLicense; i++)
            {
                var lastChannelId = serverUsage[CountedLicElements.CamerasUnlimited].Last();
                serverUsage.RemoveChannel(lastChannelId);
                removedDevices.Add(lastChannelId);
            }

            return removedDevices;
        }

        /// <summary>
        /// The counts the config uses on the server, per counted element, as licence parameters
        /// (010's REST server view shows them beside the server's licence).
        /// </summary>
        public static LicParams GetUsedLicParams(CommonConfig config, Guid serverGuid)
        {
            var serverUsage = new ServerLicsUsageDistribution(config, serverGuid);
            return new LicParams
            {
                MaxCameras = serverUsage[CountedLicElements.CamerasUnlimited].Count,
                MaxSoundChannels = serverUsage[CountedLicElements.SoundChannels].Count,
                MaxPTZChannels = serverUsage[CountedLicElements.PTZChannels].Count,
                MaxPlateRecognChannels = serverUsage[CountedLicElements.PlateRecognChannels].Count,
                MaxAutoMarshalChannels = serverUsage[CountedLicElements.AutoMarshalChannels].Count,
                MaxPeopleCntChannels = serverUsage[CountedLicElements.PeopleCntChannels].Count,
                MaxReservedChannels = serverUsage[CountedLicElements.ReservedChannels].Count,
                MaxClusterSM = serverUsage[CountedLicElements.ClusterSM].Count
            };
        }
    }
}
