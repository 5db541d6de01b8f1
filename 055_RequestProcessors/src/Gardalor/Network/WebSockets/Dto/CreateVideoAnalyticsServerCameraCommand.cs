/*
 * A client command that adds one AnalyticsCameraInfo, describing a camera, to the fields
 * BaseClientCommand supplies.
 */
using System;
using Gardalor.ClientServer.WebSockets;
using Gardalor.VideoAnalyticsServer;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    class CreateVideoAnalyticsServerCameraCommand : BaseClientCommand
    {
        public AnalyticsCameraInfo CameraInfo { get; set; }
    }
}
