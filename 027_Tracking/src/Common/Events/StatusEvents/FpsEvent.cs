/*
 * Status event recording a frame-rate value and a low-rate flag; both are copied into readonly
 * fields in the constructor, so an instance never changes after creation.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace Tracking.Common.Events.StatusEvents
{
    /// <summary>
    /// Событие при изменении показателя частоты кадров.
    /// </summary>
    [Serializable]
    [Guid("144CDCB5-A01A-4FB1-B10B-D79E94C2A31F")]
    [DistributeEventOnArchiveServer(true, false)]
    [IsZkAttribute]
    public class FpsEvent : StatusEvent
    {
        private readonly double _fps;
        private readonly bool _isLow;

        /// <summary>
        /// Takes the rate first and the flag second, unlike PeopleCountingCriticalFpsEvent.
        /// </summary>
        public FpsEvent(double fps, bool isLow)
        {
            _fps = fps;
            _isLow = isLow;
        }

        public double Fps => _fps;
        public bool IsLow => _isLow;
    }
}
