using System;
using System.Collections.Generic;
using MacroscopSdk.Json;
using MotionBlur.Common.Resources;

namespace MotionBlur.Common
{
    /// <summary>
    /// Use this class to set channel options.
    /// </summary>
    /// <remarks>Serialized object must be no more then 65536 bytes.</remarks>
    [Serializable]
    [ObfuscateType]
    public class ChannelSpecificSettings
    {
        #region Fields
        private readonly List<BlurZone> _blurZones;
        #endregion

        #region Construction
        /// <summary>
        /// Constructs <see cref="ChannelSpecificSettings"/> object.        
        /// </summary>
        /// <param name="zones">Blur zones.</param>
        /// <param name="blurOptions">Blur options.</param>
        public ChannelSpecificSettings(List<BlurZone> zones, BlurOptions blurOptions)
        {
            // The list is stored by reference, not copied. Later changes to the caller's list show
            // up in these settings.
            _blurZones = zones;
            BlurOptions = blurOptions;
        }

        /// <summary>
        /// Constructs a copy of <see cref="ChannelSpecificSettings"/> object.
        /// </summary>
        /// <param name="settings"><see cref="ChannelSpecificSettings"/> object.</param>
        public ChannelSpecificSettings(ChannelSpecificSettings settings)
        {
            // This copies only the reference, so the copy and the source share one zone list.
            // Adding or removing a zone through either one affects both.
            _blurZones = settings.BlurZones;
            BlurOptions = settings.BlurOptions;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets list of rectangles where motion blur should be.
        /// </summary>
        public List<BlurZone> BlurZones
        {
            get { return _blurZones; }
        }

        /// <summary>
        /// Gets blur options.
        /// </summary>
        public BlurOptions BlurOptions { get; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets default settings.
        /// </summary>
        /// <returns><see cref="ChannelSpecificSettings"/> object.</returns>
        public static ChannelSpecificSettings GetDefaultSettings()
        {
            // The two points are the normalized top-left and bottom-right corners. The name is the
            // localized zone name with " 1" appended.
            var zone = new BlurZone(Guid.NewGuid(), new[] { new System.Windows.Point(0, 0), new System.Windows.Point(1, 1) }, SettingsStrings.ZoneName + @" 1");
            // New settings start with Medium blur and this single zone.
            return new ChannelSpecificSettings(new List<BlurZone> { zone }, BlurOptions.Medium);
        }
        #endregion
    }
}
