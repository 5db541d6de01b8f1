using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public class SecChannel
    {
        public bool MulticastEnabled { get; set; }
        public string MulticastGroup { get; set; }
        public void AddZone(MDZoneDef zone)
        {
            if (Zones == null)
                Zones = new List<MDZoneDef>();
            Zones.Add(zone);
        }

        public bool RemoveZone(MDZoneDef zone) => Zones != null && Zones.Remove(zone);

        public bool IsIndexatorEnabled { get; set; }
        public bool IsMotionDetectorEnabled { get; set; }
        public float MaxIxObjWidth { get; set; }
        public float MaxIxObjHeight { get; set; }
        public float MinIxObjWidth { get; set; }
        public float MinIxObjHeight { get; set; }
        public StreamTypes AnalyseStreamType { get; set; }
        public bool IsFaceDetectorEnabled { get; set; }
        public FdModes LegacyFaceDetectorMode { get; set; }
        public bool IsInteractiveSearchEnabled { get; set; }
        public Dictionary<Guid, byte[]> AnalystsSettings { get; set; }
        public List<Guid> AttachedAnalysts { get; set; } = new List<Guid>();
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
        public bool DeviceArchiveSynchronization { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public VideoStreamFormats StreamsSettings { get; set; }
        public bool IsDisabled { get; set; }
        public string Description { get; set; }
        public string Ip { get; set; }
        public Guid DevTypeId { get; set; }
        public bool IsSoundOn { get; set; }
        public bool UseAlternativeStreams { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public bool IsCamMDEnabled { get; set; }
        public bool MotionStartEndEventEnabled { get; set; }
        public bool UseOnlyIFrame { get; set; }
        public MdConfigModes MdConfigMode { get; set; }
        public bool IsUseOprimizedAnalyzeTemp { get; set; }
        public bool IsUseAnalyzeTemp { get; set; }
        public int AnalyzeTemp { get; set; }
        public List<MDZoneDef> Zones { get; set; }
        public float MinObjHeight { get; set; }
        public float MinObjWidth { get; set; }
        public bool IsSecureConnectionEnabled { get; set; }
        public bool IsPTZ { get; set; }
        public bool IsIpv6Enabled { get; set; }
        public bool IsMultiChannelServer { get; set; }
        public int ChannelNum { get; set; }
        public bool IsIOProcessingOn { get; set; }
        public bool IsTransmitSoundOn { get; set; }
        public List<ExternalNetworkPortInfo> ExternalNetworkPorts { get; set; }
        public int SoundVolume { get; set; }
        public bool IsProxyEnabled { get; set; }
        public bool IsUseDXVA { get; set; }
        public bool IsUseAlternativeDecoder { get; set; }
        public bool PerspectiveEnable { get; set; }
        public PerspectiveInitialiseSettings PerspectiveSettings { get; set; }
        public bool UseAnalysts { get; set; }
        public List<Guid> AttachedAnalystsForEditing { get; set; }
    }
}
