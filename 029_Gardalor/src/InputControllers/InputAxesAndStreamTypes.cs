/*
 * Enumerates controller axes, axis signs and point-of-view directions, and the device stream kinds
 * as bit flags. InputControllerAxis and ChannelStreamTypes are [Flags] with one bit per distinct
 * member, so values combine with | and are tested with &.
 */
namespace Gardalor.InputControllers
{
  using Gardalor.Common;

  [SerializationMarker]
  [System.Serializable]
  public enum AxisValueSign
  {
    Positive = 0,
    Negative = 1
  }

  [System.Flags]
  public enum InputControllerAxis
  {
    /// <summary>
    /// Each axis is its own bit, so X | Z is 5 and a mask of 63 covers all six.
    /// </summary>
    X = 1,
    Y = 2,
    Z = 4,
    RX = 8,
    RY = 16,
    RZ = 32
  }

  public enum PointOfView
  {
    Left = 0,
    Top = 1,
    Right = 2,
    Bottom = 3
  }
}

namespace Gardalor.IpDevices
{
  using Gardalor.Common;

  [System.Flags]
  public enum ChannelStreamTypes
  {
    [System.ComponentModel.Description("Configurator.CamDiagnostic.StreamTypeNames.MainVideo")]
    MainVideo = 1,
    [System.ComponentModel.Description("Configurator.CamDiagnostic.StreamTypeNames.AlternativeVideo")]
    AlternativeVideo = 2,
    [System.ComponentModel.Description("Configurator.CamDiagnostic.StreamTypeNames.MainSound")]
    MainSound = 4,
    [System.ComponentModel.Description("Configurator.CamDiagnostic.StreamTypeNames.AlternativeSound")]
    AlternativeSound = 8,
    [System.ComponentModel.Description("ObriRio.IpDevices.ChannelStreamTypes.OutputSound")]
    OutputSound = 16,
    [System.ComponentModel.Description("ObriRio.IpDevices.ChannelStreamTypes.MotionDetection")]
    MotionDetection = 32,
    [System.ComponentModel.Description("ObriRio.IpDevices.ChannelStreamTypes.IO")]
    IO = 64,
    [System.ComponentModel.Description("ObriRio.IpDevices.ChannelStreamTypes.ArchiveVideo")]
    ArchiveVideo = 128,
    [System.ComponentModel.Description("ObriRio.IpDevices.ChannelStreamTypes.ArchiveSound")]
    ArchiveSound = 256,
    [System.ComponentModel.Description("Configurator.CamDiagnostic.StreamTypeNames.SecondAlternativeVideo")]
    SecondAlternativeVideo = 512,
    [System.ComponentModel.Description("Configurator.CamDiagnostic.StreamTypeNames.ThirdAlternativeVideo")]
    ThirdAlternativeVideo = 1024,
    [System.ComponentModel.Description("Configurator.CamDiagnostic.StreamTypeNames.SecondAlternativeSound")]
    SecondAlternativeSound = 2048,
    [System.ComponentModel.Description("Configurator.CamDiagnostic.StreamTypeNames.ThirdAlternativeSound")]
    ThirdAlternativeSound = 4096,
    // The names the server's real-time core (040) gives the same streams, and the streams only it uses.
    UncompressedMainStream = MainVideo,
    /// <summary>
    /// Aliases share the value of the stream they rename, so CompressedMainStream equals
    /// ArchiveVideo (128); ToString may print either name for such a value.
    /// </summary>
    CompressedMainStream = ArchiveVideo,
    UncompressedMainSound = MainSound,
    CompressedMainSound = ArchiveSound,
    UncompressedAlternativeSound = AlternativeSound,
    AnalyticStream = IO,
    MDAlternativeStream = MotionDetection,
    /// <summary>
    /// New bits keep doubling from 8192; JpegThumbnail at 131072 is bit 17, so the whole set still
    /// fits an int.
    /// </summary>
    BlackWhiteMainStream = 8192,
    SegmentationMaskMainStream = 16384,
    CompressedAlternativeSound = 32768,
    MDMainStream = 65536,
    // the client's JPEG thumbnails of a channel (053)
    JpegThumbnail = 131072
  }
}
