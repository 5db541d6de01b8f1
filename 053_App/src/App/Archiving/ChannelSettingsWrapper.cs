/*
 * Exposes a SecChannel through the IPtzSettings interface: every property reads and writes a field
 * of the wrapped channel, so changes made through the wrapper land on that channel. The nullable
 * flags store false when set to null, because the setters use GetValueOrDefault. Analyst settings
 * are read through CameraAnalyticsMapper and written back as Json.NET text in the channel's
 * CameraBuiltInAnalystSettingsJson field.
 */
namespace App.Archiving
{
    using System.Collections.Generic;
    using Gardalor.CameraAnalytics.Settings;
    using Gardalor.Config;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.Tour;
    using AppServices;
    using Newtonsoft.Json;

    /// <summary>
    /// Канал.
    /// </summary>
    public class ChannelSettingsWrapper : IPtzSettings
    {
        /// <summary>
        /// The wrapped channel, set once in the constructor; every property of this class reads
        /// from and writes to it.
        /// </summary>
        private readonly SecChannel _channel;

        /// <summary>
        /// Создает объект канала из <see cref="SecChannel"/>.
        /// </summary>
        /// <param name="channel">Базовый канал.</param>
        public ChannelSettingsWrapper(SecChannel channel)
        {
            _channel = channel;
        }

        /// <summary>
        /// Возвращает канал.
        /// </summary>
        public SecChannel BaseChannel => _channel;

        /// <inheritdoc/>
        public int ZoomLevel { get => BaseChannel.SoundVolume; set => BaseChannel.SoundVolume = value; }

        /// <inheritdoc/>
        public PanoramicMode PanoramicMode { get => BaseChannel.PanoramicMode; set => BaseChannel.PanoramicMode = value; }

        /// <inheritdoc/>
        public bool? AutoFocusEnabled { get => BaseChannel.IsIOProcessingOn; set => BaseChannel.IsIOProcessingOn = value.GetValueOrDefault(); }

        /// <inheritdoc/>
        public bool? WiperEnabled { get => BaseChannel.IsPTZ; set => BaseChannel.IsPTZ = value.GetValueOrDefault(); }

        /// <inheritdoc/>
        public bool? AutoExposureEnabled { get => BaseChannel.IsSoundOn; set => BaseChannel.IsSoundOn = value.GetValueOrDefault(); }

        /// <inheritdoc/>
        public bool? AutoWhiteBalanceEnabled { get => BaseChannel.IsTransmitSoundOn; set => BaseChannel.IsTransmitSoundOn = value.GetValueOrDefault(); }

        /// <inheritdoc/>
        public WasherParameters WasherSettings { get => BaseChannel.WasherParameters; set => BaseChannel.WasherParameters = value; }

        /// <inheritdoc/>
        public List<PtzTour> Tours { get => BaseChannel.PTZTours; set => BaseChannel.PTZTours = value; }

        /// <inheritdoc/>
        public bool? TourEnabled { get => BaseChannel.IsSecureConnectionEnabled; set => BaseChannel.IsSecureConnectionEnabled = value.GetValueOrDefault(); }

        /// <inheritdoc/>
        public CameraBuiltInAnalystSettingsHolder AnalystSettings
        {
            get => CameraAnalyticsMapper.GetCameraBuiltInAnalystSettings(BaseChannel);
            set
            {
                // Cleared before anything else, so a null value or a serialization failure leaves
                // an empty string rather than the previous settings.
                BaseChannel.CameraBuiltInAnalystSettingsJson = string.Empty;
                try
                {
                    if (value == null)
                        return;

                    // TypeNameHandling.Auto writes type names wherever a runtime type differs from
                    // its declared type, so derived settings types are recorded in the text.
                    var json = JsonConvert.SerializeObject(value, Formatting.Indented, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
                    BaseChannel.CameraBuiltInAnalystSettingsJson = json;
                }
                catch (System.Exception e)
                {
                    // Failures are only logged and the setter does not rethrow, so the stored JSON
                    // stays empty.
                    ErrorLogger.Exception(e, "Error while parsing built in camera analyst settings");
                }
            }
        }
    }
}
