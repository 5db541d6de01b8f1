 using System;
using Gardalor.Util;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Класс, описывающий параметры конфигурация видеопоровода.
  /// </summary>
  [Serializable]
  [SerializationMarker]
  public class OnvifSubParameters
  {
    #region Fields

    /// <summary>
    /// Plain mutable holders with no validation; the ranges and resolution may be null until set.
    /// </summary>
    private string _videoEncoderToken;
    private OnvifVideoSourceResolution _resolution;
    private IntRange _govRange;
    private IntRange _frameRateRange;

    #endregion

	#region Properties

	/// <summary>
	/// Токен видео энкодера.
	/// </summary>
	public string VideoEncoderToken
	{
		get { return _videoEncoderToken; }
		set { _videoEncoderToken = value; }
	}

    /// <summary>
    /// Разрешение видеопотока.
    /// </summary>
    public OnvifVideoSourceResolution Resolution
    {
      get { return _resolution; }
      set { _resolution = value; }
    }

    /// <summary>
    /// Длина Gov.
    /// </summary>
    public IntRange GovRange
    {
      // Null when the device did not report a GOV range.
      get { return _govRange; }
      set { _govRange = value; }
    }

    /// <summary>
    /// Частота кадров.
    /// </summary>
    public IntRange FrameRateRange
    {
      get { return _frameRateRange; }
      set { _frameRateRange = value; }
    }

	#endregion
  }
}
