/*
 * Serializable capability data built from either a firmware version or a list of camera profiles.
 * Each constructor sets only its own field and leaves the other one null.
 */
using System;
using System.Collections.Generic;
using Gardalor.Common;

namespace Gardalor.IpDevices
{
    [Serializable, SerializationMarker]
    public class DeviceCapabilities
    {
        public readonly string FirmwareVersion;
        public readonly List<string> CamerasProfiles;

        public DeviceCapabilities(string firmwareVersion)
        {
            FirmwareVersion = firmwareVersion;
        }

        public DeviceCapabilities(List<string> camerasProfiles)
        {
            CamerasProfiles = camerasProfiles;
        }
    }
}
