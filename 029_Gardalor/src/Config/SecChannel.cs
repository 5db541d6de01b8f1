using Gardalor.RealTimeFrameProviding;
using Gardalor.Scenario;
using System;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public partial class SecChannel
    {
        // <gen>
        public Guid DevTypeId { get; set; }
        public bool DeviceArchiveSynchronization { get; set; }
        public bool ArchiveEnabled { get; set; }
        public ChannelArchiveModes ArchiveMode { get; set; }
        public StreamTypes ArchiveStreamType { get; set; }
        public double ArchiveMinDeepnessInDays { get; set; }
        public double ArchiveMaxDeepnessInDays { get; set; }
        public bool IsSoundRecOn { get; set; }
        public int ArcPreMDRecTime { get; set; }
        public int ArcPostMDRecTime { get; set; }
        public bool ArcRecTempEnabled { get; set; }
        public int ArcRecTemp { get; set; }
        public bool IsUseDeviceArchive { get; set; }
        [XmlIgnore]
        public Dictionary<Guid, byte[]> AnalystsSettings { get; set; } = new Dictionary<Guid, byte[]>();
        public List<Guid> AttachedAnalysts { get; set; } = new List<Guid>();
        public bool UseAnalysts { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public void RemoveAnalytics(List<Guid> forbiddenAnalyticModuleIds)
        {
            AttachedAnalysts.RemoveAll(forbiddenAnalyticModuleIds.Contains);
            foreach (var id in forbiddenAnalyticModuleIds)
                AnalystsSettings.Remove(id);
        }
        public List<UserScenario> UserScenarios { get; set; } = new List<UserScenario>();
        public bool IsDisabled { get; set; }
        public bool MulticastEnabled { get; set; }
        public bool IsMotionDetectorEnabled { get; set; }
        public bool IsSoundOn { get; set; }
        public bool IsCamMDEnabled { get; set; }
        public bool IsProxyEnabled { get; set; }
        public SubStreamParameters[] ExtractSubStreamParameters()
        {
            return StreamsSettings.Values.Where(s => s.IsEnabled && s.Parameters != null).Select(s => s.Parameters).ToArray();
        }
        public bool IsIOProcessingOn { get; set; }
        public bool IsTransmitSoundOn { get; set; }
        public int SoundVolume { get; set; }
        public bool IsUseDXVA { get; set; }
        public bool IsUseAlternativeDecoder { get; set; }
        public bool IsSecureConnectionEnabled { get; set; }
        [XmlIgnore]
        public Dictionary<int, ExternalNetworkPortInfo> ExternalNetworkPorts { get; set; } = new Dictionary<int, ExternalNetworkPortInfo>();
        [XmlIgnore]
        public Dictionary<StreamTypes, CameraStreamSettings> StreamsSettings { get; set; } = new Dictionary<StreamTypes, CameraStreamSettings>();
        public string Ip { get; set; }
        public bool IsPTZ { get; set; }
        public string Login { get; set; }
        public bool IsMultiChannelServer { get; set; }
        public string Password { get; set; }
        public int ChannelNum { get; set; }
        public bool IsIpv6Enabled { get; set; }
        [XmlIgnore]
        public Dictionary<Guid, List<ScenarioAction>> EventHandlers { get; set; } = new Dictionary<Guid, List<ScenarioAction>>();
        public List<ScheduledTask> SheduledTasksList { get; set; } = new List<ScheduledTask>();
        [XmlIgnore]
        public Dictionary<Guid, byte[]> EventProcessorsSettings { get; set; } = new Dictionary<Guid, byte[]>();
        public object ArchiveSheduleWeekIntervals { get; set; }
        public object ExternalDeviceInformation { get; set; }
        public object OnvifSettings { get; set; }
        public object PanoramicMode { get; set; }
        public object WasherParameters { get; set; }
        public object ArchiveThinningSettings { get; set; }
        public object PerspectiveSettings { get; set; }
        public object SoundDetectorSettings { get; set; }
        public string Description { get; set; }
        // </gen>
    }

    /// <summary>A task the channel runs on a schedule.</summary>
    [Serializable]
    public class ScheduledTask
    {
        public Guid Id { get; set; }
        public string TaskName { get; set; }

        public void SetUniqId()
        {
            Id = Guid.NewGuid();
        }
    }
}
