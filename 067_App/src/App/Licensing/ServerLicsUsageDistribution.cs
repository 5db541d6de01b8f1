using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace App.Licensing
{
    /// <summary>
    /// Which enabled channels of one server use each counted licence element, in config order.
    /// Cameras are the channels bound to the server; reserved channels are those whose binding
    /// names the server as reserve; sound, PTZ, plate recognition (complete / light = AutoMarshal,
    /// as 010's ServerMapper maps them) and people counting follow the channel's settings and
    /// attached analysts. ClusterSM: the code names no channel rule for it, its list stays empty.
    /// </summary>
    internal class ServerLicsUsageDistribution
    {
        // the plate recognition modules (006 PlateRecognitionModuleService) and the people counter (010 PeopleCounterMapper)
        private static readonly Guid PlateRecognCompleteAnalystId = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9");
        private static readonly Guid PlateRecognLightAnalystId = new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31");
        private static readonly Guid PeopleCounterAnalystId = new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C");

        private readonly Dictionary<CountedLicElements, List<Guid>> _usage = new Dictionary<CountedLicElements, List<Guid>>();

        public ServerLicsUsageDistribution(CommonConfig config, Guid serverGuid)
        {
            foreach (CountedLicElements element in Enum.GetValues(typeof(CountedLicElements)))
                _usage[element] = new List<Guid>();

            foreach (var channel in config.GetServerChannels(serverGuid).Where(c => !c.IsDisabled))
            {
                _usage[CountedLicElements.CamerasUnlimited].Add(channel.Id);
                if (channel.IsSoundOn)
                    _usage[CountedLicElements.SoundChannels].Add(channel.Id);
                if (channel.IsPTZ)
                    _usage[CountedLicElements.PTZChannels].Add(channel.Id);
                if (channel.AttachedAnalysts.Contains(PlateRecognCompleteAnalystId))
                    _usage[CountedLicElements.PlateRecognChannels].Add(channel.Id);
                if (channel.AttachedAnalysts.Contains(PlateRecognLightAnalystId))
                    _usage[CountedLicElements.AutoMarshalChannels].Add(channel.Id);
                if (channel.AttachedAnalysts.Contains(PeopleCounterAnalystId))
                    _usage[CountedLicElements.PeopleCntChannels].Add(channel.Id);
            }

            _usage[CountedLicElements.ReservedChannels].AddRange(config.GetServerReservedChannels(serverGuid).Where(c => !c.IsDisabled).Select(c => c.Id));
        }

        public List<Guid> this[CountedLicElements element] => _usage[element];

        /// <summary>Takes the channel out of every element's list.</summary>
        public void RemoveChannel(Guid channelId)
        {
            foreach (var list in _usage.Values)
                list.Remove(channelId);
        }
    }
}
