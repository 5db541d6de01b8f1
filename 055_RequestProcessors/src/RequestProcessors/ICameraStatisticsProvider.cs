/*
 * Fetches statistics for a set of camera ids under the given auth info, asynchronously.
 */
using Logging;

namespace RequestProcessors
{
    internal interface ICameraStatisticsProvider : IAnalyticsLifecycle
    {
        System.Threading.Tasks.Task<System.Collections.Generic.List<Gardalor.ClientServer.Dto.CameraStatisticsDto>> GetCameraStatisticsAsync(System.Collections.Generic.IEnumerable<System.Guid> cameraIds, Gardalor.AuthInfo authInfo);
    }
}
