/*
 * Holds the general settings: whether a dedicated database server is used, with its address, port
 * and credentials, plus the operating system type and the work time zones. The parameterless
 * constructor sets defaults, the copy constructor duplicates another instance, and a
 * deserialization hook fills the zone list when data lacks it.
 */
namespace FaceRecognition.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;

    [Serializable]
    [Obfuscation(Exclude = true)]
    public class GeneralSettings
    {
        /// <summary>
        /// OSType is stored as an int. Data serialized without it loads 0, which reads as the enum
        /// member with value 0.
        /// </summary>
        [OptionalField]
        private int _osType;
        [OptionalField]
        private WorkTimeZone[] _workTimeZones;

        public OSType OSType
        {
            get { return (OSType)_osType; }
            set { _osType = (int)value; }
        }

        public GeneralSettings()
        {
            Password = "masterkey";
            User = "SYSDBA";
            Port = 3050;
            IpAddress = "127.0.0.1";
            this.OSType = OSType.Windows;
            WorkTimeZones = new List<WorkTimeZone>();
        }

        public GeneralSettings(GeneralSettings generalSettings)
        {
            IsDedicated = generalSettings.IsDedicated;
            Password = generalSettings.Password;
            User = generalSettings.User;
            Port = generalSettings.Port;
            IpAddress = generalSettings.IpAddress;
            this.OSType = generalSettings.OSType;
            WorkTimeZones = generalSettings.WorkTimeZones;
        }

        public bool IsDedicated { get; set; }

        public string IpAddress { get; set; }

        public int Port { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Stored as an array, so the getter returns a new list on each call. Adding to the
        /// returned list changes nothing until it is assigned back. Null stays null.
        /// </summary>
        public List<WorkTimeZone> WorkTimeZones
        {
            get { return _workTimeZones?.ToList(); }
            set { _workTimeZones = value?.ToArray(); }
        }
        [OnDeserialized]
        private void OnDeserialized(StreamingContext streamingContext)
        {
            if (_workTimeZones == null)
            {
                WorkTimeZones = new List<WorkTimeZone>();
            }
        }
    }
}
