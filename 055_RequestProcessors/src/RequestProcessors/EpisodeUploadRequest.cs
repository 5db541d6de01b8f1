/*
 * Mutable carrier for the camera id, episode id and two end times that the queue worker copies
 * from the queue response. Each field has a plain get and set pair with no checks, so a field
 * never set keeps its default: Guid.Empty, zero or DateTime.MinValue.
 */
using System;

namespace RequestProcessors
{
    public class EpisodeUploadRequest
    {
        private Guid cameraId;
        private long episodeId;
        private DateTime actualEndTimeUtc;
        /// <summary>
        /// Passed on, next to the actual end time, as the second time bound when the frame stream
        /// is opened.
        /// </summary>
        private DateTime endTimeUtc;

        public Guid GetCameraId()
        {
            return cameraId;
        }

        public void SetCameraId(Guid value)
        {
            cameraId = value;
        }

        public long GetEpisodeId()
        {
            return episodeId;
        }

        public void SetEpisodeId(long value)
        {
            episodeId = value;
        }

        public DateTime GetActualEndTimeUtc()
        {
            return actualEndTimeUtc;
        }

        public void SetActualEndTimeUtc(DateTime value)
        {
            actualEndTimeUtc = value;
        }

        public DateTime GetEndTimeUtc()
        {
            return endTimeUtc;
        }

        public void SetEndTimeUtc(DateTime value)
        {
            endTimeUtc = value;
        }
    }
}
