/*
 * Connection and polling settings shared by the plugin. FtpConnector reads them, and Equals
 * compares two instances field by field. The defaults are the loopback host, the standard FTP
 * control port 21, the user "user", an empty password, a 1000 ms polling period and no TLS.
 */
using System;
using PluginContracts;

namespace Lanviza.Settings.GeneralSettings
{
    [Serializable]
    [Configurable]
    public class LanvizaGeneralSettings
    {
        /// <summary>
        /// IP of Lanviza FTP server 
        /// </summary>
        public string FtpServerHost
        {
            get => _ftpServerHost;
            set => _ftpServerHost = value;
        }

        /// <summary>
        /// Port for FTP server connection
        /// </summary>
        public int FtpServerPort
        {
            get => _ftpServerPort;
            set => _ftpServerPort = value;
        }

        public string UserName
        {
            get => _userName;
            set => _userName = value;
        }

        public string Password
        {
            get => _password;
            set => _password = value;
        }

        public int PollingPeriodMs
        {
            get => _pollingPeriodMs;
            set => _pollingPeriodMs = value;
        }

        public bool IsSecureConnectionEnabled
        {
            get => _isSecureConnectionEnabled;
            set => _isSecureConnectionEnabled = value;
        }

        /// <summary>
        /// Overloads rather than overrides object.Equals. It returns false for null and true only
        /// when all six properties match. String properties are compared by value with ==, so a
        /// change in any field, including only the polling period, makes the result false.
        /// </summary>
        public bool Equals(LanvizaGeneralSettings updatedSettings)
        {
            if (updatedSettings == null)
            {
                return false;
            }

            if (FtpServerHost != updatedSettings.FtpServerHost)
            {
                return false;
            }

            if (FtpServerPort != updatedSettings.FtpServerPort)
            {
                return false;
            }

            if (UserName != updatedSettings.UserName)
            {
                return false;
            }

            if (Password != updatedSettings.Password)
            {
                return false;
            }

            if (PollingPeriodMs != updatedSettings.PollingPeriodMs)
            {
                return false;
            }

            if (IsSecureConnectionEnabled != updatedSettings.IsSecureConnectionEnabled)
            {
                return false;
            }

            return true;
        }

        private string _ftpServerHost = "127.0.0.1";
        private int _ftpServerPort = 21;
        private string _userName = "user";
        private string _password = string.Empty;
        private int _pollingPeriodMs = 1000;
        private bool _isSecureConnectionEnabled = false;
    }
}
