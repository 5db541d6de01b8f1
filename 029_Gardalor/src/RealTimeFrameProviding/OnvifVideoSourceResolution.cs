 using System;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Параметры ONVIF видеопотока для значений точек профиля.
  /// </summary>
  [Serializable]
  [SerializationMarker]
  public class OnvifVideoSourceResolution
  {
    /// <summary>
    /// Ширина картинки.
    /// </summary>
    public int Wdith{ get; set; }

    /// <summary>
    /// Высота картинки.
    /// </summary>
    public int Height{ get; set; }

    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    /// <param name="width">Ширина картинки.</param>
    /// <param name="height">Высота картинки.</param>
    public OnvifVideoSourceResolution(int width, int height)
    {
      // The property keeps its misspelled name "Wdith"; renaming it affects serialization and
      // every caller.
      Wdith = width;
      Height = height;
    }

    /// <summary>
    /// Example: a 1920 by 1080 resolution prints as "1920 x 1080".
    /// </summary>
    public override string ToString()
    {
      // ReSharper disable once UseStringInterpolation
      return string.Format("{0} x {1}", Wdith, Height);
    }
  }
}
