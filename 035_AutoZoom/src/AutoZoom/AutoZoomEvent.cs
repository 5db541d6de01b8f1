/*
 * Event payload carrying one rectangle, which the constructor stores as given; its attributes mark
 * it serializable and tag it as an extension event type.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using Core;

namespace AutoZoom
{
    [Serializable]
    [DistributeEventOnArchiveServer(true, false)]
    [ExtensionType]
    [Guid("38012539-1799-456B-9257-3FCE915326E6")]
    [EventNotUseInScenarios]
    public class AutoZoomEvent : RawEvent
    {
        #region Properties

        public Rect ZoomRect { get; set; }

        #endregion
        #region Constructors

        public AutoZoomEvent(Rect zoomRect)
        {
            ZoomRect = zoomRect;
        }

        #endregion
    }
}
