/*
 * Immutable event that reports a frame rate together with a low-rate flag; both values are fixed
 * by the constructor and only read back afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace MaskDetection.Common.Events
{
    [ModuleMarker]
    [DistributeEventOnArchiveServer(distributeAsEvent: true, sendToInitiator: false)]
    [Guid("79C2E8AD-EA2E-4EAB-94A1-C9C20D6A1817")]
    [Serializable]
    public class FpsEvent : RawEvent
    {
        private readonly double _fps;
        /// <summary>
        /// The caller decides this flag; the event never compares Fps against any threshold itself.
        /// </summary>
        private readonly bool _isLow;

        public FpsEvent(double fps, bool isLow)
        {
            _fps = fps;
            _isLow = isLow;
        }

        public double Fps
        {
            get { return _fps; }
        }

        public bool IsLow
        {
            get { return _isLow; }
        }
    }
}
