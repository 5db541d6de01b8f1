/*
 * Panoramic mode that also carries an area number.
 */
using System;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [SerializationMarker]
    public class PanoramicModeAreaNumber : PanoramicMode
    {
        private int _areaNumber;

        /// <summary>
        /// Every instance gets the same fixed name, and the equality inherited from PanoramicMode
        /// looks only at the name, so instances with different AreaNumber values compare equal. The
        /// area number defaults to 1.
        /// </summary>
        public PanoramicModeAreaNumber(int areaNumber = 1) : base("Plugins.Cameras.PanoramicModeAreaNumber")
        {
            _areaNumber = areaNumber;
        }

        public int AreaNumber
        {
            get { return _areaNumber; }
            set { _areaNumber = value; }
        }
    }
}
