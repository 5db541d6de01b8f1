 /*
  * Serializable pair of a port number and a flag saying whether it was defined externally; only
  * the constructor sets them.
  */
 using System;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
  [Serializable]
  [SerializationMarker]
  public class ExternalNetworkPortInfo
  {
    public int PortValue { get; private set; }
    public bool IsExternallyDefined { get; private set; }

    public ExternalNetworkPortInfo(int portValue, bool isExternallyDefined)
    {
      PortValue = portValue;
      IsExternallyDefined = isExternallyDefined;
    }

    /// <summary>
    /// For example, port 8080 with the flag set prints "PortValue: 8080 External: True".
    /// </summary>
    public override string ToString()
    {
      return string.Format("PortValue: {0} External: {1}", PortValue, IsExternallyDefined);
    }
  }
}
