/*
 * Carries a camera's PTZ capabilities and main-stream resolution as one serializable response
 * body.
 */
using System;
using AccessRules;
using Gardalor.IpDevices.PTZ;
using Gardalor.IpDevices.Util;

namespace Gardalor.ClientServer.RawProcessors
{
    [Serializable, ConfigStorageRequest]
    public class CameraCapabilities
    {
        public PtzCapabilities PtzCapabilities;
        public Resolution Resolution;
    }
}
