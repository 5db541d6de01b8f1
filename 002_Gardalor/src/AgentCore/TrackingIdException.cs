/*
 * Exception that carries a tracking id, which, unlike the request id in FrameIdException, can be
 * replaced after construction through SetTrackingId.
 */
using System;

namespace AgentCore
{
    internal class TrackingIdException
        : Exception
    {
        private Guid trackingId;

        /// <summary>
        /// Every constructor in the chain calls SetTrackingId, so the id is written once at each
        /// level, always with the same value.
        /// </summary>
        public TrackingIdException(Guid trackingId)
            : this(string.Empty, trackingId)
        {
            SetTrackingId(trackingId);
        }

        public TrackingIdException(string message, Guid trackingId)
            : this(message, null, trackingId)
        {
            SetTrackingId(trackingId);
        }

        public TrackingIdException(string message, Exception innerException, Guid trackingId)
            : base(message, innerException)
        {
            SetTrackingId(trackingId);
        }

        public Guid GetTrackingId()
        {
            return trackingId;
        }

        public void SetTrackingId(Guid trackingId)
        {
            this.trackingId = trackingId;
        }
    }
}
