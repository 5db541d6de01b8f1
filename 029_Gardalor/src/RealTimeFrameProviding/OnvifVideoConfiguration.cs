 using System;
using System.Collections.Generic;
using Gardalor.Util;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Общее описание конфигурации видеопотоков устройства.
  /// </summary>
  [Serializable]
  [SerializationMarker]
  public class OnvifVideoConfiguration
  {
    /// <summary>
    /// Длина Gov.
    /// </summary>
    public IntRange GovLengthRange;

    /// <summary>
    /// Частота кадров.
    /// </summary>
    public IntRange FrameRateRange;

    /// <summary>
    /// Словарь, содержащий поддерживаемые параметры видеопотоков.
    /// Ключ - токен энкодера. Значение - список поддерживаемых разрешений.
    /// </summary>
    public Dictionary<string, List<OnvifVideoSourceResolution>> VideoEncoderResolutionsMap = new Dictionary<string, List<OnvifVideoSourceResolution>>();
  }
}
