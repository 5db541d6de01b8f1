/*
 * Plugin-wide settings: connection details (address, port, credentials, version), the operating
 * system type, and parking mode with its zones, kept through .NET serialization.
 * GetDefaultSettings builds an instance for first use, the copy constructor clones one, and
 * OnDeserializedMethod makes sure the zone list exists after loading.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Markers;
using PlateRecognition.Settings;

namespace AutoVPRSPlugin
{
    /// <summary>
    /// Глобальные настройки плагина. Настраиваются на уровне видеоарены
    /// </summary>
    [Serializable]
    [EventMarker]
    public class GeneralSettings
    {
        public bool IsDedicated { set; get; }

        public string IpAddress { set; get; }

        public int Port { set; get; }

        public string User { set; get; }

        public string Password { set; get; }

        public string Version { set; get; }

        /// <summary>
        /// Stored as an int in an optional field. Data saved without it reads 0 and converts to
        /// whichever OSType member has the value 0.
        /// </summary>
        public OSType OSType
        {
            get { return (OSType) _osType; }
            set { _osType = (int) value; }
        }

        [OptionalField]
        private int _osType;

        [OptionalField]
        private bool _enableParkingMode;

        public bool EnableParkingMode
        {
            get { return _enableParkingMode; }
            set { _enableParkingMode = value; }
        }

        [OptionalField]
        private List<ParkingZoneSettings> _parkingZones;

        public List<ParkingZoneSettings> ParkingZones
        {
            get { return _parkingZones; }
            set { _parkingZones = value; }
        }

        /// <summary>
        /// Older data without the zones field arrives with null here; the empty list keeps
        /// ParkingZones non-null for readers.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            if (_parkingZones == null)
                _parkingZones = new List<ParkingZoneSettings>();
        }

        /// <summary>
        /// Создает конфигурацию по умолчанию. 
        /// </summary>
        /// <returns>Созданная конфигурация</returns>
        public static GeneralSettings GetDefaultSettings()
        {
            return new GeneralSettings
            {
                IpAddress = "127.0.0.1",
                Port = 3050,
                User = "SYSDBA",
                Password = "masterkey",
                Version = "",
                OSType = OSType.Windows,
                ParkingZones = new List<ParkingZoneSettings>()
            };
        }

        /// <summary>
        /// Leaves every member at its type default, including a null ParkingZones.
        /// </summary>
        protected GeneralSettings()
        {
        }

        public GeneralSettings(GeneralSettings generalSettings)
        {
            IsDedicated = generalSettings.IsDedicated;
            Password = generalSettings.Password;
            User = generalSettings.User;
            Port = generalSettings.Port;
            IpAddress = generalSettings.IpAddress;
            Version = generalSettings.Version; OSType = generalSettings.OSType;

            _enableParkingMode = generalSettings.EnableParkingMode;
            // The zone list reference is shared, not copied, so adding or removing zones through
            // either instance changes both.
            _parkingZones = generalSettings.ParkingZones;
        }
    }
}
