using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.RealTimeFrameProviding;
using Logging;

namespace Gardalor.Config
{
    /// <summary>
    /// A channel's motion detector, indexer and analytics settings, its multicast group, and the
    /// connection parameters its camera is opened with.
    /// </summary>
    public partial class SecChannel
    {
        public string MulticastGroup { get; set; }
        public bool UseAlternativeStreams { get; set; }
        public bool IsIndexatorEnabled { get; set; }
        public float MaxIxObjWidth { get; set; }
        public float MaxIxObjHeight { get; set; }
        public float MinIxObjWidth { get; set; }
        public float MinIxObjHeight { get; set; }
        public StreamTypes AnalyseStreamType { get; set; }
        public bool IsFaceDetectorEnabled { get; set; }
        public int LegacyFaceDetectorMode { get; set; }
        public bool IsInteractiveSearchEnabled { get; set; }
        public List<Guid> AttachedAnalystsForEditing { get; set; } = new List<Guid>();
        public bool MotionStartEndEventEnabled { get; set; }
        public bool UseOnlyIFrame { get; set; }
        public MdConfigModes MdConfigMode { get; set; }
        public bool IsUseOprimizedAnalyzeTemp { get; set; }
        public bool IsUseAnalyzeTemp { get; set; }
        public int AnalyzeTemp { get; set; }
        public List<MDZoneDef> Zones { get; set; } = new List<MDZoneDef>();
        public float MinObjHeight { get; set; }
        public float MinObjWidth { get; set; }
        public bool PerspectiveEnable { get; set; }

        /// <summary>Whether the channel's streams are received all the time, not only while someone watches or records.</summary>
        public bool IsConstantReceivingStreamsEnabled { get; set; }

        public void AddZone(MDZoneDef zone)
        {
            if (Zones == null)
                Zones = new List<MDZoneDef>();
            Zones.Add(zone);
        }

        public void RemoveZone(MDZoneDef zone) => Zones?.Remove(zone);

        /// <summary>Whether the analytics module is attached to the channel and analytics is on.</summary>
        public bool IsAnalyticEnabled(Guid analyticId) => UseAnalysts && AttachedAnalysts.Contains(analyticId);

        /// <summary>The parameters the channel's camera is opened with, taken from the channel's settings.</summary>
        public ConnectionParameters ExtractConnectionParameters()
        {
            return new ConnectionParameters(Id, Ip, ChannelNum, DevTypeId, IsMultiChannelServer, false, IsSoundOn, IsTransmitSoundOn,
                Login, Password, IsCamMDEnabled, IsPTZ, IsIOProcessingOn, IsProxyEnabled, ExternalNetworkPorts,
                PanoramicMode as Gardalor.RealTimeFrameProviding.PanoramicMode, WasherParameters as Gardalor.RealTimeFrameProviding.WasherParameters,
                ExternalDeviceInformation as Dictionary<string, string>, MulticastEnabled, false, MulticastGroup, false, false, IsIpv6Enabled, false);
        }
    }
}
