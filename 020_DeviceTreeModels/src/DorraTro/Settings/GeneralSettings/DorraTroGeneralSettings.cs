/*
 * Holds the DorraTro server connection settings: address, port, credentials, a TLS flag and a
 * polling period. Host and BaseHttpUrl are derived from them, and Equals compares them field by
 * field. Field initializers give new objects their defaults. Binary deserialization skips
 * initializers, so the OnDeserializing callback writes the same defaults first, and any field
 * present in the stream then overwrites them.
 */
using JetBrains.Annotations;
using System;

namespace DorraTro.Settings.GeneralSettings
{
    /// <summary>
    /// OptionalField lets older serialized settings without these fields still deserialize; the
    /// OnDeserializing callback supplies the defaults.
    /// </summary>
    [Serializable]
    [EventTypeMarker]
    public class DorraTroGeneralSettings
    {
        [System.Runtime.Serialization.OptionalField]
        private string _serverPath = "127.0.0.1";
        [System.Runtime.Serialization.OptionalField]
        private int _httpServerPort = 80;
        [System.Runtime.Serialization.OptionalField]
        private string _userName = "admin";
        [System.Runtime.Serialization.OptionalField]
        private string _password = string.Empty;
        [System.Runtime.Serialization.OptionalField]
        private int _pollingPeriodMs = 1000;

        /// <summary>
        /// These values must match the field initializers. If a default changes in only one place,
        /// a new object and a deserialized one that lacks that field will differ.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        private void SetDefaults(System.Runtime.Serialization.StreamingContext context)
        {
            _serverPath = "127.0.0.1";
            _httpServerPort = 80;
            _userName = "admin";
            _password = string.Empty;
            _pollingPeriodMs = 1000;
            _isSecureConnectionEnabled = false;
        }

        [UsedImplicitly]
        public string ServerPath
        {
            get => _serverPath;
            set => _serverPath = value;
        }

        [UsedImplicitly]
        public int HttpServerPort
        {
            get => _httpServerPort;
            set => _httpServerPort = value;
        }
        [UsedImplicitly]
        public string UserName
        {
            get => _userName;
            set => _userName = value;
        }

        [UsedImplicitly]
        public string Password
        {
            get => _password;
            set => _password = value;
        }

        [System.Runtime.Serialization.OptionalField]
        private bool _isSecureConnectionEnabled = false;

        [UsedImplicitly]
        public bool IsSecureConnectionEnabled
        {
            get => _isSecureConnectionEnabled;
            set => _isSecureConnectionEnabled = value;
        }

        [UsedImplicitly]
        public int PollingPeriodMs
        {
            get => _pollingPeriodMs;
            set => _pollingPeriodMs = value;
        }

        public string Host => $"{ServerPath}:{HttpServerPort}";

        public string BaseHttpUrl => $"{(IsSecureConnectionEnabled ? "https" : "http")}://{Host}";

        /// <summary>
        /// Compares all six settings, including Password, using ordinal string equality. This is an
        /// overload, not an override of object.Equals, so Equals(object) and hashed collections
        /// still use reference equality.
        /// </summary>
        public bool Equals(DorraTroGeneralSettings updatedSettings)
        {
            if (updatedSettings == null)
                return false;

            if (ServerPath != updatedSettings.ServerPath)
                return false;

            if (HttpServerPort != updatedSettings.HttpServerPort)
                return false;

            if (UserName != updatedSettings.UserName)
                return false;

            if (Password != updatedSettings.Password)
                return false;

            if (IsSecureConnectionEnabled != updatedSettings.IsSecureConnectionEnabled)
                return false;

            if (PollingPeriodMs != updatedSettings.PollingPeriodMs)
                return false;

            return true;
        }
    }
}
