/*
 * Serializable set of PTZ feature flags with one public field per feature. A new instance reports
 * every bool flag as false until a caller sets it.
 */
using System;
using Gardalor.Common;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable, SerializationMarker]
    public class PtzCapabilities
    {
        public bool HomePositionSupports;
        public bool MoveToSupports;
        public bool AreaZoomSupports;
        public bool ZoomSupports;
        public bool ContiniousZoomSupports;
        public bool AbsoluteZoomSupports;
        public bool MaxMinZoomSupports;
        public bool AutoFocusSupports;
        public bool ManualFocusSupports;
        public bool ContiniousFocusSupports;
        public bool AutoIrisSupports;
        public bool ManualIrisSupports;
        public bool InfraredLightSupports;
        public bool WipersControlSupports;
        public bool WasherControlSupports;
        /// <summary>
        /// Starts at the enum's default value.
        /// </summary>
        public PanTiltDirection SupportedStepMoveDirections;
        public bool SetRelativePositionSupports;
        public bool SetAbsolutePositionSupports;
        public bool GetAbsolutePositionSupports;
        public bool BlackWhiteModeSupports;
        public bool NightModeSupports;
        /// <summary>
        /// This is the only field with a non-default initial value: it starts as
        /// PanTiltDirection.Any.
        /// </summary>
        public PanTiltDirection SupportedContiniousMoveDirections = PanTiltDirection.Any;
    }
}
