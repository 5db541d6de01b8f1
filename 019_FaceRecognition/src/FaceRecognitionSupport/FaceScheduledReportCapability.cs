/*
 * Declares that this plugin offers scheduled reports of the face tracking and face recognition
 * types.
 */
using System.Collections.Generic;
using Gardalor.ScheduledReports;

namespace FaceRecognitionSupport
{
    public class FaceScheduledReportCapability : IScheduledReportCapability
    {
        public IEnumerable<ScheduledReportType> AvailableReportTypes => new[]
        {
            ScheduledReportType.FaceTracking,
            ScheduledReportType.FaceRecognition
        };
    }
}
