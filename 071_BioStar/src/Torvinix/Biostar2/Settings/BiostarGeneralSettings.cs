/*
 * Holds the connection settings for one BioStar 2 server. Every field is marked OptionalField so
 * that serialized data lacking it still deserializes. Host and BaseHttpUrl are derived from the
 * stored values on each read. Equals reports whether two settings objects match on all five stored
 * values.
 */
using System;
using System.Runtime.Serialization;
using PluginSdk;
using ProtoBuf;

namespace Torvinix.Biostar2.Settings
{
    [Serializable]
    [ProtoContract]
    public class BiostarGeneralSettings
    {
        [OptionalField]
        private string _serverPath = "127.0.0.1";

        [OptionalField]
        private int _httpServerPort = 80;

        [OptionalField]
        private string _userName = "admin";

        [OptionalField]
        private string _password = string.Empty;

        [OptionalField]
        private bool _isSecureConnectionEnabled;

        public string ServerPath
        {
            get { return _serverPath; }
            set { _serverPath = value; }
        }

        public int HttpServerPort
        {
            get { return _httpServerPort; }
            set { _httpServerPort = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public bool IsSecureConnectionEnabled
        {
            get { return _isSecureConnectionEnabled; }
            set { _isSecureConnectionEnabled = value; }
        }

        /// <summary>
        /// The port is always appended, even when it is the scheme's usual one; ServerPath "srv"
        /// with port 80 gives "srv:80".
        /// </summary>
        public string Host => $"{ServerPath}:{HttpServerPort}";

        public string BaseHttpUrl => $"{(IsSecureConnectionEnabled ? "https" : "http")}://{Host}";

        /// <summary>
        /// A null argument returns false. The string comparisons are ordinal and case-sensitive, so
        /// "Admin" and "admin" differ. This overload does not override object.Equals or
        /// GetHashCode, so collections still compare by reference.
        /// </summary>
        public bool Equals(BiostarGeneralSettings updatedSettings)
        {
            if (updatedSettings == null)
            {
                return false;
            }

            if (ServerPath != updatedSettings.ServerPath)
            {
                return false;
            }

            if (HttpServerPort != updatedSettings.HttpServerPort)
            {
                return false;
            }

            if (UserName != updatedSettings.UserName)
            {
                return false;
            }

            // A change of password alone is enough to make two settings unequal.
            if (Password != updatedSettings.Password)
            {
                return false;
            }

            if (IsSecureConnectionEnabled != updatedSettings.IsSecureConnectionEnabled)
            {
                return false;
            }
            return true;
        }
    }
}
