 using System;
using Gardalor.Common;

namespace Gardalor.Frames.Sound
{
  /// <summary>
  /// Базовый класс несжатого фрейма звуковых данных.
  /// </summary>
  [Serializable]
  [SerializationMarker]
  public abstract class RawSoundFrame : RawFrame
  {
    #region Properties

    /// <summary>
    /// Кол-во бит на сэмпл.
    /// (Битность)
    /// </summary>
    public Int32 BitsPerSample
    {
      // Plain accessor over the backing field with no range check; zero means the value was never
      // set.
      get { return _bitsPerSample; }
      set { _bitsPerSample = value; }
    }

    private Int32 _bitsPerSample;

    /// <summary>
    /// Кол-во сэмплов в секунду
    /// (Частота дискретизации)
    /// </summary>
    public Int32 SamplesPerSecond
    {
      // Stored as given; no check that the rate is positive.
      get { return _samplesRate; }
      set { _samplesRate = value; }
    }

    private Int32 _samplesRate;

    /// <summary>
    /// Кол-во каналов
    /// </summary>
    public Int32 Channels
    {
      get { return _channels; }
      set { _channels = value; }
    }

    private Int32 _channels;

    /// <summary>
    /// Битрейт в бит/с. Если неопределим - то 0.
    /// </summary>
    public Int32 Bitrate
    {
      // Zero is the agreed value for a bitrate that cannot be determined, so consumers must not
      // divide by it.
      get { return _bitrate; }
      set { _bitrate = value; }
    }

    private Int32 _bitrate;
    #endregion
  }
}
