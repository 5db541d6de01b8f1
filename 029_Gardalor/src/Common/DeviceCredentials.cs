/*
 * Mutable record of a login name, password, serial number, firmware version and enabled flag.
 */
namespace Gardalor.Common
{
    public class DeviceCredentials
    {
        public string userName;
        public string password;
        public string serialNumber;
        public string firmwareVersion;
        public bool isEnabled;
    }
}
