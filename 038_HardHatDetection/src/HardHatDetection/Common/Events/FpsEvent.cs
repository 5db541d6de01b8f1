/*
 * Status event reporting a measured frame rate and whether it is flagged as low; both values are
 * fixed at construction and the event is serializable.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using System.Runtime.InteropServices;

namespace HardHatDetection.Common.Events
{
    // Do not change GUID
    [Guid("47DB2540-6C58-4BD7-AA8F-C99CB8BBCE87")]
    [Serializable]
    [DistributeEventOnArchiveServer(true)]
    public class FpsEvent : StatusEvent
    {
        private readonly double _fps;
        private readonly bool _isLow;

        public FpsEvent(double fps, bool isLow)
        {
            _fps = fps;
            _isLow = isLow;
        }

        public double Fps => _fps;
        public bool IsLow => _isLow;
    }
}
