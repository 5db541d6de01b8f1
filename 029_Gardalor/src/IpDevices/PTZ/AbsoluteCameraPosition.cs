/*
 * Holds immutable pan, tilt and zoom integers, set once by the constructor and read through
 * read-only properties. No range is checked, so any int is stored. This type is marked
 * [Serializable] alone, without SerializationMarker.
 */
using System;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class AbsoluteCameraPosition
    {
        private readonly int _panAbsolutePositionInDegrees;
        private readonly int _tiltAbsolutePositionInDegrees;
        private readonly int _zoomAbsoluteFactor;
        
        public AbsoluteCameraPosition(int panAbsolutePositionInDegrees, int tiltAbsolutePositionInDegrees, int zoomAbsoluteFactor)
        {
            _panAbsolutePositionInDegrees = panAbsolutePositionInDegrees;
            _tiltAbsolutePositionInDegrees = tiltAbsolutePositionInDegrees;
            _zoomAbsoluteFactor = zoomAbsoluteFactor;
        }

        public int PanAbsolutePositionInDegrees => _panAbsolutePositionInDegrees;

        public int TiltAbsolutePositionInDegrees => _tiltAbsolutePositionInDegrees;

        public int ZoomAbsoluteFactor => _zoomAbsoluteFactor;
    }
}
