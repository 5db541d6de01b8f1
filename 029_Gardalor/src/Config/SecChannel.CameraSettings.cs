using System;
using Gardalor.Common;

namespace Gardalor.Config
{
    /// <summary>
    /// The channel as the plug-ins read it from the system configuration (ISystemConfiguration.FindChannel):
    /// the legacy face detector switch (053's configuration validator clears it with the face detector), and
    /// the members the channel keeps under other names or not at all.
    /// </summary>
    public partial class SecChannel : ICameraSettings
    {
        /// <summary>The face detector runs with the channel's legacy mode (LegacyFaceDetectorMode) when it has no settings of its own.</summary>
        public bool IsLegacyFaceDetectorEnabled { get; set; }

        DeviceStorageType ICameraSettings.DeviceStorageType => default(DeviceStorageType);

        string ICameraSettings.OptionalDeviceName => null;

        bool ICameraSettings.UseDeinterlacing => false;

        string ICameraSettings.CameraBuiltInAnalystSettingsJson => null;

        string ICameraSettings.IpAndPort => Ip;

        bool? ICameraSettings.IsUseAlternativeDecoder => IsUseAlternativeDecoder;

        RotationModes ICameraSettings.MainStreamRotationMode => RotationOf(StreamTypes.Main);

        RotationModes ICameraSettings.AltStreamRotationMode => RotationOf(StreamTypes.Alternative);

        private RotationModes RotationOf(StreamTypes stream) =>
            StreamsSettings != null && StreamsSettings.TryGetValue(stream, out var settings) ? settings.RotationMode : default(RotationModes);
    }
}
