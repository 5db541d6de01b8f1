/*
 * Registers cameras by their info and removes them by camera id, both asynchronously.
 */
using Logging;

namespace RequestProcessors
{
    internal interface IAnalyticsCameraRegistry : IAnalyticsLifecycle
    {
        System.Threading.Tasks.Task RegisterCameraAsync(Gardalor.VideoAnalyticsServer.AnalyticsCameraInfo cameraInfo);
        System.Threading.Tasks.Task RemoveCameraAsync(System.Guid cameraId);
    }
}
