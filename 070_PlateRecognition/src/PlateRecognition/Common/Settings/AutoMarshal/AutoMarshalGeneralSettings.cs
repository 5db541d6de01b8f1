/*
 * Extends the general settings with defaults for a local database connection on port 3050 and an
 * empty parking zone list. After deserialization, a null zone list is replaced with an empty one,
 * so callers can iterate without a null check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using AutoVPRSPlugin;
using PlateRecognition.Settings;

namespace PlateRecognition.Common.Settings.AutoMarshal
{
    [Serializable]
    public class AutoMarshalGeneralSettings : AutoVPRSPlugin.GeneralSettings
	{
        private Dictionary<string, List<string>> _checkedCountries;

        /// <summary>
        /// Protected, so instances come from GetDefaultSettings, deserialization or derived
        /// classes.
        /// </summary>
        protected AutoMarshalGeneralSettings()
		{
		}

        public static AutoMarshalGeneralSettings GetDefaultSettings()
        {
            return new AutoMarshalGeneralSettings
            {
                IpAddress = "127.0.0.1",
                Port = 3050,
                User = "SYSDBA",
                Password = "masterkey",
                Version = "",
                OSType = OSType.Windows,
                ParkingZones = new List<ParkingZoneSettings>(),
            };
        }

		/// <summary>
		/// Data that carries no ParkingZones yields an empty list instead of null.
		/// </summary>
		[OnDeserialized]
        void OnDeserializedMethod(StreamingContext context)
        {
            if(ParkingZones == null)
                ParkingZones = new List<ParkingZoneSettings>();
        }
	}
}
