using System;
using System.Collections.Generic;
using Gardalor.Config;
using ServerCore;

// Requests RequestAuthorizer checks that exist nowhere else yet; only the members it reads.
namespace CameraStreamsStatistics
{
    /// <summary>A client's streamed request to a channel through the gateway.</summary>
    [Serializable]
    public class ProxyServerStreamedRequest : ServerRequest
    {
    }

    /// <summary>An interactive search over the archive of several channels.</summary>
    [Serializable]
    public class InteractiveSearchRequest : ServerRequest
    {
        public InteractiveSearchParams SearchParams { get; set; } = new InteractiveSearchParams();
    }

    [Serializable]
    public class InteractiveSearchParams
    {
        public List<InteractiveSearchChannelParam> ChannelParams { get; set; } = new List<InteractiveSearchChannelParam>();
    }

    [Serializable]
    public class InteractiveSearchChannelParam
    {
        public Guid Channel { get; set; }
    }
}

namespace Gardalor.Analysis.CrossCameraTracking
{
    /// <summary>One step of a cross-camera tracking search over the archive of several channels.</summary>
    [Serializable]
    public class CrossCameraTrackingProcessStepRequest : ServerRequest
    {
        public CameraStreamsStatistics.InteractiveSearchParams SearchParams { get; set; } = new CameraStreamsStatistics.InteractiveSearchParams();
    }
}

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>Turns a channel's manual recording on or off.</summary>
    [Serializable]
    public class SwitchManualRecCommand : ServerCore.ChannelCommand
    {
        public bool IsOn { get; set; }
    }
}
