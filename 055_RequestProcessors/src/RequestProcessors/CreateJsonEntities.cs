/*
 * Plain JSON response shapes sent back to HTTP clients: an error message, device details, and a
 * single RTSP URL.
 */
using Newtonsoft.Json;

namespace RequestProcessors
{
    internal class ErrorDto
    {
        [JsonProperty(PropertyName = "error_message")]
        public string Message { get; set; }
    }

    internal class DeviceInfoDto
    {
        [JsonProperty(PropertyName = "firmware_version")]
        public string FirmwareVersion { get; set; }

        [JsonProperty(PropertyName = "vendor")]
        public string Vendor { get; set; }

        [JsonProperty(PropertyName = "model")]
        public string Model { get; set; }

        /// <summary>
        /// The serial number is typed as a Guid, so Newtonsoft writes it as a GUID string under
        /// "serial_number", not as free text.
        /// </summary>
        [JsonProperty(PropertyName = "serial_number")]
        public System.Guid SerialNumber { get; set; }

        [JsonProperty(PropertyName = "ptz_status")]
        public string PtzStatus { get; set; }
    }

    internal class RtspUrlDto
    {
        [JsonProperty(PropertyName = "rtspurl")]
        public string RtspUrl { get; set; }
    }
}
