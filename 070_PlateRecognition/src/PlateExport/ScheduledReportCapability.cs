/*
 * Offers scheduled report periods that depend on the content type set through SetContentType.
 */
using System.Collections.Generic;
using Gardalor.ScheduledReports;
using PlateRecognition.Settings;

namespace PlateExport
{
    public class ScheduledReportCapability : IScheduledReportCapability
    {
        /// <summary>
        /// Holds the enum's default value until SetContentType is called.
        /// </summary>
        private ScheduledReportContentType _contentType;

        public ScheduledReportContentType GetContentType()
        {
            return _contentType;
        }

        public void SetContentType(ScheduledReportContentType contentType)
        {
            _contentType = contentType;
        }

        public IEnumerable<ScheduledReportType> AvailableReportTypes
        {
            get { return GetAvailableReportTypes(); }
        }

        /// <summary>
        /// A new array is built on each read of AvailableReportTypes. Events content gets Daily and
        /// Monthly; every other content type gets Monthly and Yearly.
        /// </summary>
        private IEnumerable<ScheduledReportType> GetAvailableReportTypes()
        {
            if (GetContentType() != ScheduledReportContentType.Events)
            {
                return new[] { ScheduledReportType.Monthly, ScheduledReportType.Yearly };
            }

            return new[] { ScheduledReportType.Daily, ScheduledReportType.Monthly };
        }
    }
}
