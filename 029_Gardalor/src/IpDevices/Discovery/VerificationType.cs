/*
 * Declares the discovery verification levels (brand only, brand and model, undefined; default 0 is
 * OnlyBrand) and a serializable struct of a device's input and output counts and IO support flags.
 */
namespace Gardalor.IpDevices.Discovery
{
  public enum VerificationType
  {
    OnlyBrand = 0,
    BrandAndModel = 1,
    NotDefined = 2
  }
}

namespace Gardalor.IpDevices.IO
{
  using Gardalor.Common;

  [SerializationMarker]
  [System.Serializable]
  public struct DigitalOutputsCapabilities
  {
    public int InputsCount;
    public int OutputsCount;
    public bool ImpulseModeSupports;
    public bool OutputsStatesRequestSupported;
  }
}
