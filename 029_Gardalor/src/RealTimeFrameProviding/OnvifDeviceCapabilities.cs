 using System;
using Gardalor.Config;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Описывает возможности устройства, получаемые по протоколу Onvif.
  /// </summary>
  [Serializable]
  [SerializationMarker]
  public class OnvifDeviceCapabilities
  {
    /// <summary>
    /// Конфигурация H.264 видеопотоков (если устройство поддерживает H.264).
    /// </summary>
    public OnvifVideoConfiguration H264Configuration;

    /// <summary>
    /// Конфигурация MPEG-4 видеопотоков (если устройство поддерживает MPEG-4).
    /// </summary>
    public OnvifVideoConfiguration Mpeg4Configuration;

    /// <summary>
    /// Конфигурация MJPEG видеопотоков (если устройство поддерживает MJPEG).
    /// </summary>
    public OnvifVideoConfiguration MjpegConfiguration;

    /// <summary>
    /// Поддерживается ли устройством альтернативный URI потока в мульти-канальном режиме.
    /// </summary>
    public bool AlternativeStreamInMultiChannelMode;

    /// <summary>
    /// Указывает, поддерживает ли устройство аудио.
    /// </summary>
    public bool SupportsAudio;

    /// <summary>
    /// Указывает, поддерживает ли устройство ptz.
    /// </summary>
    public bool SupportPtz;

    /// <summary>
    /// Количество каналов на устройстве.
    /// </summary>
    public int ChannelsCount;

    /// <summary>
    /// Any format other than H264 or MPEG4_Part2 falls back to the MJPEG configuration. The result
    /// is null if the device did not report that format.
    /// </summary>
    public OnvifVideoConfiguration GetVideoConfigurationByFormat(VideoStreamFormats format)
    {
      // Each branch returns the stored field as is, so a caller must handle a null configuration.
      return format == VideoStreamFormats.H264
        ? H264Configuration
        : (format == VideoStreamFormats.MPEG4_Part2
          ? Mpeg4Configuration
          : MjpegConfiguration);
    }
  }
}
