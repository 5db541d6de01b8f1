 using System;
using Gardalor.Common;

namespace Gardalor.Frames.Sound
{
  [Serializable]
  [SerializationMarker]
  public class RawRTPAACFrame : RawSoundFrame
  {
    #region Properties
    /// <summary>
    /// Из профиля.
    /// </summary>
    public Int32 Config;

    /// <summary>
    /// Длина остатка в заголовке (IndexDeltaLength)
    /// </summary>
    public Int32 IndexDeltaLength;

    /// <summary>
    /// Длина индекса в заголовке (IndexLength)
    /// </summary>
    public Int32 IndexLength;

    /// <summary>
    /// Длина размера аудиоданных в заголовке (SizeLength). Обычно 13.
    /// </summary>
    public Int32 SizeLength;
    #endregion

    #region Constructors

    /// <summary>
    /// Parameterless constructor leaves every field at zero and the data reference unset, so a
    /// caller must fill them before use.
    /// </summary>
    public RawRTPAACFrame()
    {
			
    }

    /// <summary>
    /// Fills the header parameters and bitrate from the arguments; sample format fields stay at
    /// their defaults until set separately.
    /// </summary>
    public RawRTPAACFrame(IPixelBuffer refBytes, int config, int indexDeltaLength,
      int indexLength, int sizeLength, int bitrate)
    {
      UndecodedRefData = refBytes;
      Config = config;
      IndexDeltaLength = indexDeltaLength;
      IndexLength = indexLength;
      SizeLength = sizeLength;
      Bitrate = bitrate;
    }

    #endregion
  }
}
