/*
 * Declares device enums: port locality, pan-tilt directions, IP-change requirements, device-type
 * capability bits, adjustable stream parameters and network transport kinds. Most are [Flags];
 * DevType_Capabilities and DeviceParameters are 64-bit ulong.
 */
namespace Gardalor.IpDevices.NetworkPorts
{
  public enum NetworkPortType
  {
    Local,
    Remote
  }
}

namespace Gardalor.IpDevices.PTZ
{
  [System.Flags]
  public enum PanTiltDirection
  {
    None = 0,
    /// <summary>
    /// Any (255) sets all eight direction bits and Diagonal (240 = 16+32+64+128) the four corner
    /// bits, so Left | Diagonal is 241.
    /// </summary>
    Any = 255,
    Left = 1,
    Top = 2,
    Right = 4,
    Bottom = 8,
    LeftTop = 16,
    RightTop = 32,
    RightBottom = 64,
    LeftBottom = 128,
    Diagonal = 240
  }
}

namespace Gardalor.IpDevices.Registration
{
  using System.ComponentModel;

  [System.Flags]
  public enum ChangeIpAddressRequirements
  {
    None = 0,
    LinkLocalAddress = 1
  }

  [System.Flags]
  public enum DevType_Capabilities : ulong
  {
    SupportsCameras = 1ul,
    SupportsCamerasAndServers = 2ul,
    SupportsAlternativeVideoStream = 4ul,
    DeviceParametersFormatIndependent = 8ul,
    SupportsArchive = 16ul,
    DeviceSupportsBackwardDirectionInArchive = 32ul,
    DeviceIsDvr = 64ul,
    ServerStartChannelFromOne = 128ul,
    GettingCapabilitiesSupports = 256ul,
    /// <summary>
    /// Values 512, 1024 and 2048 have no member between GettingCapabilitiesSupports and this one.
    /// </summary>
    SupportsPanoramicCameras = 4096ul,
    SupportsPtz = 8192ul,
    SupportsDigitalOutputs = 16384ul,
    SupportsWasherAdjusting = 32768ul,
    ExternalNetworkPortsRequired = 65536ul,
    SupportsSDVideoCorrection = 131072ul,
    SupportsSDVideoStabilization = 262144ul,
    NotSupportsStorageConcurrentAccess = 524288ul,
    SupportsDoorphone = 1048576ul,
    SupportsSecureConnection = 2097152ul,
    SupportsSeveralAlternativeStreams = 4194304ul
  }

  [System.Flags]
  public enum DeviceParameters : ulong
  {
    Null = 0ul,
    Resolution = 1ul,
    FramesPerSecond = 2ul,
    Compression = 4ul,
    Profile = 8ul,
    /// <summary>
    /// All is 15, the OR of the four parameter bits (1+2+4+8); Null is the empty set.
    /// </summary>
    All = 15ul
  }

  /// <summary>
  /// Not a flags enum and numbered from 1, so default(NetworkConnectionTypes) is 0, which has no
  /// named member.
  /// </summary>
  public enum NetworkConnectionTypes
  {
    [Description("HTTP")]
    HTTP = 1,
    [Description("TCP")]
    TCP = 2,
    [Description("UDP")]
    UDP = 3,
    [Description("RTP over HTTP")]
    RTPoverHTTP = 4,
    [Description("RTP over TCP")]
    RTPoverTCP = 5,
    [Description("RTP over UDP")]
    RTPoverUDP = 6
  }
}
