/*
 * Plain holder that pairs a stream id with its video format, connection type and registration
 * options.
 */
using Gardalor.Config;

namespace Gardalor.Common
{
    public class CameraStreamInfo
    {
        public System.Guid streamId;
        public VideoStreamFormats format;
        public Gardalor.IpDevices.Registration.NetworkConnectionTypes connectionType;
        public DeviceRegistrationInfo options;
    }
}
